using UnityEngine;

/// <summary>
/// 计时器，不是Unity中的Timer
/// </summary>
[FunctionClassInfo(Name = "计时器")]
public class Timer : MonoBehaviour
{
  #region 
  [FunctionInfoAttribute(Name = "计时器到期")]
  /// <summary>
  /// 计时器到期
  /// </summary>
  public static event Data.D_Void E_OnTimerExpire;

  /// <summary>
  /// 到期的计时器
  /// </summary>
  [FunctionInfoAttribute(Name = "到期的计时器")]
  public static Timer expiredTimer;

  [FunctionInfoAttribute(Name = "最后创建的计时器")]
  public static Timer lastCreatedTimer;
  #endregion

  /// <summary>
  /// 是循环吗
  /// </summary>
  public bool isLoop = false;

  /// <summary>
  /// 时间
  /// </summary>
  public float time;

  /// <summary>
  /// 时间_
  /// </summary>
  public float time_;

  /// <summary>
  /// 标题
  /// </summary>
  public string label;

  /// <summary>
  /// 标签
  /// </summary>
  public string tag;

  public Data.D_Void Callback;

  public FunctionDataArray runFunctionDataArray;

  public int runNumber = -1;

  private int delayFrameNumber = -1;

  private bool isT = false;

  [FunctionInfoAttribute(Name = "时间消逝", Text = "当时间过去·秒", Type = "E")]
  /// <summary>
  /// 时间消逝
  /// </summary>
  /// <param name="td"></param>
  /// <param name="second"></param>
  /// <returns></returns>
  public static void TimeElapsed(TriggerData td, float second = 0)
  {
    Create(td.Run, second);
  }

  [FunctionInfoAttribute(Name = "时间消逝_循环", Text = "当时间每过去·秒", Type = "E")]
  /// <summary>
  /// 时间消逝_循环
  /// </summary>
  /// <param name="td"></param>
  /// <param name="second"></param>
  /// <returns></returns>
  public static void TimeElapsed_Loop(TriggerData td, float second = 2)
  {
    Create(td.Run, second).isLoop = true;
  }

  /// <summary>
  /// 运行
  /// </summary>
  private void Run()
  {
    expiredTimer = this;

    if (runFunctionDataArray != null)
    {
      runFunctionDataArray.Run();
    }

    if (Callback != null) Callback();

    // E_OnTimerExpire fires only for timers made by TCreate.
    if (isT)
    {
      if (E_OnTimerExpire != null) E_OnTimerExpire();
    }

    // A timer repeats while isLoop is set or runNumber is positive; with the default runNumber of
    // -1 a non-looping timer fires once and then destroys itself.
    if (isLoop || runNumber > 0)
    {
      // Remaining time is reset to the full period, and the overshoot from this fixed step is
      // dropped.
      time_ = time;
      runNumber--;
    }
    else
    {
      Delete();
    }
  }

  /// <summary>
  /// 当加载场景时不销毁
  /// </summary>
  public void DontDestroyOnLoad()
  {
    DontDestroyOnLoad(this.gameObject);
  }

  /// <summary>
  /// 新版的计时器T
  /// </summary>
  /// <param name="time"></param>
  /// <param name="loop"></param>
  /// <returns></returns>
  [FunctionInfoAttribute(Name = "创建计时器", Text = "创建一个计时器，每隔·秒运行一次，是否循环·")]
  public static Timer TCreate(float time = 1, bool loop = false)
  {
    var timer = Create(time);
    timer.isLoop = loop;
    timer.isT = true;
    lastCreatedTimer = timer;
    return timer;
  }

  #region 属性存取
  /// <summary>
  /// 设置剩余时间
  /// </summary>
  /// <param name="time"></param>
  [FunctionInfoAttribute(Name = "设置剩余时间", Text = "设置·的剩余时间为·")]
  public void SetRemainingTime(float time)
  {
    time_ = time;
  }

  [FunctionInfoAttribute(Name = "剩余时间", Text = "·的剩余时间")]
  public float GetRemainingTime()
  {
    return time_;
  }

