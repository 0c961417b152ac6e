/*
 * Wraps Newtonsoft serialization with one shared settings object: type names are written only
 * where the runtime type differs from the declared one, reference loops are skipped instead of
 * throwing, output is indented, and Unity value types go through a custom converter. That
 * converter writes each public instance field of such a struct as a JSON property, and reads it
 * back by creating a default instance and setting each field found in the JSON.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Json 转换 (Newtonsoft)
/// 字段声明为基类而存放子类时(DataArray.da、TriggerData 的 FunctionDataArray)写入 $type,读回时保持子类;
/// Unity 的结构体(Vector2、Color 等)只按公共字段读写。
/// </summary>
public static class XJson
{
  static readonly JsonSerializerSettings settings = new JsonSerializerSettings
  {
    TypeNameHandling = TypeNameHandling.Auto,
    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
    Formatting = Formatting.Indented,
    Converters = { new UnityStructConverter() },
  };

  public static string ToJson(object obj)
  {
    return JsonConvert.SerializeObject(obj, settings);
  }

  public static T ToObject<T>(string json)
  {
    return JsonConvert.DeserializeObject<T>(json, settings);
  }

  public static object ToObject(string json, Type type)
  {
    return JsonConvert.DeserializeObject(json, type, settings);
  }

  /// <summary>
  /// Unity 结构体的属性(normalized 等)会返回同类结构体,逐个序列化会无限递归,所以只读写公共字段
  /// </summary>
  class UnityStructConverter : JsonConverter
  {
    public override bool CanConvert(Type objectType)
    {
      // Matches structs in the UnityEngine namespace while excluding primitives and enums; for
      // example Vector2 and Color qualify, but int and a UnityEngine enum do not.
      return objectType.IsValueType && !objectType.IsPrimitive && !objectType.IsEnum && objectType.Namespace == "UnityEngine";
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      writer.WriteStartObject();
      foreach (FieldInfo fi in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
      {
        writer.WritePropertyName(fi.Name);
        serializer.Serialize(writer, fi.GetValue(value));
      }
      writer.WriteEndObject();
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      JObject jo = JObject.Load(reader);
      // The struct is boxed in result, so SetValue changes that boxed instance; fields absent from
      // the JSON keep their default value.
      object result = Activator.CreateInstance(objectType);
      foreach (FieldInfo fi in objectType.GetFields(BindingFlags.Public | BindingFlags.Instance))
      {
        JToken token = jo[fi.Name];
        if (token != null)
          fi.SetValue(result, token.ToObject(fi.FieldType, serializer));
      }
      return result;
    }
  }
}
