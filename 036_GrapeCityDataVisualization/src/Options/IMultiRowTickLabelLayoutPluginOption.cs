/*
 * Plugin arguments holding a single integer row count.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IMultiRowTickLabelLayoutPluginOption
        : IOption
    {
        //混合排布的行数
        int row { get; set; }
    }
}
