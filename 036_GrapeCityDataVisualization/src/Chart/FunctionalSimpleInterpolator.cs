/*
 * Densifies a polyline within a total point budget. The budget is the number of points to add,
 * maxNum minus the existing count, and it is shared among the intervals in proportion to each
 * interval's share of the whole x span. That span is measured in log units when a positive log
 * base is given, and in that mode points with non-positive y are dropped first. The input comes
 * back unchanged when there is no function or it already has more than maxNum points. Any
 * descending x pair yields an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 基于函数的插值算法
    /// 用于对三角函数或者对数函数图进行插值，
    /// 效果是当X轴是类目轴或者是普通的由数值限制范围的线性轴时以每秒60个点的方式对函数进行插值，
    /// 当X轴是对数轴时以每秒270个点对函数进行插值
    /// </summary>
    public class FunctionalSimpleInterpolator : IPointInterpolator
    {
        /// <summary>
        /// 三角函数或者对数函数
        /// </summary>
        private readonly IFunction _ifunction;
        /// <summary>
        /// 最大插值数
        /// </summary>
        private readonly double _maxNum;
        /// <summary>
        /// 对数函数的底数
        /// </summary>
        private readonly double? _logBase;

        public FunctionalSimpleInterpolator(IFunction ifunction, double maxNum, double? logBase = null)
        {
            _ifunction = ifunction;
            _maxNum = maxNum;
            // A null or non-positive base means linear mode.
            _logBase = (logBase != null && logBase > 0) ? logBase : null;
        }

        /// <summary>
        /// 对数运算，计算对数
        /// </summary>
        /// <param name="a">做对数运算的数</param>
        /// <returns>对数的计算结果</returns>
        private double GetLog(double a)
        {
            // In linear mode the value is returned unchanged, so one code path serves both modes.
            if(_logBase != null)
            {
                return Math.Log(a) / Math.Log(_logBase.Value);
            }
            return a;
        }

        /// <summary>
        /// 执行插值算法
        /// </summary>
        /// <param name="xsArg">X坐标值。当_logBase不是null的时孤儿ys、xs会被剔除小于0的值</param>
        /// <param name="ysArg">Y坐标值。当_logBase不是null的时孤儿ys、xs会被剔除小于0的值</param>
        /// <returns>插值后的折线</returns>
        public IPolyline interpolate(List<double> xsArg, List<double> ysArg)
        {
            // 对数轴情况下，y值不大于0的点，丢弃掉
            var xs = _logBase != null ? xsArg.Where((a, index) => ysArg[index] > 0).ToList() : xsArg;
            // Filtered with the same y > 0 test as xs, so the two lists stay aligned.
            var ys = _logBase != null ? ysArg.Where(a => a > 0).ToList() : ysArg;
            if(_ifunction == null || xs.Count > _maxNum)
            {
                return new _Polyline(xs, ys);
            }

            if (xs.Count == 0)
            {
                return new _Polyline(new List<double>(), new List<double>());
            }

            var newXs = new List<double>();

            // delta is the number of points to add. The range on the next line spans from the
            // first x, or the first positive x in log mode, to the last x.
            var delta = _maxNum - xs.Count;
            // 对数轴情况下，取max 和 最小正值的对数值
            var range = GetLog(xs[xs.Count - 1]) - GetLog(_logBase == null ? xs[0] : xs.FirstOrDefault(x => x > 0));
            var newYs = new List<double>();

            for (int i = 0; i < xs.Count; i++)
            {
                newXs.Add(xs[i]);
                newYs.Add(ys[i]);
                if (i < xs.Count - 1)
                {
                    // 非单调递增
                    if (xs[i] > xs[i + 1])
                    {
                        return new _Polyline(new List<double>(), new List<double>());
                    }
                    else if (xs[i] == xs[i + 1])
                    {
                        // 不需要做插值
                    }
                    else
                    {
                        // 对数轴的xs数值可能存在为0的情况
                        // 需要将对数轴为0的数据剔除，不然会计算成NaN
                        if (_logBase == null || xs[i] > 0)
                        {
                            // counts is the interval's share of delta, which makes step equal to
                            // range / delta for every interval. For example, xs 0, 10, 30 with
                            // maxNum 33 give delta 30 and range 30. That inserts 9 points (1..9)
                            // into the first interval and 19 into the second.
                            var logDelta = GetLog(xs[i + 1]) - GetLog(xs[i]);
                            var counts = logDelta * delta / range;
                            var step = logDelta / counts;
                            for (double j = 1; j < counts; j++)
                            {
                                // 这里是插值点的位置
                                // 比如我们的插值个数设定为30
                                // 第一个插值数据是 step * 1 + min
                                // 第二个插值数据是 step * 2 + min
                                // 插值步进长是 step
                                var tValue = j * step + GetLog(xs[i]);
                                if (_logBase != null)
                                {
                                    // Maps the log-space position back to a real x value.
                                    tValue = Math.Pow(_logBase.Value, tValue);
                                }
                                newXs.Add(tValue);
                                newYs.Add((double)_ifunction.y(tValue).Value);
                            }
                        }
                    }
                }
            }

            return new _Polyline(newXs, newYs);
        }
    }
}
