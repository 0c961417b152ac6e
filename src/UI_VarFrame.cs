using UnityEngine;

/// <summary>
/// 变量框：函数编辑器中的一个变量，点击时交给所在的 UI_FunctionEditor
/// </summary>
public class UI_VarFrame : MonoBehaviour
{
  public VarData vd;

  public void OnClick()
  {
    GetComponentInParent<UI_FunctionEditor>().OnClickVarFrame(this);
  }
}
