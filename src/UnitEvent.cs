/// <summary>
/// 单位事件
/// 带X的事件供内部使用
/// </summary>
public enum UnitEvent
{
  /// <summary>
  /// The Info names are what the editor shows for these values through VarData.GetDisplayText. The
  /// saved value is the member name, read back with Enum.Parse, so renaming a member breaks saved
  /// text, while a display name can change freely.
  /// </summary>
  [Info(Name = "初始化")]
  Init,
  [Info(Name = "删除")]
  Delete,
  [Info(Name = "死亡")]
  Death,
  [Info(Name = "死亡或删除")]
  DeathOrDelete,
  [Info(Name = "复活")]
  Revive,
  [Info(Name = "开始移动")]
  MoveStart,
  [Info(Name = "移动结束")]
  MoveEnd,
  [Info(Name = "开始缩放")]
  ScaleStart,
  [Info(Name = "缩放结束")]
  ScaleEnd,
  [Info(Name = "添加状态")]
  AddState,
  [Info(Name = "删除状态")]
  RemoveState,
  [Info(Name = "碰撞开始")]
  CollisionStart,
  [Info(Name = "碰撞中")]
  CollisionStay,
  [Info(Name = "碰撞结束")]
  CollisionEnd,
  [Info(Name = "按下控制键")]
  ControlKeyInputStart,
  [Info(Name = "按住控制键")]
  ControlKeyInput,
  [Info(Name = "松开控制键")]
  ControlKeyInputEnd,
  [Info(Name = "开始使用技能")]
  UseSkillStart,
  [Info(Name = "使用技能")]
  UseSkill,
  [Info(Name = "技能使用结束")]
  UseSkillEnd,
  [Info(Name = "交互")]
  Interaction,
  [Info(Name = "运行移动行为(X)")]
  RunMoveBehavior,
}
