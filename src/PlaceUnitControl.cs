/*
 * Turns each finished box selection in the editor scene into placing, deleting, selecting or
 * pointing, and keeps a half-transparent preview of the chosen unit under the mouse. The object
 * panel's E_OnSelectUnitData sets ud and rebuilds the preview. XTouch records whether a left press
 * began over UI. The box tool's E_OnSelectEnd then picks one action, and Place gathers the new
 * PlaceUnitData into one batch for PlaceUnitManager.Place. Placed units copy the preview's size,
 * rotation and flips, which the FlipPus and ASPus methods change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 放置单位控制
/// 编辑器场景中的放置:在放置对象面板(UI_PlaceObjectPanel)中选中一个单位后,预览精灵(pus)跟随鼠标,
/// 框选工具(RectangularMarqueeTool)松开时按放置模式放置;按住[Shift]松开时删除框中的单位;
/// 没有选中单位时选中框中的单位(PlaceUnitArray);按下指向后点击的单位为选中的单位的指针
/// 放置模式:普通 = 在点击的格子放置一个;拉升 = 放置一个与框同样大小的;平铺 = 同拉升,精灵平铺显示;
/// 矩形 = 用单位的大小铺满整个框,每个都是独立的放置单位
/// </summary>
public class PlaceUnitControl : MonoBehaviour
{
  /// <summary>
  /// 框选工具
  /// </summary>
  public RectangularMarqueeTool rmt;

  /// <summary>
  /// 当前要放置的单位数据,为空时点击为选择
  /// </summary>
  private UnitData ud;
  /// <summary>
  /// 放置预览:放置的大小、旋转、翻转取自它
  /// </summary>
  private PlaceUnitSprite pus;
  /// <summary>
  /// 这次按下是否在UI上(在UI上按下的不放置、不选择)
  /// </summary>
  private bool touchOnUI;
  /// <summary>
  /// Set in Start. OnSelectEnd and Place read it without a null check.
  /// </summary>
  private UI_PlaceObjectPanel pop;

  void Start()
  {
    pop = UI_GameEditor.GetInstance().pop;
    pop.E_OnSelectUnitData += OnSelectUnitData;
    rmt.E_OnSelectEnd += OnSelectEnd;
    XTouch.GetInstance();
    XTouch.E_TouchStart += OnTouchStart;
  }

  void OnDestroy()
  {
    // The panel or box tool may already be destroyed during teardown, so each one is checked
    // before unsubscribing.
    if (pop)
    {
      pop.E_OnSelectUnitData -= OnSelectUnitData;
    }
    if (rmt)
    {
      rmt.E_OnSelectEnd -= OnSelectEnd;
    }
    XTouch.E_TouchStart -= OnTouchStart;
  }

  void Update()
  {
    if (!pus)
    {
      return;
    }
    // The preview hides while the pointer is over the UI and otherwise sits where a click would
    // place the unit.
    bool show = !IsPointerOverUI();
    pus.gameObject.SetActive(show);
    if (show)
    {
      // The preview uses the same position rule as a normal-mode click, so it shows exactly where
      // that click would place the unit.
      Vector2 cell = Tool.WorldPosToGridWorldPos(Camera.main.ScreenToWorldPoint(Input.mousePosition));
      Vector2 pos = GetPlacePos(cell, pus.GetWorldSize());
      pus.transform.position = new Vector3(pos.x, pos.y, GameEditor.Depth);
    }
  }

  /// <summary>
  /// 选中要放置的单位(为空时取消):替换预览,打开放置精灵属性面板;选中单位时取消对放置单位的选择
  /// </summary>
  void OnSelectUnitData(UnitData ud)
  {
    this.ud = ud;
    // The old preview is destroyed on every selection change, even when the same data is chosen
    // again.
    if (pus)
    {
      Destroy(pus.gameObject);
      pus = null;
    }
    UI_AttributePanel ap = UI_GameEditor.GetInstance().ap;
    if (ud == null)
    {
      ap.ClosePanel(ap.pusap.gameObject);
      return;
    }
    // Clearing the selection ends any move and removes its arrows, so the edit buttons do not act
    // on units while placing.
    ap.puap.pua.Set(new List<PlaceUnit>());
    pus = PlaceUnitSprite.Create(null, ud);
    // With its collider off, the preview cannot be hit by box selections or overlap checks.
    pus.bc.enabled = false;
    pus.SetColor(new Color(1, 1, 1, 0.5f));
    // Hidden until Update finds the pointer off the UI.
    pus.gameObject.SetActive(false);
    ap.OpenPanel(ap.pusap.gameObject);
    ap.pusap.Set(ud);
  }

  void OnTouchStart(TouchInfo ti)
  {
    if (ti.touchID == -1)
    {
      // Recorded at the press, because the pointer may have left the UI by the time the box ends.
      touchOnUI = IsPointerOverUI();
    }
  }

  /// <summary>
  /// 框选结束
  /// </summary>
  /// <param name="hitArray">框中当前图层、当前深度的碰撞体</param>
  /// <param name="pos">按下的格子(已对齐网格)</param>
  void OnSelectEnd(RaycastHit2D[] hitArray, Vector2 pos)
  {
    // The path panel shares the scene clicks; placing works only while the object panel is shown.
    if (touchOnUI || !pop.isActiveAndEnabled)
    {
      return;
    }
    // Several colliders of one unit count once, and units whose CanEdit is false are left out.
    List<PlaceUnit> list = new List<PlaceUnit>();
    PlaceUnitArray pua = UI_GameEditor.GetInstance().ap.puap.pua;
    for (int i = 0; i < hitArray.Length; i++)
    {
      PlaceUnit pu = hitArray[i].collider.GetComponentInParent<PlaceUnit>();
      if (pu && pu.CanEdit && !list.Contains(pu))
      {
        list.Add(pu);
      }
    }
    // Shift comes before every other case, even while a unit to place is chosen. Only units that
    // allow deleting are removed.
    if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
    {
      for (int i = 0; i < list.Count; i++)
      {
        if (list[i].pud.canDelete)
        {
          PlaceUnitManager.DeletePlaceUnit(list[i]);
        }
      }
    }
    else if (ud == null && pua.isPoint)
    {
      // The target is the first boxed unit outside the selection. If every hit is already
      // selected, Find returns null and the pointers are cleared.
      pua.SetPointer(list.Find(pu => !pua.puList.Contains(pu)));
    }
    else if (ud == null)
    {
      Select(list);
    }
    else
    {
      Place(pos, rmt.rect.position, rmt.rectNode.localScale);
    }
  }

  /// <summary>
  /// 选择放置单位,有选中时打开放置单位属性面板
  /// </summary>
  void Select(List<PlaceUnit> list)
  {
    UI_AttributePanel ap = UI_GameEditor.GetInstance().ap;
    ap.puap.pua.Set(list);
    if (list.Count > 0)
    {
      ap.OpenPanel(ap.puap.gameObject);
      ap.puap.Set();
    }
    else
    {
      ap.ClosePanel(ap.puap.gameObject);
    }
  }

  /// <summary>
  /// 按当前放置模式在当前关卡放置;与同图层、同深度的放置单位重叠的位置不放置
  /// </summary>
  /// <param name="cell">按下的格子</param>
  /// <param name="rectCenter">框的中心</param>
  /// <param name="rectSize">框的大小(至少一个格子)</param>
  void Place(Vector2 cell, Vector2 rectCenter, Vector2 rectSize)
  {
    // Nothing is placed when the panel refuses this data or its own placement check fails.
    if (!pop.UnitDataCanPlace(ud) || !ud.PlaceDetection())
    {
      return;
    }
    // World size of the preview, with width and height swapped when it is turned 90 or 270
    // degrees.
    Vector2 unitSize = pus.GetWorldSize();
    List<PlaceUnitData> pudList = new List<PlaceUnitData>();
    UI_PlaceObjectPanel.PlaceMode pm = pop.CurrentPlaceMode;
    if (pm == UI_PlaceObjectPanel.PlaceMode.Pull || pm == UI_PlaceObjectPanel.PlaceMode.Tile)
    {
      // Pull and Tile both place one unit the size of the box. They differ only in draw mode.
      SpriteDrawMode sdm = pm == UI_PlaceObjectPanel.PlaceMode.Tile ? SpriteDrawMode.Tiled : SpriteDrawMode.Simple;
      AddPlaceUnitData(pudList, rectCenter, rectSize, sdm);
    }
    else if (pm == UI_PlaceObjectPanel.PlaceMode.Rect)
    {
      // As many whole units as fit, at least one, laid out from the box's bottom left corner.
      int nx = (int)Mathf.Max(1, rectSize.x / unitSize.x + 0.001f);
      // A 3-wide box with 1-wide units gives nx 3. The 0.001 stops a float result such as 2.9999
      // from truncating to 2.
      int ny = (int)Mathf.Max(1, rectSize.y / unitSize.y + 0.001f);
      Vector2 bottomLeft = rectCenter - rectSize * 0.5f;
      for (int x = 0; x < nx; x++)
      {
        for (int y = 0; y < ny; y++)
        {
          // Each unit's centre is half a unit in from its corner. With 1×1 units and the box
          // corner at (0,0), centres fall at (0.5,0.5), (0.5,1.5) and so on, and leftover space at
          // the top or right stays empty.
          AddPlaceUnitData(pudList, bottomLeft + new Vector2((x + 0.5f) * unitSize.x, (y + 0.5f) * unitSize.y), unitSize, pus.sr.drawMode);
        }
      }
    }
    else
    {
      AddPlaceUnitData(pudList, GetPlacePos(cell, unitSize), unitSize, pus.sr.drawMode);
    }
    // Every position may have been dropped for overlap, in which case nothing is sent.
    if (pudList.Count > 0)
    {
      PlaceUnitManager.Place(pudList.ToArray(), LevelManager.CurrentLevel);
    }
  }

  /// <summary>
  /// 添加一个放置单位数据:位置pos(深度为当前深度),世界大小worldSize,旋转和翻转与预览相同
  /// </summary>
  void AddPlaceUnitData(List<PlaceUnitData> pudList, Vector2 pos, Vector2 worldSize, SpriteDrawMode sdm)
  {
    // Overlap is tested only when the data asks for it. A null self means any placed unit there
    // counts.
    if (ud.usePlaceCollision && PlaceUnitManager.IsCollision(pos, worldSize, GameEditor.Depth, ud.Layer, null))
    {
      return;
    }
    PlaceUnitData pud = new PlaceUnitData();
    // Every new unit gets a fresh ID from Tool.GetID.
    pud.ID = Tool.GetID(typeof(Unit));
    pud.type = ud.id;
    pud.worldModeCanEdit = EditorManager.GetEditorMode() == EditorManager.EditorMode.World;
    pud.pos = VectorData.Create(new Vector3(pos.x, pos.y, GameEditor.Depth));
    pud.rotate = VectorData.Create(pus.transform.eulerAngles);
    // The size is stored as unrotated sprite pixels. A 200×100 preview turned 90 degrees has
    // worldSize 1×2, and RotateSize swaps it back to 2×1, giving 200×100.
    pud.size = VectorData.Create(PlaceUnitSprite.RotateSize(worldSize, pus.transform.eulerAngles.z) * PlaceUnitSprite.PixelsPerUnit);
    pud.sdm = sdm;
    pud.flipX = pus.sr.flipX;
    pud.flipY = pus.sr.flipY;
    pudList.Add(pud);
  }

  /// <summary>
  /// 点击cell格子时单位的位置:单位的左下角与该格子的左下角对齐(一个格子为GridData.InitGridSize)
  /// </summary>
  Vector2 GetPlacePos(Vector2 cell, Vector2 worldSize)
  {
    // With InitGridSize 1×1, clicking cell (3,4) with a 2×1 unit gives (3,4) − (0.5,0.5) + (1,0.5)
    // = (3.5,4). The unit's bottom left is then (2.5,3.5), the cell's bottom left.
    return cell - GridData.InitGridSize * 0.5f + worldSize * 0.5f;
  }

  bool IsPointerOverUI()
  {
    // False when the scene has no EventSystem.
    return EventSystem.current && EventSystem.current.IsPointerOverGameObject();
  }

  /// <summary>
  /// 水平翻转预览
  /// </summary>
  public void FlipPusX()
  {
    pus.sr.flipX = !pus.sr.flipX;
  }

  /// <summary>
  /// 垂直翻转预览
  /// </summary>
  public void FlipPusY()
  {
    pus.sr.flipY = !pus.sr.flipY;
  }

  /// <summary>
  /// 增减预览的大小(世界单位),每边至少一个网格
  /// </summary>
  public void ASPusSize(Vector2 size)
  {
    // The size comes in world units and is turned into pixels before clamping to one grid cell.
    Vector2 min = GridData.GridSize * PlaceUnitSprite.PixelsPerUnit;
    Vector2 s = pus.spriteSize + size * PlaceUnitSprite.PixelsPerUnit;
    pus.SetSpriteSize(new Vector2(Mathf.Max(s.x, min.x), Mathf.Max(s.y, min.y)));
  }

  /// <summary>
  /// 旋转预览
  /// </summary>
  public void ASPusRotate(Vector3 rotate)
  {
    // The angle is not wrapped. RotateSize reduces it to a multiple of 90 degrees when sizes are
    // computed.
    pus.transform.eulerAngles += rotate;
  }
}
