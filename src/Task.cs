/*
 * A scripted task that polls its condition on a timer and runs its reward actions once, either
 * when the condition is met or when completion is forced. SetCondition starts the polling.
 * OnUpdate checks the condition and, if it is not met, schedules itself again after
 * conditionUpdateTime seconds, until OnFulfil sets isFulfil. Static fields record the most
 * recently created and fulfilled tasks.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib;

public class Task
{
    [FunctionInfo(Name = "最后创建的任务")]
    public static Task lastCreatedTask;
    [FunctionInfo(Name = "创建", Text = "创建一个任务")]
    public static Task Create()
    {
        Task task = new Task();
        lastCreatedTask = task;
        return task;
    }
    ConditionDataArray cda = null;
    ActionDataArray ada = null;
    string describe;
    string rewardDescribe;
    [FunctionInfo(Name = "最后完成的任务")]
    public static Task lastFulfilledTask;
    bool isFulfil;

    /// <summary>
    /// Read each time a check is scheduled, so a new interval takes effect from the next
    /// rescheduling.
    /// </summary>
    float conditionUpdateTime = 1;
    [FunctionInfo(Name = "设置完成条件", Text = "设置·的完成条件为·")]
    public void SetCondition(ConditionDataArray cda)
    {
        this.cda = cda;
        OnUpdate();
    }
    [FunctionInfo(Name = "设置完成奖励", Text = "设置·的完成奖励为·")]
    public void SetAction(ActionDataArray ada)
    {
        this.ada = ada;
    }
    [FunctionInfo(Name = "设置介绍", Text = "设置·的介绍为·")]
    public void SetDescribe(string describe)
    {
        this.describe = describe;
    }
    [FunctionInfo(Name = "设置奖励介绍", Text = "设置·的奖励介绍为·")]
    public void SetRewardDescribe(string rewardDescribe)
    {
        this.rewardDescribe = rewardDescribe;
    }
    [FunctionInfo(Name = "设置条件更新时间", Text = "设置·的条件更新时间为·秒")]
    public void SetConditionUpdateTime(float time = 1)
    {
        conditionUpdateTime = time;
    }
    [FunctionInfo(Name = "当任务完成")]
    public static event Data.D_Void E_OnFulfil;
    [FunctionInfo(Name = "任务完成？", Text = "·是完成的")]
    public bool IsFulfil()
    {
        return isFulfil;
    }
    [FunctionInfo(Name = "更新任务", Text = "使·更新")]
    public void OnUpdate()
    {
        if (isFulfil)
        {
            return;
        }
        if (cda != null && cda.CheckingCondition())
        {
            OnFulfil();
            return;
        }
        // With no condition set, polling continues without ever completing, and the task ends only
        // through OnFulfil.
        Timer.Create(OnUpdate, conditionUpdateTime);
    }
    [FunctionInfo(Name = "完成任务", Text = "使·直接完成")]
    public void OnFulfil()
    {
        if (isFulfil)
        {
            return;
        }
        // The flag is set before the reward and event run, so a nested call from them returns at
        // once.
        isFulfil = true;
        lastFulfilledTask = this;
        if (ada != null)
        {
            ada.Run(null);
        }
        if(E_OnFulfil != null)
        {
            E_OnFulfil();
        }
    }

}
