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
        GrapeCity.QuaveRen.PageReportModel.Length DefaultBorderWidth { get; }

        GrapeCity.QuaveRen.PageReportModel.Length LeftBorderWidth { get; }

        GrapeCity.QuaveRen.PageReportModel.Length TopBorderWidth { get; }

        GrapeCity.QuaveRen.PageReportModel.Length RightBorderWidth { get; }

        GrapeCity.QuaveRen.PageReportModel.Length BottomBorderWidth { get; }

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
        GrapeCity.QuaveRen.PageReportModel.Length PaddingLeft { get; }

        GrapeCity.QuaveRen.PageReportModel.Length PaddingTop { get; }

        GrapeCity.QuaveRen.PageReportModel.Length PaddingRight { get; }

        GrapeCity.QuaveRen.PageReportModel.Length PaddingBottom { get; }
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
        GrapeCity.QuaveRen.PageReportModel.Length FontSize { get; }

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
        GrapeCity.QuaveRen.PageReportModel.Length LineHeight { get; }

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
        GrapeCity.QuaveRen.PageReportModel.Length LineSpacing { get; }
            /// <summary>
            /// CharacterSpacing.
            /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length CharacterSpacing { get; }

        /// <summary>
        /// ShadowOffset.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length ShadowOffset { get; }
        
        /// <summary>
        /// ShrinkToFit.
        /// </summary>
        bool ShrinkToFit { get; }

        /// <summary>
        /// The smallest width, in percent, that shrinking text to fit may condense it to.
        /// </summary>
        int MinCondenseRate { get; }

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
        GrapeCity.QuaveRen.PageReportModel.Length TextIndent { get; }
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
        GrapeCity.QuaveRen.Drawing.FontInfo FontInfo { get; }

        /// <summary>
        /// Whether the style's values are the same for every instance of the item.
        /// </summary>
        bool IsStatic { get; }

        /// <summary>
        /// Parsed border styles: the default one and the per-edge ones (null where the edge has none of its own).
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle DefaultBorderStyleValue { get; }
        GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle? LeftBorderStyleValue { get; }
        GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle? TopBorderStyleValue { get; }
        GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle? RightBorderStyleValue { get; }
        GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle? BottomBorderStyleValue { get; }

        /// <summary>
        /// Whether values need formatting (Format or Language set), and the culture they are formatted in.
        /// </summary>
        bool NeedsFormatting { get; }
        System.Globalization.CultureInfo Culture { get; }

        #endregion

        #region methods
        #region get
        /// <summary>
        /// For internal use.
        /// </summary>
        /// <param name="boundHeight"></param>
        /// <returns></returns>
        GrapeCity.QuaveRen.Drawing.StringFormatEx GetStringFormat(float boundHeight);
        #endregion
        #endregion
    }

    /// <summary>
    /// A style that tells which characters of vertical text stand upright ("None", "Digits" or
    /// "DigitsAndLatinLetters").
    /// </summary>
    public interface IUprightTextStyle
    {
        /// <summary>
        /// The upright mode of vertical text.
        /// </summary>
        string UprightInVerticalText { get; }
    }
}
