/*
 * Runtime component for one level. It wraps a LevelData record and exposes getters and setters on
 * it to the FunctionInfo layer, and it turns the record's placed-unit entries into objects. In the
 * game scene, CreateUnit(PlaceUnitData) spawns live Units and tracks them in unitList. Elsewhere
 * the entries become PlaceUnits through PlaceUnitManager, and puList follows that manager's create
 * and delete events, which Awake subscribes to. CreateUnit() does its work once until Load resets
 * isCreateEnd. SetActive defers hiding, and the first unit creation, with Invoke at zero delay.
 */
using UnityEngine;
using System.Collections.Generic;
using BuffSystem;
using System.IO;


[System.Serializable]
[FunctionClassInfo(Name ="关卡")]
public class Level : MonoBehaviour {
    /// <summary>
    /// The setters below write straight into this record, and the size and center are derived from
    /// it.
    /// </summary>
    public LevelData ld;             //数据
    /// <summary>
    /// Stops CreateUnit() from running a second pass. Load clears it so the level can rebuild.
    /// </summary>
    bool isCreateEnd = false;        //是否创建结束
    public List<PlaceUnit> puList = new List<PlaceUnit>();      //地图单位
    public List<Path> pathList = new List<Path>();              //路径
    /// <summary>
    /// Live Units spawned from this level's data in the game scene. Lookups by ID check this list
    /// first, so each entry is spawned at most once while it is listed.
    /// </summary>
    List<Unit> unitList = new List<Unit>();
    /// <summary>
    /// Units made in the current CreateUnit() pass. Their skills are initialized only after every
    /// entry has been processed, and then the list is emptied.
    /// </summary>
    List<Unit> initSkillUnitList = new List<Unit>();
    Rect rect=new Rect();

    [FunctionInfo(Name = "选择关卡",Text ="选择·")]
    public void SelectLevel()
    {
        LevelManager.SelectLevel(this);
    }

    [FunctionInfo(Name ="当前关卡",Type ="R")]
    public static Level GetCurrentLevel()
    {
        return LevelManager.CurrentLevel;
    }

    [FunctionInfo(Name ="设置关卡名字",Text ="设置·的关卡名字为·")]
    public void SetLevelName(string name)
    {
        ld.name = name;
    }

    [FunctionInfo(Name ="关卡名字",Text ="·的名字")]
    public string GetLevelName()
    {
        return ld.name;
    }

    [FunctionInfo(Name ="设置关卡大小",Text ="设置·的左大小为·，右大小为·，上大小为·，下大小为·")]
    public void SetLevelSize(int leftSize,int rightSize,int upSize,int downSize)
    {
        // Sizes are stored in the same four fields that the offset setters add to, so these
        // setters replace what SetLevelOffset shifts.
        ld.leftOffset = leftSize;
        ld.rightOffset = rightSize;
        ld.upOffset = upSize;
        ld.downOffset = downSize;
    }
    [FunctionInfo(Name = "设置关卡大小(左)", Text = "设置·的左大小为·")]
    public void SetLevelLeftSize(int size)
    {
        ld.leftOffset = size;
    }
    [FunctionInfo(Name = "设置关卡大小(右)", Text = "设置·的右大小为·")]
    public void SetLevelRightSize(int size)
    {
        ld.rightOffset = size;
    }
    [FunctionInfo(Name = "设置关卡大小(上)", Text = "设置·的上大小为·")]
    public void SetLevelUpSize(int size)
    {
        ld.upOffset = size;
    }
    [FunctionInfo(Name = "设置关卡大小(下)", Text = "设置·的下大小为·")]
    public void SetLevelDownSize(int size)
    {
        ld.downOffset = size;
    }
    [FunctionInfo(Name = "关卡大小(左)", Text = "·的左大小",Type = "R")]
    public int GetLevelLeftSize()
    {
        return ld.leftOffset;
    }
    [FunctionInfo(Name = "关卡大小(右)", Text = "·的右大小", Type = "R")]
    public int GetLevelRightSize()
    {
        return ld.rightOffset;
    }
    [FunctionInfo(Name = "关卡大小(上)", Text = "·的上大小", Type = "R")]
    public int GetLevelUpSize()
    {
        return ld.upOffset;
    }
    [FunctionInfo(Name = "关卡大小(下)", Text = "·的下大小", Type = "R")]
    public int GetLevelDownSize()
    {
        return ld.downOffset;
    }
    [FunctionInfo(Name = "关卡大小", Text = "·的大小", Type = "R")]
    public Vector2 GetLevelSize()
    {
        return GetSize();
    }
    [FunctionInfo(Name = "关卡中心", Text = "·的中心", Type = "R")]
    public Vector2 GetLevelCenter()
    {
        return GetCenter();
    }

