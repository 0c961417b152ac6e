/*
 * Animates a property of its GameObject from lists of keyframes, each keyframe giving a value at a
 * fraction from 0 to 1 of the curve's duration. Curves are kept in a list with at most one per
 * property: adding a curve replaces the old one for that property and applies its starting value
 * at once. Each Update advances every curve by scaled or unscaled delta time and writes the
 * interpolated value; a non-looping curve that reaches its duration applies its last value and is
 * removed. When the list empties, the end event fires once and its subscribers are dropped. Only
 * "Scale" is applied.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 补间动画
/// 每条动画曲线在给定时间内按关键值(时间0~1)线性改变物体的一个属性
/// 属性:"Scale"(保持正负号的x、y缩放)
/// </summary>
public class XTween : MonoBehaviour
{
  public delegate void D_OnRunEnd(XTween xt);

  /// <summary>
  /// 所有曲线播放完时(不循环),通知一次后清空
  /// </summary>
  public event D_OnRunEnd E_OnRunEnd;

  /// <summary>
  /// 关键值:time为0~1的时间比例,value为该时刻的值
  /// </summary>
  public class TV
  {
    public float time;
    public float value;

    public TV(float time, float value)
    {
      this.time = time;
      this.value = value;
    }
  }

  private class AnimationCurveInfo
  {
    public string property;
    public float duration;
    public float time_;
    public TV[] tvs;

    /// <summary>
    /// Expects a non-empty keyframe array sorted by time. A t before the first key or after the
    /// last clamps to that key's value. Example: keys (0,0) and (1,1) with t 0.25 give k = 0.25 and
    /// a value of 0.25.
    /// </summary>
    public float Evaluate(float t)
    {
      if (t <= tvs[0].time)
      {
        return tvs[0].value;
      }
      for (int i = 1; i < tvs.Length; i++)
      {
        if (t <= tvs[i].time)
        {
          float k = (t - tvs[i - 1].time) / (tvs[i].time - tvs[i - 1].time);
          return Mathf.Lerp(tvs[i - 1].value, tvs[i].value, k);
        }
      }
      return tvs[tvs.Length - 1].value;
    }
  }

  /// <summary>
  /// 循环播放
  /// </summary>
  public bool isLoop;
  /// <summary>
  /// 使用不受时间缩放影响的时间(暂停时也播放)
  /// </summary>
  public bool isUnscaled;

  private List<AnimationCurveInfo> list = new List<AnimationCurveInfo>();

  /// <summary>
  /// 获得物体上的补间动画,没有时添加
  /// </summary>
  public static XTween Create(GameObject go)
  {
    XTween xt = go.GetComponent<XTween>();
    if (!xt)
    {
      xt = go.AddComponent<XTween>();
    }
    return xt;
  }

  /// <summary>
  /// 界面弹出:缩放从0到1
  /// </summary>
  public static XTween CreateUIScale(GameObject go, float time)
  {
    XTween xt = Create(go);
    xt.isUnscaled = true;
    xt.AddAnimationCurve("Scale", time, new TV(0, 0), new TV(1, 1));
    return xt;
  }

  /// <summary>
  /// 界面收起:缩放从当前大小到0
  /// </summary>
  public static XTween CreateUIScale_End(GameObject go, float time)
  {
    XTween xt = Create(go);
    xt.isUnscaled = true;
    // Starts from the absolute x scale because SetValue reapplies each axis's sign itself.
    xt.AddAnimationCurve("Scale", time, new TV(0, Mathf.Abs(go.transform.localScale.x)), new TV(1, 0));
    return xt;
  }

  /// <summary>
  /// 添加动画曲线,替换同一属性正在播放的曲线
  /// </summary>
  public void AddAnimationCurve(string property, float time, params TV[] tvs)
  {
    for (int i = 0; i < list.Count; i++)
    {
      if (list[i].property == property)
      {
        list.RemoveAt(i);
        break;
      }
    }
    AnimationCurveInfo aci = new AnimationCurveInfo();
    aci.property = property;
    aci.duration = time;
    aci.tvs = tvs;
    list.Add(aci);
    // Evaluate(0) is applied immediately, so the object shows the start value before the first
    // Update, for example scale 0 for a pop-up.
    SetValue(property, aci.Evaluate(0));
  }

  public void ClearAnimationCurve()
  {
    list.Clear();
  }

  void Update()
  {
    if (list.Count <= 0)
    {
      return;
    }
    float dt = isUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
    for (int i = 0; i < list.Count; i++)
    {
      AnimationCurveInfo aci = list[i];
      aci.time_ += dt;
      if (aci.time_ >= aci.duration)
      {
        if (isLoop)
        {
          // Looping keeps the overshoot: with duration 2 and time 2.5, playback continues at 0.5.
          // A zero duration resets the time to 0 instead of taking a modulo by zero.
          aci.time_ = aci.duration > 0 ? aci.time_ % aci.duration : 0;
        }
        else
        {
          SetValue(aci.property, aci.Evaluate(1));
          list.RemoveAt(i);
          // Stepping back keeps the index on the element that shifted into the removed slot.
          i--;
          continue;
        }
      }
      SetValue(aci.property, aci.Evaluate(aci.duration > 0 ? aci.time_ / aci.duration : 1));
    }
    // 结束事件只对本次播放有效,通知后清空,组件再次播放时不会重复通知
    if (list.Count <= 0 && E_OnRunEnd != null)
    {
      // Copying and clearing before the call means a handler that subscribes again during the call
      // keeps its new subscription for the next run.
      D_OnRunEnd e = E_OnRunEnd;
      E_OnRunEnd = null;
      e(this);
    }
  }

  private void SetValue(string property, float value)
  {
    if (property == "Scale")
    {
      Vector3 s = transform.localScale;
      // Example: scale (-2, 1, 1) with value 0.5 becomes (-0.5, 0.5, 1); z is left unchanged.
      transform.localScale = new Vector3(s.x < 0 ? -value : value, s.y < 0 ? -value : value, s.z);
    }
  }
}
