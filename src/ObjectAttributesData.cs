/*
 * Records attribute overrides as values tagged with the name of the object they apply to, and
 * applies them back to objects through ObjectAttributesEditor. ObjectAttributesData wraps one
 * VarData plus an unsaved copy of the original value, used to tell whether the value changed.
 * ObjectAttributesDataArray collects such entries and adds, finds, merges and applies them,
 * matching on object name, variable name and variable type. Only the object name, under the key
 * "on", and the VarData are written to JSON for an entry, and the array is written under "a".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Reflection;

/// <summary>
/// 任意目标属性的数据
/// 如单位数据
/// </summary>
[Serializable]
public class ObjectAttributesData
{
	/// <summary>
	/// 临时
	/// 使用SetObject设置来源对象,使用GetObject获得来源对象
	/// </summary>
	private object obj;
	/// <summary>
	/// 临时
	/// 使用SetValueObject设置来源对象,使用GetValueObject获得来源对象
	/// </summary>
	private object valueObj;

	/// <summary>
	/// Optional per-element values; when set and the main value is an array, Get copies them into
	/// that array by index.
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public VarData[] vds;

	private VarData vd_;
	/// <summary>
	/// 变量数据
	/// </summary>
	public VarData vd
	{
		get
		{
			if (this.vd_ == null)
				this.vd_ = new VarData();
			return this.vd_;
		}
		set { this.vd_ = value; }
	}

	/// <summary>
	/// 被修改的属性
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public bool IsRevise
	{
		get
		{
			// Without an initial value the attribute counts as changed and an error is logged;
			// otherwise it counts as changed when the Value of the initial and current data
			// differ.
			if (this.initValue == null)
			{
				Debug.LogError("空的初始值");
				return true;
			}
			if (this.initValue.vd.Value == this.vd.Value)
				return false;
			return true;
		}
	}

	[Newtonsoft.Json.JsonIgnore]
	public ObjectAttributesData initValue;

	/// <summary>
	/// 为此对象的原始值
	/// </summary>
	public void SetInitValue(object value)
	{
		// The initial value is created on first use and then overwritten in place on each later
		// call.
		if (this.initValue == null)
			this.initValue = new ObjectAttributesData();

		this.initValue.vd.Set(value);
	}

	/// <summary>
	/// 目标对象名称
	/// </summary>
	[Newtonsoft.Json.JsonProperty(PropertyName = "on")]
	public string objectName;

	/// <summary>
	/// 变量名
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public string varName
	{
		get
		{
			// The attached InfoAttribute's Name takes precedence over the stored variable name,
			// while the setter always writes the stored name.
			if (this.via != null)
				return this.via.Name;
			return this.vd.name;
		}

		set { this.vd.name = value; }
	}

	/// <summary>
	/// 变量类型
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public Type varType
	{
		get
		{
			// The runtime type of the value object wins when one is set; otherwise the type
			// VarData reports is used, and the setter stores the type's text form.
			if (this.GetValueObject() != null)
				return this.GetValueObject().GetType();

			return this.vd.GetType();
		}
		set { this.vd.type = value.ToString(); }
	}

	/// <summary>
	/// 变量值
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public string varValue
	{
		get
		{
			return this.vd.GetValueText();
		}

		set { this.vd.Value = value; }
	}

	/// <summary>
	/// 帮助文本
	/// 值为对象的InfoAttribute的HelpText
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public string helpText;

	[Newtonsoft.Json.JsonIgnore]
	public InfoAttribute via;

	/// <summary>
	/// 获得值
	/// </summary>
	public object Get()
	{
		// Extra elements are ignored: with 3 array slots and 2 vds entries, slots 0 and 1 are
		// replaced and slot 2 keeps its value, and the rebuilt array is stored back into vd.
		if (this.vds != null && this.vd.Get(false) is Array)
		{
			Array valueArray = (Array)this.vd.Get(false);
			for (int i = 0; i < valueArray.Length; i++)
			{
				if (this.vds.Length <= i)
					break;

				valueArray.SetValue(this.vds[i].Get(false), i);

				Debug.Log(this.vds[i].Get(false));
			}

			this.vd.Set(valueArray);
		}

		return this.vd.Get(false);
	}

	[FunctionInfo(Name = "创建(技能属性)", Text = "创建一个类型为·,属性为·，值为·的对象属性")]
	public static ObjectAttributesData Create_Skill(SkillData t, ObjectAttributesEnum a, VarData v)
	{
		ObjectAttributesData oad = new ObjectAttributesData();
		oad.vd = v;
		return oad;
	}

	/// <summary>
	/// 设置临时对象
	/// </summary>
	/// <param name="obj"></param>
	public void SetObject(object obj)
	{
		this.obj = obj;
	}
	/// <summary>
	/// 获得临时对象
	/// </summary>
	/// <returns></returns>
	public object GetObject()
	{
		return this.obj;
	}

	/// <summary>
	/// 设置值的对象,如值为InfoData类型则将该属性所属的InfoData存储,当为FieldInfo类型值时同理
	/// </summary>
	/// <param name="obj"></param>
	public void SetValueObject(object obj)
	{
		this.valueObj = obj;
	}

	/// <summary>
	/// 获得值的对象(实际值的对象)
	/// </summary>
	/// <returns></returns>
	public object GetValueObject()
	{
		return this.valueObj;
	}
}

/// <summary>
/// 任意目标属性集
/// 用于如单位数据的额外属性集
/// </summary>
[Serializable]
public class ObjectAttributesDataArray
{
	[Newtonsoft.Json.JsonProperty(PropertyName = "a")]
	public ObjectAttributesData[] oadArray = new ObjectAttributesData[0];

	public ObjectAttributesDataArray()
	{
	}

	public ObjectAttributesDataArray(ObjectAttributesData[] oadArray)
	{
		this.oadArray = oadArray;
	}

	/// <summary>
	/// 添加任意信息类属性
	/// 相同数据将修改值
	/// </summary>
	/// <param name="type">目标信息类类型</param>
	/// <param name="name">属性名</param>
	/// <param name="value">值</param>
	public void Add(Type type, string name, object value)
	{
		// Only public fields of type are found; an unknown name leaves the array unchanged.
		FieldInfo fi = type.GetField(name);
		if (fi == null)
			return;

		bool isNew = false;

		//获得相同的ObjectAttributesData,没有则创建
		ObjectAttributesData oad = this.Get(type, fi.FieldType, name);
		if (oad == null)
		{
			oad = new ObjectAttributesData();
			isNew = true;
		}

		oad.objectName = type.Name;
		//非常重要，将vd.value设置为空 避免被对象默认的值覆盖
		oad.vd.SetToNull();
		oad.vd.Set(name, fi.FieldType, value);

		// An existing entry is updated in place; only a new one is appended.
		if (isNew)
			this.oadArray = Tool.ArrayAddObject(this.oadArray, oad);
	}

	/// <summary>
	/// 是否为空值
	/// 不存在任何属性数据
	/// </summary>
	/// <returns></returns>
	public bool IsNullValue()
	{
		if (this.oadArray.Length <= 0)
			return true;
		return false;
	}

	/// <summary>
	/// 判断是否包含该属性
	/// 对象名，变量名，变量类型，变量值都一致则视为相同
	/// </summary>
	public bool Contains(ObjectAttributesData oad)
	{
		// Unlike Get, this also requires an equal value and compares the stored type text.
		for (int i = 0; i < this.oadArray.Length; i++)
		{
			if (this.oadArray[i].objectName == oad.objectName &&
					this.oadArray[i].vd.name == oad.vd.name &&
					this.oadArray[i].vd.type == oad.vd.type &&
					this.oadArray[i].vd.Value == oad.vd.Value)
				return true;
		}
		return false;
	}

	/// <summary>
	/// 获得相同的ObjectAttributesData,
	/// 对象名，变量名，变量类型相同则视为相同
	/// </summary>
	public ObjectAttributesData Get(Type type, Type varType, string varName)
	{
		for (int i = 0; i < this.oadArray.Length; i++)
		{
			if (this.oadArray[i].objectName == type.Name &&
					this.oadArray[i].vd.name == varName &&
					this.oadArray[i].vd.GetType() == varType)
				return this.oadArray[i];
		}

		return null;
	}

	/// <summary>
	/// 合并属性数据集
	/// </summary>
	/// <param name="overlay">为true时覆盖相同的数据项</param>
	public void MergeObjectAttributesDataArray(ObjectAttributesDataArray oada, bool overlay = false)
	{
		if (oada == null || this.oadArray == null || oada.oadArray == null)
			return;

		// Incoming new entries come first and the existing ones follow: with this holding speed=5
		// and the incoming set holding speed=5, hp=3 and speed=7, speed=5 is skipped, hp=3 is
		// added, and speed=7 replaces entry 0 only if overlay is true, giving hp=3 then speed=7,
		// or else hp=3 then speed=5.
		List<ObjectAttributesData> oadList = new List<ObjectAttributesData>();
		for (int i = 0; i < oada.oadArray.Length; i++)
		{
			// The index lookup skips an entry with the same key and an equal value, which Contains
			// finds, so it is neither added again nor overwritten.
			if (this.Contains(oada.oadArray[i]))
				continue;
			int index = this.GetSameObjectAttributesDataIndex(oada.oadArray[i]);
			if (index < 0)
				oadList.Add(oada.oadArray[i]);
			else if (overlay)
				this.oadArray[index] = oada.oadArray[i];
		}

		for (int i = 0; i < this.oadArray.Length; i++)
			oadList.Add(this.oadArray[i]);

		this.oadArray = oadList.ToArray();
		oadList.Clear();
		oadList = null;
	}

	/// <summary>
	/// 设置对象属性值，只有设置成功后才会返回为true(请在设置后判断)
	/// </summary>
	/// <returns></returns>
	public bool SetObjectAttributes(object obj)
	{
		if (this.oadArray == null)
			return false;

		bool isSuccess = false;
		for (int i = 0; i < this.oadArray.Length; i++)
		{
			// An entry applies to obj itself when its object name equals the type name, or
			// otherwise to the value of a public instance field of that name, matched ignoring
			// case.
			if (obj.GetType().Name == this.oadArray[i].objectName)
			{
				ObjectAttributesEditor.SetObjectAttributes(obj, this.oadArray[i]);
				isSuccess = true;
			}
			else if (this.oadArray[i].objectName != null)
			{
				FieldInfo fi = obj.GetType().GetField(this.oadArray[i].objectName, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
				if (fi != null)
				{
					ObjectAttributesEditor.SetObjectAttributes(fi.GetValue(obj), this.oadArray[i]);
					isSuccess = true;
				}
			}
		}

		// The result is true if any entry was applied, even when others matched nothing.
		if (isSuccess)
			return true;

		return false;
	}

	/// <summary>
	/// 获得一个相同的数据项
	/// 变量名，变量类型，对象名相同且变量值不同则视为相同
	/// </summary>
	/// <returns></returns>
	public int GetSameObjectAttributesDataIndex(ObjectAttributesData oad)
	{
		if (this.oadArray == null)
			return -1;

		Debug.Log("合并数据");
		for (int i = 0; i < this.oadArray.Length; i++)
		{
			if (this.oadArray[i].objectName == oad.objectName &&
				this.oadArray[i].vd.name == oad.vd.name &&
				   this.oadArray[i].vd.type == oad.vd.type)
			{
				Debug.Log(this.oadArray[i].vd.Value + "___" + oad.vd.Value);
				// An entry with the same key but an equal value gives -1, the same as no entry.
				if (this.oadArray[i].vd.Value != oad.vd.Value)
					return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// 获得一个相同的数据项
	/// 变量名，变量类型，对象名相同且变量值不同则视为相同
	/// </summary>
	/// <returns></returns>
	public ObjectAttributesData GetSameObjectAttributesData(ObjectAttributesData oad)
	{
		if (this.oadArray == null)
			return null;

		for (int i = 0; i < this.oadArray.Length; i++)
		{
			if (this.oadArray[i].objectName == oad.objectName &&
				this.oadArray[i].vd.name == oad.vd.name &&
				   this.oadArray[i].vd.type == oad.vd.type &&
				   this.oadArray[i].vd.Value != oad.vd.Value)
				return this.oadArray[i];
		}

		return null;
	}

	/// <summary>
	/// 获得一个属性数据项
	/// </summary>
	public ObjectAttributesData GetObjectAttributesData(string objectName, string varName, Type varType)
	{
		for (int i = 0; i < this.oadArray.Length; i++)
		{
			// The stored type text must equal varType.ToString(), such as System.Single for float.
			if (this.oadArray[i].objectName == objectName
				&& this.oadArray[i].vd.name == varName
				&& this.oadArray[i].vd.type == varType.ToString())
				return this.oadArray[i];
		}

		return null;
	}
}
