/*
 * Base for rendered shapes that resolves the shape style and corner radii of its ShapeBase
 * definition, passing itself as the service provider for expression evaluation.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal abstract class ShapeBase : ReportItem, IShape
	{
        private RoundingRadiusEvaluator _roundingRadiusEvaluator;
        protected ShapeStyle? _shapeStyle;

		protected ShapeBase(IReportItemProgram<GrapeCity.QuaveRen.PageReportModel.ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
		{
		}

        private GrapeCity.QuaveRen.PageReportModel.ShapeBase ShapeDefinition => (GrapeCity.QuaveRen.PageReportModel.ShapeBase)ReportItemDefinition;

        public IRoundingRadius RoundingRadius
        {
            get
            {
                // A Default shape gets a fresh evaluator over an empty radius definition on every
                // read, ignoring the definition's radii; other styles share one cached evaluator.
                if (ShapeStyle == ShapeStyle.Default)
                    return new RoundingRadiusEvaluator(new GrapeCity.QuaveRen.PageReportModel.RoundingRadius(), this);
                if (_roundingRadiusEvaluator == null)
                    _roundingRadiusEvaluator = new RoundingRadiusEvaluator(ShapeDefinition.RoundingRadius, this);
                return _roundingRadiusEvaluator;
            }
        }

        public ShapeStyle ShapeStyle
        {
            get
            {
                // Re-evaluated when uncached or when the style expression is dynamic; a string
                // result is parsed by enum name, while any other result keeps the previous value.
                if (!_shapeStyle.HasValue || !ShapeDefinition.ShapeStyle.IsConstant)
                {
                    if (ExpressionEvaluator.Evaluate(ShapeDefinition.ShapeStyle) is string value)
                        _shapeStyle = (ShapeStyle) Enum.Parse(typeof(ShapeStyle), value);
                }
                return _shapeStyle.Value;
            }
        }
    }
}
