using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>Gridlines properties in a map that contains the color, interval, labels and visibility of the scale bars.</summary>
	public sealed class MapGridLines
	{
		/// <summary>Defines default values for MapGridLines properties.</summary>
		public static class Defaults
		{
			/// <summary>Default label position.</summary>
			public const LabelPositionType LabelPosition  = LabelPositionType.Near;
			/// <summary>Default interval value.</summary>
			public const double Interval = double.NaN;
			/// <summary>Default border color.</summary>
			public static readonly string BorderColor;
			/// <summary>Default label color.</summary>
			public static readonly string LabelColor;
			/// <summary>Default size value.</summary>
			public static readonly string FontSize;
			/// <summary>Default visibility of gridlines.</summary>
			public const bool Hidden = false;
			/// <summary>Default visibility of labels.</summary>
			public const bool ShowLabels = false;

			static Defaults()
			{
				// Border and label colours share the same value here; change both if one is meant
				// to differ.
				var value = "#c08080ff";
				BorderColor = value;
				LabelColor = "#c08080ff";
				FontSize = "8pt";
			}
		}

		/// <summary>Initializes a new instance of the MapGridLines class</summary>
		public MapGridLines()
		{
			// The Style is created first because the next three lines write into it; assigning
			// them before it exists would throw.
			Style = new Style();
			Style.BorderColor.Default = Defaults.BorderColor;
			Style.Color = Defaults.LabelColor;
			Style.FontSize = Defaults.FontSize;
			// Hidden and ShowLabels start as the text of false.ToString(), matching the false
			// defaults above.
			Hidden = ExpressionInfo.FromString(false.ToString());
			ShowLabels = ExpressionInfo.FromString(false.ToString());
			// The label position is stored as the enum name, so renaming a LabelPositionType
			// member changes the stored default.
			LabelPosition = ExpressionInfo.FromString(LabelPositionType.Near.ToString());
			// NaN is formatted with the invariant culture so the parsed Float expression does not
			// depend on the current culture's number format; NaN matches the declared default
			// interval.
			Interval = ExpressionInfo.Parse(Double.NaN.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
		}

		/// <summary>Gets or sets the style of the gridline colors</summary>
		public Style Style { get; set; }

		/// <summary>Gets or sets whether gridlines are hidden</summary>
		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(false)]
		public ExpressionInfo Hidden { get; set; }
		
		/// <summary>Gets or sets the esri range increments.</summary>
		[ExpressionBaseType( typeof( double ) )]
		[DefaultValue( double.NaN )]
		public ExpressionInfo Interval { get; set; }
		/// <summary>Gets or sets the display values in gridlines</summary>
		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(false)]
		public ExpressionInfo ShowLabels { get; set; }
		/// <summary>Gets or sets the placement of the display values in Gridlines.</summary>
		[ExpressionBaseType(typeof(LabelPositionType))]
		[DefaultValue(LabelPositionType.Near)]
		public ExpressionInfo LabelPosition { get; set; }

		/// <summary>
		/// Yields the four gridline expressions in fixed order, then any from Style; a null Style
		/// adds nothing rather than failing.
		/// </summary>
		internal IEnumerable<ExpressionInfo> GetExpressions()
		{
			yield return LabelPosition;

			yield return ShowLabels;

			yield return Interval;

			yield return Hidden;

			if (Style != null)
			{
				var expressions = ((IExpressionProvider)Style).GetExpressions();
				foreach (var item in expressions)
				{
					yield return item;
				}
			}
		}

		/// <summary>The label position of the Map binding</summary>
		public enum LabelPositionType
		{
			/// <summary>Adjacent to the first tick mark on the scale bar and above or to the left of the scale bar, depending on the orientation of the Gridline.</summary>
			Near,
			/// <summary>On the scale bar, one-quarter of the way between the first tick mark and the last tick mark.</summary>
			OneQuarter,
			/// <summary>On the scale bar, at the center of the first tick mark and the last tick mark.</summary>
			Center,
			/// <summary>On the scale bar, three-quarters of the way between the first tick mark and the last tick mark</summary>
			ThreeQuarters,
			/// <summary>Adjacent to the last tick mark on the scale bar and below or to the right of the scale bar, depending on the orientation of the Gridline.</summary>
			Far
		}
	}
}
