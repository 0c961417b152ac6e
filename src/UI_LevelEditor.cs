using UnityEngine;

/// <summary>
/// 关卡编辑器窗口
/// 由UI_GameEditor.OpenLevelEditor打开或关闭;窗口中是关卡面板(UI_LevelPanel)
/// </summary>
public class UI_LevelEditor : MonoBehaviour
{
}
