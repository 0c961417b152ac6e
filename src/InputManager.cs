/*
 * Holds rebindable keyboard layouts and stores them in PlayerPrefs. A KeyCodeArray lists the
 * alternative KeyCodes for one action and reports their press state through XInput. A Key is an
 * ordered list of these actions, serialized with '&' between actions and '|' between alternatives.
 * KeyManager is a lazily created singleton holding the layouts: its first GetInstance call runs
 * Load, which either builds two default eight-action layouts and saves them, or rebuilds each Key
 * from the name list saved under SAVE_NAME. SetKeyName keeps the names of listed keys distinct.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 按键KeyCode数组
/// </summary>
public class KeyCodeArray
{
    /// <summary>
    /// Alternative keys for one action; may be null, which both InputState methods treat as no
    /// input.
    /// </summary>
    public KeyCode[] keyCode;

    public KeyCodeArray()
    {

    }

    public KeyCodeArray(params KeyCode[] keyCode)
    {
        // Stores the params array reference itself.
        this.keyCode = keyCode;
    }

    /// <summary>
    /// 字符串转按键KeyCode数组
    /// </summary>
    /// <param name="keyCodeString"></param>
    /// <returns></returns>
    public static KeyCodeArray StringToKeyCodeArray(string keyCodeString)
    {
        // One action's alternative keys are joined by '|', as Key joins actions by '&'. A name that
        // matches no KeyCode becomes KeyCode.None rather than failing.
        string[] codeArray = keyCodeString.Split('|');
        KeyCode[] keyCode = new KeyCode[codeArray.Length];
        for (int i = 0; i < codeArray.Length; i++)
        {
            keyCode[i] = KeyCode.None;
            // Each entry is compared with the name of every KeyCode value, so a match must be
            // exact and case-sensitive.
            foreach (KeyCode item in System.Enum.GetValues(typeof(KeyCode)))
            {
                if (item.ToString() == codeArray[i])
                {
                    keyCode[i] = item;
                    break;
                }
            }
        }
        return new KeyCodeArray(keyCode);
    }

    public string KeyCodeArrayToString()
    {
        return KeyCodeArrayToString(this);
    }

    public static string KeyCodeArrayToString(KeyCodeArray keyCodeArray)
    {
        // Joins the names with '|' and no trailing separator, e.g. {W, UpArrow} gives "W|UpArrow",
        // which StringToKeyCodeArray reads back.
        string str = string.Empty;
        for (int i = 0; i < keyCodeArray.keyCode.Length; i++)
        {
            if (i == keyCodeArray.keyCode.Length - 1)
            {
                str += keyCodeArray.keyCode[i].ToString();
            }
            else
            {
                str += keyCodeArray.keyCode[i].ToString() + "|";
            }
        }
        return str;
    }

    /// <summary>
    /// Returns the first state found across the keys in array order, testing state 2, then 0, then
    /// 1 for each key through XInput.IsPressKey; -1 when the array is null or no key reports any of
    /// them. Example: if the first key reports nothing and the second reports 0, the result is 0.
    /// </summary>
    public int InputState_IC()
    {
        if (keyCode == null)
        {
            return -1;
        }


        for (int i = 0; i < this.keyCode.Length; i++)
        {
            if (XInput.IsPressKey(keyCode[i], 2))
            {
                return 2;
            }
            if (XInput.IsPressKey(keyCode[i], 0))
            {
                return 0;
            }
            if (XInput.IsPressKey(keyCode[i], 1))
            {
                return 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Same scan as InputState_IC but through XInput.IsPressKey_Control; PlayerInput feeds this
    /// result to E_Input and the _IC result to E_Input_IC.
    /// </summary>
    public int InputState()
    {
        if (keyCode == null)
        {
            return -1;
        }


        for (int i = 0; i < this.keyCode.Length; i++)
        {
            if (XInput.IsPressKey_Control(keyCode[i], 2))
            {
                return 2;
            }
            if (XInput.IsPressKey_Control(keyCode[i], 0))
            {
                return 0;
            }
            if (XInput.IsPressKey_Control(keyCode[i], 1))
            {
                return 1;
            }
        }
        return -1;
    }
}

/// <summary>
/// 按键类
/// </summary>
public class Key
{
    /// <summary>
    /// 存储前缀
    /// </summary>
    public const string SAVE_PREFIX = "[Key]";

    /// <summary>
    /// 每个按键
    /// </summary>
    public KeyCodeArray[] kcaArray;

    /// <summary>
    /// Default name until KeyManager.SetKeyName assigns a distinct one; Save and Load build the
    /// PlayerPrefs key from it.
    /// </summary>
    private string name = "Key";

    /// <summary>
    /// A null argument yields eight actions each bound to new KeyCode(), the zero value
    /// KeyCode.None; otherwise the given array is used as is.
    /// </summary>
    public Key(KeyCodeArray[] keyCodeArrays)
    {
        if (keyCodeArrays == null)
        {
            kcaArray = new KeyCodeArray[8]{
            new KeyCodeArray(new KeyCode()),
            new KeyCodeArray(new KeyCode()),
            new KeyCodeArray(new KeyCode()),
            new KeyCodeArray(new KeyCode()),
            new KeyCodeArray(new KeyCode()),
            new KeyCodeArray(new KeyCode()),
            new KeyCodeArray(new KeyCode()),
            new KeyCodeArray(new KeyCode()),
            };
        }
        else
        {
            kcaArray = keyCodeArrays;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }


    /// <summary>
    /// 得到控制键的枚举
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public ControlKey GetControlKey(int index)
    {
        // Plain cast, so action index i becomes ControlKey value i; PlayerInput treats indices 0
        // to 3 as +y, -y, -x and +x.
        return (ControlKey)index;
    }

    /// <summary>
    /// Clamps index into range, so 10 on an eight-action key reads action 7; returns the first
    /// alternative's name, or "Null" when there are no actions or the entry is null or has no keys.
    /// </summary>
    public string GetKeyCodeName(int index)
    {
        if (kcaArray.Length <= 0)
            return "Null";


        if (index >= kcaArray.Length)
            index = kcaArray.Length - 1; 
        if (index < 0)
            index = 0;

        KeyCodeArray kca = kcaArray[index];
        if (kca != null)
        {
            if (kca.keyCode.Length > 0)
            {
                return kca.keyCode[0].ToString();
            }
        }
        return "Null";
    }

    /// <summary>
    /// 按键类转为字符串
    /// </summary>
    /// <returns></returns>
    public string KeyToString()
    {
        // Actions are joined with '&'; KeyCodeArrayToString joins one action's keys with '|', so an
        // action with several keys is read back by StringToKey as one action.
        string str = string.Empty;
        for (int i = 0; i < kcaArray.Length; i++)
        {
            if (i == kcaArray.Length - 1)
            {
                str += kcaArray[i].KeyCodeArrayToString();
            }
            else
            {
                str += kcaArray[i].KeyCodeArrayToString() + "&";
            }
        }
        return str;
    }

    /// <summary>
    /// 字符串转为按键类
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static Key StringToKey(string str)
    {
        // Inverse of KeyToString: each '&' segment becomes one action, so "W&S" gives two actions;
        // the new Key keeps the default name until one is set.
        string[] keyArray = str.Split('&');
        KeyCodeArray[] keyCodeArray = new KeyCodeArray[keyArray.Length];
        for (int i = 0; i < keyArray.Length; i++)
        {
            keyCodeArray[i] = KeyCodeArray.StringToKeyCodeArray(keyArray[i]);
        }
        return new Key(keyCodeArray);
    }

    /// <summary>
    /// 按键保存
    /// </summary>
    public void Save()
    {
        // Stored under SAVE_PREFIX plus the current name, so renaming a key after saving leaves
        // its earlier entry under the old name.
        string saveKey = SAVE_PREFIX + name;
        
        PlayerPrefs.SetString(saveKey, KeyToString());
    }
    
    /// <summary>
    /// 读取按键
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Key Load(string name)
    {
        string saveKey = SAVE_PREFIX + name;
        if (PlayerPrefs.HasKey(saveKey))
        {
            return StringToKey(PlayerPrefs.GetString(saveKey));
        }
        // A missing entry logs an error and returns null; KeyManager.Load skips such nulls.
        Debug.LogError("一个空的Key");
        return null;
    }
}

/// <summary>
/// 按键管理
/// </summary>
public class KeyManager
{
    /// <summary>
    /// 存储名称
    /// </summary>
    public const string SAVE_NAME = "[KeyManager]";
    /// <summary>
    /// 初始化按键管理器名称
    /// </summary>
    public const string SAVE_NAME_INIT = "[InitKeyManager]";
    private static KeyManager instance;
    public List<Key> list = new List<Key>();

    public static KeyManager GetInstance()
    {
        if (instance == null)
        {
            // Assigned before Load runs, so Load's own GetInstance calls reach this object instead
            // of creating another and recursing.
            instance = new KeyManager();
            Load();
        }
        return instance;
    }

    /// <summary>
    /// A negative index is treated as 0, so it reports true whenever the list is non-empty;
    /// otherwise true only for indices below the count.
    /// </summary>
    public static bool keyExist(int index)
    {
        if (index < 0)
            index = 0;

        if (index >= GetInstance().list.Count)
            return false;

        return true; 
    }

    /// <summary>
    /// 创建一个按键
    /// </summary>
    /// <param name="name"></param>
    /// <param name="keyCodeArrays"></param>
    /// <param name="addToList">是否加入按键列表</param>
    /// <returns></returns>
    public static Key CreateKey(string name, KeyCodeArray[] keyCodeArrays, bool addToList = true)
    {
        // Even with addToList false the name is made distinct from the listed keys, though the key
        // itself is not added.
        Key key = new Key(keyCodeArrays);

        if (addToList)
        {
            GetInstance().list.Add(key); 
        }

        SetKeyName(key, name);
        return key;
    }

    /// <summary>
    /// 删除按键
    /// </summary>
    /// <param name="index"></param>
    public static void DeleteKey(int index)
    {
        GetInstance().list.RemoveAt(index);
    }

    /// <summary>
    /// 读取按键
    /// </summary>
    public static void Load()
    {
        // The defaults are rebuilt when either the name list or the SAVE_NAME_INIT marker is
        // missing; the Save call below then writes both.
        if (!PlayerPrefs.HasKey(SAVE_NAME) || !PlayerPrefs.HasKey(SAVE_NAME_INIT))
        {
            // Default layouts follow the action order PlayerInput expects: W/S/A/D and the arrow
            // keys fill the four movement slots, then four more actions follow.
            CreateKey("按键1", new KeyCodeArray[] { 
                new KeyCodeArray( KeyCode.W),
                new KeyCodeArray( KeyCode.S),
                new KeyCodeArray( KeyCode.A),
                new KeyCodeArray( KeyCode.D),
                new KeyCodeArray( KeyCode.J),
                new KeyCodeArray( KeyCode.I),
                new KeyCodeArray( KeyCode.O),
                new KeyCodeArray( KeyCode.R) });
            CreateKey("按键2", new KeyCodeArray[] { 
                new KeyCodeArray( KeyCode.UpArrow),
                new KeyCodeArray( KeyCode.DownArrow),
                new KeyCodeArray( KeyCode.LeftArrow), 
                new KeyCodeArray( KeyCode.RightArrow),
                new KeyCodeArray( KeyCode.Keypad1),
                new KeyCodeArray( KeyCode.Keypad5),
                new KeyCodeArray( KeyCode.Keypad6),
                new KeyCodeArray( KeyCode.Keypad4),
            });
            Save();
            Debug.Log("创建Key");
        }
        else
        {
            Debug.Log("读取Key");
            // Each '&'-separated name selects a SAVE_PREFIX entry written by Key.Save.
            string str = PlayerPrefs.GetString(SAVE_NAME);
            string[] keyNames = str.Split('&');
            for (int i = 0; i < keyNames.Length; i++)
            {
                Key key = Key.Load(keyNames[i]);
                if (key != null)
                {
                    GetInstance().list.Add(key);
                    // The key is already in the list when it is renamed, so the name check also
                    // matches the key itself. Its name "Key" from the constructor then becomes a
                    // "Key_n" variant, not keyNames[i].
                    SetKeyName(key, keyNames[i]);
                }
            }
        }
    }

    /// <summary>
    /// 保存器保存
    /// </summary>
    public static void Save()
    {
        // Writes each key's own entry, then the '&'-joined list of names, e.g. "按键1&按键2".
        string str = string.Empty;
        for (int i = 0; i < GetInstance().list.Count; i++)
        {
            GetInstance().list[i].Save();
            if (i == GetInstance().list.Count - 1)
            {
                str += GetInstance().list[i].Name;
            }
            else
            {
                str += GetInstance().list[i].Name + "&";
            }
        }
        PlayerPrefs.SetString(SAVE_NAME, str);
        // The init marker is written only the first time, holding the names saved then; Load only
        // checks that it exists.
        if (!PlayerPrefs.HasKey(SAVE_NAME_INIT))
        {
            PlayerPrefs.SetString(SAVE_NAME_INIT, str);
        }
    }

    /// <summary>
    /// 设置按键名称（会转换为不会和其他按键同名）
    /// </summary>
    /// <param name="key"></param>
    /// <param name="name"></param>
    public static void SetKeyName(Key key, string name)
    {
        // Restarts the scan after each clash, so suffixes stack onto the already changed name: "a"
        // clashing becomes "a_1", and if "a_1" is also taken it becomes "a_1_2". A key already in
        // the list clashes with its own current name.
        int suffixNumber = 1;

        for (int i = 0; i < GetInstance().list.Count; i++)
        {
            if (name == GetInstance().list[i].Name)
            {
                name = name + "_" + suffixNumber;
                suffixNumber++;
                i = -1;
            }
        }
        key.Name = name;
    }
}
