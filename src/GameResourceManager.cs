/*
 * Keeps the game's named resources in a list owned by one lazily created component, and routes
 * value changes through SetResource so that limits and events apply. Resources enter through
 * AddResourceData, which also restores an archived value by name. The name-based methods marked
 * with FunctionInfo find the first entry with that name and forward to the per-object setters and
 * getters. Static trigger fields carry the affected resource's name and data while a static event
 * runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib;

//游戏资源管理器
[FunctionClassInfo(Name = "游戏资源")]
public class GameResourceManager : MonoBehaviour
{
    /// <summary>
    /// Single shared instance; every static member reaches rdList through GetInstance.
    /// </summary>
    static GameResourceManager instance;
    //当添加游戏资源数据时
    public delegate void D_AddGameResourceData(GameResourceData grd);
    //当删除游戏资源数据时
    public delegate void D_DeleteGameResource(GameResourceData grd);
    //当修改游戏资源时
    public delegate void D_ReviseGameResource(GameResourceData grd);
    public event D_AddGameResourceData E_AddGameResourceData;
    public event D_ReviseGameResource E_ReviseGameResource;

    //触发资源的名字
    [FunctionInfo(Name = "触发资源的名字")]
    public static string triggerResourceName;

    /// <summary>
    /// Set just before E_OnReviseGameResource or E_OnGameResourceReachMax runs, so handlers can
    /// read which resource fired, and reset to null once they return.
    /// </summary>
    public static GameResourceData triggerResourceData;

    [FunctionInfo(Name = "当游戏资源变化")]
    public static event Data.D_Void E_OnReviseGameResource;
    
    /// <summary>
    /// The instance event receives the resource directly; the static event takes no arguments, so
    /// the resource reaches its handlers through the trigger fields instead.
    /// </summary>
    public static void SendReviseGameResourceEvnet(GameResourceData grd)
    {
        if (GetInstance().E_ReviseGameResource != null)
        {
            GetInstance().E_ReviseGameResource(grd);
            if (E_OnReviseGameResource != null)
            {
                triggerResourceName = grd.name;
                triggerResourceData = grd;
                E_OnReviseGameResource();
                triggerResourceData = null;
                triggerResourceName = null;
            }
        }
    }

    [FunctionInfo(Name = "当游戏资源到达最大值")]
    public static event Data.D_Void E_OnGameResourceReachMax;

    public static void SendGameResourceReachMaxEvnet(GameResourceData grd)
    {
        if (E_OnGameResourceReachMax != null)
        {
            triggerResourceName = grd.name;
            triggerResourceData = grd;
            E_OnGameResourceReachMax();
            triggerResourceData = null;
            triggerResourceName = null;
        }
    }

    List<GameResourceData> rdList = new List<GameResourceData>();
    public event D_DeleteGameResource E_DeleteGameResource;

    public static GameResourceManager GetInstance()
    {
        // Unity's bool conversion also treats a destroyed component as false, so a destroyed
        // manager is replaced by a fresh one with an empty list.
        if (!instance)
        {
            instance = new GameObject("ResourceManager").AddComponent<GameResourceManager>();
        }
        return instance;
    }
    public static void AddResourceData(GameResourceData grd)
    {
        // A resource already in the list is ignored, so adding it again neither fires the add
        // event nor reloads its archived value.
        if (!GetInstance().rdList.Contains(grd))
        {
            GetInstance().rdList.Add(grd);
            if (GetInstance().E_AddGameResourceData != null)
            {
                GetInstance().E_AddGameResourceData(grd);
            }

            // The archived copy is found by name, and its value is applied through SetResource, so
            // the restore passes through the same limits and events as any other change.
            GameArchiveData gad = Game.GameArchiveData;
            GameResourceData archivedGrd = null;
            if (gad != null)
            {
                archivedGrd = gad.GetGameResourcesArchiveData(grd.name, false);
            }
            if (archivedGrd != null)
            {
                SetResource(grd, archivedGrd.value);
            }
        }
    }

    public static void DeleteResourceData(GameResourceData grd)
    {
        if (GetInstance().rdList.Contains(grd))
        {
            GetInstance().rdList.Remove(grd);
            if (GetInstance().E_DeleteGameResource != null)
            {
                GetInstance().E_DeleteGameResource(grd);
            }
        }
    }
    public static GameResourceData[] GetAllResourceData()
    {
        return GetInstance().rdList.ToArray();
    }
    public static GameResourceData GetResourceData(string name)
    {
        for (int i = 0; i < GetInstance().rdList.Count; i++)
        {
            if (GetInstance().rdList[i].name == name)
            {
                return GetInstance().rdList[i];
            }
        }
        return null;
    }
    public static void SetResourceBase(GameResourceData grd,float baseValue)
    {
        if (grd == null)
        {
            return;
        }
        // Equal values return early, so no change event fires when nothing changed.
        if (grd.baseValue == baseValue)
        {
            return;
        }
        grd.baseValue = baseValue;
        SendReviseGameResourceEvnet(grd);
    }
    public static float GetResourceBase(GameResourceData grd)
    {
        if (grd == null)
        {
            return 0;
        }
        return grd.baseValue;
    }
    public static void SetResourceMax(GameResourceData grd, float maxValue)
    {
        if (grd == null)
        {
            return;
        }
        if (grd.maxValue == maxValue)
        {
            return;
        }
        grd.maxValue = maxValue;
        SendReviseGameResourceEvnet(grd);
    }
    public static float GetResourceMax(GameResourceData grd)
    {
        if (grd == null)
        {
            return 0;
        }
        return grd.maxValue;
    }
    public static void SetResourceIcon(GameResourceData grd, Sprite icon)
    {
        if (grd == null)
        {
            return;
        }
        // Unlike the other setters, the icon has no equality check, so setting the same sprite
        // still fires the change event.
        grd.icon = icon;
        SendReviseGameResourceEvnet(grd);
    }
    public static Sprite GetResourceIcon(GameResourceData grd)
    {
        if (grd == null)
        {
            return null;
        }
        return grd.icon;
    }
    public static void SetResource(GameResourceData grd, float value)
    {
        if (grd == null)
        {
            return;
        }
        if (grd.value == value)
        {
            return;
        }
        if (grd.maxValue > 0 && grd.value >= grd.maxValue && !grd.canOverstepMaxValue)
        {
            return;
        }
        // With maxValue 100, canOverstepMaxValue false and value 90, SetResource(grd, 120) stores
        // 120, clamps it to 100, then fires the reach-max event and the change event. A maxValue
        // of 0 or less disables the clamp.
        grd.value = value;
        if (grd.maxValue > 0&&grd.value > grd.maxValue && !grd.canOverstepMaxValue)
        {
            grd.value = grd.maxValue;
        }

        // Reach-max fires before the general change event, and only on exact equality with
        // maxValue.
        if(grd.value== grd.maxValue)
        {
            SendGameResourceReachMaxEvnet(grd);
        }
        SendReviseGameResourceEvnet(grd);
    }
    public static void AddResource_GAD( GameArchiveData gad, string name = "Gold", float value = 1)
    {
        // When the active game data is the world itself, the change goes through the live list so
        // that events fire. Otherwise only the archived array is edited: the first entry with that
        // name gains the value, with no clamp and no events, and an unknown name is ignored.
        if (GameData.GetInstance()==GameWorld.gameWorldData)
        {
            AddResource(name, value);
            return;
        }
        if (gad == null || gad.grds == null)
        {
            return;
        }
        for (int i = 0; i < gad.grds.Length; i++)
        {
            if (gad.grds[i].name == name)
            {
                gad.grds[i].value += value;
                break;
            }
        }
    }
    [FunctionInfo(Name = "添加资源", Text = "为·资源添加·数量")]
    public static void AddResource(string name = "Gold", float value = 1)
    {
        for (int i = 0; i < GetInstance().rdList.Count; i++)
        {
                if (GetInstance().rdList[i].name == name)
            {
                GameResourceData grd = GetInstance().rdList[i];
                SetResource(grd, grd.value + value);
                // Score uses the requested amount: a score of 10 and a value of 3 add 30 to the
                // triggering player. Nothing is awarded when no player triggered the call.
                if (grd.score != 0&&Player.triggerPlayer!=null)
                {
                    Player.triggerPlayer.AddScore(grd.score * value);
                }
                // Only the first resource with a matching name is changed.
                break;
            }
        }
    }
    [FunctionInfo(Name = "设置资源", Text = "设置·资源的数量为·")]
    public static void TSetResource(string name = "Gold", float value = 1)
    {
        for (int i = 0; i < GetInstance().rdList.Count; i++)
        {
            if (GetInstance().rdList[i].name == name)
            {
                SetResource(GetInstance().rdList[i], value);
                break;
            }
        }
    }
    [FunctionInfo(Name = "资源数量", Text = "·的数量", Type = "R")]
    public static float TGetResource(string name = "Gold")
    {
        for (int i = 0; i < GetInstance().rdList.Count; i++)
        {
            if (GetInstance().rdList[i].name == name)
            {
                return GetInstance().rdList[i].value;
            }
        }
        // An unknown name reads as 0, the same as a resource holding 0.
        return 0;
    }

    [FunctionInfo(Name = "设置资源图标", Text = "设置·的图标为·")]
    public static void TSetResourceIcon(string name = "Gold", Sprite sp=null)
    {
        for (int i = 0; i < GetInstance().rdList.Count; i++)
        {
            if (GetInstance().rdList[i].name == name)
            {
                SetResourceIcon(GetInstance().rdList[i], sp);
                break;
            }
        }
    }
    [FunctionInfo(Name = "资源图标", Text = "获取·的图标", Type = "R")]
    public static Sprite TGetResourceIcon(string name = "Gold")
    {
        for (int i = 0; i < GetInstance().rdList.Count; i++)
        {
            if (GetInstance().rdList[i].name == name)
            {
                return GetResourceIcon(GetInstance().rdList[i]);
            }
        }
        return null;
    }
    [FunctionInfo(Name = "设置资源基础值", Text = "设置·资源的基础数量为·")]
    public static void TSetResourceBase(string name = "Gold", float baseValue = 1)
    {
        for (int i = 0; i < GetInstance().rdList.Count; i++)
        {
            if (GetInstance().rdList[i].name == name)
            {
                SetResourceBase(GetInstance().rdList[i], baseValue);
                break;
            }
        }
    }
    [FunctionInfo(Name = "资源基础值", Text = "·资源的基础数量·")]
    public static float TGetResourceBase(string name = "Gold")
    {
        for (int i = 0; i < GetInstance().rdList.Count; i++)
        {
            if (GetInstance().rdList[i].name == name)
            {
                return GetResourceBase(GetInstance().rdList[i]);
            }
        }
        return 0;
    }
    [FunctionInfo(Name = "设置资源最大值", Text = "设置·资源的最大数量为·")]
    public static void TSetResourceMax(string name = "Gold", float maxValue = 1)
    {
        for (int i = 0; i < GetInstance().rdList.Count; i++)
        {
            if (GetInstance().rdList[i].name == name)
            {
                SetResourceMax(GetInstance().rdList[i], maxValue);
                break;
            }
        }
    }
    [FunctionInfo(Name = "资源最大值", Text = "·资源的最大数量")]
    public static float TGetResourceMax(string name = "Gold")
    {
        for (int i = 0; i < GetInstance().rdList.Count; i++)
        {
            if (GetInstance().rdList[i].name == name)
            {
                return GetResourceMax(GetInstance().rdList[i]);
            }
        }
        return 0;
    }
    [FunctionInfo(Name = "添加资源数据",Text = "新建一种资源，名字为·，图标为·")]
    public static void TAddResourceData(string name,Sprite sp)
    {
        // The new resource is built with only a name and an icon, so its other fields keep their
        // defaults.
        AddResourceData(new GameResourceData() { icon=sp,name=name});
    }
    [FunctionInfo(Name = "删除资源数据", Text = "删除名字为·的资源数据")]
    public static void TDeleteResourceData(string name)
    {
        DeleteResourceData(GetResourceData(name));
    }
    [FunctionInfo(Name = "清空资源数据", Text = "删除所有资源数据")]
    public static void ClearResourceData()
    {
        // The update step i--, i++ leaves i at 0, so each pass deletes the current first entry
        // until the list is empty, firing the delete event for each one.
        for (int i = 0; i < GetInstance().rdList.Count; i--,i++)
        {
            DeleteResourceData(GetInstance().rdList[i]);
        }
    }
}
