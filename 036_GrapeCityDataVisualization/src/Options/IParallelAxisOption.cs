/*
 * Axis option for parallel plots, adding a nullable x-direction view size plus title placement and
 * a nullable title gap.
 */
namespace GrapeCity.DataVisualization.Options
{
  public interface IParallelAxisOption : IAxisOption, IOption
  {
      double? xDirectionViewSize { get; set; }

      /// <summary>
      /// 坐标轴标题位置
      /// </summary>
      TitlePosition titlePosition { get; set; }

      /// <summary>
      /// 坐标轴标题与轴线之间的距离
      /// </summary>
      double? titleGap { get; set; }
  }
}
