using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 选择框：UI_SelectPanel 中的一项（列表项或标签页），点击后由所属面板选中
/// </summary>
public class UI_SelectFrame : MonoBehaviour
{
  /// <summary>
  /// 值（Add(text) 时默认与文本相同）
  /// </summary>
  public string value;
  /// <summary>
  /// 关联的对象
  /// </summary>
  public object obj;
  public Text text;
  public Button button;
  public Image iconImage;
  /// <summary>
  /// 选中标记（可为空），由所属面板显示或隐藏
  /// </summary>
  public Image selectImage;
  /// <summary>
  /// 显示快捷键的文本（可为空）
  /// </summary>
  public Text keyText;
  /// <summary>
  /// 删除按钮（可为空），只在有人订阅 E_DeleteCallback 时显示
  /// </summary>
  public Button deleteButton;

  /// <summary>
  /// 所属的选择面板，由 UI_SelectPanel.Add 设置
  /// </summary>
  public UI_SelectPanel sp;

  public delegate void D_SelectFrame(UI_SelectFrame sf);
  public delegate bool D_SelectCondition(UI_SelectFrame sf);

  /// <summary>
  /// 选择条件，返回 false 时不能被选中
  /// </summary>
  public D_SelectCondition De_SelectCondition;

  private D_SelectFrame deleteCallback;
  /// <summary>
  /// 点击删除按钮
  /// </summary>
  public event D_SelectFrame E_DeleteCallback
  {
    add
    {
      deleteCallback += value;
      if (deleteButton) deleteButton.gameObject.SetActive(true);
    }
    remove
    {
      deleteCallback -= value;
      if (deleteButton) deleteButton.gameObject.SetActive(deleteCallback != null);
    }
  }
  /// <summary>
  /// 双击
  /// </summary>
  public event D_SelectFrame E_DoubleClickCallback;

  /// <summary>
  /// 被选中时的回调（Set/Add 传入）
  /// </summary>
  private Data.D_Void callback;

  private KeyCode keyboardShortcuts = KeyCode.None;

  /// <summary>
  /// Two clicks within this many real seconds count as a double click.
  /// </summary>
  private float doubleClickTime = 0.3f;
  private float doubleClickTime_;

  private UI_Node node;
  private UI_NodeManager nm;

  void Awake()
  {
    OnAwake();
  }

  void Start()
  {
    // The node manager above the frame reports key moves; only a move onto this frame's own node
    // reaches OnUseKeySelectNode.
    node = GetComponent<UI_Node>();
    nm = GetComponentInParent<UI_NodeManager>();
    if (nm) nm.E_OnUseKeySelectNode += OnNodeManagerUseKeySelectNode;
  }

  void OnDestroy()
  {
    if (nm) nm.E_OnUseKeySelectNode -= OnNodeManagerUseKeySelectNode;
  }

  void Update()
  {
    OnUpdate();
  }

  public virtual void OnAwake()
  {
    if (button) button.onClick.AddListener(OnClickButton);
    if (deleteButton)
    {
      deleteButton.onClick.AddListener(OnClickDeleteButton);
      deleteButton.gameObject.SetActive(deleteCallback != null);
    }
  }

  public virtual void OnUpdate()
  {
    if (doubleClickTime_ > 0) doubleClickTime_ -= Time.unscaledDeltaTime;

    if (keyboardShortcuts != KeyCode.None && Input.GetKeyDown(keyboardShortcuts))
    {
      // Typing into a text field must not trigger shortcuts.
      if (EventSystem.current && EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.GetComponent<InputField>())
      {
        return;
      }
      if (GetInteractable()) OnClick();
    }
  }

  /// <summary>
  /// 使用键盘移动到该框的节点时调用；基类不做任何事（移动到文件夹不能打开它）
  /// </summary>
  public virtual void OnUseKeySelectNode(UI_Node n)
  {
  }

  private void OnNodeManagerUseKeySelectNode(UI_Node n)
  {
    if (n != null && n == node) OnUseKeySelectNode(n);
  }

  private void OnClickButton()
  {
    OnClick();
    // A second click inside the window is a double click; the window then closes, so a third
    // click starts over.
    if (doubleClickTime_ > 0)
    {
      doubleClickTime_ = 0;
      if (E_DoubleClickCallback != null) E_DoubleClickCallback(this);
    }
    else
    {
      doubleClickTime_ = doubleClickTime;
    }
  }

  private void OnClickDeleteButton()
  {
    if (deleteCallback != null) deleteCallback(this);
  }

  /// <summary>
  /// 点击：让所属面板选中（或取消选中）该框
  /// </summary>
  public void OnClick()
  {
    if (sp) sp.OnClickFrame(this);
  }

  /// <summary>
  /// 由面板在选中该框时调用
  /// </summary>
  public void OnSelect()
  {
    if (callback != null) callback();
  }

  /// <summary>
  /// 设置文本和被选中时的回调，值与文本相同
  /// </summary>
  public void Set(string text, Data.D_Void callback)
  {
    this.text.text = text;
    value = text;
    this.callback = callback;
  }

  /// <summary>
  /// 设置快捷键，按下时点击该框
  /// </summary>
  public void SetKeyboardShortcuts(KeyCode kc)
  {
    SetKeyboardShortcuts(kc, true);
  }

  /// <summary>
  /// 按名称设置快捷键，"Alpha10" 是第十个数字键，即 Alpha0
  /// </summary>
  /// <param name="keyName">KeyCode 名称</param>
  /// <param name="showKeyName">是否在框上显示按键名</param>
  public void SetKeyboardShortcuts(string keyName, bool showKeyName)
  {
    KeyCode kc;
    if (!Enum.TryParse(keyName, out kc))
    {
      int n;
      if (!keyName.StartsWith("Alpha") || !int.TryParse(keyName.Substring(5), out n)) return;
      kc = (KeyCode)Enum.Parse(typeof(KeyCode), "Alpha" + (n % 10));
    }
    SetKeyboardShortcuts(kc, showKeyName);
  }

  private void SetKeyboardShortcuts(KeyCode kc, bool showKeyName)
  {
    keyboardShortcuts = kc;
    if (keyText)
    {
      keyText.text = showKeyName ? kc.ToString().Replace("Alpha", string.Empty) : string.Empty;
    }
  }

  /// <summary>
  /// 设置底色
  /// </summary>
  public void SetColor(Color c)
  {
    button.image.color = c;
  }

  public void SetTextColor(Color c)
  {
    text.color = c;
  }

  /// <summary>
  /// 设置图标和名称
  /// </summary>
  public void SetObject(Sprite icon, string name)
  {
    iconImage.sprite = icon;
    text.text = name;
  }

  public void SetIconAlpha(float alpha)
  {
    Color c = iconImage.color;
    c.a = alpha;
    iconImage.color = c;
  }

  public bool GetInteractable()
  {
    return button.interactable;
  }

  public void SetInteractable(bool be)
  {
    button.interactable = be;
  }
}
