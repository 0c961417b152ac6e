/*
 * Lazily creates one shared FontManager, whose default font is built from the font name Arial.
 */
using UnityEngine;

/// <summary>
/// 字体管理
/// </summary>
public class FontManager
{
  private static FontManager instance;

  /// <summary>
  /// 默认字体(代码创建的文字使用)
  /// </summary>
  public Font defaultFont = new Font("Arial");

  public static FontManager GetInstance()
  {
    if (instance == null)
    {
      instance = new FontManager();
    }
    return instance;
  }
}
