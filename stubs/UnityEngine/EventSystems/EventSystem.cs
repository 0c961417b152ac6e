// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
  /// <summary>
  /// 事件系统：记录当前选中的物体。current 是最后启用的那一个
  /// </summary>
  public class EventSystem : UIBehaviour
  {
    static List<EventSystem> list = new List<EventSystem>();

    public static EventSystem current
    {
      get { return list.Count > 0 ? list[list.Count - 1] : null; }
    }

    public GameObject currentSelectedGameObject { get; private set; }

    public void SetSelectedGameObject(GameObject selected)
    {
      currentSelectedGameObject = selected;
    }

    /// <summary>
    /// 指针是否在 UI 上：替身没有射线检测，总是 false
    /// </summary>
    public bool IsPointerOverGameObject()
    {
      return false;
    }

    protected override void OnEnable()
    {
      base.OnEnable();
      list.Remove(this);
      list.Add(this);
    }

    protected override void OnDisable()
    {
      list.Remove(this);
      base.OnDisable();
    }
  }
}
