/*
 * Produces count lengths spread evenly from a start size to an end size for a map size rule. Both
 * ends are evaluated lazily from the definition, with 5pt and 30pt passed to the evaluator as
 * defaults.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Components.Data;
using QuaveRenMapSizeRule = GrapeCity.QuaveRen.PageReportModel.MapSizeRule;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class MapSizeRule : MapAppearanceRule<Length>
    {
        private readonly Lazy<Length> _startSize;

        private readonly Lazy<Length> _endSize;

        public MapSizeRule(QuaveRenMapSizeRule definition, IEnumerable<object> elements, IExpressionEvaluatorService evaluator)
            : base(definition, elements, evaluator)
        {
            // The evaluated result is cast to Length, and evaluation runs once, on first read.
            _startSize = Lazy.Expr(() => (Length)evaluator.EvaluateLength(definition.StartSize, "5pt"));
            _endSize = Lazy.Expr(() => (Length)evaluator.EvaluateLength(definition.EndSize, "30pt"));
        }

        public Length StartSize => _startSize.Value;

        public Length EndSize => _endSize.Value;

        protected override IEnumerable<Length> ResolveValues(int count)
        {
            // One or two values are returned without twip conversion; the single-value case also
            // avoids dividing by zero below.
            if (count == 1)
            {
                return new Length[] { StartSize };
            }

            if (count == 2)
            {
                return new Length[] { StartSize, EndSize };
            }

            // Interpolation runs in float twips. With 5pt and 30pt (100 and 600 twips) and count
            // 3, the step is 250, giving 100, 350 and 600 twips (5pt, 17.5pt, 30pt). An end
            // smaller than the start gives a negative step and shrinking sizes. A count of 0 or
            // less leaves the list empty.
            float start = StartSize.ToTwips();
            float end = EndSize.ToTwips();

            float range = end - start;
            float step = range / (count - 1);

            var result = new List<Length>();
            for (int i = 0; i < count; i++)
            {
                // Every interpolated length is reported in points, whatever units the start and
                // end were given in.
                result.Add(Length.FromTwips(start + step * i, Length.Unit.Point));
            }

            return result;
        }
    }
}
