/*
 * Shows a VarData as its name and stored value text, without running a function value. On click it
 * hands itself to the nearest UI_FunctionEditor above it in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 变量框：函数编辑器中的一个变量，点击时交给所在的 UI_FunctionEditor
/// </summary>
public class UI_VarFrame : MonoBehaviour
{
  public VarData vd;
  public Text text;

  public static UI_VarFrame Create(VarData vd, Transform parent)
  {
    UI_VarFrame result = OBJ.CreateUI("UI/GameEditor/VarFrame", parent).GetComponent<UI_VarFrame>();
    result.Set(vd);
    return result;
  }

  /// <summary>
  /// 显示变量的名字和值
  /// </summary>
  public void Set(VarData vd)
  {
    this.vd = vd;
    text.text = vd.name + "：" + vd.GetText(false);
  }

  public void OnClick()
  {
    GetComponentInParent<UI_FunctionEditor>().OnClickVarFrame(this);
  }
}
