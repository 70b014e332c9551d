/*
 * Supplies map colors from an explicit list of color expressions, evaluated once on first read
 * with no fallback value. ResolveColors returns at most the requested number, in list order. When
 * the list is shorter than the ranges, the base rule gives the remaining ranges default(T), which
 * is a null string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal class MapCustomColorRule : MapColorRule
    {
        private readonly Lazy<IItemCollection<Color>> _customColors;

        public MapCustomColorRule(PageReportModel.MapCustomColorRule rule, IEnumerable<object> elements, IExpressionEvaluatorService evaluator)
            : base(rule, elements, evaluator)
        {
            _customColors = new Lazy<IItemCollection<Color>>(() => rule.MapCustomColors.Select(x => EvalColor(x, null)).ToItemCollection());
        }

        public IItemCollection<Color> CustomColors => _customColors.Value;

        protected override IEnumerable<Color> ResolveColors(int count)
        {
            return CustomColors.Take(count);
        }
    }
}
