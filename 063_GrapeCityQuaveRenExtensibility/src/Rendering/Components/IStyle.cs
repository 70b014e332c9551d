using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents the elements of Style for rendering.
    /// </summary>
    public interface IStyle
    {
        #region internal
        #region properties

        /// <summary>
        /// Border widths are given per side next to a default width.
        /// </summary>
        Definition.Components.Length DefaultBorderWidth { get; }

        Definition.Components.Length LeftBorderWidth { get; }

        Definition.Components.Length TopBorderWidth { get; }

        Definition.Components.Length RightBorderWidth { get; }

        Definition.Components.Length BottomBorderWidth { get; }

        /// <summary>
        /// DefaultBorderStyle.
        /// </summary>
        string DefaultBorderStyle { get; }

        /// <summary>
        /// LeftBorderStyle.
        /// </summary>
        string LeftBorderStyle { get; }

        /// <summary>
        /// TopBorderStyle.
        /// </summary>
        string TopBorderStyle { get; }

        /// <summary>
		/// RightBorderStyle.
		/// </summary>
        string RightBorderStyle { get; }

		/// <summary>
        /// BottomBorderStyle.
		/// </summary>
        string BottomBorderStyle { get; }

		/// <summary>
        /// BackgroundColor.
		/// </summary>
        string BackgroundColor { get; }

		/// <summary>
        /// DefaultBorderColor.
		/// </summary>
        string DefaultBorderColor { get; }

		/// <summary>
        /// LeftBorderColor.
		/// </summary>
        string LeftBorderColor { get; }

		/// <summary>
        /// TopBorderColor.
		/// </summary>
        string TopBorderColor { get; }

		/// <summary>
        /// RightBorderColor.
		/// </summary>
        string RightBorderColor { get; }

		/// <summary>
        /// BottomBorderColor.
		/// </summary>
        string BottomBorderColor { get; }

        /// <summary>
        /// BackgroundImageValue.
        /// </summary>
        object BackgroundImageValue { get; }
        /// <summary>
        /// BackgroundImageSource.
        /// </summary>
        ImageSource BackgroundImageSource { get; }

        /// <summary>
        /// BackgroundImageMimeType.
        /// </summary>
        string BackgroundImageMimeType { get; }

        /// <summary>
        /// BackgroundRepeat.
        /// </summary>
        string BackgroundRepeat { get; }

        /// <summary>
        /// BackgroundImage as the stream.
        /// </summary>
        Stream BackgroundImage { get; }

        /// <summary>
        /// Padding is given per side as lengths, while most other style values are strings.
        /// </summary>
        Definition.Components.Length PaddingLeft { get; }

        Definition.Components.Length PaddingTop { get; }

        Definition.Components.Length PaddingRight { get; }

        Definition.Components.Length PaddingBottom { get; }
        /// <summary>
        /// Writing mode as a string, in line with the other text settings here.
        /// </summary>
        string WritingMode { get; }
        /// <summary>
        /// FontFamily.
        /// </summary>
        string FontFamily { get; }

        /// <summary>
        /// FontSize.
        /// </summary>
        string FontSize { get; }

        /// <summary>
        /// FontStyle.
        /// </summary>
        string FontStyle { get; }

        /// <summary>
        /// TextDecoration.
        /// </summary>
        string TextDecoration { get; }

        /// <summary>
        /// FontWeight.
        /// </summary>
        string FontWeight { get; }

        /// <summary>
        /// Direction.
        /// </summary>
        string Direction { get; }

        /// <summary>
        /// WrapMode.
        /// </summary>
        string WrapMode { get; }

        /// <summary>
        /// Color.
        /// </summary>
        string Color { get; }

        /// <summary>
        /// TextAlign.
        /// </summary>
        string TextAlign { get; }

        /// <summary>
        /// TextJustify.
        /// </summary>
        string TextJustify { get; }

        /// <summary>
        /// VerticalAlign.
        /// </summary>
        string VerticalAlign { get; }

        /// <summary>
        /// Format.
        /// </summary>
        string Format { get; }

        /// <summary>
        /// LineHeight.
        /// </summary>
        Definition.Components.Length LineHeight { get; }

        /// <summary>
        /// Language.
        /// </summary>
        string Language { get; }

        /// <summary>
        /// BackgroundGradientType.
        /// </summary>
        string BackgroundGradientType { get; }

        /// <summary>
        /// BackgroundGradientEndColor.
        /// </summary>
        string BackgroundGradientEndColor { get; }

        /// <summary>
        /// Calendar.
        /// </summary>
        string Calendar { get; }

        /// <summary>
        /// NumeralLanguage.
        /// </summary>
        string NumeralLanguage { get; }

        /// <summary>
        /// NumeralVariant.
        /// </summary>
        int NumeralVariant { get; }

        /// <summary>
        /// LineSpacing.
		/// </summary>
        Definition.Components.Length LineSpacing { get; }
            /// <summary>
            /// CharacterSpacing.
            /// </summary>
        Definition.Components.Length CharacterSpacing { get; }

        /// <summary>
        /// ShadowOffset.
        /// </summary>
        Definition.Components.Length ShadowOffset { get; }
        
        /// <summary>
        /// ShrinkToFit.
        /// </summary>
        bool ShrinkToFit { get; }

        /// <summary>
        /// Angle.
        /// </summary>
        float Angle { get; }

        /// <summary>
        /// HeadingLevel.
        /// </summary>
        int HeadingLevel { get; }

        /// <summary>
        /// MaxLevel.
        /// </summary>
        int MaxLevel { get; }

        /// <summary>
        /// LeadingChar.
        /// </summary>
        string LeadingChar { get; }

        /// <summary>
        /// LabelExpression.
        /// </summary>
        string LabelExpression { get; }
        /// <summary>
        /// DisplayPageNumber.
        /// </summary>
        bool DisplayPageNumber { get; }
        /// <summary>
        /// TextIndent.
        /// </summary>
        Definition.Components.Length TextIndent { get; }
		#endregion
        #endregion
    }

    /// <summary>
    /// Represents the elements of Style for rendering.
    /// </summary>
    public interface IStyleExtended : IStyle
    {
        #region internal
        /// <summary>
        /// Font descriptor that is resolved from this style's font settings.
        /// </summary>
        IFontInfo FontDescriptor { get; }

        #endregion

        #region methods
        #region get
        /// <summary>
        /// For internal use.
        /// </summary>
        /// <param name="boundHeight"></param>
        /// <returns></returns>
        StringFormat GetStringFormat(float boundHeight);
        #endregion
        #endregion
    }
}
