/*
 * Hover tooltip showing a name and a description at the mouse position. Create places it at the
 * mouse, and Update keeps it following; SetText can replace both texts later.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 描述框：跟随鼠标显示名称和描述（悬停提示）
/// </summary>
public class UI_Describe : MonoBehaviour
{
  public Text nameText;
  public Text describeText;

  public static UI_Describe Create(string name, string describe)
  {
    UI_Describe d = OBJ.CreateUI("UI/GameEditor/Describe").GetComponent<UI_Describe>();
    d.SetText(name, describe);
    // Placed at creation so the tooltip is at the mouse before its first Update.
    d.transform.position = Input.mousePosition;
    return d;
  }

  public void SetText(string name, string describe)
  {
    nameText.text = name;
    describeText.text = describe;
  }

  void Update()
  {
    transform.position = Input.mousePosition;
  }
}
