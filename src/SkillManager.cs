/*
 * Creates skill components from ids. Both CreateSkill overloads look up SkillData by id and
 * resolve the component type from its type field, or from the id itself when there is no data,
 * with System.Type.GetType. They add that component to the given object or to a new "Skill" object
 * and then apply object attribute data. GetInstance finds or creates a singleton object named
 * SkillManager.
 */
using UnityEngine;

public class SkillManager : MonoBehaviour {
    private static SkillManager instance;
    /// <summary>
    /// Reuses a scene object named SkillManager if it has the component; otherwise it adds a new
    /// one.
    /// </summary>
    public static SkillManager GetInstance() {
        if (!instance) {
            if (GameObject.Find("SkillManager")) {
                instance = GameObject.Find("SkillManager").GetComponent<SkillManager>();
            }
            if (!instance) {
                instance = new GameObject("SkillManager").AddComponent<SkillManager>();
            }
        }
        return instance;
    }
    /// <summary>
    /// 创建一个技能与物体数据数组
    /// </summary>
    /// <returns></returns>
    public static Skill CreateSkillAndObjectAttributesDataArray(string id, GameObject obj = null) {
        // The shared skill for id held by SkillObjectManager, created there on first request, is
        // used to fetch the attribute data. A separate new skill for obj is then built with those
        // attributes.
        return CreateSkill(obj, id, GameData.GetInstance().aada.GetObjectAttributeDataArray(SkillObjectManager.GetSkill(id),false));
    }


    public static Skill CreateSkill(GameObject obj, SkillAssociationData sad) {
        if (obj == null) {
            obj = new GameObject("Skill");
        }
        Skill skill = null;
        string type;
        // The type name comes from the skill data; with no data the id is used as the type name.
        SkillData sd = GameData.GetInstance().sda.GetSkillData(sad.id);
        if (sd != null) {
            type = sd.type;
        } else {
            type = sad.id;
        }
        // Type.GetType with a bare name searches only the calling assembly and mscorlib. The found
        // type must derive from Skill or the cast throws.
        System.Type t = System.Type.GetType(type);
        if (t != null) {
            skill = (Skill)obj.AddComponent(t);
            skill.SetSkillData(sd);
            //关联物体属性
            if (sad.oada != null) {
                sad.oada.SetObjectAttributes(skill);
            } else {
                ObjectAttributesDataArray oad = GameData.GetInstance().aada.GetObjectAttributeDataArray(sd,false);
                if (oad != null) {
                    oad.SetObjectAttributes(skill);
                }
            }
        } else {
            // The unresolved type is logged and null is returned; the object made above is kept.
            Debug.LogError("一个空的技能:" + type);
        }
        return skill;
    }

    public static Skill CreateSkill(GameObject obj, string id, ObjectAttributesDataArray oadArray = null) {
        if (obj == null) {
            obj = new GameObject("Skill");
        }
        Skill skill = null;
        string type;
        type = id;
        // Example: an id with no skill data, such as "SK_HotTrap", is resolved directly as that
        // class name, and sd stays null.
        SkillData sd = GameData.GetInstance().sda.GetSkillData(id);
        if (sd != null) {
            type = sd.type;
        }
        System.Type t = System.Type.GetType(type);
        if (t != null) {
            skill = (Skill)obj.AddComponent(t);
            skill.SetSkillData(sd);
        } else {
            // An unknown type produces a plain Skill on an object of its own instead of null, so
            // callers always get an object.
            skill = Skill.Create(sd);
        }
        if (oadArray != null) {
            oadArray.SetObjectAttributes(skill);
        }
        return skill;
    }
}
