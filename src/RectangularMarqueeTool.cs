/*
 * Draws a grid-snapped selection rectangle while a touch is held and, on release, reports the 2D
 * colliders under it. TouchStart snaps the touch point into clickPos and moves the tool there.
 * While clickPos is set, Update stretches rectNode from that point to the snapped mouse position
 * each frame. TouchEnd clears clickPos and box-casts the rectangle in the editor's current depth
 * band and layer. Where hits overlap, it keeps only the one with the lowest local z. It then
 * raises E_OnSelectEnd and collapses the rectangle to zero scale. Grid sizes come from GridData
 * and are refreshed on E_OnSetGridSize, and all event subscriptions exist only while the component
 * is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using static Data;

public class RectangularMarqueeTool : MonoBehaviour
{
  /// <summary>
  /// Receives the filtered hits and the tool's world position at release.
  /// </summary>
  public delegate void D_OnSelectEnd(RaycastHit2D[] hitArray, Vector2 pos);
  public event D_OnSelectEnd E_OnSelectEnd;
  public Vector2 initSize;
  public Vector2 minSize;
  public Transform rectNode;
  public Transform rect;
  private Material rectMat;
  /// <summary>
  /// NullVector2 means no drag is in progress; Update does nothing in that state.
  /// </summary>
  private Vector2 clickPos = NullVector2;
  private UI_FloatingText ft;
  public float depth;
  /// <summary>
  /// Scratch buffer reused by every TouchEnd and emptied after each selection.
  /// </summary>
  private List<RaycastHit2D> list = new List<RaycastHit2D>();
  private ContactFilter2D cf2d = new ContactFilter2D();
  /// <summary>
  /// OverlapCollider writes at most this many results, so a hit with more than 20 overlaps has only
  /// 20 of them considered.
  /// </summary>
  private Collider2D[] c2ds = new Collider2D[20];
  /// <summary>
  /// Default hit used as a marker for entries removed from hitArray during filtering.
  /// </summary>
  private RaycastHit2D emptyHit = new RaycastHit2D();

  private void Clear()
  {
    clickPos = NullVector2;
  }

  private void OnEnable()
  {
    XTouch.GetInstance();
    XTouch.E_TouchStart += TouchStart;
    XTouch.E_TouchEnd += TouchEnd;
    GridData.E_OnSetGridSize += OnSetGridSize;
  }

  private void OnDisable()
  {
    XTouch.E_TouchStart -= TouchStart;
    XTouch.E_TouchEnd -= TouchEnd;
    GridData.E_OnSetGridSize -= OnSetGridSize;
  }

  public void Open()
  {
    Clear();
    gameObject.SetActive(true);
  }

  public void Close()
  {
    Clear();
    gameObject.SetActive(false);
  }

  private void Awake()
  {
    rectMat = rect.GetComponent<MeshRenderer>().material;
    rect.GetComponent<MeshRenderer>().sortingOrder = 100;
    // Zero scale hides the rectangle until Update gives it a size.
    rectNode.localScale = Vector3.zero;
    SetMinSizeAndInitSize();
  }

  private void Start()
  {
    ft = UI_FloatingTextManager.CreateFloatingText(string.Empty, rect);
    ft.SetFontStyle(FontStyle.Bold);
  }

  private void SetMinSizeAndInitSize()
  {
    minSize = GridData.GridSize;
    // Stored as a difference so that minSize + initSize in Update equals GridData.InitGridSize.
    initSize = GridData.InitGridSize - GridData.GridSize;
  }

  private void OnSetGridSize(Vector2 size)
  {
    SetMinSizeAndInitSize();
  }

  /// <summary>
  /// Converts a screen point to world space and rounds each axis to the nearest multiple of
  /// minSize; e.g. minSize.x 0.5 and world x 1.3 give Round(2.6) * 0.5 = 1.5. An axis whose size is
  /// zero or negative is left unsnapped, which avoids dividing by zero.
  /// </summary>
  private Vector2 PosNormalize(Vector2 pos)
  {
    pos = Camera.main.ScreenToWorldPoint(pos);

    if (minSize.x > 0)
    {
      pos.x = Mathf.Round(pos.x / minSize.x) * minSize.x;
    }

    if (minSize.y > 0)
    {
      pos.y = Mathf.Round(pos.y / minSize.y) * minSize.y;
    }

    return pos;
  }

  private void TouchStart(TouchInfo ti)
  {
    // Touches with an ID below -1 are ignored; -1 and above are handled.
    if (ti.touchID < -1) return;
    clickPos = PosNormalize(ti.initTouchPos);
    // Only x and y follow the touch; the tool keeps its own z.
    transform.position = new Vector3(clickPos.x, clickPos.y, transform.position.z);
  }

  private void TouchEnd(TouchInfo ti)
  {
    if (ti.touchID < -1) return;
    clickPos = NullVector2;
    ft.SetText(string.Empty);

    // The cast runs only when something listens and the tool is active, but the rectangle is reset
    // below in every case.
    if (E_OnSelectEnd != null && gameObject.activeSelf)
    {
      depth = GameEditor.Depth;
      LayerMask layerMask;

      // "All" selects every layer the main camera renders; any other value selects that single
      // named layer.
      if (UI_GameEditor.GetInstance().pop.CurrentLayer == "All")
      {
        layerMask = Camera.main.cullingMask;
      }
      else
      {
        layerMask = 1 << LayerMask.NameToLayer(UI_GameEditor.GetInstance().pop.CurrentLayer);
      }
      cf2d.useDepth = true;
      cf2d.useLayerMask = true;
      // Depth band is from depth - 0.99 to depth, e.g. depth 3 covers 2.01 to 3.
      cf2d.minDepth = depth - 0.99f;
      cf2d.maxDepth = depth;
      cf2d.layerMask = layerMask;
      // Direction zero with distance zero makes this an overlap test at rect.position. The size is
      // shrunk by 0.05 per axis so colliders merely touching the edge are missed, e.g. a 2x1
      // rectangle casts as 1.95x0.95.
      RaycastHit2D[] hitArray = Physics2D.BoxCastAll(rect.position, (Vector2)rectNode.localScale - new Vector2(0.05f, 0.05f), 0, Vector2.zero, 0, cf2d.layerMask, cf2d.minDepth, cf2d.maxDepth);

      for (int i = 0; i < hitArray.Length; i++)
      {
        // Skips hits blanked out while an earlier hit was processed.
        if (hitArray[i] == emptyHit)
        {
          continue;
        }
        // When a hit overlaps other colliders in the same depth band, only the one with the lowest
        // local z among the overlapping hits is kept.
        var overlapCount = hitArray[i].collider.OverlapCollider(cf2d, c2ds);

        if (overlapCount > 0)
        {
          var front = hitArray[i].collider;
          var z = front.transform.localPosition.z;

          for (int j = 0; j < overlapCount; j++)
          {
            // Only overlapping colliders that are also in hitArray can win; e.g. hit A with z 2
            // overlapping hit B with z 1 and hit C with z 3 makes B the front.
            if (z > c2ds[j].transform.localPosition.z && System.Array.Exists(hitArray, h => h.collider == c2ds[j]))
            {
              front = c2ds[j];
              z = front.transform.localPosition.z;
            }
          }

          for (int j = 0; j < hitArray.Length; j++)
          {
            for (int k = 0; k < overlapCount; k++)
            {
              // The winner is added once, though it is met once per overlapping collider and again
              // on its own turn.
              if (hitArray[j].collider == front)
              {
                if (!list.Contains(hitArray[j]))
                {
                  list.Add(hitArray[j]);
                }
              }
              else if (hitArray[j].collider == c2ds[k])
              {
                // Losing overlaps are blanked so their own turn in the outer loop is skipped and
                // they never reach the list.
                hitArray[j] = emptyHit;
              }
            }
          }
        }
        else
        {
          // A hit that overlaps nothing in the depth band and layer is kept as is.
          list.Add(hitArray[i]);
        }
      }
      // Result is copied out and the shared buffer emptied for the next selection.
      hitArray = list.ToArray();
      list.Clear();

      if (E_OnSelectEnd != null)
      {
        E_OnSelectEnd(hitArray, transform.position);
      }
    }
    rectNode.localScale = Vector3.zero;
  }

  /// <summary>
  /// Casts one zero-length ray at the centre of each minSize cell inside the rectangle, on the
  /// PlaceUnitSprite layer and the depth band below depth. Duplicates are dropped. The loop named y
  /// walks the columns along x and the one named x walks the rows along y; e.g. a 2x1 cell
  /// rectangle gives two rays.
  /// </summary>
  private RaycastHit2D[] CollisionDetection(int depth = 0)
  {
    var rectNodeScale = new Vector2(rectNode.transform.localScale.x / minSize.x, rectNode.transform.localScale.y / minSize.y);
    // Top-left corner of the rectangle: half the width to the left of rect.position and half the
    // height above it.
    var nodePosition = (Vector2)rect.position + new Vector2(rectNode.transform.localScale.x * -0.5f, rectNode.transform.localScale.y * 0.5f);
    var hitList = new List<RaycastHit2D>();

    for (int y = 0; y < rectNodeScale.x; y++)
    {
      for (int x = 0; x < rectNodeScale.y; x++)
      {
        // The extra half cell right and down moves each ray from the cell corner to the cell
        // centre.
        var ch = Physics2D.Raycast(nodePosition + new Vector2(y * minSize.x, x * -minSize.y) + new Vector2(minSize.x * 0.5f, -minSize.y * 0.5f), Vector2.zero, 0, 1 << LayerMask.NameToLayer("PlaceUnitSprite"), depth - 0.99f, depth);
        if (ch && !hitList.Contains(ch))
        {
          hitList.Add(ch);
        }
      }
    }
    var chs = hitList.ToArray();
    hitList.Clear();
    hitList = null;
    return chs;
  }

  public void Update()
  {
    Vector2 pos = Input.mousePosition;

    if (clickPos == NullVector2)
    {
      return;
    }
    pos = PosNormalize(pos);
    var toPos = pos - clickPos;
    toPos = new Vector2(toPos.x, toPos.y);
    // One InitGridSize cell, always added so the rectangle covers at least the clicked cell.
    var scale = minSize + initSize;
    var center = new Vector2(scale.x, scale.y) * 0.5f;

    // Example with scale (1,1): a drag of (2,-3) becomes toPos (3,-4). rectNode.localPosition
    // becomes (-0.5,0.5), rect.localPosition becomes (0.5,-0.5) and the scale becomes (3,4).
    if (toPos.x >= 0)
    {
      toPos.x += scale.x;
      center.x *= -1;
    }
    else
    {
      toPos.x -= scale.x;
    }

    if (toPos.y <= 0)
    {
      toPos.y -= scale.y;
    }
    else
    {
      center.y *= -1;
      toPos.y += scale.y;
    }
    // rectNode is offset by half a cell, signed against the drag direction on each axis.
    rectNode.localPosition = center;
    // rect gets plus or minus 0.5 per axis, signed toward the drag direction.
    center = Vector2.one * 0.5f;

    if (toPos.x < 0)
    {
      center.x *= -1;
    }

    if (toPos.y < 0)
    {
      center.y *= -1;
    }
    rect.localPosition = center;
    // Absolute values keep the scale positive whichever way the drag went.
    rectNode.localScale = new Vector3(Mathf.Abs(toPos.x), Mathf.Abs(toPos.y), 1);
  }
}
