using UnityEngine;

/// <summary>
/// 编辑器工具栏
/// 按钮直接调用UI_GameEditor的处理方法(新建、载入、保存、测试……)
/// </summary>
public class UI_Tool : MonoBehaviour
{
}
