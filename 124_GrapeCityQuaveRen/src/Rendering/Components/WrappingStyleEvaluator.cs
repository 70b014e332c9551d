/*
 * Decorates an existing style so rendering code can override a few properties without changing the
 * original. Each Set method stores an override, and the matching property returns it when non-null
 * and otherwise reads the inner style, so passing null restores the inner value. Background image
 * and paddings use on switches instead of values. Members that only an extended style can supply
 * are forwarded when the inner style implements IStyleExtended; otherwise they get fixed fallbacks
 * or values rebuilt from the plain properties.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;
using System.IO;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Rdl.Tools;
using ImageSource = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource;

namespace GrapeCity.QuaveRen.Rendering.Components {
	internal sealed class WrappingStyleEvaluator : IStyleExtended, IUprightTextStyle {
		private readonly IStyle _innerStyle;
		private bool _disableBackgroundImage;

		/// <summary>
		/// FontSize is copied here once, so later changes to the inner style's size are not seen;
		/// only SetFontSizePoints changes it.
		/// </summary>
		public WrappingStyleEvaluator(IStyle style) {
			_innerStyle = style;
			FontSize = style.FontSize;
		}

		#region IStyleExtended Members

		public bool IsStatic => _innerStyle is IStyleExtended innerStyle && innerStyle.IsStatic;

		private IStyleExtended InnerStyleExtended => _innerStyle as IStyleExtended;

		#region WrappingStyleEvaluator specific members

		private string _fontFamily;
		private string _fontStyle;
		private string _textDecoration;
		private string _fontWeight;
		private string _backgroundColor;
		private string _color;
		private string _textAlign;
		private bool _paddingsToZero;
		private FontInfo _font;

		internal void SetBackgroundColor(string backgroundColor) {
			_backgroundColor = backgroundColor;
		}

		internal void SetFontFamily(string fontFamily) {
			_fontFamily = fontFamily;
		}

		internal void SetFontStyle(string fontStyle) {
			_fontStyle = fontStyle;
		}

		internal void SetFontWeight(string fontWeight) {
			_fontWeight = fontWeight;
		}

		internal void SetTextDecoration(string textDecoration) {
			_textDecoration = textDecoration;
		}

		public string FontFamily => _fontFamily ?? _innerStyle.FontFamily;

		public string FontStyle => _fontStyle ?? _innerStyle.FontStyle;

		public string TextDecoration => _textDecoration ?? _innerStyle.TextDecoration;

		public string FontWeight => _fontWeight ?? _innerStyle.FontWeight;

		public Length FontSize { get; private set; }

		/// <summary>
		/// Sets FontSize first so that the FontInfo read below already sees the new size, then
		/// builds the cached descriptor from it. Overrides of family, style, weight or decoration
		/// made after this call do not reach FontInfo, because the cache is returned as is, so set
		/// them first. Example: with an inner style of 10pt Arial, SetFontSizePoints(8) caches
		/// Arial at 8 points.
		/// </summary>
		internal void SetFontSizePoints(float size) {
			FontSize = new Length(size, Length.Unit.Point);
			if (_font == null) _font = FontInfo;
			_font = new FontInfo(_font.Family, FontSize.ToPoints(), _font.Style, _font.Weight, _font.Decoration);
		}

		internal void DisableBackgroundImage() {
			_disableBackgroundImage = true;
		}

		internal void SetColor(string color) {
			_color = color;
		}

		internal void SetTextAlign(string textAlign) {
			_textAlign = textAlign;
		}

		#endregion

		public Length DefaultBorderWidth => _innerStyle.DefaultBorderWidth;

		public Length LeftBorderWidth => _innerStyle.LeftBorderWidth;

		public Length TopBorderWidth => _innerStyle.TopBorderWidth;

		public Length RightBorderWidth => _innerStyle.RightBorderWidth;

		public Length BottomBorderWidth => _innerStyle.BottomBorderWidth;

		public string DefaultBorderStyle => _innerStyle.DefaultBorderStyle;

		public string LeftBorderStyle => _innerStyle.LeftBorderStyle;

		public string TopBorderStyle => _innerStyle.TopBorderStyle;

		public string RightBorderStyle => _innerStyle.RightBorderStyle;

		public string BottomBorderStyle => _innerStyle.BottomBorderStyle;

		public string BackgroundColor => _backgroundColor ?? _innerStyle.BackgroundColor;

		public string DefaultBorderColor => _innerStyle.DefaultBorderColor;

		public string LeftBorderColor => _innerStyle.LeftBorderColor;

		public string TopBorderColor => _innerStyle.TopBorderColor;

		public string RightBorderColor => _innerStyle.RightBorderColor;

		public string BottomBorderColor => _innerStyle.BottomBorderColor;

		/// <summary>
		/// Disabling the background image blanks all four image members together: an empty value
		/// and MIME type, an External source and a null stream. Repeat, gradient and color still
		/// come from the inner style.
		/// </summary>
		public object BackgroundImageValue => _disableBackgroundImage ? string.Empty : _innerStyle.BackgroundImageValue;

		public ImageSource BackgroundImageSource => _disableBackgroundImage ? ImageSource.External : _innerStyle.BackgroundImageSource;

		public string BackgroundImageMimeType => _disableBackgroundImage ? string.Empty : _innerStyle.BackgroundImageMimeType;

		public string BackgroundRepeat => _innerStyle.BackgroundRepeat;

		public Stream BackgroundImage => _disableBackgroundImage ? null : _innerStyle.BackgroundImage;

		/// <summary>
		/// One switch zeroes all four paddings, and nothing here turns it back off.
		/// </summary>
		public void SetPaddingsToZero() {
			_paddingsToZero = true;
		}

		public Length PaddingLeft => _paddingsToZero ? Length.Zero : _innerStyle.PaddingLeft;

		public Length PaddingTop => _paddingsToZero ? Length.Zero : _innerStyle.PaddingTop;

		public Length PaddingRight => _paddingsToZero ? Length.Zero : _innerStyle.PaddingRight;

		public Length PaddingBottom => _paddingsToZero ? Length.Zero : _innerStyle.PaddingBottom;

		public string WritingMode => _innerStyle.WritingMode;

		/// <summary>
		/// Answers "None" when the inner style or its value is null.
		/// </summary>
		public string UprightInVerticalText => ((IUprightTextStyle)_innerStyle)?.UprightInVerticalText ?? "None";

		public string Direction => _innerStyle.Direction;

		public string WrapMode => _innerStyle.WrapMode;

		public string Color => _color ?? _innerStyle.Color;

		public string TextAlign => _textAlign ?? _innerStyle.TextAlign;

		public string TextJustify => _innerStyle.TextJustify;

		public string VerticalAlign => _innerStyle.VerticalAlign;

		public string Format => _innerStyle.Format;

		public Length LineHeight => _innerStyle.LineHeight;

		public string Language => _innerStyle.Language;

		public string BackgroundGradientType => _innerStyle.BackgroundGradientType;

		public string BackgroundGradientEndColor => _innerStyle.BackgroundGradientEndColor;

		public string Calendar => _innerStyle.Calendar;

		public string NumeralLanguage => _innerStyle.NumeralLanguage;

		public int NumeralVariant => _innerStyle.NumeralVariant;

		public Length LineSpacing => _innerStyle.LineSpacing;

		public Length CharacterSpacing => _innerStyle.CharacterSpacing;

		public Length ShadowOffset => _innerStyle.ShadowOffset;

		public bool ShrinkToFit => _innerStyle.ShrinkToFit;

		public int MinCondenseRate => _innerStyle.MinCondenseRate;

		public float Angle => _innerStyle.Angle;

		public int HeadingLevel => _innerStyle.HeadingLevel;

		public int MaxLevel => _innerStyle.MaxLevel;

		public string LeadingChar => _innerStyle.LeadingChar;

		public string LabelExpression => _innerStyle.LabelExpression;

		public bool DisplayPageNumber => _innerStyle.DisplayPageNumber;

		public Length TextIndent => _innerStyle.TextIndent;

		/// <summary>
		/// Null when the inner style is not an IStyleExtended; the side border style values below
		/// are null in that case too.
		/// </summary>
		public StringFormatEx GetStringFormat(float boundHeight) => (_innerStyle as IStyleExtended)?.GetStringFormat(boundHeight);

		/// <summary>
		/// Without an extended inner style, the default value is parsed from the border style
		/// string, so unlike the side values it always has a value.
		/// </summary>
		public BorderDrawingStyle DefaultBorderStyleValue => InnerStyleExtended?.DefaultBorderStyleValue ?? ParseUtils.ParseBorderStyle(_innerStyle.DefaultBorderStyle);

		public BorderDrawingStyle? LeftBorderStyleValue => InnerStyleExtended?.LeftBorderStyleValue;

		public BorderDrawingStyle? TopBorderStyleValue => InnerStyleExtended?.TopBorderStyleValue;

		public BorderDrawingStyle? RightBorderStyleValue => InnerStyleExtended?.RightBorderStyleValue;

		public BorderDrawingStyle? BottomBorderStyleValue => InnerStyleExtended?.BottomBorderStyleValue;

		public bool NeedsFormatting => InnerStyleExtended == null ? false : InnerStyleExtended.NeedsFormatting;

		/// <summary>
		/// Without an extended inner style, formatting is reported as not needed and the culture is
		/// built from Language and Calendar.
		/// </summary>
		public System.Globalization.CultureInfo Culture => InnerStyleExtended == null ? MakeCulture() :  InnerStyleExtended.Culture;

		/// <summary>
		/// An unknown or empty language name falls back to the current culture before the calendar
		/// is applied.
		/// </summary>
		private System.Globalization.CultureInfo MakeCulture() => 
			(CultureTools.CultureFromLanguage(Language) ?? System.Globalization.CultureInfo.CurrentCulture).SetCalendar(Calendar);

		/// <summary>
		/// Resolves in order: the cached descriptor first, then the inner style's descriptor when
		/// FontSize still equals the inner size, otherwise a new descriptor from this wrapper's
		/// family, size, style, weight and decoration. In the second case, overrides set through
		/// SetFontFamily and the like are not included.
		/// </summary>
		public FontInfo FontInfo {
			get {
				if (_font != null) return _font;
				if (InnerStyleExtended != null && FontSize == InnerStyleExtended.FontSize) {
					return InnerStyleExtended.FontInfo;
				}
				return new FontInfo(FontFamily, FontSize.ToPoints(), FontStyle, FontWeight, TextDecoration);
			}
		}

		#endregion
	}
}
