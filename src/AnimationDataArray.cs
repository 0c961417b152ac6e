/*
 * Registers the built-in animation sets with the generic data store it extends and gives typed
 * access to them. The constructor fixes the stored type and starts from an empty array.
 * LoadInternalData builds every set in code and hands each one to the base store. Lookups by id go
 * back through that same store. Built-in ids are copied from names, so the id passed to
 * GetAnimationData for a built-in set is its name, such as "Gold".
 */
using UnityEngine;
using Newtonsoft.Json;

public class AnimationDataArray: DataArray
{
    public AnimationDataArray()
    {
        // The stored element type is set first, then the store starts as an empty array rather
        // than null.
        base.SetType<AnimationData>();
        da = new AnimationData[] { };
    }
    /// <summary>
    /// Excluded from JSON because it holds no state of its own: each get reads the base store.
    /// </summary>
    [JsonIgnore]
    public AnimationData[] adArray
    {
        get
        {
            return base.GetAllDataArray<AnimationData>();
        }
    }
    public override void LoadInternalData()
    {
        // adList collects finished sets. aidList gathers the states of sets that have more than
        // one state, and is cleared after each such set so its states don't carry into the next.
        System.Collections.Generic.List<AnimationData> adList = new System.Collections.Generic.List<AnimationData>();
        System.Collections.Generic.List<AnimationInfoData> aidList = new System.Collections.Generic.List<AnimationInfoData>();

        // ad and aid are reused as cursors, but each points at a new object before it is filled,
        // so earlier entries in adList are not changed.
        AnimationData ad = new AnimationData();

        ad.name = "Gold";
        AnimationInfoData aid = new AnimationInfoData();
        aid.name = "Idle";
        aid.iconPath = new string[] { "Gold&Idle&1", "Gold&Idle&2", "Gold&Idle&3", "Gold&Idle&4", "Gold&Idle&5", "Gold&Idle&6" };
        aid.playTime = 0.6f;
        aid.loop = true;
        // Each single-state set wraps its one Idle state directly in a one-element array, without
        // going through aidList.
        ad.aidArray = new AnimationInfoData[] { aid };
        adList.Add(ad);

        ad = new AnimationData();

        ad.name = "Diamond";
        aid = new AnimationInfoData();
        aid.name = "Idle";
        aid.iconPath = new string[] { "Diamond&Idle&1", "Diamond&Idle&2", "Diamond&Idle&3", "Diamond&Idle&4" };
        aid.playTime = 0.6f;
        aid.loop = true;
        ad.aidArray = new AnimationInfoData[] { aid };
        adList.Add(ad);

        ad = new AnimationData();

        ad.name = "Star";
        aid = new AnimationInfoData();
        aid.name = "Idle";
        aid.iconPath = new string[] { "Star_Idle1", "Star_Idle3", "Star_Idle4", "Star_Idle2", "Star_Idle4" };
        aid.playTime = 0.6f;
        aid.loop = true;
        ad.aidArray = new AnimationInfoData[] { aid };
        adList.Add(ad);

        ad = new AnimationData();
        ad.name = "JumpRegion";
        aid = new AnimationInfoData();
        aid.name = "Idle";
        aid.iconPath = new string[] { "JumpRegion1", "JumpRegion2", "JumpRegion3" };
        aid.playTime = 0.6f;
        aid.loop = true;
        ad.aidArray = new AnimationInfoData[] { aid };
        adList.Add(ad);

        ad = new AnimationData();
        ad.name = "Silt";
        aid = new AnimationInfoData();
        aid.name = "Idle";
        aid.iconPath = new string[] { "Brick_Silt_Idle1", "Brick_Silt_Idle2", "Brick_Silt_Idle3", "Brick_Silt_Idle4", "Brick_Silt_Idle5", "Brick_Silt_Idle6" };
        aid.playTime = 1;
        aid.loop = true;
        ad.aidArray = new AnimationInfoData[] { aid };
        adList.Add(ad);

        ad = new AnimationData();
        ad.name = "Brick_Danger";
        aid = new AnimationInfoData();
        aid.name = "Idle";
        aid.iconPath = new string[] { "Brick_Danger_Idle1", "Brick_Danger_Idle2", "Brick_Danger_Idle3", "Brick_Danger_Idle4", "Brick_Danger_Idle5", "Brick_Danger_Idle6", "Brick_Danger_Idle7" };
        aid.playTime = 1;
        // This is the only built-in state with loop set to false; every other one either sets it
        // true or keeps the field's default of true.
        aid.loop = false;
        ad.aidArray = new AnimationInfoData[] { aid };
        adList.Add(ad);

        ad = new AnimationData();
        // The Player set has five states. Priority rises from Idle (0, the field default) to
        // MoveRight (1) to JumpUp, JumpFall and Climb (2). Tags group MoveRight under Move and
        // both jump states under Jump, while Climb keeps a null tag.
        ad.name = "Player";
        aid = new AnimationInfoData();
        aid.name = "Idle";
        aid.iconPath = new string[] { "SanRen_Idle1", "SanRen_Idle2", "SanRen_Idle3", "SanRen_Idle4" };
        aid.playTime = 0.6f;
        aid.loop = true;
        aidList.Add(aid);

        aid = new AnimationInfoData();
        aid.name = "MoveRight";
        aid.iconPath = new string[] { "SanRen_Run1", "SanRen_Run2", "SanRen_Run3", "SanRen_Run4" };
        aid.priority = 1;
        aid.playTime = 0.3f;
        aid.tag = "Move";
        aidList.Add(aid);

        aid = new AnimationInfoData();
        aid.name = "JumpUp";
        aid.iconPath = new string[] { "SanRen_Jump1", "SanRen_Jump2" };
        aid.priority = 2;
        aid.playTime = 0.1f;
        aid.tag = "Jump";
        aidList.Add(aid);

        aid = new AnimationInfoData();
        aid.name = "JumpFall";
        aid.iconPath = new string[] { "SanRen_Fall1", "SanRen_Fall2" };
        aid.playTime = 0.1f;
        aid.priority = 2;
        aid.tag = "Jump";
        aidList.Add(aid);

        aid = new AnimationInfoData();
        aid.name = "Climb";
        aid.iconPath = new string[] { "SanRen_Climb1", "SanRen_Climb2" };
        aid.playTime = 0.1f;
        aid.priority = 2;
        aidList.Add(aid);

        // ToArray copies the list, so the Clear below leaves this set's states in place and
        // readies aidList for Player2.
        ad.aidArray = aidList.ToArray();
        adList.Add(ad);
        aidList.Clear();

        ad = new AnimationData();
        // Player2 repeats Player's state names, priorities, tags and timings; only the frame names
        // differ.
        ad.name = "Player2";
        aid = new AnimationInfoData();
        aid.name = "Idle";
        aid.iconPath = new string[] { "SanRen_MZ_Idle1", "SanRen_MZ_Idle2", "SanRen_MZ_Idle3", "SanRen_MZ_Idle4" };
        aid.playTime = 0.6f;
        aid.loop = true;
        aidList.Add(aid);

        aid = new AnimationInfoData();
        aid.name = "MoveRight";
        aid.iconPath = new string[] { "SanRen_MZ_Run1", "SanRen_MZ_Run2", "SanRen_MZ_Run3", "SanRen_MZ_Run4" };
        aid.priority = 1;
        aid.playTime = 0.3f;
        aid.tag = "Move";
        aidList.Add(aid);

        aid = new AnimationInfoData();
        aid.name = "JumpUp";
        aid.iconPath = new string[] { "SanRen_MZ_Jump1", "SanRen_MZ_Jump2" };
        aid.priority = 2;
        aid.playTime = 0.1f;
        aid.tag = "Jump";
        aidList.Add(aid);

        aid = new AnimationInfoData();
        aid.name = "JumpFall";
        aid.iconPath = new string[] { "SanRen_MZ_Fall1", "SanRen_MZ_Fall2" };
        aid.playTime = 0.1f;
        aid.priority = 2;
        aid.tag = "Jump";
        aidList.Add(aid);

        aid = new AnimationInfoData();
        aid.name = "Climb";
        aid.iconPath = new string[] { "SanRen_MZ_Climb1", "SanRen_MZ_Climb2" };
        aid.playTime = 0.1f;
        aid.priority = 2;
        aidList.Add(aid);

        ad.aidArray = aidList.ToArray();
        adList.Add(ad);
        aidList.Clear();

        // Ids are assigned only here, each copied from its name just before registration, so two
        // sets with one name would get the same id.
        for (int i = 0; i < adList.Count; i++)
        {
            adList[i].id = adList[i].name;
            AddInternalData(adList[i], true, false);
        }
    }
    public AnimationData GetAnimationData(string id)
    {
        return base.GetData<AnimationData>(id);
    }
}
