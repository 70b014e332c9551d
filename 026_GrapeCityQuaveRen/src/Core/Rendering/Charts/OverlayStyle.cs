/*
 * Wraps an existing IStyle so chart code can override a few properties without altering the
 * wrapped style. Each overridable string property returns its own value once set and otherwise
 * reads through to the base. Background image and paddings are switched by flags, while font size
 * is copied from the base at construction and replaced by SetFontSize, which also caches a rebuilt
 * FontInfo. Members that exist only on the extended style interface return null or false, or are
 * derived from base values, when the base does not implement it.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Drawing;
using System.Globalization;
using System.IO;
using GrapeCity.QuaveRen.Rendering.Tools;
using ImageSource = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class OverlayStyle : IStyleExtended
	{
		/// <summary>
		/// Supplies every value this wrapper does not override.
		/// </summary>
		private readonly IStyle _baseStyle;

		private bool _hideBackgroundImage;
		/// <summary>
		/// For these string overrides, null means fall back to the base style; an empty string
		/// still counts as an override because the getters use ??.
		/// </summary>
		private string _fontFamily;
		private string _fontStyle;
		private string _textDecoration;
		private string _fontWeight;
		private string _backgroundColor;

		string _color;
		string _textAlign;
		bool _zeroPaddings;

		private Length _fontSize;

		/// <summary>
		/// Cached font description; it stays null until SetFontSize runs, and while it is null
		/// FontInfo builds a description on each read.
		/// </summary>
		private FontInfo _fontInfo;

		public OverlayStyle(IStyle style)
		{
			_baseStyle = style;
			// Copying the base size lets FontInfo see whether the size was changed; while the
			// sizes are equal it can reuse the extended base's FontInfo.
			FontSize = style.FontSize;
		}

		public bool IsStatic => ((_baseStyle as IStyleExtended)?.IsStatic) ?? false;
		private IStyleExtended ExtendedStyle => _baseStyle as IStyleExtended;

		internal void SetBackgroundColor(string backgroundColor)
		{
			_backgroundColor = backgroundColor;
		}

		internal void SetFontFamily(string fontFamily)
		{
			_fontFamily = fontFamily;
		}

		internal void SetFontStyle(string fontStyle)
		{
			_fontStyle = fontStyle;
		}

		internal void SetFontWeight(string fontWeight)
		{
			_fontWeight = fontWeight;
		}

		internal void SetTextDecoration(string textDecoration)
		{
			_textDecoration = textDecoration;
		}

		public string FontFamily => _fontFamily ?? _baseStyle.FontFamily;
		public string FontStyle => _fontStyle ?? _baseStyle.FontStyle;
		public string TextDecoration => _textDecoration ?? _baseStyle.TextDecoration;
		public string FontWeight => _fontWeight ?? _baseStyle.FontWeight;

		public Length FontSize {
			get => _fontSize;
			private set => _fontSize = value;
		}

		/// <summary>
		/// Call the family, style, weight and decoration setters before this one: once the cache is
		/// filled, FontInfo returns it as is, so later overrides do not reach it.
		/// </summary>
		internal void SetFontSize(float size)
		{
			FontSize = new Length(size, Length.Unit.Points);
			// Reading FontInfo first carries over the current family, style, weight and
			// decoration; for example SetFontSize(9) gives a 9pt Length and a FontInfo of 9 points
			// with those values.
			_fontInfo = FontInfo;

			_fontInfo = new FontInfo(_fontInfo.Family, FontSize.ToPoints(), _fontInfo.Style, _fontInfo.Weight, _fontInfo.Decoration);
		}

		internal void HideBackgroundImage()
		{
			_hideBackgroundImage = true;
		}

		internal void SetColor(string color)
		{
			_color = color;
		}

		internal void SetTextAlign(string textAlign)
		{
			_textAlign = textAlign;
		}

		public Length DefaultBorderWidth => _baseStyle.DefaultBorderWidth;
		public Length LeftBorderWidth => _baseStyle.LeftBorderWidth;
		public Length TopBorderWidth => _baseStyle.TopBorderWidth;
		public Length RightBorderWidth => _baseStyle.RightBorderWidth;
		public Length BottomBorderWidth => _baseStyle.BottomBorderWidth;

		public string DefaultBorderStyle => _baseStyle.DefaultBorderStyle;
		public string LeftBorderStyle => _baseStyle.LeftBorderStyle;
		public string TopBorderStyle => _baseStyle.TopBorderStyle;
		public string RightBorderStyle => _baseStyle.RightBorderStyle;
		public string BottomBorderStyle => _baseStyle.BottomBorderStyle;

		public string BackgroundColor => _backgroundColor ?? _baseStyle.BackgroundColor;

		public string DefaultBorderColor => _baseStyle.DefaultBorderColor;
		public string LeftBorderColor => _baseStyle.LeftBorderColor;
		public string TopBorderColor => _baseStyle.TopBorderColor;
		public string RightBorderColor => _baseStyle.RightBorderColor;
		public string BottomBorderColor => _baseStyle.BottomBorderColor;

		/// <summary>
		/// While hidden, the image reports an empty value, an External source, an empty MIME type
		/// and a null stream instead of the base values.
		/// </summary>
		public object BackgroundImageValue => _hideBackgroundImage ? string.Empty : _baseStyle.BackgroundImageValue;
		public ImageSource BackgroundImageSource => _hideBackgroundImage ? ImageSource.External : _baseStyle.BackgroundImageSource;
		public string BackgroundImageMimeType => _hideBackgroundImage ? string.Empty : _baseStyle.BackgroundImageMimeType;
		public string BackgroundRepeat => _baseStyle.BackgroundRepeat;
		public Stream BackgroundImage => _hideBackgroundImage ? null : _baseStyle.BackgroundImage;

		public void SetPaddingsToZero()
		{
			_zeroPaddings = true;
		}

		/// <summary>
		/// The flag zeroes all four sides together; there is no per-side override.
		/// </summary>
		public Length PaddingLeft => _zeroPaddings ? Length.Zero : _baseStyle.PaddingLeft;
		public Length PaddingTop => _zeroPaddings ? Length.Zero : _baseStyle.PaddingTop;
		public Length PaddingRight => _zeroPaddings ? Length.Zero : _baseStyle.PaddingRight;
		public Length PaddingBottom => _zeroPaddings ? Length.Zero : _baseStyle.PaddingBottom;

		public string WritingMode => _baseStyle.WritingMode;
		public string Direction => _baseStyle.Direction;
		public string WrapMode => _baseStyle.WrapMode;

		public string Color => _color ?? _baseStyle.Color;
		public string TextAlign => _textAlign ?? _baseStyle.TextAlign;
		public string TextJustify => _baseStyle.TextJustify;
		public string VerticalAlign => _baseStyle.VerticalAlign;
		public string Format => _baseStyle.Format;
		public Length LineHeight => _baseStyle.LineHeight;
		public string Language => _baseStyle.Language;

		public string BackgroundGradientType => _baseStyle.BackgroundGradientType;
		public string BackgroundGradientEndColor => _baseStyle.BackgroundGradientEndColor;
		public string Calendar => _baseStyle.Calendar;
		public string NumeralLanguage => _baseStyle.NumeralLanguage;
		public int NumeralVariant => _baseStyle.NumeralVariant;

		public Length LineSpacing => _baseStyle.LineSpacing;
		public Length CharacterSpacing => _baseStyle.CharacterSpacing;
		public Length ShadowOffset => _baseStyle.ShadowOffset;
		public bool ShrinkToFit => _baseStyle.ShrinkToFit;
		public int MinCondenseRate => _baseStyle.MinCondenseRate;

		public float Angle => _baseStyle.Angle;

		public int HeadingLevel => _baseStyle.HeadingLevel;
		public int MaxLevel => _baseStyle.MaxLevel;
		public string LeadingChar => _baseStyle.LeadingChar;
		public string LabelExpression => _baseStyle.LabelExpression;
		public bool DisplayPageNumber => _baseStyle.DisplayPageNumber;
		public Length TextIndent => _baseStyle.TextIndent;
		/// <summary>
		/// Returns null when the base style does not implement IStyleExtended.
		/// </summary>
		public StringFormatEx GetStringFormat(float boundHeight) => ExtendedStyle?.GetStringFormat(boundHeight);
		/// <summary>
		/// Without an extended base, the default border style is parsed from the base's string,
		/// while the per-side values below become null.
		/// </summary>
		public BorderDrawingStyle DefaultBorderStyleValue => ExtendedStyle == null ? StyleParsers.ParseBorderStyle(_baseStyle.DefaultBorderStyle) : ExtendedStyle.DefaultBorderStyleValue;
		public BorderDrawingStyle? LeftBorderStyleValue => ExtendedStyle?.LeftBorderStyleValue;
		public BorderDrawingStyle? TopBorderStyleValue => ExtendedStyle?.TopBorderStyleValue;
		public BorderDrawingStyle? RightBorderStyleValue => ExtendedStyle?.RightBorderStyleValue;
		public BorderDrawingStyle? BottomBorderStyleValue => ExtendedStyle?.BottomBorderStyleValue;

		public bool NeedsFormatting => ExtendedStyle != null && ExtendedStyle.NeedsFormatting;

		/// <summary>
		/// Without an extended base, a culture is built from Language and Calendar on every read,
		/// using the current culture when Language is empty or not a valid culture name.
		/// </summary>
		public CultureInfo Culture => ExtendedStyle == null ? CreateCulture() : ExtendedStyle.Culture;

		private CultureInfo CreateCulture() => (CultureUtils.CultureFromLanguage(Language) ?? CultureInfo.CurrentCulture).SetCalendar(Calendar);

		public FontInfo FontInfo
		{
			get
			{
				// A size set through SetFontSize takes precedence over every other source.
				if (_fontInfo != null)
					return _fontInfo;

				// While the size still matches the extended base's, that base's FontInfo is
				// returned unchanged.
				if (ExtendedStyle != null && FontSize == ExtendedStyle.FontSize)
					return ExtendedStyle.FontInfo;
				// Otherwise the description is built from the merged properties, with the size
				// converted to points; for example a 10pt base size gives a FontInfo of 10 points.
				return new FontInfo(FontFamily, FontSize.ToPoints(), FontStyle, FontWeight, TextDecoration);
			}
		}
	}
}
