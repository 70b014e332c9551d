/*
 * Builds a chart-area margin option, setting only the sides whose arguments are given and leaving
 * the others as the new option object holds them.
 */
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _MarginUtility
    {
        #region 公开方法
        /**
         * 创建图表区边距对象
         */
        public static Options._MarginOption _buildMargin(double? left=null, double? top = null, double? right = null, double? bottom = null)
        {

            var ret = new Options._MarginOption();
            // Each side is checked on its own, so a call such as _buildMargin(top: 10) sets only
            // top.
            if (left != null) ret.left= (double)left;
            if (top != null) ret.top = (double)top;
            if (right != null) ret.right = (double)right;
            if (bottom != null) ret.bottom = (double)bottom;
            return ret;
        }
        #endregion
    }
}
