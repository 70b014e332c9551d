/*
 * Supplies an axis option that carries only the requested axis type and leaves every other setting
 * unset.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;

    #region ## 类 AxisUtility
    public class _AxisUtility
    {
        #region ## 函数 _buildEmptyAxis(axisType: AxisType): IAxisOption
        public static IAxisOption _buildEmptyAxis(AxisType axisType)
        {
            return new _AxisOption { type = axisType };
        }
        #endregion
    }
    #endregion
}
