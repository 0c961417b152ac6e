/*
 * Teleports units that touch it with ci.tcdv up. With a targetUnit, the unit is deactivated and
 * queued to glide at speed 10 to a point beyond the target along the target's rotated up
 * direction. Each fixed step moves queued units; on arrival, a unit with pu is reactivated and
 * given dir × 200 through pu, and the entry is dropped. A non-zero targetPos instead places the
 * unit there at once, and a sound plays on each teleport.
 */
using UnityEngine;
using System.Collections.Generic;

[SkillInfo(Name = "传送门")]
public class SK_Portal : Skill, IPointing
{
    [Info(Name = "目标坐标")]
    public Vector2 targetPos;

    [Info(Name = "目标单位")]
    public Unit targetUnit;

    public class Transinformation
    {
        public Unit unit;
        public Vector2 initPos;
        public Vector2 targetPos;
        public Vector2 dir;
        public float speed;
    }

    private List<Transinformation> transinformationList = new List<Transinformation>();


    public void OnPointing(Unit target)
    {
        targetUnit = target;
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        for (int i = 0; i < transinformationList.Count; i++)
        {
            transinformationList[i].unit.SetPos(Vector2.MoveTowards(transinformationList[i].unit.Pos2D, transinformationList[i].targetPos, transinformationList[i].speed * Time.fixedDeltaTime));
            // Exact equality works because MoveTowards returns the target itself once it is within
            // one step.
            if(transinformationList[i].unit.Pos2D == transinformationList[i].targetPos)
            {
                if (transinformationList[i].unit.pu)
                {
                    transinformationList[i].unit.SetActive(true);
                    transinformationList[i].unit.pu.ClearForce();
                    transinformationList[i].unit.pu.AddForce(transinformationList[i].dir * 200);
                }
                // RemoveAt followed by i-- keeps the index on the element that shifted down.
                transinformationList.RemoveAt(i);
                i--;
            }
        }
    }

    public override void OnEnter_CollisionInfo(UnitCollider.CollisionInfo ci)
    {
        base.OnEnter_CollisionInfo(ci);
        if (ci.tcdv == Vector2.up)
        {
            if (targetUnit != null)
            {
                Vector2 dir = targetUnit.transform.TransformDirection(Vector2.up);
                // Destination is the target's pivot in direction dir, plus 0.1 along dir, plus
                // half the unit's scaled size along dir.
                Vector2 pos = targetUnit.GetPos_Pivot(dir, false) + dir * 0.1f + ci.unit.GetSize_Scale(dir * 0.5f, false);

                ci.unit.SetActive(false);

                Transinformation ti = new Transinformation();
                ti.unit = ci.unit;
                ti.initPos = ti.unit.Pos2D;
                ti.targetPos = pos;
                ti.dir = dir;
                ti.speed = 10;
                transinformationList.Add(ti);
            }

            // (0, 0) counts as unset, so the origin can't be used as a fixed destination.
            if (targetPos != default(Vector2))
            {
                ci.unit.SetPos(targetPos);
            }
            MusicManager.CreateSound(MusicManager.Get("TP"));
        }
    }
}
