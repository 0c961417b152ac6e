/*
 * One waypoint of a Path, spawned from the "Tool/PathNode" prefab, with serialized Last/Next links
 * that Path maintains as a chain. Path toggles canControl on all of its nodes together.
 */
using UnityEngine;

public class PathNode : MonoBehaviour
{
  public Path path;
  public GameObject arrow;

  public TextMesh text;

  [SerializeField]
  private PathNode last;
  [SerializeField]
  private PathNode next;

  public bool canControl = true;

  public PathNode Last
  {
    get
    {
      return last;
    }
    set
    {
      last = value;
    }
  }
  public PathNode Next
  {
    get
    {
      return next;
    }
    set
    {
      next = value;
    }
  }

  private void Awake()
  {
  }

  public Vector2 GetPos()
  {
    // Drops the z coordinate of the node's world position.
    return transform.position;
  }

  public static PathNode Create(Vector2 pos)
  {
    PathNode pn = OBJ.Create("Tool/PathNode").GetComponent<PathNode>();
    return pn;
  }
}
