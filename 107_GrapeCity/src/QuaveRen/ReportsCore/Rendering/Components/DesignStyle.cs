using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering;
using System;
using System.IO;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
    /// <summary>
    /// Props which control the style of elements (overridden in design)
    /// </summary>
    public class DesignStyle : IStyle
    {
        /// <summary>
        /// The page report Style which de facto is used.
        /// </summary>
        protected readonly Style Style;
        /// <summary>
        /// The IExpressionEvaluatorService used to evaluate style expression values
        /// </summary>
        protected readonly IExpressionEvaluatorService Evaluator;

        /// <summary>
        /// Constructs a new DesignStyle object.
        /// </summary>
        /// <param name="style">Style object used during evaluation.</param>
        /// <param name="evaluator">IExpressionEvaluatorService used to evaluate style expression values.</param>
        public DesignStyle(Style style, IExpressionEvaluatorService evaluator) : this(style, null, evaluator)
        {
        }
        /// <summary>
        /// Constructs a new DesignStyle object.
        /// </summary>
        /// <param name="style">Style object used during evaluation.</param>
        /// <param name="styleSheetService">StyleSheetService used to merge the style property if exists.</param>
        /// <param name="evaluator">IExpressionEvaluatorService used to evaluate style expression values.</param>
        public DesignStyle(Style style, IStyleSheetService styleSheetService, IExpressionEvaluatorService evaluator)
        {
            // The style sheet is looked up by this element's StyleName, which is read only when a
            // service is given. With no service, the merge receives null in its place.
            var styleSheetStyle = styleSheetService?.GetStyle(style.StyleName);
            // Every getter reads this merged Style, never the style argument directly. Getters
            // re-evaluate on each read, and nothing is cached.
            Style = Style.Merge(style, styleSheetStyle);
            // Must not be null, because each getter calls it without a check. Side border width,
            // style and color return null when unset, while the Default* values fall back to 1pt,
            // None and Black. ShrinkToFit, MinCondenseRate, Angle, HeadingLevel and MaxLevel
            // convert the evaluated text, so text that does not parse throws when the property is
            // read. Angle parsing follows the current culture.
            Evaluator = evaluator;
        }


        /// <summary>
        /// The default border width property
        /// </summary>
        public Length DefaultBorderWidth => Evaluator.Evaluate(Style.BorderWidth.Default, (string)"1pt");

        /// <summary>
        /// The left border width property
        /// </summary>
        public Length LeftBorderWidth => Evaluator.Evaluate(Style.BorderWidth.Left, (Length)(string)null);

        /// <summary>
        /// The top border width property
        /// </summary>
        public Length TopBorderWidth => Evaluator.Evaluate(Style.BorderWidth.Top, (Length)(string)null);

        /// <summary>
        /// The right border width property
        /// </summary>
        public Length RightBorderWidth => Evaluator.Evaluate(Style.BorderWidth.Right, (Length)(string)null);

        /// <summary>
        /// The bottom border width property
        /// </summary>
        public Length BottomBorderWidth => Evaluator.Evaluate(Style.BorderWidth.Bottom, (Length)(string)null);

        /// <summary>
        /// The default border style property
        /// </summary>
        public string DefaultBorderStyle => Evaluator.Evaluate(Style.BorderStyle.Default, "None");

        /// <summary>
        /// The left border style property
        /// </summary>
        public string LeftBorderStyle => Evaluator.Evaluate(Style.BorderStyle.Left, (string)null);

        /// <summary>
        /// The top border style property
        /// </summary>
        public string TopBorderStyle => Evaluator.Evaluate(Style.BorderStyle.Top, (string)null);

        /// <summary>
        /// The right border style property
        /// </summary>
        public string RightBorderStyle => Evaluator.Evaluate(Style.BorderStyle.Right, (string)null);

        /// <summary>
        /// The bottom border style property
        /// </summary>
        public string BottomBorderStyle => Evaluator.Evaluate(Style.BorderStyle.Bottom, (string)null);

        /// <summary>
        /// The background color of the element.
        /// </summary>
        public string BackgroundColor => Evaluator.Evaluate(Style.BackgroundColor, "");

        /// <summary>
        /// The default border color property
        /// </summary>
        public virtual string DefaultBorderColor => Evaluator.Evaluate(Style.BorderColor.Default, "Black");

        /// <summary>
        /// The left border color property
        /// </summary>
        public string LeftBorderColor => Evaluator.Evaluate(Style.BorderColor.Left, (string)null);

        /// <summary>
        /// The top border color property
        /// </summary>
        public string TopBorderColor => Evaluator.Evaluate(Style.BorderColor.Top, (string)null);

        /// <summary>
        /// The right border color property
        /// </summary>
        public string RightBorderColor => Evaluator.Evaluate(Style.BorderColor.Right, (string)null);

        /// <summary>
        /// The bottom border color property
        /// </summary>
        public string BottomBorderColor => Evaluator.Evaluate(Style.BorderColor.Bottom, (string)null);

        /// <summary>
        /// Not used in Designs
        /// </summary>
        public object BackgroundImageValue { get; set; }

        /// <summary>
        /// Not used in Designs
        /// </summary>
        public ImageSource BackgroundImageSource { get; set; }

        /// <summary>
        /// Not used in Designs
        /// </summary>
        public string BackgroundImageMimeType { get; set; }

        /// <summary>
        /// Not used in Designs
        /// </summary>
        public string BackgroundRepeat { get; set; }

        /// <summary>
        /// Not used in Designs
        /// </summary>
        public Stream BackgroundImage { get; set; }

        /// <summary>
        /// The left padding property
        /// </summary>
        public Length PaddingLeft
        {
            // Unset padding evaluates to a zero length, with the default handed over as text.
            get => Evaluator.EvaluateLength(Style.PaddingLeft, Length.Zero.ToString());
           // Assignments are discarded, so padding always reflects the merged style whatever a
           // caller sets.
           set{}
        }

        /// <summary>
        /// The top padding property
        /// </summary>
        public Length PaddingTop
        {
            // Zero length when unset, as for PaddingLeft.
            get => Evaluator.EvaluateLength(Style.PaddingTop, Length.Zero.ToString());
            // Ignored, as for PaddingLeft.
            set {}
        }

        /// <summary>
        /// The right padding property
        /// </summary>
        public Length PaddingRight
        {
            // Zero length when unset, as for PaddingLeft.
            get => Evaluator.EvaluateLength(Style.PaddingRight, Length.Zero.ToString());
            // Ignored, as for PaddingLeft.
            set {}
        }

        /// <summary>
        /// The bottom padding property
        /// </summary>
        public Length PaddingBottom
        {
            // Zero length when unset, as for PaddingLeft.
            get => Evaluator.EvaluateLength(Style.PaddingBottom, Length.Zero.ToString());
            // Ignored, as for PaddingLeft.
            set {}
        }

        /// <summary>
        /// The writing mode property
        /// </summary>
        public string WritingMode => Evaluator.Evaluate(Style.WritingMode, "lr-tb");

        /// <summary>
        /// The font family property
        /// </summary>
        public string FontFamily => Evaluator.Evaluate(Style.FontFamily, "Arial");

        /// <summary>
        /// The font size property
        /// </summary>
        public Length FontSize => Evaluator.EvaluateLength(Style.FontSize, "10pt");

        /// <summary>
        /// The font style property
        /// </summary>
        public string FontStyle => Evaluator.Evaluate(Style.FontStyle, "Normal");

        /// <summary>
        /// The decoration for text
        /// </summary>
        public string TextDecoration => Evaluator.Evaluate(Style.TextDecoration, "None");

        /// <summary>
        /// The weight of the font
        /// </summary>
        public string FontWeight => Evaluator.Evaluate(Style.FontWeight, "Normal");

        /// <summary>
        /// The direction of the text
        /// </summary>
        public string Direction => Evaluator.Evaluate(Style.Direction, "LTR");

        /// <summary>
        /// The wrap mode for textbox
        /// </summary>
        public string WrapMode => Evaluator.Evaluate(Style.WrapMode, "WordWrap");

        /// <summary>
        /// The font color property
        /// </summary>
        public string Color => Evaluator.Evaluate(Style.Color, "Black");

        /// <summary>
        /// The horizontal alignment of the text
        /// </summary>
        public string TextAlign => Evaluator.Evaluate(Style.TextAlign, "General");

        /// <summary>
        /// Not used in designs
        /// </summary>
        public string TextJustify { get; set; }

        /// <summary>
        /// The vertical alignment of the text
        /// </summary>
        public string VerticalAlign => Evaluator.Evaluate(Style.VerticalAlign, "Top");

        /// <summary>
        /// The format string for text.
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// Not used in designs
        /// </summary>
        public Length LineHeight { get; set; }

        /// <summary>
        /// The language property
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// The gradient type for the background.
        /// </summary>
        public string BackgroundGradientType => Evaluator.Evaluate(Style.BackgroundGradientType, "None");

        /// <summary>
        /// The second gradient color for the background.
        /// </summary>
        public string BackgroundGradientEndColor => Evaluator.Evaluate(Style.BackgroundGradientEndColor, "");

        /// <summary>
        /// The format string for datetime.
        /// </summary>
        public string Calendar { get; set; }

        /// <summary>
        /// Not used in designs
        /// </summary>
        public string NumeralLanguage { get; set; }

        /// <summary>
        /// Not used in designs
        /// </summary>
        public int NumeralVariant { get; set; }

        /// <summary>
        /// The space between lines of text.
        /// </summary>
        public Length LineSpacing { get; set; }

        /// <summary>
        /// The space between glyphs.
        /// </summary>
        public Length CharacterSpacing => Evaluator.Evaluate(Style.CharacterSpacing , "0in");

        /// <summary>
        /// The distance of text shadow.
        /// </summary>
        public Length ShadowOffset => Evaluator.Evaluate(Style.ShadowOffset, "0pt");

        /// <summary>
        /// Not used in designs
        /// </summary>
        public bool ShrinkToFit => Convert.ToBoolean(Evaluator.Evaluate(Style.ShrinkToFit, "False"));

        /// <summary>
        /// Not used in designs
        /// </summary>
        public int MinCondenseRate => Convert.ToInt32(Evaluator.Evaluate(Style.MinCondenseRate, "100"));

        /// <summary>
        /// The rotation angle of text.
        /// </summary>
        public float Angle => Convert.ToSingle(Evaluator.Evaluate(Style.Angle, "0"));

        /// <summary>
        /// Not used in designs
        /// </summary>
        public int HeadingLevel => Convert.ToInt32(Evaluator.Evaluate(Style.HeadingLevel, "0"));

        /// <summary>
        /// Not used in designs
        /// </summary>
        public int MaxLevel => Convert.ToInt32(Evaluator.Evaluate(Style.MaxLevel, "0"));

        /// <summary>
        /// Not used in designs
        /// </summary>
        public string LeadingChar => Evaluator.Evaluate(Style.LeadingChar, "");

        /// <summary>
        /// Expression evaluates to string used as a label in the document
        /// </summary>
        public string LabelExpression => Evaluator.Evaluate(Style.LabelExpression, "=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber");

        /// <summary>
        /// Indicates if document map should contain a page number in the label.
        /// </summary>
        public bool DisplayPageNumber => Style.LabelExpression.HasDocumentMapPageNumber();

        /// <summary>
        /// Not used in designs
        /// </summary>
        public Length TextIndent => Evaluator.Evaluate(Style.TextIndent, "0.5in");
    }
}
