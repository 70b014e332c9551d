/*
 * Adapts a report model Style to IStyle for the designer. The constructor merges the item's own
 * style with a shared style looked up by StyleName, and most getters evaluate the matching
 * expression of that merged style through the evaluator, passing a fixed fallback such as "Arial"
 * or "10pt". Nothing is cached, so every read evaluates again. A group of auto-properties, such as
 * the background image values, Format and Language, are not taken from Style and only hold what a
 * caller assigns.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rdl.Tools;
using ImageSource = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// DefaultBorderColor is the only virtual member, and Style and Evaluator are protected, so a
    /// subclass can replace the border color while reading the same merged style.
    /// </summary>
    internal class DesignStyle : IStyle
    {
        protected readonly Style Style;
        protected readonly IExpressionEvaluatorService Evaluator;

        /// <summary>
        /// Chains with no style sheet service, so no shared style is looked up.
        /// </summary>
        public DesignStyle(Style style, IExpressionEvaluatorService evaluator)
            : this(style, null, evaluator)
        {
        }

        public DesignStyle(Style style, IStyleSheetService styleSheetService, IExpressionEvaluatorService evaluator)
        {
            // Without a service sharedStyle stays null; the result of Style.Merge is what every
            // getter below reads.
            var sharedStyle = styleSheetService?.GetStyle(style.StyleName);

            Style = Style.Merge(style, sharedStyle);
            Evaluator = evaluator;
        }

        #region Border
        public Length DefaultBorderWidth
        {
            get
            {
                return (Length)Evaluator.Evaluate(Style.BorderWidth.Default, "1pt");
            }
        }

        public Length LeftBorderWidth
        {
            get
            {
                // The (string) cast gives the null a type so that Length's conversion from string
                // is chosen; each side therefore falls back to a Length built from null, not to
                // the 1pt used by DefaultBorderWidth.
                return Evaluator.Evaluate(Style.BorderWidth.Left, (Length)(string)null);
            }
        }

        public Length TopBorderWidth
        {
            get
            {
                return Evaluator.Evaluate(Style.BorderWidth.Top, (Length)(string)null);
            }
        }

        public Length RightBorderWidth
        {
            get
            {
                return Evaluator.Evaluate(Style.BorderWidth.Right, (Length)(string)null);
            }
        }

        public Length BottomBorderWidth
        {
            get
            {
                return Evaluator.Evaluate(Style.BorderWidth.Bottom, (Length)(string)null);
            }
        }

        public string DefaultBorderStyle
        {
            get
            {
                return Evaluator.Evaluate(Style.BorderStyle.Default, "None");
            }
        }

        public string LeftBorderStyle
        {
            get
            {
                // The explicit string type argument is needed because a bare null gives the
                // compiler no type to infer T from.
                return Evaluator.Evaluate<string>(Style.BorderStyle.Left, null);
            }
        }

        public string TopBorderStyle
        {
            get
            {
                return Evaluator.Evaluate<string>(Style.BorderStyle.Top, null);
            }
        }

        public string RightBorderStyle
        {
            get
            {
                return Evaluator.Evaluate<string>(Style.BorderStyle.Right, null);
            }
        }

        public string BottomBorderStyle
        {
            get
            {
                return Evaluator.Evaluate<string>(Style.BorderStyle.Bottom, null);
            }
        }

        public string BackgroundColor
        {
            get
            {
                return Evaluator.Evaluate(Style.BackgroundColor, "");
            }
        }


        public virtual string DefaultBorderColor
        {
            get
            {
                return Evaluator.Evaluate(Style.BorderColor.Default, "Black");
            }
        }

        public string LeftBorderColor
        {
            get
            {
                return Evaluator.Evaluate<string>(Style.BorderColor.Left, null);
            }
        }

        public string TopBorderColor
        {
            get
            {
                return Evaluator.Evaluate<string>(Style.BorderColor.Top, null);
            }
        }

        public string RightBorderColor
        {
            get
            {
                return Evaluator.Evaluate<string>(Style.BorderColor.Right, null);
            }
        }

        public string BottomBorderColor
        {
            get
            {
                return Evaluator.Evaluate<string>(Style.BorderColor.Bottom, null);
            }
        }

        /// <summary>
        /// These background values are plain auto-properties: they are not read from Style and are
        /// null until a caller sets them.
        /// </summary>
        public object BackgroundImageValue { get; set; }

        public ImageSource BackgroundImageSource { get; set; }

        public string BackgroundImageMimeType { get; set; }

        public string BackgroundRepeat { get; set; }

        public Stream BackgroundImage { get; set; }

        #endregion

        #region Padding

        public Length PaddingLeft
        {
            get
            {
                // Evaluated through EvaluateLength, with Length.Zero turned into a string as the
                // fallback, then cast to Length.
                return (Length)Evaluator.EvaluateLength(Style.PaddingLeft, Length.Zero.ToString());
            }
            set
            {
            }
        }

        public Length PaddingTop
        {
            get
            {
                return (Length)Evaluator.EvaluateLength(Style.PaddingTop, Length.Zero.ToString());
            }
            set
            {
            }
        }

        public Length PaddingRight
        {
            get
            {
                return (Length)Evaluator.EvaluateLength(Style.PaddingRight, Length.Zero.ToString());
            }
            set
            {
            }
        }

        public Length PaddingBottom
        {
            get
            {
                return (Length)Evaluator.EvaluateLength(Style.PaddingBottom, Length.Zero.ToString());
            }
            set
            {
            }
        }
        #endregion

        
        #region Font

        public string WritingMode
        {
            get
            {
                return Evaluator.Evaluate(Style.WritingMode, "lr-tb");
            }
        }

        public string FontFamily
        {
            get
            {
                return Evaluator.Evaluate(Style.FontFamily, "Arial");
            }
        }

        public Length FontSize
        {
            get
            {
                // Follows the padding pattern, using EvaluateLength with "10pt" as the fallback.
                return (Length)Evaluator.EvaluateLength(Style.FontSize, "10pt");
            }
        }

        public string FontStyle
        {
            get
            {
                return Evaluator.Evaluate(Style.FontStyle, "Normal");
            }
        }

        public string TextDecoration
        {
            get
            {
                return Evaluator.Evaluate(Style.TextDecoration, "None");
            }
        }

        public string FontWeight
        {
            get
            {
                return Evaluator.Evaluate(Style.FontWeight, "Normal");
            }
        }

        public string Direction
        {
            get
            {
                return Evaluator.Evaluate(Style.Direction, "LTR");
            }
        }

        public string Color
        {
            get
            {
               return Evaluator.Evaluate(Style.Color, "Black");
            }
        }
        #endregion

        #region Alignment

        public string TextAlign
        {
            get
            {
                return Evaluator.Evaluate(Style.TextAlign, "General");
            }
        }

        public string TextJustify
        {
            get
            {
                return Evaluator.Evaluate(Style.TextJustify, "Auto");
            }
        }

        public string VerticalAlign
        {
            get
            {
                return Evaluator.Evaluate(Style.VerticalAlign, "Top");
            }
        }
        #endregion



        /// <summary>
        /// Format, LineHeight and Language, like Calendar, NumeralLanguage, NumeralVariant and
        /// LineSpacing below, are stored only on this object and start at their type's default
        /// value.
        /// </summary>
        public string Format { get; set; }

        public Length LineHeight { get; set; }

        public string Language { get; set; }

        public string BackgroundGradientType
        {
            get
            {
                return Evaluator.Evaluate(Style.BackgroundGradientType, "None");
            }
        }

        public string BackgroundGradientEndColor
        {
            get
            {
                return Evaluator.Evaluate(Style.BackgroundGradientEndColor, "");
            }
        }

        public string Calendar { get; set; }
        public string WrapMode
        {
            get
            {
                return Evaluator.Evaluate(Style.WrapMode, "WordWrap");
            }
        }

        public string NumeralLanguage { get; set; }

        public int NumeralVariant { get; set; }

        public Length LineSpacing { get; set; }

        public Length CharacterSpacing
        {
            get
            {
                // Uses Evaluate and a cast rather than EvaluateLength, as ShadowOffset and
                // TextIndent also do.
                return (Length)Evaluator.Evaluate(Style.CharacterSpacing, "0in");
            }
        }

        public Length ShadowOffset
        {
            get
            {
                return (Length)Evaluator.Evaluate(Style.ShadowOffset, "0pt");
            }
        }
        public bool ShrinkToFit
        {
            get
            {
                // Convert.ToBoolean turns the evaluated value into a bool, with "False" as the
                // fallback; a value that cannot be converted to a bool makes Convert throw.
                return Convert.ToBoolean(Evaluator.Evaluate(Style.ShrinkToFit, "False"));
            }
        }

        public int MinCondenseRate
        {
            get
            {
                // Same pattern with integers: the fallback "100" yields 100, and a non-numeric
                // result makes Convert.ToInt32 throw.
                return Convert.ToInt32(Evaluator.Evaluate(Style.MinCondenseRate, "100"));
            }
        }

        public float Angle
        {
            get
            {
                // Convert.ToSingle turns the evaluated value into a float; the fallback "0" yields
                // 0.
                return Convert.ToSingle(Evaluator.Evaluate(Style.Angle, "0"));
            }
        }

        public int HeadingLevel
        {
            get
            {
                // HeadingLevel and MaxLevel both fall back to "0", which converts to 0.
                return Convert.ToInt32(Evaluator.Evaluate(Style.HeadingLevel, "0"));
            }
        }

        public int MaxLevel
        {
            get
            {
                return Convert.ToInt32(Evaluator.Evaluate(Style.MaxLevel, "0"));
            }
        }

        public string LeadingChar
        {
            get
            {
                return Evaluator.Evaluate(Style.LeadingChar, "");
            }
        }

        public string LabelExpression
        {
            get
            {
                // Unlike the other fallbacks, this one is itself expression text, referring to
                // DocumentMap.Label and DocumentMap.PageNumber.
                return Evaluator.Evaluate(Style.LabelExpression, "=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber");
            }
        }

        public bool DisplayPageNumber
        {
            get
            {
                // Reads the stored expression directly rather than the evaluated LabelExpression
                // above, so neither the evaluator nor that property's fallback takes part.
                return Style.LabelExpression.HasDocumentMapPageNumber();
            }
        }

        public Length TextIndent
        {
            get
            {
                // The fallback is 0.5in, unlike the zero fallbacks of CharacterSpacing and
                // ShadowOffset.
                return (Length)Evaluator.Evaluate(Style.TextIndent, "0.5in");
            }
        }
    }
}
