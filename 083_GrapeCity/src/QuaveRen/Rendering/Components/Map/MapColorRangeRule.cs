/*
 * Builds a linear gradient of count colors from StartColor to EndColor, passing through
 * MiddleColor unless that color is transparent. The three stop colors are evaluated lazily, and
 * each has a named default. Interpolate supplies only the interior steps, and ResolveColors places
 * the stop colors around them. The total number of colors yielded therefore equals count.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal class MapColorRangeRule : MapColorRule
    {
        public MapColorRangeRule(PageReportModel.MapColorRangeRule rule, IEnumerable<object> elements, IExpressionEvaluatorService evaluator)
            : base(rule, elements, evaluator)
        {
            _startColor = Lazy.Expr(() => EvalColor(rule.StartColor, "Green"));
            _middleColor = Lazy.Expr(() => EvalColor(rule.MiddleColor, "Yellow"));
            _endColor = Lazy.Expr(() => EvalColor(rule.EndColor, "Red"));
        }

        public ColorEx StartColor => _startColor.Value;

        public ColorEx MiddleColor => _middleColor.Value;

        public ColorEx EndColor => _endColor.Value;

        /// <summary>
        /// Tracing the middle-color path, count 4 gives Start, one blend, Middle, End, and count 6
        /// gives Start, two blends, Middle, one blend, End. Without a middle color, count 3 gives
        /// Start, the halfway blend, End.
        /// </summary>
        protected override IEnumerable<ColorEx> ResolveColors(int count)
        {
            if (count > 0)
            {
                yield return StartColor;
            }

            // A transparent middle color means there is no middle stop, so the gradient has only
            // two stops and count - 1 steps between them.
            if (MiddleColor.IsTransparent)
            {
                if (count > 2)
                {
                    foreach (var color in Interpolate(StartColor, EndColor, count - 1))
                    {
                        yield return color;
                    }
                }
            }
            else
            {
                // The first half receives count / 2 steps and the second half receives (count - 1)
                // / 2. This split keeps the total at count for both odd and even values.
                if (count > 3)
                {
                    foreach (var color in Interpolate(StartColor, MiddleColor, count / 2))
                    {
                        yield return color;
                    }
                }

                if (count > 2)
                {
                    yield return MiddleColor;
                }

                if (count > 4)
                {
                    foreach (var color in Interpolate(MiddleColor, EndColor, (count - 1) / 2))
                    {
                        yield return color;
                    }
                }
            }

            if (count > 1)
            {
                yield return EndColor;
            }
        }

        /// <summary>
        /// Splits the difference between the two colors into count equal steps and yields only the
        /// count - 1 interior colors, leaving out both endpoints. Any count below 2 yields nothing.
        /// For example, red 0 to 100 with count 4 gives steps of 25 and yields 25, 50 and 75. Every
        /// result lies between the two endpoints, so the byte casts stay in range.
        /// </summary>
        private static IEnumerable<ColorEx> Interpolate(ColorEx start, ColorEx end, int count)
        {
            if (count >= 2)
            {
                float dA = (end.A - start.A) / (float)count;
                float dR = (end.R - start.R) / (float)count;
                float dG = (end.G - start.G) / (float)count;
                float dB = (end.B - start.B) / (float)count;

                for (int i = 1; i < count; ++i)
                {
                    yield return ColorEx.FromArgb((byte)Math.Round(start.A + i * dA), (byte)Math.Round(start.R + i * dR), (byte)Math.Round(start.G + i * dG), (byte)Math.Round(start.B + i * dB));
                }
            }
        }

        private readonly Lazy<ColorEx> _startColor;
        private readonly Lazy<ColorEx> _middleColor;
        private readonly Lazy<ColorEx> _endColor;
    }
}
