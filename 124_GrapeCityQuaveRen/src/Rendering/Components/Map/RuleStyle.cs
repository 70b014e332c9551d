/*
 * Presents another IStyle with its background color replaced by a given color, and every other
 * property read through to the wrapped style. Nothing is copied at construction: each property
 * reads the wrapped style when it is accessed, so the wrapper reflects that style's current
 * values. Only BackgroundColor consults the stored color.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using System.IO;
using ImageSource = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class RuleStyle : IStyle
    {
        /// <summary>
        /// Every property except a non-empty background color is read from here, so the style
        /// passed in must not be null, or each such read throws.
        /// </summary>
        private readonly IStyle _style;
        /// <summary>
        /// The replacement background; null or empty means no replacement.
        /// </summary>
        private readonly string _backColor;

        public RuleStyle(IStyle style, string color)
        {
            _style = style;
            _backColor = color;
        }

        /// <summary>
        /// Border widths, styles and colors pass through unchanged, so the replacement color never
        /// reaches the borders.
        /// </summary>
        public Length DefaultBorderWidth => _style.DefaultBorderWidth;

        public Length LeftBorderWidth => _style.LeftBorderWidth;

        public Length TopBorderWidth => _style.TopBorderWidth;

        public Length RightBorderWidth => _style.RightBorderWidth;

        public Length BottomBorderWidth => _style.BottomBorderWidth;

        public string DefaultBorderStyle => _style.DefaultBorderStyle;

        public string LeftBorderStyle => _style.LeftBorderStyle;

        public string TopBorderStyle => _style.TopBorderStyle;

        public string RightBorderStyle => _style.RightBorderStyle;

        public string BottomBorderStyle => _style.BottomBorderStyle;

        public string DefaultBorderColor => _style.DefaultBorderColor;

        public string LeftBorderColor => _style.LeftBorderColor;

        public string TopBorderColor => _style.TopBorderColor;

        public string RightBorderColor => _style.RightBorderColor;

        public string BottomBorderColor => _style.BottomBorderColor;

        /// <summary>
        /// An empty color is treated like null, so the wrapped style's background shows through; a
        /// color of "Red" yields Red, while "" yields whatever the wrapped style reports.
        /// </summary>
        public string BackgroundColor => string.IsNullOrEmpty(_backColor) ? _style.BackgroundColor : _backColor;

        /// <summary>
        /// Gradient and background image settings still come from the wrapped style; only
        /// BackgroundColor is replaced.
        /// </summary>
        public string BackgroundGradientType => _style.BackgroundGradientType;

        public string BackgroundGradientEndColor => _style.BackgroundGradientEndColor;

        public object BackgroundImageValue => _style.BackgroundImageValue;

        public ImageSource BackgroundImageSource => _style.BackgroundImageSource;

        public string BackgroundImageMimeType => _style.BackgroundImageMimeType;

        public string BackgroundRepeat => _style.BackgroundRepeat;

        public Stream BackgroundImage => _style.BackgroundImage;

        /// <summary>
        /// Padding, font, text layout and the remaining properties pass through as well, so layout
        /// matches the wrapped style exactly.
        /// </summary>
        public Length PaddingLeft => _style.PaddingLeft;

        public Length PaddingTop => _style.PaddingTop;

        public Length PaddingRight => _style.PaddingRight;

        public Length PaddingBottom => _style.PaddingBottom;

        public string WritingMode => _style.WritingMode;

        public string FontFamily => _style.FontFamily;

        public Length FontSize => _style.FontSize;

        public string FontStyle => _style.FontStyle;

        public string TextDecoration => _style.TextDecoration;

        public string FontWeight => _style.FontWeight;

        public string Direction => _style.Direction;

        public string WrapMode => _style.WrapMode;

        /// <summary>
        /// Color is the wrapped style's own value, so the replacement affects only the background
        /// and not this property.
        /// </summary>
        public string Color => _style.Color;

        public string TextAlign => _style.TextAlign;

        public string TextJustify => _style.TextJustify;

        public string VerticalAlign => _style.VerticalAlign;

        public string Format => _style.Format;

        public Length LineHeight => _style.LineHeight;

        public string Language => _style.Language;

        public string Calendar => _style.Calendar;

        public string NumeralLanguage => _style.NumeralLanguage;

        public int NumeralVariant => _style.NumeralVariant;

        public Length LineSpacing => _style.LineSpacing;

        public Length CharacterSpacing => _style.CharacterSpacing;

        public Length ShadowOffset => _style.ShadowOffset;

        public bool ShrinkToFit => _style.ShrinkToFit;

        public int MinCondenseRate => _style.MinCondenseRate;

        public float Angle => _style.Angle;

        public int HeadingLevel => _style.HeadingLevel;

        public int MaxLevel => _style.MaxLevel;

        public string LeadingChar => _style.LeadingChar;

        public string LabelExpression => _style.LabelExpression;

        public bool DisplayPageNumber => _style.DisplayPageNumber;

        public Length TextIndent => _style.TextIndent;
    }
}
