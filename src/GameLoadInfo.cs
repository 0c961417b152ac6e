/*
 * Serializable load settings: load mode, game mode, and whether to clear game archive data; Init
 * resets these to None, None and true.
 */
using UnityEngine;
[System.Serializable]
public class GameLoadInfo 
{
    public GameLoadMode loadMode;
    [Info(Name = "游戏模式")]
    public GameMode gameMode;
    public bool clearGameArchiveData = true;
    public void Init()
    {
        loadMode = GameLoadMode.None;
        gameMode = GameMode.None;
        clearGameArchiveData = true;
    }
    /// <summary>
    /// 游戏加载模式
    /// </summary>
    public enum GameLoadMode
    {
        None,
        World,
        Custom,
        Test,
        Game,
    }
}
