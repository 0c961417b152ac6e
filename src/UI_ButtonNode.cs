/*
 * Tree of editor rows in which each node holds parentNode and its child list, and its transform
 * sits under the parent's childRt. Add, SetParentNode and Delete keep the list and the transform
 * hierarchy in step and report the new size through the root's event. Clicks and drag ends are
 * also raised only on the root's events, with the node involved as argument. The drop target is a
 * static field shared by every node.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 按钮节点：树形列表中的一行，可以有子节点，可以拖到别的节点上；
/// 点击、尺寸变化和拖放结束由根节点的事件报告
/// </summary>
public class UI_ButtonNode : MonoBehaviour, IPointerEnterHandler, IDragHandler, IPointerUpHandler
{
  public Text text;
  public Image image;
  /// <summary>
  /// 本行（不含子节点）的区域
  /// </summary>
  public RectTransform rowRt;
  /// <summary>
  /// 子节点所在的容器
  /// </summary>
  public RectTransform childRt;

  /// <summary>
  /// 节点类型，只有同类型的节点之间可以粘贴和拖放
  /// </summary>
  public string Type;
  public bool isArray;
  public bool isClassify;
  public bool canAddNode = true;
  public bool canDelete = true;
  public bool canRevise = true;

  public UI_ButtonNode parentNode;
  /// <summary>
  /// 子节点
  /// </summary>
  public List<UI_ButtonNode> list = new List<UI_ButtonNode>();

  public delegate void D_OnClick(UI_ButtonNode node);
  public event D_OnClick E_OnClick;
  public delegate void D_OnUpdateSize(Vector2 size);
  public event D_OnUpdateSize E_OnUpdateSize;
  public delegate void D_OnEndDrag(UI_ButtonNode node, UI_ButtonNode target);
  public event D_OnEndDrag E_OnEndDrag;

  /// <summary>
  /// The node the pointer entered last: the drop target when a drag ends.
  /// </summary>
  private static UI_ButtonNode enterNode;
  private bool isDrag;

  /// <summary>
  /// 是否是数组（可以有子节点）
  /// </summary>
  public bool IsArray
  {
    get { return isArray; }
  }

  /// <summary>
  /// 是否是分类节点
  /// </summary>
  public bool IsClassify()
  {
    return isClassify;
  }

  private UI_ButtonNode Root
  {
    get
    {
      // Climbs parentNode links to the node that has no parent.
      UI_ButtonNode n = this;
      while (n.parentNode) n = n.parentNode;
      return n;
    }
  }

  public static UI_ButtonNode Create(Transform parent)
  {
    return OBJ.CreateUI("UI/GameEditor/ButtonNode", parent).GetComponent<UI_ButtonNode>();
  }

  /// <summary>
  /// 创建一个子节点
  /// </summary>
  public UI_ButtonNode Add()
  {
    UI_ButtonNode n = Create(childRt);
    // SetParentNode also reparents the transform, adds the node to list and reports the root's new
    // size.
    n.SetParentNode(this);
    return n;
  }

  /// <summary>
  /// 复制另一个节点的内容和它的所有子节点
  /// </summary>
  public void Copy(UI_ButtonNode node)
  {
    text.text = node.text.text;
    Type = node.Type;
    isArray = node.isArray;
    isClassify = node.isClassify;
    canAddNode = node.canAddNode;
    canDelete = node.canDelete;
    canRevise = node.canRevise;
    for (int i = 0; i < node.list.Count; i++)
    {
      // Recursive, so the whole subtree is rebuilt; each Add reports a size update.
      Add().Copy(node.list[i]);
    }
  }

  /// <summary>
  /// 删除节点
  /// </summary>
  /// <param name="onlyChildren">true：只删除子节点</param>
  public void Delete(bool onlyChildren)
  {
    UI_ButtonNode root = Root;
    if (onlyChildren)
    {
      // Children are destroyed later in the frame, but list is cleared now so the size update
      // counts only this row.
      for (int i = 0; i < list.Count; i++)
      {
        Destroy(list[i].gameObject);
      }
      list.Clear();
    }
    else
    {
      // The node leaves its parent's list first, so the root's size no longer includes it.
      if (parentNode) parentNode.list.Remove(this);
      Destroy(gameObject);
    }
    // A root deleting itself has nobody left to report to; in every other case the root reports
    // its new size.
    if (root != this || onlyChildren) root.UpdateSize();
  }

  /// <summary>
  /// 移到另一个节点下（成为它的最后一个子节点）
  /// </summary>
  public void SetParentNode(UI_ButtonNode node)
  {
    // A node cannot go under itself or its own descendants.
    for (UI_ButtonNode n = node; n; n = n.parentNode)
    {
      // Moving A under its grandchild C fails, because walking up from C reaches A, and nothing
      // changes.
      if (n == this) return;
    }
    // The old root is captured before detaching, so a move between trees updates both sizes; a
    // node that was itself a root only reports under its new root.
    UI_ButtonNode oldRoot = Root;
    if (parentNode) parentNode.list.Remove(this);
    parentNode = node;
    node.list.Add(this);
    transform.SetParent(node.childRt);
    if (oldRoot != this && oldRoot != Root) oldRoot.UpdateSize();
    Root.UpdateSize();
  }

  /// <summary>
  /// 设置在父节点中的位置
  /// </summary>
  /// <param name="isOffset">true：index 是相对当前位置的偏移</param>
  public void SetIndex(int index, bool isOffset)
  {
    if (!parentNode) return;
    // With an offset, a node at index 2 moved by −1 ends at index 1.
    if (isOffset) index += GetIndex();
    parentNode.list.Remove(this);
    // The clamp happens after removal, so the count means last place: with 3 siblings, index 10
    // inserts at 2.
    index = index < 0 ? 0 : (index > parentNode.list.Count ? parentNode.list.Count : index);
    parentNode.list.Insert(index, this);
    // Every sibling's transform index is rewritten so the on-screen order follows list.
    for (int i = 0; i < parentNode.list.Count; i++)
    {
      parentNode.list[i].transform.SetSiblingIndex(i);
    }
  }

  /// <summary>
  /// 在父节点中的位置，没有父节点时为 -1
  /// </summary>
  public int GetIndex()
  {
    if (!parentNode) return -1;
    return parentNode.list.IndexOf(this);
  }

  public void SetColor(Color c)
  {
    image.color = c;
  }

  /// <summary>
  /// 本行和所有子节点的尺寸
  /// </summary>
  public Vector2 GetSize()
  {
    // Width comes from this row; height adds each child's full subtree height. A 30-high row with
    // two leaf children of 30 gives 90.
    Vector2 size = rowRt.sizeDelta;
    for (int i = 0; i < list.Count; i++)
    {
      size.y += list[i].GetSize().y;
    }
    return size;
  }

  private void UpdateSize()
  {
    if (E_OnUpdateSize != null) E_OnUpdateSize(GetSize());
  }

  /// <summary>
  /// 点击本行
  /// </summary>
  public void OnClick()
  {
    UI_ButtonNode root = Root;
    // Any node's click is reported through the root with the clicked node.
    if (root.E_OnClick != null) root.E_OnClick(this);
  }

  public void OnPointerEnter(PointerEventData eventData)
  {
    enterNode = this;
  }

  public void OnDrag(PointerEventData eventData)
  {
    isDrag = true;
  }

  public void OnPointerUp(PointerEventData eventData)
  {
    // Only a pointer-up that ends a drag counts; plain clicks are ignored here.
    if (!isDrag) return;
    isDrag = false;
    UI_ButtonNode root = Root;
    // Dropping on the dragged node itself is ignored, and the Unity null check skips a destroyed
    // target.
    if (enterNode && enterNode != this && root.E_OnEndDrag != null) root.E_OnEndDrag(this, enterNode);
  }
}
