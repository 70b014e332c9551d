/*
 * Layers per-property overrides on top of an existing IStyle, so a layout step can change some
 * style values for the Word export without touching the style it wraps. Every overridable property
 * reads from its own backing field once it has been assigned, and otherwise reads from the wrapped
 * style. A shared set of keys records which properties have been assigned, so any value (including
 * null) set on the wrapper wins over the original. Eleven properties cannot be overridden: they
 * always read the wrapped style and their setters throw. The RemoveBorders extension uses the
 * setters to blank every border width, color and style in one call and returns the same instance.
 */
using System.Collections.Generic;
using System.IO;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout
{
	/// <summary>
	/// Acts as a copy-on-write view of a style: reads fall through to the wrapped style until a
	/// setter is called, and the wrapped style is never written to.
	/// </summary>
	internal class OverridedStyle : IStyle
	{
		/// <summary>
		/// Holds the keys of the properties that have been assigned. A key is added on the first
		/// set and never removed, so an override cannot be undone. Setting the same property twice
		/// leaves one key and keeps the latest value. All but one property use their own name as
		/// the key.
		/// </summary>
		private readonly HashSet<string> _overrideProperties = new HashSet<string>();
		/// <summary>
		/// Stays null when the constructor receives null; the overridable getters then fall back to
		/// null strings, false, 0 or a Length converted from a null string.
		/// </summary>
		private readonly IStyle _originalStyle;

		public OverridedStyle(IStyle originalStyle)
		{
			// A null argument is accepted without an exception; returning early leaves
			// _originalStyle unassigned, which the getters below handle with their null checks.
			if (originalStyle is null)
			{
				return;
			}

			_originalStyle = originalStyle;
		}

		/// <summary>
		/// These eleven properties have no backing field and no override key. The getter reads the
		/// wrapped style directly, with no fallback for a missing original, and any assignment
		/// throws InvalidOperationException.
		/// </summary>
		public float Angle { get => _originalStyle.Angle; set => throw new System.InvalidOperationException(); }
		public string BackgroundRepeat { get => _originalStyle.BackgroundRepeat; set => throw new System.InvalidOperationException(); }
		public string WritingMode { get => _originalStyle.WritingMode; set => throw new System.InvalidOperationException(); }
		public string Format { get => _originalStyle.Format; set => throw new System.InvalidOperationException(); }
		public string Language { get => _originalStyle.Language; set => throw new System.InvalidOperationException(); }
		public string BackgroundGradientType { get => _originalStyle.BackgroundGradientType; set => throw new System.InvalidOperationException(); }
		public string BackgroundGradientEndColor { get => _originalStyle.BackgroundGradientEndColor; set => throw new System.InvalidOperationException(); }
		public string Calendar { get => _originalStyle.Calendar; set => throw new System.InvalidOperationException(); }
		public string NumeralLanguage { get => _originalStyle.NumeralLanguage; set => throw new System.InvalidOperationException(); }
		public int NumeralVariant { get => _originalStyle.NumeralVariant; set => throw new System.InvalidOperationException(); }
		public bool DisplayPageNumber { get => _originalStyle.DisplayPageNumber; set => throw new System.InvalidOperationException(); }

		/// <summary>
		/// Backing fields for the overridable properties. A field is only read when its property's
		/// key is in _overrideProperties, so its default value before any set is never returned.
		/// </summary>
		private Length _textIndent;
		private Length _defaultBorderWidth;
		private Length _leftBorderWidth;
		private Length _topBorderWidth;
		private Length _rightBorderWidth;
		private Length _bottomBorderWidth;
		private string _defaultBorderStyle;
		private string _leftBorderStyle;
		private string _topBorderStyle;
		private string _rightBorderStyle;
		private string _bottomBorderStyle;
		private string _backgroundColor;
		private string _defaultBorderColor;
		private string _leftBorderColor;
		private string _topBorderColor;
		private string _rightBorderColor;
		private string _bottomBorderColor;
		private object _backgroundImageValue;
		private ImageSource _backgroundImageSource;
		private string _backgroundImageMimeType;
		private Stream _backgroundImage;
		private Length _paddingLeft;
		private Length _paddingTop;
		private Length _paddingRight;
		private Length _paddingBottom;
		private string _fontFamily;
		private Length _fontSize;
		private string _fontStyle;
		private string _textDecoration;
		private string _fontWeight;
		private string _direction;
		private string _wrapMode;
		private string _color;
		private string _textAlign;
		private string _textJustify;
		private string _verticalAlign;
		private Length _lineHeight;
		private Length _lineSpacing;
		private Length _characterSpacing;
		private Length _shadowOffset;
		private bool _shrinkToFit;
		private int _minCondenseRate;
		private int _headingLevel;
		private int _maxLevel;
		private string _leadingChar;
		private string _labelExpression;

		/// <summary>
		/// Shows the pattern shared by all Length properties: an overridden value is returned as
		/// set; otherwise the wrapped style's value is used, or, with no wrapped style, the Length
		/// produced by explicitly converting a null string.
		/// </summary>
		public Length TextIndent
		{
			get
			{
				if (_overrideProperties.Contains(nameof(TextIndent))) return _textIndent;
				return _originalStyle != null ? _originalStyle.TextIndent : (Length)(string)null;
			}
			set
			{
				// The key is recorded before the value is stored, and it is recorded even for a
				// null or zero value, so an assigned null still hides the original's value.
				_overrideProperties.Add(nameof(TextIndent));
				_textIndent = value;
			}
		}

		/// <summary>
		/// The default border and each of the four sides are tracked separately, so overriding the
		/// default width does not hide side widths coming from the wrapped style.
		/// </summary>
		public Length DefaultBorderWidth
		{
			get
			{
				if (_overrideProperties.Contains(nameof(DefaultBorderWidth))) return _defaultBorderWidth;
				return _originalStyle != null ? _originalStyle.DefaultBorderWidth : (Length)(string)null;
			}
			set
			{
				_overrideProperties.Add(nameof(DefaultBorderWidth));
				_defaultBorderWidth = value;
			}
		}

		public Length LeftBorderWidth
		{
			get
			{
				if (_overrideProperties.Contains(nameof(LeftBorderWidth))) return _leftBorderWidth;
				return _originalStyle != null ? _originalStyle.LeftBorderWidth : (Length)(string)null;
			}
			set
			{
				_overrideProperties.Add(nameof(LeftBorderWidth));
				_leftBorderWidth = value;
			}
		}

		public Length TopBorderWidth
		{
			get
			{
				if (_overrideProperties.Contains(nameof(TopBorderWidth))) return _topBorderWidth;
				return _originalStyle != null ? _originalStyle.TopBorderWidth : (Length)(string)null;
			}
			set
			{
				_overrideProperties.Add(nameof(TopBorderWidth));
				_topBorderWidth = value;
			}
		}

		public Length RightBorderWidth
		{
			get
			{
				if (_overrideProperties.Contains(nameof(RightBorderWidth))) return _rightBorderWidth;
				return _originalStyle != null ? _originalStyle.RightBorderWidth : (Length)(string)null;
			}
			set
			{
				_overrideProperties.Add(nameof(RightBorderWidth));
				_rightBorderWidth = value;
			}
		}

		public Length BottomBorderWidth
		{
			get
			{
				if (_overrideProperties.Contains(nameof(BottomBorderWidth))) return _bottomBorderWidth;
				return _originalStyle != null ? _originalStyle.BottomBorderWidth : (Length)(string)null;
			}
			set
			{
				_overrideProperties.Add(nameof(BottomBorderWidth));
				_bottomBorderWidth = value;
			}
		}

		/// <summary>
		/// Shows the pattern shared by the string, object and Stream properties: the
		/// null-conditional read returns null when there is no wrapped style. For example, with no
		/// override and a null original, this returns null.
		/// </summary>
		public string DefaultBorderStyle
		{
			get
			{
				if (_overrideProperties.Contains(nameof(DefaultBorderStyle))) return _defaultBorderStyle;
				return _originalStyle?.DefaultBorderStyle;
			}
			set
			{
				_overrideProperties.Add(nameof(DefaultBorderStyle));
				_defaultBorderStyle = value;
			}
		}

		public string LeftBorderStyle
		{
			get
			{
				if (_overrideProperties.Contains(nameof(LeftBorderStyle))) return _leftBorderStyle;
				return _originalStyle?.LeftBorderStyle;
			}
			set
			{
				_overrideProperties.Add(nameof(LeftBorderStyle));
				_leftBorderStyle = value;
			}
		}

		public string TopBorderStyle
		{
			get
			{
				if (_overrideProperties.Contains(nameof(TopBorderStyle))) return _topBorderStyle;
				return _originalStyle?.TopBorderStyle;
			}
			set
			{
				_overrideProperties.Add(nameof(TopBorderStyle));
				_topBorderStyle = value;
			}
		}

		public string RightBorderStyle
		{
			get
			{
				if (_overrideProperties.Contains(nameof(RightBorderStyle))) return _rightBorderStyle;
				return _originalStyle?.RightBorderStyle;
			}
			set
			{
				_overrideProperties.Add(nameof(RightBorderStyle));
				_rightBorderStyle = value;
			}
		}

		public string BottomBorderStyle
		{
			get
			{
				if (_overrideProperties.Contains(nameof(BottomBorderStyle))) return _bottomBorderStyle;
				return _originalStyle?.BottomBorderStyle;
			}
			set
			{
				_overrideProperties.Add(nameof(BottomBorderStyle));
				_bottomBorderStyle = value;
			}
		}

		/// <summary>
		/// A null assignment still counts as an override: after BackgroundColor = null, the getter
		/// returns null even if the wrapped style has a color.
		/// </summary>
		public string BackgroundColor
		{
			get
			{
				if (_overrideProperties.Contains(nameof(BackgroundColor))) return _backgroundColor;
				return _originalStyle?.BackgroundColor;
			}
			set
			{
				_overrideProperties.Add(nameof(BackgroundColor));
				_backgroundColor = value;
			}
		}

		public string DefaultBorderColor
		{
			get
			{
				if (_overrideProperties.Contains(nameof(DefaultBorderColor))) return _defaultBorderColor;
				return _originalStyle?.DefaultBorderColor;
			}
			set
			{
				_overrideProperties.Add(nameof(DefaultBorderColor));
				_defaultBorderColor = value;
			}
		}

		public string LeftBorderColor
		{
			get
			{
				if (_overrideProperties.Contains(nameof(LeftBorderColor))) return _leftBorderColor;
				return _originalStyle?.LeftBorderColor;
			}
			set
			{
				_overrideProperties.Add(nameof(LeftBorderColor));
				_leftBorderColor = value;
			}
		}

		public string TopBorderColor
		{
			get
			{
				if (_overrideProperties.Contains(nameof(TopBorderColor))) return _topBorderColor;
				return _originalStyle?.TopBorderColor;
			}
			set
			{
				_overrideProperties.Add(nameof(TopBorderColor));
				_topBorderColor = value;
			}
		}

		public string RightBorderColor
		{
			get
			{
				if (_overrideProperties.Contains(nameof(RightBorderColor))) return _rightBorderColor;
				return _originalStyle?.RightBorderColor;
			}
			set
			{
				_overrideProperties.Add(nameof(RightBorderColor));
				_rightBorderColor = value;
			}
		}

		public string BottomBorderColor
		{
			get
			{
				if (_overrideProperties.Contains(nameof(BottomBorderColor))) return _bottomBorderColor;
				return _originalStyle?.BottomBorderColor;
			}
			set
			{
				_overrideProperties.Add(nameof(BottomBorderColor));
				_bottomBorderColor = value;
			}
		}

		/// <summary>
		/// The four background image properties are tracked independently, so overriding only one
		/// leaves the other three coming from the wrapped style.
		/// </summary>
		public object BackgroundImageValue
		{
			get
			{
				if (_overrideProperties.Contains(nameof(BackgroundImageValue))) return _backgroundImageValue;
				return _originalStyle?.BackgroundImageValue;
			}
			set
			{
				_overrideProperties.Add(nameof(BackgroundImageValue));
				_backgroundImageValue = value;
			}
		}

		/// <summary>
		/// With no wrapped style, the null-conditional result is replaced by the default
		/// ImageSource value, so the getter always yields an ImageSource and never a null.
		/// </summary>
		public ImageSource BackgroundImageSource
		{
			get
			{
				if (_overrideProperties.Contains(nameof(BackgroundImageSource))) return _backgroundImageSource;
				return _originalStyle?.BackgroundImageSource ?? default(ImageSource);
			}
			set
			{
				_overrideProperties.Add(nameof(BackgroundImageSource));
				_backgroundImageSource = value;
			}
		}

		public string BackgroundImageMimeType
		{
			get
			{
				if (_overrideProperties.Contains(nameof(BackgroundImageMimeType))) return _backgroundImageMimeType;
				return _originalStyle?.BackgroundImageMimeType;
			}
			set
			{
				_overrideProperties.Add(nameof(BackgroundImageMimeType));
				_backgroundImageMimeType = value;
			}
		}

		/// <summary>
		/// Only the Stream reference is stored or passed on; this getter neither opens, copies nor
		/// disposes the stream.
		/// </summary>
		public Stream BackgroundImage
		{
			get
			{
				if (_overrideProperties.Contains(nameof(BackgroundImage))) return _backgroundImage;
				return _originalStyle?.BackgroundImage;
			}
			set
			{
				_overrideProperties.Add(nameof(BackgroundImage));
				_backgroundImage = value;
			}
		}

		/// <summary>
		/// The four padding sides follow the Length pattern, each with its own key, so overriding
		/// PaddingLeft alone keeps the top, right and bottom padding from the wrapped style.
		/// </summary>
		public Length PaddingLeft
		{
			get
			{
				if (_overrideProperties.Contains(nameof(PaddingLeft))) return _paddingLeft;
				return _originalStyle != null ? _originalStyle.PaddingLeft : (Length)(string)null;
			}
			set
			{
				_overrideProperties.Add(nameof(PaddingLeft));
				_paddingLeft = value;
			}
		}

		public Length PaddingTop
		{
			get
			{
				if (_overrideProperties.Contains(nameof(PaddingTop))) return _paddingTop;
				return _originalStyle != null ? _originalStyle.PaddingTop : (Length)(string)null;
			}
			set
			{
				_overrideProperties.Add(nameof(PaddingTop));
				_paddingTop = value;
			}
		}

		public Length PaddingRight
		{
			get
			{
				if (_overrideProperties.Contains(nameof(PaddingRight))) return _paddingRight;
				return _originalStyle != null ? _originalStyle.PaddingRight : (Length)(string)null;
			}
			set
			{
				_overrideProperties.Add(nameof(PaddingRight));
				_paddingRight = value;
			}
		}

		public Length PaddingBottom
		{
			get
			{
				if (_overrideProperties.Contains(nameof(PaddingBottom))) return _paddingBottom;
				return _originalStyle != null ? _originalStyle.PaddingBottom : (Length)(string)null;
			}
			set
			{
				_overrideProperties.Add(nameof(PaddingBottom));
				_paddingBottom = value;
			}
		}

		public string FontFamily
		{
			get
			{
				if (_overrideProperties.Contains(nameof(FontFamily))) return _fontFamily;
				return _originalStyle?.FontFamily;
			}
			set
			{
				_overrideProperties.Add(nameof(FontFamily));
				_fontFamily = value;
			}
		}

		/// <summary>
		/// Font size uses the Length fallback, while the neighbouring font properties are strings
		/// and fall back to null.
		/// </summary>
		public Length FontSize
		{
			get
			{
				if (_overrideProperties.Contains(nameof(FontSize))) return _fontSize;
				return _originalStyle != null ? _originalStyle.FontSize : (Length)(string)null;
			}
			set
			{
				_overrideProperties.Add(nameof(FontSize));
				_fontSize = value;
			}
		}

		public string FontStyle
		{
			get
			{
				if (_overrideProperties.Contains(nameof(FontStyle))) return _fontStyle;
				return _originalStyle?.FontStyle;
			}
			set
			{
				_overrideProperties.Add(nameof(FontStyle));
				_fontStyle = value;
			}
		}

		public string TextDecoration
		{
			get
			{
				if (_overrideProperties.Contains(nameof(TextDecoration))) return _textDecoration;
				return _originalStyle?.TextDecoration;
			}
			set
			{
				_overrideProperties.Add(nameof(TextDecoration));
				_textDecoration = value;
			}
		}

		public string FontWeight
		{
			get
			{
				if (_overrideProperties.Contains(nameof(FontWeight))) return _fontWeight;
				return _originalStyle?.FontWeight;
			}
			set
			{
				_overrideProperties.Add(nameof(FontWeight));
				_fontWeight = value;
			}
		}

		public string Direction
		{
			get
			{
				if (_overrideProperties.Contains(nameof(Direction))) return _direction;
				return _originalStyle?.Direction;
			}
			set
			{
				_overrideProperties.Add(nameof(Direction));
				_direction = value;
			}
		}

		public string WrapMode
		{
			get
			{
				if (_overrideProperties.Contains(nameof(WrapMode))) return _wrapMode;
				return _originalStyle?.WrapMode;
			}
			set
			{
				_overrideProperties.Add(nameof(WrapMode));
				_wrapMode = value;
			}
		}

		public string Color
		{
			get
			{
				if (_overrideProperties.Contains(nameof(Color))) return _color;
				return _originalStyle?.Color;
			}
			set
			{
				_overrideProperties.Add(nameof(Color));
				_color = value;
			}
		}

		public string TextAlign
		{
			get
			{
				if (_overrideProperties.Contains(nameof(TextAlign))) return _textAlign;
				return _originalStyle?.TextAlign;
			}
			set
			{
				_overrideProperties.Add(nameof(TextAlign));
				_textAlign = value;
			}
		}

		public string TextJustify
		{
			get
			{
				if (_overrideProperties.Contains(nameof(TextJustify))) return _textJustify;
				return _originalStyle?.TextJustify;
			}
			set
			{
				_overrideProperties.Add(nameof(TextJustify));
				_textJustify = value;
			}
		}

		public string VerticalAlign
		{
			get
			{
				if (_overrideProperties.Contains(nameof(VerticalAlign))) return _verticalAlign;
				return _originalStyle?.VerticalAlign;
			}
			set
			{
				_overrideProperties.Add(nameof(VerticalAlign));
				_verticalAlign = value;
			}
		}

		public Length LineHeight
		{
			get
			{
				if (_overrideProperties.Contains(nameof(LineHeight))) return _lineHeight;
				return _originalStyle != null ? _originalStyle.LineHeight : (Length)(string)null;
			}
			set
			{
				_overrideProperties.Add(nameof(LineHeight));
				_lineHeight = value;
			}
		}

		public Length LineSpacing
		{
			get
			{
				if (_overrideProperties.Contains(nameof(LineSpacing))) return _lineSpacing;
				return _originalStyle != null ? _originalStyle.LineSpacing : (Length)(string)null;
			}
			set
			{
				_overrideProperties.Add(nameof(LineSpacing));
				_lineSpacing = value;
			}
		}

		public Length CharacterSpacing
		{
			get
			{
				if (_overrideProperties.Contains(nameof(CharacterSpacing))) return _characterSpacing;
				return _originalStyle != null ? _originalStyle.CharacterSpacing : (Length)(string)null;
			}
			set
			{
				_overrideProperties.Add(nameof(CharacterSpacing));
				_characterSpacing = value;
			}
		}

		public Length ShadowOffset
		{
			get
			{
				if (_overrideProperties.Contains(nameof(ShadowOffset))) return _shadowOffset;
				return _originalStyle != null ? _originalStyle.ShadowOffset : (Length)(string)null;
			}
			set
			{
				_overrideProperties.Add(nameof(ShadowOffset));
				_shadowOffset = value;
			}
		}

		/// <summary>
		/// Comparing with true turns the nullable result into false when there is no wrapped style,
		/// so a missing original reads as false rather than throwing.
		/// </summary>
		public bool ShrinkToFit
		{
			get
			{
				if (_overrideProperties.Contains(nameof(ShrinkToFit))) return _shrinkToFit;
				return _originalStyle?.ShrinkToFit == true;
			}
			set
			{
				_overrideProperties.Add(nameof(ShrinkToFit));
				_shrinkToFit = value;
			}
		}

		/// <summary>
		/// The override key for this property is the literal "ScaleX" rather than its own name. The
		/// getter and setter both use that key, so they agree with each other. Any code looking for
		/// the key "MinCondenseRate" would not find it.
		/// </summary>
		public int MinCondenseRate
		{
			get
			{
				if (_overrideProperties.Contains("ScaleX")) return _minCondenseRate;
				// With no override and no wrapped style, the null-coalescing fallback yields 0.
				return _originalStyle?.MinCondenseRate ?? 0;
			}
			set
			{
				_overrideProperties.Add("ScaleX");
				_minCondenseRate = value;
			}
		}

		/// <summary>
		/// Integer properties fall back to 0 when there is no wrapped style. An assigned 0 is still
		/// an override and hides a nonzero value from the original.
		/// </summary>
		public int HeadingLevel
		{
			get
			{
				if (_overrideProperties.Contains(nameof(HeadingLevel))) return _headingLevel;
				return _originalStyle?.HeadingLevel ?? 0;
			}
			set
			{
				_overrideProperties.Add(nameof(HeadingLevel));
				_headingLevel = value;
			}
		}

		/// <summary>
		/// Follows the same integer pattern as HeadingLevel, with its own key, so the two can be
		/// overridden independently.
		/// </summary>
		public int MaxLevel
		{
			get
			{
				if (_overrideProperties.Contains(nameof(MaxLevel))) return _maxLevel;
				return _originalStyle?.MaxLevel ?? 0;
			}
			set
			{
				_overrideProperties.Add(nameof(MaxLevel));
				_maxLevel = value;
			}
		}

		/// <summary>
		/// The last two properties follow the string pattern: an assigned value wins, and otherwise
		/// the wrapped style's value or null is returned.
		/// </summary>
		public string LeadingChar
		{
			get
			{
				if (_overrideProperties.Contains(nameof(LeadingChar))) return _leadingChar;
				return _originalStyle?.LeadingChar;
			}
			set
			{
				_overrideProperties.Add(nameof(LeadingChar));
				_leadingChar = value;
			}
		}

		public string LabelExpression
		{
			get
			{
				if (_overrideProperties.Contains(nameof(LabelExpression))) return _labelExpression;
				return _originalStyle?.LabelExpression;
			}
			set
			{
				_overrideProperties.Add(nameof(LabelExpression));
				_labelExpression = value;
			}
		}
	}

	/// <summary>
	/// Holds helpers that apply a fixed group of overrides through the public setters, so each
	/// changed property is recorded in the override set like any direct assignment.
	/// </summary>
	internal static class OverridedStyleExtension
	{
		/// <summary>
		/// Marks all fifteen border properties (default plus four sides, for width, color and
		/// style) as overridden, so none of the wrapped style's border values can be read through
		/// this instance afterwards. It changes and returns the same object, which allows chaining.
		/// A null style is not checked for.
		/// </summary>
		public static OverridedStyle RemoveBorders(this OverridedStyle style)
		{
			// Widths are set to Length.Zero, not converted from a null string, so callers reading
			// a width get zero rather than the no-original fallback value.
			style.DefaultBorderWidth = Length.Zero;
			style.LeftBorderWidth = Length.Zero;
			style.TopBorderWidth = Length.Zero;
			style.RightBorderWidth = Length.Zero;
			style.BottomBorderWidth = Length.Zero;

			// Colors and styles are set to empty strings rather than null. Either value hides the
			// original, because the getter only checks whether the key is present.
			style.DefaultBorderColor = string.Empty;
			style.LeftBorderColor = string.Empty;
			style.TopBorderColor = string.Empty;
			style.BottomBorderColor = string.Empty;
			style.RightBorderColor = string.Empty;

			style.DefaultBorderStyle = string.Empty;
			style.LeftBorderStyle = string.Empty;
			style.TopBorderStyle = string.Empty;
			style.RightBorderStyle = string.Empty;
			style.BottomBorderStyle = string.Empty;

			return style;
		}
	}
}
