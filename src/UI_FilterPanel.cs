using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 过渡遮罩：全屏淡入，到最暗时调用回调，再淡出后销毁；使用不受暂停影响的时间
/// </summary>
public class UI_FilterPanel : MonoBehaviour
{
  public Image image;

  private float time;
  private float time_;
  private Data.D_Void callback;

  /// <param name="time">整个过渡的时间，一半淡入一半淡出</param>
  /// <param name="callback">最暗时调用</param>
  public static UI_FilterPanel Create(float time, Data.D_Void callback)
  {
    UI_FilterPanel fp = OBJ.CreateUI("UI/UI_FilterPanel").GetComponent<UI_FilterPanel>();
    fp.time = time;
    fp.callback = callback;
    fp.SetAlpha(0);
    return fp;
  }

  void Update()
  {
    // The game is paused during the move, so the fade runs on unscaled time.
    float half = time * 0.5f;
    bool beforePeak = time_ < half;
    time_ += Time.unscaledDeltaTime;
    if (beforePeak && time_ >= half && callback != null)
    {
      callback();
    }
    SetAlpha(time_ < half ? time_ / half : Mathf.Clamp(2 - time_ / half, 0, 1));
    if (time_ >= time)
    {
      Destroy(gameObject);
    }
  }

  void SetAlpha(float a)
  {
    Color c = image.color;
    c.a = a;
    image.color = c;
  }
}
