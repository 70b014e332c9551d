/*
 * Produces a color ramp from a start color, an optional middle color and an end color. Each is an
 * expression evaluated on first use, with Green, Yellow and Red as the defaults. ResolveColors
 * fills the space between these colors with evenly spaced colors from Interpolate, so the base
 * rule gets one color per range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal class MapColorRangeRule : MapColorRule
    {
        private readonly Lazy<Color> _startColor;
        private readonly Lazy<Color> _middleColor;
        private readonly Lazy<Color> _endColor;

        public MapColorRangeRule(PageReportModel.MapColorRangeRule rule, IEnumerable<object> elements, IExpressionEvaluatorService evaluator)
            : base(rule, elements, evaluator)
        {
            _startColor = new Lazy<Color>(() => EvalColor(rule.StartColor, "Green"));
            _middleColor = new Lazy<Color>(() => EvalColor(rule.MiddleColor, "Yellow"));
            _endColor = new Lazy<Color>(() => EvalColor(rule.EndColor, "Red"));
        }

        public Color StartColor => _startColor.Value;
        public Color MiddleColor => _middleColor.Value;
        public Color EndColor => _endColor.Value;

        /// <summary>
        /// Yields exactly count colors for any positive count, starting with StartColor and, from
        /// two on, ending with EndColor; zero or less yields none. Example with a visible middle
        /// and count 6: Start, two colors toward Middle (count / 2 = 3), Middle, one color toward
        /// End ((6 - 1) / 2 = 2), End.
        /// </summary>
        protected override IEnumerable<Color> ResolveColors(int count)
        {
            if (count > 0)
                yield return StartColor;
            // A transparent middle gives a two-color ramp, where Interpolate with count - 1 steps
            // adds count - 2 colors between start and end.
            if (MiddleColor.IsTransparent())
            {
                if (count > 2)
                {
                    foreach (var c in Interpolate(StartColor, EndColor, count - 1))
                        yield return c;
                }
            }
            else
            {
                if (count > 3)
                {
                    foreach (var c in Interpolate(StartColor, MiddleColor, count / 2))
                        yield return c;
                }
                if (count > 2)
                    yield return MiddleColor;
                if (count > 4)
                {
                    foreach (var c in Interpolate(MiddleColor, EndColor, (count - 1) / 2))
                        yield return c;
                }
            }
            if (count > 1)
                yield return EndColor;
        }

        /// <summary>
        /// Returns count - 1 colors strictly between start and end, each channel moving by (end -
        /// start) / count per step and rounded; red from 0 to 200 with count 4 gives 50, 100, 150.
        /// Counts below 2 yield nothing.
        /// </summary>
        private static IEnumerable<Color> Interpolate(Color start, Color end, int count)
        {
            if (count < 2)
                yield break;
            var dA = (float)(end.A - start.A) / count;
            var dR = (float)(end.R - start.R) / count;
            var dG = (float)(end.G - start.G) / count;
            var dB = (float)(end.B - start.B) / count;

            for (int i = 1; i < count; i++)
            {
                yield return Color.FromArgb((byte)Math.Round(start.A + (i * dA)), (byte)Math.Round(start.R + (i * dR)), (byte)Math.Round(start.G + (i * dG)), (byte)Math.Round(start.B + (i * dB)));
            }
        }

    }
}
