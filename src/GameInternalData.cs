/// <summary>
/// 游戏内部数据
/// 只在运行时存在,不保存
/// </summary>
public class GameInternalData
{
}
