using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines the polygon template for a map.
	/// </summary>
	public sealed class MapPolygonTemplate: MapSpatialElementTemplate
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MapPolygonTemplate"/> class.
		/// </summary>
		public MapPolygonTemplate()
		{
			// ShowLabel and LabelPlacement are assigned from enum names through the implicit
			// conversion from string, so they hold the literal text "Auto" and "MiddleCenter"
			// rather than parsed expressions. Renaming an enum member changes the stored default
			// and breaks its match with the DefaultValue attribute.
			ShowLabel = MapPolygonTemplate.PolygonShowLabel.Auto.ToString();
			// ReSharper disable PossibleNullReferenceException
			ScaleFactor = ExpressionInfo.Parse(1.0.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
			LabelPlacement = PolygonLabelPlacement.MiddleCenter.ToString();
			// The offsets start at 0 and the scale at 1, so a new template leaves labels unmoved
			// and unscaled. These values must stay equal to the Defaults constants and the
			// DefaultValue attributes.
			CenterPointOffsetX = ExpressionInfo.Parse(0.0.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
			CenterPointOffsetY = ExpressionInfo.Parse(0.0.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
			// ReSharper restore PossibleNullReferenceException
		}

		/// <summary>
		/// Gets or sets an expression that computes the scale factor for the label.
		/// </summary>
		/// <value>
		/// An expression that computes the scale factor for the label.
		/// </value>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(typeof(double), "1")]
		public ExpressionInfo ScaleFactor { get; set; }

		/// <summary>
		/// Gets or sets an expression that computes the center point offset along the X-axis for polygon labels.
		/// </summary>
		/// <value>
		/// An expression that computes the center point offset along the X-axis for polygon labels.
		/// </value>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(typeof(double), "0")]
		public ExpressionInfo CenterPointOffsetX { get; set; }

		/// <summary>
		/// Gets or sets an expression that computes the center point offset along the Y-axis for polygon labels.
		/// </summary>
		/// <value>
		/// An expression that computes the center point offset along the Y-axis for polygon labels.
		/// </value>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(typeof(double), "0")]
		public ExpressionInfo CenterPointOffsetY { get; set; }

		/// <summary>
		/// Gets or sets an expression to determine whether to show the polygon labels.
		/// </summary>
		/// <value>
		/// An expression that determines whether to show the polygon labels.
		/// </value>
		[ExpressionBaseType(typeof(PolygonShowLabel))]
		[DefaultValue(typeof(MapPolygonTemplate.PolygonShowLabel), "Auto")]
		public ExpressionInfo ShowLabel { get; set; }

		/// <summary>
		/// Gets or sets an expression that computes the spatial element position relative to the spatial element center point.
		/// </summary>
		/// <value>
		/// An expression that computes the spatial element position relative to the spatial element center point.
		/// </value>
		[ExpressionBaseType(typeof(PolygonLabelPlacement))]
		[DefaultValue(typeof(MapPolygonTemplate.PolygonLabelPlacement), "MiddleCenter")]
		public ExpressionInfo LabelPlacement { get; set; }

		/// <summary>
		/// Creates a new <b>MapPolygonTemplate</b> which is a copy of existing <b>MapPolygonTemplate</b> instance
		/// </summary>
		/// <returns>
		/// A new <b>MapPolygonTemplate</b> with the same properties as the current instance.
		/// </returns>
		public override object Clone()
		{
			// Clone copies this class's five properties and the settings held by the base
			// template; the Style is cloned. The new instance shares the same ExpressionInfo
			// references as the source.
			var src = this;
			// The member-wise copy already holds the source's values, so a null in the source is
			// also null in the clone.
			var template = (MapPolygonTemplate)MemberwiseClone();
			if (Style != null)
				template.Style = (Style)((System.ICloneable)Style).Clone();
			template.ScaleFactor = src.ScaleFactor;
			template.CenterPointOffsetX = src.CenterPointOffsetX;
			template.CenterPointOffsetY = src.CenterPointOffsetY;
			template.ShowLabel = src.ShowLabel;
			template.LabelPlacement = src.LabelPlacement;
			return template;
		}

		/// <summary>
		/// Gets all the expressions on which this object depends.
		/// </summary>
		/// <returns>
		/// A sequence of expressions.
		/// </returns>
		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			// The base expressions come first, followed by these five in a fixed order. A property
			// left null still appears as a null entry in the sequence.
			return base.GetExpressions().Concat(new []
				{
					ScaleFactor,
					CenterPointOffsetX,
					CenterPointOffsetY,
					ShowLabel,
					LabelPlacement
				});
		}

		/// <summary>
		/// Defines the default values for <see cref="MapPolygonTemplate"/>
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Defines the default <see cref="PolygonLabelPlacement" />.
			/// </summary>
			public const PolygonLabelPlacement LabelPlacement = PolygonLabelPlacement.MiddleCenter;
			/// <summary>
			/// Defines the default scale factor.
			/// </summary>
			public const double ScaleFactor = 1.0;
			/// <summary>
			/// Defines the default center point offset along the X-axis.
			/// </summary>
			public const double CenterPointOffsetX = 0.0;
			/// <summary>
			/// Defines the default center point offset along the Y-axis.
			/// </summary>
			public const double CenterPointOffsetY = 0.0;
			/// <summary>
			/// Defines the default <see cref="PolygonShowLabel" />.
			/// </summary>
			public const PolygonShowLabel ShowLabel = PolygonShowLabel.Auto;
		}

		/// <summary>
		/// Defines the position of the polygon label relative to the polygon center point.
		/// </summary>
		public enum PolygonLabelPlacement
		{
			/// <summary>
			/// Centers the polygon label horizontally and vertically.
			/// </summary>
			MiddleCenter = 0,
			/// <summary>
			/// Aligns the polygon label to the left and vertically across the middle of the position.
			/// </summary>
			MiddleLeft = 1,
			/// <summary>
			/// Aligns the polygon label to the right and vertically across the middle of the position.
			/// </summary>
			MiddleRight = 2,
			/// <summary>
			/// Aligns the polygon label to the top and horizontally across the center of the position.
			/// </summary>
			TopCenter = 3,
			/// <summary>
			/// Aligns the polygon label to the upper left of the position.
			/// </summary>
			TopLeft = 4,
			/// <summary>
			/// Aligns the polygon label to the upper right of the position.
			/// </summary>
			TopRight = 5,
			/// <summary>
			/// Aligns the polygon label to the bottom and horizontally across the center of the position.
			/// </summary>
			BottomCenter = 6,
			/// <summary>
			/// Aligns the polygon label to the bottom left of the position.
			/// </summary>
			BottomLeft = 7,
			/// <summary>
			/// Aligns the polygon label to the bottom right of the position.
			/// </summary>
			BottomRight = 8
		}

		/// <summary>
		/// Indicates whether to show the polygon label.
		/// </summary>
		public enum PolygonShowLabel
		{
			/// <summary>
			/// Automatically shows the polygon label.
			/// </summary>
			Auto = 0,

			/// <summary>
			/// Displays the polygon label.
			/// </summary>
			True = 1,

			/// <summary>
			/// Hides the polygon label.
			/// </summary>
			False = 2
		}
	}
}
