/*
 * Static helpers used across the game. The array methods return new arrays rather than changing
 * the input. The deep copy walks fields by reflection and uses a reference-keyed map so that
 * shared objects and cycles are copied once. ID counters live on GameData, whose IDData is created
 * on first use. Angle conversions use two conventions, grid snapping uses GridData size and
 * offset, and camera size math relates orthographic size to world extent; the file ends with
 * string-splitting helpers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 工具类
/// </summary>
public static class Tool
{
  #region 数组

  /// <summary>
  /// 返回在末尾加上obj的新数组(array为空时新建)
  /// </summary>
  public static T[] ArrayAddObject<T>(this T[] array, T obj)
  {
    if (array == null)
    {
      // A null array yields a one-element array holding obj.
      return new T[] { obj };
    }
    // The input array is left untouched; the caller must keep the returned array.
    T[] newArray = new T[array.Length + 1];
    array.CopyTo(newArray, 0);
    newArray[array.Length] = obj;
    return newArray;
  }

  /// <summary>
  /// 返回删去第一个obj后的新数组,没有obj时返回原数组
  /// </summary>
  public static T[] ArrayDeleteObject<T>(this T[] array, T obj)
  {
    // Only the first match is removed: deleting b from [a,b,c] copies a, then c into index 1,
    // giving [a,c].
    int index = Array.IndexOf(array, obj);
    if (index < 0)
    {
      return array;
    }
    T[] newArray = new T[array.Length - 1];
    Array.Copy(array, 0, newArray, 0, index);
    Array.Copy(array, index + 1, newArray, index, array.Length - index - 1);
    return newArray;
  }

  #endregion

  #region 复制

  /// <summary>
  /// MemberwiseClone is protected on object, so it is fetched once by reflection to be callable on
  /// any instance.
  /// </summary>
  private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

  /// <summary>
  /// 深复制一个对象,保持它的实际类型
  /// 复制所有字段(包括私有字段);引擎对象、委托、字符串共用原来的引用
  /// </summary>
  public static object CopyOjbect(object obj)
  {
    // The map uses reference equality, so objects that override Equals still map to exactly one
    // copy each.
    return Copy(obj, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
  }

  private static object Copy(object obj, Dictionary<object, object> copied)
  {
    if (obj == null)
    {
      return null;
    }
    Type type = obj.GetType();
    // These values are shared as-is: primitives, enums and strings behave as values, and Unity
    // objects, delegates and reflection members are not duplicated.
    if (type.IsPrimitive || type.IsEnum || obj is string || obj is UnityEngine.Object || obj is Delegate || obj is MemberInfo)
    {
      return obj;
    }
    object copy;
    // A second reference to an already-copied object gets the same copy, which also ends recursion
    // on cycles.
    if (copied.TryGetValue(obj, out copy))
    {
      return copy;
    }
    if (obj is Array)
    {
      Array array = (Array)obj;
      // Clone keeps the element type and length, and the copy is registered before the elements
      // are recursed, so an array that contains itself resolves to the new array.
      Array newArray = (Array)array.Clone();
      copied.Add(obj, newArray);
      for (int i = 0; i < array.Length; i++)
      {
        newArray.SetValue(Copy(array.GetValue(i), copied), i);
      }
      return newArray;
    }
    // The shallow clone already carries primitive fields, and registering it before walking the
    // fields lets cycles back to obj return this copy.
    copy = memberwiseClone.Invoke(obj, null);
    copied.Add(obj, copy);
    // DeclaredOnly on each base type is needed because a derived type's GetFields does not return
    // private fields declared in its bases.
    for (Type t = type; t != null; t = t.BaseType)
    {
      foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
      {
        // Primitive and enum fields were already copied by the clone; every other field is
        // replaced with the result of Copy.
        if (!fi.FieldType.IsPrimitive && !fi.FieldType.IsEnum)
        {
          fi.SetValue(copy, Copy(fi.GetValue(obj), copied));
        }
      }
    }
    return copy;
  }

  #endregion

  #region ID

  /// <summary>
  /// 获得一个新的ID(游戏数据的ID计数)
  /// </summary>
  public static string GetID()
  {
    IDData idd = GetIDData();
    // The counter is incremented before use, so the returned ID is the new counter value.
    idd.currentID++;
    return idd.currentID.ToString();
  }

  /// <summary>
  /// 获得一个类型的新ID:类型前缀加该前缀的计数
  /// </summary>
  public static string GetID(Type type)
  {
    IDData idd = GetIDData();
    // The type must have a prefix in typeNameDic, and that prefix must be in idDic, or the
    // indexers throw; a prefix P whose count is 4 returns "P5".
    string prefix = IDData.typeNameDic[type];
    idd.idDic[prefix]++;
    return prefix + idd.idDic[prefix];
  }

  private static IDData GetIDData()
  {
    GameData gd = GameData.GetInstance();
    if (gd.idd == null)
    {
      gd.idd = new IDData();
    }
    return gd.idd;
  }

  #endregion

  #region 角度

  /// <summary>
  /// 角度转向量(0度向上,顺时针增加)
  /// </summary>
  public static Vector2 AngleToVector(float angle)
  {
    double r = angle * Math.PI / 180;
    // Sine for x and cosine for y: 0° gives (0,1) and 90° gives (1,0), so angles run clockwise
    // from up.
    return new Vector2((float)Math.Sin(r), (float)Math.Cos(r));
  }

  /// <summary>
  /// 角度转向量(0度向右,逆时针增加)
  /// </summary>
  public static Vector2 AngleToVector_New(float angle)
  {
    double r = angle * Math.PI / 180;
    // Standard mapping: 0° gives (1,0) and 90° gives (0,1).
    return new Vector2((float)Math.Cos(r), (float)Math.Sin(r));
  }

  /// <summary>
  /// 使朝上的物体从from朝向to的Z轴旋转角度
  /// </summary>
  public static float VectorToAngle(Vector2 from, Vector2 to)
  {
    Vector2 d = to - from;
    // Atan2 measures counterclockwise from +x; subtracting 90 makes straight up 0. A target
    // directly to the right gives 0 − 90 = −90.
    return (float)(Math.Atan2(d.y, d.x) * 180 / Math.PI) - 90;
  }

  #endregion

  #region 大小与网格

  /// <summary>
  /// 按精灵的宽高比,求放进initSize内的最大大小
  /// </summary>
  public static Vector2 GetSpriteSize(Sprite sp, Vector2 initSize)
  {
    if (!sp)
    {
      return initSize;
    }
    Vector2 size = sp.rect.size;
    // The smaller ratio is used so both sides fit: a 200×100 sprite into 50×50 gives min(0.25,
    // 0.5) = 0.25, so 50×25.
    float scale = Math.Min(initSize.x / size.x, initSize.y / size.y);
    return size * scale;
  }

  /// <summary>
  /// 网格坐标转世界坐标
  /// </summary>
  public static Vector2 GridPosToWorldPos(Vector2 pos)
  {
    // Grid index times cell size, plus the grid offset.
    return new Vector2(pos.x * GridData.GridSize.x + GridData.GridOffset.x, pos.y * GridData.GridSize.y + GridData.GridOffset.y);
  }

  public static Vector3 GridPosToWorldPos(Vector3 pos)
  {
    Vector2 v = GridPosToWorldPos((Vector2)pos);
    // z passes through unchanged.
    return new Vector3(v.x, v.y, pos.z);
  }

  /// <summary>
  /// 世界坐标对齐到最近的网格点
  /// </summary>
  public static Vector2 WorldPosToGridWorldPos(Vector2 pos)
  {
    Vector2 size = GridData.GridSize;
    Vector2 offset = GridData.GridOffset;
    // Inverts GridPosToWorldPos, rounds to the nearest index and converts back. With size 1 and
    // offset 0.5, x = 1.2 gives round(0.7) = 1, so 1.5.
    return new Vector2(Mathf.Round((pos.x - offset.x) / size.x) * size.x + offset.x,
      Mathf.Round((pos.y - offset.y) / size.y) * size.y + offset.y);
  }

  /// <summary>
  /// 使相机能完整看到worldSize大小的正交大小
  /// </summary>
  public static float WorldSizeToCameraOrthographicSize(Camera camera, Vector2 worldSize)
  {
    return WorldSizeToCameraOrthographicSize(camera.aspect, worldSize);
  }

  public static float WorldSizeToCameraOrthographicSize(float aspect, Vector2 worldSize)
  {
    // orthographicSize is half the visible height, and a width needs width/aspect of height; the
    // larger need wins. For 16×4 at aspect 2, max(4, 8) × 0.5 = 4.
    return Math.Max(worldSize.y, worldSize.x / aspect) * 0.5f;
  }

  /// <summary>
  /// 相机看到的世界大小
  /// </summary>
  public static Vector2 CameraOrthographicSizeToWorldSize(Camera camera)
  {
    // The inverse: visible height is twice the orthographic size, and width is that height times
    // the aspect.
    return new Vector2(camera.orthographicSize * 2 * camera.aspect, camera.orthographicSize * 2);
  }

  /// <summary>
  /// child在parent中的本地坐标
  /// </summary>
  public static Vector2 GetUILocalPos(RectTransform parent, RectTransform child)
  {
    Vector3 pos = child.localPosition;
    // Only each ancestor's scale and local position are applied, up to but not including parent;
    // if parent is not an ancestor, the walk runs to the hierarchy root.
    for (Transform t = child.parent; t != null && t != parent; t = t.parent)
    {
      pos = new Vector3(pos.x * t.localScale.x, pos.y * t.localScale.y, pos.z) + t.localPosition;
    }
    return pos;
  }

  #endregion

  #region 其他

  /// <summary>
  /// 获得枚举值(或类型中名为fieldName的字段)的信息特性,没有时为null
  /// </summary>
  public static InfoAttribute GetInfoAttribute(object enumValue, string fieldName)
  {
    // For an enum, fieldName is the value's member name; GetField without flags finds public
    // fields only.
    FieldInfo fi = enumValue.GetType().GetField(fieldName);
    if (fi == null)
    {
      return null;
    }
    return (InfoAttribute)Attribute.GetCustomAttribute(fi, typeof(InfoAttribute));
  }

  /// <summary>
  /// 按c分割字符串(保留末尾的空段),str为空时返回空数组
  /// </summary>
  public static string[] SplitString(string str, char c)
  {
    if (str == null)
    {
      return new string[0];
    }
    // Empty entries are kept: "1,,2" splits into three parts.
    return str.Split(c);
  }

  /// <summary>
  /// 按c分割字符串并转为整数,有一段不是整数时返回null
  /// </summary>
  public static int[] SplitStringToInt(string str, char c)
  {
    string[] strs = SplitString(str, c);
    int[] values = new int[strs.Length];
    for (int i = 0; i < strs.Length; i++)
    {
      // Trim allows spaces around numbers, but any empty part, such as from "" or a trailing
      // separator, fails parsing and makes the whole result null. A null str gives an empty int
      // array.
      if (!int.TryParse(strs[i].Trim(), out values[i]))
      {
        return null;
      }
    }
    return values;
  }

  /// <summary>
  /// 在系统中打开文件夹
  /// </summary>
  public static void OpenFolder(string path)
  {
    // Backslashes become slashes, and leading slashes are trimmed so nothing doubles the ones
    // after "file:".
    Application.OpenURL("file:///" + path.Replace('\\', '/').TrimStart('/'));
  }

  #endregion
}
