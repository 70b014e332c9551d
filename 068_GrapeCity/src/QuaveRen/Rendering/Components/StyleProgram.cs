/*
 * Compiles every property of a report style into an evaluator once, in the constructor, and turns
 * those evaluators into rendering values for a given data scope: cultures, border styles, string
 * formats, alignments and font descriptors. Each derived value is cached in a private field, but
 * only when every evaluator it depends on reports IsConst; otherwise it is recomputed on each
 * call. Border style strings pass through a conversion that maps legacy names to current ones
 * before evaluation. The CompileExpression override records whether any compiled property refers
 * to a theme, so HasThemeRefs is final only after construction.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using Concrete = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	public sealed class StyleProgram : ProgramBase
	{
		/// <summary>
		/// Throws for a null style before any compilation; all the Has* and NeedsFormatting flags
		/// are computed at the end, because they read IsConst from evaluators assigned above them.
		/// </summary>
		public StyleProgram(IProgramServices services, Concrete.Style style, GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content dataContent) : base(services, dataContent)
		{
			if (style == null)
			{
				throw new ArgumentNullException(nameof(style));
			}
			Style = style;
			var zeroLength = Concrete.Length.Zero;
			DefaultBorderWidth = CompileExpression(style.BorderWidth.Default, zeroLength);
			LeftBorderWidth = CompileExpression(style.BorderWidth.Left, zeroLength);
			TopBorderWidth = CompileExpression(style.BorderWidth.Top, zeroLength);
			RightBorderWidth = CompileExpression(style.BorderWidth.Right, zeroLength);
			BottomBorderWidth = CompileExpression(style.BorderWidth.Bottom, zeroLength);

			var defStyle = string.Empty;
			// Empty or null strings pass through unchanged so EvalBorderStyle can fall back to the
			// default style; otherwise "dot" or "DOT" becomes "Dotted", "dash" becomes "Dashed",
			// and anything else is kept as written.
			Func<string, string> transform = 
				s => string.IsNullOrEmpty(s) ? s :
				OldToNewBorderStyle.TryGetValue(s, out var newStyle) ? newStyle : s;
			
			DefaultBorderStyle = CompileExpression(style.BorderStyle.Default, defStyle, convert: transform);
			LeftBorderStyle = CompileExpression(style.BorderStyle.Left, defStyle, convert: transform);
			TopBorderStyle = CompileExpression(style.BorderStyle.Top, defStyle, convert: transform);
			RightBorderStyle = CompileExpression(style.BorderStyle.Right, defStyle, convert: transform);
			BottomBorderStyle = CompileExpression(style.BorderStyle.Bottom, defStyle, convert: transform);

			var defColor = string.Empty;
			DefaultBorderColor = CompileExpression(style.BorderColor.Default, defColor);
			LeftBorderColor = CompileExpression(style.BorderColor.Left, defColor);
			TopBorderColor = CompileExpression(style.BorderColor.Top, defColor);
			RightBorderColor = CompileExpression(style.BorderColor.Right, defColor);
			BottomBorderColor = CompileExpression(style.BorderColor.Bottom, defColor);

			BackgroundColor = CompileExpression(style.BackgroundColor, string.Empty);
			BackgroundImageValue = CompileExpression(style.BackgroundImage.Value, (object)null);
			BackgroundImageMimeType = CompileExpression(style.BackgroundImage.MIMEType, string.Empty);
			BackgroundRepeat = CompileExpression(style.BackgroundImage.BackgroundRepeat, string.Empty);
			BackgroundGradientType = CompileExpression(style.BackgroundGradientType, string.Empty);
			BackgroundGradientEndColor = CompileExpression(style.BackgroundGradientEndColor, string.Empty);

			PaddingLeft = CompileExpression(style.PaddingLeft, Concrete.Length.Zero);
			PaddingTop = CompileExpression(style.PaddingTop, Concrete.Length.Zero);
			PaddingRight = CompileExpression(style.PaddingRight, Concrete.Length.Zero);
			PaddingBottom = CompileExpression(style.PaddingBottom, Concrete.Length.Zero);

		    WritingMode = CompileExpression(style.WritingMode, string.Empty);
			FontFamily = CompileExpression(style.FontFamily, string.Empty);
			FontSize = CompileExpression(style.FontSize, Concrete.Length.Empty);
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
			LineHeight = CompileExpression(style.LineHeight, Concrete.Length.Zero);
			// The default is the report language from the rendering context, or empty when there
			// is none; calling base.CompileExpression directly skips the override, so a theme
			// reference here does not set HasThemeRefs.
			Language = base.CompileExpression(style.Language, RenderingContext?.ReportLanguage ?? string.Empty);
			Calendar = CompileExpression(style.Calendar, string.Empty);
			NumeralLanguage = CompileExpression(style.NumeralLanguage, string.Empty);
			NumeralVariant = CompileExpression(style.NumeralVariant, 0);
			LineSpacing = CompileExpression(style.LineSpacing, Concrete.Length.Zero);
			CharacterSpacing = CompileExpression(style.CharacterSpacing, Concrete.Length.Zero);
			ShadowOffset = CompileExpression(style.ShadowOffset, Concrete.Length.Zero);
			ShrinkToFit = CompileExpression(style.ShrinkToFit, false);
			MinCondenseRate = CompileExpression(style.MinCondenseRate, 100);
			Angle = CompileExpression(style.Angle, 0F);
			HeadingLevel = CompileExpression(style.HeadingLevel, 0);
			MaxLevel = CompileExpression(style.MaxLevel, 0);
			LeadingChar = CompileExpression(style.LeadingChar, " ");
			TextIndent = CompileExpression(style.TextIndent, Concrete.Length.Zero);

			// True only when Format and Language are empty and the calendar expression prints as
			// "Gregorian"; any other calendar text means formatting is required.
			var noFormattingNeeded =
				style.Format.IsNullOrEmpty() &&
				style.Language.IsNullOrEmpty() &&
				style.Calendar.ToString() == "Gregorian";

			var hasReportCulture = services.Report is { } report &&
			                       report.Culture != null && !string.IsNullOrEmpty(report.Culture.Name);

			// A report culture with a non-empty name forces formatting even when the style itself
			// has no format, language or calendar settings.
			NeedsFormatting = !noFormattingNeeded || hasReportCulture;
			HasConstantDirections = WritingMode.IsConst && Direction.IsConst;
			HasConstantDigitSubstitution =
				NumeralVariant.IsConst && Language.IsConst && NumeralLanguage.IsConst;
			HasConstFontInfo =
				FontFamily.IsConst && FontSize.IsConst && FontStyle.IsConst && FontWeight.IsConst && TextDecoration.IsConst;

			// True when any expression of the source style is a delayed content expression.
			HasDelayedProperties = Style.GetExpressions().Any(ei => ei.IsDelayedContentExpression());
		}

		/// <summary>
		/// Once _culture is set it is returned for every scope; it is set only when Language and
		/// Calendar are both constant, so a scope-dependent culture is rebuilt on every call.
		/// </summary>
		public CultureInfo GetCulture(IDataScopeInternal scope)
		{
			if (_culture != null)
				return _culture;
			if (Language.IsConst && Calendar.IsConst)
				return _culture = MakeCulture(scope);
			return MakeCulture(scope);
		}

		private CultureInfo MakeCulture(IDataScopeInternal scope)
		{
			// Falls back from the evaluated language to the report culture and then to the
			// resolver's default. Clone gives a writable copy, so SetCalendar changes the copy and
			// not the resolved culture.
			var result = CultureResolver.CultureFromLanguage(Language.Invoke(scope)) ?? Report.Culture ?? CultureResolver.DefaultCulture;
			return (result.Clone() as CultureInfo)
				   .SetCalendar(Calendar.Invoke(scope));
		}

		/// <summary>
		/// An empty or unresolvable numeral language falls back to the text culture from
		/// GetCulture. The result is cached only when NumeralLanguage, Language and Calendar are constant.
		/// </summary>
		public CultureInfo GetCultureForNumbers(IDataScopeInternal scope)
		{
			if (NumeralLanguage.IsConst && Language.IsConst && Calendar.IsConst)
			{
				return _cultureForNumbers ?? 
				       (_cultureForNumbers = CultureResolver.CultureFromLanguage(NumeralLanguage.Invoke(scope)) ??
				                             GetCulture(scope));
			}

			// Non-constant inputs: the numeral language is resolved per call and, if empty or
			// unresolvable, the text culture from GetCulture is used.
			return CultureResolver.CultureFromLanguage(NumeralLanguage.Invoke(scope)) ?? GetCulture(scope);
		}

		/// <summary>
		/// The private field holds 255 until a value is cached. Caching needs both this side and
		/// the default to be constant, because an empty side resolves through
		/// DefaultBorderStyleValue; e.g. Left "" and Default "Dashed", both constant, yield Dashed
		/// and store it in _leftBorderStyle.
		/// </summary>
		public BorderDrawingStyle? LeftBorderStyleValue(IDataScopeInternal scope)
		{
			const BorderDrawingStyle noValue = (BorderDrawingStyle)255;
			var val = _leftBorderStyle != noValue ? _leftBorderStyle : EvalBorderStyle(scope, LeftBorderStyle.Invoke(scope));
			if (LeftBorderStyle.IsConst && DefaultBorderStyle.IsConst)
				_leftBorderStyle = val;
			return val;
		}

		/// <summary>
		/// Same evaluation and caching rule as LeftBorderStyleValue, applied to the top side.
		/// </summary>
		public BorderDrawingStyle? TopBorderStyleValue(IDataScopeInternal scope)
		{
			const BorderDrawingStyle noValue = (BorderDrawingStyle)255;
			var val = _topBorderStyle != noValue ? _topBorderStyle : EvalBorderStyle(scope, TopBorderStyle.Invoke(scope));
			if (TopBorderStyle.IsConst && DefaultBorderStyle.IsConst)
				_topBorderStyle = val;
			return val;
		}

		/// <summary>
		/// Same evaluation and caching rule as LeftBorderStyleValue, applied to the right side.
		/// </summary>
		public BorderDrawingStyle? RightBorderStyleValue(IDataScopeInternal scope)
		{
			const BorderDrawingStyle noValue = (BorderDrawingStyle)255;
			var val = _rightBorderStyle != noValue ? _rightBorderStyle : EvalBorderStyle(scope, RightBorderStyle.Invoke(scope));
			if (RightBorderStyle.IsConst && DefaultBorderStyle.IsConst)
				_rightBorderStyle = val;
			return val;
		}

		/// <summary>
		/// Same evaluation and caching rule as LeftBorderStyleValue, applied to the bottom side.
		/// </summary>
		public BorderDrawingStyle? BottomBorderStyleValue(IDataScopeInternal scope)
		{
			const BorderDrawingStyle noValue = (BorderDrawingStyle)255;
			var val = _bottomBorderStyle != noValue ? _bottomBorderStyle : EvalBorderStyle(scope, BottomBorderStyle.Invoke(scope));
			if (BottomBorderStyle.IsConst && DefaultBorderStyle.IsConst)
				_bottomBorderStyle = val;
			return val;
		}

		/// <summary>
		/// An empty side value means the side inherits the default style; a non-empty value is
		/// parsed directly.
		/// </summary>
		private BorderDrawingStyle EvalBorderStyle(IDataScopeInternal scope, string s)
		{
			return string.IsNullOrEmpty(s) ? DefaultBorderStyleValue(scope) : s.ToBoderDrawingStyle();
		}

		/// <summary>
		/// An empty default evaluates to Solid; the result is cached only when the default
		/// expression is constant.
		/// </summary>
		public BorderDrawingStyle DefaultBorderStyleValue(IDataScopeInternal scope)
		{
			const BorderDrawingStyle noValue = (BorderDrawingStyle)255;
			if (_defaultBorderStyle != noValue)
				return _defaultBorderStyle;
			var defaultStyle = DefaultBorderStyle.Invoke(scope);
			var val = string.IsNullOrEmpty(defaultStyle)
				? BorderDrawingStyle.Solid
				: defaultStyle.ToBoderDrawingStyle();
			if (DefaultBorderStyle.IsConst)
				_defaultBorderStyle = val;
			return val;
		}

		/// <summary>
		/// Vertical only when the condense rate is exactly 100 and the writing mode is not "lr-tb"
		/// in any casing; an empty writing mode with rate 100 therefore counts as vertical, while
		/// rate 90 never does.
		/// </summary>
		public bool IsVertical(IDataScopeInternal scope)
		{
			return MinCondenseRate.Invoke(scope) == 100 && !string.Equals(WritingMode.Invoke(scope), "lr-tb",
																		  StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// True if either test fails: writing mode other than "lr-tb" or direction other than
		/// "LTR", both compared case-insensitively, so an empty Direction also yields true.
		/// </summary>
		public bool IsRTL(IDataScopeInternal scope)
		{
			return !string.Equals(WritingMode.Invoke(scope), "lr-tb", StringComparison.OrdinalIgnoreCase) ||
					!string.Equals(Direction.Invoke(scope), "LTR", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Empty, "General" and "Left" map to Near, "Center" to Center and "Justify" to Justify;
		/// every other value, such as "Right", maps to Far.
		/// </summary>
		public StringAlignmentEx HorizontalAlignment(IDataScopeInternal scope)
		{
			var textAlign = TextAlign.Invoke(scope);
			if (string.IsNullOrEmpty(textAlign))
				return StringAlignmentEx.Near;
			if (string.Equals(textAlign, "General", StringComparison.OrdinalIgnoreCase))
				return StringAlignmentEx.Near;
			if (string.Equals(textAlign, "Left", StringComparison.OrdinalIgnoreCase))
				return StringAlignmentEx.Near;
			if (string.Equals(textAlign, "Center", StringComparison.OrdinalIgnoreCase))
				return StringAlignmentEx.Center;
            if (string.Equals(textAlign, "Justify", StringComparison.OrdinalIgnoreCase))
                return StringAlignmentEx.Justify;
			return StringAlignmentEx.Far;
		}

		/// <summary>
		/// Empty and "Top" map to Near, "Middle" to Center, and any other value, such as "Bottom",
		/// maps to Far.
		/// </summary>
		public StringLineAlignmentEx LineAlignment(IDataScopeInternal scope)
		{
			var verticalAlign = VerticalAlign.Invoke(scope);
			if (string.IsNullOrEmpty(verticalAlign))
				return StringLineAlignmentEx.Near;
			if (string.Equals(verticalAlign, "Top", StringComparison.OrdinalIgnoreCase))
				return StringLineAlignmentEx.Near;
			if (string.Equals(verticalAlign, "Middle", StringComparison.OrdinalIgnoreCase))
				return StringLineAlignmentEx.Center;
			return StringLineAlignmentEx.Far;
		}

		/// <summary>
		/// This format carries only directions and wrap mode. It is cached once the writing mode,
		/// direction, wrap mode, shrink-to-fit and condense rate are constant.
		/// </summary>
		public StringFormatEx GetNegativeStringFormat(IDataScopeInternal scope)
		{
			// A new format is built on every call; when caching applies, the first one built is
			// stored and later builds are discarded.
			var format = CreateStringFormat(IsVertical(scope), IsRTL(scope));
			ApplyWrapMode(format, scope);
			if (HasConstantDirections && WrapMode.IsConst && ShrinkToFit.IsConst && MinCondenseRate.IsConst)
			{
				return _negativeStringFormat ?? (_negativeStringFormat = format);
			}
			return format;
		}

		public StringFormatEx GetPositiveStringFormat(IDataScopeInternal scope)
		{
			// The positive format is cached only when directions, both alignments, the
			// digit-substitution inputs, wrap, shrink, spacing and condense rate are all constant.
			if (HasConstantDirections && VerticalAlign.IsConst && TextAlign.IsConst && HasConstantDigitSubstitution &&
			    WrapMode.IsConst && ShrinkToFit.IsConst && LineSpacing.IsConst && CharacterSpacing.IsConst && MinCondenseRate.IsConst)
			{
				// The null-coalescing assignment means CreateStringFormat runs only on the first
				// call when the inputs are constant; later scopes get the same instance.
				return _positiveStringFormat ?? (_positiveStringFormat = CreateStringFormat(scope));
			}
			return CreateStringFormat(scope);
		}

		private StringFormatEx CreateStringFormat(IDataScopeInternal scope)
		{
			var format = CreateStringFormat(IsVertical(scope), IsRTL(scope));
			// This Word trimming is overwritten by ApplyWrapMode below, so the wrap mode alone
			// decides the final trimming.
			format.Trimming = StringTrimmingEx.Word;
			format.Alignment = HorizontalAlignment(scope);
			format.LineAlignment = LineAlignment(scope);
			// Spacing lengths are stored on the format in twips.
			format.LineSpacing = LineSpacing.Invoke(scope).ToTwips();
			format.CharacterSpacing = CharacterSpacing.Invoke(scope).ToTwips();
			ApplyWrapMode(format, scope);
			format.ShrinkToFit = ShrinkToFit.Invoke(scope);
			return format;
		}

		/// <summary>
		/// Both format builders start here, so every format has LineLimit set and carries the
		/// scope's vertical and right-to-left flags.
		/// </summary>
		private static StringFormatEx CreateStringFormat(bool vertical, bool rtl) 
			=> new StringFormatEx { LineLimit = true, IsVertical = vertical, IsRightToLeft = rtl };

		/// <summary>
		/// "NoWrap" disables wrapping and trims by character, or not at all when shrink-to-fit is
		/// on; "CharWrap" wraps and trims by character; any other value, including empty, wraps and
		/// trims by word. Matching ignores case.
		/// </summary>
		private void ApplyWrapMode(StringFormatEx format, IDataScopeInternal scope)
		{
			var wrapMode = WrapMode.Invoke(scope);
			var shrinkToFit = ShrinkToFit.Invoke(scope);
			if (string.Equals(wrapMode, "NoWrap", StringComparison.InvariantCultureIgnoreCase))
			{
				format.Trimming = shrinkToFit ? StringTrimmingEx.None : StringTrimmingEx.Character;
				format.WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap;
				return;
			}
			if (string.Equals(wrapMode, "CharWrap", StringComparison.InvariantCultureIgnoreCase))
			{
				format.Trimming = StringTrimmingEx.Character;
				format.WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode.CharWrap;
				return;
			}
			format.Trimming = StringTrimmingEx.Word;
			format.WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap;
		}

		/// <summary>
		/// Same caching pattern as GetCulture, using HasConstFontInfo, which the constructor
		/// derives from the family, size, style, weight and decoration evaluators.
		/// </summary>
		public FontInfo GetFontDescriptor(IDataScopeInternal scope)
		{
			if (_fontInfo != null)
				return _fontInfo;
			if (HasConstFontInfo)
				return _fontInfo = GetFontDescriptorImpl(scope);
			return GetFontDescriptorImpl(scope);
		}

		private FontInfo GetFontDescriptorImpl(IDataScopeInternal scope)
		{
			var fontFamily = FontFamily.Invoke(scope);
			var fontSize = FontSize.Invoke(scope);
			// The font size is converted to points before the descriptor is built.
			var size = fontSize.ToPoints();
			var fontStyle = FontStyle.Invoke(scope);
			var fontWeight = FontWeight.Invoke(scope);
			var decoration = TextDecoration.Invoke(scope);
			return new FontInfo(fontFamily, size, fontStyle, fontWeight, decoration);
		}

		public bool HasDelayedProperties { get; }

		public bool HasThemeRefs { get; private set; }

		/// <summary>
		/// Sets HasThemeRefs before delegating and never clears it, so a single theme expression
		/// among the compiled properties is enough to keep it true.
		/// </summary>
		public override EvalFunc<T> CompileExpression<T>(
			GrapeCity.Enterprise.Data.Expressions.ExpressionInfo expression, T defval, bool disableCache = false,
			Func<T, T> convert = null)
		{
			if (expression.IsThemeExpression())
				HasThemeRefs = true;
			return base.CompileExpression(expression, defval, disableCache, convert);
		}

		/// <summary>
		/// The source style model; the constructor reads its expressions, including GetExpressions
		/// for HasDelayedProperties.
		/// </summary>
		public readonly Concrete.Style Style;
		public readonly EvalFunc<Concrete.Length> DefaultBorderWidth;
		public readonly EvalFunc<Concrete.Length> LeftBorderWidth;
		public readonly EvalFunc<Concrete.Length> TopBorderWidth;
		public readonly EvalFunc<Concrete.Length> RightBorderWidth;
		public readonly EvalFunc<Concrete.Length> BottomBorderWidth;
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
		public readonly EvalFunc<Concrete.Length> PaddingLeft;
		public readonly EvalFunc<Concrete.Length> PaddingTop;
		public readonly EvalFunc<Concrete.Length> PaddingRight;
		public readonly EvalFunc<Concrete.Length> PaddingBottom;

		public readonly EvalFunc<string> WritingMode;
		public readonly EvalFunc<string> FontFamily;
		public readonly EvalFunc<Concrete.Length> FontSize;
		public readonly EvalFunc<string> FontStyle;
		public readonly EvalFunc<string> FontWeight;
		public readonly EvalFunc<string> TextDecoration;
		public readonly EvalFunc<string> Direction;
		public readonly EvalFunc<string> WrapMode;
		public readonly EvalFunc<string> Color;
		public readonly EvalFunc<string> TextAlign;
		public readonly EvalFunc<string> TextJustify;
		public readonly EvalFunc<string> VerticalAlign;
		public readonly EvalFunc<string> Language;
		public readonly EvalFunc<string> Calendar;
		public readonly EvalFunc<string> NumeralLanguage;
		public readonly EvalFunc<int> NumeralVariant;
		public readonly EvalFunc<Concrete.Length> LineSpacing;
		public readonly EvalFunc<Concrete.Length> CharacterSpacing;
		public readonly EvalFunc<Concrete.Length> ShadowOffset;
		public readonly EvalFunc<bool> ShrinkToFit;
		public readonly EvalFunc<int> MinCondenseRate;

		public readonly EvalFunc<float> Angle;
		public readonly EvalFunc<int> HeadingLevel;
		public readonly EvalFunc<int> MaxLevel;
		public readonly EvalFunc<string> LeadingChar;
		public readonly EvalFunc<Concrete.Length> TextIndent;
		public readonly EvalFunc<string> Format;
		public readonly EvalFunc<Concrete.Length> LineHeight;

		/// <summary>
		/// Computed once in the constructor from the IsConst state of the related evaluators and
		/// used to decide which derived values can be cached.
		/// </summary>
		public readonly bool HasConstantDirections;
		public readonly bool HasConstantDigitSubstitution;
		public readonly bool HasConstFontInfo;
		public readonly bool NeedsFormatting;

		/// <summary>
		/// Concurrent map from an integer key to style instances; this class only creates it.
		/// </summary>
		internal readonly ConcurrentDictionary<int, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle>
			StaticInstances = new ConcurrentDictionary<int, IStyle>();

		private CultureInfo _culture;
		private CultureInfo _cultureForNumbers;
		/// <summary>
		/// Marker for a border style that has not been cached yet; the five border fields start at
		/// this value, and the public getters compare against an equal local constant.
		/// </summary>
		private const BorderDrawingStyle BorderStyleNoValue = (BorderDrawingStyle)255;
		private BorderDrawingStyle _defaultBorderStyle = BorderStyleNoValue;
		private BorderDrawingStyle _leftBorderStyle    = BorderStyleNoValue;
		private BorderDrawingStyle _topBorderStyle     = BorderStyleNoValue;
		private BorderDrawingStyle _rightBorderStyle   = BorderStyleNoValue;
		private BorderDrawingStyle _bottomBorderStyle  = BorderStyleNoValue;
		private StringFormatEx     _negativeStringFormat;
		private StringFormatEx     _positiveStringFormat;
		private FontInfo _fontInfo;

		/// <summary>
		/// Lookup used by the border style conversion; keys match in any casing.
		/// </summary>
		private static readonly IDictionary<string, string> OldToNewBorderStyle = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
				{
					{ "dot", "Dotted" },
					{ "dash", "Dashed" },
				};

		/// <summary>
		/// Settable style instance; this class neither reads nor assigns it.
		/// </summary>
		public IStyle StaticInstance { get; set; }
	}

}
