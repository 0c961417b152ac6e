/*
 * Writes one object-attribute value into the target's public instance field with the same name.
 */
using System.Reflection;

/// <summary>
/// 对象属性编辑器
/// 把对象属性数据(ObjectAttributesData)的值写入目标对象的同名字段
/// </summary>
public static class ObjectAttributesEditor
{
  /// <summary>
  /// 设置对象属性
  /// 字段名为oad.vd.name;字符串字段直接写入值的文本(引用数据、图片时文本就是id),其他字段写入转换后的值
  /// </summary>
  /// <param name="target">目标对象,为空时不设置(所属字段的值可能为空)</param>
  public static void SetObjectAttributes(object target, ObjectAttributesData oad)
  {
    if (target == null)
    {
      return;
    }
    // When no public instance field has that name, nothing is written and no error is raised.
    FieldInfo fi = target.GetType().GetField(oad.vd.name);
    if (fi == null)
    {
      return;
    }
    if (fi.FieldType == typeof(string))
    {
      // String fields receive the value's raw text, while all other types receive the converted
      // value from oad.Get().
      fi.SetValue(target, oad.vd.Value);
    }
    else
    {
      fi.SetValue(target, oad.Get());
    }
  }
}
