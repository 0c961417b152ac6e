// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine
{
  /// <summary>
  /// 屏幕点与 UI 矩形之间的换算。相机为空时屏幕坐标就是世界坐标（直接画在屏幕上的画布）；
  /// 否则经相机换算。矩形所在平面取其 position 的 z
  /// </summary>
  public static class RectTransformUtility
  {
    public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
    {
      if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
      Vector3 p = cam.WorldToScreenPoint(worldPoint);
      return new Vector2(p.x, p.y);
    }

    /// <summary>
    /// 屏幕点落在矩形平面上的世界坐标
    /// </summary>
    public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
    {
      float z = rect.position.z;
      if (cam == null)
      {
        worldPoint = new Vector3(screenPoint.x, screenPoint.y, z);
      }
      else
      {
        Vector3 p = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
        worldPoint = new Vector3(p.x, p.y, z);
      }
      return true;
    }

    /// <summary>
    /// 屏幕点在矩形本地坐标（以轴心为原点）中的位置
    /// </summary>
    public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
    {
      Vector3 world;
      ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world);
      Vector3 p = rect.InverseTransformPoint(world);
      localPoint = new Vector2(p.x, p.y);
      return true;
    }
  }
}
