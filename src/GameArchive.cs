/*
 * Persists a game's archive data through InternalData under a key made of a fixed prefix, the load
 * mode's name and the extended game ID. Save, Clear and the GameData-based Load do nothing (Load
 * returns null) when the data is null or reports itself empty.
 */
using UnityEngine;

public class GameArchive
{
    public const string KEY = "[GameArchive]";
    /// <summary>
    /// Including the load mode keeps separate archives for each mode of the same game.
    /// </summary>
    public static string GetKey(GameLoadInfo.GameLoadMode glm, ExtendedGameInfoData egid) {
        return KEY + "[" + glm.ToString() + "]" + egid.id;
    }
    public static string GetKey(GameData gd) {
        return GetKey(gd.Gli.loadMode, gd.egid);
    }
    
    public static void Save() {
        GameArchive.Save(GameData.GetInstance());
    }
    /// <summary>
    /// 保存在存档中
    /// </summary>
    /// <param name="gd"></param>
    public static void Save(GameData gd)
    {
        if (gd == null || gd.IsNullData()) {
            return;
        }
        Debug.Log("保存存档 - " + gd.gid.name+"-"+GetKey(gd));
        InternalData.Save(GetKey(gd), gd.Gad);
    }


    public static void Clear(GameData gd) {
        if (gd == null || gd.IsNullData()) {
            return;
        }
        Debug.Log("清除存档 - " + gd.gid.name + "-" + GetKey(gd));
        InternalData.Clear(GetKey(gd));
    }

    public static GameArchiveData Load(GameData gd) {
        if (gd == null || gd.IsNullData()) {
            return null;
        }
        Debug.Log("载入存档 - " + gd.gid.name + "-" + GetKey(gd));
        return InternalData.Load<GameArchiveData>(GetKey(gd));
    }

    /// <summary>
    /// Only egid is checked here; glm is used as given.
    /// </summary>
    public static GameArchiveData Load(GameLoadInfo.GameLoadMode glm, ExtendedGameInfoData egid)
    {
        if (egid == null)
        {
            return null;
        }
        return InternalData.Load<GameArchiveData>(GetKey(glm, egid));
    }


    /// <summary>
    /// The caller supplies everything after the prefix, in the "[mode]id" form GetKey builds.
    /// </summary>
    public static bool ArchiveIsExists(string key) {
        return InternalData.IsExists(KEY + key);
    }
}
