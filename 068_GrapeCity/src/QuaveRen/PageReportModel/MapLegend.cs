using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>Provides the renderer with grouping layers for the map. The "items" in a legend refer to the individual layers that can be rendered in a legend.</summary>
	public sealed class MapLegend : MapDockableSubItem
	{
		/// <summary>Defines default values for MapLegend properties.</summary>
		public static class Defaults
		{
			/// <summary>
			/// Internal because LegendLayout is internal; a public constant of that type would not
			/// compile.
			/// </summary>
			internal const LegendLayout Layout = LegendLayout.AutoTable;
			/// <summary>Automatically fit text and images to fit the legend swatch rectangle.</summary>
			public const bool AutoFitTextDisabled = false;
			/// <summary>The minimum font size using the AutoFitTextDisabled is true.</summary>
			public const string MinFontSize = "7pt";
			/// <summary>Renders the interlaced rows into the legend item layout.</summary>
			public const bool InterlacedRows = false;
			/// <summary>Interlaced rows color.</summary>
			public const string InterlacedRowsColor = "LightGray";
			/// <summary>Spaces the legend items equally in the legend frame.</summary>
			public const bool EquallySpacedItems = false;
			/// <summary>Text length (number of chars) that determines when the legend text should wrap to the next line.</summary>
			public const int TextWrapThreshold = 25;
			/// <summary>Size width value.</summary>
			public const double SizeWidth = 20d;
			/// <summary>Size height value.</summary>
			public const double SizeHeight = 20d;
			/// <summary>Size units.</summary>
			public const MapUnit SizeUnit = MapUnit.Percentage;
			/// <summary>Font size value.</summary>
			public const string FontSizeDefaultValue = "8pt";
		}

		/// <summary>Layout options for the legend that determine whether items will be arranged in rows or columns</summary>
		internal enum LegendLayout
		{
			/// <summary>Automatically selects the highest grid space efficiency in wide or tall mode based on whichever fills the most cells and creates a table, subtable or itemized list.</summary>
			AutoTable, 
			/// <summary>List of items. If more than one item will fit into a column then items will be skipped.</summary>
			Column, 
			/// <summary>List of items. If more than one item will fit into a row then items will be skipped.</summary>
			Row, 
			/// <summary>Arranges items from left to right, wrapping to the next row, creating a wide table. If the items cannot fit into the smallest size possible then the legend will default to widetable3.</summary>
			WideTable, 
			/// <summary>Arranges items from top to bottom, wrapping to the next column, creating a tall table. If the items cannot fit into the smallest size possible then the legend will default to talltable3.</summary>
			TallTable
		}

		/// <summary>Initializes a new instance of the MapLegend class</summary>
		public MapLegend()
		{
			// Every default here is written as expression text, so enum names and bool strings
			// such as "False" are what gets stored.
			Layout = ExpressionInfo.FromString(LegendLayout.AutoTable.ToString());
			AutoFitTextDisabled = ExpressionInfo.FromString(false.ToString());
			MinFontSize = ExpressionInfo.FromString("7pt");
			InterlacedRows = ExpressionInfo.FromString(false.ToString());
			InterlacedRowsColor = ExpressionInfo.FromString("LightGray");
			EquallySpacedItems = ExpressionInfo.FromString(false.ToString());
			// The threshold is formatted with the invariant culture and parsed as an Integer
			// expression, so 25 reads the same on every culture.
			TextWrapThreshold = ExpressionInfo.Parse(25.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Integer);
			MapLegendTitle = new MapLegendTitle();
			// Style is written without being created here, so it must already exist from the base
			// class; otherwise this line throws.
			Style.FontSize = ExpressionInfo.FromString("8pt");
		}

		/// <summary>Gets or sets the name of the legend. Used internally by AR Map</summary>
		public string Name { get; set; }

		/// <summary>Gets or sets the layout that determines how legend items are arranged.</summary>
		[ExpressionBaseType(typeof(MapLegend.LegendLayout))]
		[DefaultValue(MapLegend.LegendLayout.AutoTable)]
		public ExpressionInfo Layout { get; set; }

		/// <summary>Gets or sets the legend title element.</summary>
		public MapLegendTitle MapLegendTitle { get; set; }

		/// <summary>Gets or sets whether autofit for text and images should be disabled and the text will scale down independently of the legend symbols.</summary>
		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(false)]
		public ExpressionInfo AutoFitTextDisabled { get; set; }
		/// <summary>Gets or sets the minimum font size using the AutoFitTextDisabled to true.</summary>
		[ExpressionBaseType( typeof( Length ) )]
		[DefaultValue("7pt")]
		public ExpressionInfo MinFontSize { get; set; }
		/// <summary>Gets or sets whether the interlaced rows are rendered to the legend item layout.</summary>
		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(false)]
		public ExpressionInfo InterlacedRows { get; set; }
		/// <summary>Gets or sets the interlaced rows color.</summary>
		[ExpressionBaseType(typeof(System.Drawing.Color))]
		[DefaultValue("LightGray")]
		public ExpressionInfo InterlacedRowsColor { get; set; }
		/// <summary>Gets or sets whether legend items are spaced equally over the legend frame.</summary>
		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(false)]
		public ExpressionInfo EquallySpacedItems { get; set; }
		/// <summary>Gets or sets the text length (number of characters) that determines when the legend text should wrap to the next line.</summary>
		[ExpressionBaseType(typeof(int))]
		[DefaultValue(25)]
		public ExpressionInfo TextWrapThreshold { get; set; }

		/// <summary>
		/// Order is base expressions, then title expressions when a title is set, then the six
		/// legend properties; entries in the final array can be null if those properties were
		/// cleared.
		/// </summary>
		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			var result = base.GetExpressions();

			if (MapLegendTitle != null)
				result = result.Concat(MapLegendTitle.GetExpressions());

			// Concat is lazy, so the property values are read when the result is enumerated, not
			// when this method returns.
			return result.Concat(new[]
			{
				TextWrapThreshold, 
				EquallySpacedItems, 
				InterlacedRowsColor,
				InterlacedRows,
				AutoFitTextDisabled,
				Layout
			});
		}
	}
}
