// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine.EventSystems
{
  /// <summary>
  /// UI 组件的基类：消息方法是 protected virtual，子类 override 并调用 base
  /// （引擎按反射调用最派生的声明，虚方法照常分派到 override）
  /// </summary>
  public abstract class UIBehaviour : MonoBehaviour
  {
    protected virtual void Start() { }

    protected virtual void OnEnable() { }

    protected virtual void OnDisable() { }

    /// <summary>
    /// RectTransform 的尺寸改变时收到
    /// </summary>
    protected virtual void OnRectTransformDimensionsChange() { }

    /// <summary>
    /// 启用且在层级中激活
    /// </summary>
    public bool IsActive()
    {
      return enabled && gameObject.activeInHierarchy;
    }
  }
}
