/*
 * Links a skill id to its own attribute groups. The SkillData is resolved lazily from GameData and
 * fetched again when id changes.
 */
using Newtonsoft.Json;
using UnityEngine;

public  class SkillAssociationData
{
    public string id;
    public ObjectAttributesDataArray oada;

    private SkillData sd;

    [JsonIgnore]
    public ObjectAttributesDataArray Oada
    {
        get
        {
            if (oada == null)
            {
                oada = new ObjectAttributesDataArray();
            }
            return oada;
        }
    }
    [JsonIgnore]
    public SkillData SD
    {
        get
        {
            // The cache is refreshed whenever the cached skill's id differs from id, so editing id
            // retargets SD on the next read.
            if (sd == null || sd.id != id)
            {
                sd = GameData.GetInstance().sda.GetSkillData(this.id);
            }
            return sd;
        }

    }

    public static SkillAssociationData Create(SkillData sd)
    {
        // Both factories return null for missing input, and an empty id string also counts as
        // missing.
        if (sd == null)
        {
            return null;
        }
        return new SkillAssociationData() { id = sd.id, sd = sd };
    }
    public static SkillAssociationData Create(string id)
    {
        if (id == null || id == string.Empty)
        {
            return null;
        }
        return new SkillAssociationData() { id = id};
    }
}
