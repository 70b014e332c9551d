using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using System.Globalization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// This type describes .rdl map legends collection child elements e.g. legend elements.
	/// </summary>
	public sealed class MapLegend : MapDockableSubItem
	{
		/// <summary>
		/// Provides default values for common <see cref="MapLegend"/> properties.
		/// </summary>
		public static class Defaults
		{
			#region Fields and properties

			/// <summary>
			/// Internal because LegendLayout is internal; the public Layout property still exposes
			/// it as an expression.
			/// </summary>
			internal const LegendLayout Layout = LegendLayout.AutoTable;
			/// <summary>
			/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="bool"/> that represents
			/// a expressions which describes whether to only Autofit text in the legend.
			/// </summary>
			public const bool AutoFitTextDisabled = false;
			/// <summary>
			/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="Length"/> that represents
			/// a expression which describes the minimum font size for AutoFit.
			/// </summary>
			public const string MinFontSize = "7pt";
			/// <summary>
			/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="bool"/> that represents
			/// a expression which describes whether to display interlaced rows.
			/// </summary>
			public const bool InterlacedRows = false;
			/// <summary>
			/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="Color"/> that represents
			/// a expression which describes the text color of interlaced legend items.
			/// </summary>
			public const string InterlacedRowsColor = "LightGray";
			/// <summary>
			/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="bool"/> that represents
			/// a expression which describes whether column heights and row widths are equal.
			/// </summary>
			public const bool EquallySpacedItems = false;
			/// <summary>
			/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="int"/> that represents
			/// a expression which describes the text wrapping threshold as a percentage.
			/// </summary>
			public const int TextWrapThreshold = 25;
			/// <summary>
			/// The width for a legend that is docked left or right or floating
			/// </summary>
			public const double SizeWidth = 20;
			/// <summary>
			/// The height for a legend that is docked top or bottom or floating (ignored if layout is column)
			/// </summary>
			public const double SizeHeight = 20;
			/// <summary>
			/// The map unit type of the dimensions above
			/// </summary>
			public const MapUnit SizeUnit = MapUnit.Percentage;
			/// <summary>
			/// The default font size
			/// </summary>
			public const string FontSizeDefaultValue = "8pt";

			#endregion
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MapLegend"/> class.
		/// </summary>
		public MapLegend()
		{
			// The constructor mirrors Defaults as literal strings rather than reading the
			// constants, so a change to a default has to be made both here and in Defaults.
			Layout = LegendLayout.AutoTable.ToString();
			AutoFitTextDisabled = false.ToString();
			MinFontSize = "7pt";
			InterlacedRows = false.ToString();
			InterlacedRowsColor = "LightGray";
			EquallySpacedItems = false.ToString();
			// The threshold is formatted with the invariant culture and parsed as an Integer
			// expression; with the default of 25 the text is always 25, whatever the current
			// culture.
			TextWrapThreshold = ExpressionInfo.Parse(Defaults.TextWrapThreshold.ToString(CultureInfo.InvariantCulture),
				ExpressionResultType.Integer);
			// Every new legend gets a title object, but MapLegendTitle can later be set to null,
			// and GetExpressions allows for that.
			MapLegendTitle = new MapLegendTitle();
			// Style comes from the base class and is assumed to be already created here; its font
			// size is set to 8pt, the same as FontSizeDefaultValue.
			Style.FontSize = ExpressionInfo.FromString("8pt");
		}

		/// <summary>
		/// Gets or sets an <see cref="string"/> that represents a name for <see cref="MapLegend"/>.
		/// </summary>
		public string? Name { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="LegendLayout"/> that represents
		/// a layout of the legend items.
		/// </summary>
		[ExpressionBaseType(typeof(LegendLayout))]
		[DefaultValue(LegendLayout.AutoTable)]
		public ExpressionInfo Layout { get; set; }

		/// <summary>
		/// Gets or sets a value of <see cref="MapLegendTitle"/> that represents a
		/// MapLegendTitle.
		/// </summary>
		public MapLegendTitle? MapLegendTitle { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="bool"/> that represents
		/// a expressions which describes whether to only Autofit text in the legend.
		/// </summary>
		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(false)]
		public ExpressionInfo AutoFitTextDisabled { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="Length"/> that represents
		/// a expression which describes the minimum font size for AutoFit.
		/// </summary>
		[ExpressionBaseType(typeof(Length))]
		[DefaultValue("7pt")]
		public ExpressionInfo MinFontSize { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="bool"/> that represents
		/// a expression which describes whether to display interlaced rows.
		/// </summary>
		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(false)]
		public ExpressionInfo InterlacedRows { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="Color"/> that represents
		/// a expression which describes the text color of interlaced legend items.
		/// </summary>
		[ExpressionBaseType(typeof(Color))]
		[DefaultValue("LightGray")]
		public ExpressionInfo InterlacedRowsColor { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="bool"/> that represents
		/// a expression which describes whether column heights and row widths are equal.
		/// </summary>
		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(false)]
		public ExpressionInfo EquallySpacedItems { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="int"/> that represents
		/// a expression which describes the text wrapping threshold as a percentage.
		/// </summary>
		[ExpressionBaseType(typeof(int))]
		[DefaultValue(Defaults.TextWrapThreshold)]
		public ExpressionInfo TextWrapThreshold { get; set; }

		/// <summary>
		/// Order: base expressions first, then the title expressions when a title exists, then this
		/// legend's own settings. MinFontSize is not in the list, so it is never handed to the
		/// engine through this method.
		/// </summary>
		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			var baseExpressions = base.GetExpressions();
			if (MapLegendTitle != null)
				baseExpressions = baseExpressions.Concat(MapLegendTitle.GetExpressions());
			return baseExpressions.Concat(new[] {
				TextWrapThreshold, EquallySpacedItems, InterlacedRowsColor, InterlacedRows, AutoFitTextDisabled, Layout
			});
		}

		/// <summary>
		/// The names must match the layout text stored in the Layout expression, because the
		/// default is written with ToString.
		/// </summary>
		internal enum LegendLayout
		{
			AutoTable,
			Column,
			Row,
			WideTable,
			TallTable
		}
	}
}
