/*
 * A Unit with a Rigidbody2D that keeps a list of units now touching it and limits how many
 * AddForce calls apply per fixed step. Collision and trigger events from the UnitSprite both feed
 * the same enter and exit handlers. When the unit is disabled, it removes itself from the lists of
 * the MovingUnits it touches. The force counter is reset in OnFixedUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovingUnit : Unit
{
    public Rigidbody2D r2d;

    /// <summary>
    /// Counts the AddForce calls that went through since the last fixed step.
    /// </summary>
    int addForceNumber = 0;

    /// <summary>
    /// Units touching this one, held without duplicates.
    /// </summary>
    public List<Unit> collisionUnitList = new List<Unit>();

    protected override void OnAwake()
    {
        r2d = GetComponent<Rigidbody2D>();
        // A body added here gets drag 1 and fixed rotation; an existing component keeps its own
        // settings.
        if (!r2d)
        {
            r2d = gameObject.AddComponent<Rigidbody2D>();
            r2d.drag = 1f;
            r2d.freezeRotation = true;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();

        us.E_OnCollisionUnitEnter += new UnitSprite.D_OnCollideUnit(OnCollisionUnitEnter);
        us.E_OnCollisionUnitExit += new UnitSprite.D_OnCollideUnit(OnCollisionUnitExit);

        us.E_OnTriggerUnitEnter += new UnitSprite.D_OnCollideUnit(OnCollisionUnitEnter);
        us.E_OnTriggerUnitExit += new UnitSprite.D_OnCollideUnit(OnCollisionUnitExit);
    }

    protected override void OnCreateEnd()
    {
        base.OnCreateEnd();
        //重力
        if (ud != null && ud.rigidbodyData != null)
        {
            r2d.gravityScale = (float)ud.rigidbodyData.gravity;
            r2d.bodyType = ud.rigidbodyData.type;
        }
    }

    void OnEnable()
    {
        collisionUnitList.Clear();
    }

    void OnDisable()
    {
        // Each touching MovingUnit drops this unit from its own list, so no list keeps a disabled
        // unit; then the local list is emptied.
        for (int i = 0; i < collisionUnitList.Count; i++)
        {
            if (collisionUnitList[i] as MovingUnit)
            {
                ((MovingUnit)collisionUnitList[i]).OnCollisionUnitExit(this);
            }
        }

        collisionUnitList.Clear();
    }

    void OnCollisionUnitEnter(Unit unit)
    {
        if (!collisionUnitList.Contains(unit)) { collisionUnitList.Add(unit); }
    }

    void OnCollisionUnitExit(Unit unit)
    {
        if (collisionUnitList.Contains(unit)) { collisionUnitList.Remove(unit); }
    }

    public virtual void ClearForce(bool x = true, bool y = true)
    {
        if (x)
        {
            r2d.velocity = new Vector2(0, r2d.velocity.y);
        }
        if (y)
        {
            r2d.velocity = new Vector2(r2d.velocity.x, 0);
        }
    }

    public void AddForce(Vector2 force, int maxForceNumber = 0)
    {
        // Up to maxForceNumber + 1 calls apply per fixed step. With the default 0, the first call
        // passes (0 <= 0) and raises the count to 1, and the later calls in that step are skipped.
        if (addForceNumber <= maxForceNumber)
        {
            //添加力
            r2d.AddForce(force);
            addForceNumber++;
        }
    }

    protected override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        // Reset after base processing, so each step's limit counts from zero.
        addForceNumber = 0;
    }

    public void ClearVelocity()
    {
        ClearVelocityX();
        ClearVelocityY();
    }

    public void ClearVelocityX()
    {
        r2d.velocity = new Vector2(0, r2d.velocity.y);
    }

    public void ClearVelocityY()
    {
        r2d.velocity = new Vector2(r2d.velocity.x, 0);
    }

}
