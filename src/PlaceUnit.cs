/*
 * Represents one placed object in an editor level. It holds its placement data, an optional
 * attribute-modified copy of the unit data, and the sprite that displays it. Create parents the
 * object to its level before applying the saved transform, builds the sprite from the effective
 * unit data, and records the drop position. UpdatePlaceUnit re-derives the copy and refreshes the
 * sprite after the data or attributes change.
 */
using UnityEngine;

/// <summary>
/// 放置单位
/// 编辑器中放在关卡里的一个对象:放置单位数据(pud)和显示它的精灵(pus)
/// 保存时由PlaceUnitDataArray.Create把位置、旋转、大小、翻转写回pud
/// </summary>
public class PlaceUnit : MonoBehaviour
{
  /// <summary>
  /// 放置单位数据
  /// </summary>
  public PlaceUnitData pud;
  /// <summary>
  /// 精灵
  /// </summary>
  public PlaceUnitSprite pus;
  /// <summary>
  /// 修改过属性的单位数据(单位类型数据的副本,已应用pud.oada),没有修改时为空
  /// </summary>
  public UnitData UD_;
  /// <summary>
  /// 上次放下的位置;Data.NullVector2表示刚创建还没有放下
  /// </summary>
  public Vector2 initPos = Data.NullVector2;

  private Level level;

  /// <summary>
  /// 单位类型的数据(所有同类型的放置单位共用)
  /// </summary>
  public UnitData UD
  {
    get { return pud.GetUnitData(); }
  }

  /// <summary>
  /// 可以编辑:世界模式中只有可在世界模式中编辑的单位(玩家自己放置的)
  /// </summary>
  public bool CanEdit
  {
    // Outside world mode everything is editable; inside it, only placements flagged
    // worldModeCanEdit are.
    get { return EditorManager.GetEditorMode() != EditorManager.EditorMode.World || pud.worldModeCanEdit; }
  }

  /// <summary>
  /// 与同图层、同深度的其他放置单位重叠(单位不使用放置碰撞时总为false)
  /// </summary>
  public bool IsCollision
  {
    get
    {
      if (!GetUnitData().usePlaceCollision)
      {
        return false;
      }
      // The check uses the sprite's world position and size, this object's depth, and the unit's
      // layer, and passes itself so it is not counted against itself.
      return PlaceUnitManager.IsCollision(pus.transform.position, pus.GetWorldSize(), transform.position.z, GetUnitData().Layer, this);
    }
  }

  /// <summary>
  /// 创建放置单位:放在关卡下,按数据设置位置、旋转、大小、显示模式和翻转
  /// </summary>
  public static PlaceUnit Create(PlaceUnitData pud, Level level)
  {
    GameObject go = new GameObject(pud.GetUnitData().name);
    PlaceUnit pu = go.AddComponent<PlaceUnit>();
    pu.pud = pud;
    // Parenting comes first so the saved position, applied next as localPosition, is relative to
    // the level.
    pu.SetLevel(level);
    go.transform.localPosition = pud.pos.ToVecotr3();
    go.transform.eulerAngles = pud.rotate.ToVecotr3();
    pu.UpdateUnitData();
    pu.pus = PlaceUnitSprite.Create(go.transform, pu.GetUnitData());
    pu.pus.SetSpriteDrawMode(pud.sdm);
    pu.pus.SetSpriteSize(pud.size.ToVector2());
    pu.pus.sr.flipX = pud.flipX;
    pu.pus.sr.flipY = pud.flipY;
    // initPos is set after the transform is applied, so it holds the world position the object was
    // created at.
    pu.initPos = go.transform.position;
    return pu;
  }

  public Level GetLevel()
  {
    return level;
  }

  public void SetLevel(Level level)
  {
    this.level = level;
    transform.SetParent(level.transform);
  }

  /// <summary>
  /// 使用的单位数据:修改过属性时为修改后的副本,否则为单位类型的数据
  /// </summary>
  public UnitData GetUnitData()
  {
    // A non-null UD_ means the attributes differ from the type's data, so the copy takes
    // precedence.
    return UD_ != null ? UD_ : UD;
  }

  /// <summary>
  /// 移动深度(z),如移动时加上-100使其离开当前深度,放下时再加回100
  /// </summary>
  public void AddZ(float z)
  {
    transform.position += new Vector3(0, 0, z);
  }

  /// <summary>
  /// 按单位颜色的比例设置颜色,白色恢复单位本来的颜色
  /// </summary>
  public void SetColor(Color c)
  {
    pus.SetColor(c);
  }

  /// <summary>
  /// 单位数据或属性修改后更新:重新应用属性(pud.oada)并刷新图片、颜色、深度、图层,大小不变
  /// </summary>
  public void UpdatePlaceUnit()
  {
    UpdateUnitData();
    pus.SetUnitData(GetUnitData());
    gameObject.name = GetUnitData().name;
  }

  /// <summary>
  /// 有属性数据时UD_为单位类型数据应用属性后的副本,否则为空
  /// </summary>
  private void UpdateUnitData()
  {
    if (pud.IsUseObjectAttributesDataArray())
    {
      // Attributes are applied to a copy because UD is shared by every placement of the same unit
      // type.
      UD_ = (UnitData)Tool.CopyOjbect(UD);
      pud.oada.SetObjectAttributes(UD_);
    }
    else
    {
      UD_ = null;
    }
  }
}
