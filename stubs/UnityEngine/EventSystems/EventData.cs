// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine.EventSystems
{
  /// <summary>
  /// 事件数据：属于一个事件系统
  /// </summary>
  public class BaseEventData
  {
    private EventSystem eventSystem;

    public BaseEventData(EventSystem eventSystem)
    {
      this.eventSystem = eventSystem;
    }

    /// <summary>
    /// 事件系统当前选中的物体
    /// </summary>
    public GameObject selectedObject
    {
      get { return eventSystem == null ? null : eventSystem.currentSelectedGameObject; }
    }
  }

  /// <summary>
  /// 指针事件：屏幕位置、按下时的相机和松开的鼠标键（默认左键），由宿主填写
  /// </summary>
  public class PointerEventData : BaseEventData
  {
    public enum InputButton { Left, Right, Middle }

    public Vector2 position;
    public InputButton button;
    public Camera pressEventCamera;

    public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
  }
}
