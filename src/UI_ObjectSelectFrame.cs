using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 对象选择框：UI_ObjectSelectTag 分类下的一项，点击时通知所在分类
/// </summary>
public class UI_ObjectSelectFrame : MonoBehaviour
{
  public Text text;

  public object obj;
  public UI_ObjectSelectTag ost;

  public event UI_ObjectSelectTag.D_OnClick E_OnClick;

  /// <summary>
  /// Data objects show their name; anything else shows its ToString.
  /// </summary>
  public static UI_ObjectSelectFrame Create(object obj, Transform parent)
  {
    UI_ObjectSelectFrame osf = OBJ.CreateUI("UI/GameEditor/ObjectSelectFrame", parent).GetComponent<UI_ObjectSelectFrame>();
    osf.obj = obj;
    osf.text.text = obj is ObjectData ? ((ObjectData)obj).name : obj.ToString();
    return osf;
  }

  public void OnClick()
  {
    if (E_OnClick != null) E_OnClick(this);
  }
}
