// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine
{
  /// <summary>
  /// 画布：UI 树的根，记下渲染它的相机（为空表示直接画在屏幕上）
  /// </summary>
  [RequireComponent(typeof(RectTransform))]
  public class Canvas : Behaviour
  {
    public Camera worldCamera;
  }
}
