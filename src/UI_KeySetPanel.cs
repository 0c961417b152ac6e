using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 按键设置面板：编辑 KeyManager 的按键组（名称和每个控制键的按键），新建、删除和保存
/// </summary>
public class UI_KeySetPanel : MonoBehaviour
{
  /// <summary>
  /// 按键组列表
  /// </summary>
  public UI_SelectPanel keySp;
  /// <summary>
  /// 当前按键组的控制键列表，选中一项后按下的下一个按键成为它的按键
  /// </summary>
  public UI_SelectPanel keyCodeSp;
  public InputField nameInputField;

  private Key currentKey;
  /// <summary>
  /// The control waiting for a key press, or -1.
  /// </summary>
  private int waitIndex = -1;
  /// <summary>
  /// The frame the wait began; the key that picked the control is pressed on that frame.
  /// </summary>
  private int waitFrame;

  public static UI_KeySetPanel Create()
  {
    UI_KeySetPanel ksp = OBJ.CreateUI("UI/UI_KeySetPanel").GetComponent<UI_KeySetPanel>();
    UI_Panel.Create(ksp.transform, UI_Panel.PanelMode.Common);
    return ksp;
  }

  void Awake()
  {
    keySp.autoSelect = false;
    keyCodeSp.autoSelect = false;
    // Picking the same control again starts a new wait.
    keyCodeSp.canRepeat = true;
    keySp.E_OnSelect += OnSelectKey;
    keyCodeSp.E_OnSelect += OnSelectKeyCode;
  }

  void Start()
  {
    LoadKeys(0);
  }

  void OnEnable()
  {
    UIManager.AddUI(gameObject);
  }

  void OnDisable()
  {
    UIManager.RemoveUI(gameObject);
  }

  void Update()
  {
    if (waitIndex >= 0)
    {
      if (Time.frameCount <= waitFrame) return;
      foreach (KeyCode kc in Enum.GetValues(typeof(KeyCode)))
      {
        // Mouse buttons are left out: the click that picked the control must not become its key.
        if (kc == KeyCode.None || kc.ToString().StartsWith("Mouse")) continue;
        if (Input.GetKeyDown(kc))
        {
          SetKeyCode(kc);
          break;
        }
      }
    }
    else if (UIManager.CurrentUI == gameObject && XInput.IsPressReturnKey(0))
    {
      Close();
    }
  }

  /// <summary>
  /// 重建按键组列表并选中第 index 个
  /// </summary>
  void LoadKeys(int index)
  {
    keySp.Clear();
    keyCodeSp.Clear();
    currentKey = null;
    waitIndex = -1;
    for (int i = 0; i < KeyManager.GetInstance().list.Count; i++)
    {
      UI_SelectFrame sf = keySp.Add(KeyManager.GetInstance().list[i].Name);
      sf.obj = KeyManager.GetInstance().list[i];
    }
    keySp.Select(index);
  }

  void OnSelectKey(UI_SelectFrame sf)
  {
    currentKey = (Key)sf.obj;
    nameInputField.text = currentKey.Name;
    waitIndex = -1;
    keyCodeSp.Clear();
    for (int i = 0; i < currentKey.kcaArray.Length; i++)
    {
      UI_SelectFrame sf_ = keyCodeSp.Add(GetKeyCodeText(i));
      sf_.obj = i;
    }
  }

  string GetKeyCodeText(int index)
  {
    return currentKey.GetControlKey(index) + " : " + currentKey.GetKeyCodeName(index);
  }

  void OnSelectKeyCode(UI_SelectFrame sf)
  {
    waitIndex = (int)sf.obj;
    waitFrame = Time.frameCount;
    sf.text.text = currentKey.GetControlKey(waitIndex) + " : ...";
  }

  void SetKeyCode(KeyCode kc)
  {
    currentKey.kcaArray[waitIndex] = new KeyCodeArray(kc);
    keyCodeSp.List[waitIndex].text.text = GetKeyCodeText(waitIndex);
    keyCodeSp.SelectToNull();
    waitIndex = -1;
  }

  /// <summary>
  /// 重命名当前按键组（同名时自动加后缀）
  /// </summary>
  public void OnNameInputEnd()
  {
    // SetKeyName also compares against the key itself, so an unchanged name is left alone.
    if (currentKey == null || nameInputField.text == currentKey.Name) return;
    KeyManager.SetKeyName(currentKey, nameInputField.text);
    nameInputField.text = currentKey.Name;
    keySp.GetCurrentSelectFrame().text.text = currentKey.Name;
  }

  /// <summary>
  /// 新建按键组（所有按键为空）
  /// </summary>
  public void CreateKey()
  {
    KeyManager.CreateKey("按键" + (KeyManager.GetInstance().list.Count + 1), null);
    LoadKeys(KeyManager.GetInstance().list.Count - 1);
  }

  /// <summary>
  /// 删除当前按键组（至少保留一个）
  /// </summary>
  public void DeleteKey()
  {
    if (currentKey == null || KeyManager.GetInstance().list.Count <= 1) return;
    int index = KeyManager.GetInstance().list.IndexOf(currentKey);
    KeyManager.DeleteKey(index);
    LoadKeys(index - 1);
  }

  public void Save()
  {
    KeyManager.Save();
  }

  public void Close()
  {
    Destroy(gameObject);
  }
}
