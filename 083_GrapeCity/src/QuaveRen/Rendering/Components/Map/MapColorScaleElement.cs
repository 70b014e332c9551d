/*
 * Describes one band of a map color scale: its start, middle and end values, a scalar flag, and a
 * style whose background is the band's color. The public constructors chain into the six-argument
 * one, which wraps the optional source style in the nested ColorScaleElementStyle. The wrapper
 * forwards every style property to that source style, or returns a fixed default when it is null.
 * The one exception is the background color, where the band's own color comes first.
 */
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using System.IO;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal class MapColorScaleElement : IMapColorScaleElement
    {
        public MapColorScaleElement(
            object start, 
            object middle, 
            object end, 
            IStyle style, 
            string color,
            bool isScalar
            )
        {
            Start = start;
            Middle = middle;
            End = end;
            // Wrapping happens even when style is null, so Style is never null and readers get the
            // wrapper's defaults instead.
            Style = new ColorScaleElementStyle(style, color);
            IsScalar = isScalar;
        }

        /// <summary>
        /// Same as the main constructor but without a source style, so every style property except
        /// the background uses the wrapper's defaults.
        /// </summary>
        public MapColorScaleElement(
            object start, 
            object middle, 
            object end, 
            string color,
            bool isScalar) : 
            this(start, middle, end, null, color, isScalar)
        {

        }

        /// <summary>
        /// Single-value band: for example ("Red", 5) gives Start, Middle and End all equal to 5, no
        /// source style, and IsScalar false.
        /// </summary>
        public MapColorScaleElement(string color, object value) : this(value, value, value, null, color, false)
        {
        }

        public object Start { get; private set; }

        public object Middle { get; private set; }

        public object End { get; private set; }

        public IStyle Style { get; private set; }

        public bool IsScalar { get; private set; }

        /// <summary>
        /// Read-only IStyle adapter whose getters are computed on each access from the two fields.
        /// Nothing is copied when it is built.
        /// </summary>
        private class ColorScaleElementStyle : IStyle
        {
            private readonly IStyle _style;
            private readonly string _backgroundColor;

            public ColorScaleElementStyle(IStyle style, string backgroundColor)
            {
                _style = style;
                _backgroundColor = backgroundColor;
            }

            /// <summary>
            /// With no source style, the default border width is 1pt, while each per-side width is
            /// a Length made from a null string.
            /// </summary>
            public Length DefaultBorderWidth => _style == null ? (Length)"1pt" : _style.DefaultBorderWidth;

            public Length LeftBorderWidth => _style == null ? (Length)(string)null : _style.LeftBorderWidth;

            public Length TopBorderWidth => _style == null ? (Length)(string)null : _style.TopBorderWidth;

            public Length RightBorderWidth => _style == null ? (Length)(string)null : _style.RightBorderWidth;

            public Length BottomBorderWidth => _style == null ? (Length)(string)null : _style.BottomBorderWidth;

            public string DefaultBorderStyle => _style == null ? "None" : _style.DefaultBorderStyle;

            /// <summary>
            /// Per-side border styles and colors have no fixed default: without a source style they
            /// are null, unlike the Default* properties, which give "None" and "Black".
            /// </summary>
            public string LeftBorderStyle => _style?.LeftBorderStyle;

            public string TopBorderStyle => _style?.TopBorderStyle;

            public string RightBorderStyle => _style?.RightBorderStyle;

            public string BottomBorderStyle => _style?.BottomBorderStyle;

            public string DefaultBorderColor => _style == null ? "Black" : _style.DefaultBorderColor;

            public string LeftBorderColor => _style?.LeftBorderColor;

            public string TopBorderColor => _style?.TopBorderColor;

            public string RightBorderColor => _style?.RightBorderColor;

            public string BottomBorderColor => _style?.BottomBorderColor;

            /// <summary>
            /// The band color wins over the source style. For example, color "Red" with a style
            /// background of "Blue" yields "Red". A null color with a style yields the style's
            /// background, and a null color with no style yields "".
            /// </summary>
            public string BackgroundColor => _backgroundColor ?? (_style == null ? "" : _style.BackgroundColor);

            public string BackgroundGradientType => _style == null ? "None" : _style.BackgroundGradientType;

            public string BackgroundGradientEndColor => _style == null ? "" : _style.BackgroundGradientEndColor;

            public object BackgroundImageValue => _style?.BackgroundImageValue;

            /// <summary>
            /// The literal 0 converts implicitly to ImageSource, so the fallback is the enum member
            /// whose value is zero.
            /// </summary>
            public ImageSource BackgroundImageSource => _style?.BackgroundImageSource ?? 0;

            public string BackgroundImageMimeType => _style?.BackgroundImageMimeType;

            public string BackgroundRepeat => _style?.BackgroundRepeat;

            public Stream BackgroundImage => _style?.BackgroundImage;

            /// <summary>
            /// All four paddings default to 0pt when there is no source style.
            /// </summary>
            public Length PaddingLeft => _style == null ? (Length)"0pt" : _style.PaddingLeft;

            public Length PaddingTop => _style == null ? (Length)"0pt" : _style.PaddingTop;

            public Length PaddingRight => _style == null ? (Length)"0pt" : _style.PaddingRight;

            public Length PaddingBottom => _style == null ? (Length)"0pt" : _style.PaddingBottom;

            public string WritingMode => _style == null ? "lr-tb" : _style.WritingMode;

            public string FontFamily => _style == null ? "Arial" : _style.FontFamily;

            public Length FontSize => _style == null ? (Length)"10pt" : _style.FontSize;

            public string FontStyle => _style == null ? "Normal" : _style.FontStyle;

            public string TextDecoration => _style == null ? "None" : _style.TextDecoration;

            public string FontWeight => _style == null ? "Normal" : _style.FontWeight;

            public string Direction => _style == null ? "LTR" : _style.Direction;

            /// <summary>
            /// The default is the enum member's name as text, the same form a source style's string
            /// value takes.
            /// </summary>
            public string WrapMode => _style == null ? PageReportModel.WrapMode.WordWrap.ToString() : _style.WrapMode;

            public string Color => _style == null ? "Black" : _style.Color;

            public string TextAlign => _style == null ? "General" : _style.TextAlign;

            public string TextJustify => _style == null ? PageReportModel.TextJustify.Auto.ToString() : _style.TextJustify;

            public string VerticalAlign => _style == null ? "Top" : _style.VerticalAlign;

            public string Format => _style == null ? string.Empty : _style.Format;

            public Length LineHeight => _style == null ? (Length)"1pt" : _style.LineHeight;

            public string Language => _style == null ? string.Empty : _style.Language;

            public string Calendar => _style == null ? "Gregorian" : _style.Calendar;

            public string NumeralLanguage => _style == null ? string.Empty : _style.NumeralLanguage;

            /// <summary>
            /// Value-typed properties use ?. with ??, so a missing style yields the constant after
            /// ??, here 1.
            /// </summary>
            public int NumeralVariant => _style?.NumeralVariant ?? 1;

            public Length LineSpacing => _style == null ? (Length)string.Empty : _style.LineSpacing;

            public Length CharacterSpacing => _style == null ? (Length)string.Empty : _style.CharacterSpacing;

            public Length ShadowOffset => _style == null ? (Length)"0pt" : _style.ShadowOffset;

            public bool ShrinkToFit => _style?.ShrinkToFit ?? false;

            /// <summary>
            /// With no source style, the minimum condense rate is 100 and shrink-to-fit is off.
            /// </summary>
            public int MinCondenseRate => _style?.MinCondenseRate ?? 100;

            public float Angle => _style?.Angle ?? 0f;

            public int HeadingLevel => _style?.HeadingLevel ?? 0;

            public int MaxLevel => _style?.MaxLevel ?? 0;

            public string LeadingChar => _style == null ? "" : _style.LeadingChar;

            /// <summary>
            /// The default is an expression string kept as text here. It is not evaluated by this
            /// class.
            /// </summary>
            public string LabelExpression =>
                _style == null ? "=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber" : _style.LabelExpression;

            public bool DisplayPageNumber => _style?.DisplayPageNumber ?? false;

            /// <summary>
            /// The text indent defaults to 0.5in, the only inch-based fallback in the wrapper.
            /// </summary>
            public Length TextIndent => _style == null ? (Length)"0.5in" : _style.TextIndent;
        }
    }
}