    [FunctionInfo(Name ="设置关卡偏移",Text ="设置·的左偏移·，右偏移·，上偏移·，下偏移·")]
    public void SetLevelOffset(int leftOffset,int rightOffset,int upOffset,int downOffset)
    {
        // Adds to the current values instead of replacing them. With leftOffset 3, passing 2 for
        // left leaves 5.
        ld.leftOffset += leftOffset;
        ld.rightOffset += rightOffset;
        ld.upOffset += upOffset;
        ld.downOffset += downOffset;
    }
    [FunctionInfo(Name = "设置关卡偏移(左)", Text = "设置·的左偏移·")]
    public void SetLevelLeftOffset(int offset)
    {
        ld.leftOffset += offset;
    }
    [FunctionInfo(Name = "设置关卡偏移(右)", Text = "设置·的右偏移·")]
    public void SetLevelRightOffset(int offset)
    {
        ld.rightOffset += offset;
    }
    [FunctionInfo(Name = "设置关卡偏移(上)", Text = "设置·的上偏移·")]
    public void SetLevelUpOffset(int offset)
    {
        ld.upOffset+= offset;
    }
    [FunctionInfo(Name = "设置关卡偏移(下)", Text = "设置·的下偏移·")]
    public void SetLevelDownOffset(int offset)
    {
        ld.downOffset += offset;
    }

    //是否创建结束
    public bool IsCreateEnd
    {
        get
        {
            return isCreateEnd;
        }
    }
    /// <summary>
    /// Searches this level's child hierarchy with the default overload, so inactive children are
    /// skipped and the result need not match unitList.
    /// </summary>
    public Unit[] GetAllUnit()
    {
        return GetComponentsInChildren<Unit>();
    }

	// Use this for initialization
	void Start () {

    }
    /// <summary>
    /// Does nothing until the first creation pass has finished. Player units are attached to this
    /// level first and only then are the others deleted, so the player units survive the reset.
    /// </summary>
    public void Load()
    {
        if (!isCreateEnd)
        {
            return;
        }
        Unit[] uArray = unitList.ToArray();
        for (int i = 0; i < uArray.Length; i++)
        {
            if (uArray[i].IsPlayerUnit)      //等于玩家控制器
            {
                uArray[i].SetLevel(this);
            }
        }
        for (int i = 0; i < uArray.Length; i++)
        {
            if (!uArray[i].IsPlayerUnit)    //不等于玩家控制器
            {
                uArray[i].Delete();
            }
        }
        // After clearing, unitList no longer holds the kept player units. isCreateEnd is reset so
        // the call below runs a full creation pass.
        unitList.Clear();
        isCreateEnd = false;
        CreateUnit();
    }

    //根据ID获取该关卡中的单位
    public Unit CreateUnit(string id)
    {
        // Returns an already spawned Unit with this ID. Otherwise it spawns one from the data
        // entry with that ID, and returns null when no entry matches or creation is skipped.
        for (int i = 0; i <unitList.Count; i++)
        {
            if (unitList[i].ID==id)
            {
                return unitList[i];
            }
        }
        for (int i = 0; i < ld.puda.pudArray.Length; i++)
        {
            if (ld.puda.pudArray[i].ID==id)
            {
                return CreateUnit(ld.puda.pudArray[i]);
            }
        }
        return null;
    }

    /// <summary>
    /// 根据PlaceUnitData的类型创建物体
    /// </summary>
    /// <param name="type">类型</param>
    /// <returns></returns>
    public PlaceUnit CreatePlaceUnit_Type(string type)
    {
        // Returns the first existing PlaceUnit whose data has this type. Only if none exists is
        // one built from the first data entry of that type.
        for (int i = 0; i < puList.Count; i++)
        {
            if (puList[i].pud.type==type)
            {
                return puList[i];
            }
        }
        // Returns null instead of throwing when the level has no placed-unit data.
        if (ld == null || ld.puda == null ||
           ld.puda.pudArray == null)
        {
            return null;
        }
        for (int i = 0; i < ld.puda.pudArray.Length; i++)
        {
            if (ld.puda.pudArray[i].type == type)
            {
                return  PlaceUnitManager.CreatePlaceUnit(ld.puda.pudArray[i], this);
            }
        }
        return null;
    }

