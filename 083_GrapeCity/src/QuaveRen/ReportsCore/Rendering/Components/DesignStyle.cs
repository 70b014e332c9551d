/*
 * Wraps a report design style, merged with a shared style looked up by its style name, and exposes
 * it through IStyle. Each expression-backed property calls the evaluator again on every read and
 * falls back to a fixed default. The settable properties are plain storage: nothing here reads
 * them from the design style. The merged style and the evaluator are fixed at construction.
 */
using System;
using System.IO;

using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

using DesignStyles = GrapeCity.QuaveRen.PageReportModel.Style;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
    internal class DesignStyle : IStyle
    {
        /// <summary>
        /// Holds the merged result, not the caller's style, so subclasses and every getter see
        /// shared values already combined.
        /// </summary>
        protected readonly DesignStyles Style;
        protected readonly IExpressionEvaluatorService Evaluator;

        /// <summary>
        /// Passes null as the stylesheet service, so no shared style is looked up.
        /// </summary>
        public DesignStyle(DesignStyles style, IExpressionEvaluatorService evaluator)
            : this(style, null, evaluator)
        {
        }

        public DesignStyle(DesignStyles style, IStyleSheetService styleSheetService, IExpressionEvaluatorService evaluator)
        {
            // Because of the null-conditional call, StyleName is read and GetStyle called only
            // when a service is supplied; otherwise sharedStyle is null when passed to Merge.
            DesignStyles sharedStyle = styleSheetService?.GetStyle(style.StyleName);
            Style = DesignStyles.Merge(style, sharedStyle);

            Evaluator = evaluator;
        }

        /// <summary>
        /// Only the default width has a concrete fallback of 1pt; the side widths below fall back
        /// to a Length converted from a null string.
        /// </summary>
        public Length DefaultBorderWidth => (Length)Evaluator.Evaluate(Style.BorderWidth.Default, "1pt");

        public Length LeftBorderWidth => Evaluator.Evaluate(Style.BorderWidth.Left, (Length)(string)null);

        public Length TopBorderWidth => Evaluator.Evaluate(Style.BorderWidth.Top, (Length)(string)null);

        public Length RightBorderWidth => Evaluator.Evaluate(Style.BorderWidth.Right, (Length)(string)null);

        public Length BottomBorderWidth => Evaluator.Evaluate(Style.BorderWidth.Bottom, (Length)(string)null);

        public string DefaultBorderStyle => Evaluator.Evaluate(Style.BorderStyle.Default, "None");

        /// <summary>
        /// The type argument is explicit because a bare null default gives Evaluate nothing to
        /// infer the result type from.
        /// </summary>
        public string LeftBorderStyle => Evaluator.Evaluate<string>(Style.BorderStyle.Left, null);

        public string TopBorderStyle => Evaluator.Evaluate<string>(Style.BorderStyle.Top, null);

        public string RightBorderStyle => Evaluator.Evaluate<string>(Style.BorderStyle.Right, null);

        public string BottomBorderStyle => Evaluator.Evaluate<string>(Style.BorderStyle.Bottom, null);

        public string BackgroundColor => Evaluator.Evaluate(Style.BackgroundColor, "");

        /// <summary>
        /// The only virtual getter here, so derived styles can replace the Black fallback.
        /// </summary>
        public virtual string DefaultBorderColor => Evaluator.Evaluate(Style.BorderColor.Default, "Black");

        public string LeftBorderColor => Evaluator.Evaluate<string>(Style.BorderColor.Left, null);

        public string TopBorderColor => Evaluator.Evaluate<string>(Style.BorderColor.Top, null);

        public string RightBorderColor => Evaluator.Evaluate<string>(Style.BorderColor.Right, null);

        public string BottomBorderColor => Evaluator.Evaluate<string>(Style.BorderColor.Bottom, null);

        /// <summary>
        /// These auto-properties start as null or zero until a caller assigns them.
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

        public string WritingMode => Evaluator.Evaluate(Style.WritingMode, "lr-tb");

        public string FontFamily => Evaluator.Evaluate(Style.FontFamily, "Arial");

        /// <summary>
        /// Uses EvaluateLength rather than Evaluate, and the result is then cast to Length.
        /// </summary>
        public Length FontSize => (Length)Evaluator.EvaluateLength(Style.FontSize, "10pt");

        public string FontStyle => Evaluator.Evaluate(Style.FontStyle, "Normal");

        public string TextDecoration => Evaluator.Evaluate(Style.TextDecoration, "None");

        public string FontWeight => Evaluator.Evaluate(Style.FontWeight, "Normal");

        public string Direction => Evaluator.Evaluate(Style.Direction, "LTR");

        public string WrapMode => Evaluator.Evaluate(Style.WrapMode, "WordWrap");

        public string Color => Evaluator.Evaluate(Style.Color, "Black");

        public string TextAlign => Evaluator.Evaluate(Style.TextAlign, "General");

        public string TextJustify { get; set; }

        public string VerticalAlign => Evaluator.Evaluate(Style.VerticalAlign, "Top");
        public string Format { get; set; }

        public Length LineHeight { get; set; }

        public string Language { get; set; }

        public string BackgroundGradientType => Evaluator.Evaluate(Style.BackgroundGradientType, "None");

        public string BackgroundGradientEndColor => Evaluator.Evaluate(Style.BackgroundGradientEndColor, "");

        public string Calendar { get; set; }

        public string NumeralLanguage { get; set; }

        public int NumeralVariant { get; set; }

        public Length LineSpacing { get; set; }

        /// <summary>
        /// Evaluated as text, then converted by Length's explicit string cast; an unset value
        /// becomes "0in".
        /// </summary>
        public Length CharacterSpacing => (Length)Evaluator.Evaluate<string>(Style.CharacterSpacing, "0in");

        public Length ShadowOffset => (Length)Evaluator.Evaluate<string>(Style.ShadowOffset, "0pt");

        /// <summary>
        /// The text is converted with Convert, so a value that is not a recognisable boolean makes
        /// this getter throw rather than return false.
        /// </summary>
        public bool ShrinkToFit => Convert.ToBoolean(Evaluator.Evaluate(Style.ShrinkToFit, "False"));

        /// <summary>
        /// Defaults to 100 when unset; non-numeric text makes Convert.ToInt32 throw.
        /// </summary>
        public int MinCondenseRate => Convert.ToInt32(Evaluator.Evaluate(Style.MinCondenseRate, "100"));

        public float Angle => Convert.ToSingle(Evaluator.Evaluate(Style.Angle, "0"));

        public int HeadingLevel => Convert.ToInt32(Evaluator.Evaluate(Style.HeadingLevel, "0"));

        public int MaxLevel => Convert.ToInt32(Evaluator.Evaluate(Style.MaxLevel, "0"));

        public string LeadingChar => Evaluator.Evaluate(Style.LeadingChar, "");

        /// <summary>
        /// The fallback expression joins the map label and page number with a tab character,
        /// Chr(9).
        /// </summary>
        public string LabelExpression => Evaluator.Evaluate(Style.LabelExpression, "=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber");

        /// <summary>
        /// Inspects the unevaluated expression from the style, not the LabelExpression getter, so
        /// the built-in fallback above is not what gets checked.
        /// </summary>
        public bool DisplayPageNumber => ExpressionHelperReports.HasDocumentMapPageNumber(Style.LabelExpression);

        /// <summary>
        /// Unlike the other zero defaults, an unset indent becomes half an inch.
        /// </summary>
        public Length TextIndent => (Length)Evaluator.Evaluate<string>(Style.TextIndent, "0.5in");
    }
}
