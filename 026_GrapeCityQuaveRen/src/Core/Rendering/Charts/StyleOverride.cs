/*
 * Wraps an existing IStyle and changes only its background color, passing every other member
 * through to the wrapped style. Each getter reads the wrapped style on every access instead of
 * keeping values from construction. A null or empty color keeps the wrapped style's own background
 * color.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using ImageSource = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Can stand wherever an IStyle is expected.
    /// </summary>
    internal sealed class StyleOverride : IStyle
    {
        /// <summary>
        /// Not checked for null, so with a null style every forwarding member throws
        /// NullReferenceException when read.
        /// </summary>
        private readonly IStyle _origin;
        /// <summary>
        /// Replacement background color; null or empty means no override.
        /// </summary>
        private readonly string _backColor;

        /// <summary>
        /// Both arguments are stored as given; the color string is not parsed or checked here, and
        /// neither is the style.
        /// </summary>
        public StyleOverride(IStyle style, string color)
        {
            _origin = style;
            _backColor = color;
        }

        /// <summary>
        /// Every member except BackgroundColor simply forwards to the wrapped style.
        /// </summary>
        public Length DefaultBorderWidth => _origin.DefaultBorderWidth;
        public Length LeftBorderWidth => _origin.LeftBorderWidth;
        public Length TopBorderWidth => _origin.TopBorderWidth;
        public Length RightBorderWidth => _origin.RightBorderWidth;
        public Length BottomBorderWidth => _origin.BottomBorderWidth;
        public string DefaultBorderStyle => _origin.DefaultBorderStyle;
        public string LeftBorderStyle => _origin.LeftBorderStyle;
        public string TopBorderStyle => _origin.TopBorderStyle;
        public string RightBorderStyle => _origin.RightBorderStyle;
        public string BottomBorderStyle => _origin.BottomBorderStyle;
        public string DefaultBorderColor => _origin.DefaultBorderColor;
        public string LeftBorderColor => _origin.LeftBorderColor;
        public string TopBorderColor => _origin.TopBorderColor;
        public string RightBorderColor => _origin.RightBorderColor;
        public string BottomBorderColor => _origin.BottomBorderColor;
        /// <summary>
        /// With "Red" this returns "Red"; with null or "" it returns the wrapped style's color. A
        /// string of spaces is not empty, so it is returned as the color.
        /// </summary>
        public string BackgroundColor => string.IsNullOrEmpty(_backColor) ? _origin.BackgroundColor : _backColor;
        /// <summary>
        /// Only the plain background color is replaced; the gradient type, gradient end color and
        /// background image members still come from the wrapped style.
        /// </summary>
        public string BackgroundGradientType => _origin.BackgroundGradientType;
        public string BackgroundGradientEndColor => _origin.BackgroundGradientEndColor;
        public object BackgroundImageValue => _origin.BackgroundImageValue;
        public ImageSource BackgroundImageSource => _origin.BackgroundImageSource;
        public string BackgroundImageMimeType => _origin.BackgroundImageMimeType;
        public string BackgroundRepeat => _origin.BackgroundRepeat;
        /// <summary>
        /// Returns whatever stream the wrapped style's getter returns on each read.
        /// </summary>
        public System.IO.Stream BackgroundImage => _origin.BackgroundImage;
        public Length PaddingLeft => _origin.PaddingLeft;
        public Length PaddingTop => _origin.PaddingTop;
        public Length PaddingRight => _origin.PaddingRight;
        public Length PaddingBottom => _origin.PaddingBottom;
        public string WritingMode => _origin.WritingMode;
        public string FontFamily => _origin.FontFamily;
        public Length FontSize => _origin.FontSize;
        public string FontStyle => _origin.FontStyle;
        public string TextDecoration => _origin.TextDecoration;
        public string FontWeight => _origin.FontWeight;
        public string Direction => _origin.Direction;
        public string WrapMode => _origin.WrapMode;
        public string Color => _origin.Color;
        public string TextAlign => _origin.TextAlign;
        public string TextJustify => _origin.TextJustify;
        public string VerticalAlign => _origin.VerticalAlign;
        public string Format => _origin.Format;
        public Length LineHeight => _origin.LineHeight;
        public string Language => _origin.Language;
        public string Calendar => _origin.Calendar;
        public string NumeralLanguage => _origin.NumeralLanguage;
        public int NumeralVariant => _origin.NumeralVariant;
        public Length LineSpacing => _origin.LineSpacing;
        public Length CharacterSpacing => _origin.CharacterSpacing;
        public Length ShadowOffset => _origin.ShadowOffset;
        public bool ShrinkToFit => _origin.ShrinkToFit;
        public int MinCondenseRate => _origin.MinCondenseRate;
        public float Angle => _origin.Angle;
        public int HeadingLevel => _origin.HeadingLevel;
        public int MaxLevel => _origin.MaxLevel;
        public string LeadingChar => _origin.LeadingChar;
        public string LabelExpression => _origin.LabelExpression;
        public bool DisplayPageNumber => _origin.DisplayPageNumber;
        public Length TextIndent => _origin.TextIndent;
    }
}
