using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Rdl;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using System.Globalization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the data appearance and properties of the map polygon.
	/// </summary>
	public sealed class MapPolygonTemplate : MapSpatialElementTemplate
	{
		/// <summary>
		/// Represents default values for properties of the <see cref="MapPolygonTemplate"/> class.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// The default value of <see cref="MapPolygonTemplate.LabelPlacement"/> property.
			/// </summary>
			public const PolygonLabelPlacement LabelPlacement = PolygonLabelPlacement.MiddleCenter;
			/// <summary>
			/// The default value of <see cref="MapPolygonTemplate.ScaleFactor"/> property.
			/// </summary>
			public const double ScaleFactor = 1.0;
			/// <summary>
			/// The default value of <see cref="MapPolygonTemplate.CenterPointOffsetX"/> property.
			/// </summary>
			public const double CenterPointOffsetX = 0.0;
			/// <summary>
			/// The default value of <see cref="MapPolygonTemplate.CenterPointOffsetY"/> property.
			/// </summary>
			public const double CenterPointOffsetY = 0.0;
			/// <summary>
			/// The default value of <see cref="MapPolygonTemplate.ShowLabel"/> property.
			/// </summary>
			public const PolygonShowLabel ShowLabel = PolygonShowLabel.Auto;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MapPolygonTemplate"/> class.
		/// </summary>
		public MapPolygonTemplate()
		{
			// The enum defaults are stored as their names, while numeric defaults are parsed with
			// the invariant culture. For example, 1.0 becomes "1", so a comma-decimal culture
			// cannot produce "1,0".
			ShowLabel = PolygonShowLabel.Auto.ToString();
			ScaleFactor = ExpressionInfo.Parse(Defaults.ScaleFactor.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Number);
			LabelPlacement = PolygonLabelPlacement.MiddleCenter.ToString();
			CenterPointOffsetX = ExpressionInfo.Parse(Defaults.CenterPointOffsetX.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Number);
			CenterPointOffsetY = ExpressionInfo.Parse(Defaults.CenterPointOffsetY.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Number);
		}

		/// <summary>
		/// Specifies the label placement.
		/// </summary>
		[ExpressionBaseType(typeof(PolygonLabelPlacement)), DefaultValue(PolygonLabelPlacement.MiddleCenter)]
		public ExpressionInfo LabelPlacement { get; set; }

		/// <summary>
		/// Determines the scale factor.
		/// </summary>
		/// <seealso cref="ScaleFactor"/>
		[ExpressionBaseType(typeof(double)), DefaultValue(Defaults.ScaleFactor)]
		public ExpressionInfo ScaleFactor { get; set; }

		/// <summary>
		/// Determines whether the label is shown.
		/// </summary>
		[ExpressionBaseType(typeof(PolygonShowLabel)), DefaultValue(PolygonShowLabel.Auto)]
		public ExpressionInfo ShowLabel { get; set; }

		/// <summary>
		/// Specifies the horizontel offset, in centimeters, from the specified point location to the center of the shape.
		/// </summary>
		[ExpressionBaseType(typeof(double)), DefaultValue(Defaults.CenterPointOffsetX)]
		public ExpressionInfo CenterPointOffsetX { get; set; }

		/// <summary>
		/// Specifies the vertical offset, in centimeters, from the specified point location to the center of the shape.
		/// </summary>
		[ExpressionBaseType(typeof(double)), DefaultValue(Defaults.CenterPointOffsetY)]
		public ExpressionInfo CenterPointOffsetY { get; set; }

		/// <inheritdoc/>
		public override object Clone()
		{
			// The five template properties and the base-class members are copied; the Style is
			// cloned. The expressions are shared, not copied.
			var result = (MapPolygonTemplate)MemberwiseClone();
			result.Style = Style?.Clone();
			return result;
		}

		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			// The order is ScaleFactor, OffsetX, OffsetY, ShowLabel, LabelPlacement, following the
			// base expressions.
			return base.GetExpressions().Concat(new ExpressionInfo[]
			{
				ScaleFactor,
				CenterPointOffsetX,
				CenterPointOffsetY,
				ShowLabel,
				LabelPlacement,
			});
		}

		public enum PolygonLabelPlacement
		{
			MiddleCenter,
			MiddleLeft,
			MiddleRight,
			TopCenter,
			TopLeft,
			TopRight,
			BottomCenter,
			BottomLeft,
			BottomRight,
		}

		/// <summary>
		/// Auto is listed first, so it is the enum's zero value.
		/// </summary>
		public enum PolygonShowLabel
		{
			/// <summary>
			/// The default value.
			/// </summary>
			Auto,
			/// <summary>
			/// Show label.
			/// </summary>
			True,
			/// <summary>
			/// Do not show label.
			/// </summary>
			False,
		}
	}
}
