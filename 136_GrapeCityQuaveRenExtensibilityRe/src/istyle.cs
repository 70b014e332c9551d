/*
 * Describes an item's visual style: borders for each side plus a default, background color, image
 * and gradient, padding, font and text layout, and spacing. Most values are strings, while border
 * widths, padding and spacing are Length values. IStyleExtended adds a StringFormat built for a
 * given bound height.
 */
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IStyle
    {
        /// <summary>
        /// Each border aspect (width, style and color) has a Default member plus one member for
        /// each side.
        /// </summary>
        Length DefaultBorderWidth { get; }

        Length LeftBorderWidth { get; }

        Length TopBorderWidth { get; }

        Length RightBorderWidth { get; }

        Length BottomBorderWidth { get; }

        string DefaultBorderStyle { get; }

        string LeftBorderStyle { get; }

        string TopBorderStyle { get; }

        string RightBorderStyle { get; }

        string BottomBorderStyle { get; }

        string BackgroundColor { get; }

        string DefaultBorderColor { get; }

        string LeftBorderColor { get; }

        string TopBorderColor { get; }

        string RightBorderColor { get; }

        string BottomBorderColor { get; }

        /// <summary>
        /// The background image comes as a raw value with its source kind and MIME type, the same
        /// three inputs IImageLocator.GetImage takes, and also as a Stream.
        /// </summary>
        object BackgroundImageValue { get; }

        ImageSource BackgroundImageSource { get; }

        string BackgroundImageMimeType { get; }

        string BackgroundRepeat { get; }

        Stream BackgroundImage { get; }

        Length PaddingLeft { get; }

        Length PaddingTop { get; }

        Length PaddingRight { get; }

        Length PaddingBottom { get; }

        string WritingMode { get; }

        string FontFamily { get; }

        string FontSize { get; }

        string FontStyle { get; }

        string TextDecoration { get; }

        string FontWeight { get; }

        string Direction { get; }

        string WrapMode { get; }

        string Color { get; }

        string TextAlign { get; }

        string TextJustify { get; }

        string VerticalAlign { get; }

        string Format { get; }

        Length LineHeight { get; }

        string Language { get; }
        
        string BackgroundGradientType { get; }

        string BackgroundGradientEndColor { get; }

        string Calendar { get; }

        string NumeralLanguage { get; }

        /// <summary>
        /// An int, unlike NumeralLanguage, which is a string.
        /// </summary>
        int NumeralVariant { get; }

        Length LineSpacing { get; }

        Length CharacterSpacing { get; }

        Length ShadowOffset { get; }
    }

    public interface IStyleExtended : IStyle
    {
        /// <summary>
        /// Takes a float bound height, so callers must pass the height of the area the text is
        /// drawn into.
        /// </summary>
        StringFormat GetStringFormat(float boundHeight);
    }
}
