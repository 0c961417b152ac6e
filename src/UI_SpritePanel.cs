/*
 * Builds a picker from every sprite data entry that SpriteManager reports and shows it through
 * UI_Panel. When a frame is picked, the panel destroys itself and passes that frame's SpriteData
 * to the callback given to Create.
 */
using UnityEngine;

/// <summary>
/// 图片选择面板：列出游戏的所有图片，选中一张后回调并关闭
/// </summary>
public class UI_SpritePanel : MonoBehaviour
{
  public UI_SelectPanel sp;

  public delegate void D_OnSelectSprite(SpriteData sd);
  private D_OnSelectSprite callback;

  void Awake()
  {
    sp.autoSelect = false;
    sp.E_OnSelect += OnSelect;
  }

  public static UI_SpritePanel Create(D_OnSelectSprite callback)
  {
    UI_SpritePanel spp = OBJ.CreateUI("UI/GameEditor/UI_SpritePanel").GetComponent<UI_SpritePanel>();
    spp.callback = callback;
    spp.Load();
    UI_Panel.Create(spp.transform, UI_Panel.PanelMode.Common);
    return spp;
  }

  private void Load()
  {
    SpriteData[] sds = SpriteManager.GetAllSpriteData();
    for (int i = 0; i < sds.Length; i++)
    {
      UI_SelectFrame sf = sp.Add(sds[i].name);
      sf.SetObject(sds[i].GetSprite(), sds[i].name);
      // The SpriteData is kept on the frame so OnSelect can cast it back from sf.obj.
      sf.obj = sds[i];
    }
  }

  private void OnSelect(UI_SelectFrame sf)
  {
    Close();
    if (callback != null) callback((SpriteData)sf.obj);
  }

  public void Close()
  {
    Destroy(gameObject);
  }
}
