/*
 * Owns one menu's keyboard and gamepad navigation and keeps a static stack of every enabled
 * manager; only the top one is subscribed to each player's input events and answers Escape. Axis
 * input is reduced to its dominant direction and passed to the current UI_Node, which calls back
 * SetCurrentNode. SetCurrentNode swaps sprites, sizes, scale tweens and tint between the old and
 * new node and selects the new one in the EventSystem. Holding a direction repeats the move after
 * a start delay. Enabling the first manager closes XInput's control input and disabling the last
 * one reopens it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// UI节点管理器
/// </summary>
public class UI_NodeManager : MonoBehaviour
{
    public bool useNodeScale = true; //是否允许节点缩放 true:允许
    public bool useNodeScaleLoop; //是否循环节点缩放 true:循环
    public bool useNodeColor; //是否允许节点颜色 true:允许
    /// <summary>
    /// Seconds a direction must be held before repeating starts, then seconds between repeated
    /// moves.
    /// </summary>
    private float continuationMoveStartTime = 0.3f; //继续移动开始时间
    private float continuationMoveTime = 0.1f; //继续移动时间
    public bool useKeyControl = true; //使用键盘控制 true:允许

    /// <summary>
    /// One PlayerInput per player, fixed in Awake; players added afterwards are not subscribed.
    /// </summary>
    private PlayerInput[] pis; //玩家输入

    private static UI_NodeManager currentNM;
    private static UI_NodeManager lastNM;
    /// <summary>
    /// Enabled managers in enable order; the last entry is the top menu.
    /// </summary>
    private static List<UI_NodeManager> nodeManagerList = new List<UI_NodeManager>();
    public static int NMCount
    {
        get { return nodeManagerList.Count; }
    }

    private bool isQuit; //true：退出游戏 false:没退出游戏
    private void OnApplicationQuit()
    {
        isQuit = true;
    }

    private void OnEnable()
    {
        lastNM = null;
        if (nodeManagerList.Count > 0)
        {
            lastNM = nodeManagerList[nodeManagerList.Count - 1];
        }
        else
        {
            XInput.CloseControlInput();
        }

        nodeManagerList.Add(this);
        //从最后一个管理器（如果有的话）
        if (lastNM)
        {
            // Awake has already run and filled pis. The previous top manager stops receiving input
            // while this one is open.
            for (int i = 0; i < pis.Length; i++)
            {
                pis[i].E_InputAxis_IC -= lastNM.Control_Move;
                pis[i].E_Input_IC -= lastNM.Control;
            }
        }
        //加载自身
        for (int i = 0; i < pis.Length; i++)
        {
            pis[i].E_InputAxis_IC += Control_Move;
            pis[i].E_Input_IC += Control;
        }

        currentNM = this;
    }

    private void OnDisable()
    {
        // Only the top menu holds the input events, so only its closing hands them down.
        bool isTop = currentNM == this;
        // Removing this from anywhere in the list and then reading the last entry makes the most
        // recently enabled manager still open the new top.
        nodeManagerList.Remove(this);
        lastNM = null;
        currentNM = null;
        if (nodeManagerList.Count > 0)
        {
            lastNM = nodeManagerList[nodeManagerList.Count - 1];
            currentNM = lastNM;
        }
        else
        {
            XInput.OpenControlInput();
        }

        //通知上一个使用者
        if (lastNM && isTop)
        {
            for (int i = 0; i < pis.Length; i++)
            {
                pis[i].E_InputAxis_IC += lastNM.Control_Move;
                pis[i].E_Input_IC += lastNM.Control;
            }
            //如果不是场景加载中 false：不是场景加载中则进行处理
            if (Scene.IsLoadScene == false && isQuit == false)
            {
                // Reapplies the restored menu's selection visuals and EventSystem selection,
                // skipped while a scene is loading or the game is quitting.
                lastNM.SetCurrentNode(lastNM.currentNode);
            }
        }
        //卸载自身
        for (int i = 0; i < pis.Length; i++)
        {
            // When this was not the top manager its handlers were already removed, and removing
            // them again has no effect.
            pis[i].E_InputAxis_IC -= Control_Move;
            pis[i].E_Input_IC -= Control;
        }
    }

    /// <summary>
    /// 是否可以控制
    /// </summary>
    public bool CanControl
    {
        get
        {
            if (useKeyControl == false) { return false; }
            // Returns false while an InputField is selected so typed keys neither move the
            // selection nor confirm.
            if (EventSystem.current.currentSelectedGameObject)
            {
                if (EventSystem.current.currentSelectedGameObject.GetComponent<InputField>())
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// 控制移动
    /// </summary>
    /// <param name="v">轴</param>
    private void Control_Move(Vector2 v)
    {
        if (CanControl == false) { return; }
        // Keeps only the larger component, e.g. (0.7, -0.3) becomes (0.7, 0); equal magnitudes
        // keep both.
        if (Mathf.Abs(v.x) > Mathf.Abs(v.y))
        {
            v.y = 0;
        }
        else if (Mathf.Abs(v.y) > Mathf.Abs(v.x))
        {
            v.x = 0;
        }
        moveAxis = v;
        if (v != Vector2.zero)
        {
            // The first non-zero vector of a press moves once and starts the repeat timer; further
            // non-zero calls while held only update moveAxis. A zero vector stops repeating and is
            // still forwarded so the node clears its axis.
            if (useMove) { return; }
            useMove = true;
            continuationMoveStartTime_ = continuationMoveStartTime;
        }
        else
        {
            useMove = false;
            continuationMoveStartTime_ = 0;
        }
        Control_NodeMove(v);
    }
    private bool useMove;
    private float continuationMoveStartTime_; //继续移动开始时间
    private float continuationMoveTime_; //继续移动时间
    private Vector2 moveAxis;
    private void Control_NodeMove(Vector2 v)
    {
        if (currentNode)
        {
            // The flag marks the SetCurrentNode call made from inside the node as key-driven, so
            // only key moves raise E_OnUseKeySelectNode.
            isUseKeySelectNode = true;
            currentNode.Control_Move(v, this);
            isUseKeySelectNode = false;
        }
    }

    /// <summary>
    /// 按钮控制
    /// </summary>
    /// <param name="ck">按键</param>
    /// <param name="state">状态 0：按下 1：按住 2：松开 3：双击 4：三击</param>
    private void Control(ControlKey ck, int state)
    {
        if (CanControl == false) { return; }
        if (currentNode == null) { return; }
        // Only the press (state 0) of Interaction confirms; hold, release and multi-clicks are
        // ignored.
        if (ck == ControlKey.Interaction && state == 0)
        {
            currentNode.Confirm();
            if (E_OnUseKeyConfirmNode != null) { E_OnUseKeyConfirmNode(currentNode); }
        }
    }

    /// <summary>
    /// 设置当前节点
    /// </summary>
    /// <param name="n">节点</param>
    public void SetCurrentNode(UI_Node n)
    {
        // Null or inactive targets are ignored and leave the selection unchanged.
        if (n == null || n.gameObject.activeInHierarchy == false)
        {
            return;
        }
        if (currentNode != null)
        {
            // Stops the old node's slider drive.
            currentNode.axis = Vector2.zero;
        }
        if (currentNode && currentNode != n)
        {
            // Sprite swapping needs both defSprite and selectedSprite. When the Button has a
            // disabled sprite, its pixel size times sizeScale sets the size, e.g. 120×40 with
            // sizeScale (2, 2) gives 240×80.
            if (currentNode.image && currentNode.defSprite != null && currentNode.selectedSprite != null)
            {
                currentNode.image.sprite = currentNode.defSprite;
                Button b_ = currentNode.GetComponent<Button>();
                if (b_ && b_.spriteState.disabledSprite)
                {
                    currentNode.rt.sizeDelta = b_.spriteState.disabledSprite.rect.size;
                    currentNode.rt.sizeDelta = new Vector2(currentNode.rt.sizeDelta.x * currentNode.sizeScale.x, currentNode.rt.sizeDelta.y * currentNode.sizeScale.y);
                }
            }
            if (useNodeScale && currentNode.useNodeScale)
            {
                XTween t = XTween.Create(currentNode.gameObject);
                t.isUnscaled = true;
                // In loop mode the pulsing curve is stopped and cleared before the return-to-1
                // curve over 0.2 s is added.
                if (useNodeScaleLoop)
                {
                    t.isLoop = false;
                    t.ClearAnimationCurve();
                }
                t.AddAnimationCurve("Scale", 0.2f, new XTween.TV(0, currentNode.transform.localScale.x), new XTween.TV(1, 1));
            }
            if (useNodeColor)
            {
                currentNode.SetColor(Color.white);
            }
        }
        currentNode = n;
        if (currentNode)
        {
            EventSystem.current.SetSelectedGameObject(currentNode.gameObject);
            if (currentNode.image && currentNode.defSprite != null && currentNode.selectedSprite != null)
            {
                currentNode.image.sprite = currentNode.selectedSprite;
                Button b_ = currentNode.GetComponent<Button>();
                // The highlighted sprite size, scaled the same way, sizes the selected node.
                if (b_ && b_.spriteState.highlightedSprite)
                {
                    currentNode.rt.sizeDelta = b_.spriteState.highlightedSprite.rect.size;
                    currentNode.rt.sizeDelta = new Vector2(currentNode.rt.sizeDelta.x * currentNode.sizeScale.x, currentNode.rt.sizeDelta.y * currentNode.sizeScale.y);
                }
            }
            if (useNodeScale && currentNode.useNodeScale)
            {
                XTween t = XTween.Create(currentNode.gameObject);
                t.isUnscaled = true;
                // Without looping the node grows to 1.1 in 0.2 s; with looping it pulses from its
                // current scale up to 1.1 and back once per second.
                if (useNodeScaleLoop == false)
                {
                    t.AddAnimationCurve("Scale", 0.2f, new XTween.TV(0, currentNode.transform.localScale.x), new XTween.TV(1, 1.1f));
                }
                else
                {
                    t.AddAnimationCurve("Scale", 1f, new XTween.TV(0, currentNode.transform.localScale.x), new XTween.TV(0.5f, 1.1f), new XTween.TV(1f, currentNode.transform.localScale.x));
                    t.isLoop = true;
                }
            }
            if (useNodeColor)
            {
                currentNode.SetColor(new Color(0.8f, 0.8f, 0.8f));
            }
        }

        // Raised only when Control_NodeMove set the flag; the handler receives the requested node.
        if (isUseKeySelectNode)
        {
            isUseKeySelectNode = false;
            if (E_OnUseKeySelectNode != null) { E_OnUseKeySelectNode(n); }
        }
    }
    private bool isUseKeySelectNode;

    /// <summary>
    /// 返回
    /// </summary>
    public virtual void Close()
    {
        if (E_OnClose != null) { E_OnClose(); }
    }

    public delegate void D_OnClose();
    /// <summary>
    /// 返回的等候
    /// </summary>
    public event D_OnClose E_OnClose;

    public delegate void D_OnUseKeySelectNode(UI_Node n);
    /// <summary>
    /// 使用键盘选择节点
    /// </summary>
    public event D_OnUseKeySelectNode E_OnUseKeySelectNode;
    public delegate void D_OnUseKeyConfirmNode(UI_Node n);
    /// <summary>
    /// 使用键盘确定节点
    /// </summary>
    public event D_OnUseKeyConfirmNode E_OnUseKeyConfirmNode;

    public UI_Node currentNode;
    /// <summary>
    /// When set, Update scrolls this ScrollRect's content vertically by the held axis.
    /// </summary>
    public UnityEngine.UI.ScrollRect currentSR;


    private void Awake()
    {
        // Makes sure at least one player exists before collecting their inputs.
        if (PlayerManager.GetInstance().list.Count <= 0)
        {
            PlayerManager.Create(null);
        }
        pis = new PlayerInput[PlayerManager.GetPlayerCount()];
        for (int i = 0; i < pis.Length; i++)
        {
            pis[i] = PlayerManager.GetInstance().list[i].GetPlayerInput();
        }
    }

    private void Start()
    {
        // Applies the inspector's choice first; if none was set, the first child UI_Node becomes
        // current without selection visuals or EventSystem selection.
        SetCurrentNode(currentNode);
        if (currentNode == null)
        {
            currentNode = this.GetComponentInChildren<UI_Node>();
        }
    }

    private void Update()
    {
        if (currentSR)
        {
            Vector2 v = moveAxis;
            v.x = 0;
            // Moves the content by moveAxis.y canvas units per frame, not per second; holding up
            // (y = 1) lowers anchoredPosition.y by 1 each frame.
            currentSR.content.anchoredPosition -= v;
        }

        if (useMove)
        {
            // Example: after a press the first 0.3 s of scaled time count down, then each time the
            // accumulator reaches 0.1 s the move repeats and the accumulator restarts at 0.
            if (continuationMoveStartTime_ <= 0)
            {
                if (continuationMoveTime_ >= continuationMoveTime)
                {
                    Control_NodeMove(moveAxis);
                    continuationMoveTime_ = 0;
                }
                else
                {
                    continuationMoveTime_ += Time.deltaTime;
                }
            }
            else
            {
                continuationMoveStartTime_ -= Time.deltaTime;
            }
        }

        // Only the top manager closes on Escape.
        if (XInput.IsPressEscKey() && currentNM == this)
        {
            Close();
        }
    }
}
