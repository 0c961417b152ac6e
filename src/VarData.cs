/*
 * Stores one value as text plus its type name, so it can be saved and edited without knowing the
 * type at compile time. ToText and FromText are the two directions of that conversion and must
 * stay matched type by type. Get reads through FromText and Set writes through ToText, while a
 * FunctionData value bypasses both and runs on demand. The parameterless Set opens the editor that
 * fits the type, and every editor path ends in SetEnd, which stores the result and fires the
 * callbacks. Type lookups by name are cached in a static dictionary shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 变量数据
/// 以文本保存的一个值:name为名字,type为类型的全名(Type.ToString()),Value为值的文本。
/// 值也可以是一个有返回值的函数(function),取值时运行
/// </summary>
public class VarData
{
  public delegate void D_Callback();
  public delegate void D_Callback_VarData(VarData vd);

  private const string INPUT_TEXT = "输入...";
  private const string FUNCTION_TEXT = "函数...";
  private const string SPRITE_TEXT = "选择图片...";

  public string name;
  /// <summary>
  /// GetType resolves this name, so renaming or moving a type leaves existing data unresolved.
  /// </summary>
  public string type;
  /// <summary>
  /// IsNullValue tests only this field, so a function value, which leaves Value null, counts as
  /// null there.
  /// </summary>
  public string Value;
  /// <summary>
  /// 作为值的函数(有返回值的函数数据)
  /// </summary>
  public FunctionData function;

  private D_Callback callback;
  private D_Callback_VarData callback_VarData;

  /// <summary>
  /// The cache also keeps failed lookups, so a name that resolves to null once stays null for the
  /// rest of the run.
  /// </summary>
  private static Dictionary<string, Type> typeDic = new Dictionary<string, Type>();

  /// <summary>
  /// 获得保存的类型
  /// </summary>
  public new Type GetType()
  {
    // The "new" modifier hides object.GetType only on a VarData-typed reference; a call through
    // object returns VarData itself.
    if (type == null)
    {
      return null;
    }
    Type t;
    if (!typeDic.TryGetValue(type, out t))
    {
      // Type.GetType with a plain name searches only the calling assembly and mscorlib. Otherwise
      // every loaded assembly is searched, which is how a name like UnityEngine.Vector2 is found.
      t = Type.GetType(type);
      if (t == null)
      {
        foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
        {
          t = a.GetType(type);
          if (t != null)
          {
            break;
          }
        }
      }
      typeDic[type] = t;
    }
    return t;
  }

  public void SetType(Type t)
  {
    // ToString gives the full name, such as "UnityEngine.Vector2" or "SkillAssociationData[]" for
    // an array.
    type = t.ToString();
  }

  /// <summary>
  /// 获得值
  /// evaluate为true时,值为函数则运行函数并返回其结果;为false时只返回保存的值
  /// </summary>
  public object Get(bool evaluate = true)
  {
    // With evaluate false a function value is ignored and the stored text is parsed instead; that
    // text is null after SetEnd has stored a function.
    if (evaluate && function != null)
    {
      return function.Run();
    }
    return FromText(Value, GetType());
  }

  /// <summary>
  /// 把保存的值作为指定的类型获得
  /// </summary>
  public object Get(Type asType)
  {
    // Unlike Get(bool), this always runs a function value; only stored text is read as asType.
    if (function != null)
    {
      return function.Run();
    }
    return FromText(Value, asType);
  }

  /// <summary>
  /// 设置值(没有类型时使用值的类型)
  /// </summary>
  public void Set(object value)
  {
    // An existing type is kept, so setting int 3 on a float variable stores "3" under the float
    // type.
    if (type == null && value != null)
    {
      type = value.GetType().ToString();
    }
    // Clearing function makes the new text the value; otherwise Get would keep running the old
    // function.
    function = null;
    Value = ToText(value);
  }

  public void Set(string name, Type t, object value)
  {
    this.name = name;
    SetType(t);
    Set(value);
  }

  /// <summary>
  /// 打开值的编辑器,编辑结束时调用SetEnd
  /// 函数数据集打开函数数据集编辑器;其他类型列出可选的值、输入和有返回值的函数
  /// </summary>
  public void Set()
  {
    Type t = GetType();
    // Function arrays, nested VarData and skill arrays get their own editors and return early;
    // every other type goes to the choice list below.
    if (typeof(FunctionDataArray).IsAssignableFrom(t))
    {
      FunctionDataArray fda = (FunctionDataArray)Get(false);
      if (fda == null)
      {
        fda = (FunctionDataArray)Activator.CreateInstance(t);
        fda.Set();
      }
      UI_FunctionArrayEditor.Create(SetFunctionDataArrayEnd, fda);
      return;
    }
    if (t == typeof(VarData))
    {
      VarData vd = (VarData)Get(false);
      if (vd == null)
      {
        vd = new VarData();
      }
      // The nested VarData takes the editor's current variable type and reports back into this
      // SetEnd, so this variable is then set to that VarData.
      vd.SetType(VariableType.typeDic[UI_FunctionEditor.useVariableType]);
      vd.SetCallback_VarData(SetEnd);
      vd.Set();
      return;
    }
    if (t == typeof(SkillAssociationData[]))
    {
      // 技能数组用放置单位技能页的技能数组面板编辑:复制一个到对象属性编辑器旁,每次修改即设置,关闭编辑器时删除
      UI_ObjectAttributesEditor oae = UI_GameEditor.GetInstance().oae;
      UI_VarSetExpandedPanel_SkillArray sa = oae.GetComponentInChildren<UI_VarSetExpandedPanel_SkillArray>();
      if (sa == null)
      {
        sa = UnityEngine.Object.Instantiate(UI_GameEditor.GetInstance().ap.puap.sa, oae.transform);
        sa.gameObject.SetActive(true);
        sa.GetComponent<RectTransform>().anchoredPosition = new Vector2(380, 0);
        oae.E_OnAttributesEditEnd += () => UnityEngine.Object.Destroy(sa.gameObject);
      }
      sa.SetVarType(t);
      sa.SetVarInitValue(Get(false));
      // isEnd is ignored: every change from the panel is stored as a finished edit.
      sa.Callback = (value, isEnd) => SetEnd(value);
      return;
    }

    // items and actions are parallel lists, and the picked text's index selects the action, so a
    // repeated text always runs its first action.
    List<string> items = new List<string>();
    List<Data.D_Void> actions = new List<Data.D_Void>();
    if (t == typeof(bool))
    {
      items.Add("true");
      actions.Add(() => SetEnd(true));
      items.Add("false");
      actions.Add(() => SetEnd(false));
    }
    else if (t.IsEnum)
    {
      // Enum entries show their Info name but store the value itself, so UnitEvent.Death is saved
      // as "Death".
      foreach (object e in Enum.GetValues(t))
      {
        items.Add(GetDisplayText(e.ToString(), t));
        actions.Add(() => SetEnd(e));
      }
    }
    else if (typeof(EnumValue).IsAssignableFrom(t))
    {
      // ObjectAttributesEnum gives no values, so only a function can be chosen for it.
      foreach (string s in ((EnumValue)Activator.CreateInstance(t)).valueArray ?? new string[0])
      {
        items.Add(s);
        actions.Add(() => SetEnd(FromText(s, t)));
      }
    }
    else if (t == typeof(VariableType))
    {
      foreach (string s in VariableType.typeDic.Keys)
      {
        items.Add(s);
        actions.Add(() => SetEnd(FromText(s, t)));
      }
    }
    else if (IsData(t))
    {
      foreach (ObjectData od in GetAllData(t))
      {
        items.Add(od.name + " (" + od.id + ")");
        // Data types are saved by id through ToText.
        actions.Add(() => SetEnd(od));
      }
    }
    else if (t == typeof(Level))
    {
      foreach (Level l in LevelManager.GetAllLevel())
      {
        items.Add(l.GetLevelName() + " (" + l.ld.id + ")");
        actions.Add(() => SetEnd(l));
      }
    }
    else if (t == typeof(AudioClip))
    {
      foreach (AudioData ad in GameData.GetInstance().auda.GetAllDataArray<AudioData>())
      {
        items.Add(ad.name + " (" + ad.id + ")");
        // The clip is saved by finding the AudioData whose clip is the same object; see ToText.
        actions.Add(() => SetEnd(ad.GetAudioClip()));
      }
    }
    else if (t == typeof(Sprite))
    {
      items.Add(SPRITE_TEXT);
      actions.Add(() => UI_SpritePanel.Create(sd => SetEnd(sd.GetSprite())));
    }
    else if (t == typeof(string) || t == typeof(Vector2) || t == typeof(VariableName) || typeof(IConvertible).IsAssignableFrom(t))
    {
      // Free input covers strings, Vector2, VariableName and IConvertible types such as int and
      // float.
      items.Add(INPUT_TEXT);
      actions.Add(() => OpenTextInputBox(t));
    }
    // A return-value function is always offered last, so every type has at least this choice.
    items.Add(FUNCTION_TEXT);
    actions.Add(() => OpenFunctionEditor(t));

    // When the function is the only entry, as for a Unit type, its editor opens straight away.
    if (items.Count == 1)
    {
      actions[0]();
      return;
    }
    string[] itemArray = items.ToArray();
    UI_SelectPanel.Create(itemArray, sf => actions[Array.IndexOf(itemArray, sf.value)](), true);
  }

  private void OpenTextInputBox(Type t)
  {
    InputField.ContentType ct = InputField.ContentType.Standard;
    // Integer input is used for int, long and short, decimal input for float and double, and free
    // text for everything else.
    if (t == typeof(int) || t == typeof(long) || t == typeof(short))
    {
      ct = InputField.ContentType.IntegerNumber;
    }
    else if (t == typeof(float) || t == typeof(double))
    {
      ct = InputField.ContentType.DecimalNumber;
    }
    string text = Value;
    // A VariableName with no value yet starts from the editor's current variable name.
    if (text == null && t == typeof(VariableName))
    {
      text = UI_FunctionEditor.useVariableName;
    }
    // tib is declared before Create so the callback can run its InputCheck on the entered text
    // once Create has returned.
    UI_TextInputBox tib = null;
    tib = UI_TextInputBox.Create(str => SetEnd(FromText(tib.InputCheck(str), t)), name, text, ct);
  }

  private void OpenFunctionEditor(Type t)
  {
    UI_FunctionEditor fe = UI_FunctionEditor.Create(SetFunctionEnd, t);
    // The editor is limited to functions with a return value and starts from the current function,
    // if there is one.
    fe.isReturnFunction = true;
    fe.SetInitFunctionData(function);
  }

  private void SetFunctionEnd(FunctionData fd)
  {
    // A confirm with nothing selected hands back null, which leaves the value as it was.
    if (fd != null)
    {
      SetEnd(fd);
    }
  }

  /// <summary>
  /// The editor returns a plain FunctionDataArray; it is copied into the stored type so the array
  /// keeps its kind ("E", "C" or "A").
  /// </summary>
  private void SetFunctionDataArrayEnd(FunctionDataArray fda)
  {
    FunctionDataArray fda_ = (FunctionDataArray)Activator.CreateInstance(GetType());
    fda_.Set();
    // Only the function list is carried over into the new array of the stored kind.
    fda_.fdArray = fda.fdArray;
    SetEnd(fda_);
  }

  /// <summary>
  /// 编辑结束时设置值,然后调用回调
  /// 函数数据作为值的函数
  /// </summary>
  public void SetEnd(object value)
  {
    // A FunctionData becomes a computed value unless the variable's type is FunctionData itself,
    // in which case it is stored as text through Set.
    if (value is FunctionData && GetType() != typeof(FunctionData))
    {
      function = (FunctionData)value;
      Value = null;
    }
    else
    {
      Set(value);
    }
    if (callback_VarData != null)
    {
      callback_VarData(this);
    }
    if (callback != null)
    {
      callback();
    }
  }

  public void SetToNull()
  {
    Value = null;
    function = null;
  }

  /// <summary>
  /// 复制另一个变量数据的值
  /// </summary>
  public void Copy(VarData vd)
  {
    // Name and type are not copied, and the function object is shared rather than duplicated.
    Value = vd.Value;
    function = vd.function;
  }

  /// <summary>
  /// 值的文本
  /// evaluate为true时,值为函数则显示函数运行的结果,否则显示函数的文本
  /// </summary>
  public string GetText(bool evaluate)
  {
    if (evaluate && function != null)
    {
      // The result is formatted by its runtime type; a null result shows "Null".
      object o = function.Run();
      return GetDisplayText(ToText(o), o == null ? null : o.GetType());
    }
    return GetValueText();
  }

  /// <summary>
  /// 值的显示文本(数据、关卡、技能关联显示名字,枚举显示Info名字,数组列出每个元素,函数数据集列出每个函数,空值显示Null)
  /// </summary>
  public string GetValueText()
  {
    if (function != null)
    {
      return function.GetValueText();
    }
    return GetDisplayText(Value, GetType());
  }

  public bool IsNullValue()
  {
    return Value == null;
  }

  /// <summary>
  /// 值是函数
  /// </summary>
  public bool IsFunction()
  {
    return function != null;
  }

  /// <summary>
  /// 编辑结束时调用
  /// </summary>
  public void SetCallback(D_Callback callback)
  {
    this.callback = callback;
  }

  /// <summary>
  /// 编辑结束时调用(在SetCallback的回调之前)
  /// </summary>
  public void SetCallback_VarData(D_Callback_VarData callback)
  {
    callback_VarData = callback;
  }

  private static string GetDisplayText(string text, Type t)
  {
    // Null text shows as "Null" for every type.
    if (text == null)
    {
      return "Null";
    }
    // An enum member without an Info name, or text that names no member, shows the raw text.
    if (t != null && t.IsEnum)
    {
      FieldInfo fi = t.GetField(text);
      InfoAttribute ia = fi == null ? null : (InfoAttribute)Attribute.GetCustomAttribute(fi, typeof(InfoAttribute));
      if (ia != null && ia.Name != null)
      {
        return ia.Name;
      }
    }
    else if (IsData(t))
    {
      // Data shows its name; an id with no match falls back to the id text.
      ObjectData od = (ObjectData)FromText(text, t);
      if (od != null)
      {
        return od.name;
      }
    }
    else if (t == typeof(Level))
    {
      Level l = LevelManager.GetLevel(text);
      if (l != null)
      {
        return l.GetLevelName();
      }
    }
    else if (t != null && t.IsArray)
    {
      // Arrays are saved as a JSON string array. Each element is formatted by the element type and
      // joined with a full-width comma.
      string[] texts = XJson.ToObject<string[]>(text);
      for (int i = 0; i < texts.Length; i++)
      {
        texts[i] = GetDisplayText(texts[i], t.GetElementType());
      }
      return string.Join("，", texts);
    }
    else if (t == typeof(SkillAssociationData))
    {
      // A skill association shows its skill's name, or the raw text when the skill data is
      // missing.
      SkillData sd = ((SkillAssociationData)FromText(text, t)).SD;
      if (sd != null)
      {
        return sd.name;
      }
    }
    else if (typeof(FunctionDataArray).IsAssignableFrom(t))
    {
      // A null function list shows as empty, and functions are joined with a full-width semicolon.
      FunctionData[] fdArray = ((FunctionDataArray)FromText(text, t)).fdArray ?? new FunctionData[0];
      return string.Join("；", fdArray.Select(fd => fd.GetValueText()));
    }
    // All other types show the stored text unchanged.
    return text;
  }

  #region 文本转换

  /// <summary>
  /// 值转换为文本
  /// 数据、音频、图片保存id,关卡保存ld.id,单位保存ID,数组保存每个元素文本的JSON,其他对象保存JSON
  /// </summary>
  public static string ToText(object value)
  {
    if (value == null)
    {
      return null;
    }
    // Order matters: string and the wrapper types are tested before IConvertible, and IConvertible
    // before the data, asset and JSON cases.
    Type t = value.GetType();
    if (value is string)
    {
      return (string)value;
    }
    if (value is VariableName)
    {
      return ((VariableName)value).Value;
    }
    if (value is VariableType)
    {
      return ((VariableType)value).Value;
    }
    if (value is Enum)
    {
      // Enums are saved by member name, such as "Death", and FromText reads them back with
      // Enum.Parse.
      return value.ToString();
    }
    if (value is EnumValue)
    {
      return ((EnumValue)value).value;
    }
    if (value is Vector2)
    {
      Vector2 v = (Vector2)value;
      // Invariant culture keeps the decimal point fixed, so (1.5, -2) saves as "1.5,-2" whatever
      // the system locale; FromText splits on the comma.
      return v.x.ToString(CultureInfo.InvariantCulture) + "," + v.y.ToString(CultureInfo.InvariantCulture);
    }
    if (value is IConvertible)
    {
      // Numbers and bool use invariant culture, so 0.25f saves as "0.25".
      return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
    if (value is ObjectData && IsData(t))
    {
      return ((ObjectData)value).id;
    }
    if (value is Sprite)
    {
      // A sprite is saved by the id of the first entry whose sprite is the same object; a sprite
      // with no entry saves as null.
      SpriteData sd = GameData.GetInstance().spda.GetAllDataArray<SpriteData>().FirstOrDefault(d => d.GetSprite() == (Sprite)value);
      return sd == null ? null : sd.id;
    }
    if (value is AudioClip)
    {
      AudioData ad = GameData.GetInstance().auda.GetAllDataArray<AudioData>().FirstOrDefault(d => d.GetAudioClip() == (AudioClip)value);
      return ad == null ? null : ad.id;
    }
    if (value is Level)
    {
      return ((Level)value).ld.id;
    }
    if (value is Unit)
    {
      // Units and placed units both save the unit ID, which FromText resolves differently in game
      // scenes and outside them.
      return ((Unit)value).ID;
    }
    if (value is PlaceUnit)
    {
      return ((PlaceUnit)value).pud.ID;
    }
    // Arrays become the JSON of a string array of element texts, so int[] {1, 2} is saved as the
    // JSON of {"1", "2"}.
    if (value is Array)
    {
      Array a = (Array)value;
      string[] texts = new string[a.Length];
      for (int i = 0; i < a.Length; i++)
      {
        texts[i] = ToText(a.GetValue(i));
      }
      return XJson.ToJson(texts);
    }
    return XJson.ToJson(value);
  }

  /// <summary>
  /// 文本转换为指定类型的值(ToText的逆转换)
  /// </summary>
  public static object FromText(string text, Type t)
  {
    // Null text or an unresolved type gives null, so a variable with no value reads as null.
    if (text == null || t == null)
    {
      return null;
    }
    if (t == typeof(string))
    {
      return text;
    }
    if (t == typeof(VariableName))
    {
      VariableName vn = new VariableName();
      vn.Value = text;
      return vn;
    }
    if (t == typeof(VariableType))
    {
      VariableType vt = new VariableType();
      vt.Value = text;
      return vt;
    }
    if (t.IsEnum)
    {
      // Enum.Parse throws on text that names no member.
      return Enum.Parse(t, text);
    }
    if (typeof(EnumValue).IsAssignableFrom(t))
    {
      EnumValue ev = (EnumValue)Activator.CreateInstance(t);
      ev.value = text;
      return ev;
    }
    if (t == typeof(Vector2))
    {
      string[] s = text.Split(',');
      // Expects "x,y"; text without a comma fails at s[1].
      return new Vector2(float.Parse(s[0], CultureInfo.InvariantCulture), float.Parse(s[1], CultureInfo.InvariantCulture));
    }
    if (typeof(IConvertible).IsAssignableFrom(t))
    {
      // For example, "3" with typeof(float) gives 3f; text that does not parse throws.
      return Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
    }
    if (IsData(t))
    {
      // Returns the first entry with this id, or null when none matches.
      return GetAllData(t).FirstOrDefault(od => od.id == text);
    }
    if (t == typeof(Sprite))
    {
      return GameData.GetInstance().spda.GetSprite(text);
    }
    if (t == typeof(AudioClip))
    {
      return GameData.GetInstance().auda.GetAudioClip(text);
    }
    if (t == typeof(Level))
    {
      return LevelManager.GetLevel(text);
    }
    // 放置单位在游戏中是同ID的单位(如放置单位数据的指针)
    if (typeof(Unit).IsAssignableFrom(t) || (t == typeof(PlaceUnit) && Scene.IsGameScene))
    {
      // In a game scene a placed unit's id resolves to the live Unit with that ID, so the result
      // is a Unit even when PlaceUnit was asked for. A missing or destroyed unit gives null.
      return UnitManager.GetInstance().GetUnit(text);
    }
    if (t == typeof(PlaceUnit))
    {
      // Outside game scenes, levels are searched in order and the first placed unit with the ID is
      // returned.
      foreach (Level l in LevelManager.GetAllLevel())
      {
        foreach (PlaceUnit pu in l.puList)
        {
          if (pu.pud.ID == text)
          {
            return pu;
          }
        }
      }
      return null;
    }
    if (t.IsArray)
    {
      // Each element text is converted with the element type, so SkillAssociationData[] is read
      // back element by element.
      string[] texts = XJson.ToObject<string[]>(text);
      Array a = Array.CreateInstance(t.GetElementType(), texts.Length);
      for (int i = 0; i < texts.Length; i++)
      {
        a.SetValue(FromText(texts[i], t.GetElementType()), i);
      }
      return a;
    }
    // Everything else is read by reflection through the one-parameter generic XJson.ToObject made
    // for t, matching the JSON branch of ToText.
    MethodInfo toObject = typeof(XJson).GetMethods().First(m => m.Name == "ToObject" && m.IsGenericMethodDefinition && m.GetParameters().Length == 1);
    return toObject.MakeGenericMethod(t).Invoke(null, new object[] { text });
  }

  /// <summary>
  /// 是按id保存在游戏数据中的类型
  /// </summary>
  private static bool IsData(Type t)
  {
    // These seven types are saved by id, and each needs a matching branch in GetAllData.
    return t == typeof(UnitData) || t == typeof(SkillData) || t == typeof(SpriteData) || t == typeof(AnimationData) ||
      t == typeof(ItemData) || t == typeof(AudioData) || t == typeof(TriggerData);
  }

  /// <summary>
  /// 类型对应的所有游戏数据
  /// </summary>
  private static ObjectData[] GetAllData(Type t)
  {
    GameData gd = GameData.GetInstance();
    if (t == typeof(UnitData)) return gd.uda.GetAllDataArray<UnitData>();
    if (t == typeof(SkillData)) return gd.sda.GetAllDataArray<SkillData>();
    if (t == typeof(SpriteData)) return gd.spda.GetAllDataArray<SpriteData>();
    if (t == typeof(AnimationData)) return gd.ada.GetAllDataArray<AnimationData>();
    if (t == typeof(ItemData)) return gd.ida.GetAllDataArray<ItemData>();
    if (t == typeof(AudioData)) return gd.auda.GetAllDataArray<AudioData>();
    // Any type not matched above falls through to trigger data, so callers pass only IsData types.
    return gd.tda.GetAllDataArray<TriggerData>();
  }

  #endregion
}
