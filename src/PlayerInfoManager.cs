/*
 * Lazily created singleton holding the PlayerInfo list, persisted as JSON under one PlayerPrefs
 * key through XJson. The first GetInstance call loads the list, or creates and saves player 0 when
 * nothing is stored. Add keeps names distinct, and Get_ID creates a missing player on demand
 * without saving it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;


/// <summary>
/// 玩家的信息
/// <para>实例创建方式： Add(index)/Add(PlayerInfo)/Get(int index);</para>
/// <para>index是从零开始排列的，PlayerInfo是由Add创建</para>
/// </summary>
public class PlayerInfoManager
{
    /// <summary>
    /// 存储名称
    /// </summary>
    public const string SAVE_NAME = "[PlayerInfo]";

    public static PlayerInfoManager instance;
    private List<PlayerInfo> list = new List<PlayerInfo>();

    public static PlayerInfoManager GetInstance()
    {
        if (instance == null)
        {
            instance = new PlayerInfoManager();
            instance.LoadPlayerInfo();
        }
        return instance;
    }

    private void LoadPlayerInfo()
    {
        if (!PlayerPrefs.HasKey(SAVE_NAME))
        {
            Add(0);
            SavePlayerInfo();
        }
        else
        {
            // On any exception the error is logged, players added before the failure stay in the
            // list, and nothing is written back to PlayerPrefs.
            try
            {
                PlayerInfo[] savedPlayers = JsonToPlayerInfoArray(PlayerPrefs.GetString(SAVE_NAME));
                for (int i = 0; i < savedPlayers.Length; i++)
                {
                    Add(savedPlayers[i]);
                }
            }
            catch(System.Exception)
            {
                Debug.LogError("玩家信息读取失败！");
            }
        }
    }

    /// <summary>
    /// 玩家信息保存
    /// </summary>
    public void SavePlayerInfo()
    {
        PlayerPrefs.SetString(SAVE_NAME, PlayerInfoArrayToJson());
    }

    /// <summary>
    /// 将所有玩家信息转换为JSON
    /// </summary>
    /// <returns></returns>
    private string PlayerInfoArrayToJson()
    {
        return XJson.ToJson(list.ToArray());
    }

    /// <summary>
    /// json转换为玩家信息
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    private PlayerInfo[] JsonToPlayerInfoArray(string json)
    {
        return XJson.ToObject<PlayerInfo[]>(json);
    }
    
    /// <summary>
    /// 添加玩家
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public PlayerInfo Add(int index)
    {
        // ID and key layout index both take the given index, and the display name counts from one:
        // index 0 gives "玩家1" bound to layout 0.
        PlayerInfo player = new PlayerInfo();
        player.playerID = index;
        player.keyIndex = index;
        player.name = "玩家" + (index + 1);
        Add(player);
        return player;
    }

    /// <summary>
    /// 添加玩家
    /// </summary>
    /// <param name="pi"></param>
    public void Add(PlayerInfo pi)
    {
        // Appends '_' and rescans from the start on each clash, changing the caller's object: with
        // "玩家1" and "玩家1_" taken, "玩家1" becomes "玩家1__".
        for (int i = 0; i < list.Count; i++)
        {
            if(pi.name == list[i].name)
            {
                pi.name = pi.name + "_";
                i = -1;
            }
        }
        list.Add(pi);
    }

    /// <summary>
    /// 获取玩家
    /// <para>向一个不存在的索引添加时玩家时，会自动创建一个</para>
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public PlayerInfo Get(int index)
    {
        return Get_ID(index);
    }

    public PlayerInfo Get_ID(int id)
    {
        // Negative IDs map to 0; an unknown ID adds a new player with that ID, which stays unsaved
        // until SavePlayerInfo runs.
        if (id < 0) id = 0;

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].playerID == id)
                return list[i];
        }
        return Add(id);
    }
}
