/// <summary>
/// 绘制部件状态的基类
/// </summary>
abstract class PartState
{
}
