/*
 * Base axis view for one dimension of a parallel plot, holding the owning plot view and the
 * dimension and using a linear scale. Its format comes from the axis option, falling back to the
 * dimension's field definition. _initScale sets the scale domain from the dimension's range, with
 * padding below the minimum. Location mapping is left to subclasses; the base returns the origin.
 */
using System.Collections.Generic;
using System.Drawing;
using DataVisualization.models;
using DataVisualization.options;

using DataVisualization.core;
namespace DataVisualization
{
    class _ParallelAxisView : _AxisView
    {
        private _ParallelPlotView ___plotView;
        private _ParallelDimension ___dimension;
        /// <summary>
        /// 用轴对象和视图类型初始化类型的新实例。
        /// </summary>
        /// <param name="plotView">轴的视图宿主对象。</param>
        /// <param name="option">轴对象。</param>
        public _ParallelAxisView(_ParallelPlotView plotView, _AxisOption option, _ParallelDimension dimension) : base(option, new _LinearOldAxisScale())
        {
            ___plotView = plotView;
            ___dimension = dimension;
        }
        public _ParallelDimension _dimension()
        {
            return ___dimension;
        }
        protected _ParallelPlotView _plotView()
        {
            return ___plotView;
        }
        /// <summary>
        /// 获取格式化显示的字符串。
        /// </summary>
        /// <returns>
        /// 返回格式化显示的字符串。
        /// </returns>
        public override string _format()
        {
            return _option().format ?? _dimension()._fieldDefinition()._format();
        }
        protected override string _styleClassName()
        {
            return Utils.___Constant_Core_Axis_Y_ClassName;
        }
        /// <summary>
        /// 将指定的数据转换为对应的坐标.
        /// </summary>
        /// <param name="value">
        /// 要转换的数据。
        /// </param>
        /// <returns>
        /// 返回转换后的坐标值。
        /// </returns>
        public virtual PointF _toLocation(object value)
        {
            return new PointF(0, 0);
        }
        /// <summary>
        /// 初始化度量带。
        /// </summary>
        public virtual void _initScale()
        {
            var scale = _scale();
            var dimension = _dimension();
            double minValue = dimension._minimum();
            double maxValue = dimension._maximum();
            //初始化最大最小值
            MultiType axisMin = this._option().min;
            // An option min or max replaces the dimension's value only when it holds a double that
            // is not NaN.
            if (axisMin != null && axisMin.IsType<double>() && !double.IsNaN(axisMin.GetValue<double>()))
            {
                minValue = axisMin.GetValue<double>();
            }
            MultiType axisMax = this._option().max;
            if (axisMax != null && axisMax.IsType<double>() && !double.IsNaN(axisMax.GetValue<double>()))
            {
                maxValue = axisMax.GetValue<double>();
            }

            // Whether to clamp is decided from the unpadded minimum. Examples: 10..50 pads to 10 −
            // 40 × 0.25 = 0, which is not above 0, so the domain is [0, 50]; 20..40 pads to 15,
            // giving [15, 40]; −10..30 is not clamped and pads to −20, giving [−20, 30].
            bool clampAtZero = minValue >= 0;
            minValue = minValue - (maxValue - minValue) * ___Constant_Minimum_Space;

            // When the range starts at or above zero, a lower bound of zero or less is clamped to
            // 0, so the domain does not start below zero.
            if (minValue > 0 || !clampAtZero)
            {
                scale.domain(new System.Collections.Generic.List<object>() { minValue, maxValue });
            }
            else
            {
                scale.domain(new System.Collections.Generic.List<object>() { 0, maxValue });
            }
        }

        /// <summary>
        /// Fraction of the range (max − min) subtracted below the minimum.
        /// </summary>
        private static double ___Constant_Minimum_Space = 0.25;
    }
}
