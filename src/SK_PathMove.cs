/*
 * Moves a unit kinematically along a chain of PathNode components. The start node is the pointed
 * unit's PathNode, or else the first one found by a raycast from the unit's collider; the node
 * after it becomes the first target. Each fixed step moves toward the current node and, on
 * arrival, advances through Next or Last, reversing at the chain's ends when loop is set. With
 * isCollisionRun the unit waits until a matching unit collides with ci.cdv up, then shows the
 * remaining distance as floating text.
 */
using UnityEngine;
using System.Collections.Generic;

[SkillInfo(Name = "路径移动")]
public class SK_PathMove : Skill, IPointing
{
    [Info(Name = "移动速度")]
    public float speed = 1.5f;

    [Info(Name = "初始路径节点")]
    public Unit initNodeUnit;

    public PathNode currentNode;

    [Info(Name = "循环回原点停止")]
    public bool loopEndStop = false;

    [Info(Name = "是否循环")]
    public bool loop = true;

    [Info(Name = "是否触碰运行")]
    public bool isCollisionRun;

    [Info(Name = "触碰运行允许单位")]
    public string collisionTargetType = "Player";

    [Info(Name = "使用反向移动")]
    public bool useReverseMove = false;

    private bool isRun = true;

    private Vector2 initPos;
    /// <summary>
    /// The first target after start. Re restores it, and loopEndStop compares against it.
    /// </summary>
    private PathNode reInitNode;

    private bool initUseReverseMove;

    [Info(Name = "使用漂浮文字")]
    public bool useFT = true;
    [Info(Name = "漂浮文字位置")]
    public Vector2 ftPos = new Vector2(0, -1);
    [Info(Name = "漂浮文字偏移")]
    public Vector2 ftOffset = new Vector2(0, 0.25f);
    private UI_FloatingText ft;

    private List<Unit> list = new List<Unit>();

    public void OnPointing(Unit unit)
    {
        initNodeUnit = unit;
    }

    protected override void OnStart_()
    {
        initPos = unit.GetPos();

        initUseReverseMove = useReverseMove;

        if(isCollisionRun)
        {
            isRun = false;
        }
        if (r2d)
        {
            r2d.isKinematic = true;
        }
        if (initNodeUnit != null)
        {
            currentNode = initNodeUnit.GetComponent<PathNode>();

            if (currentNode != null)
            {
                SetInitNode(currentNode);

                return;
            }
        }

        RaycastHit2D[] hits = new RaycastHit2D[100];
        int count = uc.c2d.Raycast(Vector2.zero, hits);

        for (int i = 0; i < count; i++)
        {
            currentNode = hits[i].collider.gameObject.GetComponentInParent<PathNode>();
            if (currentNode != null)
            {
                SetInitNode(currentNode);
                break;
            }
        }
    }

    private void SetInitNode(PathNode pn)
    {
        if (pn == null)
        {
            return;
        }
        currentNode = pn;
        // Advances once at start, so the unit heads for the node after the one it sits on.
        UpdateCurrentNode();

        reInitNode = currentNode;
    }

    public override void OnEnter_CollisionInfo(UnitCollider.CollisionInfo ci)
    {
        base.OnEnter_CollisionInfo(ci);
        if (ci.cdv == Vector2.up && TargetDetection(ci.unit, collisionTargetType))
        {
            isRun = true;

            if (list.Contains(ci.unit) == false)
            {
                list.Add(ci.unit);
            }
            if (ft == null && useFT == true)
            {
                ft = UI_FloatingTextManager.CreateFloatingText("", unit.transform);

                ft.SetOffset(unit.GetSize_Scale(ftPos) + ftOffset);
            }
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);
        if (list.Contains(targetUnit))
        {
            list.Remove(targetUnit);
        }
        // The text is deleted only once no unit remains in list.
        if (list.Count <= 0)
        {
            if (ft)
            {
                ft.Delete();
            }
        }
    }

    public override void OnReGame()
    {
        base.OnRevive();
        if (list.Count <= 0)
        {
            // Only collision-run movers reset, and only when no unit is in list.
            if ( isCollisionRun)
            {
                Re();
            }
        }
    }

    private void Re()
    {
        unit.SetPos(initPos);
        isRun = false;
        currentNode = reInitNode;

        useReverseMove = initUseReverseMove;

    }

    public override void OnFixedUpdate_IC()
    {
        if(isRun == false)
        {
            if (ft)
            {
                ft.Delete();
            }
            return;
        }

        base.OnFixedUpdate_IC();
        if (currentNode)
        {
            // Snaps when within one step (speed × fixedDeltaTime), e.g. 1.5 × 0.02 = 0.03 units,
            // so the unit lands exactly on the node instead of passing it.
            if (Vector2.Distance(unit.GetPos(), currentNode.GetPos()) <= speed * Time.fixedDeltaTime)
            {
                unit.SetPos(currentNode.GetPos());
                UpdateCurrentNode();
                if (loopEndStop)
                {
                    // Stops when the next target is again reInitNode; e.g. in a closed chain
                    // A→B→C→A started at A, it stops on arriving back at A.
                    if (currentNode == reInitNode)
                    {
                        isRun = false;
                    }
                }
            }
            else
            {
                unit.SetPos(Vector2.MoveTowards(transform.position, currentNode.GetPos(), speed * Time.deltaTime));
                if (ft)
                {
                    // The distance is rounded to whole units ("f0"), so 2.6 shows as 3.
                    ft.SetText(Vector2.Distance(unit.GetPos(), currentNode.GetPos()).ToString("f0"));
                }
            }
        }
        else
        {
            if (ft)
            {
                ft.Delete();
            }
        }
    }

    private void UpdateCurrentNode()
    {
        if (currentNode == null)
        {
            return;
        }
        // At an end of the chain with loop set, the direction flips and the neighbour on the other
        // side is taken. Example going forward along A→B→C: at C, Next is null, so useReverseMove
        // turns true and B becomes the target. Without loop, currentNode becomes null and movement
        // stops.
        if (useReverseMove)
        {
            PathNode pn = currentNode.Last;
            if (pn == null && loop)
            {
                useReverseMove = false;
                pn = currentNode.Next;
            }
            currentNode = pn;
        }
        else
        {
            PathNode pn = currentNode.Next;
            if (pn == null && loop)
            {
                useReverseMove = true;
                pn = currentNode.Last;
            }
            currentNode = pn;
        }
    }
}
