/*
 * Adapts a report Style for the designer by exposing each style attribute through the IStyle and
 * IUprightTextStyle members. Most getters evaluate the matching style expression on every read
 * through the injected expression evaluator, passing a fallback value chosen per member. The
 * constructor merges the item's own style with the stylesheet style named by its StyleName once,
 * and every computed getter reads that merged result afterwards. Background image, repeat, format,
 * line height, calendar, numeral and line spacing members are plain stored properties that callers
 * fill in, not values computed from the style.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Rendering.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal class DesignStyle : IStyle, IUprightTextStyle
    {
        /// <summary>
        /// Merged style fixed at construction; derived classes can read it, and nothing here
        /// reassigns it.
        /// </summary>
        protected readonly Style Style;
        protected readonly IExpressionEvaluatorService Evaluator;
    /// <summary>
    /// Delegates with no stylesheet service, so the null-conditional lookup in the main constructor
    /// yields null as the stylesheet style.
    /// </summary>
    public DesignStyle(Style style, IExpressionEvaluatorService evaluator) : this(style, null, evaluator)
        {
        }

        public DesignStyle(Style style, IStyleSheetService styleSheetService,
            IExpressionEvaluatorService evaluator)
        {
            // Looks up the stylesheet entry by the style's own name; when the service is null the
            // lookup is skipped and null is passed to Merge.
            Style = Style.Merge(style, styleSheetService?.GetStyle((string)style.StyleName));
            Evaluator = evaluator;
        }
        public Length DefaultBorderWidth
        {
            // Evaluated as a string and then converted, so the fallback "1pt" becomes a one-point
            // Length.
            get => (Length)Evaluator.Evaluate<string>(Style.BorderWidth.Default, "1pt");
        }

        /// <summary>
        /// Per-side widths fall back to a Length built from a null string, unlike the concrete
        /// fallback of the default width.
        /// </summary>
        public Length LeftBorderWidth => Evaluator.Evaluate<Length>(Style.BorderWidth.Left, (Length)(string)null);

        public Length TopBorderWidth => Evaluator.Evaluate<Length>(Style.BorderWidth.Top, (Length)(string)null);

        public Length RightBorderWidth => Evaluator.Evaluate<Length>(Style.BorderWidth.Right, (Length)(string)null);

        public Length BottomBorderWidth => Evaluator.Evaluate<Length>(Style.BorderWidth.Bottom, (Length)(string)null);

        /// <summary>
        /// The default border style falls back to "None", while each per-side style below falls
        /// back to null.
        /// </summary>
        public string DefaultBorderStyle => Evaluator.Evaluate<string>(Style.BorderStyle.Default, "None");

        public string LeftBorderStyle => Evaluator.Evaluate<string>(Style.BorderStyle.Left, (string)null);

        public string TopBorderStyle => Evaluator.Evaluate<string>(Style.BorderStyle.Top, (string)null);

        public string RightBorderStyle => Evaluator.Evaluate<string>(Style.BorderStyle.Right, (string)null);

        public string BottomBorderStyle => Evaluator.Evaluate<string>(Style.BorderStyle.Bottom, (string)null);

        public string BackgroundColor => Evaluator.Evaluate<string>(Style.BackgroundColor, "");

        /// <summary>
        /// Virtual, so a derived designer style can supply another default border color; the
        /// per-side colors are not virtual.
        /// </summary>
        public virtual string DefaultBorderColor => Evaluator.Evaluate<string>(Style.BorderColor.Default, "Black");

        public string LeftBorderColor => Evaluator.Evaluate<string>(Style.BorderColor.Left, (string)null);

        public string TopBorderColor => Evaluator.Evaluate<string>(Style.BorderColor.Top, (string)null);

        public string RightBorderColor => Evaluator.Evaluate<string>(Style.BorderColor.Right, (string)null);

        public string BottomBorderColor => Evaluator.Evaluate<string>(Style.BorderColor.Bottom, (string)null);
        /// <summary>
        /// The background image members hold whatever callers assign; nothing here fills them from
        /// the style.
        /// </summary>
        public object BackgroundImageValue { get; set; }

        public ImageSource BackgroundImageSource { get; set; }

        public string BackgroundImageMimeType { get; set; }

        public string BackgroundRepeat { get; set; }

        public Stream BackgroundImage { get; set; }

        public Length PaddingLeft
        {
            get => (Length)Evaluator.EvaluateLength(Style.PaddingLeft, Length.Zero.ToString());
            // The empty setter discards assigned values, so reads always recompute padding from
            // the style, falling back to zero.
            set {}
        }

        public Length PaddingTop
        {
            get => (Length)Evaluator.EvaluateLength(Style.PaddingTop, Length.Zero.ToString());
            set { }
        }

        public Length PaddingRight
        {
            get => (Length)Evaluator.EvaluateLength(Style.PaddingRight, Length.Zero.ToString());
            set { }
        }

        public Length PaddingBottom
        {
            get => (Length)Evaluator.EvaluateLength(Style.PaddingBottom, Length.Zero.ToString());
            set { }
        }

        public string WritingMode => Evaluator.Evaluate<string>(Style.WritingMode, "lr-tb");

        public string UprightInVerticalText => Evaluator.Evaluate<string>(Style.UprightInVerticalText, "None");

        public string FontFamily => Evaluator.Evaluate<string>(Style.FontFamily, "Arial");

        public Length FontSize => (Length)Evaluator.EvaluateLength(Style.FontSize, "10pt");

        public string FontStyle => Evaluator.Evaluate<string>(Style.FontStyle, "Normal");

        public string TextDecoration => Evaluator.Evaluate<string>(Style.TextDecoration, "None");

        public string FontWeight => Evaluator.Evaluate<string>(Style.FontWeight, "Normal");

        public string Direction => Evaluator.Evaluate<string>(Style.Direction, "LTR");

        public string WrapMode => Evaluator.Evaluate<string>(Style.WrapMode, "WordWrap");

        public string Color => Evaluator.Evaluate<string>(Style.Color, "Black");

        public string TextAlign => Evaluator.Evaluate<string>(Style.TextAlign, "General");

        public string TextJustify => Evaluator.Evaluate<string>(Style.TextJustify, "Auto");

        public string VerticalAlign => Evaluator.Evaluate<string>(Style.VerticalAlign, "Top");

        public string Format { get; set; }

        public Length LineHeight { get; set; }
        public string Language => Evaluator.Evaluate<string>(Style.Language, string.Empty);
        public string BackgroundGradientType => Evaluator.Evaluate<string>(Style.BackgroundGradientType, "None");
        public string BackgroundGradientEndColor => Evaluator.Evaluate<string>(Style.BackgroundGradientEndColor, "");
        public string Calendar { get; set; }
        public string NumeralLanguage { get; set; }
        public int NumeralVariant { get; set; }
        public Length LineSpacing { get; set; }
        /// <summary>
        /// String results are cast to Length, so the fallback "0in" gives no extra spacing when the
        /// style sets none.
        /// </summary>
        public Length CharacterSpacing =>  (Length)Evaluator.Evaluate<string>(Style.CharacterSpacing, "0in");
        public Length ShadowOffset => (Length)Evaluator.Evaluate<string>(Style.ShadowOffset, "0pt");
        /// <summary>
        /// Convert.ToBoolean accepts "True" or "False" in any letter case; other text throws
        /// FormatException.
        /// </summary>
        public bool ShrinkToFit => Convert.ToBoolean(Evaluator.Evaluate<string>(Style.ShrinkToFit, "False"));
        /// <summary>
        /// Convert.ToInt32 parses the evaluated text, so the fallback "100" gives 100; non-numeric
        /// text throws FormatException and a null string gives 0.
        /// </summary>
        public int MinCondenseRate => Convert.ToInt32(Evaluator.Evaluate<string>(Style.MinCondenseRate, "100"));
        /// <summary>
        /// Convert.ToSingle parses with the current culture, so the decimal separator follows the
        /// machine settings.
        /// </summary>
        public float Angle => Convert.ToSingle(Evaluator.Evaluate<string>(Style.Angle, "0"));
        public int HeadingLevel => Convert.ToInt32(Evaluator.Evaluate<string>(Style.HeadingLevel, "0"));
        public int MaxLevel => Convert.ToInt32(Evaluator.Evaluate<string>(Style.MaxLevel, "0"));
        public string LeadingChar => Evaluator.Evaluate<string>(Style.LeadingChar, "");
        public string LabelExpression => Evaluator.Evaluate<string>(Style.LabelExpression, @"=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber");
        /// <summary>
        /// Inspects the raw stored label expression, not the evaluated LabelExpression with its
        /// default.
        /// </summary>
        public bool DisplayPageNumber => Style.LabelExpression.HasDocumentMapPageNumber();
        public Length TextIndent => (Length)Evaluator.Evaluate<string>(Style.TextIndent, "0.5in");
    }
}
