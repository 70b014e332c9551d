/*
 * Sets the value type of the appearance rule to string for color rules by turning each color from
 * ResolveColors into an RGB string. Keeps the evaluator so subclasses can evaluate color
 * expressions through EvalColor, and reads ShowInColorScale on first use with false as its
 * default.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal abstract class MapColorRule : MapAppearanceRule<string>
    {
        private readonly Lazy<bool> _showInColorScale;

        protected MapColorRule(PageReportModel.MapColorRule rule, IEnumerable<object> elements, IExpressionEvaluatorService evaluator)
            : base(rule, elements, evaluator)
        {
            Evaluator = evaluator;
            _showInColorScale = new Lazy<bool>(() => evaluator.Evaluate(rule.ShowInColorScale, false));
        }

        protected IExpressionEvaluatorService Evaluator { get; private set; }
        public bool ShowInColorScale => _showInColorScale.Value;

        /// <summary>
        /// Evaluates the expression with defVal as the fallback, then converts the resulting text
        /// into a Color.
        /// </summary>
        protected Color EvalColor(ExpressionInfo exp, string defVal)
        {
            return Evaluator.Evaluate(exp, defVal).ToColor();
        }

        protected abstract IEnumerable<Color> ResolveColors(int count);

        protected override IEnumerable<string> ResolveValues(int count)
        {
            return ResolveColors(count).Select(x => x.ToRgbString());
        }
    }
}
