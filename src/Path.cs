/*
 * Holds an ordered list of PathNode children that are also chained through Last/Next, with an
 * optional link from the last node back to the first. Create builds an empty Path, optionally
 * parented under a Level and registered in its pathList. Create(PathData) adds nodes from saved
 * positions and then applies the loop flag. AddNode, DeleteNode and the IsLoop setter each reapply
 * SetLoop so the closing link follows whichever node is now last.
 */
using System.Collections.Generic;
using UnityEngine;

public class Path : MonoBehaviour
{
  public Level level;

  private bool isLoop;
  private bool isPathMove;
  public bool IsLoop
  {
    get
    {
      return isLoop;
    }
    set
    {
      isLoop = value;
      SetLoop(isLoop);
    }
  }
  public bool IsPathMove
  {
    get
    {
      return isPathMove;
    }
    set
    {
      isPathMove = value;
    }
  }

  public List<PathNode> list = new List<PathNode>();

  void Start()
  {
    transform.position = new Vector3(0, 0, -5);
  }

  public void OpenNodeControl()
  {
    for (int i = 0; i < list.Count; i++)
    {
      list[i].canControl = true;
    }
  }

  public void CloseNodeControl()
  {
    for (int i = 0; i < list.Count; i++)
    {
      list[i].canControl = false;
    }
  }

  public void SetAlpha(float a)
  {
    for (int i = 0; i < list.Count; i++)
    {
      SpriteRenderer[] sprites = list[i].GetComponentsInChildren<SpriteRenderer>();
      for (int j = 0; j < sprites.Length; j++)
      {
        Color color = sprites[j].color;
        color.a = a;
        sprites[j].color = color;
      }
    }
  }

  public static Path Create(Level level = null)
  {
    Path path = new GameObject("Path").AddComponent<Path>();
    // Unity's bool conversion makes a null or destroyed Level skip the parenting and registration.
    if (level)
    {
      path.level = level;
      path.transform.SetParent(level.transform);
      level.pathList.Add(path);
    }
    return path;
  }

  public static Path Create(PathData pd, Level level = null)
  {
    Path path = Create(level);    
    for (int i = 0; i < pd.pndArray.Length; i++)
    {
      path.AddNode(pd.pndArray[i].pos.ToVecotr3());
    }
    // The loop flag is set after all nodes exist, so the closing link reaches the real last node.
    path.IsLoop = pd.isLoop;    
    return path;
  }

  public void Delete()
  {
    if (level)
    {
      level.pathList.Remove(this);
    }
    Destroy(gameObject);
  }

  public void DeleteNode(PathNode pn)
  {
    // Neighbours are joined around the removed node before it is destroyed. The remaining nodes
    // are then renamed to their new list indices.
    if (list.Contains(pn))
    {
      list.Remove(pn);
      if (pn.Last != null)
      {
        pn.Last.Next = pn.Next;
      }
      if (pn.Next != null)
      {
        pn.Next.Last = pn.Last;
      }
      // Reapplied so a looping path closes from the last node back to the new first one.
      SetLoop(isLoop);
      for (int i = 0; i < list.Count; i++)
      {
        list[i].name = i.ToString();
      }
      Destroy(pn.gameObject);
    }
  }

  public void AddNode(Vector2 pos, int index = -1)
  {
    PathNode pn = PathNode.Create(pos);
    pn.path = this;
    if (list.Count <= 0)
    {
      transform.position = pn.transform.position;
    }
    pn.transform.SetParent(transform);
    pn.transform.position = pos;
    // Each node's name is its list index when it is added, and DeleteNode renumbers the names
    // afterwards.
    pn.name = list.Count.ToString();
    if (index < 0)
    {
      // By default the new node is linked after the current last node. An explicit index links it
      // after that node instead.
      index = list.Count - 1;
    }
    if (list.Count >= 1)
    {
      list[index].Next = pn;
      pn.Last = list[index];
    }
    list.Add(pn);
    SetLoop(isLoop);
  }

  private void SetLoop(bool loop)
  {
    if (loop)
    {
      // At least two nodes are needed to close a loop, so a single node is never linked to itself.
      // For example, with nodes 0, 1 and 2, node 2's Next becomes node 0.
      if (list.Count >= 2)
      {
        list[list.Count - 1].Next = list[0];
      }
    }
    else
    {
      if (list.Count >= 1)
      {
        list[list.Count - 1].Next = null;
      }
    }
  }
}
