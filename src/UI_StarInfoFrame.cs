using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 星级信息框：胜利界面中的一个星级目标及其是否达成
/// </summary>
public class UI_StarInfoFrame : MonoBehaviour
{
  public Image starImage;
  public Text text;

  public StarData sd;
  public bool completionStatus;

  public static UI_StarInfoFrame Create(StarData sd, Transform parent)
  {
    UI_StarInfoFrame sif = OBJ.CreateUI("UI/Game/StarInfoFrame", parent).GetComponent<UI_StarInfoFrame>();
    sif.sd = sd;
    sif.text.text = GetConditionText(sd);
    return sif;
  }

  /// <summary>
  /// One line per enabled limit; StarData passes when a value does not exceed its limit.
  /// </summary>
  static string GetConditionText(StarData sd)
  {
    string str = string.Empty;
    if (sd.useTime) str += "时间 ≤ " + sd.time + "\n";
    if (sd.useDeath) str += "死亡 ≤ " + sd.death + "\n";
    if (sd.useGold) str += "金币 ≤ " + sd.gold + "\n";
    if (sd.useCondition && sd.condition != null) str += "满足条件\n";
    return str.TrimEnd('\n');
  }

  /// <summary>
  /// 设置是否达成：未达成的星显示为灰色
  /// </summary>
  public void SetCompletionStatus(bool be)
  {
    completionStatus = be;
    starImage.color = be ? Color.yellow : new Color(0.3f, 0.3f, 0.3f, 1f);
  }
}
