// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
  /// <summary>
  /// 文本。首选尺寸是估算：每个字符宽 fontSize × 0.6，每行高 fontSize，富文本标签不计
  /// </summary>
  public class Text : Graphic
  {
    /// <summary>
    /// 每个字符的宽度与字号之比
    /// </summary>
    const float CharWidth = 0.6f;

    static Regex richTag = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

    [SerializeField]
    protected string m_Text = string.Empty;

    public Font font;
    public int fontSize = 14;
    public FontStyle fontStyle = FontStyle.Normal;
    public TextAnchor alignment = TextAnchor.UpperLeft;
    public HorizontalWrapMode horizontalOverflow = HorizontalWrapMode.Wrap;

    public virtual string text
    {
      get { return m_Text; }
      set { m_Text = value ?? string.Empty; }
    }

    /// <summary>
    /// 不换行时需要的宽度：最长一行的字符数 × fontSize × 0.6
    /// </summary>
    public float preferredWidth
    {
      get
      {
        int max = 0;
        foreach (string line in Lines())
        {
          max = Math.Max(max, line.Length);
        }
        return max * fontSize * CharWidth;
      }
    }

    /// <summary>
    /// 需要的高度：行数 × fontSize；换行模式下超出矩形宽度的行按宽度折成多行
    /// </summary>
    public float preferredHeight
    {
      get
      {
        float width = rectTransform.rect.width;
        int count = 0;
        foreach (string line in Lines())
        {
          float w = line.Length * fontSize * CharWidth;
          if (horizontalOverflow == HorizontalWrapMode.Wrap && width > 0 && w > width)
          {
            count += (int)Math.Ceiling(w / width);
          }
          else
          {
            count++;
          }
        }
        return count * fontSize;
      }
    }

    /// <summary>
    /// 去掉富文本标签后的各行
    /// </summary>
    string[] Lines()
    {
      return richTag.Replace(m_Text, string.Empty).Split('\n');
    }
  }
}
