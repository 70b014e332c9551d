/*
 * Supplies marker sizes for a map size rule, spread evenly from a start size to an end size. Both
 * limits are evaluated lazily and only once, with defaults of 5pt and 30pt, and ResolveValues
 * returns count sizes from start to end.
 */
using GrapeCity.QuaveRen.Core.Rendering;
using System;
using System.Collections.Generic;
using PM = GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class MapSizeRule : MapAppearanceRule<PM.Length>
    {
        private readonly Lazy<PM.Length> _startSize;
        private readonly Lazy<PM.Length> _endSize;

        public MapSizeRule(PM.MapSizeRule definition, IEnumerable<object> elements, IExpressionEvaluatorService evaluator) : base(definition, elements, evaluator)
        {
            _startSize = new Lazy<PM.Length>(() => (PM.Length)evaluator.EvaluateLength(definition.StartSize, "5pt"));
            _endSize = new Lazy<PM.Length>(() => (PM.Length)evaluator.EvaluateLength(definition.EndSize, "30pt"));
        }

        public PM.Length StartSize => _startSize.Value;

        public PM.Length EndSize => _endSize.Value;

        /// <summary>
        /// One value returns only the start size, and two return both limits unchanged without a
        /// round trip through twips; a count of zero or less gives an empty list.
        /// </summary>
        protected override IEnumerable<PM.Length> ResolveValues(int count)
        {
            if (count == 1)
            {
                return new[] { StartSize };
            }

            if (count == 2)
            {
                return new[] { StartSize, EndSize };
            }

            var start = StartSize.ToTwips();
            // The step divides by count − 1, so the last value is EndSize itself. For example,
            // 5pt to 30pt with 6 values gives 5, 10, 15, 20, 25 and 30pt.
            var delta = (EndSize.ToTwips() - start) / (count - 1);

            var sizes = new List<PM.Length>();
            for (var i = 0; i < count; i++)
            {
                // Each size is built from twips and expressed in points, whatever unit the limits
                // were given in.
                sizes.Add(PM.Length.FromTwips(start + delta * i, PM.Length.Unit.Point));
            }

            return sizes;
        }
    }
}
