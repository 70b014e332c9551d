using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// This type describes .rdl MapLegend elements which defines properties for grid lines.
	/// </summary>
	public sealed class MapGridLines
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MapGridLines"/> class.
		/// </summary>
		public MapGridLines()
		{
			// The constructor seeds every property so a new instance already matches the values in
			// Defaults and the DefaultValue attributes below; changing one side without the other
			// makes a default-valued property look explicitly set.
			Style = new Style();
			// Style colors and sizes are assigned from Defaults as strings, which Style converts
			// to expression values.
			Style.BorderColor.Default = Defaults.BorderColor;
			Style.Color = Defaults.LabelColor;
			Style.FontSize = Defaults.FontSize;
			// Boolean defaults are stored as the text of false, so they stay ordinary expressions
			// that a report can later replace with a formula.
			Hidden = ExpressionInfo.FromString(false.ToString());
			ShowLabels = ExpressionInfo.FromString(false.ToString());
			LabelPosition = ExpressionInfo.FromString(LabelPositionType.Near.ToString());
			// NaN is formatted with the invariant culture so the parsed text is the same on every
			// machine; NaN marks an interval that has not been set.
			Interval = ExpressionInfo.Parse(double.NaN.ToString(CultureInfo.InvariantCulture),
				ExpressionResultType.Float);
		}

		/// <summary>
		/// Gets or sets a <see cref="Style"/> instance that represents the style applied to line.
		/// </summary>
		public Style Style { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="string" /> that represents a
		/// expression which describes whether this <see cref="MapGridLines"/> is hidden.
		/// </summary>
		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(false)]
		public ExpressionInfo Hidden { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="string"/> that represents a
		/// expression which describes the interval for grid lines.
		/// </summary>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(double.NaN)]
		public ExpressionInfo Interval { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="string"/> that represents a
		/// expression which describes whether scale labels are displayed.
		/// </summary>
		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(false)]
		public ExpressionInfo ShowLabels { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="LabelPositionType"/> that represents a
		/// expression which which describes the position of the label in the segment.
		/// </summary>
		[ExpressionBaseType(typeof(LabelPositionType))]
		[DefaultValue(LabelPositionType.Near)]
		public ExpressionInfo LabelPosition { get; set; }

		/// <summary>
		/// Lists the expressions the engine must evaluate for the grid lines: the four settings
		/// first, then the style expressions, and the style expressions are omitted when Style is
		/// null.
		/// </summary>
		internal IEnumerable<ExpressionInfo> GetExpressions()
		{
			yield return LabelPosition;
			yield return ShowLabels;
			yield return Interval;
			yield return Hidden;
			if (Style == null)
				yield break;
			// Style is cast to ExpressionSource to reach its expression list; Style must therefore
			// support that conversion.
			foreach (var exp in ((ExpressionSource)Style).GetExpressions())
				yield return exp;
		}
		/// <summary>
		/// Represents the possible positions of the label in the segment.
		/// </summary>
		public enum LabelPositionType
		{
			/// <summary>
			/// The near label position.
			/// </summary>
			Near,

			/// <summary>
			/// The one quarter label position.
			/// </summary>
			OneQuarter,

			/// <summary>
			/// The center label position.
			/// </summary>
			Center,

			/// <summary>
			/// The three quarters label position.
			/// </summary>
			ThreeQuarters,

			/// <summary>
			/// The far label position.
			/// </summary>
			Far,
		}

		/// <summary>
		/// Provides default values for the <see cref="MapGridLines"/> properties.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// The default label position.
			/// </summary>
			public const LabelPositionType LabelPosition = LabelPositionType.Near;
			/// <summary>
			/// The default interval.
			/// </summary>
			public const double Interval = double.NaN;
			/// <summary>
			/// The default hidden status.
			/// </summary>
			public const bool Hidden = false;
			/// <summary>
			/// The default label visibility status.
			/// </summary>
			public const bool ShowLabels = false;
			/// <summary>
			/// The default border color
			/// </summary>
			public static readonly string BorderColor = "#c08080ff";
			/// <summary>
			/// The default label font color
			/// </summary>
			public static readonly string LabelColor = "#c08080ff";
			/// <summary>
			/// The default label font size
			/// </summary>
			public static readonly string FontSize = "8pt";
		}
	}
}