    /// <summary>
    /// 根据ID创建单位
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public PlaceUnit CreatePlaceUnit(string id)
    {
        // Same lookup as CreatePlaceUnit_Type, but matched on the entry ID.
        for (int i = 0; i < puList.Count; i++)
        {
            if (puList[i].pud.ID==id)
            {
                return puList[i];
            }
        }
        for (int i = 0; i < ld.puda.pudArray.Length; i++)
        {
            if (ld.puda.pudArray[i].ID == id)
            {
                return PlaceUnitManager.CreatePlaceUnit(ld.puda.pudArray[i], this);
            }
        }
        return null;
    }

    /// <summary>
    /// Unit的创建必须通过这里
    /// </summary>
    /// <param name="pud"></param>
    /// <returns></returns>
    public  Unit CreateUnit(PlaceUnitData pud)
    {
        // In the game scene this spawns a live Unit. Elsewhere it builds a PlaceUnit through
        // PlaceUnitManager and returns null in every case.
        if (Scene.IsGameScene)
        {
            // An entry that was already spawned returns its existing Unit, so repeated calls with
            // the same data give one object.
            for (int i = 0; i <unitList.Count; i++)
            {
                if (unitList[i].ID==pud.ID)
                {
                    return unitList[i];
                }
            }

            // Entries whose type is the string Null spawn nothing, and the method returns null.
            if (!pud.type.Equals("Null"))
            {
                GameArchiveData.UnitArchiveData uad = GameData.GetInstance().Gad.GetUnitArchiveData(pud.ID, false);  //单位存档的数据
                // Spawns when the save has no record for this ID, or has one not marked deleted. A
                // unit marked deleted in the save stays absent, and null is returned.
                if (uad == null || (uad != null && !uad.isDelete))                                             //单位存档不存在 或者(单位存档存在 进且未丢失)
                {
                    UnitData ud = GameData.GetInstance().uda.GetUnitData(pud.type);            //类型数据
                    ud = (UnitData)Tool.CopyOjbect(ud);                                                        //复制
                    // The attributes from pud.oada are applied to the copy, not to the shared type
                    // data looked up above.
                    if (pud.oada != null)
                    {
                        pud.oada.SetObjectAttributes(ud);
                    }
                    Unit.CreateParameter p = new Unit.CreateParameter();
                    p.Level = this;
                    p.copyUnitData = false;      //上面已经复制过的 没必要重复复制
                    // When called from CreateUnit(), InitSkill runs on each new unit only after
                    // every entry is processed. A call through CreateUnit(string) gets no such
                    // step.
                    p.createSkill = false;
                    p.pud = pud;
                    Unit u = Unit.Create(ud, pud.pos.ToVecotr3(), p);                            //创建单位
                    u.UpdatePivot(false);
                    u.UD.AddTargetType("InitUnit");
                    unitList.Add(u);
                    return u;
                }
            }
        }
        else
        {
            // Outside the game scene, an entry whose ID already has a PlaceUnit is not built
            // again.
            for (int i = 0; i < puList.Count; i++)
            { 
                if (puList[i].pud.ID==pud.ID)
                {
                    return null;
                }
            }
            PlaceUnitManager.CreatePlaceUnit(pud, this);
        }
        return null;
    }

    public void CreateUnit()
    {
        if (isCreateEnd)
        {
            return;
        }
        Debug.Log("Create");
        // Missing data still marks creation as finished, so later calls and Load treat the level
        // as built.
        if (ld.puda==null||ld.puda.pudArray==null)
        {
            isCreateEnd = true;
            return;
        }
        PlaceUnitData[] puArray = ld.puda.pudArray;            //单位数据
        for (int i = 0; i < puArray.Length; i++)
        {
            Unit u = CreateUnit(puArray[i]);                   //创建单位
            if (Scene.IsGameScene && u != null)
            {
                if (!initSkillUnitList.Contains(u))
                {
                    initSkillUnitList.Add(u);
                }
            }
        }
        if (Scene.IsGameScene)
        {
            for (int i = 0; i < initSkillUnitList.Count; i++)
            {
                initSkillUnitList[i].InitSkill();
            }
            initSkillUnitList.Clear();
            // Runs after every new unit has its skills, and it walks all units in UnitManager, not
            // only this level's.
            SetPointing();
        }
        isCreateEnd = true;
    }
    /// <summary>
    /// For each unit that points at another Unit, the target is passed to the first skill that
    /// implements IPointing. Only when the unit has no such skill does it become a child of the
    /// target.
    /// </summary>
    void SetPointing()
    {
        List<Unit> allUnitList = UnitManager.GetInstance().UnitList;
      
        for (int i = 0; i < allUnitList.Count; i++)
        {
            if (allUnitList[i].pointer!=null)    //关于更改父物体的问题
            {

                if (allUnitList[i].Pointer is Unit)            //如果指向者是单位
                {
                    Unit u = (Unit)allUnitList[i].Pointer;
                    // Unity's bool conversion also skips targets whose object has been destroyed.
                    if (u)
                    {
                        
                        Skill[] sArray = allUnitList[i].GetAllSkill();
                        IPointing pointing = null;
                        for (int j = 0; j < sArray.Length; j++)
                        {
                            if (typeof(IPointing).IsAssignableFrom(sArray[j].GetType()))
                            {
                                pointing = (IPointing)sArray[j];
                                pointing.OnPointing(u);
                                break;
                            }
                        }
                        if (pointing==null)
                        {
                            allUnitList[i].SetParent(u);
                        }  
                    }
                   
                }
                else if (allUnitList[i].Pointer is Vector2)    //如果指向的是点
                {
                    Debug.Log(111111);
                }
                
            }
        }
    }

