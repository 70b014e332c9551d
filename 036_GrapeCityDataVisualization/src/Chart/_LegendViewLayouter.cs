/*
 * Positions legend rectangles along one axis inside a given container rectangle. Each method first
 * finds the widest (or tallest) legend including its margins, never less than the container's
 * width (or height). It then sets each legend's left (or top) from that legend's own alignment
 * within this span, offset by the container's origin. Only that one coordinate is written; sizes
 * and the other axis stay as they were.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Text.Json;
namespace GrapeCity.DataVisualization.Chart
{
    ///<summary>
    ///Class _LegendViewLayouter.
    ///<para>全名：GrapeCity.DataVisualization.Chart._LegendViewLayouter。</para>
    ///</summary>
    public class _LegendViewLayouter : ILegendViewLayouter
    {
        private readonly IRectangle _rectangle;
        
        public _LegendViewLayouter(IRectangle rectangle)
        {
            this._rectangle = rectangle;
        }

        public void layoutHorizontal(List<_LegendRect> legends)
        {
            var r = this._rectangle;

            var allLegendWidth = r.width;
            foreach (var l in legends)
            {
                // Example: a container 100 wide and a legend 120 wide with margins 5 and 5 make
                // the span 130.
                allLegendWidth = TypeScript.Math.max(l.rect.width + l.margin.left + l.margin.right, allLegendWidth);
            }

            foreach (var l in legends)
            {
                var rect = l.rect;

                var m = l.margin;
                double x = 0;
                // Alignment is read per legend from its view's option, so legends in one call can
                // align differently.
                var h = l.view._option.hAlign;

                if (!(h == null))
                {
                    switch (h.Value)
                    {
                        case HAlign.left:
                            x = m.left;
                            break;
                        case HAlign.center:
                            // Example: span 200, width 60 and margins 10 and 10 give x = (200 - 60
                            // - 10 - 10) / 2 = 60.
                            x = (allLegendWidth - rect.width - m.left - m.right) / 2;
                            break;
                        case HAlign.right:
                            // The right margin is kept between the legend and the span's right
                            // end; for example, span 200, width 60 and right margin 10 give 130.
                            x = allLegendWidth - rect.width - m.right;
                            break;
                    }
                }
                else
                {
                    // A missing alignment behaves like left alignment.
                    x = m.left;
                }

                // Positions are computed relative to the span's start and then shifted to the
                // container's left edge.
                rect.left = x + r.left;
            }
        }

        public void layoutVertical(List<_LegendRect> legends)
        {
            var r = this._rectangle;

            var allLegendHeight = r.height;
            foreach (var l in legends)
            {
                // Same widening rule as the horizontal pass, using height plus the top and bottom
                // margins.
                allLegendHeight = TypeScript.Math.max(l.rect.height + l.margin.top + l.margin.bottom, allLegendHeight);
            }

            foreach (var l in legends)
            {
                var rect = l.rect;

                var m = l.margin;
                double y = 0;
                var v = l.view._option.vAlign;

                if (!(v == null))
                {
                    switch (v.Value)
                    {
                        case VAlign.top:
                            y = m.top;
                            break;
                        case VAlign.middle:
                            // Example: span 100, height 40 and margins 5 and 5 give y = (100 - 40
                            // - 5 - 5) / 2 = 25.
                            y = (allLegendHeight - rect.height - m.top - m.bottom) / 2;
                            break;
                        case VAlign.bottom:
                            y = allLegendHeight - rect.height - m.bottom;
                            break;
                    }
                }
                else
                {
                    // A missing alignment behaves like top alignment.
                    y = m.top;
                }

                rect.top = y + r.top;
            }
        }
    }
}
