using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines the grid lines of a Map viewport.
	/// </summary>
	public sealed class MapGridLines
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MapGridLines"/> class.
		/// </summary>
		public MapGridLines()
		{
			// The style is created before its members are set, so the three assignments below
			// never run against a null Style.
			Style = new Style();
			Style.BorderColor.Default = Defaults.BorderColor;
			Style.Color = Defaults.LabelColor;
			Style.FontSize = Defaults.FontSize;

			// Convert.ToString(false) gives "False", so Hidden and ShowLabels start as constant
			// expressions that match their DefaultValue attributes.
			Hidden = ExpressionInfo.FromString(Convert.ToString(Defaults.Hidden));
			ShowLabels = ExpressionInfo.FromString(Convert.ToString(Defaults.ShowLabels));
			// The enum name "Near" becomes the expression text, so a renamed LabelPositionType
			// member changes what stored defaults mean.
			LabelPosition = ExpressionInfo.FromString(Defaults.LabelPosition.ToString());
			// Invariant culture keeps the text the parser reads independent of the current
			// culture; the default is NaN, so Interval starts as "NaN" parsed as a float.
			Interval = ExpressionInfo.Parse(Defaults.Interval.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
		}

		/// <summary>
		/// A Style (<see cref="Style" />) element. The Style element represents a visual style that can be applied.
		/// </summary>
		public Style Style { get; set; }

		/// <summary>
		/// A boolean value indicating whether to hide the gridlines.
		/// </summary>
		[DefaultValue(false)]
		[ExpressionBaseType(typeof(bool))]
		public ExpressionInfo Hidden { get; set; }

		/// <summary>
		/// A double value specifying the spacing between gridlines.
		/// Defaults to <see cref="System.Double.NaN"/>.
		/// </summary>
		[DefaultValue(double.NaN)]
		[ExpressionBaseType(typeof(double))]
		public ExpressionInfo Interval { get; set; }

		/// <summary>
		/// A boolean value indicating whether to display labels in gridlines.
		/// </summary>
		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(false)]
		public ExpressionInfo ShowLabels { get; set; }

		/// <summary>
		/// Gets enum which specifies position of label in gridline.
		/// </summary>
		[ExpressionBaseType(typeof(LabelPositionType))]
		[DefaultValue(LabelPositionType.Near)]
		public ExpressionInfo LabelPosition { get; set; }

		/// <summary>
		/// Yields the four own expressions first, then any from Style; a null Style adds nothing.
		/// Null property values are still yielded, so callers must allow for them.
		/// </summary>
		internal IEnumerable<ExpressionInfo> GetExpressions()
		{
			yield return LabelPosition;
			yield return ShowLabels;
			yield return Interval;
			yield return Hidden;

			if (Style != null)
			{
				// The cast needs Style to implement IExpressionContainer, and throws
				// InvalidCastException on the first step past Hidden if it does not.
				var exprs = ((IExpressionContainer)Style).GetExpressions();

				foreach (var expr in exprs)
				{
					yield return expr;
				}
			}
		}

		#region type definitions

		/// <summary>
		/// Defines default values.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Position of label on grid's line.
			/// </summary>
			public const LabelPositionType LabelPosition = LabelPositionType.Near;

			/// <summary>
			/// Default interval.
			/// </summary>
			public const double Interval = double.NaN;

			/// <summary>
			/// Defines default hidden value.
			/// </summary>
			public const bool Hidden = false;

			/// <summary>
			/// Default label instruction.
			/// </summary>
			public const bool ShowLabels = false;

			/// <summary>
			/// Default grid line's color.
			/// </summary>
			public static readonly string BorderColor = "#c08080ff";

			/// <summary>
			/// Default grid line's label color.
			/// </summary>
			public static readonly string LabelColor = "#c08080ff";

			/// <summary>
			/// Default grid font size.
			/// </summary>
			public static readonly string FontSize = "8pt";
		}

		/// <summary>
		/// Defines position of label on grid's line.
		/// </summary>
		public enum LabelPositionType
		{
			/// <summary>
			/// Label is placed to the left (top) end point of grid lines.
			/// </summary>
			Near,

			/// <summary>
			/// Label is placed to the position that is 1/4 of the grid's line size from the 
			/// left (top) end point of grid lines.
			/// </summary>
			OneQuarter,

			/// <summary>
			/// Label is placed to the center of grid line.
			/// </summary>
			Center,

			/// <summary>
			/// Label is placed to the position that is 3/4 of the grid's line size from the 
			/// left (top) end point of grid lines.
			/// </summary>
			ThreeQuarters,

			/// <summary>
			/// Label is placed to the right (bottom) end point of grid lines.
			/// </summary>
			Far
		}
		#endregion
	}
}
