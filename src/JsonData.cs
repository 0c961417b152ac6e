using UnityEngine;

/// <summary>
/// Json数据类
/// 用于可以存储相关数据为Json的数据类
/// </summary>
public class JsonData
{
	/// <summary>
	/// 数据类型名称
	/// </summary>
	public string type;
	/// <summary>
	/// 数据类型所存储的Json
	/// </summary>
	public string json;

	public static JsonData Create(object data)
	{
		// data must not be null; only the short type name is stored, without the namespace.
		return new JsonData { type = data.GetType().Name, json = XJson.ToJson(data) };
	}
}
