using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选择面板：一组 UI_SelectFrame（列表或标签页），同一时间最多选中一个
/// </summary>
public class UI_SelectPanel : MonoBehaviour
{
  public GridLayoutGroup grid;
  /// <summary>
  /// Add(string) 创建选择框所用的预制体路径
  /// </summary>
  public string framePath = "UI/GameEditor/SelectFrame";
  /// <summary>
  /// true：Start 时自动选中第一项
  /// </summary>
  public bool autoSelect = true;
  /// <summary>
  /// true：点击当前选中项会取消选中
  /// </summary>
  public bool canCancel;
  /// <summary>
  /// true：再次选中当前项会再次触发选中事件
  /// </summary>
  public bool canRepeat;

  public delegate void D_OnSelect(UI_SelectFrame sf);
  public event D_OnSelect E_OnSelect;
  public delegate void D_OnSelectC(UI_SelectFrame sf, bool isCancel);
  /// <summary>
  /// 选中或取消选中
  /// </summary>
  public event D_OnSelectC E_OnSelect_C;

  private List<UI_SelectFrame> list = new List<UI_SelectFrame>();
  /// <summary>
  /// The live list, so callers may remove entries while walking it.
  /// </summary>
  public List<UI_SelectFrame> List
  {
    get { return list; }
  }

  private UI_SelectFrame currentSelectFrame;
  private UI_SelectFrame lastSelectFrame;
  private int lastSelectIndex = -1;
  /// <summary>
  /// 最近一次选中时该项的下标（清空或取消后仍保留）
  /// </summary>
  public int LastSelectIndex
  {
    get { return lastSelectIndex; }
  }

  void Awake()
  {
    // Frames placed in the view (tabs) join the panel; frames of a nested panel stay with theirs.
    UI_SelectFrame[] sfs = GetComponentsInChildren<UI_SelectFrame>();
    for (int i = 0; i < sfs.Length; i++)
    {
      if (sfs[i].GetComponentInParent<UI_SelectPanel>() == this)
      {
        Add(sfs[i]);
      }
    }
  }

  void Start()
  {
    if (autoSelect)
    {
      AutoSelect();
    }
  }

  /// <summary>
  /// 创建一个弹出的选择列表
  /// </summary>
  /// <param name="items">每一项的文本</param>
  /// <param name="onSelect">选中时的回调</param>
  /// <param name="closeOnSelect">选中后关闭</param>
  public static UI_SelectPanel Create(string[] items, D_OnSelect onSelect, bool closeOnSelect)
  {
    UI_SelectPanel sp = OBJ.CreateUI("UI/UI_SelectPanel").GetComponent<UI_SelectPanel>();
    sp.autoSelect = false;
    for (int i = 0; i < items.Length; i++)
    {
      sp.Add(items[i]);
    }
    sp.E_OnSelect += onSelect;
    if (closeOnSelect)
    {
      sp.E_OnSelect += sp.CloseOnSelect;
    }
    sp.GetComponent<UI_NodeManager>().E_OnClose += sp.Close;
    UI_Panel.Create(sp.transform, UI_Panel.PanelMode.Common);
    return sp;
  }

  private void CloseOnSelect(UI_SelectFrame sf)
  {
    Close();
  }

  public void Close()
  {
    Destroy(gameObject);
  }

  public UI_SelectFrame Add(string text)
  {
    return Add(text, null);
  }

  /// <summary>
  /// 添加一个选择框，选中时调用 onSelect
  /// </summary>
  public UI_SelectFrame Add(string text, Data.D_Void onSelect)
  {
    UI_SelectFrame sf = OBJ.CreateUI(framePath, grid ? grid.transform : transform).GetComponent<UI_SelectFrame>();
    sf.Set(text, onSelect);
    Add(sf);
    return sf;
  }

  /// <summary>
  /// 加入一个在别处创建的选择框
  /// </summary>
  public void Add(UI_SelectFrame sf)
  {
    sf.sp = this;
    list.Add(sf);
    LinkNodes();
  }

  /// <summary>
  /// 移除并销毁选择框
  /// </summary>
  public void Remove(UI_SelectFrame sf)
  {
    list.Remove(sf);
    if (currentSelectFrame == sf) currentSelectFrame = null;
    if (lastSelectFrame == sf) lastSelectFrame = null;
    Destroy(sf.gameObject);
    LinkNodes();
  }

  public void Clear()
  {
    for (int i = 0; i < list.Count; i++)
    {
      Destroy(list[i].gameObject);
    }
    list.Clear();
    currentSelectFrame = null;
    lastSelectFrame = null;
  }

