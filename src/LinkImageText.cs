using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 超链接文本：文本中的 &lt;a href=名称&gt;标签&lt;/a&gt; 可以点击，点击时以名称触发 onHrefClick
/// </summary>
public class LinkImageText : Text, IPointerClickHandler
{
  [Serializable]
  public class HrefClickEvent : UnityEvent<string> { }

  /// <summary>
  /// 一个超链接
  /// </summary>
  public class HrefInfo
  {
    public string name;
    public string label;
  }

  private static readonly Regex hrefRegex = new Regex(@"<a href=([^>\n\s]+)>(.*?)</a>", RegexOptions.Singleline);

  public HrefClickEvent onHrefClick = new HrefClickEvent();

  private List<HrefInfo> hrefInfos = new List<HrefInfo>();
  /// <summary>
  /// 文本中的超链接，按出现顺序
  /// </summary>
  public List<HrefInfo> HrefInfos
  {
    get { return hrefInfos; }
  }

  /// <summary>
  /// Without glyph positions a click cannot tell which label it hit, so a click raises the link
  /// at this index (the first by default).
  /// </summary>
  public int selectedHref;

  public override string text
  {
    get { return base.text; }
    set
    {
      base.text = value;
      hrefInfos.Clear();
      if (value == null) return;
      foreach (Match m in hrefRegex.Matches(value))
      {
        HrefInfo hi = new HrefInfo();
        hi.name = m.Groups[1].Value;
        hi.label = m.Groups[2].Value;
        hrefInfos.Add(hi);
      }
    }
  }

  public void OnPointerClick(PointerEventData eventData)
  {
    if (hrefInfos.Count <= 0) return;
    onHrefClick.Invoke(hrefInfos[Mathf.Clamp(selectedHref, 0, hrefInfos.Count - 1)].name);
  }
}
