/*
 * Lists the game's units, animations, audio and sprites as collapsible tags stacked vertically,
 * and opens a clicked object in exactly one editor. Animation and audio objects go to their own
 * editors, and anything else goes to the extended-attributes editor, whose unit revisions are also
 * recorded in the game's attribute data. New animations, audio and imported sprites get an id,
 * join their data array, and the list is rebuilt before the new object opens.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象编辑器窗口
/// 由UI_GameEditor.OpenObjectEditor打开或关闭;按种类(单位、动画、声音、图片)在分类标签(UI_ObjectSelectTag)中列出游戏的数据对象,
/// 点击一项用该种类的编辑器打开它:动画用动画编辑器,声音用声音编辑器,其它用扩展属性(按字段编辑);
/// 可以新建动画、声音(自定义的声音可以在声音编辑器中替换),导入图片
/// </summary>
public class UI_ObjectEditor : MonoBehaviour
{
  /// <summary>
  /// 分类标签的父物体,标签从上往下排列
  /// </summary>
  public RectTransform tagRoot;
  public UI_ExtendedAttributes ea;
  public UI_AnimationEditor ane;
  public UI_AudioEditor aue;

  private List<UI_ObjectSelectTag> tagList = new List<UI_ObjectSelectTag>();

  void OnEnable()
  {
    // Subscribing here and rebuilding on every enable keeps the list current whenever the window
    // is shown.
    GameEditor.E_OnLoadGameEnd += UpdateObject;
    ea.E_OnRevise += OnRevise;
    UpdateObject();
  }

  void OnDisable()
  {
    GameEditor.E_OnLoadGameEnd -= UpdateObject;
    ea.E_OnRevise -= OnRevise;
  }

  /// <summary>
  /// 单位类型的字段修改后,与修改属性一样记入对象属性(aada),随游戏保存(内置的单位类型只有这样才能保存)
  /// </summary>
  void OnRevise(UI_ExtendedAttributesFrame eaf)
  {
    // Only UnitData revisions are recorded, as the field's name and its current value under the
    // UnitData type.
    if (eaf.Obj is UnitData)
    {
      GameData.GetInstance().aada.GetObjectAttributeDataArray(eaf.Obj, true).Add(typeof(UnitData), eaf.Info.Name, eaf.Info.GetValue(eaf.Obj));
    }
  }

  /// <summary>
  /// 重新列出当前游戏的数据对象
  /// </summary>
  public void UpdateObject()
  {
    // The old tags are destroyed before new ones are built, so tags are not duplicated across
    // rebuilds.
    for (int i = 0; i < tagList.Count; i++)
    {
      Destroy(tagList[i].gameObject);
    }
    tagList.Clear();
    GameData gd = GameData.GetInstance();
    AddTag("单位", gd.uda.GetAllDataArray<UnitData>());
    AddTag("动画", gd.ada.adArray);
    AddTag("声音", gd.auda.GetAllDataArray<AudioData>());
    AddTag("图片", gd.spda.GetAllSpriteData());
    // The argument is not used. Tags stack from y = 0, so heights of 100 and 40 place the tags at
    // 0, -100 and -140.
    SetTagPos(null);
  }

  void AddTag(string name, ObjectData[] odArray)
  {
    UI_ObjectSelectTag ost = UI_ObjectSelectTag.Create(name, tagRoot);
    for (int i = 0; i < odArray.Length; i++)
    {
      ost.Add(odArray[i]);
    }
    ost.E_OnClick += OnClick;
    ost.E_OnClickTag += SetTagPos;
    tagList.Add(ost);
  }

  /// <summary>
  /// 标签依次向下排列(折叠或展开一个标签后重新排列)
  /// </summary>
  void SetTagPos(UI_ObjectSelectTag ost)
  {
    float y = 0;
    for (int i = 0; i < tagList.Count; i++)
    {
      tagList[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -y);
      y += tagList[i].GetSize().y;
    }
  }

  void OnClick(UI_ObjectSelectFrame osf)
  {
    Open(osf.obj);
  }

  /// <summary>
  /// 只显示该对象的编辑器
  /// </summary>
  void Open(object obj)
  {
    // All three editors are hidden first, so only the editor chosen below shows.
    ea.Close();
    ea.gameObject.SetActive(false);
    ane.gameObject.SetActive(false);
    aue.gameObject.SetActive(false);
    if (obj is AnimationData)
    {
      ane.Set((AnimationData)obj);
    }
    else if (obj is AudioData)
    {
      aue.Set((AudioData)obj);
    }
    else
    {
      ea.Open(obj);
    }
  }

  /// <summary>
  /// [按钮] 新建动画(没有动画信息,在动画编辑器中添加)
  /// </summary>
  public void AddAnimation()
  {
    Add(GameData.GetInstance().ada, new AnimationData());
  }

  /// <summary>
  /// [按钮] 新建声音(没有声音,在声音编辑器中设置)
  /// </summary>
  public void AddAudio()
  {
    Add(GameData.GetInstance().auda, new AudioData());
  }

  /// <summary>
  /// [按钮] 导入图片
  /// </summary>
  public void AddSprite()
  {
    UI_AddResourcePanel.Create(null, OnAddSpriteEnd);
  }

  /// <summary>
  /// 导入的图片以数据保存在游戏文件中
  /// </summary>
  void OnAddSpriteEnd(Sprite sp)
  {
    SpriteData sd = new SpriteData();
    sd.SaveSprtie(sp);
    Add(GameData.GetInstance().spda, sd);
  }

  /// <summary>
  /// 新的对象加入游戏的数据集,列出并打开它
  /// </summary>
  void Add(DataArray da, ObjectData od)
  {
    // The id is assigned before AddData, and UpdateObject runs before Open so the new object is
    // listed when its editor opens.
    od.id = Tool.GetID(od.GetType());
    da.AddData(od);
    UpdateObject();
    Open(od);
  }
}
