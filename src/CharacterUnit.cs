/*
 * A physics character that turns a stored move vector into a Move state and directional animation
 * clips, and loses hit points until it is killed. SetMoveValue only records the vector.
 * RunMoveBehavior runs from OnFixedUpdate and compares that vector with the last one it applied,
 * so a clip is chosen only when the direction changes. Damage works on the lazily created CA.
 * OnDeath zeroes the move vector so a later RunMoveBehavior will see a stop.
 */
using UnityEngine;

public class CharacterUnit : PhysicsUnit
{
    /// <summary>
    /// Created on the first read of CA, so hp and moveSpeed are 0 until something sets them.
    /// </summary>
    private CharacterAttribute ca;
    private Vector2 moveValue;
    private Vector2 lastMoveValue;

    [Info(Name = "触发的角色单位")]
    public static CharacterUnit triggetCU;

    public CharacterAttribute CA
    {
        get
        {
            if (ca == null)
            {
                ca = new CharacterAttribute();
            }

            return ca;
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        r2d.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
    }

    protected override void OnStart()
    {
        base.OnStart();

        cu = this;
    }

    protected override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        RunBehavior();
    }

    void RunBehavior()
    {
        RunMoveBehavior();
    }

    [FunctionInfo(Name = "设置移动值", Text = "设置·的移动值为·")]
    public void SetMoveValue(Vector2 moveValue)
    {
        this.moveValue = moveValue;
    }

    [FunctionInfo(Name = "移动值")]
    public Vector2 MoveValue { get { return moveValue; } }

    void RunMoveBehavior()
    {
        // Fires the RunMoveBehavior unit event on every fixed step while Move is present, before
        // this step's change is handled.
        if (ContainsState(UnitStateType.Move))
        {
            RunUnitEvnet(UnitEvent.RunMoveBehavior);
        }

        //与上一次的方向值不一样
        if (moveValue != lastMoveValue)
        {
            AddState(UnitStateType.Move);

            if (ua != null)
            {
                //x大于0-右
                if (moveValue.x > 0.25f)
                {
                    if (ua.ContainsAnimation("MoveRight"))
                    {
                        ua.AddPlay("MoveRight");
                        SetFlipX(false);
                    }
                    else if (ua.ContainsAnimation("MoveLeft"))
                    {
                        ua.AddPlay("MoveLeft");
                        SetFlipX(true);
                    }
                }
                //x小于0-左
                else if (moveValue.x < -0.25f)
                {
                    if (ua.ContainsAnimation("MoveLeft"))
                    {
                        ua.AddPlay("MoveLeft");
                        SetFlipX(false);
                    }
                    else if (ua.ContainsAnimation("MoveRight"))
                    {
                        ua.AddPlay("MoveRight");
                        SetFlipX(true);
                    }
                }
                //y点大于0.25
                else if (moveValue.y > 0.25f)
                {
                    ua.AddPlay("MoveUp");
                }
                //y点小于-0.25
                else if (moveValue.y < -0.25f)
                {
                    ua.AddPlay("MoveDown");
                }
            }

            lastMoveValue = moveValue;
        }
        //与上一次的方向一样,移动值为0
        else if (moveValue == Vector2.zero && GetState(UnitStateType.Move) != null)
        {
            RemoveState(UnitStateType.Move);

            if (ua != null)
            {
                ua.EndPlayTag("Move");
            }
        }
    }

    [Info(Name = "造成伤害", Text = "使·受到·伤害")]
    public void Damage(DamageData dd)
    {
        // A negative damage value raises hp.
        CA.hp -= dd.GetDamageValue() * 1f;

        // Kill runs whenever hp ends at or below zero, including on a unit whose hp was never set.
        if (CA.hp <= 0)
        {
            Kill();
        }
    }

    protected override void OnDeath()
    {
        base.OnDeath();

        SetMoveValue(Vector2.zero);
    }

}
