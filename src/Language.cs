/*
 * Maps field names to display names taken from the Name of the field's Info attribute, building
 * the table once by reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// 语言
/// 编辑器文字:字段名等键对应的显示名字,取自字段上信息特性(Info)的Name
/// </summary>
public static class Language
{
  private static Dictionary<string, string> editorDic;

  /// <summary>
  /// 获得键在编辑器中显示的文字,没有对应文字时返回键本身
  /// </summary>
  public static string GetEditorValue(string key)
  {
    // The table is built on the first call by scanning every type in this assembly, so later calls
    // only do a lookup.
    if (editorDic == null)
    {
      editorDic = new Dictionary<string, string>();
      foreach (Type t in typeof(Language).Assembly.GetTypes())
      {
        foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.DeclaredOnly))
        {
          InfoAttribute ia = (InfoAttribute)Attribute.GetCustomAttribute(fi, typeof(InfoAttribute));
          // Keys are bare field names, so when several types share a field name, whichever is
          // scanned first supplies the text.
          if (ia != null && !string.IsNullOrEmpty(ia.Name) && !editorDic.ContainsKey(fi.Name))
          {
            editorDic.Add(fi.Name, ia.Name);
          }
        }
      }
    }
    string value;
    if (key != null && editorDic.TryGetValue(key, out value))
    {
      return value;
    }
    return key;
  }
}
