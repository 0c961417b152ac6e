/*
 * Central Unity event hub reached through a lazily created singleton GameObject. Unity's Update
 * and FixedUpdate on that object are forwarded to the E_OnUpdate and E_OnFixedUpdate subscribers.
 * Unit events take no arguments: each raiser first stores the unit in the static triggerUnit, and
 * handlers read it from there. The four static data events can be muted together with
 * CloseDataEvent and restored with OpenDataEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EventManager : MonoBehaviour
{
    /// <summary>
    /// Written just before each unit event is raised and never cleared, so after the event it still
    /// holds the last unit.
    /// </summary>
    public static Unit triggerUnit;
    public static int integerA;
    public static int integerB;
    public static string keyName;
    public static Dictionary<string, object> varDataDic = new Dictionary<string, object>();
    static EventManager instance;
    /// <summary>
    /// While false, all four OnXData methods return without raising anything; it starts as true.
    /// </summary>
    private static bool canSendDataEvent = true;

    #region 设置游戏事件
    public delegate void D_OnSetDepth(float depth);
    /// <summary>
    /// 设置编辑器深度
    /// </summary>
    public D_OnSetDepth E_OnSetDepth_;
    /// <summary>
    /// 设置编辑器深度
    /// </summary>
    public static D_OnSetDepth E_OnSetDepth;
    public static D_OnSetLayer E_OnSetLayer;
    public delegate void D_OnSetLayer(string layer);
    public static D_Level E_Create;
    public static D_Level E_SelectLevel;
    public delegate void D_Level(Level level);
    #endregion


    /// <summary>
    /// Creates a GameObject named "Event" with this component on first use; instance is assigned
    /// only here.
    /// </summary>
    public static EventManager GetInstance()
    {
        if (instance == null)
        {
            instance = new GameObject("Event").AddComponent<EventManager>();
        }
        return instance;
    }

    /// <summary>
    /// Runs only while the singleton's GameObject exists and the component is enabled, so
    /// subscribers get no frame events before GetInstance has been called.
    /// </summary>
    void Update()
    {
        OnUpdate();
    }

    private void FixedUpdate()
    {
        OnFixedUpdate();
    }

    #region 游戏事件
    public event Data.D_Void E_OnGameStart;
    /// <summary>
    /// 游戏开始事件
    /// </summary>
    public void OnGameStart()
    {
        if (E_OnGameStart != null)
        {
            E_OnGameStart();
        }
    }

    public event Data.D_Void E_OnUpdate;
    /// <summary>
    /// 帧事件
    /// </summary>
    public void OnUpdate()
    {
        if (E_OnUpdate != null)
        {
            E_OnUpdate();
        }
    }

    public event Data.D_Void E_OnFixedUpdate;
    /// <summary>
    /// 物理帧事件
    /// </summary>
    public void OnFixedUpdate()
    {
        if (E_OnFixedUpdate != null)
        {
            E_OnFixedUpdate();
        }
    }

    public event Data.D_Void E_OnUnitMoveEnd;
    /// <summary>
    /// GetComponent returns null when the tween's GameObject has no Unit, so subscribers can then
    /// see a null triggerUnit.
    /// </summary>
    public void OnUnitMoveEnd(XTween xt)
    {
        triggerUnit = xt.gameObject.GetComponent<Unit>();
        if (E_OnUnitMoveEnd != null)
        {
            E_OnUnitMoveEnd();
        }
    }

    public event Data.D_Void E_OnUnitCollisionEnter;
    public event Data.D_Void E_OnUnitCollisionExit;
    public void OnUnitCollisionEnter(Unit unit)
    {
        triggerUnit = unit;
        if (E_OnUnitCollisionEnter != null)
        {
            E_OnUnitCollisionEnter();
        }
    }

    public void OnUnitCollisionExit(Unit unit)
    {
        triggerUnit = unit;
        if (E_OnUnitCollisionExit != null)
        {
            E_OnUnitCollisionExit();
        }
    }

    public event Data.D_Void E_OnUnitDeath;
    public void OnUnitDeath(Unit unit)
    {
        triggerUnit = unit;
        if (E_OnUnitDeath != null)
        {
            E_OnUnitDeath();
        }
    }

    public event Data.D_Void E_OnUnitRevive;
    public void OnUnitRevive(Unit unit)
    {
        triggerUnit = unit;
        if (E_OnUnitRevive != null)
        {
            E_OnUnitRevive();
        }
    }

    /// <summary>
    /// Does not set triggerUnit, so subscribers still see whichever unit was stored last.
    /// </summary>
    public event Data.D_Void E_OnTextInputBoxInputEnd;
    public void OnTextInputBoxInputEnd()
    {
        if(E_OnTextInputBoxInputEnd != null)
        {
            E_OnTextInputBoxInputEnd();
        }
    }
    #endregion

    /// <summary>
    /// Raises the static delegate first, then the instance field; calling GetInstance here creates
    /// the manager if it does not exist yet.
    /// </summary>
    public static void SetDepth(float depth)
    {
        if (E_OnSetDepth != null)
        {
            E_OnSetDepth(depth);
        }

        if(GetInstance().E_OnSetDepth_ != null)
        {
            GetInstance().E_OnSetDepth_(depth);
        }
    }

    public static void SetLayer(string layer)
    {
        if (E_OnSetLayer != null)
        {
            E_OnSetLayer(layer);
        }
    }

    #region 发送数据消息
    public delegate void D_Data(object data);
    /// <summary>
    /// 当数据增加
    /// </summary>
    public static event D_Data E_AddData;
    /// <summary>
    /// 当克隆数据
    /// </summary>
    public static event D_Data E_CloneData;
    /// <summary>
    /// 当数据更新
    /// </summary>
    public static event D_Data E_UpdateData;
    /// <summary>
    /// 当数据删除
    /// </summary>
    public static event D_Data E_RemoveData;

    /// <summary>
    /// Static and independent of the singleton, so it works before GetInstance is called, unless
    /// CloseDataEvent has muted it.
    /// </summary>
    public static void OnAddData(object data)
    {
        if (!canSendDataEvent) return;

        if(E_AddData != null)
        {
            E_AddData(data);
        }
    }

    public static void OnUpdateData(object data)
    {
        if (!canSendDataEvent) return;

        if (E_UpdateData != null)
        {
            E_UpdateData(data);
        }
    }

    public static void OnCloneData(object data)
    {
        if (!canSendDataEvent) return;

        if (E_CloneData != null)
        {
            E_CloneData(data);
        }
    }

    public static void OnRemoveData(object data)
    {
        if (!canSendDataEvent) return;

        if (E_RemoveData != null)
        {
            E_RemoveData(data);
        }
    }

    /// <summary>
    /// The flag is a plain bool, not a counter: one OpenDataEvent call re-enables the data events
    /// after any number of CloseDataEvent calls.
    /// </summary>
    public static void CloseDataEvent()
    {
        canSendDataEvent = false;
    }

    public static void OpenDataEvent()
    {
        canSendDataEvent = true;
    }
    #endregion
}
