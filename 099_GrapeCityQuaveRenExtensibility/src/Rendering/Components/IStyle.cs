using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents the styles of the report item.
	/// </summary>
	public interface IStyle
	{
		/// <summary>
		/// This Length value is the border width for all 4 side.
		/// It should be ignored if there are other defined widths for individual sides.
		/// You can choose not to use this, but it can be useful for blankets/defaults.
		/// </summary>
		Length DefaultBorderWidth {get;} 

		/// <summary>
		/// This Length is the border width for the left-hand side.
		/// </summary>
		/// <remarks>Width cannot be a negative value</remarks>
		Length LeftBorderWidth{get;}

		/// <summary>
		/// This Length is the border width for the top-side.
		/// </summary>
		/// <remarks>Width cannot be a negative value</remarks>
		Length TopBorderWidth{get;}

		/// <summary>
		/// This Length is the border width for the right-hand side.
		/// </summary>
		/// <remarks>Width cannot be a negative value</remarks>
		Length RightBorderWidth{get;}

		/// <summary>
		/// The Length is the border width for the bottom of the report item.
		/// </summary>
		/// <remarks>Width cannot be a negative value</remarks>
		Length BottomBorderWidth{get;}
		
		/// <summary>
		/// This is a default borderstyle for all four sides. You should use the Left, Right, Top, and Bottom
		/// borderstyle to override.
		/// </summary>
		string DefaultBorderStyle{get;}

		/// <summary>
		/// This is a string value that specifies the left border style of the report item.
		/// </summary>
		string LeftBorderStyle{get;}

		/// <summary>
		/// This is a string value that specifies the top border style of the report item.
		/// </summary>
		string TopBorderStyle{get;}

		/// <summary>
		/// This is a string value that specifies the right border style of the report item.
		/// </summary>
		string RightBorderStyle{get;}

		/// <summary>
		/// This is a string value that specifies the bottom border style of the report item.
		/// </summary>
		string BottomBorderStyle{get;}

		/// <summary>
		/// Gets the value specifying of the background color used for borders, or
		/// if there is no border, the background color used for a border of one pixel width.
		/// </summary>
		string BackgroundColor {get;}

		/// <summary>
		/// Gets the style's default border color. Use this color for every border that is not defined in its own Get/Set property.
		/// </summary>
		string DefaultBorderColor{get;}

		/// <summary>
		/// Gets the style's left border color.
		/// </summary>
		string LeftBorderColor{get;}

		/// <summary>
		/// Gets the style's top border color.
		/// </summary>
		string TopBorderColor{get;}

		/// <summary>
		/// Gets the style's right border color.
		/// </summary>
		string RightBorderColor{get;}

		/// <summary>
		/// Gets the style's bottom border color.
		/// </summary>
		string BottomBorderColor{get;}

		/// <summary>
		/// Gets the image if a report item has background image.
		/// (If <see cref="BackgroundImageSource"/> = External the BackgroundImageValue property must be converted to string to get the image name)
		/// </summary>
		/// <remarks>
		/// The method can return <c>null</c> if background image value ic calculated from expression
		/// and it is not yet calculated.
		/// </remarks>
		object BackgroundImageValue{get;}
		
		/// <summary>
		/// Gets the enum specifying the background image source.
		/// </summary>
		ImageSource BackgroundImageSource{get;}
		
		/// <summary>
		/// Gets the mime tyoe of the background image, such as .gif, .jpeg, .png, and .tiff.
		/// </summary>
		string BackgroundImageMimeType{get;}
		
		/// <summary>
		/// Gets the string specifying the background image behavior.
		/// </summary>
		string BackgroundRepeat{get;}
		
		/// <summary>
		/// Gets a stream containing background image of image report item.
		/// </summary>
		Stream BackgroundImage{get;}
		
		/// <summary>
		/// Gets the left padding.
		/// </summary>
		Length PaddingLeft{get;}
		
		/// <summary>
		/// Gets the top padding.
		/// </summary>
		Length PaddingTop{get;}
		
		/// <summary>
		/// Gets the right padding.
		/// </summary>
		Length PaddingRight{get;}
		
		/// <summary>
		/// Gets the bottom padding.
		/// </summary>
		Length PaddingBottom{get;}
		
		/// <summary>
		/// Gets the writing mode for <b>Version 7+</b> of RDL.
		/// </summary>
		string WritingMode{get;}
		
		/// <summary>
		/// Gets the font family to which a report item's data will be rendered.
		/// </summary>
		string FontFamily{get;}
		
		/// <summary>
		/// Gets the font size to which a report item will be rendered.
		/// </summary>
		string FontSize{get;}
		
		/// <summary>
		/// Gets the font style to which a report item will be rendered.
		/// </summary>
		string FontStyle{get;}
		
		/// <summary>
		/// Gets the text decoration to which a report item will be rendered.
		/// </summary>
		string TextDecoration{get;}
		
		/// <summary>
		/// Gets the weight of the report item's rendered font.
		/// </summary>
		string FontWeight{get;}
		
		/// <summary>
		/// Gets the direction to which the text of a report item will be rendered for <b>Versions 7+</b> of RDL.
		/// </summary>
		string Direction{get;}
		
		/// <summary>
		/// Gets the word wrapping mode of a report item's rendered text.
		/// </summary>
		string WrapMode{get;}
		
		/// <summary>
		/// Gets the color of the report item's rendered text.
		/// </summary>
		string Color{get;}
		
		/// <summary>
		/// Gets the horizontal alignment of a rendered report item.
		/// </summary>
		string TextAlign{get;}
		
		/// <summary>
		/// Gets the style for the horizontal alignment of the last line in a multiple-line text.
		/// </summary>
		string TextJustify{get;}
		
		/// <summary>
		/// Gets the vertical alignment of a rendered report item.
		/// </summary>
		string VerticalAlign{get;}
		
		/// <summary>
		/// Gets the expression to format the text in the rendered report item.
		/// </summary>
		string Format{get;}
		
		/// <summary>
		/// Gets the line height to display RDL text.
		/// </summary>
		Length LineHeight{get;}

		/// <summary>
		/// Gets the language of the text displayed by this report item.
		/// </summary>
		/// <remarks>
		/// As of RDL Version 7, this element has been deprecated, and instead a Value element should be added to the StylePropertiesList element, in either the ReportItem element
		/// or the Dataset element, with Name attribute = "Language" and the Value element data = Language element data used below.
		/// </remarks>
		string Language{get;}

		/// <summary>
		/// Gets the type of gradient used to fill the background of a report item.
		/// </summary>
		string BackgroundGradientType {get;}
		
		/// <summary>
		/// Gets a color used at the end of a gradient to fill this item's background if BackgroundGradientType style 
		/// is not <b>None</b>, otherwise there is no effect on the background.
		/// </summary>
		string BackgroundGradientEndColor {get;}

		/// <summary>
		/// Gets the calendar type for the text displayed in the report item.
		/// </summary>
		string Calendar { get; }
		
		/// <summary>
		/// Gets the language of the numerals displayed by this report item.
		/// </summary>
		string NumeralLanguage { get; }
		
		/// <summary>
		/// Gets the language variant of the <see cref="NumeralLanguage"/> that is used to display numerals.
		/// </summary>
		int NumeralVariant { get; }
		
		/// <summary>
		/// Gets the space between lines of text in the report item.
		/// </summary>
		Length LineSpacing { get; }
		
		/// <summary>
		/// Gets the space between characters displayed by this report item.
		/// </summary>
		Length CharacterSpacing { get; }
	}

    /// <summary>
    /// Interface implemented by styles that supports StringFormat.
    /// </summary>
    public interface  IStyleExtended : IStyle
    {
        /// <summary>
        /// Gets the string format.
        /// </summary>
        /// <param name="boundHeight">Height of the bound.</param>
        /// <returns>String format.</returns>
        StringFormat GetStringFormat(float boundHeight);
    }
}
