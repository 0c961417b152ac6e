// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
  /// <summary>
  /// 下拉框：value 是所选选项的序号，改变时调用 onValueChanged，标题文本显示所选选项。
  /// 点击时由模板复制出选项列表，每个选项是一个开关；选中一项后关闭列表并选中下拉框
  /// </summary>
  public class Dropdown : Selectable, IPointerClickHandler
  {
    /// <summary>
    /// 一个选项
    /// </summary>
    public class OptionData
    {
      public string text;
    }

    public class DropdownEvent : UnityEvent<int> { }

    /// <summary>
    /// 列表模板（平时不激活），其中有一个带开关的选项模板
    /// </summary>
    public RectTransform template;
    public Text captionText;
    /// <summary>
    /// 选项模板里的文本
    /// </summary>
    public Text itemText;

    [SerializeField]
    List<OptionData> m_Options = new List<OptionData>();

    [SerializeField]
    int m_Value;

    public DropdownEvent onValueChanged = new DropdownEvent();

    /// <summary>
    /// 打开着的选项列表
    /// </summary>
    GameObject list;

    public List<OptionData> options
    {
      get { return m_Options; }
      set
      {
        m_Options = value;
        RefreshShownValue();
      }
    }

    /// <summary>
    /// 设置时限制在选项范围内；没有选项或值未变时什么也不做
    /// </summary>
    public int value
    {
      get { return m_Value; }
      set
      {
        if (value == m_Value || m_Options.Count == 0) return;
        m_Value = System.Math.Max(0, System.Math.Min(value, m_Options.Count - 1));
        RefreshShownValue();
        onValueChanged.Invoke(m_Value);
      }
    }

    public void ClearOptions()
    {
      m_Options.Clear();
      m_Value = 0;
      RefreshShownValue();
    }

    /// <summary>
    /// 标题文本显示所选选项，没有选项时为空
    /// </summary>
    public void RefreshShownValue()
    {
      if (captionText == null) return;
      if (m_Value >= 0 && m_Value < m_Options.Count)
      {
        captionText.text = m_Options[m_Value].text;
      }
      else
      {
        captionText.text = string.Empty;
      }
    }

    protected override void Start()
    {
      base.Start();
      RefreshShownValue();
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
      Show();
    }

    /// <summary>
    /// 打开选项列表：复制模板，每个选项复制一个选项开关，所选的那个为开并被选中
    /// </summary>
    public void Show()
    {
      // No blocker is created behind the list, unlike in Unity, so a click outside the list does
      // not close it; only choosing an item or calling Hide does.
      if (!IsActive() || !IsInteractable() || list != null || template == null) return;
      list = CreateDropdownList(template.gameObject);
      list.name = "Dropdown List";
      list.transform.SetParent(template.parent, false);
      list.SetActive(true);

      Toggle item = list.GetComponentInChildren<Toggle>();
      Toggle chosen = null;
      for (int i = 0; i < m_Options.Count; i++)
      {
        GameObject go = Instantiate(item.gameObject, item.transform.parent);
        go.name = "Item " + i + ": " + m_Options[i].text;
        Text label = go.GetComponentInChildren<Text>();
        if (label != null) label.text = m_Options[i].text;
        Toggle t = go.GetComponent<Toggle>();
        t.isOn = i == m_Value;
        int index = i;
        t.onValueChanged.AddListener(on =>
        {
          // 点到已选中的一项会把它关掉：重新打开，由这次改变完成选择
          if (on) OnSelectItem(index);
          else t.isOn = true;
        });
        if (i == m_Value) chosen = t;
      }
      item.gameObject.SetActive(false);
      if (chosen != null && EventSystem.current != null)
      {
        EventSystem.current.SetSelectedGameObject(chosen.gameObject);
      }
    }

    /// <summary>
    /// 关闭选项列表，然后选中下拉框
    /// </summary>
    public void Hide()
    {
      if (list != null)
      {
        Destroy(list);
        list = null;
      }
      Select();
    }

    /// <summary>
    /// 由模板复制出选项列表
    /// </summary>
    protected virtual GameObject CreateDropdownList(GameObject template)
    {
      return Instantiate(template);
    }

    void OnSelectItem(int index)
    {
      value = index;
      Hide();
    }
  }
}
