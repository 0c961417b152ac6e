/*
 * A Unit that wraps a Rigidbody2D with force helpers and an event raised after each AddForce. It
 * also keeps a MinAddForceTime countdown that drops every fixed step. On death the body stops
 * being simulated; on revive it is simulated again and starts from rest.
 */
using UnityEngine;

public class PhysicsUnit : Unit
{
    public Rigidbody2D r2d;

    /// <summary>
    /// Falls by fixedDeltaTime only while positive, so it stops at zero or up to one step below it.
    /// </summary>
    float minAddForceTime;

    protected override void OnAwake()
    {
        r2d = GetComponent<Rigidbody2D>();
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

        pu = this;
    }

    protected override void OnCreateEnd()
    {
        base.OnCreateEnd();
        //重力
        r2d.gravityScale = (float)ud.rigidbodyData.gravity;
    }

    protected override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        if (minAddForceTime > 0)
        {
            minAddForceTime -= Time.fixedDeltaTime;
        }
    }

    public float MinAddForceTime
    {
        get { return minAddForceTime; }
        set { minAddForceTime = value; }
    }

    [FunctionInfo(Name = "添加力")]
    public void AddForce(Vector2 f, ForceMode2D fm = ForceMode2D.Force)
    {
        r2d.AddForce(f, fm);

        // Listeners are told after the force has been applied to the body.
        if (E_OnAddForce != null)
        {
            E_OnAddForce(f, fm);
        }
    }

    [FunctionInfo(Name = "清除力")]
    public void ClearForce()
    {
        r2d.velocity = Vector2.zero;
    }

    public delegate void D_OnAddForce(Vector2 f, ForceMode2D fm);

    public event D_OnAddForce E_OnAddForce;

    protected override void OnDeath()
    {
        base.OnDeath();

        if (r2d)
        {
            r2d.simulated = false;
        }
    }

    protected override void OnRevive()
    {
        base.OnRevive();

        if (r2d)
        {
            r2d.simulated = true;
            // The body restarts from rest on revive.
            r2d.velocity = Vector2.zero;
        }
    }
}
