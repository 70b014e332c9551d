using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a legend for map view/element.
    /// </summary>
    public sealed class MapLegend : MapDockableSubItem
    {
        public static class Defaults
        {
            /// <summary>
            /// Internal because LegendLayout is internal; a public constant may not expose a less
            /// accessible type.
            /// </summary>
            internal const LegendLayout Layout = LegendLayout.AutoTable;
            public const bool AutoFitTextDisabled = false;
            public const string MinFontSize = "7pt";
            public const bool InterlacedRows = false;
            public const string InterlacedRowsColor = "LightGray";
            public const bool EquallySpacedItems = false;
            public const int TextWrapThreshold = 25;
            public const double SizeWidth = 20.0;
            public const double SizeHeight = 20.0;
            public const MapUnit SizeUnit = MapUnit.Percentage;
            public const string FontSizeDefaultValue = "8pt";
        }

        internal enum LegendLayout
        {
            AutoTable,
            Column,
            Row,
            WideTable,
            TallTable
        }

        public MapLegend()
        {
            // The enum name becomes the expression text, so Layout starts as "AutoTable"; the
            // booleans likewise become "False".
            Layout = (ExpressionInfo)Defaults.Layout.ToString();
            AutoFitTextDisabled = (ExpressionInfo)Defaults.AutoFitTextDisabled.ToString();
            MinFontSize = (ExpressionInfo)Defaults.MinFontSize;
            InterlacedRows = (ExpressionInfo)Defaults.InterlacedRows.ToString();
            InterlacedRowsColor = (ExpressionInfo)Defaults.InterlacedRowsColor;
            EquallySpacedItems = (ExpressionInfo)Defaults.EquallySpacedItems.ToString();
            // Invariant culture keeps the integer 25 as the text "25" before it is parsed as an
            // Integer expression.
            TextWrapThreshold = ExpressionInfo.Parse(Defaults.TextWrapThreshold.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Integer);
            // The title and the style font size are replaced here, which overrides any defaults
            // the base class may have set.
            MapLegendTitle = new MapLegendTitle();
            // Style is assumed to be non-null, created by the base class before this constructor
            // body runs.
            Style.FontSize = ExpressionInfo.FromString(Defaults.FontSizeDefaultValue);
        }

        /// <summary>
        /// The Title of the map legend to be displayed.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies legend layout.
        /// </summary>
        [DefaultValue(Defaults.Layout)]
        [ExpressionBaseType(typeof(LegendLayout))]
        public ExpressionInfo Layout
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies legend title options.
        /// </summary>
        public MapLegendTitle MapLegendTitle
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies whether autofits its text.
        /// </summary>
        [DefaultValue(typeof(bool), "False")]
        [ExpressionBaseType(typeof(bool))]
        public ExpressionInfo AutoFitTextDisabled
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies minimum font size of legend text.
        /// </summary>
        [ExpressionBaseType(typeof(Length))]
        [DefaultValue("7pt")]
        public ExpressionInfo MinFontSize
        {
            get;
            set;
        }

        /// <summary>
        /// True to vary the legend items' background color. This property is only applied to discrete color legends.
        /// </summary>
        [DefaultValue(typeof(bool), "False")]
        [ExpressionBaseType(typeof(bool))]
        public ExpressionInfo InterlacedRows
        {
            get;
            set;
        }

        /// <summary>
        ///  Determines the background color of every second legend item when InterlacedRows is set to true.This property expects a Color object value, but you can also enter a color represented as HTML hexadecimal, HTML explicit, or ARGB explicit notation.The default value is Color.LightGray.This property is only applied to discrete color legends.
        /// </summary>
        [ExpressionBaseType(typeof(System.Drawing.Color))]
        [DefaultValue(Defaults.InterlacedRowsColor)]
        public ExpressionInfo InterlacedRowsColor
        {
            get;
            set;
        }

        /// <summary>
        /// True to display legend items in a single column or a single row spread across the available height or width of the legend.
        /// </summary>
        [DefaultValue(typeof(bool), "False")]
        [ExpressionBaseType(typeof(bool))]
        public ExpressionInfo EquallySpacedItems
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies threshold percentage of legend width at which text would be wrapped.
        /// </summary>
        [ExpressionBaseType(typeof(int))]
        [DefaultValue(25)]
        public ExpressionInfo TextWrapThreshold
        {
            get;
            set;
        }

        /// <summary>
        /// The base expressions come first and the title's are added only when the title is not
        /// null; the six legend values follow, each included even when null.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            var expressions = base.GetExpressions();
            if (MapLegendTitle != null)
            {
                expressions = expressions.Concat(MapLegendTitle.GetExpressions());
            }
            return expressions.Concat(new[]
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
