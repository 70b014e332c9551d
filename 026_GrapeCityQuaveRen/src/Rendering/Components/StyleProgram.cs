/*
 * Compiles every property of a report style into per-property evaluators and resolves them against
 * a data scope into rendering values: border drawing styles, alignments, string formats, digit
 * substitution, cultures and font descriptors. The constructor compiles all expressions once, each
 * with its own default, and records which groups of them are constant. The getters then evaluate
 * against the scope they are given. When every input a result depends on is constant, they store
 * the first result in a private field and return it on later calls. When any input varies, they
 * recompute on every call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Content = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content;
using TextWrapMode = GrapeCity.QuaveRen.Drawing.WrapMode;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Program to evaluate style
	/// </summary>
	public sealed class StyleProgram : ProgramBase
	{
		/// <summary>
		/// The lookup ignores case, so "DOT" and "Dot" both map to "Dotted". Values that are not in
		/// the table pass through unchanged.
		/// </summary>
		static readonly IDictionary<string, string> OldToNewBorderStyle = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			// conversion of obsolete values "dot" and "dash"
			{"dot", "Dotted"},
			{"dash", "Dashed"}
		};

		/// <summary>
		/// The style model passed to the constructor. It is never null, because the constructor
		/// throws first.
		/// </summary>
		public readonly PageReportModel.Style Style;

		/// <summary>
		/// Each evaluator returns its property's value for a given data scope, or the default
		/// supplied at compile time. Its IsConst flag is what the getters below check before
		/// caching a derived result.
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
		/// These flags are fixed in the constructor. They group the IsConst checks that decide
		/// whether string formats and fonts can be cached.
		/// </summary>
		public readonly bool HasConstantDirections;
		public readonly bool HasConstantDigitSubstitution;
		public readonly bool HasConstFontInfo;
		public readonly bool NeedsFormatting;

		/// <summary>
		/// Cached only when Language and Calendar are both constant. Otherwise it stays null and
		/// each call builds a fresh culture.
		/// </summary>
		CultureInfo _culture;
		CultureInfo _cultureForNumbers;
		static readonly CultureInfo EnUS = new CultureInfo("en-US", false);
		/// <summary>
		/// 0xFF is a marker meaning "not cached yet" in the five border-style fields below. The
		/// cache test compares against it, so no real BorderDrawingStyle may share this value.
		/// </summary>
		const BorderDrawingStyle BorderStyleNoValue = (BorderDrawingStyle)0xFF;
		BorderDrawingStyle _defaultBorderStyle = BorderStyleNoValue;
		BorderDrawingStyle _leftBorderStyle = BorderStyleNoValue;
		BorderDrawingStyle _topBorderStyle = BorderStyleNoValue;
		BorderDrawingStyle _rightBorderStyle = BorderStyleNoValue;
		BorderDrawingStyle _bottomBorderStyle = BorderStyleNoValue;

		StringFormatEx _negativeStringFormat;
		StringFormatEx _positiveStringFormat;

		FontInfo _fontInfo;

		/// <summary>
		/// Constructor of StyleProgram instance
		/// </summary>
		public StyleProgram(IProgramServices services, PageReportModel.Style style, Content dataContent) :
			base(services, dataContent)
		{
			if (style == null)
				throw new ArgumentNullException("style");
			Style = style;

			// Every border width defaults to zero when the style leaves that side unset.
			var defW = Length.Zero;
			DefaultBorderWidth = CompileExpression(style.BorderWidth.Default, defW);
			LeftBorderWidth = CompileExpression(style.BorderWidth.Left, defW);
			TopBorderWidth = CompileExpression(style.BorderWidth.Top, defW);
			RightBorderWidth = CompileExpression(style.BorderWidth.Right, defW);
			BottomBorderWidth = CompileExpression(style.BorderWidth.Bottom, defW);

			// An empty border style is not resolved here. The per-side value getters treat empty
			// as "use the default side", and the default side treats empty as Solid.
			const string sts = "";
			// Null or empty input is returned as is. A legacy "dot" or "dash" becomes "Dotted" or
			// "Dashed", so StyleParsers only ever sees the current names.
			Func<string, string> convert = s =>
				{
					if (!string.IsNullOrEmpty(s))
					{
						string newS;
						if (OldToNewBorderStyle.TryGetValue(s, out newS))
							return newS;
					}
					return s;
				};
			DefaultBorderStyle = CompileExpression(style.BorderStyle.Default, sts, convert: convert);
			LeftBorderStyle = CompileExpression(style.BorderStyle.Left, sts, convert: convert);
			TopBorderStyle = CompileExpression(style.BorderStyle.Top, sts, convert: convert);
			RightBorderStyle = CompileExpression(style.BorderStyle.Right, sts, convert: convert);
			BottomBorderStyle = CompileExpression(style.BorderStyle.Bottom, sts, convert: convert);

			const string sc = "";
			DefaultBorderColor = CompileExpression(style.BorderColor.Default, sc);
			LeftBorderColor = CompileExpression(style.BorderColor.Left, sc);
			TopBorderColor = CompileExpression(style.BorderColor.Top, sc);
			RightBorderColor = CompileExpression(style.BorderColor.Right, sc);
			BottomBorderColor = CompileExpression(style.BorderColor.Bottom, sc);

			BackgroundColor = CompileExpression(style.BackgroundColor, string.Empty);
			BackgroundImageValue = CompileExpression(style.BackgroundImage.Value, (object)null);
			BackgroundImageMimeType = CompileExpression(style.BackgroundImage.MIMEType, string.Empty);
			BackgroundRepeat = CompileExpression(style.BackgroundImage.BackgroundRepeat, string.Empty);
			BackgroundGradientType = CompileExpression(style.BackgroundGradientType, string.Empty);
			BackgroundGradientEndColor = CompileExpression(style.BackgroundGradientEndColor, string.Empty);

			PaddingLeft = CompileExpression(style.PaddingLeft, Length.Zero);
			PaddingTop = CompileExpression(style.PaddingTop, Length.Zero);
			PaddingRight = CompileExpression(style.PaddingRight, Length.Zero);
			PaddingBottom = CompileExpression(style.PaddingBottom, Length.Zero);

			WritingMode = CompileExpression(style.WritingMode, String.Empty);
			FontFamily = CompileExpression(style.FontFamily, String.Empty);
			FontSize = CompileExpression(style.FontSize, Length.Empty);
			FontStyle = CompileExpression(style.FontStyle, String.Empty);
			FontWeight = CompileExpression(style.FontWeight, String.Empty);
			TextDecoration = CompileExpression(style.TextDecoration, String.Empty);
			Direction = CompileExpression(style.Direction, String.Empty);
			WrapMode = CompileExpression(style.WrapMode, String.Empty);
			Color = CompileExpression(style.Color, String.Empty);
			TextAlign = CompileExpression(style.TextAlign, String.Empty);
			TextJustify = CompileExpression(style.TextJustify, String.Empty);
			VerticalAlign = CompileExpression(style.VerticalAlign, String.Empty);
			Format = CompileExpression(style.Format, String.Empty);
			LineHeight = CompileExpression(style.LineHeight, Length.Zero);

			// With no rendering context the language default is empty. Otherwise the report's
			// language is used whenever the style has no Language of its own.
			var defLang = RenderingContext?.ReportLanguage;
			Language = CompileExpression(
				style.Language, defLang ?? string.Empty);
			Calendar = CompileExpression(style.Calendar, string.Empty);
			NumeralLanguage = CompileExpression(style.NumeralLanguage, string.Empty);
			NumeralVariant = CompileExpression(style.NumeralVariant, 0);

			LineSpacing = CompileExpression(style.LineSpacing, Length.Zero);
			CharacterSpacing = CompileExpression(style.CharacterSpacing, Length.Zero);
			ShadowOffset = CompileExpression(style.ShadowOffset, Length.Zero);
			ShrinkToFit = CompileExpression(style.ShrinkToFit, false);
			// The default of 100 matters to IsVertical, which reports vertical text only when this
			// rate is exactly 100.
			MinCondenseRate = CompileExpression(style.MinCondenseRate, 100);
			Angle = CompileExpression(style.Angle, 0f);
			HeadingLevel = CompileExpression(style.HeadingLevel, 0);
			MaxLevel = CompileExpression(style.MaxLevel, 0);
			// The leading character defaults to a single space rather than an empty string.
			LeadingChar = CompileExpression(style.LeadingChar, " ");
			TextIndent = CompileExpression(style.TextIndent, Length.Zero);

			// the culture may be set on the report and not on the style's language.
			var calendarIsDefault = style.Format.IsNullOrEmpty() &&
									style.Language.IsNullOrEmpty() &&
									style.Calendar.ToString() == "Gregorian";
			// Formatting is skipped only when all three hold: no Format, no Language, and a
			// Calendar that renders as "Gregorian", with no named report culture. A report culture
			// with a non-empty name alone forces NeedsFormatting to true.
			var reportCulture = services.Report;
			var hasReportCulture = reportCulture != null && reportCulture.Culture != null &&
								   !string.IsNullOrEmpty(reportCulture.Culture.Name);
			NeedsFormatting = !calendarIsDefault || hasReportCulture;

			// Direction flags come from WritingMode and Direction only. MinCondenseRate also feeds
			// IsVertical, so the string-format getters check it separately.
			HasConstantDirections = WritingMode.IsConst && Direction.IsConst;
			HasConstantDigitSubstitution = NumeralVariant.IsConst
										   && Language.IsConst && NumeralLanguage.IsConst;
			HasConstFontInfo = FontFamily.IsConst &&
							   FontSize.IsConst &&
							   FontStyle.IsConst &&
							   FontWeight.IsConst &&
							   TextDecoration.IsConst;

			// HasDelayedProperties is true if any expression in the style is a delayed-content
			// expression, as reported by IsDelayedContentExpression.
			HasDelayedProperties = Style.GetExpressions().Any(x => x.IsDelayedContentExpression());
		}

		/// <summary>Gets the effective culture based on the data scope</summary>
		public CultureInfo GetCulture(IDataScopeInternal scope)
		{
			// Once the culture is cached, the scope argument is ignored on every later call.
			if (_culture != null)
				return _culture;
			if (Language.IsConst && Calendar.IsConst)
				return _culture = MakeCulture(scope);
			return MakeCulture(scope);
		}

		CultureInfo MakeCulture(IDataScopeInternal scope)
		{
			// The style's language is tried first, then the report culture, then the utility
			// default. Cloning gives a writable copy, so the calendar from the style is applied to
			// that copy and not to the culture returned by the lookup.
			var culture = CultureUtils.CultureFromLanguage(Language.Invoke(scope)) ?? Report.Culture ?? CultureUtils.DefaultCulture;
			return ((CultureInfo)culture.Clone())
				.SetCalendar(Calendar.Invoke(scope));
		}
		public CultureInfo GetCultureForNumbers(IDataScopeInternal scope)
		{
			// A constant numeral language is resolved once, provided the fallback from GetCulture
			// is constant too.
			if (NumeralLanguage.IsConst && Language.IsConst && Calendar.IsConst)
				return _cultureForNumbers ??
					   (_cultureForNumbers = CultureUtils.CultureFromLanguage(NumeralLanguage.Invoke(scope)) ??
											 GetCulture(scope));
			// For a non-constant case, the numeral language is evaluated per scope. If it names no
			// recognizable culture, the general culture from GetCulture is used, which can itself
			// be cached.
			return CultureUtils.CultureFromLanguage(NumeralLanguage.Invoke(scope))
				   ?? GetCulture(scope);
		}

		/// <summary>LeftBorder drawing style value</summary>
		public BorderDrawingStyle? LeftBorderStyleValue(IDataScopeInternal scope)
		{
			// The result is cached only when both this side and the default are constant, because
			// an empty side value falls back to the default style.
			if (_leftBorderStyle != BorderStyleNoValue)
				return _leftBorderStyle;
			var value = EvalBorderStyle(scope, LeftBorderStyle.Invoke(scope));
			if (LeftBorderStyle.IsConst && DefaultBorderStyle.IsConst)
				_leftBorderStyle = value;
			return value;
		}

		/// <summary>TopBorder drawing style value</summary>
		public BorderDrawingStyle? TopBorderStyleValue(IDataScopeInternal scope)
		{
			if (_topBorderStyle != BorderStyleNoValue)
				return _topBorderStyle;
			var value = EvalBorderStyle(scope, TopBorderStyle.Invoke(scope));
			if (TopBorderStyle.IsConst && DefaultBorderStyle.IsConst)
				_topBorderStyle = value;
			return value;
		}

		/// <summary>RightBorder drawing style value</summary>
		public BorderDrawingStyle? RightBorderStyleValue(IDataScopeInternal scope)
		{
			if (_rightBorderStyle != BorderStyleNoValue)
				return _rightBorderStyle;
			var value = EvalBorderStyle(scope, RightBorderStyle.Invoke(scope));
			if (RightBorderStyle.IsConst && DefaultBorderStyle.IsConst)
				_rightBorderStyle = value;
			return value;
		}

		/// <summary>BottomBorder drawing style value</summary>
		public BorderDrawingStyle? BottomBorderStyleValue(IDataScopeInternal scope)
		{
			if (_bottomBorderStyle != BorderStyleNoValue)
				return _bottomBorderStyle;
			var value = EvalBorderStyle(scope, BottomBorderStyle.Invoke(scope));
			if (BottomBorderStyle.IsConst && DefaultBorderStyle.IsConst)
				_bottomBorderStyle = value;
			return value;
		}

		/// <summary>
		/// An empty side value defers to the default. For example, a Left of "" with a Default of
		/// "Dashed" gives Dashed, and if both are empty the result is Solid. A non-empty value is
		/// parsed directly and ignores the default.
		/// </summary>
		BorderDrawingStyle EvalBorderStyle(IDataScopeInternal scope, string s)
		{
			return string.IsNullOrEmpty(s) ? DefaultBorderStyleValue(scope) : StyleParsers.ParseBorderStyle(s);
		}

		/// <summary>Default drawing style</summary>
		public BorderDrawingStyle DefaultBorderStyleValue(IDataScopeInternal scope)
		{
			if (_defaultBorderStyle != BorderStyleNoValue)
				return _defaultBorderStyle;
			var s = DefaultBorderStyle.Invoke(scope);
			// Solid is the fallback when no default border style is given.
			var style = string.IsNullOrEmpty(s) ? BorderDrawingStyle.Solid : StyleParsers.ParseBorderStyle(s);
			if (DefaultBorderStyle.IsConst)
				_defaultBorderStyle = style;

			return style;
		}

		/// <summary>Checks text writing direction and horizontal scale inversion</summary>
		public bool IsVertical(IDataScopeInternal scope)
		{
			// For example, WritingMode "tb-rl" with a rate of 100 is vertical, but the same mode
			// with a rate of 80 is not. An empty WritingMode also differs from "lr-tb", so with a
			// rate of 100 it counts as vertical.
			return MinCondenseRate.Invoke(scope) == 100
				   && !string.Equals(WritingMode.Invoke(scope), "lr-tb", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Checks text reading direction</summary>
		public bool IsRTL(IDataScopeInternal scope)
		{
			// Right-to-left is reported if either test fails. WritingMode "tb-rl" with Direction
			// "LTR" gives true, and so does an empty Direction, because only an exact
			// case-insensitive "LTR" counts as left-to-right.
			return !string.Equals(WritingMode.Invoke(scope), "lr-tb", StringComparison.OrdinalIgnoreCase)
				   || !string.Equals(Direction.Invoke(scope), "LTR", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>HorizontalAlignment value from <see cref="PageReportModel.Style.TextAlign"/></summary>
		public StringAlignmentEx HorizontalAlignment(IDataScopeInternal scope)
		{
			// Empty, "General" and "Left" map to Near, and "Center" maps to Center. Every other
			// value, including "Right", "Justify" and unknown text, falls through to Far.
			var value = TextAlign.Invoke(scope);
			if (string.IsNullOrEmpty(value))
				return StringAlignmentEx.Near;
			if (string.Equals(value, "General", StringComparison.OrdinalIgnoreCase))
				return StringAlignmentEx.Near;
			if (string.Equals(value, "Left", StringComparison.OrdinalIgnoreCase))
				return StringAlignmentEx.Near;
			if (string.Equals(value, "Center", StringComparison.OrdinalIgnoreCase))
				return StringAlignmentEx.Center;
			return StringAlignmentEx.Far;
		}

		/// <summary>VerticalAlignment value from <see cref="PageReportModel.Style.VerticalAlign"/></summary>
		public StringAlignmentEx LineAlignment(IDataScopeInternal scope)
		{
			// Empty and "Top" map to Near, and "Middle" maps to Center. "Bottom" and any
			// unrecognized value give Far.
			var value = VerticalAlign.Invoke(scope);
			if (string.IsNullOrEmpty(value))
				return StringAlignmentEx.Near;
			if (string.Equals(value, "Top", StringComparison.OrdinalIgnoreCase))
				return StringAlignmentEx.Near;
			if (string.Equals(value, "Middle", StringComparison.OrdinalIgnoreCase))
				return StringAlignmentEx.Center;
			return StringAlignmentEx.Far;
		}

		/// <summary>Formatting information for the negative values</summary>
		public StringFormatEx GetNegativeStringFormat(IDataScopeInternal scope)
		{
			// The negative-value format carries only the direction flags and wrap settings. It has
			// no alignment, spacing or digit substitution.
			var negativeData = CreateStringFormat(IsVertical(scope), IsRTL(scope));
			ApplyWrapMode(negativeData, scope);
			// This format depends only on the direction flags and the wrap settings, so it is
			// cached once they are constant.
			if (!HasConstantDirections || !WrapMode.IsConst || !ShrinkToFit.IsConst || !MinCondenseRate.IsConst)
			{
				return negativeData;
			}
			// The cache applies only once every input, including MinCondenseRate through
			// IsVertical, is constant. Before that, each call returns a new format object.
			return _negativeStringFormat ?? (_negativeStringFormat = negativeData);
		}

		/// <summary>Formatting information for the positive values</summary>
		public StringFormatEx GetPositiveStringFormat(IDataScopeInternal scope)
		{
			// The cached format is reused only when the digit substitution, directions,
			// alignments, wrap, shrink, spacing and condense rate are all constant.
			if (HasConstantDigitSubstitution && HasConstantDirections && HasConstantDigitSubstitution &&
				VerticalAlign.IsConst && TextAlign.IsConst &&
				WrapMode.IsConst && ShrinkToFit.IsConst && LineSpacing.IsConst && CharacterSpacing.IsConst && MinCondenseRate.IsConst)
				return _positiveStringFormat ?? (_positiveStringFormat = CreateStringFormat(scope));
			// When any listed property varies, a new format is built for each scope.
			return CreateStringFormat(scope);
		}

		StringFormatEx CreateStringFormat(IDataScopeInternal scope)
		{
			// The Word trimming set on the next line is only a starting value. ApplyWrapMode,
			// called later, always overwrites Trimming.
			var result = CreateStringFormat(IsVertical(scope), IsRTL(scope));
			result.Trimming = StringTrimmingEx.Word;
			// The cast carries the numeric value across, so the members of the two alignment enums
			// must line up.
			result.LineAlignment = (StringLineAlignmentEx)LineAlignment(scope);
			result.Alignment = HorizontalAlignment(scope);
			int lang;
			StringDigitSubstituteEx method;
			// Substitution is set only when NumeralVariant is 2 or more. Otherwise the format
			// keeps whatever the StringFormatEx constructor set.
			if (GetDigitSubstituion(scope, out lang, out method))
				result.SetDigitSubstitution(lang, method);
			// The spacing lengths are stored on the format in twips.
			result.LineSpacing = LineSpacing.Invoke(scope).ToTwips();
			result.CharacterSpacing = CharacterSpacing.Invoke(scope).ToTwips();
			ApplyWrapMode(result, scope);
			// Shrink-to-fit is applied last, after the wrap mode has already read ShrinkToFit to
			// choose trimming.
			ApplyShrinkToFit(result, scope);
			return result;
		}

		static StringFormatEx CreateStringFormat(bool vertical, bool rtl)
		{
			var fmt = new StringFormatEx();
			// LineLimit is always set, and the vertical and right-to-left flags are added on top
			// of it.
			var v = StringFormatFlagsEx.LineLimit;
			if (vertical)
				v |= StringFormatFlagsEx.DirectionVertical;
			if (rtl)
				v |= StringFormatFlagsEx.DirectionRightToLeft;
			fmt.FormatFlags |= v;
			return fmt;
		}

		void ApplyWrapMode(StringFormatEx format, IDataScopeInternal scope)
		{
			var wrapMode = WrapMode.Invoke(scope);
			// "NoWrap" and "CharWrap" are matched without regard to case. Anything else, including
			// an empty value, gives word wrapping with word trimming.
			if (string.Equals(wrapMode, "NoWrap", StringComparison.InvariantCultureIgnoreCase))
			{
				var shrink = ShrinkToFit.Invoke(scope);
				// With NoWrap, shrink-to-fit disables trimming so the text can be scaled down
				// instead. Without shrink, text is cut at character boundaries.
				format.Trimming = shrink ? StringTrimmingEx.None : StringTrimmingEx.Character;
				format.WrapMode = TextWrapMode.NoWrap;
			}
			else if (string.Equals(wrapMode, "CharWrap", StringComparison.InvariantCultureIgnoreCase))
			{
				format.Trimming = StringTrimmingEx.Character;
				format.WrapMode = TextWrapMode.CharWrap;
			}
			else
			{
				format.Trimming = StringTrimmingEx.Word;
				format.WrapMode = TextWrapMode.WordWrap;
			}
		}

		void ApplyShrinkToFit(StringFormatEx format, IDataScopeInternal scope)
		{
			format.ShrinkToFit = ShrinkToFit.Invoke(scope);
		}

		/// <summary>
		/// Gets the digit substitution algorithm that is used for display of complex scripts characters in a StringFormatEx object.
		/// </summary>
		/// <param name="scope">current scope</param>
		/// <param name="lang">Language Identifier( Report Engine language )</param>
		/// <param name="substitute">Digit Substitution algorithm</param>
		/// <returns>false if substitution is disabled; otherwise, true.</returns>
		public bool GetDigitSubstituion(IDataScopeInternal scope, out int lang, out StringDigitSubstituteEx substitute)
		{
			lang = 0;
			substitute = StringDigitSubstituteEx.None;
			// A variant of 1 or less disables substitution. A variant of 2 uses national digits
			// under the en-US locale identifier. A variant of 3 or more uses traditional digits in
			// the culture from GetCultureForNumbers.
			var variant = NumeralVariant.Invoke(scope);
			if (variant <= 1)
			{
				// disabled
				return false;
			}
			if (variant == 2)
			{
				substitute = StringDigitSubstituteEx.National;
				lang = EnUS.LCID;
				return true;
			}

			var culture = GetCultureForNumbers(scope);
			substitute = StringDigitSubstituteEx.Traditional;
			lang = culture.LCID;
			return true;
		}

		/// <summary>
		/// Create or get font descriptor.
		/// </summary>
		/// <param name="scope"></param>
		/// <returns>Font descriptor</returns>
		public FontInfo GetFontDescriptor(IDataScopeInternal scope)
		{
			// A cached descriptor exists only if HasConstFontInfo was true on an earlier call, so
			// it is returned without looking at the scope.
			if (_fontInfo != null)
				return _fontInfo;

			if (HasConstFontInfo)
				return _fontInfo = GetFontDescriptorImpl(scope);

			return GetFontDescriptorImpl(scope);
		}

		FontInfo GetFontDescriptorImpl(IDataScopeInternal scope)
		{
			var family = FontFamily.Invoke(scope);
			var size = FontSize.Invoke(scope);
			// The font size is converted to points before the descriptor is built, whatever unit
			// the style used.
			var points = size.ToPoints();
			var style = FontStyle.Invoke(scope);
			var weight = FontWeight.Invoke(scope);
			var decor = TextDecoration.Invoke(scope);
			return new FontInfo(family, points, style, weight, decor);
		}

		/// <summary>Gets a sign whether the report element has properties that need to process during pagination phase or create delayed content</summary>
		public bool HasDelayedProperties { get; private set; }

		/// <summary>
		/// Gets or sets implementation of a style instance.
		/// </summary>
		public IStyle StaticInstance { get; set; }
	}
}
