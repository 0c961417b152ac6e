/*
 * Editor row bound to one AnimationInfoData, whose fields are edited directly. Create copies the
 * name, play time and loop into the inputs and builds the sprite images; OnInputEnd writes the
 * inputs back. Adding a sprite opens a sprite panel, whose choice is appended to the existing
 * sequence. Every sequence change goes through SetSpriteArray, which updates aid, rebuilds the
 * images and then notifies the owner.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 动画框：动画编辑器中的一个动画（名称、播放时间、循环和图片序列），直接修改 aid
/// </summary>
public class UI_AnimationFrame : MonoBehaviour
{
  public InputField nameInputField;
  public InputField playTimeInputField;
  public Toggle loopToggle;
  /// <summary>
  /// 图片序列
  /// </summary>
  public GridLayoutGroup grid;

  public AnimationInfoData aid;

  private List<Image> spriteImageList = new List<Image>();

  public delegate void D_OnDelete(UI_AnimationFrame af);
  public D_OnDelete De_OnDelete;
  /// <summary>
  /// 图片序列改变后调用
  /// </summary>
  public Data.D_Void De_OnSetAnimationEnd;

  public static UI_AnimationFrame Create(RectTransform parent, AnimationInfoData aid)
  {
    UI_AnimationFrame af = OBJ.CreateUI("UI/GameEditor/AnimationFrame", parent).GetComponent<UI_AnimationFrame>();
    af.aid = aid;
    af.nameInputField.text = aid.name;
    af.playTimeInputField.text = aid.playTime.ToString();
    af.loopToggle.isOn = aid.loop;
    // aid must be set before this call because UpdateSprites reads its sprites.
    af.UpdateSprites();
    return af;
  }

  /// <summary>
  /// Text that is not a number keeps the old play time.
  /// </summary>
  public void OnInputEnd()
  {
    aid.name = nameInputField.text;
    double t;
    if (double.TryParse(playTimeInputField.text, out t)) aid.playTime = t;
    aid.loop = loopToggle.isOn;
  }

  /// <summary>
  /// 在序列末尾添加一张图片
  /// </summary>
  public void OnClickAddSprite()
  {
    UI_SpritePanel.Create(OnSelectSprite);
  }

  private void OnSelectSprite(SpriteData sd)
  {
    // Paths with no sprite data (the new entry's "Null") are dropped.
    List<SpriteData> sds = new List<SpriteData>();
    for (int i = 0; i < aid.iconPath.Length; i++)
    {
      SpriteData sd_ = GameData.GetInstance().spda.GetSpriteData(aid.iconPath[i]);
      if (sd_ != null) sds.Add(sd_);
    }
    // The chosen sprite always goes at the end, after the rebuilt existing ones.
    sds.Add(sd);
    SetSpriteArray(sds.ToArray());
  }

  /// <summary>
  /// 清空图片序列
  /// </summary>
  public void OnClickClearSprite()
  {
    SetSpriteArray(new SpriteData[0]);
  }

  private void SetSpriteArray(SpriteData[] sds)
  {
    aid.SetSpriteArray(sds);
    UpdateSprites();
    // The owner is notified only after aid and the images both reflect the new sequence.
    if (De_OnSetAnimationEnd != null) De_OnSetAnimationEnd();
  }

  private void UpdateSprites()
  {
    // Old images are destroyed at the end of the frame, but the list is cleared now so the rebuild
    // starts empty.
    for (int i = 0; i < spriteImageList.Count; i++)
    {
      Destroy(spriteImageList[i].gameObject);
    }
    spriteImageList.Clear();
    Sprite[] sps = aid.GetSpriteArray();
    for (int i = 0; i < sps.Length; i++)
    {
      Image image = new GameObject("Sprite").AddComponent<Image>();
      image.sprite = sps[i];
      // Parenting to the grid lets its layout place the images in sequence order.
      image.transform.SetParent(grid.transform);
      spriteImageList.Add(image);
    }
  }

  /// <summary>
  /// 删除该动画
  /// </summary>
  public void OnClickDelete()
  {
    // The owner hears of the deletion while this object is still alive, so it can drop its
    // reference first.
    if (De_OnDelete != null) De_OnDelete(this);
    Destroy(gameObject);
  }
}
