using UnityEngine;

/// <summary>
/// 交互技能
/// 带玩家交互技能(SK_Interaction)的单位进入范围时显示提示文字,按下交互键时交互
/// </summary>
public class InteractiveSkill : Skill
{
  /// <summary>
  /// 可交互的单位类型,为空时任意单位都可以交互
  /// </summary>
  protected string interactiveUnitTargetType;
  /// <summary>
  /// 提示文字在单位上方的额外偏移
  /// </summary>
  protected Vector2 promptTextOffset;
  /// <summary>
  /// 提示文字
  /// </summary>
  protected UI_FloatingText ft;
  /// <summary>
  /// 在范围内进行交互的单位
  /// </summary>
  protected Unit ay;

  private bool canInteractive = true;

  public string InteractiveUnitTargetType
  {
    get { return interactiveUnitTargetType; }
  }

  /// <summary>
  /// 可以交互
  /// </summary>
  public bool CanInteractive
  {
    get { return canInteractive; }
    set { canInteractive = value; }
  }

  /// <summary>
  /// 提示文字(以@开头时按文本数据替换)
  /// </summary>
  public virtual string GetPromptText()
  {
    return "@<InteractionHelp>";
  }

  /// <summary>
  /// 删除提示文字(渐隐)
  /// </summary>
  public virtual void DeletePromptText()
  {
    if (ft)
    {
      ft.isDelete = true;
    }
  }

  /// <summary>
  /// 交互
  /// </summary>
  public virtual void OnInteraction(Unit target)
  {
    ay = target;
  }

  /// <summary>
  /// 单位刚进入范围时,在选择交互的技能之前,单位上所有的交互技能都会收到
  /// </summary>
  public virtual void OnFirstEnter_InteractiveUnit(Unit interactiveUnit)
  {
  }

  /// <summary>
  /// 单位进入范围并选择了这个技能:记录单位,显示提示文字
  /// </summary>
  public virtual void OnEnter_InteractiveUnit(Unit interactiveUnit)
  {
    ay = interactiveUnit;
    string text = GetPromptText();
    if (ft)
    {
      // 正在渐隐的提示文字重新使用
      ft.isDelete = false;
      ft.SetText(text);
    }
    else
    {
      ft = UI_FloatingTextManager.CreateFloatingText(text, unit);
      ft.SetOffset(ft.GetOffset() + promptTextOffset);
    }
  }

  /// <summary>
  /// 单位离开范围
  /// </summary>
  public virtual void OnExit_InteractiveUnit(Unit interactiveUnit)
  {
    ay = null;
    DeletePromptText();
  }
}
