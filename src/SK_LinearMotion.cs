/*
 * Moves a unit in a straight line along v and turns it round. Hitting something on the side it
 * moves toward, or finding no solid collider just ahead and below, stops it for
 * collisionReversalTime seconds, after which v is negated and motion resumes. RunMoveBehavior
 * applies the move value on each physics step.
 */
using UnityEngine;

public class SK_LinearMotion : BehaviorSkill {

    [Info(Name = "移动方向")]
    public Vector2 v = new Vector2(1,0);

    [Info(Name = "碰撞后反向移动")]
    public bool isCollisionReversal = true;

    [Info(Name = "碰撞后反向移动所需时间")]
    public float collisionReversalTime = 1;

    /// <summary>
    /// Pause countdown; zero or less means moving, and only then does OnUpdate run the edge probe.
    /// </summary>
    private float collisionReversalTime_;

    protected override void OnInit()
    {
        base.OnInit();
        StartMove();
    }

    void StartMove()
    {
        if (cu)
        {
            cu.SetMoveValue(v);
        }
    }

    void EndMove()
    {
        if (cu)
        {
            cu.SetMoveValue(Vector2.zero);
        }
    }

    void ReversalMove()
    {
        collisionReversalTime_ = collisionReversalTime;
        EndMove();
    }

    public override void OnEnter_CollisionInfo(UnitCollider.CollisionInfo ci)
    {
        if (!TargetDetection(ci.unit))
            return;

        base.OnEnter_CollisionInfo(ci);
        // Reverses only on contact in the direction of travel: with v = (1,0) a Right contact
        // reverses, a Left one does not.
        if (ci.cd == UnitCollider.CollisionInfo.CollisionDirection.Left && v.x < 0 ||
        ci.cd == UnitCollider.CollisionInfo.CollisionDirection.Right && v.x > 0 ||
        ci.cd == UnitCollider.CollisionInfo.CollisionDirection.Up && v.y > 0 ||
        ci.cd == UnitCollider.CollisionInfo.CollisionDirection.Down && v.y < 0)
        {
            ReversalMove();
        }
    }

    public Vector2[] vs;
    public float[] dsa;
    public Unit[] asd; 

    public override void OnUpdate()
    {
        {
            if (collisionReversalTime_ > 0)
            {
                collisionReversalTime_ -= Time.deltaTime;
                // Example: with collisionReversalTime 1, v (1,0) becomes (-1,0) about one second
                // after the stop, and the probe below runs again in the same call.
                if (collisionReversalTime_ <= 0)
                {
                    v *= -1;
                    StartMove();
                }
            }
            if (collisionReversalTime_ <= 0)
            {
                // Zero-direction cast, so it only finds colliders overlapping a circle of radius
                // 0.05 at the pivot point for (v.x, -1), shifted by 0.03 times v.x along x.
                RaycastHit2D[] hits = Physics2D.CircleCastAll(unit.GetPos_Pivot(new Vector2(v.x, -1), true) + new Vector2(0.03f * v.x, 0), 0.05f, Vector2.zero);
                if (hits.Length > 0)
                {
                    // Stays true only when every hit is a trigger; one solid collider keeps the
                    // unit moving.
                    bool hasBlock = true;
                    for (int i = 0; i < hits.Length; i++)
                    {
                        if (!hits[i].collider.isTrigger)
                        {
                            hasBlock = false;
                            break;
                        }
                    }
                    if (hasBlock)
                    {
                        ReversalMove();
                    }
                }
                else
                {
                    ReversalMove();
                }
            }
        }
    }

    protected override void RunMoveBehavior()
    {
        base.RunMoveBehavior();
        // Advances the position by cu.MoveValue times fixedDeltaTime per call: a move value of
        // (1,0) with 0.02 s steps moves 0.02 along x.
        unit.SetPos(unit.GetPos(0) + cu.MoveValue * Time.fixedDeltaTime);
    }
}
