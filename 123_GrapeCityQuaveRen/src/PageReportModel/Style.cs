/*
 * Holds the formatting properties of a report item as expressions, where each property carries
 * either its own value or the marker "Inherit", which means the value comes from elsewhere.
 * Setters check values that are not the marker against an enum type, a length range or an integer
 * range, and throw on bad input. Merge resolves a local style against an external one, property by
 * property, and falls back to a shared default style built once by CreateDefaultStyle. Clone,
 * Equals, GetHashCode, GetExpressions, Validate, ResetProperties and Merge each walk the same set
 * of expression fields, so a new property must be added to each of them to take part.
 */
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

	/// <summary>
	/// A sealed, serializable set of style expressions with a name, a parent style, a parent name
	/// and a type. A new instance starts with every scalar expression field set to InheritedValue,
	/// its own four composite parts for borders and background image, and StyleName as an
	/// empty-string expression.
	/// </summary>
	[Serializable]
	public sealed class Style : ExpressionSource, IValidateable, ICloneable
	{
		/// <summary>
		/// Default texts that CreateDefaultStyle parses into expressions. Some are reused for other
		/// properties that share the same text: ShadowOffsetDefault ("0pt") fills all four
		/// paddings, and BorderWidthDefault ("1pt") fills LineHeight.
		/// </summary>
		public const string FontFamilyDefault = "Arial";
		public const string FontStyleDefault = "Normal";
		public const string FontSizeDefault = "10pt";
		public const string FontWeightDefault = "Normal";
		public const string TextAlignDefault = "General";
		public const string TextDecorationDefault = "None";
		public const string ShadowOffsetDefault = "0pt";
		public const string DirectionDefault = "LTR";
		public const string ColorDefault = "Black";
		public const string VerticalAlignDefault = "Top";
		public const string BackgroundGradientTypeDefault = "None";
		public const string BackgroundGradientEndColorDefault = "";
		public const string BackgroundColorDefault = "";
		public const string BorderColorDefault = "Black";
		public const string WritingModeDefault = "lr-tb";
		public const string BorderStyleDefault = "None";
		/// <summary>
		/// Used for BorderStyle.Default instead of BorderStyleDefault when CreateDefaultStyle is
		/// called with isLineStyle true, so a line style gets Solid where other styles get None.
		/// </summary>
		public const string LineBorderStyleDefault = "Solid";
		public const string BorderWidthDefault = "1pt";
		public const string HeadingLevelDefault = "0";
		public const string ShrinkToFitDefault = "False";
		public const string MinCondenseRateDefault = "100";
		public const string AngleDefault = "0";
		public const string NumberingStyleDefault = "None";
		public const string MaxLevelDefault = "0";
		/// <summary>
		/// Default label expression, which joins the document map label, a Chr(9) tab character and
		/// the page number with the &amp; operator.
		/// </summary>
		public const string LabelExpressionDefault = "=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber";
		public const string LeadingCharDefault = "";
		public const string TextIndentDefault = "0.5in";
		public const string WrapModeDefault = "WordWrap";
		public const string CharacterSpacingDefault = "0in";
		public const string TextJustifyDefault = "Auto";
		public const string UprightInVerticalTextDefault = "None";
		/// <summary>
		/// Marker text that every scalar expression field starts with. Setters skip their checks
		/// for it, Merge reads it as "take the external value", and ResetProperties writes it back
		/// to every property.
		/// </summary>
		public const string InheritedValue = "Inherit";
		/// <summary>
		/// Bounds handed to ArgumentValidator.ValidateLength by the setters: font size 1pt to
		/// 200pt, each padding 0pt to 1000pt, line height 1pt to 1000pt, and text indent 0.1in to
		/// 10in. Only the text indent minimum is public.
		/// </summary>
		public static readonly Length MinTextIndent = new Length("0.1in");
		private static readonly Length MinFontSize = new Length("1pt");
		private static readonly Length MaxFontSize = new Length("200pt");
		private static readonly Length MinPadding = new Length("0pt");
		private static readonly Length MaxPadding = new Length("1000pt");
		private static readonly Length MinLineHeight = new Length("1pt");
		private static readonly Length MaxLineHeight = new Length("1000pt");
		private static readonly Length MaxTextIndent = new Length("10in");
		/// <summary>
		/// Static initializers run in textual order, so this field must stay below the Length
		/// bounds. CreateDefaultStyle goes through setters such as FontSize and TextIndent that
		/// read those bounds, and if this field moved above them they would still be null when it
		/// runs.
		/// </summary>
		public static readonly Style DefaultStyle = CreateDefaultStyle(false);

		/// <summary>
		/// Parent style reference, reached through ParentStyle. Clone copies the reference and
		/// Equals compares it by identity.
		/// </summary>
		private Style _parent;
		private StyleType _type;
		/// <summary>
		/// Integer ranges for HeadingLevel and MaxLevel. The upper bound is int.MaxValue, so in
		/// effect only values below 0 fall outside the range.
		/// </summary>
		private const int MinHeadingLevel = 0;
		private const int MaxHeadingLevel = int.MaxValue;
		private const int MinMaxLevel = 0;
		private const int MaxMaxLevel = int.MaxValue;

		/// <summary>
		/// Each composite part is created per instance and exposed only through a getter. Object
		/// initializers such as the ones in CreateDefaultStyle and Merge therefore fill these
		/// existing objects instead of replacing them.
		/// </summary>
		private BorderColor _borderColor = new BorderColor();
		private BorderStyle _borderStyle = new BorderStyle();
		private BorderWidth _borderWidth = new BorderWidth();
		private BackgroundImage _backgroundImage = new BackgroundImage();
		/// <summary>
		/// The string constant InheritedValue is assigned straight to ExpressionInfo fields, so the
		/// assignment relies on an implicit conversion from string. Each field keeps the marker
		/// until a setter or Clone writes it.
		/// </summary>
		private ExpressionInfo _backgroundColor = InheritedValue;
		private ExpressionInfo _backgroundGradientType = InheritedValue;
		private ExpressionInfo _backgroundGradientEndColor = InheritedValue;
		private ExpressionInfo _backgroundHatchType = InheritedValue;
		private ExpressionInfo _shadowOffset = InheritedValue;
		private ExpressionInfo _fontStyle = InheritedValue;
		private ExpressionInfo _fontFamily = InheritedValue;
		private ExpressionInfo _fontSize = InheritedValue;
		private ExpressionInfo _fontWeight = InheritedValue;
		private ExpressionInfo _format = InheritedValue;
		private ExpressionInfo _textDecoration = InheritedValue;
		private ExpressionInfo _textAlign = InheritedValue;
		private ExpressionInfo _verticalAlign = InheritedValue;
		private ExpressionInfo _color = InheritedValue;
		private ExpressionInfo _paddingLeft = InheritedValue;
		private ExpressionInfo _paddingRight = InheritedValue;
		private ExpressionInfo _paddingTop = InheritedValue;
		private ExpressionInfo _paddingBottom = InheritedValue;
		private ExpressionInfo _lineHeight = InheritedValue;
		private ExpressionInfo _direction = InheritedValue;
		private ExpressionInfo _wrapMode = InheritedValue;
		private ExpressionInfo _writingMode = InheritedValue;
		private ExpressionInfo _language = InheritedValue;
		private ExpressionInfo _unicodeBiDi = InheritedValue;
		private ExpressionInfo _calendar = InheritedValue;
		private ExpressionInfo _numeralLanguage = InheritedValue;
		private ExpressionInfo _numeralVariant = InheritedValue;
		private ExpressionInfo _lineSpacing = InheritedValue;
		private ExpressionInfo _characterSpacing = InheritedValue;
		private ExpressionInfo _textJustify = InheritedValue;
		private ExpressionInfo _headingLevel = InheritedValue;
		private ExpressionInfo _shrinkToFit = InheritedValue;
		private ExpressionInfo _minCondenseRate = InheritedValue;
		private ExpressionInfo _angle = InheritedValue;
		private ExpressionInfo _numberingStyle = InheritedValue;
		private ExpressionInfo _maxLevel = InheritedValue;
		private ExpressionInfo _labelExpression = InheritedValue;
		private ExpressionInfo _leadingChar = InheritedValue;
		private ExpressionInfo _textIndent = InheritedValue;
		/// <summary>
		/// StyleName starts as an empty-string expression rather than the inheritance marker.
		/// ResetProperties and Merge leave it untouched.
		/// </summary>
		private ExpressionInfo _styleName = ExpressionInfo.EmptyString;
		/// <summary>
		/// Name and parent name start empty. Because the constructor writes _name directly, the
		/// empty-name check in Name only guards later assignments.
		/// </summary>
		private string _name = string.Empty;
		private string _parentName = string.Empty;
		private ExpressionInfo _uprightInVerticalText = InheritedValue;

		/// <summary>
		/// Initializes a new empty instance of the <see cref="Style"/>.
		/// </summary>
		public Style()
		{
			
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Style"/>.
		/// </summary>
		public Style(string name, Style parent, StyleType type, bool isLineStyle = false)
			: this()
		{
			// Fields are written directly, so the Name setter's empty check does not run here.
			_name = name;
			_parent = parent;
			_type = type;
		}

		/// <summary>
		/// Builds a style in which every property that Merge reads gets an explicit value rather
		/// than InheritedValue. isLineStyle changes only BorderStyle.Default: true gives Solid and
		/// false gives None. Each call returns a new instance, and DefaultStyle holds the one
		/// cached result built with false.
		/// </summary>
		public static Style CreateDefaultStyle(bool isLineStyle = false)
		{
			// Values go through the public setters and are checked there. A default that fell
			// outside a setter's range would throw while the static DefaultStyle field is being
			// initialized, which surfaces as a TypeInitializationException on first use of the
			// class.
			return new Style
			{
				BackgroundColor = ExpressionInfo.EmptyString,
				BackgroundGradientType = ExpressionInfo.Parse(BackgroundGradientTypeDefault),
				BackgroundGradientEndColor = ExpressionInfo.EmptyString,
				BackgroundHatchType = ExpressionInfo.Parse(BackgroundHatchTypes.Default.ToString()),
				ShadowOffset = ExpressionInfo.Parse(ShadowOffsetDefault),
				FontStyle = ExpressionInfo.Parse(FontStyleDefault),
				FontFamily = ExpressionInfo.Parse(FontFamilyDefault),
				FontSize = ExpressionInfo.Parse(FontSizeDefault),
				FontWeight = ExpressionInfo.Parse(FontWeightDefault),
				Format = ExpressionInfo.EmptyString,
				TextDecoration = ExpressionInfo.Parse(TextDecorationDefault),
				TextAlign = ExpressionInfo.Parse(TextAlignDefault),
				VerticalAlign = ExpressionInfo.Parse(VerticalAlignDefault),
				Color = ExpressionInfo.Parse(ColorDefault),
				PaddingLeft = ExpressionInfo.Parse(ShadowOffsetDefault),
				PaddingTop = ExpressionInfo.Parse(ShadowOffsetDefault),
				PaddingRight = ExpressionInfo.Parse(ShadowOffsetDefault),
				PaddingBottom = ExpressionInfo.Parse(ShadowOffsetDefault),
				Direction = ExpressionInfo.Parse(DirectionDefault),
				WrapMode = ExpressionInfo.Parse(WrapModeDefault),
				WritingMode = ExpressionInfo.Parse(WritingModeDefault),
				Language = ExpressionInfo.EmptyString,
				UnicodeBiDi = ExpressionInfo.Parse("Normal"),
				Calendar = ExpressionInfo.Parse(CalendarType.Gregorian.ToString()),
				NumeralLanguage = ExpressionInfo.EmptyString,
				NumeralVariant = ExpressionInfo.Parse("1", ExpressionResultType.Integer),
				LineSpacing = ExpressionInfo.EmptyString,
				CharacterSpacing = ExpressionInfo.EmptyString,
				TextJustify = ExpressionInfo.Parse(TextJustifyDefault),
				LineHeight = ExpressionInfo.Parse(BorderWidthDefault),
				HeadingLevel = ExpressionInfo.Parse(HeadingLevelDefault),
				ShrinkToFit = ExpressionInfo.Parse(ShrinkToFitDefault),
				MinCondenseRate = ExpressionInfo.Parse(MinCondenseRateDefault, ExpressionResultType.Integer),
				Angle = ExpressionInfo.Parse(AngleDefault),
				NumberingStyle = ExpressionInfo.Parse(NumberingStyleDefault),
				MaxLevel = ExpressionInfo.Parse(MaxLevelDefault),
				LabelExpression = ExpressionInfo.Parse(LabelExpressionDefault),
				LeadingChar = ExpressionInfo.Parse(LeadingCharDefault),
				TextIndent = ExpressionInfo.Parse(TextIndentDefault),
				UprightInVerticalText = ExpressionInfo.Parse(UprightInVerticalTextDefault),
				BackgroundImage =
				{
					Source = ImageSource.External,
					Value = ExpressionInfo.EmptyString,
					MIMEType = ExpressionInfo.EmptyString,
					BackgroundRepeat = ExpressionInfo.Parse(BackgroundRepeatType.Repeat.ToString())
				},
				BorderColor =
				{
					Default = ExpressionInfo.Parse(BorderColorDefault),
					Left = ExpressionInfo.EmptyString,
					Right = ExpressionInfo.EmptyString,
					Top = ExpressionInfo.EmptyString,
					Bottom = ExpressionInfo.EmptyString
				},
				BorderStyle =
				{
					Default = isLineStyle ? ExpressionInfo.Parse(LineBorderStyleDefault) : ExpressionInfo.Parse(BorderStyleDefault),
					Left = ExpressionInfo.EmptyString,
					Right = ExpressionInfo.EmptyString,
					Top = ExpressionInfo.EmptyString,
					Bottom = ExpressionInfo.EmptyString
				},
				BorderWidth =
				{
					Default = ExpressionInfo.Parse(BorderWidthDefault),
					Left = ExpressionInfo.EmptyString,
					Right = ExpressionInfo.EmptyString,
					Top = ExpressionInfo.EmptyString,
					Bottom = ExpressionInfo.EmptyString
				}
			};
		}

		/// <summary>
		/// Explicit ICloneable implementation that forwards to the typed Clone, so callers that
		/// hold a Style get a Style back without a cast.
		/// </summary>
		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Copies by writing private fields, which bypasses the setters and their checks.
		/// Expression fields and the parent reference are shared with the source. The four
		/// composite parts are cloned through ICloneable, so assigning new border or background
		/// image members on the copy does not touch the source's part objects.
		/// </summary>
		public Style Clone()
		{
			return new Style
			{
				_backgroundColor = _backgroundColor,
				_backgroundGradientType = _backgroundGradientType,
				_backgroundGradientEndColor = _backgroundGradientEndColor,
				_backgroundHatchType = _backgroundHatchType,
				_shadowOffset = _shadowOffset,
				_fontStyle = _fontStyle,
				_fontFamily = _fontFamily,
				_fontSize = _fontSize,
				_fontWeight = _fontWeight,
				_format = _format,
				_textDecoration = _textDecoration,
				_textAlign = _textAlign,
				_verticalAlign = _verticalAlign,
				_color = _color,
				_paddingLeft = _paddingLeft,
				_paddingRight = _paddingRight,
				_paddingTop = _paddingTop,
				_paddingBottom = _paddingBottom,
				_lineHeight = _lineHeight,
				_direction = _direction,
				_wrapMode = _wrapMode,
				_writingMode = _writingMode,
				_uprightInVerticalText = _uprightInVerticalText,
				_language = _language,
				_unicodeBiDi = _unicodeBiDi,
				_calendar = _calendar,
				_numeralLanguage = _numeralLanguage,
				_numeralVariant = _numeralVariant,
				_lineSpacing = _lineSpacing,
				_characterSpacing = _characterSpacing,
				_textJustify = _textJustify,
				_headingLevel = _headingLevel,
				_shrinkToFit = _shrinkToFit,
				_minCondenseRate = _minCondenseRate,
				_angle = _angle,
				_numberingStyle = _numberingStyle,
				_maxLevel = _maxLevel,
				_labelExpression = _labelExpression,
				_leadingChar = _leadingChar,
				_textIndent = _textIndent,
				_styleName = _styleName,
				_name = _name,
				_parent = _parent,
				_parentName = _parentName,
				_type = _type,
				_borderColor = (BorderColor)((ICloneable)_borderColor).Clone(),
				_borderStyle = (BorderStyle)((ICloneable)_borderStyle).Clone(),
				_borderWidth = (BorderWidth)((ICloneable)_borderWidth).Clone(),
				_backgroundImage = (BackgroundImage)((ICloneable)_backgroundImage).Clone()
			};
		}

		/// <summary>
		/// Read-only. A caller changes a border by writing the Default, Left, Right, Top or Bottom
		/// members of the returned object, which is this style's own instance.
		/// </summary>
		public BorderColor BorderColor
		{
			get { return _borderColor; }
		}

		public BorderStyle BorderStyle
		{
			get { return _borderStyle; }
		}

		public BorderWidth BorderWidth
		{
			get { return _borderWidth; }
		}

		/// <summary>
		/// Unlike the enum and length properties, this color setter stores any expression without a
		/// check.
		/// </summary>
		[ExpressionBaseType(typeof (System.Drawing.Color))]
		public ExpressionInfo BackgroundColor
		{
			get { return _backgroundColor; }
			set { _backgroundColor = value; }
		}

		/// <summary>
		/// A value that is not the marker must pass ArgumentValidator.ValidateEnum for
		/// BackgroundGradientType. The marker is stored unchecked so that ResetProperties and Merge
		/// can assign it.
		/// </summary>
		[ExpressionBaseType(typeof (BackgroundGradientType))]
		public ExpressionInfo BackgroundGradientType
		{
			get { return _backgroundGradientType; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateEnum(value, typeof(BackgroundGradientType));
				}

				_backgroundGradientType = value;
			}
		}

		[ExpressionBaseType(typeof (System.Drawing.Color))]
		public ExpressionInfo BackgroundGradientEndColor
		{
			get { return _backgroundGradientEndColor; }
			set { _backgroundGradientEndColor = value; }
		}

		public BackgroundImage BackgroundImage
		{
			get { return _backgroundImage; }
		}

		/// <summary>
		/// Same enum pattern as above, checked against the FontStyle enum; the default style uses
		/// "Normal".
		/// </summary>
		[ExpressionBaseType(typeof (FontStyle))]
		public ExpressionInfo FontStyle
		{
			get { return _fontStyle; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateEnum(value, typeof(FontStyle));
				}

				_fontStyle = value;
			}
		}

		/// <summary>
		/// Stored without a check, so any family expression is accepted. The default style uses
		/// "Arial".
		/// </summary>
		public ExpressionInfo FontFamily
		{
			get { return _fontFamily; }
			set { _fontFamily = value; }
		}

		/// <summary>
		/// A value that is not the marker is checked against MinFontSize and MaxFontSize (1pt and
		/// 200pt). The default 10pt lies inside that range.
		/// </summary>
		[ExpressionBaseType(typeof (Length))]
		public ExpressionInfo FontSize
		{
			get { return _fontSize; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateLength(value, MinFontSize, MaxFontSize);
				}

				_fontSize = value;
			}
		}

		/// <summary>
		/// Numeric weights are rewritten to enum names before the enum check runs, so the stored
		/// expression holds the name rather than the number.
		/// </summary>
		[ExpressionBaseType(typeof (FontWeight))]
		public ExpressionInfo FontWeight
		{
			get { return _fontWeight; }
			set
			{
				if (!value.IsInheritedValue())
				{
					if (value.IsConstant)
					{
						// Only constant expressions are rewritten; a computed expression reaches
						// ValidateEnum unchanged. Example: setting the constant "700" stores
						// "Bold", and setting "bold" also stores "Bold" through the
						// case-insensitive parse.
						value = ExpressionInfo.FromString(ConvertToFontWeight((string)value));
					}
					ArgumentValidator.ValidateEnum(value, typeof(FontWeight));
				}

				_fontWeight = value;
			}
		}

		/// <summary>
		/// Maps the numeric weights 0 to 1000 in steps of 100 to member names, with 0 giving
		/// Lighter and 1000 giving Bolder. Any other text goes to ParseFontWeight. Matching is
		/// exact, so "700.0" or " 700" falls through to the parse.
		/// </summary>
		string ConvertToFontWeight(string fontWeight)
		{
			switch (fontWeight)
			{
				case "0":
					return "Lighter";
				case "100":
					return "Thin";
				case "200":
					return "ExtraLight";
				case "300":
					return "Light";
				case "400":
					return "Normal";
				case "500":
					return "Medium";
				case "600":
					return "SemiBold";
				case "700":
					return "Bold";
				case "800":
					return "ExtraBold";
				case "900":
					return "Heavy";
				case "1000":
					return "Bolder";
				default:
					return ParseFontWeight(fontWeight);
			}
		}

		/// <summary>
		/// Enum.TryParse with ignoreCase accepts any casing of a member name, and also any integer
		/// text. An integer equal to a member's value becomes that member's name; any other integer
		/// keeps its digits and is left for ValidateEnum to judge. Text that does not parse at all
		/// throws InvalidEnumArgumentException, with a resource message formatted from the text and
		/// the enum type name.
		/// </summary>
		string ParseFontWeight(string fontWeight)
		{
			if (Enum.TryParse<FontWeight>(fontWeight, true, out FontWeight fontWeightEnum))
			{
				return fontWeightEnum.ToString();
			}
			throw new InvalidEnumArgumentException(
				string.Format(AssemblyResources.Resources.emi, fontWeight, nameof(GrapeCity.QuaveRen.PageReportModel.FontWeight)));
		}

		/// <summary>
		/// Format expression, stored without a check. The default style sets it to an empty-string
		/// expression.
		/// </summary>
		public ExpressionInfo Format
		{
			get { return _format; }
			set { _format = value; }
		}

		/// <summary>
		/// Enum-checked against TextDecoration; the default style uses "None".
		/// </summary>
		[ExpressionBaseType(typeof (TextDecoration))]
		public ExpressionInfo TextDecoration
		{
			get { return _textDecoration; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateEnum(value, typeof(TextDecoration));
				}

				_textDecoration = value;
			}
		}

		/// <summary>
		/// Enum-checked against TextAlign; the default style uses "General".
		/// </summary>
		[ExpressionBaseType(typeof (TextAlign))]
		public ExpressionInfo TextAlign
		{
			get { return _textAlign; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateEnum(value, typeof(TextAlign));
				}

				_textAlign = value;
			}
		}

		/// <summary>
		/// Enum-checked against VerticalAlign; the default style uses "Top".
		/// </summary>
		[ExpressionBaseType(typeof (VerticalAlign))]
		public ExpressionInfo VerticalAlign
		{
			get { return _verticalAlign; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateEnum(value, typeof(VerticalAlign));
				}

				_verticalAlign = value;
			}
		}

		/// <summary>
		/// Text color, stored without a check. The default style uses "Black".
		/// </summary>
		[ExpressionBaseType(typeof (System.Drawing.Color))]
		public ExpressionInfo Color
		{
			get { return _color; }
			set { _color = value; }
		}

		/// <summary>
		/// All four paddings share the 0pt to 1000pt range, so a negative padding falls outside it.
		/// The default style sets each one to 0pt, the lower bound itself.
		/// </summary>
		[ExpressionBaseType(typeof (Length))]
		public ExpressionInfo PaddingLeft
		{
			get { return _paddingLeft; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateLength(value, MinPadding, MaxPadding);
				}

				_paddingLeft = value;
			}
		}

		[ExpressionBaseType(typeof (Length))]
		public ExpressionInfo PaddingRight
		{
			get { return _paddingRight; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateLength(value, MinPadding, MaxPadding);
				}

				_paddingRight = value;
			}
		}

		[ExpressionBaseType(typeof (Length))]
		public ExpressionInfo PaddingTop
		{
			get { return _paddingTop; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateLength(value, MinPadding, MaxPadding);
				}

				_paddingTop = value;
			}
		}

		[ExpressionBaseType(typeof (Length))]
		public ExpressionInfo PaddingBottom
		{
			get { return _paddingBottom; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateLength(value, MinPadding, MaxPadding);
				}

				_paddingBottom = value;
			}
		}

		/// <summary>
		/// Checked against 1pt to 1000pt. The default style uses 1pt, which is the lower bound.
		/// </summary>
		[ExpressionBaseType(typeof (Length))]
		public ExpressionInfo LineHeight
		{
			get { return _lineHeight; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateLength(value, MinLineHeight, MaxLineHeight);
				}

				_lineHeight = value;
			}
		}

		/// <summary>
		/// ValidateLength is called here without bounds, as it is for CharacterSpacing and
		/// ShadowOffset, unlike FontSize or the paddings.
		/// </summary>
		[ExpressionBaseType(typeof (Length))]
		public ExpressionInfo LineSpacing
		{
			get { return _lineSpacing; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateLength(value);
				}

				_lineSpacing = value;
			}
		}

		[ExpressionBaseType(typeof (Length))]
		public ExpressionInfo CharacterSpacing
		{
			get { return _characterSpacing; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateLength(value);
				}

				_characterSpacing = value;
			}
		}

		/// <summary>
		/// Enum-checked against TextJustify; the default style uses "Auto".
		/// </summary>
		[ExpressionBaseType(typeof (TextJustify))]
		public ExpressionInfo TextJustify
		{
			get { return _textJustify; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateEnum(value, typeof(TextJustify));
				}

				_textJustify = value;
			}
		}

		/// <summary>
		/// Enum-checked against Direction; the default style uses "LTR".
		/// </summary>
		[ExpressionBaseType(typeof (Direction))]
		public ExpressionInfo Direction
		{
			get { return _direction; }
			set
			{
				if (!value.IsInheritedValue())
				{
                    ArgumentValidator.ValidateEnum(value, typeof(Direction));
                }

				_direction = value;
			}
		}

		/// <summary>
		/// Enum-checked against WrapMode; the default style uses "WordWrap".
		/// </summary>
		[ExpressionBaseType(typeof(WrapMode))]
		public ExpressionInfo WrapMode
		{
			get { return _wrapMode; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateEnum(value, typeof(WrapMode));
				}

				_wrapMode = value;
			}
		}

		/// <summary>
		/// This and the following text-layout and language properties store any expression.
		/// WritingMode defaults to "lr-tb" in the default style, but nothing here limits it to
		/// known modes.
		/// </summary>
		public ExpressionInfo WritingMode
		{
			get { return _writingMode; }
			set { _writingMode = value; }
		}

		public ExpressionInfo UprightInVerticalText
		{
			get { return _uprightInVerticalText; }
			set { _uprightInVerticalText = value; }
		}

		public ExpressionInfo Language
		{
			get { return _language; }
			set { _language = value; }
		}

		public ExpressionInfo UnicodeBiDi
		{
			get { return _unicodeBiDi; }
			set { _unicodeBiDi = value; }
		}

		public ExpressionInfo Calendar
		{
			get { return _calendar; }
			set { _calendar = value; }
		}

		public ExpressionInfo NumeralLanguage
		{
			get { return _numeralLanguage; }
			set { _numeralLanguage = value; }
		}

		/// <summary>
		/// Integer-checked with bounds 1 and 7. The default style parses "1" with an Integer result
		/// type.
		/// </summary>
		public ExpressionInfo NumeralVariant
		{
			get { return _numeralVariant; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateInteger(value, 1, 7);
				}

				_numeralVariant = value;
			}
		}

		/// <summary>
		/// The property name is singular, but the check uses the BackgroundHatchTypes enum. The
		/// default style takes the text of BackgroundHatchTypes.Default.
		/// </summary>
		[ExpressionBaseType(typeof (BackgroundHatchTypes))]
		public ExpressionInfo BackgroundHatchType
		{
			get { return _backgroundHatchType; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateEnum(value, typeof(BackgroundHatchTypes));
				}

				_backgroundHatchType = value;
			}
		}

		/// <summary>
		/// Length-checked without bounds. The default style uses "0pt".
		/// </summary>
		[ExpressionBaseType(typeof (Length))]
		public ExpressionInfo ShadowOffset
		{
			get { return _shadowOffset; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateLength(value);
				}

				_shadowOffset = value;
			}
		}

		/// <summary>
		/// Integer-checked between MinHeadingLevel and MaxHeadingLevel (0 and int.MaxValue). The
		/// default style uses "0".
		/// </summary>
		[ExpressionBaseType(typeof (int))]
		public ExpressionInfo HeadingLevel
		{
			get { return _headingLevel; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateInteger(value, MinHeadingLevel, MaxHeadingLevel);
				}

				_headingLevel = value;
			}
		}

		/// <summary>
		/// Must pass ValidateBoolean unless it is the marker. The default style uses "False".
		/// </summary>
		[ExpressionBaseType(typeof (bool))]
		public ExpressionInfo ShrinkToFit
		{
			get { return _shrinkToFit; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateBoolean(value);
				}

				_shrinkToFit = value;
			}
		}

		/// <summary>
		/// Integer-checked with bounds 10 and 100. The default style uses 100, the upper bound,
		/// parsed with an Integer result type.
		/// </summary>
		[ExpressionBaseType(typeof (int))]
		public ExpressionInfo MinCondenseRate
		{
			get { return _minCondenseRate; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateInteger(value, 10, 100);
				}

				_minCondenseRate = value;
			}
		}

		/// <summary>
		/// Checked by ValidateTextAngle rather than a plain range. The base type is float and the
		/// default style uses "0".
		/// </summary>
		[ExpressionBaseType(typeof (float))]
		public ExpressionInfo Angle
		{
			get { return _angle; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateTextAngle(value);
				}

				_angle = value;
			}
		}

		/// <summary>
		/// Enum-checked against NumberingStyle; the default style uses "None".
		/// </summary>
		[ExpressionBaseType(typeof (NumberingStyle))]
		public ExpressionInfo NumberingStyle
		{
			get { return _numberingStyle; }
			set
			{
				if (!value.IsInheritedValue())
				{
                    ArgumentValidator.ValidateEnum(value, typeof(NumberingStyle));
                }

				_numberingStyle = value;
			}
		}

		/// <summary>
		/// Integer-checked between MinMaxLevel and MaxMaxLevel (0 and int.MaxValue). The default
		/// style uses "0".
		/// </summary>
		[ExpressionBaseType(typeof (int))]
		public ExpressionInfo MaxLevel
		{
			get { return _maxLevel; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateInteger(value, MinMaxLevel, MaxMaxLevel);
				}

				_maxLevel = value;
			}
		}

		/// <summary>
		/// Stored without a check. The default style uses LabelExpressionDefault, and Validate
		/// reports this property under the name "Label".
		/// </summary>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo LabelExpression
		{
			get { return _labelExpression; }
			set { _labelExpression = value; }
		}

		[ExpressionBaseType(typeof (string))]
		public ExpressionInfo LeadingChar
		{
			get { return _leadingChar; }
			set { _leadingChar = value; }
		}

		/// <summary>
		/// Checked against MinTextIndent and MaxTextIndent (0.1in and 10in). The default style uses
		/// 0.5in.
		/// </summary>
		[ExpressionBaseType(typeof (Length))]
		public ExpressionInfo TextIndent
		{
			get { return _textIndent; }
			set
			{
				if (!value.IsInheritedValue())
				{
					ArgumentValidator.ValidateLength(value, MinTextIndent, MaxTextIndent);
				}

				_textIndent = value;
			}
		}

		/// <summary>
		/// Combines the Default members of the style, width and color parts into one Border. The
		/// getter builds a new Border on each call, so edits to it must be assigned back to reach
		/// this style.
		/// </summary>
		public Border Border
		{
			get
			{
				return new Border(
					this.BorderStyle.Default,
					this.BorderWidth.Default,
					this.BorderColor.Default);
			}
			set
			{
				// A null value sets all three Default members to an empty-string expression, not
				// to InheritedValue. Width is written first, then style, then color.
				this.BorderWidth.Default = (value != null ? value.Width : ExpressionInfo.EmptyString);
				this.BorderStyle.Default = (value != null ? value.Style : ExpressionInfo.EmptyString);
				this.BorderColor.Default = (value != null ? value.Color : ExpressionInfo.EmptyString);
			}
		}

		/// <summary>
		/// Same mapping as Border, applied to the Top members of the three parts.
		/// </summary>
		public Border TopBorder
		{
			get
			{
				return new Border(
					this.BorderStyle.Top,
					this.BorderWidth.Top,
					this.BorderColor.Top);
			}
			set
			{
				this.BorderWidth.Top = (value != null ? value.Width : ExpressionInfo.EmptyString);
				this.BorderStyle.Top = (value != null ? value.Style : ExpressionInfo.EmptyString);
				this.BorderColor.Top = (value != null ? value.Color : ExpressionInfo.EmptyString);
			}
		}

		/// <summary>
		/// Same mapping as Border, applied to the Bottom members.
		/// </summary>
		public Border BottomBorder
		{
			get
			{
				return new Border(
					this.BorderStyle.Bottom,
					this.BorderWidth.Bottom,
					this.BorderColor.Bottom);
			}
			set
			{
				this.BorderWidth.Bottom = (value != null ? value.Width : ExpressionInfo.EmptyString);
				this.BorderStyle.Bottom = (value != null ? value.Style : ExpressionInfo.EmptyString);
				this.BorderColor.Bottom = (value != null ? value.Color : ExpressionInfo.EmptyString);
			}
		}

		/// <summary>
		/// Same mapping as Border, applied to the Left members.
		/// </summary>
		public Border LeftBorder
		{
			get
			{
				return new Border(
					this.BorderStyle.Left,
					this.BorderWidth.Left,
					this.BorderColor.Left);
			}
			set
			{
				this.BorderWidth.Left = (value != null ? value.Width : ExpressionInfo.EmptyString);
				this.BorderStyle.Left = (value != null ? value.Style : ExpressionInfo.EmptyString);
				this.BorderColor.Left = (value != null ? value.Color : ExpressionInfo.EmptyString);
			}
		}

		/// <summary>
		/// Same mapping as Border, applied to the Right members.
		/// </summary>
		public Border RightBorder
		{
			get
			{
				return new Border(
					this.BorderStyle.Right,
					this.BorderWidth.Right,
					this.BorderColor.Right);
			}
			set
			{
				this.BorderWidth.Right = (value != null ? value.Width : ExpressionInfo.EmptyString);
				this.BorderStyle.Right = (value != null ? value.Style : ExpressionInfo.EmptyString);
				this.BorderColor.Right = (value != null ? value.Color : ExpressionInfo.EmptyString);
			}
		}

		/// <summary>
		/// Stored without a check. Clone, Equals and GetExpressions include it; Merge and
		/// ResetProperties do not.
		/// </summary>
		[ExpressionBaseType(typeof (string))]
		public ExpressionInfo StyleName
		{
			get { return _styleName; }
			set { _styleName = value; }
		}

		/// <summary>
		/// Sets every property back to the inheritance marker, including BackgroundImage.Source as
		/// ImageSource.Inherited. Writes go through the setters, which skip their checks for the
		/// marker. Name, ParentName, ParentStyle, Type and StyleName keep their current values.
		/// </summary>
		internal void ResetProperties()
		{
			this.BorderColor.Default = InheritedValue;
			this.BorderColor.Left = InheritedValue;
			this.BorderColor.Right = InheritedValue;
			this.BorderColor.Top = InheritedValue;
			this.BorderColor.Bottom = InheritedValue;
			this.BorderStyle.Default = InheritedValue;
			this.BorderStyle.Left = InheritedValue;
			this.BorderStyle.Right = InheritedValue;
			this.BorderStyle.Top = InheritedValue;
			this.BorderStyle.Bottom = InheritedValue;
			this.BorderWidth.Default = InheritedValue;
			this.BorderWidth.Left = InheritedValue;
			this.BorderWidth.Right = InheritedValue;
			this.BorderWidth.Top = InheritedValue;
			this.BorderWidth.Bottom = InheritedValue;
			this.BackgroundImage.Source = ImageSource.Inherited;
			this.BackgroundImage.Value = InheritedValue;
			this.BackgroundImage.MIMEType = InheritedValue;
			this.BackgroundImage.BackgroundRepeat = InheritedValue;
			this.BackgroundColor = InheritedValue;
			this.BackgroundGradientType = InheritedValue;
			this.BackgroundGradientEndColor = InheritedValue;
			this.BackgroundHatchType = InheritedValue;
			this.ShadowOffset = InheritedValue;
			this.FontFamily = InheritedValue;
			this.FontSize = InheritedValue;
			this.FontStyle = InheritedValue;
			this.FontWeight = InheritedValue;
			this.Format = InheritedValue;
			this.TextDecoration = InheritedValue;
			this.TextAlign = InheritedValue;
			this.VerticalAlign = InheritedValue;
			this.Color = InheritedValue;
			this.PaddingBottom = InheritedValue;
			this.PaddingLeft = InheritedValue;
			this.PaddingRight = InheritedValue;
			this.PaddingTop = InheritedValue;
			this.LineHeight = InheritedValue;
			this.HeadingLevel = InheritedValue;
			this.CharacterSpacing = InheritedValue;
			this.WrapMode = InheritedValue;
			this.TextJustify = InheritedValue;
			this.ShrinkToFit = InheritedValue;
			this.MinCondenseRate = InheritedValue;
			this.Angle = InheritedValue;
			this.Calendar = InheritedValue;
			this.Direction = InheritedValue;
			this.WritingMode = InheritedValue;
			this.UnicodeBiDi = InheritedValue;
			this.NumeralVariant = InheritedValue;
			this.NumeralLanguage = InheritedValue;
			this.Language = InheritedValue;
			this.NumberingStyle = InheritedValue;
			this.MaxLevel = InheritedValue;
			this.LabelExpression = InheritedValue;
			this.LeadingChar = InheritedValue;
			this.TextIndent = InheritedValue;
			this.LineSpacing = InheritedValue;
			this.UprightInVerticalText = InheritedValue;
		}

		/// <summary>
		/// Gets or sets <see cref="Style"/> name.
		/// </summary>
		public string Name
		{
			// The value is trimmed before the comparison, so whitespace-only names are refused
			// too. Example: "  " throws ArgumentException, while " A " is accepted and stored
			// untrimmed.
			get { return _name; }
			set
			{
				if (value == null || value.Trim() == string.Empty)
				{
					throw new ArgumentException("Style's name can't be empty");
				}
				_name = value;
			}
		}

		/// <summary>
		/// Gets or sets name of parent <see cref="Style"/>.
		/// </summary>
		internal string ParentName
		{
			// Kept as a separate field from ParentStyle; this class does not sync the two. Equals
			// compares it as text.
			get
			{
				return _parentName;
			}
			set { _parentName = value; }
		}

		/// <summary>
		/// Gets or sets parent style.
		/// </summary>
		public Style ParentStyle
		{
			// Settable reference to another Style. Equals compares it by identity and Clone shares
			// it.
			get
			{
				return _parent;
			}
			set { _parent = value; }
		}

		/// <summary>
		/// Gets type of the <see cref="Style"/>.
		/// </summary>
		public StyleType Type
		{
			get
			{
				return _type;
			}
			// Only code in the same assembly can change the type after construction.
			internal set
			{
				_type = value;
			}
		}

		/// <summary>
		/// Gets the list of all <see cref="ExpressionInfo"/> defined in the style.
		/// </summary>
		/// <returns>List of all <see cref="ExpressionInfo"/> defined in the style.</returns>
		public ExpressionInfo[] GetExpressions()
		{
			// Collects every expression field, plus the expression members of the four composite
			// parts, into a new array on each call. BackgroundImage.Source, Name, ParentName,
			// ParentStyle and Type are not expressions and are left out. Entries may be null,
			// which GetHashCode skips.
			return new[]
					{
						_backgroundColor,
						_backgroundGradientType,
						_backgroundGradientEndColor,
						_fontStyle,
						_fontFamily,
						_fontSize,
						_fontWeight,
						_format,
						_textDecoration,
						_textAlign,
						_verticalAlign,
						_color,
						_paddingLeft,
						_paddingRight,
						_paddingTop,
						_paddingBottom,
						_lineHeight,
						_direction,
						_wrapMode,
						_writingMode,
						_uprightInVerticalText,
						_language,
						_unicodeBiDi,
						_calendar,
						_numeralLanguage,
						_numeralVariant,
						_borderStyle.Default,
						_borderStyle.Left,
						_borderStyle.Right,
						_borderStyle.Top,
						_borderStyle.Bottom,
						_borderColor.Default,
						_borderColor.Left,
						_borderColor.Right,
						_borderColor.Top,
						_borderColor.Bottom,
						_borderWidth.Default,
						_borderWidth.Left,
						_borderWidth.Right,
						_borderWidth.Top,
						_borderWidth.Bottom,
						_backgroundImage.Value,
						_backgroundImage.MIMEType,
						_backgroundImage.BackgroundRepeat,
						_textJustify,
						_lineSpacing,
						_characterSpacing,
						_headingLevel,
						_shrinkToFit,
						_minCondenseRate,
						_angle,
						_numberingStyle,
						_maxLevel,
						_labelExpression,
						_leadingChar,
						_textIndent,
						_backgroundHatchType,
						_shadowOffset,
						_styleName 
					};
		}

		/// <summary>
		/// Validates <see cref="Style"/> to ensure it conforms RDL specification.
		/// </summary>
		/// <param name="context"><see cref="ValidationContext"/> in which validation is processed.</param>
		/// <returns>An array of <see cref="ValidationEntry"/>, containing all errors/warnings added to validation context.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			// Validation cannot run without a context, so a null one fails at once.
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			// Collects entries from AddWarning and from the composite parts.
			// ToArray(typeof(ValidationEntry)) at the end requires every collected element to be a
			// ValidationEntry.
			ArrayList al = new ArrayList();
			// Each call passes the property value, the key "InvalidUnnamedElementExpression", the
			// arguments (element "Style", the property name and the value) and this style. Whether
			// an entry is added is decided inside AddWarning.
			ReportComponentChecks.AddWarning(BackgroundColor, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "BackgroundColor", BackgroundColor }, this);
			ReportComponentChecks.AddWarning(BackgroundGradientType, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "BackgroundGradientType", BackgroundGradientType }, this);
			ReportComponentChecks.AddWarning(BackgroundGradientEndColor, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "BackgroundGradientEndColor", BackgroundGradientEndColor }, this);
			ReportComponentChecks.AddWarning(FontStyle, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "FontStyle", FontStyle }, this);
			ReportComponentChecks.AddWarning(FontFamily, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "FontFamily", FontFamily }, this);
			ReportComponentChecks.AddWarning(FontSize, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "FontSize", FontSize }, this);
			ReportComponentChecks.AddWarning(FontWeight, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "FontWeight", FontWeight }, this);
			ReportComponentChecks.AddWarning(Format, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "Format", Format }, this);
			ReportComponentChecks.AddWarning(TextDecoration, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "TextDecoration", TextDecoration }, this);
			ReportComponentChecks.AddWarning(TextAlign, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "TextAlign", TextAlign }, this);
			ReportComponentChecks.AddWarning(VerticalAlign, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "VerticalAlign", VerticalAlign }, this);
			ReportComponentChecks.AddWarning(Color, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "Color", Color }, this);
			ReportComponentChecks.AddWarning(PaddingLeft, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "PaddingLeft", PaddingLeft }, this);
			ReportComponentChecks.AddWarning(PaddingRight, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "PaddingRight", PaddingRight }, this);
			ReportComponentChecks.AddWarning(PaddingTop, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "PaddingTop", PaddingTop }, this);
			ReportComponentChecks.AddWarning(PaddingBottom, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "PaddingBottom", PaddingBottom }, this);
			ReportComponentChecks.AddWarning(LineHeight, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "LineHeight", LineHeight }, this);
			ReportComponentChecks.AddWarning(Direction, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "Direction", Direction }, this);
			ReportComponentChecks.AddWarning(WritingMode, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "WritingMode", WritingMode }, this);
			ReportComponentChecks.AddWarning(UprightInVerticalText, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "UprightInVerticalText", UprightInVerticalText }, this);
			ReportComponentChecks.AddWarning(Language, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "Language", Language }, this);
			ReportComponentChecks.AddWarning(UnicodeBiDi, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "UnicodeBiDi", UnicodeBiDi }, this);
			ReportComponentChecks.AddWarning(Calendar, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "Calendar", Calendar }, this);
			ReportComponentChecks.AddWarning(NumeralLanguage, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "NumeralLanguage", NumeralLanguage }, this);
			ReportComponentChecks.AddWarning(NumeralVariant, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "NumeralVariant", NumeralVariant }, this);
			ReportComponentChecks.AddWarning(TextJustify, al, context, "InvalidUnnamedElementExpression",
								   new object[] { "Style", "TextJustify", TextJustify }, this);
			ReportComponentChecks.AddWarning(HeadingLevel, al, context, "InvalidUnnamedElementExpression", new object[] { "Style", "HeadingLevel", HeadingLevel }, this);
			ReportComponentChecks.AddWarning(ShrinkToFit, al, context, "InvalidUnnamedElementExpression", new object[] { "Style", "ShrinkToFit", ShrinkToFit }, this);
			ReportComponentChecks.AddWarning(MinCondenseRate, al, context, "InvalidUnnamedElementExpression", new object[] { "Style", "MinCondenseRate", MinCondenseRate }, this);
			ReportComponentChecks.AddWarning(Angle, al, context, "InvalidUnnamedElementExpression", new object[] { "Style", "Angle", Angle }, this);
			ReportComponentChecks.AddWarning(NumberingStyle, al, context, "InvalidUnnamedElementExpression", new object[] { "Style", "NumberingStyle", NumberingStyle }, this);
			ReportComponentChecks.AddWarning(MaxLevel, al, context, "InvalidUnnamedElementExpression", new object[] { "Style", "MaxLevel", MaxLevel }, this);
			// LabelExpression is reported under the name "Label" rather than under its property
			// name.
			ReportComponentChecks.AddWarning(LabelExpression, al, context, "InvalidUnnamedElementExpression", new object[] { "Style", "Label", LabelExpression }, this);
			ReportComponentChecks.AddWarning(LeadingChar, al, context, "InvalidUnnamedElementExpression", new object[] { "Style", "LeadingChar", LeadingChar }, this);
			ReportComponentChecks.AddWarning(TextIndent, al, context, "InvalidUnnamedElementExpression", new object[] { "Style", "TextIndent", TextIndent }, this);
			ReportComponentChecks.AddWarning(LineSpacing, al, context, "InvalidUnnamedElementExpression", new object[] { "Style", "LineSpacing", LineSpacing }, this);
			ReportComponentChecks.AddWarning(CharacterSpacing, al, context, "InvalidUnnamedElementExpression", new object[] { "Style", "CharacterSpacing", CharacterSpacing }, this);
			ReportComponentChecks.AddWarning(BackgroundHatchType, al, context, "InvalidUnnamedElementExpression", new object[] { "Style", "BackgroundHatchType", BackgroundHatchType }, this);

			// Each composite part validates itself. Its entries follow the scalar ones, in the
			// order color, style, width, then background image.
			al.AddRange(BorderColor.Validate(context));
			al.AddRange(BorderStyle.Validate(context));
			al.AddRange(BorderWidth.Validate(context));
			al.AddRange(BackgroundImage.Validate(context));

			return (ValidationEntry[])al.ToArray(typeof(ValidationEntry));
		}

		/// <summary>
		/// Starts from the runtime type's hash code and XORs in the hash of each non-null
		/// expression from GetExpressions. Example: with a type hash of 8 and only two non-null
		/// expressions hashing to 6 and 3, the result is 8 ^ 6 ^ 3 = 13. Name, parent and type do
		/// not feed in.
		/// </summary>
		public override int GetHashCode()
		{
			return GetExpressions().Where(expression => expression != null).Aggregate(GetType().GetHashCode(), (current, expression) => current ^ expression.GetHashCode());
		}

		/// <summary>
		/// Returns false for null or for a non-Style argument, because the as cast yields null.
		/// Otherwise it compares each expression field with ==, Name and ParentName as strings,
		/// Type, and the parent by reference, so a parent that is equal but is another instance
		/// makes the styles unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			Style style = obj as Style;
			return style != null
				   && _backgroundColor == style.BackgroundColor
				   && _backgroundGradientType == style.BackgroundGradientType
				   && _backgroundGradientEndColor == style.BackgroundGradientEndColor
				   && _fontStyle == style.FontStyle
				   && _fontFamily == style.FontFamily
				   && _fontSize == style.FontSize
				   && _fontWeight == style.FontWeight
				   && _format == style.Format
				   && _textDecoration == style.TextDecoration
				   && _textAlign == style.TextAlign
				   && _verticalAlign == style.VerticalAlign
				   && _paddingLeft == style.PaddingLeft
				   && _paddingRight == style.PaddingRight
				   && _paddingTop == style.PaddingTop
				   && _paddingBottom == style.PaddingBottom
				   && _lineHeight == style.LineHeight
				   && _direction == style.Direction
				   && _writingMode == style.WritingMode
				   && _uprightInVerticalText == style.UprightInVerticalText
				   && _language == style.Language
				   && _unicodeBiDi == style.UnicodeBiDi
				   && _calendar == style.Calendar
				   && _numeralLanguage == style.NumeralLanguage
				   && _numeralVariant == style.NumeralVariant
				   && _borderStyle.Default == style.BorderStyle.Default
				   && _borderStyle.Left == style.BorderStyle.Left
				   && _borderStyle.Right == style.BorderStyle.Right
				   && _borderStyle.Top == style.BorderStyle.Top
				   && _borderStyle.Bottom == style.BorderStyle.Bottom
				   && _borderColor.Default == style.BorderColor.Default
				   && _borderColor.Left == style.BorderColor.Left
				   && _borderColor.Right == style.BorderColor.Right
				   && _borderColor.Top == style.BorderColor.Top
				   && _borderColor.Bottom == style.BorderColor.Bottom
				   && _borderWidth.Default == style.BorderWidth.Default
				   && _borderWidth.Left == style.BorderWidth.Left
				   && _borderWidth.Right == style.BorderWidth.Right
				   && _borderWidth.Top == style.BorderWidth.Top
				   && _borderWidth.Bottom == style.BorderWidth.Bottom
				   && _backgroundImage.Value == style.BackgroundImage.Value
				   && _backgroundImage.MIMEType == style.BackgroundImage.MIMEType
				   && _backgroundImage.BackgroundRepeat == style.BackgroundImage.BackgroundRepeat
				   && _textJustify == style.TextJustify
				   && _lineSpacing == style.LineSpacing
				   && _characterSpacing == style.CharacterSpacing
				   && _headingLevel == style.HeadingLevel
				   && _shrinkToFit == style.ShrinkToFit
				   && _minCondenseRate == style._minCondenseRate
				   && _angle == style.Angle
				   && _numberingStyle == style.NumberingStyle
				   && _maxLevel == style.MaxLevel
				   && _labelExpression == style.LabelExpression
				   && _leadingChar == style.LeadingChar
				   && _textIndent == style.TextIndent
				   && _backgroundHatchType == style.BackgroundHatchType
				   && _shadowOffset == style.ShadowOffset
				   && _color == style.Color
				   && _wrapMode == style.WrapMode
				   && _styleName == style.StyleName
				   && _name == style.Name
				   && ReferenceEquals(_parent, style.ParentStyle)
				   && _parentName == style.ParentName
				   && _type == style.Type;
		}

		/// <summary>
		/// Merges two styles so that empty values are replaced with not empty counterparts.
		/// </summary>
		/// <param name="local">Style to replace.</param>
		/// <param name="external">External style which provides replacement values.</param>
		/// <returns>A style which is the combination of both styles.</returns>
		public static Style Merge(Style local, Style external)
		{
			// The local style is required, since every merged value starts from it.
			if (local == null)
			{
				throw new ArgumentNullException("local");
			}
			// A missing external style means the shared DefaultStyle, where every merged property
			// has an explicit value. Because that one instance is shared, writing to its
			// properties changes every later merge that passes a null external style.
			if (external == null)
			{
				//merges with default style
				external = DefaultStyle;
			}

			// Picks the local value unless it is the inheritance marker, in which case the
			// external value is used. Example: a local FontSize of "Inherit" with an external
			// "12pt" gives "12pt", while a local "14pt" gives "14pt" whatever the external value
			// is.
			Func<Func<Style, ExpressionInfo>, ExpressionInfo> getValue = getter =>
			{
				var localValue = getter(local);
				return localValue.IsInheritedValue() ? getter(external) : localValue;
			};

			// Builds a new style whose setters re-check each chosen value. Only one fallback step
			// is applied, so a value inherited in both styles stays inherited. Chosen values are
			// the same ExpressionInfo references as in the inputs. Name, ParentStyle, ParentName,
			// Type and StyleName keep the values of a new instance. BackgroundImage.Source is an
			// enum rather than an expression, so it is picked by comparing against
			// ImageSource.Inherited instead of through getValue.
			return new Style
			{
				BackgroundColor = getValue(s => s.BackgroundColor),
				BackgroundGradientType = getValue(s => s.BackgroundGradientType),
				BackgroundGradientEndColor = getValue(s => s.BackgroundGradientEndColor),
				BackgroundHatchType = getValue(s => s.BackgroundHatchType),
				ShadowOffset = getValue(s => s.ShadowOffset),
				FontStyle = getValue(s => s.FontStyle),
				FontFamily = getValue(s => s.FontFamily),
				FontSize = getValue(s => s.FontSize),
				FontWeight = getValue(s => s.FontWeight),
				Format = getValue(s => s.Format),
				TextDecoration = getValue(s => s.TextDecoration),
				TextAlign = getValue(s => s.TextAlign),
				VerticalAlign = getValue(s => s.VerticalAlign),
				Color = getValue(s => s.Color),
				PaddingLeft = getValue(s => s.PaddingLeft),
				PaddingTop = getValue(s => s.PaddingTop),
				PaddingRight = getValue(s => s.PaddingRight),
				PaddingBottom = getValue(s => s.PaddingBottom),
				Direction = getValue(s => s.Direction),
				WrapMode = getValue(s => s.WrapMode),
				WritingMode = getValue(s => s.WritingMode),
				UprightInVerticalText = getValue(s => s.UprightInVerticalText),
				Language = getValue(s => s.Language),
				UnicodeBiDi = getValue(s => s.UnicodeBiDi),
				Calendar = getValue(s => s.Calendar),
				NumeralLanguage = getValue(s => s.NumeralLanguage),
				NumeralVariant = getValue(s => s.NumeralVariant),
				LineSpacing = getValue(s => s.LineSpacing),
				CharacterSpacing = getValue(s => s.CharacterSpacing),
				TextJustify = getValue(s => s.TextJustify),
				LineHeight = getValue(s => s.LineHeight),
				HeadingLevel = getValue(s => s.HeadingLevel),
				ShrinkToFit = getValue(s => s.ShrinkToFit),
				MinCondenseRate = getValue(s => s.MinCondenseRate),
				Angle = getValue(s => s.Angle),
				NumberingStyle = getValue(s => s.NumberingStyle),
				MaxLevel = getValue(s => s.MaxLevel),
				LabelExpression = getValue(s => s.LabelExpression),
				LeadingChar = getValue(s => s.LeadingChar),
				TextIndent = getValue(s => s.TextIndent),
				BorderColor =
				{
					Default = getValue(s => s.BorderColor.Default),
					Left = getValue(s => s.BorderColor.Left),
					Right = getValue(s => s.BorderColor.Right),
					Top = getValue(s => s.BorderColor.Top),
					Bottom = getValue(s => s.BorderColor.Bottom)
				},
				BorderStyle =
				{
					Default = getValue(s => s.BorderStyle.Default),
					Left = getValue(s => s.BorderStyle.Left),
					Right = getValue(s => s.BorderStyle.Right),
					Top = getValue(s => s.BorderStyle.Top),
					Bottom = getValue(s => s.BorderStyle.Bottom)
				},
				BorderWidth =
				{
					Default = getValue(s => s.BorderWidth.Default),
					Left = getValue(s => s.BorderWidth.Left),
					Right = getValue(s => s.BorderWidth.Right),
					Top = getValue(s => s.BorderWidth.Top),
					Bottom = getValue(s => s.BorderWidth.Bottom)
				},
				BackgroundImage =
				{
					Value = getValue(s => s.BackgroundImage.Value),
					MIMEType = getValue(s => s.BackgroundImage.MIMEType),
					BackgroundRepeat = getValue(s => s.BackgroundImage.BackgroundRepeat),
					Source = local.BackgroundImage.Source == ImageSource.Inherited ? external.BackgroundImage.Source : local.BackgroundImage.Source
				}
			};
		}
	}
}
