/*
 * Keeps an ordered set of units without duplicates. It offers add and remove, clamped, random,
 * first and last lookup, and loops that run an action list once per unit. During those loops the
 * static SelectUnit holds the unit being processed, so the actions can read it. Create also
 * records each new group in the static lastCreatedUnitGroup.
 */
using System.Collections.Generic;
using UnityEngine;

[FunctionClassInfo(Name = "单位组")]
public class UnitGroup
{
    [FunctionInfo(Name = "最后创建的单位组", Type = "R")]
    public static UnitGroup lastCreatedUnitGroup;
    [FunctionInfo(Name = "选取单位", Type = "R")]
    public static Unit SelectUnit;

    private List<Unit> list = new List<Unit>();

    [FunctionInfo(Name = "创建单位组", Text = "创建一个单位组")]
    public static UnitGroup Create()
    {
        lastCreatedUnitGroup = new UnitGroup();
        return lastCreatedUnitGroup;
    }

    [FunctionInfo(Name = "添加单位", Text = "为·添加·")]
    public void Add(Unit unit)
    {
        // Duplicates are ignored, so a unit appears at most once and Remove takes it out
        // completely.
        if (!list.Contains(unit))
        {
            list.Add(unit);
        }
    }
    /// <summary>
    /// A null array is ignored, and each element goes through Add, so duplicates are skipped.
    /// </summary>
    public void Add_Array(Unit[] units)
    {
        if(units == null)
        {
            return;
        }
        for(int i = 0; i < units.Length; i++)
        {
            Add(units[i]);
        }
    }

    [FunctionInfo(Name = "删除单位", Text = "从·中删除·")]
    public void Remove(Unit unit)
    {
        if (list.Contains(unit))
        {
            list.Remove(unit);
        }
    }
    public void Remove_Array(Unit[] units)
    {
        if (units == null)
        {
            return;
        }
        for (int i = 0; i < units.Length; i++)
        {
            Remove(units[i]);
        }
    }

    [FunctionInfo(Name = "清空单位组", Text = "清空·")]
    public void Clear()
    {
        list.Clear();
    }

    [FunctionInfo(Name = "单位组中单位数量", Text = "·中单位数量")]
    public int GetUnitCount()
    {
        return list.Count;
    }

    [FunctionInfo(Name = "获取单位(指定下标)", Text = "从·中获取下标为·的单位")]
    public Unit GetUnit(int index)
    {
        if(list.Count <= 0)
        {
            return null;
        }
        // Out-of-range indexes are clamped: with 3 units, -1 returns the first unit and 7 returns
        // the last.
        if(index < 0)
        {
            index = 0;
        }
        else if(index > list.Count - 1)
        {
            index = list.Count - 1;
        }
        return list[index];
    }
    [FunctionInfo(Name = "获取单位(随机)", Text = "从·中随机获取一个单位")]
    public Unit GetRandomUnit()
    {
        if (list.Count <= 0)
        {
            return null;
        }
        // Random.Range with int arguments excludes the upper bound, so the index falls in
        // 0..Count-1.
        return list[Random.Range(0, list.Count)];
    }
    [FunctionInfo(Name = "获取单位(第一个)", Text = "从·中获取第一个单位")]
    public Unit GetUnit_First()
    {
        if (list.Count <= 0)
        {
            return null;
        }
        return list[0];
    }
    [FunctionInfo(Name = "获取单位(最后一个)", Text = "从·中获取最后一个单位")]
    public Unit GetUnit_Last()
    {
        if (list.Count <= 0)
        {
            return null;
        }
        return list[list.Count-1];
    }

    [FunctionInfo(Name = "选取单位组内所有单位做动作", Text = "选取·内所有单位做动作")]
    public void RunGroupAction(ActionDataArray ada)
    {
        for(int i = 0; i < list.Count; i++)
        {
            // SelectUnit is set before each Run and is not cleared afterward, so it keeps the last
            // unit processed.
            UnitGroup.SelectUnit = list[i];
            ada.Run(null);
        }
    }
    [FunctionInfo(Name = "选取单位组内所有单位做动作(逆向)", Text = "选取·内所有单位做动作(逆向)")]
    public void RunGroupAction_R(ActionDataArray ada)
    {
        // Walking from the end means that if an action removes the selected unit from this group,
        // the units still to be visited do not shift.
        for (int i = list.Count-1; i >= 0; i--)
        {
            UnitGroup.SelectUnit = list[i];
            ada.Run(null);
        }
    }
}
