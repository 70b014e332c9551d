/*
 * Builds and maintains error-bar item views for one cartesian overlay data slice and reports the
 * value range those bars cover. _createOrUpdateItems extracts the slice's points, asks the
 * overlay's calculator for one variability per extracted point, and adjusts each variability to
 * the point's axis value. For fixed-type calculators on a percentage plot, it also rescales the
 * variability by the stacked total at that X value. It then creates or refreshes one item view per
 * slice point view and flags items that fail the detail-key or field filters. _range reads back
 * the unfiltered, attached items to get the min/max extent, and _bindPointView forwards binding to
 * every item view.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 表示一个误差带组合
    /// </summary>
    public class CartesianErrorBarGroup
    {
        /// <summary>
        /// 数据分片
        /// </summary>
        readonly _CartesianOverlayDataSlice slice;
        /// <summary>
        /// 已创建的误差带视图项
        /// </summary>
        readonly List<IErrorBarCartesianOverlayItemView> itemViews;
        /// <summary>
        /// 表示一个误差带视图
        /// </summary>
        readonly IErrorBarCartesianOverlayView overlayView;
        /// <summary>
        /// 表示一个覆盖组视图
        /// </summary>
        readonly ICartesianOverlayGroupView overlayGroupView;
        /// <summary>
        /// 变化缓存
        /// </summary>
        private List<IVariability> variabilities;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="slice">数据分片</param>
        /// <param name="overlayView">误差带视图</param>
        /// <param name="overlayGroupView">覆盖组视图</param>
        public CartesianErrorBarGroup(_CartesianOverlayDataSlice slice, IErrorBarCartesianOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView)
        {
            this.slice = slice;
            // Starts empty; entries are appended by _createOrUpdateItems in point-view order, so
            // itemViews[i] pairs with the slice's i-th point view.
            this.itemViews = new List<IErrorBarCartesianOverlayItemView>() {};
            this.overlayView = overlayView;
            this.overlayGroupView = overlayGroupView;
        }

        /// <summary>
        /// 取得误差带区间
        /// </summary>
        /// <param name="items">条目视图</param> 
        /// <returns></returns>
        public List<double?> _range(List<IErrorBarCartesianOverlayItemView> items)
        {
            // Only items that have a join value, are not filtered and are attached contribute to
            // the range.
            var ds = new List<IVariability>();
            foreach (var item in items)
            {
                var pv = item._varibility();
                var oj = pv.join;
                bool flag2;
                if (oj != null)
                {
                    if (item._filtered)
                        flag2 = false;
                    else if (item._attached())
                        flag2 = true;
                    else
                        flag2 = false;
                }
                else
                    flag2 = false;

                if (flag2)
                {
                    ds.push(pv);
                }
            }
            // With no contributing item the method returns null rather than an empty range.
            if (ds.Count > 0)
            {
                // The direction decides which ends count: join+plus is skipped only for Minus, and
                // join-minus is skipped only for Plus.
                var mode = this.overlayView._erroBarDefinition()._option.direction;

                // Both bounds start at the first join, so the range always contains every join
                // value even when every plus or minus is NaN.
                double? b = ds.@get(0).join;
                double? a = ds.@get(0).join;

                foreach (var v in ds)
                {
                    if (mode != ErrorBarDirection.Minus)
                    {
                        if (!Functions.isNaN(v.plus))
                        {
                            var vj = v.join;
                            if (vj != null)
                            {
                                // Example for a direction that is neither Plus nor Minus, with
                                // join 10, plus 2 and minus 3: this step gives a=10 and b=12, the
                                // minus step then gives a=7, and the result is [7, 12].
                                a = Math.min(v.join + v.plus, v.join, a);

                                b = Math.max(v.join + v.plus, v.join, b);
                            }
                        }
                    }

                    if (mode != ErrorBarDirection.Plus)
                    {
                        if (!Functions.isNaN(v.minus))
                        {
                            var vj = v.join;
                            if (vj != null)
                            {
                                a = Math.min(v.join - v.minus, v.join, a);

                                b = Math.max(v.join - v.minus, v.join, b);
                            }
                        }
                    }
                }

                // Returned as [min, max].
                return new List<double?>() { a, b };
            }

            return null;
        }

        /// <summary>
        /// 抽取数据
        /// </summary>
        /// <param name="isReal">是否使用真实数据</param>
        /// <returns></returns>
        private IXyPoints extractPoints(bool isReal)
        {
            // isReal is true only for percentage calculators (see _createOrUpdateItems); the third
            // argument is always false here.
            return _CartesianPointDataExtractor.extract(this.slice, isReal, false);
        }

        /// <summary>
        /// 是否是百分比方差计算器
        /// </summary>
        /// <param name="calculator">方差计算器</param>
        /// <returns></returns>
        private bool isPercentageCalculator(IVariabilityCalculator calculator)
        {
            return calculator is PercentageVariability;
        }

        /// <summary>
        /// 是否是定值方差计算器
        /// </summary>
        /// <param name="calculator">方差计算器</param>
        /// <returns></returns>
        private bool isFixedCalculator(IVariabilityCalculator calculator)
        {
            // Custom error-bar calculators are treated like fixed ones, so their values are also
            // rescaled on percentage plots.
            if (!(calculator is _CustomErrorBarVariabilityCalculator))
                return calculator is FixedVariability;
            else
                return true;
        }

        /// <summary>
        /// 取得条目视图
        /// </summary>
        /// <returns></returns>
        public List<IErrorBarCartesianOverlayItemView> _itemViews()
        {
            return this.itemViews;
        }

        /// <summary>
        /// 点是否有比较意义
        /// </summary>
        /// <param name="pointView">视图项</param>
        private bool matchesField(ICartesianPointView pointView)
        {
            // A null field list means no field restriction, so every point passes this check.
            var definition = overlayView._erroBarDefinition()._option;

            // 字段列表为空
            if (definition.field == null)
                return true;

            // A point passes only when its series' valueDefinition appears in the field list; a
            // null valueDefinition fails.
            var name = pointView._getCartesianSeriesView().valueDefinition;
            if (name != null)
            {
                return definition.field.indexOf(name) < 0 == false;
            }
            return false;
        }

        /// <summary>
        /// 点视图是否有明细键
        /// </summary>
        /// <param name="item">点视图</param>
        private bool matchesDetailKey(ICartesianPointView item)
        {
            var option = overlayView._erroBarDefinition()._option;
            var plotDef = item._getPlotView()._getDefinition();

            // Builds the detail-key policy from the plot's plugins and checks whether the option's
            // detailKey accepts this series' detail value.
            return _BuildInOverlayDetailKeyPolicyBuilderCollection._buildInOverlayDetailKeys()
                    ._overlayDetailKey(plotDef._plotConfigOption.plugins, plotDef._pluginCollection)
                        ._containsDetailKey(option.detailKey, item._getCartesianSeriesView()._getCartesianSeriesDataModel()._detailValue());
        }

        /// <summary>
        /// 点是否有比较意义
        /// </summary>
        /// <param name="pointView">视图项</param>
        private bool isComparable(ICartesianPointView pointView)
        {
            // Used to set _filtered, so a filtered item still exists but is left out of _range.
            return pointView != null && this.matchesDetailKey(pointView) && this.matchesField(pointView);
        }

        /// <summary>
        /// 创建/或更新误差带条目视图
        /// </summary>
        public void _createOrUpdateItems()
        {
            var calculator = this.overlayView._calculator();
            // Percentage calculators work on the real data values, and all other calculators on
            // the extracted (plotted) values.
            var d = this.extractPoints(this.isPercentageCalculator(calculator));

            // Without extracted points, existing item views and variabilities are left untouched.
            if (!(d != null))
                return;

            var isYRelated = this.overlayView._isYRelated();
            // The bars measure spread along Y or X, so only that coordinate list goes to the
            // calculator.
            var xy = isYRelated ? d.ys : d.xs;

            // Custom calculators also receive the points and the plot view; others see only the
            // coordinate list.
            if (calculator is _CustomErrorBarVariabilityCalculator)
                this.variabilities = ((_CustomErrorBarVariabilityCalculator)calculator)._calculateBy(xy, d.points, this.overlayView._getCartesianPlotView());
            else
                this.variabilities = calculator._calculate(xy);

            if (this.variabilities != null)
            {

                // index1 walks every slice point view, and index2 walks the extracted points;
                // d.index holds, in order, the point-view index each extracted point came from.
                var arr = this.slice._pointViews();
                int index1 = 0;
                var index2 = 0;

                while (index1 < arr.Count)
                {
                    var item = arr.@get(index1);
                    IVariability variability;
                    // Point views that were not extracted get an illegal variability, so the item
                    // list stays aligned with the point views.
                    if (index1 != d.index.@get(index2))
                    {
                        variability = Variability._illegal();
                    }
                    else
                    {
                        // Variabilities are consumed in the same order as d.index, so the
                        // calculator's output must have one entry per extracted point.
                        variability = this.variabilities.@get(index2++);
                        this.adjustVariability(variability, item);
                    }

                    // A new view is created the first time a point index is reached; later calls
                    // reuse the existing view and only push new data into it.
                    if (index1 >= this.itemViews.Count || this.itemViews.@get(index1) == null)
                    {
                        this.itemViews.push(this.createItemView(variability, item));
                    }
                    else
                    {
                        this.itemViews.@get(index1)._updateData(variability);
                    }

                    // Recomputed on every call, so changes to detail-key or field options take
                    // effect without recreating the views.
                    this.itemViews.@get(index1)._filtered = true != this.isComparable(item);
                    index1++;
                }
            }
        }

        /// <summary>
        /// 计算轴偏差
        /// </summary>
        /// <param name="variability">方差</param>
        /// <param name="pointView">点视图项</param>
        private void adjustVariability(IVariability variability, ICartesianPointView pointView)
        {
            var calculator = this.overlayView._calculator();

            // Fixed and custom values are in data units, so they are converted before the join is
            // set.
            if (this.isFixedCalculator(calculator))
            {
                this.scaleVariability(variability, pointView);
            }

            // Unless the calculator supplies its own join, the bar is anchored at the point's own
            // Y (or X) axis value.
            if (!calculator._replaceJoin())
            {
                if (this.overlayView._isYRelated())
                {
                    variability.join = _CartesianPointDataExtractor.getAxisYValue(pointView, false, false, false);
                }
                else
                {
                    variability.join = _CartesianPointDataExtractor.getAxisXValue(pointView);
                }
            }
        }

        /// <summary>
        /// 将轴偏差转换为具体方差
        /// </summary>
        /// <param name="variability">轴方差</param>
        /// <param name="pointView">视图项</param>
        private void scaleVariability(IVariability variability, ICartesianPointView pointView)
        {
            var cartesianPlotView = this.overlayView._getCartesianPlotView();
            // Rescaling happens only when a percentage plot and Y-related bars occur together; in
            // every other case the values stay unchanged.
            if (cartesianPlotView._isPercentage() && this.overlayView._isYRelated())
            {
                // Example: a fixed error of 5 at an X where the series values are 20 and -30 gives
                // a total of 50, so plus and minus become 0.1.
                var num = this.unitValue(pointView, cartesianPlotView);
                variability.setPlus(variability.plus / num);
                variability.setMinus(variability.minus / num);
            }
        }

        /// <summary>
        /// 计算单位距离一个点代表的数值的大小
        /// </summary>
        /// <param name="pointView">视图项</param>
        /// <param name="plotView">绘制区视图项</param>
        private double unitValue(ICartesianPointView pointView, ICartesianPlotView plotView)
        {
            // Matches points across all groups and series by this point's X axis value.
            var data = new AxisValueMatcher() { AxisValue = _CartesianPointDataExtractor.getAxisXValue(pointView), Owner = this };
            var sum = new ValueSum();

            plotView._traverseCartesianGroupView(new ITraverseViewCallBack<ICartesianGroupView, ValueSum>(data.TraverseGroup), sum);

            // A zero total yields 1, which avoids division by zero and leaves the variability
            // unchanged.
            return sum.Total != 0 ? sum.Total : 1;
        }

        /// <summary>
        /// 得到数据系列的点视图集
        /// </summary>
        /// <param name="seriesView">数据系列视图</param>
        private List<ICartesianPointView> getPointViews(ICartesianSeriesView seriesView)
        {
            return seriesView._getCartesianPointViews();
        }

        /// <summary>
        /// 为一个点创建一个误差带条目视图
        /// </summary>
        /// <param name="variability">方差</param>
        /// <param name="pointView">视图项</param>
        private IErrorBarCartesianOverlayItemView createItemView(IVariability variability, ICartesianPointView pointView)
        {
            // Radial and polygonal axis modes get a radial item view; all other modes get the XY
            // item view.
            var mode = this.overlayView._getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode();
            return mode == AxisMode.Radial || mode == AxisMode.Polygonal ? new _ErrorBarRadialCartesianOverlayItemView(this.overlayView, this.overlayGroupView, variability, pointView) : (IErrorBarCartesianOverlayItemView)new _ErrorBarXyCartesianOverlayItemView(this.overlayView, this.overlayGroupView, variability, pointView);
        }

        /// <summary>
        /// 绑定点视图
        /// </summary>
        public void _bindPointView()
        {
            // Expected after _createOrUpdateItems, since it only touches item views that already
            // exist.
            foreach (var item in this.itemViews)
                item._bindPointView();
        }

        /// <summary>
        /// Traversal context that carries the running sum; _cancel and _index exist to satisfy
        /// ITraverseContext and are not read here.
        /// </summary>
        private sealed class ValueSum : ITraverseContext
        {
            public double Total;
            public bool _cancel { get; set; }
            public double _index { get; set; }
        }

        /// <summary>
        /// Holds the target X value and owner for the nested group-then-series traversal used by
        /// unitValue.
        /// </summary>
        private sealed class AxisValueMatcher
        {
            /// <summary>
            /// Needed to reach the owner's private getPointViews from the nested callback.
            /// </summary>
            public CartesianErrorBarGroup Owner;
            public double? AxisValue;
            public ITraverseViewCallBack<ICartesianSeriesView, ValueSum> SeriesCallBack;

            internal void TraverseGroup(ICartesianGroupView groupView, ValueSum sum)
            {
                // The series callback is created once and reused for every group visited.
                if (this.SeriesCallBack == null)
                    this.SeriesCallBack = new ITraverseViewCallBack<ICartesianSeriesView, ValueSum>(this.SumSeries);
                groupView._traverseCartesianSeriesView(this.SeriesCallBack, sum);
            }

            internal void SumSeries(ICartesianSeriesView seriesView, ValueSum sum)
            {
                foreach (var point in this.Owner.getPointViews(seriesView))
                {
                    // Only points sharing the target X value add to the total.
                    if (_CartesianPointDataExtractor.getAxisXValue(point) == this.AxisValue)
                    {
                        var value = point._value();
                        // Null and NaN values are skipped, and absolute values are summed, so
                        // negative points still increase the total.
                        if (value != null && !Functions.isNaN(point._value()))
                            sum.Total += Math.abs(point._value());
                    }
                }
            }
        }
    }
}
