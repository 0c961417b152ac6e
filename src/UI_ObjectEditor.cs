using UnityEngine;

/// <summary>
/// 对象编辑器窗口
/// 由UI_GameEditor.OpenObjectEditor打开或关闭
/// </summary>
public class UI_ObjectEditor : MonoBehaviour
{
}
