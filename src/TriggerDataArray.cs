/*
 * Keeps a typed array of TriggerData on top of DataArray and adds naming, event registration and
 * initialization over it. Triggers created through RegisterTrigger are not in that array; they
 * wait in a private list until the next Init. Init runs them after the stored triggers and then
 * empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerDataArray : DataArray {
    private List<TriggerData> registerTriggerList = new List<TriggerData>();

    public TriggerDataArray() {
        SetType<TriggerData>();
        da = new TriggerData[0];
    }

    [Newtonsoft.Json.JsonIgnore]
    public TriggerData[] tdArray {
        get {
            return GetAllDataArray<TriggerData>();
        }
    }

    public void SetTriggerDataName(TriggerData td, string name) {
        Debug.Log("SetName");
        // Each clash appends an underscore and resets i to -1, so the scan restarts. With "a" and
        // "a_" taken, "a" becomes "a__".
        for (int i = 0; i < tdArray.Length; i++) {
            Debug.Log(tdArray[i].name + "__" + name);
            if (name == tdArray[i].name) {
                name += "_";
                i = -1;
            }
        }
        td.name = name;
    }

    public void RegisterEvent() {
        if (tdArray == null) return;
        for (int i = 0; i < tdArray.Length; i++) {
            // isRegister is cleared on every trigger, closed ones included, but only open ones
            // register again.
            tdArray[i].isRegister = false;
            if (!tdArray[i].isClose) {
                tdArray[i].RegisterEvent();
            }
        }
    }

    public void Init() {
        if (tdArray != null)
            for (int i = 0; i < tdArray.Length; i++) {
                tdArray[i].Init();
            }
        if (registerTriggerList.Count > 0)
            for (int i = 0; i < registerTriggerList.Count; i++) {
                registerTriggerList[i].Init();
            }
        registerTriggerList.Clear();
    }
    /// <summary>
    /// The returned trigger is not initialized until Init runs.
    /// </summary>
    public TriggerData RegisterTrigger() {
        TriggerData td = new TriggerData();
        registerTriggerList.Add(td);
        return td;
    }
}
