using UnityEngine;

/// <summary>
/// 选择放置单位面板(新版)的占位
/// 编辑器相机(EditorControl.spun)只持有它;选择放置单位由PlaceUnitControl、PlaceUnitArray完成
/// </summary>
public class UI_SelectPlaceUnit_New : MonoBehaviour
{
}
