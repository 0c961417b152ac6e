/*
 * Trigger made of three function lists: events run when it is registered, conditions checked on
 * each Run, and actions executed when the conditions hold. RegisterEvent runs the event list with
 * this trigger. AddEventHandler hooks Run to a static event found by reflection, and
 * RemoveEventHandler and Init undo those hooks. isClose_Game is the runtime on/off switch read by
 * Run and set by Open and Close. currentTrigger exposes the running trigger to functions called
 * during Run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System.Reflection;
/// <summary>
/// 触发数据(函数数据)
/// </summary>
[FunctionClassInfo(Name = "触发器")]
public class TriggerData :ObjectData
{
    [JsonProperty(PropertyName = "e")]
    public FunctionDataArray eventData; //注册时运行,仅运行的事件

    [JsonProperty(PropertyName = "c")]
    public FunctionDataArray conditionData; // 条件

    [JsonProperty(PropertyName = "a")]
    public FunctionDataArray actionData;//执行的动作

    public bool isClose ;

    private bool isClose_Game ;

    [JsonIgnore]
    public bool isRegister = false;//是否以注册
    /// <summary>
    /// When true, Run and Run_IgnoreCondition close the trigger after its actions execute.
    /// </summary>
    private bool runEndDelete = false;

    /// <summary>
    /// 变量数据字典
    /// </summary>
    private Dictionary<string, object> varDataDic;
    private List<EventInfo> eventInfoList;
    [JsonIgnore]
    public Dictionary<string, object> VarDataDic
    {
        get
        {
            if (varDataDic == null)
            {
                varDataDic = new Dictionary<string, object>();
            }
            return varDataDic;
        }
    }
    /// <summary>
    /// 构造
    /// </summary>
    public TriggerData()
    {
        this.name = "新的触发器";
        // Each list starts as its concrete subtype and is initialised through Set.
        this.eventData = new EventDataArray();
        this.eventData.Set();
        this.conditionData = new ConditionDataArray();
        this.conditionData.Set();
        this.actionData = new ActionDataArray();
        this.actionData.Set();
    }

    #region 使用接口   
    #region Set

    /// <summary>
    /// These set-only properties accept the typed arrays under the keys eventData, conditionData
    /// and actionData when reading JSON; having no getter, they are never written.
    /// </summary>
    [JsonProperty(PropertyName = "eventData")]
    public EventDataArray EventData
    {
        set
        {
            eventData = value;
        }
    }

    [JsonProperty(PropertyName = "conditionData")]
    public ConditionDataArray ConditionData
    {
        set
        {
            conditionData = value;
        }
    }

    [JsonProperty(PropertyName = "actionData")]
    public ActionDataArray ActionData
    {
        set
        {
            actionData = value;
        }
    }
    #endregion



    #region 方法
    /// <summary>
    /// 注册事件
    /// </summary>
    public void RegisterEvent()
    {
        UnityEngine.Debug.Log("注册事件：" + this.name);
        // Registering also reopens a closed trigger.
        isClose_Game = false;
        isRegister = true;
        //注册事件
        if (eventData != null)
        {
            eventData.Run(this);
        }
    }

    public void AddEventHandler(EventInfo ei)
    {
        if (ei == null)
        {
            return;
        }
        if (eventInfoList == null)
        {
            eventInfoList = new List<EventInfo>();
        }
        // The event is static (null target) and is bound by name to this instance's parameterless
        // Run. An event whose handler type does not match Run's signature makes CreateDelegate
        // throw.
        ei.AddEventHandler(null, Delegate.CreateDelegate(ei.EventHandlerType, this, "Run"));
        eventInfoList.Add(ei);
    }

    public void RemoveEventHandler()
    {
        if (eventInfoList != null)
        {
            for (int i = 0; i < eventInfoList.Count; i++)
            {
                // A newly created delegate removes the earlier one because delegates with the same
                // target and method compare equal.
                eventInfoList[i].RemoveEventHandler(null, Delegate.CreateDelegate(eventInfoList[i].EventHandlerType, this, "Run"));
            }
            eventInfoList.Clear();
        }
    }

    public void Init()
    {
        // Unhooks all events and clears variables but leaves isRegister and the closed flag
        // unchanged.
        RemoveEventHandler();
        if (varDataDic != null)
        {
            varDataDic.Clear();
        }
    }

    [FunctionInfo(Name = "注册触发器", Text = "注册一个新的触发器")]
    public static void RegisterTrigger(EventDataArray e, ConditionDataArray c, ActionDataArray a)
    {
        TriggerData td = GameData.GetInstance().tda.RegisterTrigger();
        td.eventData = e;
        td.conditionData = c;
        td.actionData = a;
        td.RegisterEvent();
    }

    [FunctionInfo(Name = "注册触发器(一次性)", Text = "注册一个新的触发器，运行后自动销毁")]
    public static void RegisterTrigger_Disposable( EventDataArray e, ConditionDataArray c, ActionDataArray a)
    {
        TriggerData td = GameData.GetInstance().tda.RegisterTrigger();
        td.eventData = e;
        td.conditionData = c;
        td.actionData = a;
        td.RegisterEvent();
        // Set after registration, so the trigger closes after its first run whose conditions hold;
        // Close only sets the closed flag.
        td.runEndDelete = true;
    }

    /// <summary>
    /// 运行
    /// </summary>
    [FunctionInfo(Name = "运行触发器", Text = "运行·")]
    public void Run()
    {
        if(isClose_Game)
        {
            return;
        }
        // Set before the condition check so condition and action functions can read this trigger
        // through GetCurrentTrigger. It stays set after Run returns.
        currentTrigger = this;
        if (ConditionDetection())
        {
            //执行动作
            if (actionData != null)
            {
                actionData.Run(null);
            }

            if (runEndDelete)
            {
                Close();
            }
        }
    }
    /// <summary>
    /// Skips both the closed check and the currentTrigger update, so it runs even on a closed
    /// trigger.
    /// </summary>
    [FunctionInfo(Name = "运行触发器(无视条件)", Text = "无视条件运行·")]
    public void Run_IgnoreCondition()
    {
        //执行动作
        if (actionData != null)
        {
            actionData.Run(null);
        }

        if (runEndDelete)
        {
            Close();
        }
    }
    private static TriggerData currentTrigger;

    [FunctionInfo(Name = "当前触发器", Type ="R")]
    public static TriggerData GetCurrentTrigger()
    {
        return currentTrigger;
    }

    /// <summary>
    /// 条件检测
    /// </summary>
    [FunctionInfo(Name = "条件成立", Text = "·的条件成立", Type = "R")]
    public bool ConditionDetection()
    {
        // A null condition list counts as satisfied.
        if (conditionData == null || (conditionData != null && conditionData.CheckingCondition()))
        {
            return  true;
        }
        return false;
    }
    /// <summary>
    /// 开启触发器
    /// </summary>
    [FunctionInfo(Name = "开启触发器", Text = "开启·")]
    public void Open()
    {
        isClose_Game = false;
        // Registration happens only once, so reopening an already registered trigger just clears
        // the closed flag.
        if (!isRegister)
        {
            RegisterEvent();
        }
    }

    /// <summary>
    /// 关闭触发器
    /// </summary>
    [FunctionInfo(Name = "关闭触发器", Text = "关闭·")]
    public void Close()
    {
        isClose_Game = true;
    }
    #endregion
    #endregion
}
