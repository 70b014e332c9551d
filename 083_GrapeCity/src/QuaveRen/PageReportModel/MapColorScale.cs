using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the color scale of a <see cref="Map"/> object.
	/// </summary>
	public sealed class MapColorScale : MapDockableSubItem
	{
		/// <summary>
		/// Specifies the default values of the <see cref="MapColorScale"/> properties.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Default value of the <see cref="Style"/> member + Style.FontSize - 8pt.
			/// </summary>
			public static readonly string FontSize = "8pt";

			/// <summary>
			/// Default value of the <see cref="MapSize"/> member + Width - "160".
			/// </summary>
			public static readonly string Width = "160";

			/// <summary>
			/// Default value of the <see cref="MapSize"/> member + Height - "70".
			/// </summary>
			public static readonly string HeightDefaultValue = "70";

			/// <summary>
			/// Default unit of the <see cref="MapSize"/> member - MapUnit.Point.
			/// </summary>
			public static readonly MapUnit SizeUnitDefaultValue = MapUnit.Point;

			/// <summary>
			/// Default value of the <see cref="NoDataText"/> member - string.Empty.
			/// </summary>
			public static readonly string NoDataText = string.Empty;

			/// <summary>
			/// Default value of the <see cref="RangeGapColor"/> member - "White".
			/// </summary>
			public const string RangeGapColor = "White";

			/// <summary>
			/// Default value of the <see cref="TickMarkLength"/> member - "2.25pt".
			/// </summary>
			public const string TickMarkLength = "2.25pt";

			/// <summary>
			/// Default value of the <see cref="LabelInterval"/> member - 1.
			/// </summary>
			public const int LabelInterval = 1;

			/// <summary>
			/// Default value of the <see cref="LabelFormat"/> member - "#,##0.##".
			/// </summary>
			public const string LabelFormat = "#,##0.##";

			/// <summary>
			/// Default value of the <see cref="ColorBarBorderColor"/> member - "Black".
			/// </summary>
			public const string ColorBarBorderColor = "Black";

			/// <summary>
			/// Default value of the <see cref="LabelPlacement"/> member - <see cref="MapLabelPlacement.Alternate"/>.
			/// </summary>
			public const MapLabelPlacement LabelPlacement = MapLabelPlacement.Alternate;

			/// <summary>
			/// Default value of the <see cref="LabelBehavior"/> member - <see cref="MapLabelBehavior.Auto"/>.
			/// </summary>
			public const MapLabelBehavior LabelBehavior = MapLabelBehavior.Auto;

			/// <summary>
			/// Default unit of the <see cref="MapLocation"/> member - <see cref="MapUnit.Percentage"/>.
			/// </summary>
			public const MapUnit LocationUnit = MapUnit.Percentage;

			/// <summary>
			/// Default value of the <see cref="HideEndLabels"/> member - "False".
			/// </summary>
			public const string HideEndLabels = "False";
		}

		/// <summary>
		/// Defines whether to automatically select whether to show the 
		/// <see cref="MapColorScale.MapLabelBehavior.ShowMiddleValue"/> 
		/// or <see cref="MapColorScale.MapLabelBehavior.ShowBorderValue"/> enumeration values for labels.
		/// </summary>
		public enum MapLabelBehavior
		{
			/// <summary>
			/// Automatically calculate label placement.
			/// </summary>
			Auto,

			/// <summary>
			/// Show middle values.
			/// </summary>
			ShowMiddleValue,

			/// <summary>
			/// Show border values.
			/// </summary>
			ShowBorderValue,
		}

		/// <summary>
		/// Defines whether to automatically select whether to show the <see 
		/// cref="MapColorScale.MapLabelPlacement.Top"/> 
		/// or <see cref="MapColorScale.MapLabelPlacement.Bottom"/> enumeration values for labels.
		/// </summary>
		public enum MapLabelPlacement
		{
			/// <summary>
			/// Automatically calculate label placement alternating between top and bottom.
			/// </summary>
			Alternate,

			/// <summary>
			/// Show labels at the top.
			/// </summary>
			Top,

			/// <summary>
			/// Show labels at the bottom.
			/// </summary>
			Bottom,
		}

		/// <summary>
		/// Backing field for LabelPlacement, which exists so the setter can validate each value
		/// before storing it.
		/// </summary>
		private ExpressionInfo _labelPlacement;

		/// <summary>
		/// Initializes a new instance of the <see cref="MapColorScale"/> class.
		/// </summary>
		public MapColorScale()
		{
			// Each default matches its DefaultValue attribute and Defaults constant. For example,
			// a tick mark of "2.25pt" and a label format of "#,##0.##" render 1234.5 as "1,234.5".
			RangeGapColor = ExpressionInfo.FromString("White");
			TickMarkLength = ExpressionInfo.FromString("2.25pt");
			// The interval is formatted with the invariant culture so the integer text parses the
			// same under any current culture.
			LabelInterval = ExpressionInfo.Parse(1.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Integer);
			ColorBarBorderColor = ExpressionInfo.FromString("Black");
			// Assigning through the property runs enum validation, so the default itself must be a
			// valid MapLabelPlacement name.
			LabelPlacement = ExpressionInfo.FromString(MapLabelPlacement.Alternate.ToString());
			LabelBehavior = ExpressionInfo.FromString(MapLabelBehavior.Auto.ToString());
			HideEndLabels = ExpressionInfo.FromString("False");
			LabelFormat = ExpressionInfo.FromString("#,##0.##");
			NoDataText = ExpressionInfo.FromString(Defaults.NoDataText);

			// The title is created after the base constructors, so Style already exists when the
			// font size is set on the next line. Setting FontSize before base construction would
			// fail.
			MapColorScaleTitle = new MapColorScaleTitle();
			// Only the font size changes here; the background, border and shadow defaults come
			// from MapSubItem.
			Style.FontSize = ExpressionInfo.FromString(Defaults.FontSize);
		}

		/// <summary>
		/// Gets or sets the <see cref="MapColorScaleTitle"/> of the <see cref="MapColorScale"/>.
		/// </summary>
		public MapColorScaleTitle MapColorScaleTitle { get; set; }

		/// <summary>
		///  Gets or sets the <see cref="Length"/> of the tick mark that is displayed before values on the color range axis of a color scale. The default value is 2.25pt.
		/// </summary>
		[DefaultValue("2.25pt")]
		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo TickMarkLength { get; set; }

		/// <summary>
		///  Gets or sets the border <see cref="Color"/> of the color bar.
		/// </summary>
		[DefaultValue("Black")]
		[ExpressionBaseType(typeof(Color))]
		public ExpressionInfo ColorBarBorderColor { get; set; }

		/// <summary>
		/// Gets or sets the label interval.
		/// </summary>
		[DefaultValue(1)]
		[ExpressionBaseType(typeof(int))]
		public ExpressionInfo LabelInterval { get; set; }

		/// <summary>
		/// Gets or sets the label format.
		/// </summary>
		[DefaultValue("#,##0.##")]
		public ExpressionInfo LabelFormat { get; set; }

		/// <summary>
		/// Defines whether labels are placed at the <see cref="MapLabelPlacement.Top"/> or the
		/// <see cref="MapLabelPlacement.Bottom"/> of the color scale.
		/// </summary>
		[DefaultValue(MapLabelPlacement.Alternate)]
		[ExpressionBaseType(typeof(MapLabelPlacement))]
		public ExpressionInfo LabelPlacement
		{
			get => _labelPlacement;
			set
			{
				// Validation runs before assignment, so a value rejected by ValidateEnum leaves
				// the previous placement in place.
				ValidationUtils.ValidateEnum(value, typeof(MapLabelPlacement));
				_labelPlacement = value;
			}
		}

		/// <summary>
		/// Defines whether to show range values or range border values on labels.
		/// </summary>
		[DefaultValue(MapLabelBehavior.Auto)]
		[ExpressionBaseType(typeof(MapLabelBehavior))]
		public ExpressionInfo LabelBehavior { get; set; }

		/// <summary>
		/// Gets or sets value indicating whether the end labels should be hidden.
		/// </summary>
		[DefaultValue("False")]
		[ExpressionBaseType(typeof(bool))]
		public ExpressionInfo HideEndLabels { get; set; }

		/// <summary>
		/// Gets or sets the range gap color.
		/// </summary>
		[DefaultValue("White")]
		[ExpressionBaseType(typeof(Color))]
		public ExpressionInfo RangeGapColor { get; set; }

		/// <summary>
		/// Gets or sets the value to be displayed when no data is displayed.
		/// </summary>
		public ExpressionInfo NoDataText { get; set; }

		/// <summary>
		/// Emits base and title expressions, then this scale's own expressions. LabelPlacement and
		/// LabelBehavior are included so the engine can evaluate expression-based values. A null
		/// title is skipped, but null entries in the final array are passed through.
		/// </summary>
		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			var ret = base.GetExpressions();
			if (MapColorScaleTitle != null)
			{
				ret = ret.Concat(MapColorScaleTitle.GetExpressions());
			}
			return ret.Concat(new ExpressionInfo[] { NoDataText, RangeGapColor, HideEndLabels, LabelBehavior, LabelPlacement, LabelFormat, LabelInterval, ColorBarBorderColor, TickMarkLength });
		}
	}
}
