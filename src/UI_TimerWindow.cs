/*
 * Window showing a Timer's label and, each frame, its time_ value. Create instantiates the window,
 * parents it under an object named UI_TimerManager if one exists, and binds the timer. Binding
 * subscribes OnTimerRun to the timer's Callback, which deletes the window when a non-looping timer
 * fires.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 计时器窗口 
/// </summary>
[FunctionClassInfo(Name = "计时器窗口")]
public class UI_TimerWindow : MonoBehaviour
{
    public Text label;
    public Text time;

    [FunctionInfo(Name = "最后创建的计时器窗口")]
    public static UI_TimerWindow lastCreatedTimerWindow;
    private Timer timer;

    void Update()
    {
        if (timer)
        {
            SetTime(timer.time_);
        }
    }

    [FunctionInfo(Name = "创建计时器窗口" , Text = "为·创建一个计时器窗口")]
    public static UI_TimerWindow Create(Timer timer)
    {
        UI_TimerWindow tw = OBJ.CreateUI("UI/UI_TimerWindow", null).GetComponent<UI_TimerWindow>();

        GameObject obj = GameObject.Find("UI_TimerManager");
        if(obj)
        {
            tw.transform.SetParent(obj.transform);
        }

        tw.SetTimer(timer);

        lastCreatedTimerWindow = tw;

        return tw;
    }

    [FunctionInfo(Name = "设置计时器窗口标题", Text = "设置·的标题为·")]
    public void SetLabel(string label)
    {
        this.label.text = label;
    }

    [FunctionInfo(Name = "计时器窗口标题", Text = "·的标题",Type = "R")]
    public string GetLabel()
    {
        return label.text;
    }

    [FunctionInfo(Name = "绑定计时器", Text = "将·绑定到·")]
    public void SetTimer(Timer timer)
    {
        // Rebinding first unsubscribes from the old timer, so a replaced timer cannot delete this
        // window. The label is copied from the timer only at bind time.
        if (this.timer)
        {
            this.timer.Callback -= OnTimerRun;
        }
        this.timer = timer;
        SetLabel(timer.GetLabel());

        timer.Callback += OnTimerRun;
    }

    [FunctionInfo(Name = "删除计时器窗口", Text = "删除·")]
    public void Delete()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // A window gone by any way lets go of its timer, whose callback would delete it again.
        if (timer)
        {
            timer.Callback -= OnTimerRun;
        }
    }

    /// <summary>
    /// Whole seconds under 60 show as a plain number. Larger values show minutes:seconds without
    /// zero padding, so 125.7 gives "2:5".
    /// </summary>
    public void SetTime(float time)
    {
        int timeInt = (int)time;
        if(timeInt < 60)
        {
            this.time.text = timeInt.ToString();
        }
        else
        {
            this.time.text = (timeInt / 60).ToString() + ":" + (timeInt % 60).ToString();
        }
    }

    void OnTimerRun()
    {
        if (!timer.isLoop)
        {
            Delete();
        }
    }
}
