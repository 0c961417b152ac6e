/*
 * Drives the player from input. AxisMotion stores the axis and passes a move value to
 * CharacterUnit. KeyInputStart jumps. OnFixedUpdate writes the velocity each physics step,
 * including ice sliding and climbing. Jumps are counted until a landing resets the count. After
 * each jump, SK_JumpRegion and SK_ResetJumpTimes skills on units being touched may change that
 * count. Climbing turns gravity off and lets the vertical axis move the unit.
 */
using UnityEngine;

/// <summary>
/// 玩家控制
/// 方向键移动(通过CharacterUnit的移动值),跳跃键跳跃(落地前最多跳maxJumpCount次),
/// 攀爬时不受重力,方向键上下移动
/// 跳跃时通知游戏(Game.OnPlayerJump)以及接触到的跳跃区域、跳跃重置次数技能
/// </summary>
[SkillInfo(Name = "玩家控制")]
public class SK_PlayerControl : Skill
{
  [Info(Name = "移动速度")]
  public float moveSpeed = 4;
  [Info(Name = "跳跃速度")]
  public float jumpSpeed = 8;
  [Info(Name = "最大跳跃次数")]
  public int maxJumpCount = 2;
  [Info(Name = "攀爬速度")]
  public float climbSpeed = 2;
  [Info(Name = "跳跃按键")]
  public ControlKey jumpCK = ControlKey.Jump;

  /// <summary>
  /// 落地后已经跳跃的次数
  /// </summary>
  private int currentJumpCount;
  /// <summary>
  /// While false, Jump does nothing, not even leave the climbing state.
  /// </summary>
  private bool jumpActive = true;
  private bool isClimbing;
  /// <summary>
  /// The Rigidbody2D gravity read once in OnInit. Leaving the climbing state puts it back.
  /// </summary>
  private float initGravityScale;
  private Vector2 axis;

  protected override void SetControlKey()
  {
    base.SetControlKey();
    AddControlKey(jumpCK);
  }

  protected override void OnInit()
  {
    base.OnInit();
    if (r2d)
    {
      initGravityScale = r2d.gravityScale;
    }
  }

  public void SetCurrentJumpCount(int count)
  {
    currentJumpCount = count;
  }

  public int GetCurrentJumpCount()
  {
    return currentJumpCount;
  }

  /// <summary>
  /// 设置是否可以跳跃
  /// </summary>
  public void SetJumpActive(bool be)
  {
    jumpActive = be;
  }

  /// <summary>
  /// 设置攀爬状态:攀爬时不受重力
  /// </summary>
  public void SetClimbingState(bool be)
  {
    isClimbing = be;
    if (r2d)
    {
      // Zero gravity and zero velocity hold the unit in place on the climbable. Leaving restores
      // the saved gravity and also stops the unit.
      r2d.gravityScale = be ? 0 : initGravityScale;
      r2d.velocity = Vector2.zero;
    }
    if (be)
    {
      // Starting to climb refunds every jump, so a full set of jumps is available from the climb.
      currentJumpCount = 0;
      unit.AddPlay("Climb");
    }
    else
    {
      unit.EndPlay("Climb");
    }
  }

  public bool GetClimbingState()
  {
    return isClimbing;
  }

  public override void AxisMotion(Vector2 axis)
  {
    base.AxisMotion(axis);
    this.axis = axis;
    if (cu)
    {
      // Vertical movement is passed on only while climbing. Otherwise y is 0, leaving gravity and
      // jumping to the Rigidbody2D.
      cu.SetMoveValue(new Vector2(axis.x * moveSpeed, isClimbing ? axis.y * climbSpeed : 0));
    }
  }

  public override void KeyInputStart()
  {
    base.KeyInputStart();
    Jump();
  }

  /// <summary>
  /// 跳跃:先计入跳跃次数,再通知接触到的跳跃相关技能(它们可以改写次数)
  /// </summary>
  private void Jump()
  {
    if (!jumpActive || !r2d)
    {
      return;
    }
    if (isClimbing)
    {
      // A jump first leaves the climbing state, restoring gravity, and then goes on to the normal
      // count check.
      SetClimbingState(false);
    }
    if (currentJumpCount >= maxJumpCount)
    {
      return;
    }
    // Counted before the touching skills are notified, so they see and may overwrite the new
    // count.
    currentJumpCount++;
    // Only the vertical speed is set. Horizontal speed is left to OnFixedUpdate.
    r2d.velocity = new Vector2(r2d.velocity.x, jumpSpeed);
    unit.AddPlay("JumpUp");
    Game.OnPlayerJump();

    if (uc)
    {
      Unit[] units = uc.GetAllCollisionUnit();
      for (int i = 0; i < units.Length; i++)
      {
        if (!units[i])
        {
          continue;
        }
        Skill[] sks = units[i].GetAllSkill();
        for (int j = 0; j < sks.Length; j++)
        {
          if (sks[j] is SK_JumpRegion)
          {
            ((SK_JumpRegion)sks[j]).OnJump(this);
          }
          else if (sks[j] is SK_ResetJumpTimes)
          {
            ((SK_ResetJumpTimes)sks[j]).OnJump(this);
          }
        }
      }
    }
  }

  /// <summary>
  /// 每个物理帧按移动值设置速度,落地时重置跳跃次数并更新跳跃动作
  /// </summary>
  public override void OnFixedUpdate()
  {
    base.OnFixedUpdate();
    if (!r2d)
    {
      return;
    }
    Vector2 v = r2d.velocity;
    // Horizontal speed comes from the stored axis on every physics step.
    v.x = axis.x * moveSpeed;
    // 站在冰上时滑行
    UnitCollider.CollisionInfo down = uc ? uc.GetCollisionInfo(new Vector2(0, -1)) : null;
    SK_Ice ice = down != null && down.unit ? (SK_Ice)down.unit.GetSkill(typeof(SK_Ice)) : null;
    if (ice)
    {
      // On ice, Slide gets the current speed, the target speed and moveSpeed, and its result
      // replaces the target speed.
      v.x = ice.Slide(r2d.velocity.x, v.x, moveSpeed);
    }
    if (isClimbing)
    {
      v.y = axis.y * climbSpeed;
    }
    r2d.velocity = v;

    if (isClimbing)
    {
      return;
    }
    // 单向平台(被效应器使用的碰撞体)不计入IsCollisionDown,站在上面时由下方的碰撞信息得知
    if (uc && (uc.IsCollisionDown || down != null) && v.y <= 0)
    {
      currentJumpCount = 0;
      if (unit.ua)
      {
        unit.ua.EndPlayTag("Jump");
      }
    }
    else if (v.y < 0)
    {
      // Falling with nothing below switches to the fall animation.
      unit.AddPlay("JumpFall");
    }
  }

  /// <summary>
  /// 技能关闭(暂停、打开物品面板等)时停止水平移动
  /// </summary>
  public override void OnSKDisable()
  {
    base.OnSKDisable();
    // Clearing the stored axis stops the next physics step from putting the horizontal speed back.
    axis = Vector2.zero;
    if (r2d)
    {
      r2d.velocity = new Vector2(0, r2d.velocity.y);
    }
  }
}
