using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 星级框：编辑器中编辑一个 StarData（时间、死亡、金币上限和条件），直接修改 sd
/// </summary>
public class UI_StarFrame : MonoBehaviour
{
  public InputField timeIF;
  public InputField deathIF;
  public InputField goldIF;
  public Toggle useTimeToggle;
  public Toggle useDeathToggle;
  public Toggle useGoldToggle;
  public Toggle useConditionToggle;

  public StarData sd;

  public static UI_StarFrame Create(StarData sd, Transform parent)
  {
    UI_StarFrame sf = OBJ.CreateUI("UI/GameEditor/StarFrame", parent).GetComponent<UI_StarFrame>();
    sf.Set(sd);
    return sf;
  }

  /// <summary>
  /// sd is taken last: setting a toggle raises its change handler, which must not write the
  /// half-filled controls back.
  /// </summary>
  void Set(StarData sd)
  {
    timeIF.text = sd.time.ToString();
    deathIF.text = sd.death.ToString();
    goldIF.text = sd.gold.ToString();
    useTimeToggle.isOn = sd.useTime;
    useDeathToggle.isOn = sd.useDeath;
    useGoldToggle.isOn = sd.useGold;
    useConditionToggle.isOn = sd.useCondition;
    this.sd = sd;
  }

  /// <summary>
  /// Text that is not a number keeps the old value.
  /// </summary>
  public void OnInputEnd()
  {
    if (sd == null) return;
    float f;
    int n;
    if (float.TryParse(timeIF.text, out f)) sd.time = f;
    if (int.TryParse(deathIF.text, out n)) sd.death = n;
    if (int.TryParse(goldIF.text, out n)) sd.gold = n;
  }

  public void OnToggleEnd()
  {
    if (sd == null) return;
    sd.useTime = useTimeToggle.isOn;
    sd.useDeath = useDeathToggle.isOn;
    sd.useGold = useGoldToggle.isOn;
    sd.useCondition = useConditionToggle.isOn;
  }

  /// <summary>
  /// 编辑条件
  /// </summary>
  public void OnClickCondition()
  {
    UI_FunctionArrayEditor fae = UI_FunctionArrayEditor.Create(OnConditionEnd, sd.condition);
    fae.isCondition = true;
  }

  void OnConditionEnd(FunctionDataArray fda)
  {
    sd.condition = fda;
  }
}
