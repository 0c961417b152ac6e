using UnityEngine;

[SkillInfo(Name = "直线移动")]
public class SK_LineMove : Skill
{
    [Info(Name = "移动速度")]
    public float speed;
    [Info(Name = "移动角度")]
    public float angle;

    /// <summary>
    /// The unit is rotated once at init; speed is then applied along its local up axis.
    /// </summary>
    protected override void OnInit()
    {
        unit.transform.eulerAngles = new Vector3(0, 0, angle);
    }

    public override void OnFixedUpdate_IC()
    {
        if (r2d)
        {
            // With a Rigidbody2D the velocity is set along the local up axis, as Translate moves.
            r2d.velocity = unit.transform.TransformDirection(new Vector3(0, speed));
        }
        else unit.transform.Translate(new Vector3(0, speed) * Time.fixedDeltaTime);
    }
}
