/*
 * Resolves report style properties for one data scope by invoking the compiled functions held in a
 * StyleProgram, and adds a helper that turns language names into cultures. StyleImpl caches
 * nothing: each property read re-invokes the program's function against the scope, so values
 * follow the current data and repeated reads repeat the work. A few properties add rules on top of
 * the raw values. Side border styles fall back to the default style, and a MinCondenseRate other
 * than 100 overrides writing mode, angle and shrink-to-fit.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using CorePageReportModel = GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rdl;
using static GrapeCity.QuaveRen.Rdl.Tools.ExpressionInfoExtensions;
using GrapeCity.QuaveRen.Rendering.Tools;
using ImageSource = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource;

namespace GrapeCity.QuaveRen.Rendering.Components {
	internal sealed class StyleImpl : IStyleExtended, IUprightTextStyle {
		private readonly StyleProgram _program;
		private readonly IDataScopeInternal _scope;

		/// <summary>
		/// Both arguments are required because every property dereferences them; a null throws
		/// ArgumentNullException here rather than on first access.
		/// </summary>
		public StyleImpl(StyleProgram program, IDataScopeInternal scope) {
			if (program == null) {
				throw new ArgumentNullException(nameof(program));
			}

			if (scope == null) {
				throw new ArgumentNullException(nameof(scope));
			}

			_program = program;
			_scope = scope;
		}

		#region IStyleExtended Members

		public bool IsStatic => _program.IsStatic;

		public IReport Report => _program.Report;

		public Length DefaultBorderWidth => _program.DefaultBorderWidth.Invoke(_scope);

		public Length LeftBorderWidth => _program.LeftBorderWidth.Invoke(_scope);

		public Length TopBorderWidth => _program.TopBorderWidth.Invoke(_scope);

		public Length RightBorderWidth => _program.RightBorderWidth.Invoke(_scope);

		public Length BottomBorderWidth => _program.BottomBorderWidth.Invoke(_scope);

		public string DefaultBorderStyle => _program.DefaultBorderStyle.Invoke(_scope);

		/// <summary>
		/// A null or empty side style counts as unset, so the default border style is returned. The
		/// other three sides follow the same rule, while side widths and colors are returned with
		/// no fallback.
		/// </summary>
		public string LeftBorderStyle {
			get {
				string value = _program.LeftBorderStyle.Invoke(_scope);
				return !string.IsNullOrEmpty(value)
					? value
					: DefaultBorderStyle;
			}
		}

		public string TopBorderStyle {
			get {
				string value = _program.TopBorderStyle.Invoke(_scope);
				return !string.IsNullOrEmpty(value)
					? value
					: DefaultBorderStyle;
			}
		}

		public string RightBorderStyle {
			get {
				string value = _program.RightBorderStyle.Invoke(_scope);
				return !string.IsNullOrEmpty(value)
					? value
					: DefaultBorderStyle;
			}
		}

		public string BottomBorderStyle {
			get {
				string value = _program.BottomBorderStyle.Invoke(_scope);
				return !string.IsNullOrEmpty(value)
					? value
					: DefaultBorderStyle;
			}
		}

		public string DefaultBorderColor => _program.DefaultBorderColor.Invoke(_scope);

		public string LeftBorderColor => _program.LeftBorderColor.Invoke(_scope);

		public string TopBorderColor => _program.TopBorderColor.Invoke(_scope);

		public string RightBorderColor => _program.RightBorderColor.Invoke(_scope);

		public string BottomBorderColor => _program.BottomBorderColor.Invoke(_scope);

		public string BackgroundColor => _program.BackgroundColor.Invoke(_scope);

		public object BackgroundImageValue => _program.BackgroundImageValue.Invoke(_scope);

		/// <summary>
		/// Read from the static style model and not evaluated against the scope, so it is the same
		/// for every scope.
		/// </summary>
		public ImageSource BackgroundImageSource => (ImageSource)_program.Style.BackgroundImage.Source;

		public string BackgroundImageMimeType => _program.BackgroundImageMimeType.Invoke(_scope);

		public string BackgroundRepeat => _program.BackgroundRepeat.Invoke(_scope);

		/// <summary>
		/// Returns null when the rendering context has no IImageLocatorService or the locator
		/// yields no data. The locator is passed this style instance.
		/// </summary>
		public Stream BackgroundImage
			=> (_program.RenderingContext.GetService(typeof(IImageLocatorService)) as IImageLocatorService)?.GetImageData(this, false)?.Stream;

		public string BackgroundGradientType => _program.BackgroundGradientType.Invoke(_scope);

		public string BackgroundGradientEndColor => _program.BackgroundGradientEndColor.Invoke(_scope);

		public Length PaddingLeft => _program.PaddingLeft.Invoke(_scope);

		public Length PaddingTop => _program.PaddingTop.Invoke(_scope);

		public Length PaddingRight => _program.PaddingRight.Invoke(_scope);

		public Length PaddingBottom => _program.PaddingBottom.Invoke(_scope);

		/// <summary>
		/// Condensed text is laid out horizontally: with MinCondenseRate 80 the writing mode is
		/// "lr-tb", whatever the program says.
		/// </summary>
		public string WritingMode => IsMinCondenseRateDefault()
			? _program.WritingMode.Invoke(_scope)
			: "lr-tb";

		public string UprightInVerticalText => _program.UprightInVerticalText.Invoke(_scope);

		public string FontFamily => _program.FontFamily.Invoke(_scope);

		public Length FontSize => _program.FontSize.Invoke(_scope);

		public string FontStyle => _program.FontStyle.Invoke(_scope);

		public string FontWeight => _program.FontWeight.Invoke(_scope);

		public string TextDecoration => _program.TextDecoration.Invoke(_scope);

		public string Direction => _program.Direction.Invoke(_scope);

		public string WrapMode => _program.WrapMode.Invoke(_scope);

		public string Color => _program.Color.Invoke(_scope);

		public string TextAlign => _program.TextAlign.Invoke(_scope);

		public string TextJustify => _program.TextJustify.Invoke(_scope);

		public string VerticalAlign => _program.VerticalAlign.Invoke(_scope);

		public string Format => _program.Format.Invoke(_scope);

		public Length LineHeight => _program.LineHeight.Invoke(_scope);

		public string Language => _program.Language.Invoke(_scope);

		public string Calendar => _program.Calendar.Invoke(_scope);

		public string NumeralLanguage => _program.NumeralLanguage.Invoke(_scope);

		public int NumeralVariant => _program.NumeralVariant.Invoke(_scope);

		public Length LineSpacing => _program.LineSpacing.Invoke(_scope);

		public Length CharacterSpacing => _program.CharacterSpacing.Invoke(_scope);

		public Length ShadowOffset => _program.ShadowOffset.Invoke(_scope);

		/// <summary>
		/// True only when the program enables it, the writing mode is not "tb-rl" (compared
		/// ignoring case) and MinCondenseRate is 100. Because WritingMode already yields "lr-tb"
		/// for other rates, the second test matters only at 100.
		/// </summary>
		public bool ShrinkToFit =>
			_program.ShrinkToFit.Invoke(_scope) &&
			!string.Equals(WritingMode, "tb-rl", StringComparison.OrdinalIgnoreCase) &&
			IsMinCondenseRateDefault();

		public int MinCondenseRate => _program.MinCondenseRate.Invoke(_scope);

		/// <summary>
		/// Rotation is dropped to 0 whenever MinCondenseRate is not 100.
		/// </summary>
		public float Angle => IsMinCondenseRateDefault() ? _program.Angle.Invoke(_scope) : 0;

		public int HeadingLevel => _program.HeadingLevel.Invoke(_scope);

		public int MaxLevel => _program.MaxLevel.Invoke(_scope);

		public string LeadingChar => _program.LeadingChar.Invoke(_scope);

		/// <summary>
		/// Taken from the static style model rather than evaluated, so it is the unevaluated
		/// expression as a string.
		/// </summary>
		public string LabelExpression => (string)_program.Style.LabelExpression;

		public bool DisplayPageNumber => ((GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)LabelExpression).HasDocumentMapPageNumber();

		public Length TextIndent => _program.TextIndent.Invoke(_scope);

		public BorderDrawingStyle DefaultBorderStyleValue => _program.DefaultBorderStyleValue(_scope);

		public BorderDrawingStyle? LeftBorderStyleValue => _program.LeftBorderStyleValue(_scope);

		public BorderDrawingStyle? TopBorderStyleValue => _program.TopBorderStyleValue(_scope);

		public BorderDrawingStyle? RightBorderStyleValue => _program.RightBorderStyleValue(_scope);

		public BorderDrawingStyle? BottomBorderStyleValue => _program.BottomBorderStyleValue(_scope);

		public bool NeedsFormatting => _program.NeedsFormatting;

		public FontInfo FontInfo => _program.GetFontDescriptor(_scope);

		public CultureInfo Culture => _program.GetCulture(_scope);

		/// <summary>
		/// Only a strictly positive bound height selects the positive format; 0 and negative
		/// heights get the negative format.
		/// </summary>
		public StringFormatEx GetStringFormat(float boundHeight) =>
			boundHeight > 0 ? _program.GetPositiveStringFormat(_scope) : _program.GetNegativeStringFormat(_scope);

		#endregion

		/// <summary>
		/// 100 is the uncondensed default, and any other value switches on the condensing rules
		/// above.
		/// </summary>
		private bool IsMinCondenseRateDefault() => MinCondenseRate == 100;
	}

	internal static class CultureTools {
		public static CultureInfo DefaultCulture => CultureInfo.CurrentCulture;

		/// <summary>
		/// Returns null for a null or empty name, and for names the runtime rejects with an
		/// ArgumentException, which includes CultureNotFoundException. A name equal to the current
		/// culture's returns that same instance. A neutral name such as "fr" becomes a specific
		/// culture.
		/// </summary>
		public static CultureInfo CultureFromLanguage(string languageName) {
			if (string.IsNullOrEmpty(languageName)) return null;

			if (languageName == DefaultCulture.Name) return DefaultCulture;

			CultureInfo culture = null;
			try {
				culture = new CultureInfo(languageName);
				if (culture.IsNeutralCulture) culture = CultureInfo.CreateSpecificCulture(culture.Name);
			}
			catch (ArgumentException) {
			}

			return culture;
		}
	}
}
