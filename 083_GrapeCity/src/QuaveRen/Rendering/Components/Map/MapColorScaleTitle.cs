/*
 * Gives a map color scale title's caption and style from its report model definition. Each value
 * is computed by the evaluator or the style factory on first read, then cached by its Lazy.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using System;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal class MapColorScaleTitle : IMapColorScaleTitle
    {
        private readonly Lazy<string> _caption;
        private readonly Lazy<IStyle> _style;

        public MapColorScaleTitle(PageReportModel.MapColorScaleTitle mapColorScaleTitle, IExpressionEvaluatorService evaluator, IStyleFactory styleFactory)
        {
            // The explicit string cast lets null through, but any other non-string result throws
            // when Caption is first read.
            _caption = Lazy.Expr(() => (string)evaluator.Evaluate(mapColorScaleTitle.Caption));
            // The style factory gets the same evaluator, so style expressions are evaluated in the
            // same context as the caption.
            _style = Lazy.Expr(() => styleFactory.Create(mapColorScaleTitle.Style, evaluator));
        }

        public string Caption => _caption.Value;

        public IStyle Style => _style.Value;
    }
}
