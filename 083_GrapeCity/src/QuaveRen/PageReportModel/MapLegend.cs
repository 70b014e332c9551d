using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

using SmartAssembly.Attributes;

using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines a Legend for a color, size, bound or marker map.
	/// </summary>
	public sealed class MapLegend : MapDockableSubItem
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MapLegend"/> class.
		/// </summary>
		public MapLegend()
		{
			// Layout and the other string assignments below go through an implicit conversion from
			// string to ExpressionInfo; enum and bool values are turned into their names, such as
			// "AutoTable" and "False".
			Layout = LegendLayout.AutoTable.ToString();
			AutoFitTextDisabled = Defaults.AutoFitTextDisabled.ToString();
			MinFontSize = Defaults.MinFontSize;
			InterlacedRows = Defaults.InterlacedRows.ToString();
			InterlacedRowsColor = Defaults.InterlacedRowsColor;
			EquallySpacedItems = Defaults.EquallySpacedItems.ToString();
			// Invariant culture keeps the integer text independent of the current culture; the
			// default 25 becomes "25", parsed as an Integer expression.
			TextWrapThreshold = ExpressionInfo.Parse(Defaults.TextWrapThreshold.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Integer);
			// Each legend gets its own title with its own defaults, so GetExpressions visits title
			// expressions unless MapLegendTitle is later set to null.
			MapLegendTitle = new MapLegendTitle();

			// Style is not created here, so the base constructor has to supply it before this
			// line, or it throws NullReferenceException. It runs after the other assignments and
			// overrides the base font size with "8pt".
			Style.FontSize = ExpressionInfo.FromString(Defaults.FontSizeDefaultValue);
		}

		/// <summary>
		/// Gets or sets the name for this Legend.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets whether the legend items will be arranged in AutoTable/Column/Row/WideTable/TallTable format.
		/// </summary>
		[DefaultValue(LegendLayout.AutoTable)]
		[ExpressionBaseType(typeof(LegendLayout))]
		public ExpressionInfo Layout { get; set; }

		/// <summary>
		/// Contains the caption of the legend that will be displayed along with the font, border, line, and background style for the title.
		/// </summary>
		public MapLegendTitle MapLegendTitle { get; set; }

		/// <summary>
		/// Gets or sets a string value indicating whether to automatically reduce the font size of the legend's text to fit within the space available.
		/// </summary>
		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(false)]
		public ExpressionInfo AutoFitTextDisabled { get; set; }

		/// <summary>
		/// Gets or sets the minimum font size allowed while adjusting the font size to fit the available space.
		/// </summary>
		[ExpressionBaseType(typeof(Extensibility.Definition.Components.Length))]
		[DefaultValue(Defaults.MinFontSize)]
		public ExpressionInfo MinFontSize { get; set; }

		/// <summary>
		/// Gets or sets the boolean value indicating whether each other row in the legend's item layout should be shaded with the color specified by InterlacedRowsColor.
		/// </summary>
		[DefaultValue(Defaults.InterlacedRows)]
		[ExpressionBaseType(typeof(bool))]
		public ExpressionInfo InterlacedRows { get; set; }

		/// <summary>
		/// Gets or sets a string value indicating the color to use for shading each other row in the legends layout. <see cref="InterlacedRows" />.
		/// </summary>
		[DefaultValue(Defaults.InterlacedRowsColor)]
		[ExpressionBaseType(typeof(System.Drawing.Color))]
		public ExpressionInfo InterlacedRowsColor { get; set; }

		/// <summary>
		/// Gets or sets a boolean value indicating whether each item in the legend should be spaced equally. Items spacing is based on the longest width and the tallest height available in the MapLegend.
		/// </summary>
		[DefaultValue(Defaults.EquallySpacedItems)]
		[ExpressionBaseType(typeof(bool))]
		public ExpressionInfo EquallySpacedItems { get; set; }

		/// <summary>
		/// Gets or sets the minimum number of characters to display on a legend label line.
		/// </summary>
		[DefaultValue(Defaults.TextWrapThreshold)]
		[ExpressionBaseType(typeof(int))]
		public ExpressionInfo TextWrapThreshold { get; set; }

		/// <summary>
		/// Order is base expressions, then the title's, then this legend's own six; MinFontSize and
		/// Name are not among them.
		/// </summary>
		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			// Concat is deferred, so the title is read when the result is enumerated; a null check
			// alone does not cover a title that is replaced in between.
			var exprs = base.GetExpressions();

			if (MapLegendTitle != null)
				exprs = exprs.Concat(MapLegendTitle.GetExpressions());

			// Null entries, such as an unset property, pass through unfiltered.
			return exprs.Concat(new[] { TextWrapThreshold, EquallySpacedItems, InterlacedRowsColor, InterlacedRows, AutoFitTextDisabled, Layout });
		}

		#region definitions

		/// <summary>
		/// Defines default values.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Default layout.
			/// </summary>
			internal const LegendLayout Layout = LegendLayout.AutoTable;

			/// <summary>
			/// Default autofit text rendering.
			/// </summary>
			public const bool AutoFitTextDisabled = false;

			/// <summary>
			/// Default minimum font size.
			/// </summary>
			public const string MinFontSize = "7pt";

			/// <summary>
			/// Default interlaced rows value.
			/// </summary>
			public const bool InterlacedRows = false;

			/// <summary>
			/// Default interlaced rows color.
			/// </summary>
			public const string InterlacedRowsColor = "LightGray";

			/// <summary>
			/// Default equally spaced items value.
			/// </summary>
			public const bool EquallySpacedItems = false;

			/// <summary>
			/// Default text wrap threshold.
			/// </summary>
			public const int TextWrapThreshold = 25;

			/// <summary>
			/// Specifies default legend width.
			/// </summary>
			public const double SizeWidth = 20;

			/// <summary>
			/// Specifies default legend height.
			/// </summary>
			public const double SizeHeight = 20;

			/// <summary>
			/// Specifies default legend size units.
			/// </summary>
			public const MapUnit SizeUnit = MapUnit.Percentage;

			/// <summary>
			/// Gets default legend font size.
			/// </summary>
			public const string FontSizeDefaultValue = "8pt";
		}

		/// <summary>
		/// Contains a set of values representing Legend's label layout.
		/// </summary>
		[DoNotObfuscateType]
		internal enum LegendLayout
		{
			/// <summary>
			/// Specifies that items will be placed to the columns.
			/// </summary>
			AutoTable,

			/// <summary>
			/// Specifies that items will be placed next to each other horizontally without wrapping across multiple lines.
			/// </summary>
			Column,

			/// <summary>
			/// Specifies that items will be placed next to each other vertically without wrapping across multiple lines.
			/// </summary>
			Row,

			/// <summary>
			/// Specifies that items will be placed arranged as columns first rows second.
			/// </summary>
			WideTable,

			/// <summary>
			/// Specifies that items will be placed arranged as rows first columns second.
			/// </summary>
			TallTable
		}

		#endregion
	}
}