    //删除一个关卡
    //让其产生的所有物体销毁
    public void Delete()
    {
        // Going from the end keeps the indices valid if an entry leaves puList during the call.
        // The list is cleared afterwards in any case.
        for (int i = puList.Count - 1; i >= 0; i--)
        {
            PlaceUnitManager.OnDeletePlaceUnit(puList[i]);
        }
        puList.Clear();

        Destroy(gameObject);
    }
    public Vector2 GetSize()
    {


        // Turns the data's size in grid cells into world units. A 10 by 6 level with 2-unit cells
        // gives 20 by 12.
        return new Vector2(ld.GetSize().x*GridData.InitGridSize.x,
            ld.GetSize().y*GridData.InitGridSize.y);
    }
    public Vector2 GetCenter()
    {
        // Scales the cell-space center the same way, then shifts it by half a cell. A center of
        // (4,3) with 2-unit cells gives (7,5).
        return new Vector2(ld.GetCenter().x * GridData.InitGridSize.x,
            ld.GetCenter().y * GridData.InitGridSize.y)
            -GridData.InitGridSize*0.5f;
    }
    public Rect GetRect()
    {
        rect.size = GetSize();
        rect.position=GetCenter();
        // The last assignment moves the rect so its middle is at (0,0). The returned rect keeps
        // the level's size with that middle.
        rect.center= new Vector2(0, 0);
        return rect;
    }
    void Awake()
    {
        // Every Level gets every PlaceUnit event and keeps only those whose GetLevel is this one.
        // OnDestroy unsubscribes so destroyed levels are not called.
        PlaceUnitManager.E_OnCreatePlaceUnit += OnCreatePlaceUnit;
        PlaceUnitManager.E_OnDeletePlaceUnit += OnDeletePlaceUnit;
    }
    void OnDestroy()
    {
        PlaceUnitManager.E_OnCreatePlaceUnit -= OnCreatePlaceUnit;
        PlaceUnitManager.E_OnDeletePlaceUnit -= OnDeletePlaceUnit;
        unitList.Clear();
        unitList = null;
    }

    void OnCreatePlaceUnit(PlaceUnit pu)
    {
        if (pu.GetLevel()==this)
        {
            puList.Add(pu);
        }
    }
    void OnDeletePlaceUnit(PlaceUnit pu)
    {
        if (pu.GetLevel()==this)
        {
            puList.Remove(pu);
        }
    }

    /// <summary>
    /// Renames both the GameObject and the data, then raises the update event. LevelManager
    /// compares GameObject names, so the two names must stay equal.
    /// </summary>
    public void SetName(string name)
    {
        gameObject.name = name;
        ld.name = name;
        EventManager.OnUpdateData(ld);
    }

    public PlaceUnit GetPlaceUnit(UnitData ud)
    {
        for (int i = 0; i < puList.Count; i++)
        {
            if (puList[i].UD==ud)
            {
                return puList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Holds the latest requested state. CloseLevel reads it, so a pending hide is dropped if
    /// SetActive(true) arrives before the deferred call runs.
    /// </summary>
    bool activeSelf;
    public void SetActive(bool be)
    {
        // Hiding is deferred. Showing takes effect at once, and the first show queues unit
        // creation.
        if (!be)
        {
            activeSelf = false;
            Invoke("CloseLevel", 0);
        }
        else
        {
            activeSelf = true;
            gameObject.SetActive(be);
            if (!isCreateEnd)
                Invoke("CreateUnit", 0);
        }
        
    }

    void CloseLevel()
    {
        if (!activeSelf)
        {
            gameObject.SetActive(false);
        }
    }
}
