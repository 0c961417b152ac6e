// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
  /// <summary>
  /// 可选中的控件：能否交互、外观的存值，以及按方向找相邻控件
  /// </summary>
  public class Selectable : UIBehaviour
  {
    /// <summary>
    /// 所有启用且激活的可选控件
    /// </summary>
    static List<Selectable> all = new List<Selectable>();

    public bool interactable = true;
    public Image image;
    public ColorBlock colors;
    public SpriteState spriteState;

    public bool IsInteractable()
    {
      // Returns only the field, whereas Unity also gives false when a parent CanvasGroup disallows
      // interaction.
      return interactable;
    }

    /// <summary>
    /// 让事件系统选中自己
    /// </summary>
    public virtual void Select()
    {
      if (EventSystem.current != null)
      {
        EventSystem.current.SetSelectedGameObject(gameObject);
      }
    }

    public Selectable FindSelectableOnUp() { return FindSelectable(0, 1); }
    public Selectable FindSelectableOnDown() { return FindSelectable(0, -1); }
    public Selectable FindSelectableOnLeft() { return FindSelectable(-1, 0); }
    public Selectable FindSelectableOnRight() { return FindSelectable(1, 0); }

    /// <summary>
    /// 从自己矩形在方向 (dx, dy) 上的边缘中点出发，找中心在该方向前方的可交互控件。
    /// 得分 = 沿方向的距离 / 距离平方，偏离方向或越远得分越低，取最高者；没有则为 null
    /// </summary>
    Selectable FindSelectable(float dx, float dy)
    {
      // This search uses world axes and an unrotated rect, whereas Unity maps the direction
      // through the control's own rotation, so results can differ for rotated controls.
      Vector2 size = Size(this);
      Vector2 c = Center(this);
      float px = c.x + dx * size.x * 0.5f;
      float py = c.y + dy * size.y * 0.5f;
      Selectable best = null;
      float bestScore = 0;
      foreach (Selectable s in all)
      {
        if (s == this || !s.IsInteractable()) continue;
        Vector2 sc = Center(s);
        float vx = sc.x - px;
        float vy = sc.y - py;
        float dot = dx * vx + dy * vy;
        if (dot <= 0) continue;
        float score = dot / (vx * vx + vy * vy);
        if (score > bestScore)
        {
          bestScore = score;
          best = s;
        }
      }
      return best;
    }

    /// <summary>
    /// 矩形在世界中的尺寸
    /// </summary>
    static Vector2 Size(Selectable s)
    {
      RectTransform rt = s.transform as RectTransform;
      if (rt == null) return new Vector2(0, 0);
      Vector3 scale = s.transform.lossyScale;
      return new Vector2(rt.rect.width * scale.x, rt.rect.height * scale.y);
    }

    /// <summary>
    /// 矩形中心在世界中的位置（由轴心位置按 pivot 偏移）
    /// </summary>
    static Vector2 Center(Selectable s)
    {
      Vector3 p = s.transform.position;
      RectTransform rt = s.transform as RectTransform;
      if (rt == null) return new Vector2(p.x, p.y);
      Vector2 size = Size(s);
      return new Vector2(p.x + (0.5f - rt.pivot.x) * size.x, p.y + (0.5f - rt.pivot.y) * size.y);
    }

    protected override void OnEnable()
    {
      base.OnEnable();
      all.Add(this);
    }

    protected override void OnDisable()
    {
      all.Remove(this);
      base.OnDisable();
    }
  }
}
