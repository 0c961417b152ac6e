/*
 * Settings menu kept as a single reusable object. Opening it loads the current volumes, resolution
 * and full-screen state into its controls and registers it with UIManager. The control handlers
 * apply each change at once. Closing it writes the values to PlayerPrefs and unregisters the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SetMenu : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs keys written when the menu is closed.
    /// </summary>
    public const string MUSIC_SIZE_KEY = "[音乐大小]";
    public const string SOUND_SIZE_KEY = "[音效大小]";
    public const string GAME_RESOLUTION = "[游戏分辨率]";
    public const string FULL_SCREEN_DISPLAY = "[全屏显示]";
    public Slider musicSlider;
    public Slider soundSlider;
    public Dropdown resolutionDropdown;
    public Toggle fullScreenDisplayToggle;
    static UI_SetMenu instance;

    public static UI_SetMenu Instance { get { return instance; } }

    public static UI_SetMenu Create()
    {
        // Only one menu object is made; later calls reactivate it, which runs OnEnable again.
        if (!instance)
        {
            instance = OBJ.CreateUI("UI/UI_SetMenu").GetComponent<UI_SetMenu>();
        }
        else
        {
            instance.gameObject.SetActive(true);
        }

        return instance;
    }

    void OnEnable()
    {
        musicSlider.value = MusicManager.GetInstance().MusicVolume;
        soundSlider.value = MusicManager.GetInstance().SoundVolume;

        // Options are read as WIDTHxHEIGHT, and the last option stands for native full screen. In
        // full screen that option is selected at once. Otherwise the first option matching the
        // window wins, and with no match the loop reaches the last index and selects it. Example:
        // options 1280x720, 1920x1080 and full with a 1920x1080 window give index 1.
        for (int i = 0; i < resolutionDropdown.options.Count; i++)
        {
            if (i == resolutionDropdown.options.Count - 1 || Screen.fullScreen)
            {
                resolutionDropdown.value = resolutionDropdown.options.Count - 1;
                break;
            }

            int[] sizeArray = Tool.SplitStringToInt(resolutionDropdown.options[i].text, 'x');

            // Options that do not split into two integers are skipped.
            if (sizeArray == null || sizeArray.Length < 2) { continue; }
            if (Screen.width == sizeArray[0] && Screen.height == sizeArray[1])
            {
                resolutionDropdown.value = i;
                break;
            }
        }

        fullScreenDisplayToggle.isOn = Screen.fullScreen;

        UIManager.AddUI(gameObject);
    }

    void OnDisable()
    {
        PlayerPrefs.SetFloat(MUSIC_SIZE_KEY, musicSlider.value);
        PlayerPrefs.SetFloat(SOUND_SIZE_KEY, soundSlider.value);
        // Resolution is stored as width&height, and full screen as True or False.
        PlayerPrefs.SetString(GAME_RESOLUTION, Screen.width + "&" + Screen.height);
        PlayerPrefs.SetString(FULL_SCREEN_DISPLAY, Screen.fullScreen.ToString());
        UIManager.RemoveUI(gameObject);
    }

    void Update()
    {
        // Closes only while this menu is UIManager's current UI.
        if (UIManager.CurrentUI == gameObject && XInput.IsPressReturnKey(0)) { Close(); }
    }

    public void SetMusicVolume()
    {
        MusicManager.SetMusicVolume(musicSlider.value);
    }

    public void SetSoundVolume()
    {
        MusicManager.SetSoundVolume(soundSlider.value);
    }

    public void SetFullScreenDisplay()
    {
        Screen.fullScreen = fullScreenDisplayToggle.isOn;
    }

    public void SetGameResolution()
    {
        // The last option sets the monitor's current resolution in full screen. The others apply
        // the parsed size in a window and record it through Data. An option that fails to parse
        // changes nothing.
        if (resolutionDropdown.value == resolutionDropdown.options.Count - 1)
        {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            Data.SetResolutionData(Screen.currentResolution.width, Screen.currentResolution.height, true);
            return;
        }

        int[] sizeArray = Tool.SplitStringToInt(resolutionDropdown.options[resolutionDropdown.value].text, 'x');

        if (sizeArray == null || sizeArray.Length < 2) { return; }
        Screen.SetResolution(sizeArray[0], sizeArray[1], false);
        Data.SetResolutionData(sizeArray[0], sizeArray[1], false);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void Return() { Close(); }

    public void OnClickKeySet()
    {
        UI_KeySetPanel.Create();
    }
}
