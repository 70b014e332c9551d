/*
 * Represents one entry of a map color scale: its start, middle and end values, a scalar flag and a
 * style whose background is the entry's color. The constructors all funnel into the six-argument
 * one, which wraps the optional base style in ColorScaleElementStyle together with the color. That
 * nested style returns the color as background and forwards every other property to the base
 * style, substituting a fixed default or null when no base style was given.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
    using ImageSource = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource;
    using Length = GrapeCity.QuaveRen.PageReportModel.Length;
    // The code-annotation attributes (System.Diagnostics.CodeAnalysis holds an inaccessible NotNullAttribute here).
    using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
    using CanBeNullAttribute = JetBrains.Annotations.CanBeNullAttribute;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MapColorScaleElement : IMapColorScaleElement
    {
        /// <summary>
        /// The color string is not kept as a separate property; it is reachable only through
        /// Style.BackgroundColor.
        /// </summary>
        public MapColorScaleElement([NotNull] object start, [NotNull] object middle, [NotNull] object end, [CanBeNull] IStyle style, [NotNull] string color, bool isScalar)
        {
            Start = start;
            Middle = middle;
            End = end;
            Style = new ColorScaleElementStyle(style, color);
            IsScalar = isScalar;
        }

        public MapColorScaleElement([NotNull] object start, [NotNull] object middle, [NotNull] object end, [NotNull] string color, bool isScalar)
            : this(start, middle, end, null, color, isScalar)
        {
        }

        /// <summary>
        /// A single value fills start, middle and end, and the element is marked non-scalar, so
        /// MapColorScale.EvaluateLabelBehavior counts it as a range; note that color comes first
        /// here but last in the other constructors.
        /// </summary>
        public MapColorScaleElement([NotNull] string color, [NotNull] object value)
            : this(value, value, value, null, color, false)
        {
        }

        public object Start { get; private set; }

        public object Middle { get; private set; }

        public object End { get; private set; }

        public IStyle Style { get; private set; }
        public bool IsScalar { get; private set; }

        /// <summary>
        /// Every member reads _style when it is non-null, and the values after ?: or ?? apply only
        /// when no base style was supplied; for the string members written with ?: and for the int,
        /// float and bool members, a value from the base style passes through unchanged, even a
        /// null string.
        /// </summary>
        private class ColorScaleElementStyle : IStyle
        {
            [CanBeNull]
            private readonly IStyle _style;
            [CanBeNull]
            private readonly string _backgroundColor;

            [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Requires refactoring")]
            public ColorScaleElementStyle([CanBeNull] IStyle style, [NotNull] string backgroundColor)
            {
                _style = style;
                _backgroundColor = backgroundColor;
            }

            /// <summary>
            /// Without a base style the default border is 1pt wide, style None and color Black,
            /// while each per-side width is converted from a null string and each per-side style
            /// and color is null.
            /// </summary>
            public Length DefaultBorderWidth => _style?.DefaultBorderWidth ?? (Length)"1pt";

            public Length LeftBorderWidth => _style == null ? (Length)(string)null : _style.LeftBorderWidth;

            public Length TopBorderWidth => _style == null ? (Length)(string)null : _style.TopBorderWidth;

            public Length RightBorderWidth => _style == null ? (Length)(string)null : _style.RightBorderWidth;

            public Length BottomBorderWidth => _style == null ? (Length)(string)null : _style.BottomBorderWidth;

            public string DefaultBorderStyle => _style == null ? "None" : _style.DefaultBorderStyle;

            public string LeftBorderStyle => _style?.LeftBorderStyle ?? default(string);

            public string TopBorderStyle => _style?.TopBorderStyle ?? default(string);

            public string RightBorderStyle => _style?.RightBorderStyle ?? default(string);

            public string BottomBorderStyle => _style?.BottomBorderStyle ?? default(string);

            public string DefaultBorderColor => _style == null ? "Black" : _style.DefaultBorderColor;

            public string LeftBorderColor => _style?.LeftBorderColor;

            public string TopBorderColor => _style?.TopBorderColor;

            public string RightBorderColor => _style?.RightBorderColor;

            public string BottomBorderColor => _style?.BottomBorderColor;

            /// <summary>
            /// The element color wins over the base style's background whenever it is non-null; for
            /// example color Red with a base style whose background is Blue yields Red, and the
            /// base value or an empty string is used only if the color is null.
            /// </summary>
            public string BackgroundColor => _backgroundColor ?? (_style == null ? "" : _style.BackgroundColor);

            public string BackgroundGradientType => _style == null ? "None" : _style.BackgroundGradientType;

            public string BackgroundGradientEndColor => _style == null ? "" : _style.BackgroundGradientEndColor;

            public object BackgroundImageValue => _style?.BackgroundImageValue;

            public ImageSource BackgroundImageSource => _style?.BackgroundImageSource ?? ImageSource.External;

            public string BackgroundImageMimeType => _style?.BackgroundImageMimeType;
            
            public string BackgroundRepeat => _style?.BackgroundRepeat;

            public System.IO.Stream BackgroundImage => _style?.BackgroundImage;

            /// <summary>
            /// Without a base style padding is 0pt on each side, and text uses Arial at 10pt,
            /// Normal style and weight, color Black, lr-tb writing and Top alignment.
            /// </summary>
            public Length PaddingLeft => _style?.PaddingLeft ?? (Length)"0pt";

            public Length PaddingTop => _style?.PaddingTop ?? (Length)"0pt";

            public Length PaddingRight => _style?.PaddingRight ?? (Length)"0pt";

            public Length PaddingBottom => _style?.PaddingBottom ?? (Length)"0pt";

            public string WritingMode => _style == null ? "lr-tb" : _style.WritingMode;

            public string FontFamily => _style == null ? "Arial" : _style.FontFamily;

            public Length FontSize => _style?.FontSize ?? (Length)"10pt";

            public string FontStyle => _style == null ? "Normal" : _style.FontStyle;

            public string TextDecoration => _style == null ? "None" : _style.TextDecoration;

            public string FontWeight => _style == null ? "Normal" : _style.FontWeight;

            public string Direction => _style == null ? "LTR" : _style.Direction;

            public string WrapMode => _style == null ? GrapeCity.QuaveRen.PageReportModel.WrapMode.WordWrap.ToString() : _style.WrapMode;

            public string Color => _style == null ? "Black" : _style.Color;

            public string TextAlign => _style == null ? "General" : _style.TextAlign;

            public string TextJustify => _style == null ? GrapeCity.QuaveRen.PageReportModel.TextJustify.Auto.ToString() : _style.TextJustify;

            public string VerticalAlign => _style == null ? "Top" : _style.VerticalAlign;

            public string Format => _style == null ? string.Empty : _style.Format;

            public Length LineHeight => _style?.LineHeight ?? (Length)"1pt";

            public string Language => _style == null ? string.Empty : _style.Language;

            public string Calendar => _style == null ? "Gregorian" : _style.Calendar;

            public string NumeralLanguage => _style == null ? string.Empty : _style.NumeralLanguage;

            /// <summary>
            /// Defaults without a base style: numeral variant 1, minimum condense rate 100, angle
            /// 0, and heading and max level 0.
            /// </summary>
            public int NumeralVariant => _style?.NumeralVariant ?? 1;

            public Length LineSpacing => _style?.LineSpacing ?? (Length)string.Empty;

            public Length CharacterSpacing => _style?.CharacterSpacing ?? (Length)string.Empty;

            public Length ShadowOffset => _style?.ShadowOffset ?? (Length)"0pt";

            /// <summary>
            /// Both flags are false when there is no base style.
            /// </summary>
            public bool ShrinkToFit => _style != null && _style.ShrinkToFit;

            public int MinCondenseRate => _style?.MinCondenseRate ?? 100;

            public float Angle => _style?.Angle ?? 0f;

            public int HeadingLevel => _style?.HeadingLevel ?? 0;

            public int MaxLevel => _style?.MaxLevel ?? 0;

            public string LeadingChar => _style == null ? "" : _style.LeadingChar;

            /// <summary>
            /// The default document map label expression joins the label and the page number with a
            /// tab character, Chr(9).
            /// </summary>
            public string LabelExpression => _style == null ? "=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber" : _style.LabelExpression;

            public bool DisplayPageNumber => _style != null && _style.DisplayPageNumber;

            /// <summary>
            /// The only inch-based default: text indent falls back on 0.5in.
            /// </summary>
            public Length TextIndent => _style?.TextIndent ?? (Length)"0.5in";
        }
    }
}
