/*
 * Supplies a map color rule's colors from a user-given list. The list is evaluated once on first
 * use, with each entry passed through EvalColor with a null default.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal class MapCustomColorRule : MapColorRule
    {
        public MapCustomColorRule(PageReportModel.MapCustomColorRule rule, IEnumerable<object> elements, IExpressionEvaluatorService evaluator)
            : base(rule, elements, evaluator)
        {
            _customColors = Lazy.Expr(() => rule.MapCustomColors.Select(x => EvalColor(x, null)).ToItemCollection());
        }

        public IItemCollection<ColorEx> CustomColors => _customColors.Value;

        /// <summary>
        /// Take returns at most count colors. When the list holds fewer than count, only the
        /// available colors are returned, so the result may be shorter than requested.
        /// </summary>
        protected override IEnumerable<ColorEx> ResolveColors(int count) => CustomColors.Take(count);

        private readonly Lazy<IItemCollection<ColorEx>> _customColors;
    }
}
