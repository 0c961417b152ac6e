using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 格子：解锁面板中的一格，显示图片、文字和数量
/// </summary>
public class UI_GridBox : MonoBehaviour
{
  public Image image;
  public Text text;
  public Text countText;

  public static UI_GridBox Create(GridLayoutGroup grid)
  {
    return OBJ.CreateUI("UI/Game/UI_GridBox", grid.transform).GetComponent<UI_GridBox>();
  }

  public void SetSprite(Sprite sp)
  {
    image.sprite = sp;
  }

  /// <summary>
  /// null hides the text.
  /// </summary>
  public void SetText(string str)
  {
    text.gameObject.SetActive(str != null);
    text.text = str;
  }

  /// <summary>
  /// A count of 0 hides the count.
  /// </summary>
  public void SetCount(int count)
  {
    countText.gameObject.SetActive(count != 0);
    countText.text = count.ToString();
  }
}
