#region Using directives

using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

#endregion

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Represents PageShape rendering component.
	/// </summary>
	/// <exclude/>
	internal abstract class ShapeComponentBase : ReportItemRendererBase, IShape
	{
		/// <summary>
		/// Null until the style is first read; for a constant expression it then keeps the first
		/// parsed value.
		/// </summary>
		protected ShapeStyle? shapeStyle;
		RoundingRadiusEvaluator _roundingRadius;

		protected ShapeComponentBase(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope)
			: base(program, dataScope)
		{
		}

		PageReportModel.ShapeBase RdlShape => (ShapeBase)ReportItemDefinition;

		/// <summary>
		/// Gets the radius of each of the corners of a rectangle.
		/// </summary>
		public IRoundingRadius RoundingRadius
		{
			get
			{
				// A default ShapeStyle gives fresh, empty radii each time and ignores the
				// definition's values.
				if (ShapeStyle == default(ShapeStyle))
				{
					var roundingRadius = new RoundingRadius();
					return new RoundingRadiusEvaluator(roundingRadius, this);
				}
				return _roundingRadius ?? (_roundingRadius = new RoundingRadiusEvaluator(RdlShape.RoundingRadius, this));
			}
		}

		/// <summary>
		/// Gets the style used to draw and fill the report item render component.
		/// </summary>
		/// <value>The shape <see cref="GrapeCity.QuaveRen.PageReportModel.ShapeStyle"/>.</value>
		public ShapeStyle ShapeStyle
		{
			get
			{
				// Non-constant styles are evaluated again on every read.
				if (shapeStyle == null || !RdlShape.ShapeStyle.IsConstant)
				{
					var value = ExpressionEvaluator.Evaluate(RdlShape.ShapeStyle) as string;
					if (value != null)
						shapeStyle = (ShapeStyle)Enum.Parse(typeof(ShapeStyle), value);
				}
				// Throws if the expression never gave a string, because shapeStyle stays null.
				return shapeStyle.Value;
			}
		}
	}
}
