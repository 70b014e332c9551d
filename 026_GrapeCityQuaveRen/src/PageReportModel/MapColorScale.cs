using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents the color scale of the map.
    /// </summary>
    public sealed class MapColorScale : MapDockableSubItem
    {
        /// <summary>
        /// This backing field exists only so the LabelPlacement setter can validate the value
        /// before storing it; the other properties are plain auto-properties.
        /// </summary>
        private ExpressionInfo _labelPlacement;
        /// <summary>
        /// Values of the map's Color Label Placement style
        /// </summary>
        public enum MapLabelPlacement
        {
            /// <summary>
            /// Some labels are placed above the bar and some below so there is more room but it isn't clear which label goes with which section
            /// </summary>
            Alternate,
            /// <summary>
            /// All labels are placed above the bar.
            /// </summary>
            Top,
            /// <summary>
            /// All labels are placed below the bar.
            /// </summary>
            Bottom
        }

        /// <summary>
        /// Values of the map's Label Behavior style
        /// </summary>
        public enum MapLabelBehavior
        {
            /// <summary>
            /// Depend on the available area in the viewport
            /// </summary>
            Auto,
            /// <summary>
            /// Show the middle value in the middle of the ColorScale bar subitem
            /// </summary>
            ShowMiddleValue,
            /// <summary>
            /// Show border values in both ends of the ColorScale bar subitem
            /// </summary>
            ShowBorderValue
        }

        /// <summary>
        /// Contains default values of the color scale style.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Specifies the <see cref="RangeGapColor" /> default value.
            /// </summary>
            public const string RangeGapColor = "White";
            /// <summary>
            /// Specifies the <see cref="TickMarkLength" /> default value.
            /// </summary>
            public const string TickMarkLength = "2.25pt";

            /// <summary>
            /// Specifies the <see cref="LabelInterval" /> default value.
            /// </summary>
            public const int LabelInterval = 1;

            /// <summary>
            /// Specifies the <see cref="LabelFormat" /> default value.
            /// </summary>
            public const string LabelFormat = "#,##0.##";

            /// <summary>
            /// Specifies the <see cref="ColorBarBorderColor" />  default value.
            /// </summary>
            public const string ColorBarBorderColor = "Black";

            /// <summary>
            /// Specifies the <see cref="LabelPlacement"/> default value.
            /// </summary>
            public const MapLabelPlacement LabelPlacement = MapLabelPlacement.Alternate;

            /// <summary>
            /// Specifies the <see cref="LabelBehavior"/> default value.
            /// </summary>
            public const MapLabelBehavior LabelBehavior = MapLabelBehavior.Auto;

            /// <summary>
            /// Specifies the <see cref="LocationUnit"/> default value.
            /// </summary>
            public const MapUnit LocationUnit = MapUnit.Percentage;

            /// <summary>
            /// Specifies the <see cref="HideEndLabels"/> default value.
            /// </summary>
            public const string HideEndLabels = "False";

            /// <summary>
            /// Specifies the <see cref="FontSize"/> default value.
            /// </summary>
            public static readonly string FontSize = "8pt";

            /// <summary>
            /// Specifies the Width default value.
            /// </summary>
            public static readonly string Width = "160";

            /// <summary>
            /// Specifies the Height default value.
            /// </summary>
            public static readonly string HeightDefaultValue = "70";

            /// <summary>
            /// Specifies the SizeUnit default value.
            /// </summary>
            public static readonly MapUnit SizeUnitDefaultValue = MapUnit.Point;

            /// <summary>
            /// Specifies the NoDataText default value.
            /// </summary>
            public static readonly string NoDataText = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapColorScale"/> class.
        /// </summary>
        public MapColorScale()
        {
            // Each default is taken from the Defaults class, so the DefaultValue attributes and
            // the values set here stay the same as long as both keep reading from it.
            RangeGapColor = ExpressionInfo.FromString(Defaults.RangeGapColor);

            TickMarkLength = ExpressionInfo.FromString(Defaults.TickMarkLength);

            // The interval is formatted with the invariant culture so the parsed integer
            // expression does not depend on the current thread culture.
            LabelInterval = ExpressionInfo.Parse(Defaults.LabelInterval.ToString(CultureInfo.InvariantCulture),
                ExpressionResultType.Integer);

            ColorBarBorderColor = ExpressionInfo.FromString(Defaults.ColorBarBorderColor);
            
            // Enum defaults are stored as their name strings, such as "Alternate" and "Auto", and
            // so rely on the enum member names staying unchanged.
            LabelPlacement = ExpressionInfo.FromString(Defaults.LabelPlacement.ToString());
            
            LabelBehavior = ExpressionInfo.FromString(Defaults.LabelBehavior.ToString());
            
            HideEndLabels = ExpressionInfo.FromString(Defaults.HideEndLabels);

            LabelFormat = ExpressionInfo.FromString(Defaults.LabelFormat);

            NoDataText = ExpressionInfo.FromString(Defaults.NoDataText);

            MapColorScaleTitle = new MapColorScaleTitle();
            // Style is used here without a null check, so the base constructor is expected to have
            // created it already; the font size default goes through an expression rather than a
            // bare string.
            Style.FontSize = ExpressionInfo.FromString(Defaults.FontSize);
        }

        /// <summary>
        /// Gets or sets the <see cref="MapColorScaleTitle"/> properties.
        /// </summary>
        public MapColorScaleTitle MapColorScaleTitle { get; set; }

        /// <summary>
        /// Gets or sets the color of the placeholders for colors that are not in the interval.
        /// The default value is 'White'.
        /// </summary>
        /// <remarks>
        /// Intervals colors that are not in the color scale are filled with this color.
        /// </remarks>
        [ExpressionBaseType(typeof(System.Drawing.Color))]
        [DefaultValue(Defaults.RangeGapColor)]
        public ExpressionInfo RangeGapColor { get; set; }

        /// <summary>
        /// Gets or sets the length of the ColorScale tick marks
        /// </summary>
        [ExpressionBaseType(typeof(Length))]
        [DefaultValue(Defaults.TickMarkLength)]
        public ExpressionInfo TickMarkLength { get; set; }

        /// <summary>
        /// Gets or sets the color of the ColorScale ColorBar BorderColor.
        /// </summary>
        [ExpressionBaseType(typeof(System.Drawing.Color))]
        [DefaultValue(Defaults.ColorBarBorderColor)]
        public ExpressionInfo ColorBarBorderColor { get; set; }

        /// <summary>
        /// Gets or sets the interval between each label in the ColorScale.
        /// </summary>
        [DefaultValue(Defaults.LabelInterval)]
        [ExpressionBaseType(typeof(int))]
        public ExpressionInfo LabelInterval { get; set; }

        /// <summary>
        /// Gets or sets the number format for the labels placed under the color bar
        /// Use .NET numeric and date format expression based on the <see cref="Formats.NumberArgument"/> definition
        /// Example: C2
        /// </summary>
        [DefaultValue(Defaults.LabelFormat)]
        public ExpressionInfo LabelFormat { get; set; }

        /// <summary>
        /// Gets or sets the label placement within the ColorScale
        /// </summary>
        [DefaultValue(Defaults.LabelPlacement)]
        [ExpressionBaseType(typeof(MapLabelPlacement))]
        public ExpressionInfo LabelPlacement
        {
            get { return _labelPlacement; }
            set
            {
                // Validation runs before the field is assigned, so a value that fails validation
                // is never stored. This includes the constructor default, which goes through this
                // setter too.
                Validator2.ValidateEnum(value, typeof(MapLabelPlacement));

                 _labelPlacement = value;
            }
        }

        /// <summary>
        /// Gets or sets the label visibility behavior for different scenarios within the ColorScale
        /// </summary>
        [DefaultValue(Defaults.LabelBehavior)]
        [ExpressionBaseType(typeof(MapLabelBehavior))]
        public ExpressionInfo LabelBehavior { get; set; }

        /// <summary>
        /// Gets or sets the value to show or hide end labels
        /// </summary>
        [DefaultValue(Defaults.HideEndLabels)]
        [ExpressionBaseType(typeof(bool))]
        public ExpressionInfo HideEndLabels { get; set; }

        /// <summary>
        /// Gets or sets the text that is shown with lineShape that not used this ColorScale's legend
        /// </summary>
        public ExpressionInfo NoDataText { get; set; }

        /// <summary>
        /// The title's expressions are included only when a title is present. Because the
        /// constructor always creates a title, it can only be missing if it is later set to null.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            IEnumerable<ExpressionInfo> baseExpressions = base.GetExpressions();

            if (MapColorScaleTitle != null)
            {
                baseExpressions = baseExpressions.Concat(MapColorScaleTitle.GetExpressions());
            }

            // The color scale's own expressions come after the base and title expressions. A null
            // property is still yielded here, so consumers must tolerate null entries.
            return baseExpressions.Concat(new[]
            {
                NoDataText, RangeGapColor, HideEndLabels, LabelBehavior, LabelPlacement, LabelFormat, LabelInterval,
                ColorBarBorderColor, TickMarkLength
            });
        }
    }
}
