/*
 * Densifies a polyline by inserting points taken from the function between each pair of
 * neighbouring x values. interpolate reads the x axis scale range and converts it to log units on
 * a log axis. It then picks a step through one of the GetStep overloads, chosen by the plot's axis
 * mode. Walking xs, it copies each original point and adds function points one step apart; on a
 * log axis the stepping runs in log space and each x is mapped back with Math.Pow. GetSwepe turns
 * the axis extent into a length per range unit, which feeds the step formula 60 * 0.885 / sweep.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 基于函数的插值算法
    /// 用于对三角函数或者对数函数图进行插值，
    /// 效果是当X轴是类目轴或者是普通的由数值限制范围的线性轴时以每秒60个点的方式对函数进行插值，
    /// 当X轴是对数轴时以每秒270个点对函数进行插值
    /// </summary>
    public class CartesianFunctionalPointInterpolator : IPointInterpolator
    {
        /// <summary>
        /// 最大插值数
        /// </summary>
        private readonly double _maxNum;
        /// <summary>
        /// 三角函数或者对数函数
        /// </summary>
        private readonly IFunction _ifunction;
        /// <summary>
        /// 框架接口
        /// </summary>
        private readonly ICartesianGroupView _groupView;

        /// <summary>
        /// 基于函数的插值算法
        /// </summary>
        /// <param name="ifunction">三角函数或者对数函数对象</param>
        /// <param name="groupView">ICartesianGroupView对象</param>
        /// <param name="maxNum">最大插值数</param>
        public CartesianFunctionalPointInterpolator(IFunction ifunction, ICartesianGroupView groupView, double? maxNum = null)
        {
            _ifunction = ifunction;
            _groupView = groupView;
            // A null or non-greater-than-1 maxNum falls back to 60, so _maxNum is always above 1
            // after construction.
            _maxNum = maxNum > 1 ? maxNum.Value : 60;
        }

        /// <summary>
        /// 对数运算，求以a为底线性数b的对数
        /// </summary>
        /// <param name="a">对数函数的底</param>
        /// <param name="b">线性数</param>
        /// <returns>计算结果</returns>
        private double Log(double a, double b)
        {
            // Change of base, for example Log(10, 1000) = 3.
            return Math.Log(b) / Math.Log(a);
        }

        /// <summary>
        /// 对数数据进行插值计算
        /// </summary>
        /// <param name="xs">x轴点集</param>
        /// <param name="ys">y轴点集</param>
        public IPolyline interpolate(List<double> xs, List<double> ys)
        {
            if (_groupView == null || _ifunction == null)
            {
                // With no view or no function there is nothing to sample, so the input comes back
                // unchanged.
                return new _Polyline(xs, ys);
            }
            // 获取数据集
            // 从图的x轴上获取数据集，用最大值 - 最小值作为长度，
            // 然后判断当两个相邻点之间的长度小于这个值的时候，
            // 对他两这间进行插值，插值算法是后面的点的长度除以预先设定的一个最大值
            // 获得分成的点数，然后再使用这个长度进行插值运算
            // 这样的最小长度会影响插值函数产出的点数
            // 也就是说这个数值越小图像越精确并且产出点越多

            var _CartesianGroupView = _groupView as ICartesianGroupView;
            var newXs = new List<double>();
            var newYs = new List<double>();
            // 获取x轴定义
            var axisView = _CartesianGroupView._xAxisView() as IAxisView;
            // A missing maximum or minimum is treated as 0, so range becomes the axis span: min 0
            // and max 100 give 100.
            var max = axisView._scaleModel._maximum != null ? (double)axisView._scaleModel._maximum : 0;
            var min = axisView._scaleModel._minimum != null ? (double)axisView._scaleModel._minimum : 0;
            var range = max - min;
            // 当为对数轴的时候获取min和max的对数值
            var isLogAxis = axisView._scaleModel._scale is ILogAxisScale;
            // The log base defaults to 10 when the axis option leaves it unset.
            var logBase = axisView._getDefinition()._option.logBase ?? 10;

            if (isLogAxis)
            {
                range = Log(logBase, max) - Log(logBase, min);
            }
            var axisMode = _CartesianGroupView._getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode();
            double step;
            // Category and xValue modes take the view-based step, for example 100 / 60 ≈ 1.667
            // when the axes are not swapped; other modes size the step from the axis itself.
            if (axisMode == Options.AxisMode.category || axisMode == Options.AxisMode.xValue)
            {
                step = (double)GetStep(_CartesianGroupView, range).Value;
            }
            else
            {
                step = GetStep(axisView, range);
            }

            // Held as a double so that i / length below is a fractional position rather than
            // integer division.
            double length = xs.Count;
            for (int i = 0; i < length; i++)
            {
                newXs.Add(xs[i]);
                newYs.Add(ys[i]);
                if (i < length - 1)
                {
                    // A single descending pair discards everything built so far and yields an
                    // empty polyline.
                    if (xs[i] > xs[i + 1])
                    {
                        // x值逆序时返回空折线
                        return new _Polyline(new List<double>(), new List<double>());
                    }
                    else if (xs[i] != xs[i + 1] && step > 0)
                    {
                        var tstep = step;
                        if (axisView is IRadialAxisView)
                        {
                            if (!_CartesianGroupView._getCartesianPlotView()._isSwapedAxes())
                            {
                                // On a radial axis whose axes are not swapped, the step grows
                                // linearly along the series, from step at the first point to about
                                // step * 1.22 near the last.
                                tstep = GetStep(step, i / length);
                            }
                        }

                        // 当是对数轴的时候
                        if (isLogAxis)
                        {
                            // Only positive x values have a real logarithm, so intervals starting
                            // at zero or below get no inserted points.
                            if (xs[i] > 0)
                            {
                                var temp1 = Log(logBase, xs[i + 1]);
                                var temp2 = Log(logBase, xs[i]);
                                // 进行插值运算
                                for (var t = tstep + temp2; t < temp1; t += tstep)
                                {
                                    var xratio = Math.Pow(logBase, t);
                                    newXs.Add(xratio);
                                    newYs.Add((double)_ifunction.y(xratio).Value);
                                }
                            }
                        }
                        else
                        {
                            // For example, xs 0 to 1 with tstep 0.3 inserts 0.3, 0.6 and 0.9.
                            for (var k = xs[i] + tstep; k < xs[i + 1]; k += tstep)
                            {
                                newXs.Add(k);
                                newYs.Add((double)_ifunction.y(k).Value);
                            }
                        }
                    }
                }
            }
            return new _Polyline(newXs, newYs);
        }

        /// <summary>
        /// 根据插值点所在的位置调整步长
        /// </summary>
        /// <param name="a">步长</param>
        /// <param name="b">插值点位置所占的比例</param>
        /// <returns>调整后的步长</returns>
        private double GetStep(double a, double b)
        {
            // The slope is 60/270 of the base step and b is the 0–1 position. For example, a = 1
            // and b = 0.5 give 1.111.
            var slope = 60 * a / 270;
            var offset = a;
            return slope * b + offset;
        }

        /// <summary>
        /// 根据坐标轴的长度和坐标轴的类型获取插值的步长
        /// </summary>
        /// <param name="view">框架类型View对象</param>
        /// <param name="b">坐标轴的长度</param>
        /// <returns>插值的步进程</returns>
        private double? GetStep(ICartesianGroupView view, double b)
        {
            // With swapped axes the step comes from the vertical radial axis sweep and ignores
            // _maxNum.
            if (view._getCartesianPlotView()._isSwapedAxes())
            {
                var rview = view._verticalAxisView() as IRadialAxisView;
                var sweep = GetSwepe(rview, b);
                return 60 * 0.885 / sweep;
            }
            // The constructor keeps _maxNum above 1, so this returns b / _maxNum.
            return _maxNum > 1 ? b / _maxNum : (double?)null;
        }

        /// <summary>
        /// 获取步进长
        /// </summary>
        /// <param name="a">坐标轴</param>
        /// <param name="b">坐标轴的长度</param>
        /// <returns>插值的步进长</returns>
        private double GetStep(IAxisView a, double b)
        {
            var sweep = GetSwepe(a, b);
            // The step is 53.1 divided by the sweep, so a larger sweep per unit gives a finer
            // step.
            var step = 60 * 0.885 / sweep;
            // 用范围除以最大插值数
            if (b / step > _maxNum && _maxNum > 1)
            {
                step = b / _maxNum;
            }
            return step;
        }

        /// <summary>
        /// 根据坐标轴的类型获取坐标轴上点展开的长度
        /// 如果是径向或者径向和角度混合
        /// 如果是径向轴获取半径乘以弧度
        /// 如果是线性轴获取坐标轴范围的最大值 - 最小值
        /// </summary>
        /// <param name="a">坐标轴对象</param>
        /// <param name="b">坐标轴的长度</param>
        /// <returns>坐标值</returns>
        private double GetSwepe(IAxisView a, double b)
        {
            if (a is _VerticalCircleAxisView)
            {
                var radius = ((_VerticalCircleAxisView)a)._radius;
                // A negative radius is replaced by 1 before the arc length is computed.
                if (radius < 0) radius = 1;
                // Arc length (|sweep| * radius) per unit of axis length b.
                return Math.Abs((double)(((_VerticalCircleAxisView)a)._sweep)) * radius / b;
            }
            else if (a is ILineAxisView)
            {
                var range = a._scaleModel._getRange();
                // The scale range width per unit of b; a range of 0..100 with b = 100 gives 1.
                return Math.Abs((double)(range[1] - range[0])) / b;
            }
            else
            {
                // Any other axis type uses a fixed sweep of 10.
                return 10;
            }
        }
    }
}
