/*
 * A Player component that ties a PlayerInfo to a PlayerInput and a UnitControl. Create builds the
 * GameObject, makes a fresh UnitControl and subscribes it to the events of
 * PlayerInput.Create(info.keyIndex), and Update pumps that input every frame. Players are found by
 * their position in PlayerManager's list, where index 0 is the main player, and a destroyed Player
 * removes itself from that list. Score and spawn data live on the player, while AddScore and the
 * spawn setters also copy their values into shared game state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using Newtonsoft.Json;

[FunctionClassInfo(Name = "玩家")]
public class Player : MonoBehaviour
{
  //玩家信息
  PlayerInfo info;
  //单位输入
  PlayerInput input;
  //单位控制
  public UnitControl uc;
  [FunctionInfoAttribute(Name = "触发玩家", Type = "R")]
  public static Player triggerPlayer;

  //情报
  private float score = 0;

  //重生点
  private Level spawnLevel;
  private Vector2 spawnPoint;
  private SK_SaveSpawnPoint saveSpawnPointSkill;

  //颜色
  Color color = Color.red;

  #region 信息
  [Info(Name = "添加分数", Text = "为·添加·分数")]
  public void AddScore(float score)
  {
    this.score += score;

    // Only AddScore copies the new total into GameResourceManager, keyed by the player's name.
    // SetScore changes only the local value.
    GameResourceManager.TSetResource(GetPlayerName(), this.score);
  }

  [Info(Name = "设置分数", Text = "设置·的分数为·")]
  public void SetScore(float score)
  {
    this.score = score;
  }

  [Info(Name = "分数", Text = "·的分数")]
  public float GetScore()
  {
    return score;
  }
  #endregion

  [FunctionInfoAttribute(Name = "是主玩家", Text = "·是主玩家", Type = "R")]
  public bool IsMainPlayer()
  {
    if (GetMainPlayer() == this)
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// 获取主玩家
  /// </summary>
  [FunctionInfoAttribute(Name = "主玩家", Type = "R", Explain = "代表第一位玩家。单人游戏的话用这个就行了！")]
  public static Player GetMainPlayer()
  {
    return GetPlayer(0);
  }

  /// <summary>
  /// 通过下标获取
  /// </summary>
  [FunctionInfoAttribute(Name = "通过下标获取", Text = "玩家·", Type = "R")]
  public static Player GetPlayer(int index)
  {
    // Returns null for an empty list, a negative index or an index past the end.
    if (PlayerManager.GetInstance().list.Count <= 0 || PlayerManager.GetInstance().list.Count <= index || index < 0)
    {
      return null;
    }
    return PlayerManager.GetInstance().list[index];
  }

  #region 角色名 颜色
  /// <summary>
  /// 获取角色名
  /// </summary>
  [FunctionInfoAttribute(Name = "玩家名字", Text = "·的名字", Type = "R")]
  public string GetPlayerName()
  {
    return info.name;
  }

  /// <summary>
  /// 设置角色名
  /// </summary>
  [FunctionInfoAttribute(Name = "设置玩家名字", Text = "设置玩家·的名字为·")]
  public string SetPlayerName(string name)
  {
    return info.name = name;
  }

  /// <summary>
  /// 获取角色颜色
  /// </summary>
  [FunctionInfoAttribute(Name = "设置玩家颜色", Text = "设置·的颜色为·")]
  public Color SetPlayerColor()
  {
    // Takes no argument and returns the current color without changing it.
    return color;
  }

  /// <summary>
  /// 获取角色颜色
  /// </summary>
  [FunctionInfoAttribute(Name = "玩家颜色", Type = "R")]
  public Color GetPlayerColor()
  {
    return color;
  }
  #endregion

  #region 重生
  /// <summary>
  /// 设置重生关卡
  /// </summary>
  [FunctionInfoAttribute(Name = "设置重生关卡", Text = "设置·的重生关卡为·")]
  public void SetSpawnLevel(Level level)
  {
    spawnLevel = level;

    GameData gd = GameData.GetInstance();
    // The same level is written as both the spawn level and the initial level in GameData's Gad.
    gd.Gad.SpawnPointLevel = level;
    gd.Gad.InitLevel = level;
  }

  /// <summary>
  /// 获取重生关卡
  /// </summary>
  [FunctionInfoAttribute(Name = "重生关卡", Text = "·的重生关卡")]
  public Level GetSpawnLevel()
  {
    // Falls back to the current level until a spawn level has been set.
    if (spawnLevel == null)
    {
      return LevelManager.CurrentLevel;
    }
    return spawnLevel;
  }
  /// <summary>
  /// 设置重生点
  /// </summary>
  [FunctionInfoAttribute(Name = "设置重生点", Text = "设置·的重生点为·")]
  public void SetSpawnPoint(Vector2 v)
  {
    spawnPoint = v;

    GameData gd = GameData.GetInstance();
    gd.Gad.SpawnPoint = v;
    gd.Gad.InitPoint = v;
  }

  /// <summary>
  /// 获取重生点
  /// </summary>
  [FunctionInfoAttribute(Name = "重生点", Text = "·的重生点")]
  public Vector2 GetSpawnPoint()
  {
    // Vector2.zero until SetSpawnPoint is called.
    return spawnPoint;
  }
  /// <summary>
  /// 设置角色重生技能
  /// </summary>
  public void SetSpawnPointSkill(SK_SaveSpawnPoint sk)
  {
    saveSpawnPointSkill = sk;
  }

  /// <summary>
  /// 获取角色重生技能
  /// </summary>
  public SK_SaveSpawnPoint GetSpawnPointSkill()
  {
    return saveSpawnPointSkill;
  }
  #endregion

  public static Player Create(PlayerInfo info)
  {
    Player player = new GameObject("Player").AddComponent<Player>();
    // uc must exist before SetPlayerInput, because that method subscribes uc's handlers to the
    // input events.
    player.uc = new UnitControl();

    player.SetPlayerInfo(info);
    player.SetPlayerInput(PlayerInput.Create(info.keyIndex));

    return player;
  }
  
  [FunctionInfoAttribute(Name = "玩家下标", Text = "·的下标", Type = "R")]
  public int GetPlayerIndex()
  {
    for (int i = 0; i < PlayerManager.GetInstance().list.Count; i++)
    {
      if(PlayerManager.GetInstance().list[i] == this)
      {
        return i;
      }
    }
    // -1 when this player is not in the manager's list.
    return -1;
  }

  public PlayerInfo GetPlayerInfo()
  {
    return info;
  }
  public void SetPlayerInfo(PlayerInfo pi)
  {
    info = pi;
  }

  public void SetPlayerInput(PlayerInput pi)
  {
    if (pi == null)
    {
      return;
    }
    if (input != null)
    {
      input.E_Input -= uc.OnInput;
    }
    input = pi;
    input.E_Input += uc.OnInput;
    input.E_InputAxis += uc.OnInputAxis;
  }
  public PlayerInput GetPlayerInput()
  {
    return input;
  }

  void Update()
  {
    input.Update();
  }

  private void OnDestroy()
  {
    // Removing this player shifts every later index, so GetPlayer(i) and GetPlayerIndex change for
    // the remaining players.
    PlayerManager.GetInstance().list.Remove(this);
  }
}
