/*
 * Models a map color scale: a dockable legend strip whose label, tick, border and gap settings are
 * each held as an expression. The MapDockableSubItem constructor first sets position, visibility
 * and tooltip. This constructor then fills its own settings from the nested Defaults values and
 * creates a title. GetExpressions returns one flat sequence: the base's expressions, then the
 * title's, then this class's nine settings.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapColorScale : MapDockableSubItem
    {
        /// <summary>
        /// Label behavior for the scale; LabelBehavior stores the chosen name as text, with Auto as
        /// the default.
        /// </summary>
        public enum MapLabelBehavior
        {
            Auto,

            ShowMiddleValue,

            ShowBorderValue
        }

        public enum MapLabelPlacement
        {
            Alternate,

            Top,

            Bottom
        }

        /// <summary>
        /// Backing field for LabelPlacement, written only through its setter, which checks the
        /// value first.
        /// </summary>
        private ExpressionInfo _labelPlacement;

        /// <summary>
        /// Default values in the text form each expression setting is built from; the members set
        /// in the static constructor are readonly fields rather than constants.
        /// </summary>
        public static class Defaults
        {
            public static readonly string FontSize;

            public const string RangeGapColor = "White";

            public const string TickMarkLength = "2.25pt";

            public const int LabelInterval = 1;

            public static readonly string NoDataText;

            public const string LabelFormat = "#,##0.##";

            public const string ColorBarBorderColor = "Black";

            public const MapLabelPlacement LabelPlacement = MapLabelPlacement.Alternate;

            public const MapLabelBehavior LabelBehavior = MapLabelBehavior.Auto;

            public const MapUnit LocationUnit = MapUnit.Percentage;

            public const string HideEndLabels = "False";

            public static readonly string Width;

            public static readonly string HeightDefaultValue;
            public static readonly MapUnit SizeUnitDefaultValue;

            static Defaults()
            {
                FontSize = "8pt";
                // Sizes are formatted with the invariant culture, giving "70" here and "160" for
                // Width whatever the current culture is.
                HeightDefaultValue = 70.ToString(CultureInfo.InvariantCulture);
                NoDataText = string.Empty;
                SizeUnitDefaultValue = MapUnit.Point;
                Width = 160.ToString(CultureInfo.InvariantCulture);
            }
        }

        public MapColorScale()
            : base()
        {
            RangeGapColor = ExpressionInfo.FromString(Defaults.RangeGapColor);
            TickMarkLength = ExpressionInfo.FromString(Defaults.TickMarkLength);
            // LabelInterval is the one setting parsed as a typed expression: the constant 1
            // becomes the text "1" and then an Integer expression, while the other settings are
            // wrapped as plain strings.
            LabelInterval = ExpressionInfo.Parse(Defaults.LabelInterval.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Integer);
            ColorBarBorderColor = ExpressionInfo.FromString(Defaults.ColorBarBorderColor);
            // Enum defaults are stored by name, so Alternate becomes "Alternate"; this assignment
            // goes through the LabelPlacement setter, so its check also runs during construction.
            LabelPlacement = ExpressionInfo.FromString(Defaults.LabelPlacement.ToString());
            LabelBehavior = ExpressionInfo.FromString(Defaults.LabelBehavior.ToString());
            HideEndLabels = ExpressionInfo.FromString(Defaults.HideEndLabels);
            LabelFormat = ExpressionInfo.FromString(Defaults.LabelFormat);
            NoDataText = ExpressionInfo.FromString(Defaults.NoDataText);
            MapColorScaleTitle = new MapColorScaleTitle();
            // Style is dereferenced here, so base construction must already have created it.
            Style.FontSize = ExpressionInfo.FromString(Defaults.FontSize);
        }

        public MapColorScaleTitle MapColorScaleTitle { get; set; }

        /// <summary>
        /// Each DefaultValue attribute repeats a Defaults value as a literal, so a changed default
        /// has to be updated in both places.
        /// </summary>
        [ExpressionBaseType(typeof(Length))]
        [DefaultValue("2.25pt")]
        public ExpressionInfo TickMarkLength { get; set; }

        [ExpressionBaseType(typeof(System.Drawing.Color))]
        [DefaultValue("Black")]
        public ExpressionInfo ColorBarBorderColor { get; set; }

        [ExpressionBaseType(typeof(int))]
        [DefaultValue(1)]
        public ExpressionInfo LabelInterval { get; set; }

        [DefaultValue("#,##0.##")]
        public ExpressionInfo LabelFormat { get; set; }

        [ExpressionBaseType(typeof(MapLabelPlacement))]
        [DefaultValue(MapLabelPlacement.Alternate)]
        public ExpressionInfo LabelPlacement
        {
            get
            {
                return _labelPlacement;
            }
            set
            {
                Validator2.ValidateEnum(value, typeof(MapLabelPlacement));
                _labelPlacement = value;
            }
        }

        [ExpressionBaseType(typeof(MapLabelBehavior))]
        [DefaultValue(MapLabelBehavior.Auto)]
        public ExpressionInfo LabelBehavior { get; set; }


        [ExpressionBaseType(typeof(bool))]
        [DefaultValue("False")]
        public ExpressionInfo HideEndLabels { get; set; }

        [ExpressionBaseType(typeof(System.Drawing.Color))]
        [DefaultValue("White")]
        public ExpressionInfo RangeGapColor { get; set; }

        public ExpressionInfo NoDataText { get; set; }

        /// <summary>
        /// The title check and the nine property reads happen when this method is called, not when
        /// the result is enumerated; null entries are not filtered out.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            var expressions = base.GetExpressions();
            // A null title is skipped, so clearing MapColorScaleTitle drops its caption and style
            // expressions from the sequence.
            if (MapColorScaleTitle != null)
                expressions = expressions.Concat(MapColorScaleTitle.GetExpressions());
            return expressions.Concat(new[]
            {
                NoDataText,
                RangeGapColor,
                HideEndLabels,
                LabelBehavior,
                LabelPlacement,
                LabelFormat,
                LabelInterval,
                ColorBarBorderColor,
                TickMarkLength,
            });
        }
    }
}