  /// <summary>
  /// 设置时间
  /// </summary>
  /// <param name="time"></param>
  [FunctionInfoAttribute(Name = "设置时间", Text = "设置·的时间为·")]
  public void SetTime(float time)
  {
    this.time = time;
  }

  /// <summary>
  /// 获取时间
  /// </summary>
  /// <returns></returns>
  [FunctionInfoAttribute(Name = "时间", Text = "·的时间")]
  public float GetTime()
  {
    return this.time;
  }

  /// <summary>
  /// 设置标题
  /// </summary>
  /// <param name="label"></param>
  [FunctionInfoAttribute(Name = "设置标题", Text = "设置·的标题为·")]
  public void SetLabel(string label)
  {
    this.label = label;
  }

  /// <summary>
  /// 获取标题
  /// </summary>
  /// <returns></returns>
  [FunctionInfoAttribute(Name = "标题", Text = "·的标题")]
  public string GetLabel()
  {
    return this.label;
  }

  /// <summary>
  /// 设置标签
  /// </summary>
  /// <param name="tag"></param>
  [FunctionInfoAttribute(Name = "设置标签", Text = "设置·的标签为·")]
  public void SetTag(string tag)
  {
    this.tag = tag;
  }

  /// <summary>
  /// 获取标签
  /// </summary>
  /// <returns></returns>
  [FunctionInfoAttribute(Name = "标签", Text = "·的标签")]
  public string GetTag()
  {
    return this.tag;
  }

  /// <summary>
  /// 设置是循环的
  /// </summary>
  /// <param name="be"></param>
  [FunctionInfoAttribute(Name = "设置循环状态", Text = "设置·的循环状态为·")]
  public void SetLoop(bool be)
  {
    this.isLoop = be;
  }

  /// <summary>
  /// 获取是循环的
  /// </summary>
  /// <returns></returns>
  [FunctionInfoAttribute(Name = "是循环的", Text = "·是循环的")]
  public bool GetLoop()
  {
    return this.isLoop;
  }
  #endregion

  [FunctionInfoAttribute(Name = "计时器比较", Text = "···", Type = "R")]
  /// <summary>
  /// 两个计时器是否相同
  /// </summary>
  /// <param name="co"></param>
  /// <param name="timer"></param>
  /// <returns></returns>
  public bool TimerComparison(ComparisonOperator2 co, Timer timer)
  {
    return co.Get(this == timer);
  }

  /// <summary>
  /// 删除自己
  /// </summary>
  [FunctionInfoAttribute(Name = "删除", Text = "删除·")]
  public void Delete()
  {
    Destroy(gameObject);
  }

  #region 创建
  public static Timer Create(float time)
  {
    Timer timer = new GameObject("Timer").AddComponent<Timer>();
    timer.time = time;
    timer.time_ = timer.time;
    return timer;
  }

  /// <summary>
  /// 创建延时到下个px更新帧前，用于判断是否满足条件后修改游戏对象的渲染顺序时
  /// </summary>
  /// <param name="Callback"></param>
  /// <param name="number">从下个px更新帧开始延时到几帧</param>
  /// <returns></returns>
  public static Timer Create_DelayFrame(Data.D_Void Callback, int number = 0)
  {
    Timer timer = new GameObject("Timer").AddComponent<Timer>();
    timer.Callback = Callback;
    timer.delayFrameNumber = number;
    return timer;
  }

  public static Timer Create(Data.D_Void Callback, float time)
  {
    Timer timer = Create(time);
    timer.Callback = Callback;
    return timer;
  }
  #endregion

  private void FixedUpdate()
  {
    // Frame-delay timers ignore time and are handled in LateUpdate only.
    if (delayFrameNumber >= 0)
    {
      return;
    }
    time_ -= Time.fixedDeltaTime;

    // A negative time never fires, so such a timer only counts down.
    if (time_ <= 0 && time >= 0)
    {
      Run();
    }
  }

  private void LateUpdate()
  {
    if (delayFrameNumber >= 0)
    {
      if (delayFrameNumber <= 0)
      {
        // delayFrameNumber stays at 0 after firing, so a looping frame timer fires every frame
        // until it is deleted.
        Run();
      }
      else
      {
        delayFrameNumber--;
      }
    }
  }
}
