/*
 * Compiles each property of a report Style into an evaluator and answers rendering questions from
 * those evaluators for a given data scope: border styles, culture, text direction, alignment, GDI+
 * string formats, digit substitution and font descriptors. The constructor compiles every
 * expression once, each with a fallback value, and records which groups of inputs are constant.
 * Each getter then evaluates against the scope it is handed. Where every input it reads is
 * constant, it stores the first result in a private field and returns that field on later calls,
 * whatever scope is passed. Derived getters reuse one another, so culture feeds digit
 * substitution, which feeds the positive string format.
 */
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Internal;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
    internal sealed class StyleProgram : ProgramBase
    {
        /// <summary>
        /// Marks a border-style cache field that has not been filled yet, since the enum fields
        /// cannot hold null; any other value is treated as a cached result.
        /// </summary>
        private const BorderDrawingStyle BorderStyleNoValue = (BorderDrawingStyle) 255;

        public readonly Style Style;
        /// <summary>
        /// One evaluator per style property, built in the constructor with the fallback shown there
        /// and invoked against a data scope by the getters below.
        /// </summary>
        public readonly EvalFunc<Length> DefaultBorderWidth;
        public readonly EvalFunc<Length> LeftBorderWidth;
        public readonly EvalFunc<Length> TopBorderWidth;
        public readonly EvalFunc<Length> RightBorderWidth;
        public readonly EvalFunc<Length> BottomBorderWidth;
        public readonly EvalFunc<string> DefaultBorderStyle;
        public readonly EvalFunc<string> LeftBorderStyle;
        public readonly EvalFunc<string> TopBorderStyle;
        public readonly EvalFunc<string> RightBorderStyle;
        public readonly EvalFunc<string> BottomBorderStyle;
        public readonly EvalFunc<string> DefaultBorderColor;
        public readonly EvalFunc<string> LeftBorderColor;
        public readonly EvalFunc<string> TopBorderColor;
        public readonly EvalFunc<string> RightBorderColor;
        public readonly EvalFunc<string> BottomBorderColor;
        public readonly EvalFunc<string> BackgroundColor;
        public readonly EvalFunc<object> BackgroundImageValue;
        public readonly EvalFunc<string> BackgroundImageMimeType;
        public readonly EvalFunc<string> BackgroundRepeat;
        public readonly EvalFunc<string> BackgroundGradientType;
        public readonly EvalFunc<string> BackgroundGradientEndColor;
        public readonly EvalFunc<Length> PaddingLeft;
        public readonly EvalFunc<Length> PaddingTop;
        public readonly EvalFunc<Length> PaddingRight;
        public readonly EvalFunc<Length> PaddingBottom;
        public readonly EvalFunc<string> WritingMode;
        public readonly EvalFunc<string> FontFamily;
        public readonly EvalFunc<Length> FontSize;
        public readonly EvalFunc<string> FontStyle;
        public readonly EvalFunc<string> FontWeight;
        public readonly EvalFunc<string> TextDecoration;
        public readonly EvalFunc<string> Direction;
        public readonly EvalFunc<string> WrapMode;
        public readonly EvalFunc<string> Color;
        public readonly EvalFunc<string> TextAlign;
        public readonly EvalFunc<string> TextJustify;
        public readonly EvalFunc<string> VerticalAlign;
        public readonly EvalFunc<string> Format;
        public readonly EvalFunc<Length> LineHeight;
        public readonly EvalFunc<string> Language;
        public readonly EvalFunc<string> Calendar;
        public readonly EvalFunc<string> NumeralLanguage;
        public readonly EvalFunc<int> NumeralVariant;
        public readonly EvalFunc<Length> LineSpacing;
        public readonly EvalFunc<Length> CharacterSpacing;
        public readonly EvalFunc<Length> ShadowOffset;
        public readonly EvalFunc<bool> ShrinkToFit;
        public readonly EvalFunc<int> MinCondenseRate;
        public readonly EvalFunc<float> Angle;
        public readonly EvalFunc<int> HeadingLevel;
        public readonly EvalFunc<int> MaxLevel;
        public readonly EvalFunc<string> LeadingChar;
        public readonly EvalFunc<Length> TextIndent;
        /// <summary>
        /// True when both WritingMode and Direction are constant, so IsVertical and IsRTL are fixed
        /// as long as MinCondenseRate is also constant.
        /// </summary>
        public readonly bool HasConstantDirections;
        public readonly bool HasConstantDigitSubstitution;
        public readonly bool HasConstFontInfo;
        /// <summary>
        /// Set when the style has a format, a language, a calendar other than Gregorian, or the
        /// report has a named culture; see the constructor.
        /// </summary>
        public readonly bool NeedsFormatting;

        /// <summary>
        /// Lazily filled caches, written only when the inputs they depend on are constant; until
        /// then they stay null and each call recomputes.
        /// </summary>
        private CultureInfo _culture;
        private CultureInfo _cultureForNumbers;
        private StringFormat _negativeStringFormat;
        private StringFormat _positiveStringFormat;
        private IFontInfo _fontDescriptor;

        /// <summary>
        /// Border-style caches start at the sentinel and are overwritten only when their
        /// expressions are constant.
        /// </summary>
        private BorderDrawingStyle _defaultBorderStyle = BorderStyleNoValue;
        private BorderDrawingStyle _leftBorderStyle = BorderStyleNoValue;
        private BorderDrawingStyle _topBorderStyle = BorderStyleNoValue;
        private BorderDrawingStyle _rightBorderStyle = BorderStyleNoValue;
        private BorderDrawingStyle _bottomBorderStyle = BorderStyleNoValue;

        /// <summary>
        /// Maps the short names dot and dash, case-insensitively, to Dotted and Dashed before
        /// border-style strings reach parsing.
        /// </summary>
        private static readonly IDictionary<string, string> OldToNewBorderStyle = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "dot", "Dotted" }, { "dash", "Dashed" } };
        /// <summary>
        /// Built with useUserOverride set to false, so settings on the machine do not change its
        /// data; only its LCID is read, for National digit substitution.
        /// </summary>
        private static readonly CultureInfo EnUS = new CultureInfo("en-US", false);

        public IStyle StaticInstance { get; set; }

        public bool HasDelayedProperties { get; private set; }

        public StyleProgram(IProgramServices services, Style style, GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content dataContent)
            : base(services, dataContent)
        {
            // Every compiled evaluator below reads from this style, so a null style is rejected
            // before any compilation.
            if (style == null)
                throw new ArgumentNullException("style");

            Style = style;

            DefaultBorderWidth = CompileExpression(style.BorderWidth.Default, Length.Zero);
            LeftBorderWidth = CompileExpression(style.BorderWidth.Left, Length.Zero);
            TopBorderWidth = CompileExpression(style.BorderWidth.Top, Length.Zero);
            RightBorderWidth = CompileExpression(style.BorderWidth.Right, Length.Zero);
            BottomBorderWidth = CompileExpression(style.BorderWidth.Bottom, Length.Zero);
            string borderStyleDefault = string.Empty;
            // Null and empty values pass through unchanged so EvalBorderStyle can still fall back
            // to the default side; for example "DOT" becomes "Dotted" and "Double" is returned as
            // is. The mapping is handed to CompileExpression together with the empty fallback.
            Func<string, string> updateBorderStyle = s => String.IsNullOrEmpty(s) ? s : OldToNewBorderStyle.TryGetValue(s, out var newStyle) ? newStyle : s;
            DefaultBorderStyle = CompileExpression(style.BorderStyle.Default, borderStyleDefault, false, updateBorderStyle);

            LeftBorderStyle = CompileExpression(style.BorderStyle.Left, borderStyleDefault, false, updateBorderStyle);
            TopBorderStyle = CompileExpression(style.BorderStyle.Top, borderStyleDefault, false, updateBorderStyle);
            RightBorderStyle = CompileExpression(style.BorderStyle.Right, borderStyleDefault, false, updateBorderStyle);
            BottomBorderStyle = CompileExpression(style.BorderStyle.Bottom, borderStyleDefault, false, updateBorderStyle);
            string borderColorDefault = string.Empty;
            DefaultBorderColor = CompileExpression(style.BorderColor.Default, borderColorDefault);
            LeftBorderColor = CompileExpression(style.BorderColor.Left, borderColorDefault);
            TopBorderColor = CompileExpression(style.BorderColor.Top, borderColorDefault);
            RightBorderColor = CompileExpression(style.BorderColor.Right, borderColorDefault);
            BottomBorderColor = CompileExpression(style.BorderColor.Bottom, borderColorDefault);
            BackgroundColor = CompileExpression(style.BackgroundColor, string.Empty);
            BackgroundImageValue = CompileExpression(style.BackgroundImage.Value, null);
            BackgroundImageMimeType = CompileExpression(style.BackgroundImage.MIMEType, string.Empty);
            BackgroundRepeat = CompileExpression(style.BackgroundImage.BackgroundRepeat, string.Empty);
            BackgroundGradientType = CompileExpression(style.BackgroundGradientType, string.Empty);
            BackgroundGradientEndColor = CompileExpression(style.BackgroundGradientEndColor, string.Empty);
            PaddingLeft = CompileExpression(style.PaddingLeft, Length.Zero);
            PaddingTop = CompileExpression(style.PaddingTop, Length.Zero);
            PaddingRight = CompileExpression(style.PaddingRight, Length.Zero);
            PaddingBottom = CompileExpression(style.PaddingBottom, Length.Zero);
            WritingMode = CompileExpression(style.WritingMode, string.Empty);
            FontFamily = CompileExpression(style.FontFamily, string.Empty);
            FontSize = CompileExpression(style.FontSize, Length.Empty);
            FontStyle = CompileExpression(style.FontStyle, string.Empty);
            FontWeight = CompileExpression(style.FontWeight, string.Empty);
            TextDecoration = CompileExpression(style.TextDecoration, string.Empty);
            Direction = CompileExpression(style.Direction, string.Empty);
            WrapMode = CompileExpression(style.WrapMode, string.Empty);
            Color = CompileExpression(style.Color, string.Empty);
            TextAlign = CompileExpression(style.TextAlign, string.Empty);
            TextJustify = CompileExpression(style.TextJustify, string.Empty);
            VerticalAlign = CompileExpression(style.VerticalAlign, string.Empty);
            Format = CompileExpression(style.Format, string.Empty);
            LineHeight = CompileExpression(style.LineHeight, Length.Zero);
            // Language falls back to the report language when one is available, so an unset style
            // language still picks up the report's culture in MakeCulture.
            var reportLanguage = (RenderingContext != null) ? RenderingContext.ReportLanguage : null;
            Language = CompileExpression(style.Language, reportLanguage ?? string.Empty);
            Calendar = CompileExpression(style.Calendar, string.Empty);
            NumeralLanguage = CompileExpression(style.NumeralLanguage, string.Empty);
            NumeralVariant = CompileExpression(style.NumeralVariant, 0);
            LineSpacing = CompileExpression(style.LineSpacing, Length.Zero);
            CharacterSpacing = CompileExpression(style.CharacterSpacing, Length.Zero);
            ShadowOffset = CompileExpression(style.ShadowOffset, Length.Zero);
            ShrinkToFit = CompileExpression(style.ShrinkToFit, false);
            MinCondenseRate = CompileExpression(style.MinCondenseRate, 100);
            Angle = CompileExpression(style.Angle, 0f);
            HeadingLevel = CompileExpression(style.HeadingLevel, 0);
            MaxLevel = CompileExpression(style.MaxLevel, 0);
            LeadingChar = CompileExpression(style.LeadingChar, " ");
            TextIndent = CompileExpression(style.TextIndent, Length.Zero);

            // Calendar is compared by its string form; only a style with no format, no language
            // and the Gregorian calendar counts as regular. For example, Format "C2" makes
            // isRegularCalendar false, and so does any non-empty language.
            bool isRegularCalendar = style.Format.IsNullOrEmpty() && style.Language.IsNullOrEmpty() &&
                style.Calendar.ToString() == "Gregorian";
            var report = services.Report;
            bool hasCustomCulture = report != null && report.Culture != null &&
                !string.IsNullOrEmpty(report.Culture.Name);
            // A named report culture forces formatting even for a regular style, because its
            // conventions can differ from the default.
            NeedsFormatting = !isRegularCalendar || hasCustomCulture;

            // These flags collect the constancy of each group of inputs once, so the getters can
            // decide cheaply whether their result may be cached.
            HasConstantDirections = WritingMode.IsConst && Direction.IsConst;
            HasConstantDigitSubstitution = NumeralVariant.IsConst && Language.IsConst && NumeralLanguage.IsConst;
            HasConstFontInfo = FontFamily.IsConst && FontSize.IsConst && FontStyle.IsConst && FontWeight.IsConst
                && TextDecoration.IsConst;

            // Checks every expression of the style, not only the compiled ones above, for delayed
            // content.
            var allExpressions = Style.GetExpressions();
            HasDelayedProperties = allExpressions.Any(x => x.IsDelayedContentExpression());
        }

        public CultureInfo GetCulture(IDataScopeInternal scope)
        {
            // A cached culture exists only if Language and Calendar were constant on an earlier
            // call.
            if (_culture != null)
                return _culture;
            // When either input varies, the culture is rebuilt on every call and never stored.
            return (Language.IsConst && Calendar.IsConst) ? _culture = MakeCulture(scope) : MakeCulture(scope);
        }

        /// <summary>
        /// Resolves the language to a culture, falling back to the report culture and then the
        /// default culture, and applies the calendar. Clone gives a writable copy, so the calendar
        /// applied next lands on that copy rather than on the culture it came from.
        /// </summary>
        private CultureInfo MakeCulture(IDataScopeInternal scope) =>
            ((TextLayoutService.CultureFromLanguage(Language.Invoke(scope))
            ?? Report.Culture
            ?? TextLayoutService.DefaultCulture)
            .Clone() as CultureInfo).SetCalendar(Calendar.Invoke(scope));

        /// <summary>
        /// An empty or unknown numeral language falls back to the general culture for this scope.
        /// The value is cached only when the numeral language, language and calendar are constant.
        /// </summary>
        public CultureInfo GetCultureForNumbers(IDataScopeInternal scope)
        {
            // Language and Calendar are included because the fallback GetCulture depends on them;
            // caching on NumeralLanguage alone could keep a culture built for another scope.
            if (NumeralLanguage.IsConst && Language.IsConst && Calendar.IsConst)
                return _cultureForNumbers ?? (_cultureForNumbers = TextLayoutService.CultureFromLanguage(NumeralLanguage.Invoke(scope)) ?? GetCulture(scope));
            return TextLayoutService.CultureFromLanguage(NumeralLanguage.Invoke(scope)) ?? GetCulture(scope);
        }

        /// <summary>
        /// Returns the side's own style when it is set, otherwise the default border style.
        /// </summary>
        public BorderDrawingStyle? LeftBorderStyleValue(IDataScopeInternal scope)
        {
            // A cached value is present only when both this side and the default were constant.
            if (_leftBorderStyle != BorderStyleNoValue) return _leftBorderStyle;
            var result = EvalBorderStyle(scope, LeftBorderStyle.Invoke(scope));
            // The result may have come from the default style, so both expressions must be
            // constant before it is cached.
            if (LeftBorderStyle.IsConst && DefaultBorderStyle.IsConst) _leftBorderStyle = result;
            return result;
        }

        public BorderDrawingStyle? TopBorderStyleValue(IDataScopeInternal scope)
        {
            // Same rule as the left side: cache only when the top and default expressions are both
            // constant.
            if (_topBorderStyle != BorderStyleNoValue) return _topBorderStyle;
            var result = EvalBorderStyle(scope, TopBorderStyle.Invoke(scope));
            if (TopBorderStyle.IsConst && DefaultBorderStyle.IsConst) _topBorderStyle = result;
            return result;
        }

        public BorderDrawingStyle? RightBorderStyleValue(IDataScopeInternal scope)
        {
            // Same rule as the left side: cache only when the right and default expressions are
            // both constant.
            if (_rightBorderStyle != BorderStyleNoValue) return _rightBorderStyle;
            var result = EvalBorderStyle(scope, RightBorderStyle.Invoke(scope));
            if (RightBorderStyle.IsConst && DefaultBorderStyle.IsConst) _rightBorderStyle = result;
            return result;
        }

        public BorderDrawingStyle? BottomBorderStyleValue(IDataScopeInternal scope)
        {
            // Same rule as the left side: cache only when the bottom and default expressions are
            // both constant.
            if (_bottomBorderStyle != BorderStyleNoValue) return _bottomBorderStyle;
            var result = EvalBorderStyle(scope, BottomBorderStyle.Invoke(scope));
            if (BottomBorderStyle.IsConst && DefaultBorderStyle.IsConst) _bottomBorderStyle = result;
            return result;
        }

        private BorderDrawingStyle EvalBorderStyle(IDataScopeInternal scope, string s)
        {
            // A non-empty side value wins; a null or empty one defers to the default border style.
            if (!string.IsNullOrEmpty(s))
                return s.ParseBorderStyle();
            return DefaultBorderStyleValue(scope);
        }

        public BorderDrawingStyle DefaultBorderStyleValue(IDataScopeInternal scope)
        {
            // Only a constant default is cached, so varying defaults are re-read for each scope.
            if (_defaultBorderStyle != BorderStyleNoValue) 
                return _defaultBorderStyle;
            var s = DefaultBorderStyle.Invoke(scope);
            // An empty default means Solid; otherwise the string, already mapped from dot or dash,
            // is parsed.
            var result = string.IsNullOrEmpty(s) ? BorderDrawingStyle.Solid : s.ParseBorderStyle();
            if (DefaultBorderStyle.IsConst) 
                _defaultBorderStyle = result;
            return result;
        }

        /// <summary>
        /// Any MinCondenseRate other than 100 forces horizontal layout. At 100, any writing mode
        /// other than lr-tb, compared case-insensitively, counts as vertical; for example "tb-rl"
        /// with rate 100 gives true, while rate 80 gives false.
        /// </summary>
        public bool IsVertical(IDataScopeInternal scope) =>
            (MinCondenseRate.Invoke(scope) != 100) ? false : !string.Equals(WritingMode.Invoke(scope), "lr-tb", StringComparison.OrdinalIgnoreCase);

        public bool IsRTL(IDataScopeInternal scope)
        {
            // Only in lr-tb mode does Direction matter: "LTR" gives false and any other value
            // gives true.
            if (string.Equals(WritingMode.Invoke(scope), "lr-tb", StringComparison.OrdinalIgnoreCase))
                return !string.Equals(Direction.Invoke(scope), "LTR", StringComparison.OrdinalIgnoreCase);
            // Every writing mode other than lr-tb reports right-to-left.
            return true;
        }

        public StringAlignment HorizontalAlignment(IDataScopeInternal scope)
        {
            var textAlign = TextAlign.Invoke(scope);
            // Empty, General and Left all map to Near, Center maps to Center, and any other value,
            // such as Right, maps to Far.
            if (string.IsNullOrEmpty(textAlign) || string.Equals(textAlign, "General", StringComparison.OrdinalIgnoreCase))
                return StringAlignment.Near;
            if (string.Equals(textAlign, "Left", StringComparison.OrdinalIgnoreCase))
                return StringAlignment.Near;
            if (string.Equals(textAlign, "Center", StringComparison.OrdinalIgnoreCase))
                return StringAlignment.Center;
            return StringAlignment.Far;
        }

        public StringAlignment LineAlignment(IDataScopeInternal scope)
        {
            var verticalAlign = VerticalAlign.Invoke(scope);
            // Empty and Top map to Near, Middle maps to Center, and any other value, such as
            // Bottom, maps to Far.
            if (string.IsNullOrEmpty(verticalAlign))
                return StringAlignment.Near;
            if (string.Equals(verticalAlign, "Top", StringComparison.OrdinalIgnoreCase))
                return StringAlignment.Near;
            if (string.Equals(verticalAlign, "Middle", StringComparison.OrdinalIgnoreCase))
                return StringAlignment.Center;
            return StringAlignment.Far;
        }

        /// <summary>
        /// This format depends only on direction and wrap mode; it is cached once both are constant.
        /// </summary>
        public StringFormat GetNegativeStringFormat(IDataScopeInternal scope)
        {
            // MinCondenseRate is checked as well because IsVertical reads it. With all inputs
            // constant, the first scope's result is cached and reused for all later scopes.
            if (HasConstantDirections && WrapMode.IsConst && MinCondenseRate.IsConst)
                return _negativeStringFormat ?? (_negativeStringFormat = ApplyWrapMode(CreateStringFormat(IsVertical(scope), IsRTL(scope)), scope));
            return ApplyWrapMode(CreateStringFormat(IsVertical(scope), IsRTL(scope)), scope);
        }

        /// <summary>
        /// The cached format reads direction, both alignments, digit substitution and wrap mode.
        /// Every input is checked for constancy before caching.
        /// </summary>
        public StringFormat GetPositiveStringFormat(IDataScopeInternal scope)
        {
            // Covers every input read by CreateStringFormat(scope), including the inputs behind
            // IsVertical, IsRTL, both alignments, digit substitution and wrap mode.
            if (HasConstantDirections && VerticalAlign.IsConst && TextAlign.IsConst && HasConstantDigitSubstitution &&
                WrapMode.IsConst && MinCondenseRate.IsConst)
                return _positiveStringFormat ?? (_positiveStringFormat = CreateStringFormat(scope));
            return CreateStringFormat(scope);
        }

        /// <summary>
        /// Builds on the direction-only format, then adds trimming, both alignments and digit
        /// substitution, with wrap mode applied last.
        /// </summary>
        private StringFormat CreateStringFormat(IDataScopeInternal scope)
        {
            var format = CreateStringFormat(IsVertical(scope), IsRTL(scope));
            format.Trimming = StringTrimming.Word;
            format.LineAlignment = LineAlignment(scope);
            format.Alignment = HorizontalAlignment(scope);
            int lang;
            StringDigitSubstitute sds;
            // Digit substitution is applied only when the numeral variant is above 1.
            if (GetDigitSubstituion(scope, out lang, out sds))
                format.SetDigitSubstitution(lang, sds);
            // ApplyWrapMode runs last, so its trimming replaces the Word trimming set above.
            return ApplyWrapMode(format, scope);
        }

        private static StringFormat CreateStringFormat(bool vertical, bool rtl)
        {
            // Copies the generic typographic format instead of changing the shared one, and ORs
            // its flags onto the copy's existing flags.
            var format = new StringFormat(StringFormat.GenericTypographic);
            // LineLimit is always added; the vertical and right-to-left flags are added only when
            // asked for.
            var flag = StringFormatFlags.LineLimit;
            if (vertical)
                flag |= StringFormatFlags.DirectionVertical;
            if (rtl)
                flag |= StringFormatFlags.DirectionRightToLeft;
            format.FormatFlags |= flag;
            return format;
        }

        private StringFormat ApplyWrapMode(StringFormat format, IDataScopeInternal scope)
        {
            string wrapMode = WrapMode.Invoke(scope);
            // NoWrap means Character trimming plus the NoWrap flag; CharWrap means Character
            // trimming only; any other value, including empty, means Word trimming.
            if (string.Equals(wrapMode, "NoWrap", StringComparison.InvariantCultureIgnoreCase))
            {
                format.Trimming = StringTrimming.Character;
                format.FormatFlags |= StringFormatFlags.NoWrap;
            }
            else if (string.Equals(wrapMode, "CharWrap", StringComparison.InvariantCultureIgnoreCase))
                format.Trimming = StringTrimming.Character;
            else
                format.Trimming = StringTrimming.Word;
            return format;
        }

        public bool GetDigitSubstituion(IDataScopeInternal scope, out int lang,
            out StringDigitSubstitute substitute)
        {
            // The out values are reset first, so callers get lang 0 and None whenever the method
            // returns false.
            lang = 0;
            substitute = StringDigitSubstitute.None;
            var variant = NumeralVariant.Invoke(scope);
            // Variants 0 and 1 (and negative values) mean no substitution.
            if (variant <= 1)
                return false;
            // Variant 2 uses National substitution with the fixed en-US LCID, whatever the style's
            // language is.
            if (variant == 2)
            {
                substitute = StringDigitSubstitute.National;
                lang = EnUS.LCID;
                return true;
            }
            // Variant 3 and above uses Traditional substitution with the LCID of the numbers
            // culture, which is the numeral-language culture or, failing that, the general culture
            // for this scope.
            var culture = GetCultureForNumbers(scope);
            substitute = StringDigitSubstitute.Traditional;
            lang = culture.LCID;
            return true;
        }

        public IFontInfo GetFontDescriptor(IDataScopeInternal scope)
        {
            // A cached descriptor exists only if all font inputs were constant on an earlier call.
            if (_fontDescriptor != null)
                return _fontDescriptor;
            if (HasConstFontInfo)
                return _fontDescriptor = GetFontDescriptorImpl(scope);
            return GetFontDescriptorImpl(scope);
        }

        private IFontInfo GetFontDescriptorImpl(IDataScopeInternal scope)
        {
            // Uses the report's text metrics service when there is one, otherwise a new provider
            // built with null.
            var metricsProvider = Report.IfNotNull(x => x.GetService<ITextMetricsProvider>()) ?? new TextMetricsProvider(null);
            string fontFamily = FontFamily.Invoke(scope);
            // The font size is converted to points before it is passed with the family, style,
            // weight and decoration strings to the provider.
            float sizeInPoints = FontSize.Invoke(scope).ToPoints();
            var style = FontStyle.Invoke(scope);
            var weight = FontWeight.Invoke(scope);
            var decoration = TextDecoration.Invoke(scope);
            return metricsProvider.CreateFontDescriptor(fontFamily, sizeInPoints, style, weight, decoration);
        }
    }
}
