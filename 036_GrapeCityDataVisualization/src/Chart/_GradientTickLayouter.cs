/*
 * Lays out tick marks and labels beside the gradient color bar of a legend. _init measures: it
 * pairs neighbouring ticks, uses the pair with the lowest _density to derive the bar length, gives
 * each tick its distance along the bar and sets the total size. The caller then sets a position
 * with _translateTo, after which _getBarRect, _getTickRect and _layoutTicks derive rectangles and
 * points from size, left and top. _init must run before those calls, because size stays unset
 * until then.
 */
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _GradientTickLayouter
    {
        /// <summary>
        /// Unit length for ticks; drawn tick lines run TICK_LEN * 2 - 2, that is 8 units, away from
        /// the bar edge.
        /// </summary>
        public const double TICK_LEN = 5;

        /// <summary>
        /// Gap of 10 units between the bar and the labels, added to the label extent across the
        /// bar.
        /// </summary>
        public static readonly double BAR_TICK_SPACE = TICK_LEN * 2 ;

        private List<_LayoutGradientLegendTick> layoutTicks;
        private readonly List<_GradientLegendTick> ticks;
        private readonly bool isHorizontal;

        private readonly double thickness;

        public ISize size { get; set; }

        private double left = 0;
        private double top = 0;

        public _GradientTickLayouter(List<_GradientLegendTick> ticks, double thickness, bool isHorizontal)
        {
            this.ticks = ticks;
            this.thickness = thickness;
            this.layoutTicks = new List<_LayoutGradientLegendTick>();
            this.isHorizontal = isHorizontal;
        }

        public void _init(IRender render)
        {
            // With no ticks the legend is just a thickness-by-thickness square, and layoutTicks
            // stays empty.
            if (this.ticks.Count == 0)
            {
                this.size = new _Size(this.thickness, this.thickness);

                return;
            }

            this.layoutTicks = this._layoutGradientLegendTicks(this.ticks);

            // Finds the neighbouring pair with the smallest _density value; that pair alone sets
            // the scale for the whole bar.
            double minDensity = ArrayExtension.get(this.layoutTicks, 0)._density();
            int minIndex = 0;

            int i;

            for (i = 1; i < this.layoutTicks.Count; i++)
            {
                if (minDensity > ArrayExtension.get(this.layoutTicks, i)._density())
                {
                    minDensity = ArrayExtension.get(this.layoutTicks, i)._density();
                    minIndex = i;
                }
            }

            double left = ArrayExtension.get(this.ticks, 0).value;
            double right = ArrayExtension.get(this.ticks, this.ticks.Count - 1).value;
            double length = right - left;

            // Bar length is the total value range times that pair's label span per value span; for
            // example, ticks from 0 to 100 and a pair with label span 40 over value span 20 give
            // 100 * 40 / 20 = 200.
            double xScale = length * ArrayExtension.get(this.layoutTicks, minIndex)._labelSpan() / ArrayExtension.get(this.layoutTicks, minIndex)._valueSpan();

            double maxSideSpan = 0;
                    
            foreach(var item in this.ticks)
            {
                // Maps each value linearly onto 0..xScale; in the example, the value 50 lands at
                // 200 * 50 / 100 = 100.
                item.actualDistance = xScale * (item.value - left) / length;

                // Tracks the deepest label extent across the bar; BAR_TICK_SPACE is added on top
                // of it afterwards.
                maxSideSpan = GrapeCity.DataVisualization.TypeScript.Math.max(item._maxSide(), maxSideSpan);
            }
            
            maxSideSpan += _GradientTickLayouter.BAR_TICK_SPACE;

            // The length along the bar grows by half of the first tick's _sumSide and half of the
            // last tick's, so the end labels have room past the bar ends.
            xScale += this._sumSideTickMargin() + this._getBarBothSidesMargin();
            // Along the bar the length becomes the width when horizontal and the height when
            // vertical; across the bar, the label span plus the bar thickness.
            if (this.isHorizontal)
            {
                this.size = new _Size(xScale, maxSideSpan + this.thickness);
            }
            else
            {
                this.size = new _Size(maxSideSpan + this.thickness, xScale);
            }
        }

        public void _translateTo(double left, double top)
        {
            this.left = left;
            this.top = top;
        }

        /// <summary>
        /// The tick area is the size minus the bar strip: below the bar when horizontal, to its
        /// right when vertical.
        /// </summary>
        public IRectangle _getTickRect()
        {
            double left = this.left;
            double top = this.top;
            if (this.isHorizontal)
            {
                return new _Rectangle(left, top + this.thickness, size.width, size.height - this.thickness);
            }
            else
            {
                return new _Rectangle(left + this.thickness, top, size.width - this.thickness, size.height);
            }

        }

        /// <summary>
        /// The bar strip starts at the translated left/top, is offset by the first tick's margin
        /// and is shortened by both end margins.
        /// </summary>
        public IRectangle _getBarRect()
        {
            double a = 0;
            double left = this.left;
            double top = this.top;
            if (this.isHorizontal)
            {
                a = this.size.width - this._sumSideTickMargin() - this._getBarBothSidesMargin();
                left += this._sumSideTickMargin();
                return (new _Rectangle(left, top, a, this.thickness));
            }
            else
            {
                top += this._sumSideTickMargin();
                a = this.size.height - this._sumSideTickMargin() - this._getBarBothSidesMargin();
                return (new _Rectangle(left, top, this.thickness, a));
            }
        }

        public void _layoutTicks()
        {
            double barRightEnd;
            double barBottomEnd;
            IRectangle rect = this._getBarRect();
            IRectangle tickRect = this._getTickRect();

            if (isHorizontal)
            {
                foreach (var tick in this.ticks)
                {
                    // Horizontal: the tick x is the bar's left edge plus actualDistance; the line
                    // runs 8 units down from the bar's bottom, and the label is centred below the
                    // line's end.
                    barRightEnd = rect.left + tick.actualDistance;
                    tick.start = (new _Point(barRightEnd, rect.bottom + _GradientTickLayouter.TICK_LEN * 2 - 2));
                    tick.end = (new _Point(barRightEnd, rect.bottom));
                    barBottomEnd = rect.bottom + _GradientTickLayouter.TICK_LEN * 2 - 2 + tick.size.height / 2;
                    tick.labelCenter = (new _Point(barRightEnd, barBottomEnd));
                    tick.labelLeftBottom = (new _Point(barRightEnd - tick.size.width / 2, barBottomEnd + tick.size.height / 2));
                }
            }
            else
            {
                foreach (var tick in this.ticks)
                {
                    barRightEnd = tickRect.left + _GradientTickLayouter.BAR_TICK_SPACE + tick.size.width / 2;
                    // Vertical: values grow upward from the bar's bottom edge, and the label is
                    // centred BAR_TICK_SPACE plus half its width to the right of the tick area.
                    barBottomEnd = rect.bottom - tick.actualDistance;
                    tick.labelCenter = (new _Point(barRightEnd, barBottomEnd));
                    tick.start = (new _Point(tickRect.left + _GradientTickLayouter.TICK_LEN * 2 - 2, barBottomEnd));
                    tick.end = (new _Point(tickRect.left, barBottomEnd));
                    tick.labelLeftBottom = (new _Point(barRightEnd - tick.size.width / 2, barBottomEnd + tick.size.height / 2));
                }
            }
        }

        /// <summary>
        /// Reserves half of the first tick's _sumSide before the bar's start; zero when there are
        /// no ticks.
        /// </summary>
        private double _sumSideTickMargin()
        {
            if (this.ticks.Count == 0) return 0;
            return ArrayExtension.get(this.ticks, 0)._sumSide() / 2;
        }

        /// <summary>
        /// Reserves half of the last tick's _sumSide after the bar's end; zero when there are no
        /// ticks.
        /// </summary>
        private double _getBarBothSidesMargin()
        {
            if (this.ticks.Count == 0) return 0;
            return ArrayExtension.get(this.ticks, this.ticks.Count - 1)._sumSide() / 2;
        }

        /// <summary>
        /// Builds consecutive pairs in input order: n ticks give n - 1 pairs (0-1, 1-2, and so on).
        /// </summary>
        List<_LayoutGradientLegendTick> _layoutGradientLegendTicks(List<_GradientLegendTick> a)
        {
            _GradientLegendTick gradientLegendTickFrontItem = ArrayExtension.get(a, 0);
            List<_LayoutGradientLegendTick> layoutGradientLegendTicks = new List<_LayoutGradientLegendTick>();
            for(int i = 1; i < a.Count; i++)
            {
                layoutGradientLegendTicks.push(new _LayoutGradientLegendTick(gradientLegendTickFrontItem, ArrayExtension.get(a,i)));
                gradientLegendTickFrontItem = ArrayExtension.get(a, i); 
            }
           return layoutGradientLegendTicks;
        }
    }
}
