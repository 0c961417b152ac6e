/*
 * Win screen kept as a single reusable object. Game time is paused while it is enabled and set
 * back to normal speed when it is disabled. Start fills in the time, gold, deaths and star
 * conditions once. Unity runs Start once per component, so a screen reactivated through Create
 * keeps its first values. The return button goes back to the editor, the world map or the main
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Win : MonoBehaviour {
    static UI_Win instance;
    public Transform starGrid;
    public Text goldText;
    public Text timeText;
    public Text deathText;

    public static UI_Win Create()
    {
        if (!instance)
        {
            instance = OBJ.CreateUI("UI/UI_Win").GetComponent<UI_Win>();
        }
        else
        {
            instance.gameObject.SetActive(true);
        }

        return instance;
    }

    private void OnEnable()
    {
        // Pauses the game while the screen is shown; OnDisable sets the scale back to 1.
        Time.timeScale = 0;

        XTween.CreateUIScale(gameObject, 0.5f);
    }

    private void OnDisable()
    {
        Time.timeScale = 1;
    }

    void Start ()
    {
        timeText.text = Game.GetInstance().gameTime.GetTime().ToString("f2");
        goldText.text = GameResourceManager.GetResourceData("Gold").value.ToString();
        deathText.text = GameResourceManager.GetResourceData("Death").value.ToString();

        if (GameData.GetInstance().egid.sdArray != null)
        {
            for (int i = 0; i < GameData.GetInstance().egid.sdArray.Length; i++)
            {
                UI_StarInfoFrame sif = UI_StarInfoFrame.Create(GameData.GetInstance().egid.sdArray[i], starGrid);
                sif.SetCompletionStatus(sif.sd.CheckingCondition());
                if (sif.completionStatus)
                {
                    // Met stars pulse in a loop with keys 1, then 1.2 at 0.6, then back to 1. The
                    // tween is unscaled so it still runs while the time scale is 0.
                    XTween tween = XTween.Create(sif.gameObject);
                    tween.isUnscaled = true;
                    tween.isLoop = true;
                    tween.AddAnimationCurve("Scale", 0.75f,
                        new XTween.TV(0, 1),
                        new XTween.TV(0.6f, 1.2f),
                        new XTween.TV(1, 1));
                }
            }
        }
    }

    public void OnClickReturnButton()
    {
        // In test mode, the editor reopens on the current level at the camera's position.
        if (Game.gli.loadMode == GameLoadInfo.GameLoadMode.Test)
        {
            GameEditor.useLevelId = LevelManager.CurrentLevel.ld.id;
            GameEditor.usePos = Camera.main.transform.position;

            Scene.LoadScene("GameEditor_", 0.5f);
        }
        else
        {
            //是否存在大地图
            if (GameWorld.gameWorldData != null)
            {
                GameWorld.ToGameWorld();
            }
            else { Scene.LoadScene("MainMenu", 0.5f); }
        }
    }

}
