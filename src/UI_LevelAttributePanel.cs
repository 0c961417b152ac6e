/*
 * Shows one level's name, its four grid offsets and its initial-level flag in input fields, and
 * writes each edit back through LevelManager or GameData. Set must run first, because every
 * handler works on the level it stored.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡属性面板
/// 修改一个关卡的名字、大小(左右上下的偏移,以网格计),设为初始关卡
/// </summary>
public class UI_LevelAttributePanel : MonoBehaviour
{
  public InputField nameInputField;
  /// <summary>
  /// 左、右、上、下
  /// </summary>
  public InputField[] sizeInputField;
  public Toggle initToggle;

  private Level level;

  public void Set(Level level)
  {
    this.level = level;
    nameInputField.text = level.ld.name;
    sizeInputField[0].text = level.ld.leftOffset.ToString();
    sizeInputField[1].text = level.ld.rightOffset.ToString();
    sizeInputField[2].text = level.ld.upOffset.ToString();
    sizeInputField[3].text = level.ld.downOffset.ToString();
    initToggle.isOn = level.ld.isInit;
  }

  /// <summary>
  /// [输入结束] 修改名字(与其他关卡重名时加上序号)
  /// </summary>
  public void SetLevelName()
  {
    nameInputField.text = LevelManager.GetInstance().SetLevelName(level, nameInputField.text);
    UI_GameEditor.GetInstance().lp.UpdateLevel();
  }

  /// <summary>
  /// [输入结束] 修改大小;不是整数或宽高不大于0时恢复原来的值,修改后重新选择关卡以更新墙和网格
  /// </summary>
  public void SetLevelSize()
  {
    int left, right, up, down;
    // All four fields must parse, and the level must have positive width and height. For example,
    // left -5, right 5, up 3, down -3 is accepted, while right equal to left is rejected.
    if (int.TryParse(sizeInputField[0].text, out left) && int.TryParse(sizeInputField[1].text, out right)
      && int.TryParse(sizeInputField[2].text, out up) && int.TryParse(sizeInputField[3].text, out down)
      && right > left && up > down)
    {
      level.SetLevelSize(left, right, up, down);
      LevelManager.SelectLevel(level);
    }
    // Runs on both paths. After a failed edit it restores the stored offsets, and after a
    // successful one it shows the values as the level now holds them.
    Set(level);
  }

  /// <summary>
  /// [开关] 设为初始关卡;初始关卡不能直接取消(把别的关卡设为初始关卡)
  /// </summary>
  public void SetInitLevel()
  {
    if (initToggle.isOn)
    {
      GameData.GetInstance().lda.SetInitLevelData(level.ld);
      UI_GameEditor.GetInstance().lp.UpdateLevel();
    }
    // Turning the toggle off changes no data, so it snaps back to the level's flag, which is still
    // true.
    initToggle.isOn = level.ld.isInit;
  }
}
