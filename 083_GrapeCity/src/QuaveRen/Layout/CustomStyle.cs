/*
 * Provides an IStyle whose members are settable auto-properties, filled by the constructor with
 * fixed starting values. Lengths start at zero, and border, colour and most text settings start as
 * empty strings. A few text properties get concrete values instead. DisplayPageNumber is the only
 * member computed on each read; every other member just returns what was last assigned. Callers
 * such as ColumnSpacer set only what they need and get these fixed values for everything else.
 */
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.IO;

namespace GrapeCity.QuaveRen.Layout
{
  internal sealed class CustomStyle : IStyle
  {
    /// <summary>
    /// Border styles start as empty strings rather than null. Because of this, the
    /// string.IsNullOrEmpty fallback in BorderStyles.ForArea uses DefaultBorderStyle for every side
    /// that has not been set.
    /// </summary>
    public CustomStyle()
    {
      DefaultBorderWidth = Length.Zero;
      LeftBorderWidth = Length.Zero;
      TopBorderWidth = Length.Zero;
      RightBorderWidth = Length.Zero;
      BottomBorderWidth = Length.Zero;
      DefaultBorderStyle = string.Empty;
      LeftBorderStyle = string.Empty;
      TopBorderStyle = string.Empty;
      RightBorderStyle = string.Empty;
      BottomBorderStyle = string.Empty;
      BackgroundColor = string.Empty;
      DefaultBorderColor = string.Empty;
      LeftBorderColor = string.Empty;
      TopBorderColor = string.Empty;
      RightBorderColor = string.Empty;
      BottomBorderColor = string.Empty;
      BackgroundImageMimeType = string.Empty;
      BackgroundRepeat = string.Empty;
      PaddingLeft = Length.Zero;
      PaddingTop = Length.Zero;
      PaddingRight = Length.Zero;
      PaddingBottom = Length.Zero;
      // Text defaults are concrete values: "lr-tb" writing mode, Arial at 10pt, normal style and
      // weight, "ltr" direction, black colour and left alignment.
      WritingMode = "lr-tb";
      FontFamily = "Arial";
      // The string "10pt" becomes a Length through Length's explicit conversion from string. This
      // runs every time a CustomStyle is constructed.
      FontSize = (Length)"10pt";
      FontStyle = "normal";
      FontWeight = "normal";
      TextDecoration = string.Empty;
      Direction = "ltr";
      WrapMode = string.Empty;
      Color = "black";
      TextAlign = "left";
      TextJustify = string.Empty;
      VerticalAlign = string.Empty;
      Format = string.Empty;
      LineHeight = Length.Zero;
      Language = string.Empty;
      BackgroundGradientType = string.Empty;
      BackgroundGradientEndColor = string.Empty;
      Calendar = string.Empty;
      NumeralLanguage = string.Empty;
      // NumeralVariant, HeadingLevel and MaxLevel start at 0, and Angle starts at 0.0f.
      NumeralVariant = 0;
      LineSpacing = Length.Zero;
      CharacterSpacing = Length.Zero;
      ShadowOffset = Length.Zero;
      ShrinkToFit = false;
      Angle = 0.0f;
      HeadingLevel = 0;
      MaxLevel = 0;
      LeadingChar = string.Empty;
      LabelExpression = string.Empty;
      TextIndent = Length.Zero;
    }

    public Length DefaultBorderWidth { get; set; }
    public Length LeftBorderWidth { get; set; }
    public Length TopBorderWidth { get; set; }
    public Length RightBorderWidth { get; set; }
    public Length BottomBorderWidth { get; set; }
    public string DefaultBorderStyle { get; set; }
    public string LeftBorderStyle { get; set; }
    public string TopBorderStyle { get; set; }
    public string RightBorderStyle { get; set; }
    public string BottomBorderStyle { get; set; }
    public string BackgroundColor { get; set; }
    public string DefaultBorderColor { get; set; }
    public string LeftBorderColor { get; set; }
    public string TopBorderColor { get; set; }
    public string RightBorderColor { get; set; }
    public string BottomBorderColor { get; set; }
    /// <summary>
    /// BackgroundImageValue, BackgroundImageSource, BackgroundImage and MinCondenseRate are not
    /// assigned in the constructor. They start at their type defaults: null for the object and the
    /// Stream, 0 for the int, and the default value for ImageSource.
    /// </summary>
    public object BackgroundImageValue { get; set; }
    public ImageSource BackgroundImageSource { get; set; }
    public string BackgroundImageMimeType { get; set; }
    public string BackgroundRepeat { get; set; }
    public Stream BackgroundImage { get; set; }
    public Length PaddingLeft { get; set; }
    public Length PaddingTop { get; set; }
    public Length PaddingRight { get; set; }
    public Length PaddingBottom { get; set; }
    public string WritingMode { get; set; }
    public string FontFamily { get; set; }
    public Length FontSize { get; set; }
    public string FontStyle { get; set; }
    public string FontWeight { get; set; }
    public string TextDecoration { get; set; }
    public string Direction { get; set; }
    public string WrapMode { get; set; }
    public string Color { get; set; }
    public string TextAlign { get; set; }
    public string TextJustify { get; set; }
    public string VerticalAlign { get; set; }
    public string Format { get; set; }
    public Length LineHeight { get; set; }
    public string Language { get; set; }
    public string BackgroundGradientType { get; set; }
    public string BackgroundGradientEndColor { get; set; }
    public string Calendar { get; set; }
    public string NumeralLanguage { get; set; }
    public int NumeralVariant { get; set; }
    public Length LineSpacing { get; set; }
    public Length CharacterSpacing { get; set; }
    public Length ShadowOffset { get; set; }
    public bool ShrinkToFit { get; set; }
    public int MinCondenseRate { get; set; }
    public float Angle { get; set; }
    public int HeadingLevel { get; set; }
    public int MaxLevel { get; set; }
    public string LeadingChar { get; set; }
    public string LabelExpression { get; set; }
    /// <summary>
    /// This value is not stored. Each read casts LabelExpression to an ExpressionInfo and asks
    /// ExpressionHelperReports whether it holds a document-map page number, so assigning
    /// LabelExpression changes what this returns.
    /// </summary>
    public bool DisplayPageNumber => ExpressionHelperReports.HasDocumentMapPageNumber((ExpressionInfo)LabelExpression);
    public Length TextIndent { get; set; }
  }
}