  /// <summary>
  /// 选中第 index 项，超出范围时取最近的一项
  /// </summary>
  public void Select(int index)
  {
    if (list.Count <= 0) return;
    Select(list[Mathf.Clamp(index, 0, list.Count - 1)]);
  }

  /// <summary>
  /// 选中 obj 为指定对象的项
  /// </summary>
  public void Select(object obj)
  {
    for (int i = 0; i < list.Count; i++)
    {
      if (list[i].obj == obj)
      {
        Select(list[i]);
        return;
      }
    }
  }

  public void Select(UI_SelectFrame sf)
  {
    if (sf == null || !list.Contains(sf)) return;
    if (sf == currentSelectFrame && !canRepeat) return;
    if (sf.De_SelectCondition != null && !sf.De_SelectCondition(sf)) return;

    if (sf != currentSelectFrame)
    {
      lastSelectFrame = currentSelectFrame;
    }
    currentSelectFrame = sf;
    lastSelectIndex = list.IndexOf(sf);
    UpdateSelectImage();

    sf.OnSelect();
    if (E_OnSelect != null) E_OnSelect(sf);
    if (E_OnSelect_C != null) E_OnSelect_C(sf, false);
  }

  /// <summary>
  /// 选择框被点击：再次点击当前项且允许取消时取消选中，否则选中
  /// </summary>
  public void OnClickFrame(UI_SelectFrame sf)
  {
    if (sf == currentSelectFrame && canCancel)
    {
      CancelSelect();
    }
    else
    {
      Select(sf);
    }
  }

  /// <summary>
  /// 不触发事件地清除当前选中
  /// </summary>
  public void SelectToNull()
  {
    currentSelectFrame = null;
    UpdateSelectImage();
  }

  /// <summary>
  /// 取消当前选中（需要 canCancel），触发 E_OnSelect_C(sf, true)
  /// </summary>
  public void CancelSelect()
  {
    if (!canCancel || currentSelectFrame == null) return;
    UI_SelectFrame sf = currentSelectFrame;
    lastSelectFrame = sf;
    currentSelectFrame = null;
    UpdateSelectImage();
    if (E_OnSelect_C != null) E_OnSelect_C(sf, true);
  }

  /// <summary>
  /// 没有选中项时选中第一项
  /// </summary>
  public void AutoSelect()
  {
    if (currentSelectFrame == null && list.Count > 0)
    {
      Select(0);
    }
  }

  public UI_SelectFrame GetCurrentSelectFrame()
  {
    return currentSelectFrame;
  }

  public int GetCurrentSelectFrameIndex()
  {
    return list.IndexOf(currentSelectFrame);
  }

  /// <summary>
  /// 当前选中项之前选中的项
  /// </summary>
  public UI_SelectFrame GetLastSelectFrame()
  {
    return lastSelectFrame;
  }

  public int GetSelectFrameCount()
  {
    return list.Count;
  }

  public int GetSelectFrameIndex(UI_SelectFrame sf)
  {
    if (sf == null) return -1;
    return list.IndexOf(sf);
  }

  /// <summary>
  /// 移动选择框到 index（列表顺序和显示顺序一起改变）
  /// </summary>
  /// <param name="isOffset">true：index 是相对当前位置的偏移</param>
  public void SetSelectFrameIndex(UI_SelectFrame sf, int index, bool isOffset)
  {
    if (!list.Contains(sf)) return;
    if (isOffset) index += list.IndexOf(sf);
    list.Remove(sf);
    list.Insert(Mathf.Clamp(index, 0, list.Count), sf);
    // Setting each frame to its list position in turn leaves the frames first among the
    // container's children, in list order.
    for (int i = 0; i < list.Count; i++)
    {
      list[i].transform.SetSiblingIndex(i);
    }
    LinkNodes();
  }

  private void UpdateSelectImage()
  {
    for (int i = 0; i < list.Count; i++)
    {
      if (list[i].selectImage)
      {
        list[i].selectImage.gameObject.SetActive(list[i] == currentSelectFrame);
      }
    }
  }

  /// <summary>
  /// Links the frames' nodes up and down in list order for key navigation, as UI_SelectBoxPanel
  /// does.
  /// </summary>
  private void LinkNodes()
  {
    UI_Node last = null;
    for (int i = 0; i < list.Count; i++)
    {
      UI_Node n = list[i].GetComponent<UI_Node>();
      if (!n) continue;
      n.up = last;
      n.down = null;
      if (last) last.down = n;
      last = n;
    }
  }
}
