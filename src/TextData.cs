/*
 * Expands text templates that begin with '@'. The '@' is stripped, each <key> from textDic is
 * replaced with its text, and then each key-name tag from keyDic is replaced with the key bound to
 * that control. The binding comes from player's key set, or from KeyManager's first key set when
 * player is null. Null text, or text without '@', is returned unchanged.
 */
using System.Collections.Generic;

/// <summary>
/// 文本数据
/// 以 '@' 开头的文本是模板: 其中的 &lt;键&gt; 换为对应的文本,&lt;O&gt; 等按键名换为 player 的按键设置中该控制键的按键;
/// 其它标签(如 &lt;color=red&gt;)保持不变。
/// </summary>
public static class TextData
{
  /// <summary>
  /// 按键名所在的文本所属的玩家(没有时使用第一个按键设置)
  /// </summary>
  public static Player player;

  static Dictionary<string, string> textDic = new Dictionary<string, string>()
  {
    { "InteractionHelp", "按下 [<O>] 键交互" },
    { "InteractionItem", "按下 [<O>] 键拾取" },
    { "InteractionTransmit", "按下 [<O>] 键传送" },
    { "InteractionLoadGame", "按下 [<O>] 键进入关卡" },
    { "InteractionInfoBox", "按下 [<O>] 键查看" },
    { "LevelLock", "<color=red>关卡未解锁</color>" },
    { "Death", "死亡了！" },
  };

  /// <summary>
  /// 按键名(默认按键)对应的控制键
  /// </summary>
  static Dictionary<string, ControlKey> keyDic = new Dictionary<string, ControlKey>()
  {
    { "O", ControlKey.Interaction },
  };

  public static string GetText(string text)
  {
    if (text == null || !text.StartsWith("@"))
      return text;

    text = text.Substring(1);
    // Texts are substituted before key names, so "@<InteractionHelp>" first becomes the help text
    // and its inserted <O> is then replaced by the interaction key's name.
    foreach (KeyValuePair<string, string> kv in textDic)
      text = text.Replace("<" + kv.Key + ">", kv.Value);

    foreach (KeyValuePair<string, ControlKey> kv in keyDic)
    {
      // The Contains check means GetKey, and so KeyManager, is only consulted when a key tag is
      // actually present.
      if (text.Contains("<" + kv.Key + ">"))
        text = text.Replace("<" + kv.Key + ">", GetKey().GetKeyCodeName((int)kv.Value));
    }
    return text;
  }

  /// <summary>
  /// 编辑器教程(助手)的文本
  /// </summary>
  public static string GetEditorTutorialText(string text)
  {
    return GetText(text);
  }

  static Key GetKey()
  {
    if (player != null)
      return player.GetPlayerInput().K;
    // With no player, the first key set in KeyManager's list is used, so that list must not be
    // empty here.
    return KeyManager.GetInstance().list[0];
  }
}
