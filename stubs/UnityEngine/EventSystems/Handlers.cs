// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine.EventSystems
{
  /// <summary>
  /// 所有指针处理接口的标记
  /// </summary>
  public interface IEventSystemHandler { }

  public interface IPointerDownHandler : IEventSystemHandler
  {
    void OnPointerDown(PointerEventData eventData);
  }

  public interface IPointerUpHandler : IEventSystemHandler
  {
    void OnPointerUp(PointerEventData eventData);
  }

  public interface IPointerEnterHandler : IEventSystemHandler
  {
    void OnPointerEnter(PointerEventData eventData);
  }

  public interface IPointerExitHandler : IEventSystemHandler
  {
    void OnPointerExit(PointerEventData eventData);
  }

  public interface IPointerClickHandler : IEventSystemHandler
  {
    void OnPointerClick(PointerEventData eventData);
  }

  public interface IDragHandler : IEventSystemHandler
  {
    void OnDrag(PointerEventData eventData);
  }
}
