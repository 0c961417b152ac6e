using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 对话框：跟随单位的分页对话气泡，同一时间只有一个
/// </summary>
public class UI_DialogBox : MonoBehaviour
{
  public Text text;

  private static UI_DialogBox instance;

  private UI_FloatingTextManager ftm;
  private Unit unit;
  private Vector2 pos;
  /// <summary>
  /// Pages are the lines of the content.
  /// </summary>
  private string[] pages;
  private int pageIndex;
  /// <summary>
  /// Characters shown per second; 0 shows a page at once.
  /// </summary>
  private float showSpeed;
  /// <summary>
  /// Seconds a fully shown page stays before the next; 0 waits for Next.
  /// </summary>
  private float showTime;
  private float showCount;
  private float showTime_;

  public static bool IsOpen()
  {
    return instance != null;
  }

  /// <summary>
  /// 创建一个绑定单位的对话框
  /// </summary>
  public static UI_DialogBox Create_Unit(Unit unit, string content)
  {
    UI_FloatingTextManager ftm = UI_FloatingTextManager.GetInstance();
    UI_DialogBox db = OBJ.CreateUI("UI/Game/UI_DialogBox", ftm.transform).GetComponent<UI_DialogBox>();
    db.ftm = ftm;
    db.unit = unit;
    db.pages = TextData.GetText(content).Split('\n');
    db.ShowPage(0);
    instance = db;
    return db;
  }

  public void SetShowTime(float time)
  {
    showTime = time;
  }

  public void SetShowSpeed(float speed)
  {
    showSpeed = speed;
    ShowPage(pageIndex);
  }

  /// <summary>
  /// 下一页：正在逐字显示时先显示完整页，最后一页之后关闭
  /// </summary>
  public static void Next()
  {
    if (instance == null) return;
    if (!instance.IsPageEnd())
    {
      instance.showCount = instance.pages[instance.pageIndex].Length;
      instance.text.text = instance.pages[instance.pageIndex];
      return;
    }
    if (instance.pageIndex + 1 < instance.pages.Length)
    {
      instance.ShowPage(instance.pageIndex + 1);
    }
    else
    {
      instance.Close();
    }
  }

  void ShowPage(int index)
  {
    pageIndex = index;
    showTime_ = 0;
    showCount = showSpeed > 0 ? 0 : pages[index].Length;
    text.text = pages[index].Substring(0, (int)showCount);
  }

  bool IsPageEnd()
  {
    return (int)showCount >= pages[pageIndex].Length;
  }

  void Close()
  {
    instance = null;
    Destroy(gameObject);
  }

  void OnDestroy()
  {
    if (instance == this) instance = null;
  }

  void Update()
  {
    if (!IsPageEnd())
    {
      showCount = Mathf.Clamp(showCount + showSpeed * Time.deltaTime, 0, pages[pageIndex].Length);
      text.text = pages[pageIndex].Substring(0, (int)showCount);
    }
    else if (showTime > 0)
    {
      showTime_ += Time.deltaTime;
      if (showTime_ >= showTime)
      {
        Next();
      }
    }
  }

  void LateUpdate()
  {
    // The box closes with its unit; otherwise it sits above the unit, projected like
    // UI_FloatingText.
    if (unit == null)
    {
      Close();
      return;
    }
    if (!ftm.canvasCamera || !ftm.canvasRT) return;
    Vector2 worldPos = (Vector2)unit.transform.position + unit.GetSize_Scale(new Vector2(0f, 0.5f));
    RectTransformUtility.ScreenPointToLocalPointInRectangle(ftm.canvasRT, Camera.main.WorldToScreenPoint(worldPos), ftm.canvasCamera, out pos);
    transform.localPosition = pos;
  }
}
