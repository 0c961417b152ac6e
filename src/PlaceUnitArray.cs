/*
 * Holds the editor's current selection of placed units and applies the edit buttons to it: rotate,
 * flip, resize, change depth, move, delete and set pointers. Set swaps the selection, moves the
 * colour and the pointer-change subscription from the old units to the new ones, and enables a
 * button only when every selected unit allows that action. Rotation, resizing and depth changes
 * are tried one unit at a time and undone on any unit that then overlaps another. A move spans
 * frames: MovePlaceUnitStart lifts the units and subscribes to XTouch, Update drags them in whole
 * grid steps, and releasing the next left press calls MovePlaceUnitEnd, which drops every unit or
 * sends every unit back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 放置单位组
/// 被选中的放置单位(可以多个)和对它们的操作:旋转、翻转、移动、删除、大小、深度、指向(指针)
/// 操作只作用于允许该操作的单位(PlaceUnitData的cannotMove等);操作后与其他单位重叠的单位恢复原样
/// </summary>
public class PlaceUnitArray : MonoBehaviour
{
  /// <summary>
  /// Set stores the caller's list itself, not a copy. OnDeletePlaceUnit removes units from it when
  /// they are deleted anywhere.
  /// </summary>
  public List<PlaceUnit> puList = new List<PlaceUnit>();

  /// <summary>
  /// 顺时针旋转90°
  /// </summary>
  public Button rotateButton;
  /// <summary>
  /// 逆时针旋转90°
  /// </summary>
  public Button rotateButton2;
  /// <summary>
  /// Both flips only need a non-empty selection, because Set checks no per-unit flag for them.
  /// </summary>
  public Button flipXButton;
  public Button flipYButton;
  public Button moveButton;
  public Button deleteButton;
  /// <summary>
  /// 指向:按下后在关卡中点击另一个单位,选中的单位的指针指向它(点击空处时清除指针)
  /// </summary>
  public Button pointButton;
  /// <summary>
  /// 等待点击指向的单位
  /// </summary>
  [HideInInspector]
  public bool isPoint;
  /// <summary>
  /// 框选工具,移动时关闭(移动结束的点击不作为框选)
  /// </summary>
  public RectangularMarqueeTool rmt;

  /// <summary>
  /// 选中的单位的颜色(按单位颜色的比例)
  /// </summary>
  static readonly Color SelectColor = new Color(0.6f, 1f, 0.6f, 1f);
  /// <summary>
  /// 移动中的单位的颜色
  /// </summary>
  static readonly Color MoveColor = new Color(1f, 1f, 1f, 0.5f);

  /// <summary>
  /// Set while a move is in progress. Update drags only while it is set, and Set ends a pending
  /// move before it changes the selection.
  /// </summary>
  private bool isMove;
  /// <summary>
  /// 移动开始后的左键按下;它松开时放下(开始移动的那次点击的松开不算)
  /// </summary>
  private TouchInfo moveTouch;
  /// <summary>
  /// 移动时上一帧鼠标所在的网格点
  /// </summary>
  private Vector2 movePos;
  /// <summary>
  /// 从选中的单位指向其指针的箭头
  /// </summary>
  private List<UI_Pointing> pointingList = new List<UI_Pointing>();

  void Awake()
  {
    rotateButton.onClick.AddListener(() => ASRotate(new Vector3(0, 0, -90)));
    rotateButton2.onClick.AddListener(() => ASRotate(new Vector3(0, 0, 90)));
    flipXButton.onClick.AddListener(FlipPlaceUnitX);
    flipYButton.onClick.AddListener(FlipPlaceUnitY);
    moveButton.onClick.AddListener(MovePlaceUnitStart);
    deleteButton.onClick.AddListener(DeletePlaceUnit);
    // This only arms the flag. The next finished box selection in PlaceUnitControl sees it and
    // calls SetPointer instead of selecting.
    pointButton.onClick.AddListener(() => isPoint = true);
    // Keeps puList free of units deleted by any caller, not only by this class.
    PlaceUnitManager.E_OnDeletePlaceUnit += OnDeletePlaceUnit;
  }

  void OnDestroy()
  {
    PlaceUnitManager.E_OnDeletePlaceUnit -= OnDeletePlaceUnit;
    // These handlers are attached only during a move. Removing a handler that was never added
    // leaves the event unchanged, so teardown works at any time.
    XTouch.E_TouchStart -= OnTouchStart;
    XTouch.E_TouchEnd -= OnTouchEnd;
  }

  /// <summary>
  /// 设置选中的单位(空表为取消选择),按单位是否允许更新按钮
  /// </summary>
  public void Set(List<PlaceUnit> list)
  {
    // Ending the move first drops or restores the old units, so they are not left at z-100 and
    // half transparent.
    if (isMove)
    {
      MovePlaceUnitEnd();
    }
    // Old units get their own colour back and stop redrawing arrows when their pointers change.
    for (int i = 0; i < puList.Count; i++)
    {
      puList[i].SetColor(Color.white);
      puList[i].pud.E_OnSetPointer -= ShowPointing;
    }
    puList = list;
    // The flags are ANDed over every unit, so one unit that forbids rotation disables both rotate
    // buttons. On an empty list they stay true, and `any` disables the buttons instead.
    bool canRotate = true;
    bool canMove = true;
    bool canDelete = true;
    for (int i = 0; i < puList.Count; i++)
    {
      puList[i].SetColor(SelectColor);
      puList[i].pud.E_OnSetPointer += ShowPointing;
      canRotate &= puList[i].pud.canRotate;
      canMove &= puList[i].pud.canMove;
      canDelete &= puList[i].pud.canDelete;
    }
    bool any = puList.Count > 0;
    rotateButton.interactable = any && canRotate;
    rotateButton2.interactable = any && canRotate;
    flipXButton.interactable = any;
    flipYButton.interactable = any;
    moveButton.interactable = any && canMove;
    deleteButton.interactable = any && canDelete;
    pointButton.interactable = any;
    isPoint = false;
    ShowPointing(null);
  }

  /// <summary>
  /// 选中的单位指向pu(为空时清除指针),单位不指向自己
  /// </summary>
  public void SetPointer(PlaceUnit pu)
  {
    isPoint = false;
    for (int i = 0; i < puList.Count; i++)
    {
      // Skipping pu keeps a unit from pointing at itself. When pu is null, every selected unit's
      // pointer is cleared.
      if (puList[i] != pu)
      {
        puList[i].pud.SetPointer(pu);
      }
    }
    if (pu == null)
    {
      ShowPointing(null);
    }
  }

  /// <summary>
  /// 显示从选中的单位到它们指向的单位的箭头
  /// </summary>
  void ShowPointing(object obj)
  {
    // The obj argument is ignored, so this can also serve as the E_OnSetPointer handler. Old arrow
    // objects are destroyed, then one arrow is made for each selected unit whose pointer is a
    // PlaceUnit.
    for (int i = 0; i < pointingList.Count; i++)
    {
      Destroy(pointingList[i].gameObject);
    }
    pointingList.Clear();
    for (int i = 0; i < puList.Count; i++)
    {
      PlaceUnit target = puList[i].pud.GetPointer() as PlaceUnit;
      if (target)
      {
        pointingList.Add(UI_Pointing.Create(puList[i].transform.position, target.transform.position));
      }
    }
  }

  /// <summary>
  /// 增减大小,size以网格为单位;单位的左下角不动,每边至少一个网格
  /// </summary>
  public void ASSize(Vector2 size)
  {
    // Grid steps become pixels. With a 0.5×0.5 grid, size (1,0) gives add (50,0), and min, one
    // cell, is 50×50 pixels.
    Vector2 add = new Vector2(size.x * GridData.GridSize.x, size.y * GridData.GridSize.y) * PlaceUnitSprite.PixelsPerUnit;
    Vector2 min = GridData.GridSize * PlaceUnitSprite.PixelsPerUnit;
    for (int i = 0; i < puList.Count; i++)
    {
      PlaceUnit pu = puList[i];
      if (!pu.pud.canScale)
      {
        continue;
      }
      // Kept so a resize that causes an overlap can be undone for this unit alone.
      Vector2 oldSize = pu.pus.spriteSize;
      Vector3 oldPos = pu.transform.position;
      Vector2 s = oldSize + add;
      pu.pus.SetSpriteSize(new Vector2(Mathf.Max(s.x, min.x), Mathf.Max(s.y, min.y)));
      // The change that was actually applied (after clamping) is turned into world units and
      // rotated with the unit. Shifting the centre by half of it holds the bottom left still: 100
      // pixels grown to 150 moves the centre 0.25 right.
      Vector2 worldAdd = PlaceUnitSprite.RotateSize((pu.pus.spriteSize - oldSize) / PlaceUnitSprite.PixelsPerUnit, pu.transform.eulerAngles.z);
      pu.transform.position += (Vector3)(worldAdd * 0.5f);
      if (pu.IsCollision)
      {
        pu.pus.SetSpriteSize(oldSize);
        pu.transform.position = oldPos;
      }
    }
  }

  /// <summary>
  /// 旋转
  /// </summary>
  public void ASRotate(Vector3 rotate)
  {
    for (int i = 0; i < puList.Count; i++)
    {
      PlaceUnit pu = puList[i];
      if (!pu.pud.canRotate)
      {
        continue;
      }
      // On overlap only this unit returns to its old angle. The other selected units keep their
      // rotation.
      Vector3 old = pu.transform.eulerAngles;
      pu.transform.eulerAngles = old + rotate;
      if (pu.IsCollision)
      {
        pu.transform.eulerAngles = old;
      }
    }
  }

  /// <summary>
  /// 增减深度
  /// </summary>
  public void ASDepth(float depth)
  {
    for (int i = 0; i < puList.Count; i++)
    {
      PlaceUnit pu = puList[i];
      // Depth changes are gated by canMove. There is no separate flag for depth.
      if (!pu.pud.canMove)
      {
        continue;
      }
      pu.AddZ(depth);
      if (pu.IsCollision)
      {
        pu.AddZ(-depth);
      }
    }
  }

  public void FlipPlaceUnitX()
  {
    for (int i = 0; i < puList.Count; i++)
    {
      puList[i].pus.sr.flipX = !puList[i].pus.sr.flipX;
    }
  }

  public void FlipPlaceUnitY()
  {
    for (int i = 0; i < puList.Count; i++)
    {
      puList[i].pus.sr.flipY = !puList[i].pus.sr.flipY;
    }
  }

  /// <summary>
  /// 开始移动:选中的单位离开当前深度(z-100)并跟随鼠标,再次按下并松开左键时放下
  /// </summary>
  public void MovePlaceUnitStart()
  {
    // Ignored while already moving or when nothing is selected.
    if (isMove || puList.Count == 0)
    {
      return;
    }
    isMove = true;
    // Starting from the current grid point makes the first Update move the units by zero.
    movePos = GetMousePos();
    for (int i = 0; i < puList.Count; i++)
    {
      // The units leave their depth while they follow the mouse. MovePlaceUnitEnd adds the 100
      // back before it tests for overlap.
      puList[i].AddZ(-100);
      puList[i].SetColor(MoveColor);
    }
    rmt.Close();
    // Cleared so that only a press starting after the subscription below can end the move.
    moveTouch = null;
    XTouch.GetInstance();
    XTouch.E_TouchStart += OnTouchStart;
    XTouch.E_TouchEnd += OnTouchEnd;
  }

  void Update()
  {
    if (!isMove)
    {
      return;
    }
    Vector2 pos = GetMousePos();
    // Both points are grid-snapped, so add is whole grid steps and z stays 0. Going from (1,2) to
    // (2,2) shifts every unit by (1,0).
    Vector3 add = pos - movePos;
    if (add != Vector3.zero)
    {
      for (int i = 0; i < puList.Count; i++)
      {
        puList[i].transform.position += add;
      }
      movePos = pos;
    }
  }

  void OnTouchStart(TouchInfo ti)
  {
    // Only touchID -1 is recorded. A later such press replaces an earlier one.
    if (ti.touchID == -1)
    {
      moveTouch = ti;
    }
  }

  void OnTouchEnd(TouchInfo ti)
  {
    // Matched by reference, so only the release of the recorded press drops the units.
    if (ti == moveTouch)
    {
      MovePlaceUnitEnd();
    }
  }

  /// <summary>
  /// 放下移动的单位:有单位与其他单位重叠时全部回到原来的位置,否则记下新位置
  /// </summary>
  void MovePlaceUnitEnd()
  {
    isMove = false;
    XTouch.E_TouchStart -= OnTouchStart;
    XTouch.E_TouchEnd -= OnTouchEnd;
    rmt.Open();
    // One overlapping unit makes collision true for all. Every unit then goes back to initPos x
    // and y, keeping its restored z. Otherwise initPos becomes the new accepted position.
    bool collision = false;
    for (int i = 0; i < puList.Count; i++)
    {
      puList[i].AddZ(100);
      puList[i].SetColor(SelectColor);
      collision |= puList[i].IsCollision;
    }
    for (int i = 0; i < puList.Count; i++)
    {
      PlaceUnit pu = puList[i];
      if (collision)
      {
        pu.transform.position = new Vector3(pu.initPos.x, pu.initPos.y, pu.transform.position.z);
      }
      else
      {
        pu.initPos = pu.transform.position;
      }
    }
    // Arrows are not moved while dragging, so they are rebuilt at the final positions.
    ShowPointing(null);
  }

  /// <summary>
  /// 删除选中的单位中可以删除的,然后取消选择并关闭属性面板
  /// </summary>
  public void DeletePlaceUnit()
  {
    // The loop runs over a copy, because each delete raises E_OnDeletePlaceUnit, which removes the
    // unit from puList.
    PlaceUnit[] puArray = puList.ToArray();
    for (int i = 0; i < puArray.Length; i++)
    {
      if (puArray[i].pud.canDelete)
      {
        PlaceUnitManager.DeletePlaceUnit(puArray[i]);
      }
    }
    // Units that could not be deleted are deselected as well.
    Set(new List<PlaceUnit>());
    UI_AttributePanel ap = UI_GameEditor.GetInstance().ap;
    ap.ClosePanel(ap.puap.gameObject);
  }

  void OnDeletePlaceUnit(PlaceUnit pu)
  {
    puList.Remove(pu);
  }

  Vector2 GetMousePos()
  {
    // The mouse position in screen space becomes world space, snapped to the grid.
    return Tool.WorldPosToGridWorldPos(Camera.main.ScreenToWorldPoint(Input.mousePosition));
  }
}
