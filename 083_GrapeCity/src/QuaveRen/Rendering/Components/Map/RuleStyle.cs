/*
 * Wraps an existing style and overrides only its background color with a color given at
 * construction. Every other property is read straight from the wrapped style on each access;
 * nothing is cached. When the given color is null or empty, the wrapped style's background color
 * shows through, so a rule that yields no color leaves the original appearance unchanged.
 */
using System.IO;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class RuleStyle : IStyle
    {
        /// <summary>
        /// Must not be null: there is no check, and every getter dereferences it.
        /// </summary>
        private readonly IStyle _style;
        /// <summary>
        /// Stored as given, with no parsing or validation, so any non-empty text replaces the
        /// wrapped background, even whitespace.
        /// </summary>
        private readonly string _backColor;

        public RuleStyle(IStyle style, string color)
        {
            _style = style;
            _backColor = color;
        }

        public Length DefaultBorderWidth { get => _style.DefaultBorderWidth; }

        public Length LeftBorderWidth { get => _style.LeftBorderWidth; }

        public Length TopBorderWidth { get => _style.TopBorderWidth; }

        public Length RightBorderWidth { get => _style.RightBorderWidth; }

        public Length BottomBorderWidth { get => _style.BottomBorderWidth; }

        public string DefaultBorderStyle { get => _style.DefaultBorderStyle; }

        public string LeftBorderStyle { get => _style.LeftBorderStyle; }

        public string TopBorderStyle { get => _style.TopBorderStyle; }

        public string RightBorderStyle { get => _style.RightBorderStyle; }

        public string BottomBorderStyle { get => _style.BottomBorderStyle; }

        public string DefaultBorderColor { get => _style.DefaultBorderColor; }

        public string LeftBorderColor { get => _style.LeftBorderColor; }

        public string TopBorderColor { get => _style.TopBorderColor; }

        public string RightBorderColor { get => _style.RightBorderColor; }

        public string BottomBorderColor { get => _style.BottomBorderColor; }

        /// <summary>
        /// For example, a color of "Red" returns "Red", while null or "" returns whatever the
        /// wrapped style reports.
        /// </summary>
        public string BackgroundColor { get => string.IsNullOrEmpty(_backColor) ? _style.BackgroundColor : _backColor; }

        /// <summary>
        /// The gradient type and end color are not overridden; they still come from the wrapped
        /// style alongside the replaced background color.
        /// </summary>
        public string BackgroundGradientType { get => _style.BackgroundGradientType; }

        public string BackgroundGradientEndColor { get => _style.BackgroundGradientEndColor; }

        /// <summary>
        /// Background image settings pass through unchanged, so replacing the color does not remove
        /// an image defined on the wrapped style.
        /// </summary>
        public object BackgroundImageValue { get => _style.BackgroundImageValue; }

        public ImageSource BackgroundImageSource { get => _style.BackgroundImageSource; }

        public string BackgroundImageMimeType { get => _style.BackgroundImageMimeType; }

        public string BackgroundRepeat { get => _style.BackgroundRepeat; }

        /// <summary>
        /// The stream is returned exactly as the wrapped style provides it; this wrapper neither
        /// opens nor disposes it.
        /// </summary>
        public Stream BackgroundImage { get => _style.BackgroundImage; }

        public Length PaddingLeft { get => _style.PaddingLeft; }

        public Length PaddingTop { get => _style.PaddingTop; }

        public Length PaddingRight { get => _style.PaddingRight; }

        public Length PaddingBottom { get => _style.PaddingBottom; }

        public string WritingMode { get => _style.WritingMode; }

        public string FontFamily { get => _style.FontFamily; }

        public Length FontSize { get => _style.FontSize; }

        public string FontStyle { get => _style.FontStyle; }

        public string TextDecoration { get => _style.TextDecoration; }

        public string FontWeight { get => _style.FontWeight; }

        public string Direction { get => _style.Direction; }

        public string WrapMode { get => _style.WrapMode; }

        /// <summary>
        /// This property is separate from BackgroundColor and is never replaced, so text and
        /// foreground settings keep the wrapped style's values.
        /// </summary>
        public string Color { get => _style.Color; }

        public string TextAlign { get => _style.TextAlign; }

        public string TextJustify { get => _style.TextJustify; }

        public string VerticalAlign { get => _style.VerticalAlign; }

        public string Format { get => _style.Format; }

        public Length LineHeight { get => _style.LineHeight; }

        public string Language { get => _style.Language; }

        public string Calendar { get => _style.Calendar; }

        public string NumeralLanguage { get => _style.NumeralLanguage; }

        public int NumeralVariant { get => _style.NumeralVariant; }

        public Length LineSpacing { get => _style.LineSpacing; }

        public Length CharacterSpacing { get => _style.CharacterSpacing; }

        public Length ShadowOffset { get => _style.ShadowOffset; }

        public bool ShrinkToFit { get => _style.ShrinkToFit; }

        public int MinCondenseRate { get => _style.MinCondenseRate; }

        public float Angle { get => _style.Angle; }

        public int HeadingLevel { get => _style.HeadingLevel; }

        public int MaxLevel { get => _style.MaxLevel; }

        public string LeadingChar { get => _style.LeadingChar; }

        public string LabelExpression { get => _style.LabelExpression; }

        public bool DisplayPageNumber { get => _style.DisplayPageNumber; }

        /// <summary>
        /// Like every member except BackgroundColor, this is a direct pass-through, so adding a
        /// member to IStyle needs a matching delegating getter here.
        /// </summary>
        public Length TextIndent { get => _style.TextIndent; }
    }
}
