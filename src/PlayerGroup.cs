/*
 * A list-based group of players with static helpers. Create records the last created group.
 * GetAllPlayer refills one shared group from PlayerManager on every call.
 * SelectPlayerGroupRunAction exposes each member through the static SelectPlayer while it runs an
 * action array once per member.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 玩家组
/// </summary>
[FunctionClassInfo(Name = "玩家组")]
public class PlayerGroup
{
  /// <summary>
  /// 最后一次创建的玩家组
  /// </summary>
  private static PlayerGroup lastCreatedPlayerGroup;
  private static PlayerGroup apg;

  /// <summary>
  /// 选取的玩家
  /// </summary>
  [FunctionInfoAttribute(Name = "选取单位", Type = "R")]
  public static Player SelectPlayer;

  /// <summary>
  /// 玩家组清单
  /// </summary>
  public List<Player> list = new List<Player>();

  /// <summary>
  /// 创建玩家组
  /// </summary>
  [FunctionInfoAttribute(Name = "创建玩家组", Type = "A")]
  public static PlayerGroup Create()
  {
    lastCreatedPlayerGroup = new PlayerGroup();
    return lastCreatedPlayerGroup;
  }

  /// <summary>
  /// 获取所有玩家(注意，这个玩家组是常数组，使用一次之后会改变，暂存使用可行！)
  /// </summary>
  [FunctionInfoAttribute(Name = "所有玩家", Type = "R")]
  public static PlayerGroup GetAllPlayer()
  {
    if(apg == null)
    {
      apg = new PlayerGroup();
    }
    // The same instance is cleared and refilled on each call, so a group returned earlier changes
    // when GetAllPlayer is called again.
    apg.Clear();
    for (int i = 0; i < PlayerManager.GetInstance().list.Count; i++)
    {
      apg.list.Add(PlayerManager.GetInstance().list[i]);
    }
    return apg;
  }

  /// <summary>
  /// 添加玩家
  /// </summary>
  [FunctionInfoAttribute(Name = "添加玩家", Text = "为·中添加玩家·")]
  public void AddPlayer(Player player)
  {
    // Duplicate players are ignored, so each player appears at most once.
    if (!list.Contains(player))
    {
      list.Add(player);
    }
  }
  /// <summary>
  /// 删除玩家
  /// </summary>
  [FunctionInfoAttribute(Name = "删除玩家", Text = "从·中删除玩家·")]
  public void RemovePlayer(Player player)
  {
    if (list.Contains(player))
    {
      list.Remove(player);
    }
  }

  /// <summary>
  /// 清空玩家
  /// </summary>
  [FunctionInfoAttribute(Name = "清空玩家组", Text = "清空·")]
  public void Clear()
  {
    list.Clear();
  }

  /// <summary>
  /// 数量
  /// </summary>
  [FunctionInfoAttribute(Name = "玩家组中玩家数量", Text = "·中玩家数量", Type = "R")]
  public int GetPlayerCount()
  {
    return list.Count;
  }

  /// <summary>
  /// 高级函数 - 获取数组中任意下标的玩家
  /// </summary>
  [FunctionInfoAttribute(Name = "获取玩家(下标)", Text = "从·中获取下标为·的玩家", Type = "R")]
  public Player GetPlayer(int index)
  {
    if (list.Count <= 0)
    {
      return null;
    }
    // Out-of-range indices are clamped instead of rejected. For example, with 3 players, index 5
    // gives the player at 2 and index -1 the player at 0.
    if (index < 0)
    {
      index = 0;
    }
    else if (index >= list.Count)
    {
      index = list.Count - 1;
    }
    return list[index];
  }
  /// <summary>
  /// 高级函数 - 获取任意一个玩家
  /// </summary>
  [FunctionInfoAttribute(Name = "获取玩家(随机)", Text = "从·中随机获取一位玩家", Type = "R")]
  public Player GetRandomPlayer()
  {
    if (list.Count <= 0)
    {
      return null;
    }
    // The int overload of Random.Range excludes its upper bound, so the index is 0 to Count-1.
    return list[Random.Range(0, list.Count)];
  }

  [FunctionInfoAttribute(Name = "最后创建的玩家组", Type = "R")]
  public static PlayerGroup LastCreatePlayerGroup()
  {
    return lastCreatedPlayerGroup;
  }
  
  /// <summary>
  /// 选取玩家组中单位做动作
  /// </summary>
  [FunctionInfoAttribute(Name = "选取玩家组中玩家做动作", Text = "选取·中玩家做动作")]
  public void SelectPlayerGroupRunAction(ActionDataArray ada)
  {
    for (int i = 0; i < list.Count; i++)
    {
      // Set before each run so the actions can read the current member. Afterwards it stays on the
      // last member, and it is unchanged when the group is empty.
      SelectPlayer = list[i];
      ada.Run(null);
    }
  }
}
