/*
 * Lazily created singleton that owns every Level and tracks which one is current. Selecting a
 * level makes it current and updates the background, the music in the game scene, and the four
 * boundary walls from the level's size and center. It then shows that level, hides all the others,
 * and raises the selection event through a deferred Invoke. Levels are created hidden from
 * LevelData. Deleting one through the single-level path keeps the list and LevelDataArray in step
 * and refuses to remove the last level.
 */
using UnityEngine;
using System.Collections.Generic;
using BuffSystem;
using System.IO;

public class LevelManager : MonoBehaviour {
    GameObject gameBackground;
    public static Transform[] Wall
    {
        get
        {
            return GetInstance().wall;
        }
    }
    static LevelManager instance;
    [SerializeField]
    Level currentLevel;                                 //当前关卡
    Level currentSelectLevel;                  //当前选择的关卡
    public List<Level> levelList = new List<Level>();   //所有关卡
    /// <summary>
    /// Four boundary objects built in Awake and placed by SetWall: index 0 is the right wall, 1 the
    /// left, 2 the top and 3 the bottom.
    /// </summary>
    Transform[] wall=new Transform[4];
    private void Awake()
    {
        for (int i = 0; i < 4; i++)
        {
            GameObject go = OBJ.Create("Editor/Wall", transform);
            go.layer = LayerMask.NameToLayer("PlaceUnitSprite");
            wall[i] = go.transform;
            // Each wall comes from the Editor/Wall resource and gets its index appended to its
            // name.
            wall[i].name += i;
        }
    }
    public static Level CurrentLevel
    {
        get
        {
            return GetInstance().currentLevel;
        }
    }
    /// <summary>
    /// Creates a new LevelManager GameObject when none exists or the old one was destroyed.
    /// AddComponent runs Awake, so the walls exist before the instance is returned.
    /// </summary>
    public static LevelManager GetInstance()
    {
        if (!instance)
        {
            GameObject go = new GameObject("LevelManager");
            instance = go.AddComponent<LevelManager>();
        }
        return instance;
    }
	// Use this for initialization
	void Start () {
    }
    /// <summary>
    /// 删除
    /// </summary>
    /// <returns></returns>
    public static bool Delete(LevelData ld)
    {
        return Delete(GetLevel(ld));
    }
    /// <summary>
    /// Returns false for a null level, for a level not in the list, or when only one level remains,
    /// so this overload never removes the last level.
    /// </summary>
    public static bool Delete(Level level)
    {
        if (level ==null)
        {
            return false;
        }
        if (GetInstance().levelList.Count<=1)
        {
            return false;
        }
        for (int i = 0; i < GetInstance().levelList.Count; i++)
        {
            if (GetInstance().levelList[i]==level)
            {
                level.Delete();
                GetInstance().levelList.RemoveAt(i);
                LevelDataArray.Set();
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Removes every level with no minimum, skipping entries whose object is already destroyed.
    /// </summary>
    public static void Delete()
    {
        for (int i = 0; i < GetInstance().levelList.Count; i++)
        {
            if (GetInstance().levelList[i])
            {
                GetInstance().levelList[i].Delete();
            }
        }
        GetInstance().levelList.Clear();
    }


    static void SetGameMusic()
    {
        MusicManager.AddBGMusic_Level(CurrentLevel, true);

    }
    /// <summary>
    /// 设置游戏背景
    /// </summary>
    static void SetGameBackground()
    {
        GameBackground.GetInstance().Set_Level(CurrentLevel);         //设置背景
    }
    /// <summary>
    /// rect.position is read as the level's center. The walls are squares sized from the larger of
    /// x+width and y+height, plus 100, and each is set half its collider extent beyond the matching
    /// edge. Example: a 20 by 10 rect at (0,0) with collider size 1 gives wallSize 120, so the
    /// right wall sits at x = 60 + 10 = 70, and its inner face lies on the edge at 10.
    /// </summary>
    public static void SetWall(Rect rect)
    {
        float xExtent = rect.x + rect.width;
        float yExtent = rect.y + rect.height;

        float wallSize = xExtent > yExtent ? xExtent : yExtent;

        wallSize += 100;   //增强一些

        LevelManager lm = GetInstance();
        
        for (int i = 0; i < 4; i++)
        {
            lm.wall[i].localScale = new Vector3(wallSize, wallSize, lm.wall[i].localScale.z);
            float x = lm.wall[i].localScale.x * lm.wall[i].GetComponent<BoxCollider2D>().size.x * 0.5f;
            float y = lm.wall[i].localScale.y* lm.wall[i].GetComponent<BoxCollider2D>().size.y * 0.5f;
            if (i == 0)
            {
                y = 0;
                x += rect.position.x;                                     //矩形的中心点的X加上宽的一半 就是右边
                x += rect.width * 0.5f;
            }
            else if (i == 1)
            {
                x *= -1;
                y = 0;
                x += rect.position.x;
                x -= rect.width * 0.5f;
            }
            else if (i == 2)
            {
                x = 0;
                y += rect.position.y;                                   //矩形的中心点的Y加上高的一半 就是上面
                y += rect.height * 0.5f;
            }
            else if (i == 3)
            {
                x = 0;
                y *= -1;
                y += rect.position.y;
                y -= rect.height * 0.5f;
            }
            lm.wall[i].transform.position = new Vector3(x, y, lm.wall[i].transform.position.z);
        }
    }
    static void SetWall()
    {
        LevelManager lm = GetInstance();
        // center is set before position, so the position assignment wins and the rect's position
        // is the level's center, as SetWall(Rect) expects.
        SetWall(new Rect() { center = new Vector2(0.5f, 0.5f), position = lm.currentLevel.GetCenter(), size = lm.currentLevel.GetSize() });
    }

    /// <summary>
    /// 墙体碰撞检测
    /// </summary>
    /// <returns></returns>
    public PlaceUnit[] WallCollisionDetection()
    {
        List<PlaceUnit> puList = new List<PlaceUnit>();
        for (int i = 0; i < wall.Length; i++)
        {
            // A zero-distance box cast at each wall. The box is the wall's scale times 1.28 minus
            // a small margin. A unit touching two walls, or hit through several colliders, is
            // listed more than once.
            RaycastHit2D[] rArray = Physics2D.BoxCastAll(wall[i].transform.position, (Vector2)wall[i].localScale*1.28f-new Vector2(0.05f,0.05f), 0, Vector2.zero);
            for (int j = 0; j < rArray.Length; j++)
            {
                PlaceUnit pu = rArray[j].collider.GetComponentInParent<PlaceUnit>();
                if (pu)
                {
                    puList.Add(pu);
                }
            }
        }
        PlaceUnit[] puArray = puList.ToArray();
        puList.Clear();
        puList = null;
        return puArray;
    }
    /// <summary>
    /// 选择关卡
    /// </summary>
    /// <param name="index"></param>
    public static Level SelectLevel_Index(int index)
    {
        // Clamps the index into range. With 3 levels, 7 selects index 2 and -1 selects 0. With no
        // levels nothing is selected, and the current level, possibly null, is returned.
        if (index >= GetInstance().levelList.Count)
        {
            index = GetInstance().levelList.Count - 1;
        }
        else if(index<0)
        {
            index = 0;
        }
        if (GetInstance().levelList.Count>0)
        {
            SelectLevel(GetInstance().levelList[index]);
        }
        return GetInstance().currentLevel; 
    }

    [FunctionInfo(Name ="选择关卡",Text ="选择关卡·")]
    public static Level SelectLevel(Level level)
    {
        // A null argument reselects the current level. A level not in the list leaves the current
        // one unchanged but still hides every listed level.
        if (level == null)
        {
            level = CurrentLevel;
        }
        Debug.Log("选择关卡");
        for (int i = 0; i < GetInstance().levelList.Count; i++)
        {
            if (level == GetInstance().levelList[i])
            {
                // currentLevel is set first because SetGameBackground, SetGameMusic and SetWall
                // all read CurrentLevel.
                GetInstance().currentLevel = GetInstance().levelList[i];
                SetGameBackground();
                if (Scene.IsGameScene)            //如果是游戏界面
                {
                    SetGameMusic();
                }
                SetWall();
                GetInstance().levelList[i].SetActive(true);
                GetInstance().currentSelectLevel = GetInstance().levelList[i];
                // The select event is deferred with Invoke at zero delay, so its handlers run
                // after this call returns. currentSelectLevel carries the level to it.
                GetInstance().Invoke("SendSelectLevelEvent",0);
            }
            else
            {
                GetInstance().levelList[i].SetActive(false);
            }
        }

        return CurrentLevel;
    }

    void SendSelectLevelEvent()
    {
        if (currentSelectLevel!=null)
        {
            Debug.Log("选择关卡:" + currentSelectLevel.ld.name);
            if (EventManager.E_SelectLevel != null)
                EventManager.E_SelectLevel(currentSelectLevel);
        }
    }

    /// <summary>
    /// 获取初始关卡
    /// </summary>
    /// <returns></returns>
    public static Level GetInitLevel()
    {
        // Returns the first level whose data is flagged isInit, or null.
        for (int i = 0; i < GetInstance().levelList.Count; i++)
        {
            if (GetInstance().levelList[i].ld.isInit)
            {
                return GetInstance().levelList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 根据关卡数据获得关卡
    /// </summary>
    /// <param name="ld"></param>
    /// <returns></returns>
    public static Level GetLevel(LevelData ld)
    {
        for (int i = 0; i < GetInstance().levelList.Count; i++)
        {
            if (ld==GetInstance().levelList[i].ld)
            {
                return GetInstance().levelList[i];
            }
        }
        return null;
    }

    public static Level GetLevel(string id)
    {
        for (int i = 0; i <GetInstance().levelList.Count; i++)
        {
            // Equals is called on id, so id must not be null.
            if (id.Equals(GetInstance().levelList[i].ld.id))
            {
                return GetInstance().levelList[i];
            }
        }
        return null;
    }

    [FunctionInfo(Name = "选择关卡(名字)", Text = "选择关卡·")]
    public static Level SelectLevel_Name(string levelName)
    {
        for (int i = 0; i < GetInstance().levelList.Count; i++)
        {
            // Matches the GameObject name, which SetName keeps equal to ld.name. An unknown name
            // returns the current level without changing the selection.
            if (levelName.Equals(GetInstance().levelList[i].name))
            {
                return SelectLevel(GetInstance().levelList[i]);
            }
        }
        return CurrentLevel;
    }
    public static Level SelectLevel_LevelData(LevelData ld)
    {
        for (int i = 0; i < GetInstance().levelList.Count; i++)
        {
            if (GetInstance().levelList[i].ld==ld)
            {
                return SelectLevel(GetInstance().levelList[i]);
            }
        }
        return CurrentLevel;
    }

    /// <summary>
    /// 设置关卡名字
    /// </summary>
    /// <param name="level"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public string SetLevelName(Level level,string name)
    {
        // Makes the name unique among the level GameObject names by appending _2, _3 and so on,
        // and restarts the scan after each change. With Map and Map_2 taken, Map becomes Map_3. A
        // level already in the list is compared with itself, so renaming it to its current name
        // still adds a suffix.
        int nameInt = 2;
        string modifyname = name;
        for (int i = 0; i < levelList.Count; i++)
        {
            if (levelList[i].name.Equals(modifyname))
            {
                modifyname = name + "_" + nameInt;
                nameInt++;

                i = -1;
            }
        }
        Debug.Log(modifyname + "____");
        level.SetName(modifyname);
        return modifyname ;
    }

    /// <summary>
    /// New levels start hidden and are not selected here. The level's paths are built with it.
    /// </summary>
    public static Level CreateLevel(LevelData ld)
    {
        // Unlike the overload that takes a name, this one does not make the name unique and does
        // not call LevelDataArray.Set.
        Debug.Log("创建了关卡 - " + ld.name);
        GameObject go = new GameObject(ld.name);
        Level level = go.AddComponent<Level>();
        go.transform.SetParent(GetInstance().transform);
        level.ld = ld;
        if (ld.pda != null)
        {
            for (int i = 0; i < ld.pda.pdArray.Length; i++)
            {
                Path.Create(ld.pda.pdArray[i], level);
            }
        }
        GetInstance().levelList.Add(level);
        level.SetActive(false);
        return level;
    }

    /// <summary>
    /// 创建关卡
    /// </summary>
    /// <param name="levelName"></param>
    /// <param name="ld"></param>
    /// <returns></returns>
    public static Level CreateLevel(string levelName,LevelData ld = null)
    {
        // The name is made unique before the level joins the list, so it is never compared with
        // itself. The very first level is selected automatically when none is current, and any
        // other is hidden.
        Debug.LogError("使用了旧的创建关卡");
        GameObject go = new GameObject(levelName);
        Level level = go.AddComponent<Level>();
        go.transform.SetParent(GetInstance().transform);
        if (ld!=null)
        {
            level.ld = ld;
            if (ld.pda!=null)
            {
                for (int i = 0;  i< ld.pda.pdArray.Length; i++)
                {
                    Path.Create(ld.pda.pdArray[i], level);
                }
                
            }
        }
        else
        {
            level.ld.id = Tool.GetID();
        }
        
        GetInstance().SetLevelName(level, levelName);
        GetInstance().levelList.Add(level);
        if (CurrentLevel == null && GetInstance().levelList.Count == 1)
        {
            SelectLevel(GetInstance().levelList[0]);
        }
        else
        {
            level.SetActive(false);
        }
        LevelDataArray.Set();
        Debug.Log("LevelCount" + GetInstance().levelList.Count);
        return level;
    }

    public static Level[] GetAllLevel()
    {
        // ToArray returns a copy, so callers cannot change the manager's list through it.
        return GetInstance().levelList.ToArray();
    }
}
