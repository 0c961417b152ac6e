// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine
{
  /// <summary>
  /// 正交相机，不绘制；屏幕坐标按 Screen 的大小与 orthographicSize 换算，原点在左下角
  /// </summary>
  public class Camera : Behaviour
  {
    /// <summary>
    /// 半个视野高度（世界单位）
    /// </summary>
    public float orthographicSize { get; set; } = 5;
    public float aspect => (float)Screen.width / Screen.height;
    public int cullingMask { get; set; } = -1;
    /// <summary>
    /// 清屏颜色（只保存）
    /// </summary>
    public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);

    /// <summary>
    /// 第一个启用且标签为 "MainCamera" 的相机
    /// </summary>
    public static Camera main
    {
      get
      {
        foreach (var c in Engine.comps)
          if (c is Camera cam && cam.on && cam.tag == "MainCamera") return cam;
        return null;
      }
    }

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
      var c = transform.position;
      float h = 2 * orthographicSize, w = h * aspect;
      return new Vector3((position.x - c.x) / w * Screen.width + Screen.width * 0.5f,
        (position.y - c.y) / h * Screen.height + Screen.height * 0.5f, position.z - c.z);
    }

    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
      var c = transform.position;
      float h = 2 * orthographicSize, w = h * aspect;
      return new Vector3(c.x + (position.x - Screen.width * 0.5f) / Screen.width * w,
        c.y + (position.y - Screen.height * 0.5f) / Screen.height * h, c.z + position.z);
    }
  }
}
