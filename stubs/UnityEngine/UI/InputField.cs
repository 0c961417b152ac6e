// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine.UI
{
  /// <summary>
  /// 输入框：text 改变时调用 onValueChanged；输入结束（宿主打字后）调用 onEndEdit。
  /// 替身里文本改变后光标落在末尾，如同刚打完字
  /// </summary>
  public class InputField : Selectable
  {
    /// <summary>
    /// 输入方式。保留 Unity 的全部名字和编号，脚本参数以编号存取
    /// </summary>
    public enum ContentType
    {
      Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4,
      Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9
    }

    public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }

    public class OnChangeEvent : UnityEvent<string> { }
    public class SubmitEvent : UnityEvent<string> { }

    [SerializeField]
    string m_Text = string.Empty;

    int caret;

    /// <summary>
    /// This is a plain field, so setting it changes nothing else, whereas in Unity setting
    /// contentType also adjusts lineType, character validation and keyboard type to match.
    /// </summary>
    public ContentType contentType = ContentType.Standard;
    public LineType lineType = LineType.SingleLine;

    public OnChangeEvent onValueChanged = new OnChangeEvent();
    public SubmitEvent onEndEdit = new SubmitEvent();

    public string text
    {
      get { return m_Text; }
      set
      {
        string v = value ?? string.Empty;
        if (m_Text == v) return;
        m_Text = v;
        caret = v.Length;
        onValueChanged.Invoke(v);
      }
    }

    /// <summary>
    /// 宿主打字：全选后键入 typed，只留输入方式允许的字符（整数：数字和开头的负号；小数：再加一个小数点），
    /// 一个也不允许时原文本不变；然后结束输入
    /// </summary>
    public void Type(string typed)
    {
      var kept = new StringBuilder();
      bool dec = contentType == ContentType.DecimalNumber, number = dec || contentType == ContentType.IntegerNumber;
      foreach (char ch in typed)
      {
        if (!number || ch >= '0' && ch <= '9' || ch == '-' && kept.Length == 0 || ch == '.' && dec && kept.ToString().IndexOf('.') < 0)
          kept.Append(ch);
      }
      if (kept.Length > 0 || typed.Length == 0) text = kept.ToString();
      onEndEdit.Invoke(m_Text);
    }

    /// <summary>
    /// 光标位置，限制在 0..text.Length
    /// </summary>
    public int caretPosition
    {
      get { return caret; }
      set { caret = Math.Max(0, Math.Min(value, m_Text.Length)); }
    }
  }
}
