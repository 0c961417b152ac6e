/*
 * Turns keyboard and gamepad state into input events and keeps the list of active players.
 * PlayerInput takes one layout from KeyManager plus its own gamepad Key. Each Update call scans
 * them, raises E_Input and E_Input_IC per action with a state code, raises the axis events when
 * the accumulated direction changes, and then checks single-key shortcut listeners. PlayerManager
 * is a singleton list of Player objects built from PlayerInfo entries, and the first player added
 * to an empty list is switched to gamepad input.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInput
{
    /// <summary>
    /// Same object as the entry in KeyManager's list, so changes to that Key's actions apply to
    /// this input.
    /// </summary>
    Key k;
    /// <summary>
    /// Gamepad layout built in Create; scanned only while useHandleK is set.
    /// </summary>
    Key handleK;

    /// <summary>
    /// 是否使用手柄按键
    /// </summary>
    public bool useHandleK;

    public event D_Input E_Input;
    public event D_Input E_Input_IC;
    public event D_InputAxis E_InputAxis;
    public event D_InputAxis E_InputAxis_IC;

    /// <summary>
    /// Each pair names input axes read with Input.GetAxis, which requires them to be defined in the
    /// project's input settings.
    /// </summary>
    public HandleControl[] hcs = new HandleControl[]
    {
        new HandleControl("Horizontal_J","Vertical_J"),
        new HandleControl("Xbox +X","Xbox +Y"),
    };

    #region 按键监听
    /// <summary>
    /// 按键监听集合
    /// </summary>
    public List<KeyListeners> keyListenersList = new List<KeyListeners>();

    /// <summary>
    /// 按键监听
    /// </summary>
    public class KeyListeners
    {

        /// <summary>
        /// 按下的状态
        /// </summary>
        public int state;
        /// <summary>
        /// 按键
        /// </summary>
        public KeyCode keyCode;

        public Data.D_Void callback;

        /// <summary>
        /// Write-only: sets keyCode to the KeyCode whose name equals the value exactly; an
        /// unmatched name leaves keyCode unchanged, which is KeyCode.None for a new listener.
        /// </summary>
        public string Key
        {
            set
            {
                foreach (KeyCode item in System.Enum.GetValues(typeof(KeyCode)))
                {
                    if (value == item.ToString())
                    {
                        keyCode = item;
                        break;
                    }
                }
            }
        }

        public void Check()
        {
            // Records the key in FunctionVar.lastKey before the callback, whether or not a
            // callback is set.
            if (XInput.IsPressKey(keyCode, state))
            {
                FunctionVar.lastKey = keyCode;

                if (callback != null)
                    callback();
            }
        }
    }

    /// <summary>
    /// 按键监听
    /// </summary>
    /// <param name="key"></param>
    /// <param name="state"></param>
    /// <param name="callback"></param>
    public void AddKeyListeners(int state, string key, Data.D_Void callback)
    {
        KeyListeners kl = new KeyListeners();
        kl.state = state;
        kl.Key = key;
        kl.callback = callback;
        keyListenersList.Add(kl);
    }
    #endregion

    /// <summary>
    /// 获取按键监听
    /// </summary>
    /// <param name="index"></param>
    public KeyListeners GetKeyListeners(int index)
    {
        // Clamps index into range; null only when there are no listeners.
        if (keyListenersList.Count <= 0)
        {
            return null;
        }

        if (index < 0)
        {
            index = 0;
        }
        if (index >= keyListenersList.Count)
        {
            index = keyListenersList.Count - 1;
        }
        return keyListenersList[index];
    }

    public Key K
    {
        get
        {
            return k;
        }
    }

    /// <summary>
    /// 创建玩家输入管理器
    /// </summary>
    /// <param name="index"></param>
    public static PlayerInput Create(int index)
    {
        // Negative index maps to layout 0; the result is null when that layout doesn't exist, so
        // callers must check it.
        if (index < 0)
        {
            index = 0;
        }
        if (!KeyManager.keyExist(index))
        {
            return null;
        }

        PlayerInput pi = new PlayerInput();

        pi.k = KeyManager.GetInstance().list[index];
        // addToList false keeps the gamepad layout out of KeyManager's saved list, though its name
        // is still made distinct from those keys. Actions 0 to 3 hold KeyCode.None; actions 4 to 7
        // map to joystick buttons 0, 2, 1 and 3.
        pi.handleK = KeyManager.CreateKey("手柄", new KeyCodeArray[] {
        new KeyCodeArray(new KeyCode()),
        new KeyCodeArray(new KeyCode()),
        new KeyCodeArray(new KeyCode()),
        new KeyCodeArray(new KeyCode()),
        new KeyCodeArray(KeyCode.Joystick1Button0),
        new KeyCodeArray(KeyCode.Joystick1Button2),
        new KeyCodeArray(KeyCode.Joystick1Button1),
        new KeyCodeArray(KeyCode.Joystick1Button3),
        }, false);

        return pi;
    }

    /// <summary>
    /// Accumulated direction from key state codes; the _IC pair is built from InputState_IC, the
    /// other from InputState.
    /// </summary>
    Vector2 axis;
    Vector2 axis_IC;

    /// <summary>
    /// Value last sent on the matching axis event, so the event fires only on change.
    /// </summary>
    Vector2 lastAxis;
    Vector2 lastAxis_IC;

    /// <summary>
    /// Reset at the start of each Update; isHandleAxisInput stops actions 0 to 3 from changing the
    /// axes in a frame with stick input.
    /// </summary>
    bool isHandleAxisInput;
    bool isAxisInput;
    bool isAxisInput_IC;

    void KeystrokeDetection(Key k)
    {
        if (useHandleK)
        {
            // A stick overwrites both axes while off centre, and once more on the frame it returns
            // to zero, because lastHandleAxis still holds the old value then. A later entry in hcs
            // overwrites an earlier one.
            for (int i = 0; i < hcs.Length; i++)
            {
                hcs[i].handleAxis = new Vector2(Input.GetAxis(hcs[i].xName), Input.GetAxis(hcs[i].yName));
                if (hcs[i].handleAxis != Vector2.zero || hcs[i].lastHandleAxis != Vector2.zero)
                {
                    axis = hcs[i].handleAxis;
                    axis_IC = hcs[i].handleAxis;
                    hcs[i].lastHandleAxis = hcs[i].handleAxis;

                    isHandleAxisInput = true;
                    isAxisInput = true;
                    isAxisInput_IC = true;
                }
            }
        }
        for (int i = 0; i < k.kcaArray.Length; i++)
        {
            int state = k.kcaArray[i].InputState_IC();
            if (state >= 0)
            {
                // Only actions 0 to 3 drive the axis: state 0 adds the action's direction, state 2
                // takes it back, and state 1 changes nothing. Example: W reporting 0 moves y from
                // 0 to 1, later frames reporting 1 keep it there, and W reporting 2 returns it to
                // 0.
                if (i <= 3 && !isHandleAxisInput)
                {
                    isAxisInput_IC = true;
                    if (state == 0)
                    {
                        switch (i)
                        {
                            case 0: axis_IC.y += 1; break;
                            case 1: axis_IC.y += -1; break;
                            case 2: axis_IC.x += -1; break;
                            case 3: axis_IC.x += 1; break;
                        }
                    }
                    else if (state == 2)
                    {
                        switch (i)
                        {
                            case 0: axis_IC.y -= 1; break;
                            case 1: axis_IC.y -= -1; break;
                            case 2: axis_IC.x -= -1; break;
                            case 3: axis_IC.x -= 1; break;
                        }
                    }
                }
                // Every action reporting a state raises E_Input_IC, movement actions included,
                // with its index cast to ControlKey.
                ControlKey ck = k.GetControlKey(i);
                if (E_Input_IC != null)
                    E_Input_IC(ck, state);
            }

            // Second, independent pass for the same action through InputState, feeding axis and
            // E_Input.
            state = k.kcaArray[i].InputState();
            if (state >= 0)
            {
                if (i <= 3 && !isHandleAxisInput)
                {
                    isAxisInput = true;
                    if (state == 0)
                    {
                        switch (i)
                        {
                            case 0: axis.y += 1; break;
                            case 1: axis.y += -1; break;
                            case 2: axis.x += -1; break;
                            case 3: axis.x += 1; break;
                        }
                    }
                    else if (state == 2)
                    {
                        switch (i)
                        {
                            case 0: axis.y -= 1; break;
                            case 1: axis.y -= -1; break;
                            case 2: axis.x -= -1; break;
                            case 3: axis.x -= 1; break;
                        }
                    }
                }
                ControlKey ck = k.GetControlKey(i);
                if (E_Input != null)
                    E_Input(ck, state);
            }
        }
        // Subscribers get a copy clamped to -1..1 per component while the stored sum stays
        // unclamped, e.g. a stored x of -2 is sent as -1. lastAxis_IC updates even with no
        // subscriber.
        if (lastAxis_IC != axis_IC)
        {
            if (E_InputAxis_IC != null)
            {
                Vector2 clampedAxis_IC = axis_IC;
                clampedAxis_IC.x = Mathf.Clamp(clampedAxis_IC.x, -1, 1);
                clampedAxis_IC.y = Mathf.Clamp(clampedAxis_IC.y, -1, 1);
                E_InputAxis_IC(clampedAxis_IC);
            }
            lastAxis_IC = axis_IC;
        }
        if (lastAxis != axis)
        {
            if (E_InputAxis != null)
            {
                Vector2 clampedAxis = axis;
                clampedAxis.x = Mathf.Clamp(clampedAxis.x, -1, 1);
                clampedAxis.y = Mathf.Clamp(clampedAxis.y, -1, 1);
                E_InputAxis(clampedAxis);
            }
            lastAxis = axis;
        }
    }

    public void Update()
    {
        // Cleared each frame so an axis survives only if something reported input during this
        // call.
        isHandleAxisInput = false;
        isAxisInput = false;
        isAxisInput_IC = false;

        //手柄轴
        if (useHandleK)
        {
            KeystrokeDetection(handleK);
        }
        //按键轴
        KeystrokeDetection(k);

        // Zeroed after the events fired, so a drop to zero is announced on the next Update, when
        // it differs from lastAxis.
        if (!isAxisInput)
            axis = Vector2.zero;

        if (!isAxisInput_IC)
            axis_IC = Vector2.zero;

        //检查快捷键
        for (int i = 0; i < keyListenersList.Count; i++)
        {
            keyListenersList[i].Check();
        }
    }


    /// <summary>
    /// type is the state code from InputState or InputState_IC: 0, 1 or 2.
    /// </summary>
    public delegate void D_Input(ControlKey ck, int type);

    public delegate void D_InputAxis(Vector2 axis);

    /// <summary>
    /// 手柄控制
    /// </summary>
    public class HandleControl
    {
        /// <summary>
        /// 轴向名字
        /// </summary>
        public string xName;
        public string yName;

        public Vector2 handleAxis;
        public Vector2 lastHandleAxis;

        public HandleControl(string x, string y)
        {
            xName = x;
            yName = y;
        }
    }
}

public class PlayerManager
{
    /// <summary>
    /// Built when the type is first used, which also creates PlayerInfoManager and player 0 if
    /// needed.
    /// </summary>
    public static PlayerInfo[] gamePlayerInfoArray = new PlayerInfo[]
    {
        PlayerInfoManager.GetInstance().Get(0)
    };

    static PlayerManager instance;
    public List<Player> list = new List<Player>();


    public static PlayerManager GetInstance()
    {
        if (instance == null)
        {
            instance = new PlayerManager();
        }
        return instance;
    }
    public static void Clear()
    {
        GetInstance().list.Clear();
    }


    /// <summary>
    /// Replaces the whole list; a null array means player 0 only. Each entry goes through
    /// Add(Player), so the first one gets gamepad input.
    /// </summary>
    public static void Create(PlayerInfo[] piArray)
    {
        Clear();

        if (piArray == null)
        {
            piArray = new PlayerInfo[]
            {
                PlayerInfoManager.GetInstance().Get(0)
            };
        }
        for (int i = 0; i < piArray.Length; i++)
        {
            Add(Player.Create(piArray[i]));
        }
    }

    /// <summary>
    /// 玩家添加
    /// </summary>
    /// <param name="pi"></param>
    public static Player Add(PlayerInfo pi)
    {
        // Creates and lists the player in one step and returns the stored object.
        Player player = Player.Create(pi);
        Add(player);
        return player;
    }

    /// <summary>
    /// 获取玩家
    /// </summary>
    /// <param name="pi"></param>
    /// <returns></returns>
    public static Player Get(PlayerInfo pi)
    {
        // Matches with == on the PlayerInfo; null when no listed player has it.
        Player pl = null;
        for (int i = 0; i < GetInstance().list.Count; i++)
        {
            Player player = GetInstance().list[i];
            if (player.GetPlayerInfo() == pi)
            {
                pl = player;
                break;
            }
        }
        return pl;
    }

    /// <summary>
    /// 删除玩家
    /// </summary>
    /// <param name="pi"></param>
    /// <returns></returns>
    public static Player Remove(PlayerInfo pi)
    {
        Player player = Get(pi);

        // A null result from Get skips removal and is returned unchanged.
        if (player)
        {
            Remove(player);
        }
        return player;
    }

    /// <summary>
    /// 玩家添加
    /// </summary>
    /// <param name="player"></param>
    public static void Add(Player player)
    {
        GetInstance().list.Add(player);
        // Only a player added to an empty list is set to gamepad input; later players keep their
        // current useHandleK.
        if (GetInstance().list.Count <= 1)
        {
            player.GetPlayerInput().useHandleK = true;
        }
    }

    /// <summary>
    /// 玩家删除
    /// </summary>
    /// <param name="player"></param>
    public static void Remove(Player player)
    {
        GetInstance().list.Remove(player);
    }

    /// <summary>
    /// 获取玩家数量
    /// </summary>
    /// <returns></returns>
    public static int GetPlayerCount()
    {
        return GetInstance().list.Count;
    }

    public static Player[] GetAllPlayer()
    {
        return GetInstance().list.ToArray();
    }

    /// <summary>
    /// 获取玩家
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public static Player GetPlayer(int index)
    {
        // Clamps index like the other getters: 5 with three players returns the last, -1 returns
        // the first; null only when the list is empty.
        if (GetInstance().list.Count <= 0)
            return null;
        if (index >= GetInstance().list.Count)
            index = GetInstance().list.Count - 1;
        if (index < 0)
            index = 0;

        return GetInstance().list[index];
    }

    public static Player GetPlayer_ID(int id)
    {
        // Linear search by PlayerInfo.playerID; unlike GetPlayer, an unknown ID gives null.
        for (int i = 0; i < GetInstance().list.Count; i++)
        {
            if (GetInstance().list[i].GetPlayerInfo().playerID == id)
            {
                return GetInstance().list[i];
            }
        }
        return null;
    }
}
