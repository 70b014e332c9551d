/*
 * Shared policy that pushes a label back inside a limit rectangle by translating it once for each
 * side where it sticks out.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DefaultLabelAdjustmentPolicy : ILabelAdjustmentPolicy
    {
        private static _DefaultLabelAdjustmentPolicy _instance;

        /// <summary>
        /// The lazy creation is synchronized, so concurrent first calls share one instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _DefaultLabelAdjustmentPolicy _defaultLabelAdjustmentPolicy()
        {
            if (_instance == null)
            {
                _instance = new _DefaultLabelAdjustmentPolicy();
            }
            return _instance;
        }

        /**
         * 默认标签配置实现
         * @param label 标签元素
         * @param labelRectangle 标签矩形
         * @param limitRectangle 边框矩形
         */
        public void adjustLabel(ILabelView label, IRectangle labelRectangle, IRectangle limitRectangle)
        {
            // Each check compares against the original labelRectangle, which is not updated after
            // a move. A label wider than the limit gets both shifts: a label spanning 0..120
            // inside a limit of 10..100 moves +10 and then -20, for a net -10.
            if (labelRectangle.left < limitRectangle.left)
            {
                label._translate(limitRectangle.left - labelRectangle.left, 0);
            }
            if (labelRectangle.top < limitRectangle.top)
            {
                label._translate(0, limitRectangle.top - labelRectangle.top);
            }
            if (labelRectangle.right > limitRectangle.right)
            {
                label._translate(limitRectangle.right - labelRectangle.right, 0);
            }
            if (labelRectangle.bottom > limitRectangle.bottom)
            {
                label._translate(0, limitRectangle.bottom - labelRectangle.bottom);
            }
        }
    }
}
