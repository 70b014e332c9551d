using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// The base class for Map marker and polygons. Common attributes
	/// between the two types are maintained here.
	/// </summary> 	
	public abstract class MapSpatialElementTemplate : ICloneable
	{
		/// <summary>
		/// Creates a copy of this template.
		/// </summary>
		public abstract object Clone();

		/// <summary>
		/// Initializes common default values for both MapMarker and MapPolygon
		/// </summary>
		protected MapSpatialElementTemplate()
		{
			// Set explicitly so a new template matches the DefaultValue attribute on the property.
			DataElementOutput = Defaults.DataElementOutput;
			// Formatting with the invariant culture keeps the text parseable whatever the current
			// culture is. With the default of 0 the expression text is "0", parsed as Float to
			// match the double base type of the property.
			OffsetX = ExpressionInfo.Parse(Defaults.OffsetX.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
			OffsetY = ExpressionInfo.Parse(Defaults.OffsetY.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
			// Each template gets its own Style instance, so changing one template's style settings
			// does not change another's.
			Style = new Style()
			{
				BackgroundColor = Defaults.BackgroundColor,
				BackgroundGradientEndColor = Defaults.BackgroundGradientEndColor,
				FontSize = Defaults.FontSize,
			};
			// Border defaults go to the Default entry of the border properties rather than through
			// the initializer. BorderStyle is stored as the enum name, "Solid".
			Style.BorderStyle.Default = Defaults.BorderStyle.ToString();
			Style.BorderColor.Default = Defaults.BorderColor;
		}

		/// <summary>
		/// Gets or Sets Style element of MapSpatialElementTemplate
		/// </summary>		
		public Style Style { get; set; }

		/// <summary>
		/// Gets or sets the object holding information on what should happen when
		/// user performs an action like hovering the mouse over a spatialelement,	clicking on it, etc.
		/// </summary>
		public ActionInfo ActionInfo { get; set; }

		/// <summary>
		/// A Boolean value or expression that (if true) indicates
		/// the render extension should hide the placemark.
		/// </summary>
		/// <value>Hidden of Placemark</value>
		[ExpressionBaseType(typeof(bool))]
		public ExpressionInfo Hidden { get; set; }

		/// <summary>
		/// A floating-point number expression indicating the pixel
		/// offset between the edge of the underlying polygon
		/// and the label placement. A positive number indicates
		/// placement allowing more space and is to the right.
		/// </summary>
		/// <value>OffsetX of SpatialElement</value>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(0d)]
		public ExpressionInfo OffsetX { get; set; }

		/// <summary>
		/// A floating-point number expression indicating the pixel
		/// offset between the placemark and the center of
		/// the surrounding polygon, if any. A positive number indicates
		/// placement allowing more space and upwards.
		/// </summary>
		/// <value>OffsetY of SpatialElement</value>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(0d)]
		public ExpressionInfo OffsetY { get; set; }

		/// <summary>
		/// An expression yielding a string (interpreted as HTML)
		/// label to be rendered near the placemark or polygon. 
		/// </summary>
		/// <value>Label of SpatialElement</value>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo Label { get; set; }

		/// <summary>
		/// An expression yielding a string to be displayed as a
		/// tooltip popping up from a placemark, within the
		/// containing polygon, or within the containing
		///	template if it is anonymous.
		/// </summary>
		/// <value>Tooltip of SpatialElement</value>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo ToolTip { get; set; }

		/// <summary>
		/// The name of the DataElement to be output for this placemark or
		/// polygon. If both MapMarkerTemplate and MapPolygon specify
		/// a member, the more deeply nested one applies to a
		/// particular placemark or polygon. If neither specifies
		/// a member, no data is output for the placemark or polygon.
		/// </summary>
		/// <value>DataElementName of SpatialElement</value>
		public string DataElementName { get; set; }

		/// <summary>
		/// Gets or Sets DataElementOutput of SpatialElement
		/// </summary>
		[DefaultValue(Defaults.DataElementOutput)]
		public DataElementOutput DataElementOutput { get; set; }

		/// <summary>
		/// An expression yielding a string to be used for the
		/// outermost element of the data element. If this is
		/// omitted, the name of the member is used. For a
		/// Dataset query, the dataset name is used
		/// </summary>
		/// <value>DataElementLabel of SpatialElement</value>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo DataElementLabel { get; set; }

		/// <summary>
		/// Lists every expression of the template: Style first, then ActionInfo, then the
		/// template's own properties. Style and ActionInfo are skipped when null. The constructor
		/// never sets ActionInfo, so it stays null until assigned.
		/// </summary>
		internal virtual IEnumerable<ExpressionInfo> GetExpressions()
		{
			if (Style != null)
			{
				foreach (var expression in ((ExpressionSource)Style).GetExpressions())
				{
					yield return expression;
				}
			}

			if (ActionInfo != null)
			{
				foreach (var expression in ActionInfo.GetExpressions())
				{
					yield return expression;
				}
			}

			// These are yielded even when null. The constructor never sets Hidden, Label, ToolTip
			// or DataElementLabel, so callers must expect null entries here.
			yield return Hidden;
			yield return OffsetX;
			yield return OffsetY;
			yield return Label;
			yield return ToolTip;
			yield return DataElementLabel;
		}

		/// <summary>
		/// Defaults for MapSpatialElementTemplate properties.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Controls whether a data Element is generated for a spatial element.
			/// The default value is Output.
			/// </summary>
			public const DataElementOutput DataElementOutput = PageReportModel.DataElementOutput.Output;

			/// <summary>
			/// A floating-point number expression indicating the pixel offset between the edge 
			/// of the underlying polygon and the label placement.
			/// The default value is 0.
			/// </summary>
			public const double OffsetX = 0;

			/// <summary>
			/// A floating-point number expression indicating the pixel
			/// offset between the placemark and the center of
			/// the surrounding polygon, if any.
			/// The default value is 0.
			/// </summary>
			public const double OffsetY = 0;

			/// <summary>
			/// Specifies the expression for server Spatial Element Template property BackgroundColor.
			/// The default value is "White".
			/// </summary>
			public static readonly string BackgroundColor = "White";

			/// <summary>
			/// Specifies the expression for server Spatial Element Template property BackgroundGradientEndColor.
			/// The default value is "LightGray".
			/// </summary>
			public static readonly string BackgroundGradientEndColor = "LightGray";

			/// <summary>
			/// Specifies the expression for server Spatial Element Template property BorderColor.
			/// The default value is "Gray".
			/// </summary>
			public static readonly string BorderColor = "Gray";

			/// <summary>
			/// Specifies the expression for server Spatial Element Template property BorderStyle.
			/// The default value is "Solid".
			/// </summary>
			public static readonly BorderDrawingStyle BorderStyle = BorderDrawingStyle.Solid;

			/// <summary>
			/// Specifies the expression for server Spatial Element Template property FontSize.
			/// The default value is "8pt".
			/// </summary>
			public static readonly string FontSize = "8pt";
		} //class: Defaults
	}
}
