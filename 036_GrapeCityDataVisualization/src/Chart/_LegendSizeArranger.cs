/*
 * Fits stacked legends into a view along the stacking direction. It first measures every legend at
 * the full view size and adds the total margin, and if that sum exceeds the view's extent along
 * the stacking axis it repeatedly asks each legend's content view to enlarge. Each round keeps
 * only the enlargement with the smallest cross-axis size, restores the rest, and adds the chosen
 * size along the stacking axis to a running total until that total covers the overflow or nothing
 * can enlarge. The _enlarge and _restore calls on the content views carry the state between
 * rounds.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 提供图例大小布局的类
    /// </summary>
    class _LegendSizeArranger
    {
        // 图例顺序是否为从上到下排布
        private readonly bool _isTopBottom;
        // 当前view的大小
        private readonly ISize _viewSize;
        // 图例间隙的累积值
        private readonly double _totalMargin;

        /// <summary>
        /// 图例大小布局类的构造函数
        /// </summary>
        /// <param name="viewSize">当前view的大小</param>
        /// <param name="isTopBottom">图例顺序是否从上到下</param>
        /// <param name="totalMargin">图例间隙的累积值</param>
        public _LegendSizeArranger(ISize viewSize, bool isTopBottom, double totalMargin)
        {
            this._viewSize = viewSize.clone();
            this._isTopBottom = isTopBottom;
            // The total margin is added once to the summed legend sizes rather than once per
            // legend.
            this._totalMargin = totalMargin;
        }

        /// <summary>
        /// 布局图例的大小
        /// </summary>
        /// <param name="render">画板类，用于度量</param>
        /// <param name="itemizedLegendViews">系统默认的分类图例views</param>
        public void _arrange(IRender render, List<ILegendView> itemizedLegendViews)
        {
            if (this._isTopBottom)
            {
                // 图例按照从上到下排布时
                // 实际图例的高度
                double actualHeight;
                // 当前view的高
                var viewHeight = this._viewSize.height;
                actualHeight = 0;
                // 计算itemizedLegendViews中图例的实际高
                foreach (var itemizedLegendView in itemizedLegendViews)
                {
                    // Only _ItemizedLegendView instances get their default content view
                    // initialized with the view size, and this happens before _measure so the
                    // measurement sees that state.
                    if (itemizedLegendView is _ItemizedLegendView)
                    {
                        (itemizedLegendView as _ItemizedLegendView)._defaultItemizedLegendContentView()._init(this._viewSize);
                    }
                    // Each legend is measured against the whole view size, not the space left by
                    // earlier legends, so the sum shows how far the stack runs past the view.
                    actualHeight += itemizedLegendView._measure(render, new _Size(this._viewSize.width, this._viewSize.height))._size.height;
                }
                // 图例的个数
                var itemizedLegendViewCount = itemizedLegendViews.Count;
                // 计算总计高度
                actualHeight += this._totalMargin;

                // 当实际图例的高度大于view的高时
                if (actualHeight > viewHeight)
                {
                    // overflow表示超出的部分高度
                    var overflow = actualHeight - viewHeight;
                    // total表示已累计的高度，当它不小于overflow时停止循环
                    double total = 0;
                    // Example: a view height of 100, legends measuring 60 and 50, and a total
                    // margin of 10 give actualHeight 120 and overflow 20; if one round's
                    // smallest-width enlargement has height 15 the total is 15 and another round
                    // runs, and a second height of 8 brings it to 23 and ends the loop.
                    while (true)
                    {
                        // width holds the chosen legend's enlarged height here; it stays 0 when no
                        // legend enlarged, which ends the loop, and a chosen height of 0 ends it
                        // the same way.
                        double index = 0, width = 0;
                        // minTotal记录enlarge后的最小宽度
                        var minTotal = double.MaxValue;
                        // 遍历所有的分类图例，对contentView进行_enlarge()操作，记录enlarge后宽度最小的图例序号
                        for (var i = 0; i < itemizedLegendViewCount; i++)
                        {
                            // 取出itemizedLegendViews中的图例并进行_enlarge()
                            var size = ArrayExtension.get(itemizedLegendViews, i)._contentView()._enlarge();
                            if (size != null)
                            {
                                // 当enlarge成功后
                                if (size.width < minTotal)
                                {
                                    minTotal = size.width;
                                    index = i;
                                    width = size.height;
                                }
                            }
                        }

                        // 不存在可以enlarge的图例
                        if (width == 0)
                        {
                            break;
                        }

                        // 对其余的图例进行restore
                        for (var i = 0; i < itemizedLegendViewCount; i++)
                        {
                            // Every legend was asked to enlarge in the scan above, so all but the
                            // chosen one are restored, leaving one enlargement applied per round.
                            if (i != index)
                            {
                                ArrayExtension.get(itemizedLegendViews, i)._contentView()._restore();
                            }
                        }
                        total += width;
                        if (total >= overflow)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // 当按照从左到右的顺序排列时
                // 检测当前view的宽度
                var viewWidth = this._viewSize.width;
                // 初始化实际宽度
                double actualWidth = 0;

                // 计算出图例总体的实际占用宽度，遍历所有的图例进行measure操作，计算实际宽度并累加
                foreach (var itemizedLegendView in itemizedLegendViews)
                {
                    if (itemizedLegendView is _ItemizedLegendView)
                    {
                        (itemizedLegendView as _ItemizedLegendView)._defaultItemizedLegendContentView()._init(this._viewSize);
                    }
                    var measureResult = itemizedLegendView._measure(render, new _Size(this._viewSize.width, this._viewSize.height));
                    actualWidth += measureResult._size.width;
                }
                // 获取图例的个数
                var itemizedLegendViewCount = itemizedLegendViews.Count;
                actualWidth += this._totalMargin;
                // actualWidth表示图例实际展示时的总宽度，viewWidth表示当前容器的宽度，当actualWidth > viewWidth时，需要继续布局大小，overflow=actualWidth-viewWidth即表示两者的差值
                if (actualWidth > viewWidth)
                {
                    // overflow表示超出的部分宽度
                    var overflow = actualWidth - viewWidth;
                    // total 表示实时计算的宽度之和，
                    double total = 0;
                    // Mirrors the vertical case with the axes swapped: the enlargement with the
                    // smallest height is kept and its width is added to the total until the width
                    // overflow is covered.
                    while (true)
                    {
                        double width = 0, index = 0;
                        // minTotal记录enlarge后的最小高度
                        var minTotal = double.MaxValue;
                        // 遍历所有的分类图例，对contentView进行_enlarge()操作，记录enlarge后高度最小的图例序号
                        for (var i = 0; i < itemizedLegendViewCount; i++)
                        {
                            var size = ArrayExtension.get(itemizedLegendViews, i)._contentView()._enlarge();
                            if (size != null)
                            {
                                if (size.height < minTotal)
                                {
                                    minTotal = size.height;
                                    index = i;
                                    width = size.width;
                                }
                            }
                        }

                        // 不存在可以enlarge的图例
                        if (width == 0)
                        {
                            break;
                        }

                        // 将其余的图例进行restore操作
                        for (var i = 0; i < itemizedLegendViewCount; i++)
                        {
                            if (i != index)
                            {
                                itemizedLegendViews[i]._contentView()._restore();
                            }
                        }
                        total += width;
                        if (total >= overflow)
                        {
                            break;
                        }
                    }
                }
            }
        }
    }
}
