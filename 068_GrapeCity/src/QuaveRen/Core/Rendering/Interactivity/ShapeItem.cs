/*
 * Serves as the base for shape items and resolves their shape style and rounding radius from the
 * shape definition. The style expression is evaluated in the item's data scope and parsed by name
 * into the enum. A constant result is kept after the first read, while a non-constant one is
 * evaluated again on every read. The rounding radius depends on that style.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.PageReportModel;
using Trace = System.Diagnostics.Trace;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	internal abstract class ShapeItem : ReportItemBase, IShape
	{
		protected ShapeStyle? shapeStyleValue;
		private RoundingRadiusWrapper _roundingRadiusComp;
		protected ShapeItem(GrapeCity.QuaveRen.Rendering.Components.IReportItemProgram<ReportItem> program, GrapeCity.QuaveRen.Rendering.IDataScopeInternal dataScope)
			: base(program, dataScope)
		{
		}

		private ShapeBase ShapeDefinition { get { return (ShapeBase)ReportItemDefinition; } }

		public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IRoundingRadius RoundingRadius
		{
			get
			{
                // With no shape style, a default-constructed radius is returned fresh each time,
                // not the definition's radius and not cached.
                if (ShapeStyle == ShapeStyle.None)
                {
                    return new RoundingRadiusWrapper(new RoundingRadius(), this);
                }
				if (_roundingRadiusComp == null)
				{
					_roundingRadiusComp = new RoundingRadiusWrapper(ShapeDefinition.RoundingRadius, this);
				}
				return _roundingRadiusComp;
			}
		}

		public GrapeCity.QuaveRen.PageReportModel.ShapeStyle ShapeStyle
		{
			get
			{
				// Evaluates only when nothing is cached yet or the expression varies; if
				// evaluation does not yield a string, the cached value is left as it was.
				if (!shapeStyleValue.HasValue || !ShapeDefinition.ShapeStyle.IsConstant)
				{
					if (DataScope.Evaluate(ShapeDefinition.ShapeStyle) is string strStyle)
						shapeStyleValue = (ShapeStyle)Enum.Parse(typeof(ShapeStyle), strStyle);
				}
				return shapeStyleValue.Value;
			}
		}
	}
}
