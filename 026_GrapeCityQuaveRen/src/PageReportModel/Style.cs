using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Specifies collection of item's style information.
	/// </summary>
	[Serializable]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This class has a lot of properties")]
	[SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Cannot be overcome for this type.")]
	public sealed class Style : IExpressionSource, IValidateable, ICloneable
	{
		/// <summary>
		/// Defines the default value for font-family
		/// </summary>
		public const string FontFamilyDefault = "Arial";

		/// <summary>
		/// Defines the default value for font-style
		/// </summary>
		public const string FontStyleDefault = "Normal";

		/// <summary>
		/// Defines the default value for font-size
		/// </summary>
		public const string FontSizeDefault = "10pt";

		/// <summary>
		/// Defines the default value for font-weight
		/// </summary>
		public const string FontWeightDefault = "Normal";

		/// <summary>
		/// Defines the default value for text-align
		/// </summary>
		public const string TextAlignDefault = "General";

		/// <summary>
		/// Defines the default value for text-decoration
		/// </summary>
		public const string TextDecorationDefault = "None";

		/// <summary>
		/// Defines the default value for shadow-offset
		/// </summary>
		public const string ShadowOffsetDefault = "0pt";

		/// <summary>
		/// Defines the default value for direction
		/// </summary>
		public const string DirectionDefault = "LTR";

		/// <summary>
		/// Defines the default value for color
		/// </summary>
		public const string ColorDefault = "Black";

		/// <summary>
		/// Defines the default value for vertical-align
		/// </summary>
		public const string VerticalAlignDefault = "Top";

		/// <summary>
		/// Defines the default value for background-gradient-type
		/// </summary>
		public const string BackgroundGradientTypeDefault = "None";

		/// <summary>
		/// Defines the default value for background-gradient-end-color
		/// </summary>
		public const string BackgroundGradientEndColorDefault = "";

		/// <summary>
		/// Defines the default value for background-color
		/// </summary>
		public const string BackgroundColorDefault = "";

		/// <summary>
		/// Defines the default value for border-color
		/// </summary>
		public const string BorderColorDefault = "Black";

		/// <summary>
		/// Defines the default value for writing-mode
		/// </summary>
		public const string WritingModeDefault = "lr-tb";

		/// <summary>
		/// Defines the default value for border-style
		/// </summary>
		public const string BorderStyleDefault = "None";

		/// <summary>
		/// Defines the default value for border-style for line
		/// </summary>
		public const string LineBorderStyleDefault = "Solid";

		/// <summary>
		/// Defines the default value for border-width
		/// </summary>
		public const string BorderWidthDefault = "1pt";

		/// <summary>
		/// Defines the default value for heading level
		/// </summary>
		public const string HeadingLevelDefault = "0";

		/// <summary>
		/// Defines the default value for shrink-to-fit
		/// </summary>
		public const string ShrinkToFitDefault = "False";

		/// <summary>
		/// Defines the default value for min-condense-rate
		/// </summary>
		public const string MinCondenseRateDefault = "100";

		/// <summary>
		/// Defines the default value for angle
		/// </summary>
		public const string AngleDefault = "0";

		/// <summary>
		/// Defines the default value for numbering-style
		/// </summary>
		public const string NumberingStyleDefault = "None";

		/// <summary>
		/// Defines the default value for max-level
		/// </summary>
		public const string MaxLevelDefault = "0";

		/// <summary>
		/// Defines the default value for label-expression
		/// </summary>
		public const string LabelExpressionDefault = "=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber";

		/// <summary>
		/// Defines the default value for leading-char
		/// </summary>
		public const string LeadingCharDefault = "";

		/// <summary>
		/// Defines the default value for text-indent
		/// </summary>
		public const string TextIndentDefault = "0.5in";
		
		/// <summary>
		/// Defines the default value for wrap-mode
		/// </summary>
		public const string WrapModeDefault = "WordWrap";

		/// <summary>
		/// Defines the default value for character-spacing
		/// </summary>
		public const string CharacterSpacingDefault = "0in";

		/// <summary>
		/// Defines the default value for text-justify
		/// </summary>
		public const string TextJustifyDefault = "Auto";

		/// <summary>
		/// Defines the value that marks a property as inherited
		/// </summary>
		public const string InheritedValue = "Inherit";

		/// <summary>
		/// Parent style this one inherits from. It is copied by reference in Clone and compared by
		/// reference in Equals.
		/// </summary>
		private Style _parent;
		private StyleType _type;

		/// <summary>
		/// These bounds feed the setters' Validator2 calls. A value outside the range is rejected
		/// when it is assigned, not later when the style is validated.
		/// </summary>
		private static readonly Length MinFontSize = new Length("1pt");
		private static readonly Length MaxFontSize = new Length("200pt");
		private static readonly Length MinPadding = new Length("0pt");
		private static readonly Length MaxPadding = new Length("1000pt");
		private static readonly Length MinLineHeight = new Length("1pt");
		private static readonly Length MaxLineHeight = new Length("1000pt");
		/// <summary>
		/// Defines the minimum value for text-indent
		/// </summary>
		public static readonly Length MinTextIndent = new Length("0.1in");
		private static readonly Length MaxTextIndent = new Length("10in");

		/// <summary>
		/// Defines the default style for report.
		/// </summary>
		public static readonly Style DefaultStyle = CreateDefaultStyle();

		private const int MinHeadingLevel = 0;
		/// <summary>
		/// With int.MaxValue as the upper bound, the only real rule is that the value is not
		/// negative.
		/// </summary>
		private const int MaxHeadingLevel = int.MaxValue;

		private const int MinMaxLevel = 0;
		private const int MaxMaxLevel = int.MaxValue;

		/// <summary>
		/// The four composite parts are created per instance and owned by this style. Their
		/// properties have only getters, so callers change them in place rather than replacing
		/// them.
		/// </summary>
		private BorderColor _borderColor = new BorderColor();
		private BorderStyle _borderStyle = new BorderStyle();
		private BorderWidth _borderWidth = new BorderWidth();
		private BackgroundImage _backgroundImage = new BackgroundImage();

		/// <summary>
		/// Every property starts as InheritedValue, which marks it as not set locally. Merge and
		/// the setters' validation skip checks for that marker. StyleName instead starts empty, so
		/// it is never treated as inherited.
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
		private ExpressionInfo _styleName = ExpressionInfo.EmptyString;
		private string _name = string.Empty;
		private string _parentName = string.Empty;

		/// <summary>
		/// Creates new instance of the <see cref="Style"/> class.
		/// </summary>
		public Style()
		{
		}

		/// <summary>
		/// Creates new instance of the <see cref="Style"/> class.
		/// </summary>
		public Style(string name, Style parent, StyleType type, bool isLineStyle = false) : this()
		{
			_name = name;
			_parent = parent;
			_type = type;
		}

		/// <summary>
		/// Creates new instance of the default style.
		/// </summary>
		public static Style CreateDefaultStyle(bool isLineStyle = false)
		{
			// The nested initialisers for BackgroundImage and the border parts fill in the
			// instances that already exist on the new style. They do not assign new objects,
			// because those properties have no setter.
			return new Style
			{
				BackgroundColor = ExpressionInfo.EmptyString,
				BackgroundGradientType = ExpressionInfo.Parse(BackgroundGradientTypeDefault),
				BackgroundGradientEndColor = ExpressionInfo.EmptyString,
				BackgroundHatchType = ExpressionInfo.Parse(BackgroundHatchTypes.Default.ToString()),
				ShadowOffset = ExpressionInfo.Parse(ShadowOffsetDefault),
				FontStyle = ExpressionInfo.Parse(PageReportModel.FontStyle.Normal.ToString()),
				FontFamily = ExpressionInfo.Parse(FontFamilyDefault),
				FontSize = ExpressionInfo.Parse(FontSizeDefault),
				FontWeight = ExpressionInfo.Parse(PageReportModel.FontWeight.Normal.ToString()),
				Format = ExpressionInfo.EmptyString,
				TextDecoration = ExpressionInfo.Parse(PageReportModel.TextDecoration.None.ToString()),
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
				Calendar = ExpressionInfo.Parse("Gregorian"),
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
				NumberingStyle = ExpressionInfo.Parse("None"),
				MaxLevel = ExpressionInfo.Parse(MaxLevelDefault),
				LabelExpression = ExpressionInfo.Parse(LabelExpressionDefault),
				LeadingChar = ExpressionInfo.Parse(LeadingCharDefault),
				TextIndent = ExpressionInfo.Parse(TextIndentDefault),
				BackgroundImage =
				{
					Source = ImageSource.External,
					Value = ExpressionInfo.EmptyString,
					MIMEType = ExpressionInfo.EmptyString,
					BackgroundRepeat = ExpressionInfo.Parse("Repeat")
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
					Default = isLineStyle ? ExpressionInfo.Parse(LineBorderStyleDefault) : ExpressionInfo.Parse("None"),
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

		#region ICloneable Members

		/// <summary>
		/// Shallow for the ExpressionInfo fields and the parent, which are shared with the clone.
		/// Deep for the four composite parts, so that editing a border on the clone does not change
		/// the source. Fields are written directly, which bypasses setter validation.
		/// </summary>
		object ICloneable.Clone()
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
				_borderColor = (BorderColor) ((ICloneable) _borderColor).Clone(),
				_borderStyle = (BorderStyle) ((ICloneable) _borderStyle).Clone(),
				_borderWidth = (BorderWidth) ((ICloneable) _borderWidth).Clone(),
				_backgroundImage = (BackgroundImage) ((ICloneable) _backgroundImage).Clone()
			};
		}

		#endregion
		#region Properties

		/// <summary>
		/// Gets all border color's properties.
		/// </summary>
		public BorderColor BorderColor
		{
			get { return _borderColor; }
		}

		/// <summary>
		/// Gets all border style's properties.
		/// </summary>
		public BorderStyle BorderStyle
		{
			get { return _borderStyle; }
		}

		/// <summary>
		/// Gets all border width's properties.
		/// </summary>
		public BorderWidth BorderWidth
		{
			get { return _borderWidth; }
		}

		/// <summary>
		/// Gets or sets background color.
		/// </summary>
		[ExpressionBaseType(typeof(System.Drawing.Color))]
		public ExpressionInfo BackgroundColor
		{
			get { return _backgroundColor; }
			set { _backgroundColor = value; }
		}

		/// <summary>
		/// Gets or sets the gradient type of the runtime target element's background.
		/// </summary>
		[ExpressionBaseType(typeof(BackgroundGradientType))]
		public ExpressionInfo BackgroundGradientType
		{
			get { return _backgroundGradientType; }
			set
			{
				// Each validating setter skips its check for the inherited marker. This is what
				// lets ResetProperties and Merge write "Inherit" into range-checked properties
				// such as FontSize.
				if (!value.IsInheritedValue())
					Validator2.ValidateEnum(value, typeof(BackgroundGradientType));
				_backgroundGradientType = value;
			}
		}

		/// <summary>
		/// Gets or sets the colorB for a two-color background gradient.
		/// </summary>
		[ExpressionBaseType(typeof(System.Drawing.Color))]
		public ExpressionInfo BackgroundGradientEndColor
		{
			get { return _backgroundGradientEndColor; }
			set { _backgroundGradientEndColor = value; }
		}

		/// <summary>
		/// Gets all background image's properties.
		/// </summary>
		public BackgroundImage BackgroundImage
		{
			get { return _backgroundImage; }
		}

		/// <summary>
		/// Gets or sets value which indicates whether the font style on a text is normal, italic, or oblique.
		/// </summary>
		[ExpressionBaseType(typeof(FontStyle))]
		public ExpressionInfo FontStyle
		{
			get { return _fontStyle; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateEnum(value, typeof(FontStyle));
				_fontStyle = value;
			}
		}

		/// <summary>
		/// Gets or sets value which indicates the font that can be used to display object's text.
		/// </summary>
		public ExpressionInfo FontFamily 
		{ 
			get { return _fontFamily; }
			set { _fontFamily = value; }
		}

		/// <summary>
		/// Gets or sets value which indicates the size of the font used to display the text.
		/// </summary>
		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo FontSize
		{
			get { return _fontSize; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateLength(value, MinFontSize, MaxFontSize);
				_fontSize = value;
			}
		}

		/// <summary>
		/// Gets or sets value which indicates whether the font is normal or bold/bolder and if bolder by how much.
		/// </summary>
		[ExpressionBaseType(typeof(FontWeight))]
		public ExpressionInfo FontWeight
		{
			get { return _fontWeight; }
			set
			{
				// Only constant values are normalised here. Expression values go straight to
				// ValidateEnum.
				if (!value.IsInheritedValue())
				{
					// A constant is parsed case-insensitively and stored again as the enum's own
					// spelling. For example, "bold" becomes "Bold", so the value written back
					// matches the enum name exactly.
					if (value.IsConstant)
					{
						try
						{
							//katmai formats tend to be all lower-case, which doesn't round-trip on the enum.
							var fontWeight = (string) Convert.ToString(Enum.Parse(typeof (FontWeight), (string) value, true), CultureInfo.InvariantCulture);
							// The result is stored only when the round-trip gives text. Otherwise
							// the original value is kept and validated as is.
							if (!string.IsNullOrEmpty(fontWeight))
								value = ExpressionInfo.FromString(fontWeight);
						}
						catch (ArgumentException)
						{
							throw new InvalidEnumArgumentException(string.Format(Resources.InvalidEnumValue, value, "FontWeight"));
						}
					}
					Validator2.ValidateEnum(value, typeof(FontWeight));
				}
				_fontWeight = value;
			}
		}

		/// <summary>
		/// Gets or sets text formatting string.
		/// </summary>
		public ExpressionInfo Format 
		{
			get { return _format; } 
			set { _format = value; }
		}

		/// <summary>
		/// Gets or sets text decoration (<see cref="TextDecoration" />).
		/// </summary>
		[ExpressionBaseType(typeof(TextDecoration))]
		public ExpressionInfo TextDecoration
		{
			get { return _textDecoration; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateEnum(value, typeof(TextDecoration));
				_textDecoration = value;
			}
		}

		/// <summary>
		/// Specifies text alignment (<see cref="TextAlign" />).
		/// </summary>
		[ExpressionBaseType(typeof(TextAlign))]
		public ExpressionInfo TextAlign
		{
			get { return _textAlign; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateEnum(value, typeof(TextAlign));
				_textAlign = value;
			}
		}

		/// <summary>
		/// Gets or sets vertical alignment for text (<see cref="VerticalAlign" />).
		/// </summary>
		[ExpressionBaseType(typeof(VerticalAlign))]
		public ExpressionInfo VerticalAlign
		{
			get { return _verticalAlign; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateEnum(value, typeof(VerticalAlign));
				_verticalAlign = value;
			}
		}

		/// <summary>
		/// Gets or sets color for text and border.
		/// </summary>
		[ExpressionBaseType(typeof(System.Drawing.Color))]
		public ExpressionInfo Color
		{
			get { return _color; }
			set { _color = value; }
		}

		/// <summary>
		/// Gets or sets left padding.
		/// </summary>
		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo PaddingLeft
		{
			get { return _paddingLeft; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateLength(value, MinPadding, MaxPadding);
				_paddingLeft = value;
			}
		}

		/// <summary>
		/// Gets or sets right padding.
		/// </summary>
		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo PaddingRight
		{
			get { return _paddingRight; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateLength(value, MinPadding, MaxPadding);
				_paddingRight = value;
			}
		}

		/// <summary>
		/// Gets or sets top padding.
		/// </summary>
		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo PaddingTop
		{
			get { return _paddingTop; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateLength(value, MinPadding, MaxPadding);
				_paddingTop = value;
			}
		}

		/// <summary>
		/// Gets or sets bottom padding.
		/// </summary>
		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo PaddingBottom
		{
			get { return _paddingBottom; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateLength(value, MinPadding, MaxPadding);
				_paddingBottom = value;
			}
		}

		/// <summary>
		/// Gets or sets line height.
		/// </summary>
		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo LineHeight
		{
			get { return _lineHeight; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateLength(value, MinLineHeight, MaxLineHeight);
				_lineHeight = value;
			}
		}

		/// <summary>
		/// Gets or sets line spacing.
		/// </summary>
		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo LineSpacing
		{
			get { return _lineSpacing; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateLength(value);
				_lineSpacing = value;
			}
		}

		/// <summary>
		/// Gets or sets character spacing.
		/// </summary>
		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo CharacterSpacing
		{
			get { return _characterSpacing; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateLength(value);
				_characterSpacing = value;
			}
		}

		/// <summary>
		/// Gets or sets text justification.
		/// </summary>
		[ExpressionBaseType(typeof(TextJustify))]
		public ExpressionInfo TextJustify
		{
			get { return _textJustify; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateEnum(value, typeof(TextJustify));
				_textJustify = value;
			}
		}

		/// <summary>
		/// Stores direction of writing of the text.
		/// </summary>
		[ExpressionBaseType(typeof(Direction))]
		public ExpressionInfo Direction
		{
			get { return _direction; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateEnum(value, typeof(Direction));
				_direction = value;
			}
		}

		/// <summary>
		/// Gets or sets wrap mode.
		/// </summary>
		[ExpressionBaseType(typeof(WrapMode))]
		public ExpressionInfo WrapMode
		{
			get { return _wrapMode; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateEnum(value, typeof(WrapMode));
				_wrapMode = value;
			}
		}

		/// <summary>
		/// Gets or sets writing direction of text characters placed on one line on a report design surface.
		/// </summary>
		public ExpressionInfo WritingMode
		{
			get { return _writingMode; }
			set { _writingMode = value; }
		}

		/// <summary>
		/// Gets or sets culture in which this element will be rendered.
		/// </summary>
		public ExpressionInfo Language
		{
			get { return _language; }
			set { _language = value; }
		}

		/// <summary>
		/// Gets or sets unicodeBiDi.
		/// </summary>
		public ExpressionInfo UnicodeBiDi
		{
			get { return _unicodeBiDi; }
			set { _unicodeBiDi = value; }
		}

		/// <summary>
		/// Gets or sets calendar.
		/// </summary>
		public ExpressionInfo Calendar
		{
			get { return _calendar; }
			set { _calendar = value; }
		}

		/// <summary>
		/// Gets or sets culture in which numerals will be rendered.
		/// </summary>
		public ExpressionInfo NumeralLanguage
		{
			get { return _numeralLanguage; }
			set { _numeralLanguage = value; }
		}

		/// <summary>
		/// Gets or sets numeral variant to be used to display numerals. Valid values are 1 and 7.
		/// </summary>
		public ExpressionInfo NumeralVariant
		{
			get { return _numeralVariant; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateInteger(value, 1, 7);
				_numeralVariant = value;
			}
		}

		/// <summary>
		/// Gets or sets hatch type of the runtime target element's background.
		/// </summary>
		[ExpressionBaseType(typeof(BackgroundHatchTypes))]
		public ExpressionInfo BackgroundHatchType
		{
			get { return _backgroundHatchType; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateEnum(value, typeof(BackgroundHatchTypes));
				_backgroundHatchType = value;
			}
		}

		/// <summary>
		/// Gets or sets the offset of the shadow hatch. 
		/// Valid only for the text box objects with the BackgroundHatchType.If do not set, the value is "0pt".
		/// </summary>
		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo ShadowOffset
		{
			get { return _shadowOffset; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateLength(value);
				_shadowOffset = value;
			}
		}

		#region PageReport properties

		/// <summary>
		/// Gets or sets the level of headings of text box objects. Valid only for the text box objects. The default value is 0 when not set.
		/// </summary>
		[ExpressionBaseType(typeof(int))]
		public ExpressionInfo HeadingLevel
		{
			get { return _headingLevel; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateInteger(value, MinHeadingLevel, MaxHeadingLevel);
				_headingLevel = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to shrink items outside of a tablix to fit the content.
		/// </summary>
		[ExpressionBaseType(typeof(bool))]
		public ExpressionInfo ShrinkToFit
		{
			get { return _shrinkToFit; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateBoolean(value);
				_shrinkToFit = value;
			}
		}

		/// <summary>
		/// Gets or sets the minimum amount to reduce the size of text boxes given its roles in a cutting operation.
		/// </summary>
		[ExpressionBaseType(typeof(int))]
		public ExpressionInfo MinCondenseRate
		{
			get { return _minCondenseRate; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateInteger(value, 10, 100);
				_minCondenseRate = value;
			}
		}

		/// <summary>
		/// Gets or sets the angle to rotate an object about the Z-axis in a tablix matrix context.
		/// </summary>
		[ExpressionBaseType(typeof(float))]
		public ExpressionInfo Angle
		{
			get { return _angle; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateAnyDouble(value);
				_angle = value;
			}
		}

		/// <summary>
		/// Gets or sets the numbering for a list item.
		/// </summary>
		[ExpressionBaseType(typeof(NumberingStyle))]
		public ExpressionInfo NumberingStyle
		{
			get { return _numberingStyle; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateEnum(value, typeof(NumberingStyle));
				_numberingStyle = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of list levels to display as the body is expanded. Levels are zero-base and relative.
		/// </summary>
		[ExpressionBaseType(typeof(int))]
		public ExpressionInfo MaxLevel
		{
			get { return _maxLevel; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateInteger(value, MinMaxLevel, MaxMaxLevel);
				_maxLevel = value;
			}
		}

		/// <summary>
		/// Gets or sets the expression to use to create the labels in the document map.
		/// </summary>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo LabelExpression
		{
			get { return _labelExpression; }
			set { _labelExpression = value; }
		}

		/// <summary>
		/// Gets or sets the character to display preceding items of a detail group. For example, for tab-delimited item lists, specify Chr(9).
		/// </summary>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo LeadingChar
		{
			get { return _leadingChar; }
			set { _leadingChar = value; }
		}


		/// <summary>
		/// Gets or sets the indent for text paragraphs. Valid only for the textbox objects.
		/// </summary>
		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo TextIndent
		{
			get { return _textIndent; }
			set
			{
				if (!value.IsInheritedValue())
					Validator2.ValidateLength(value, MinTextIndent, MaxTextIndent);
				_textIndent = value;
			}
		}
		#endregion

		#region Legacy border properties

		/// <summary>
		/// Gets or sets `all sides` border.
		/// </summary>
		public Border Border
		{
			// Returns a new snapshot each time. Changing the returned Border does not touch this
			// style, and changes must be made by assigning to the property.
			get { return new Border(BorderStyle.Default, BorderWidth.Default, BorderColor.Default); }
			set
			{
				// Assigning null clears all three parts of the Default side to an empty string,
				// not to InheritedValue. After that the side counts as explicitly set, and Merge
				// will not fall back to the external style for it.
				BorderWidth.Default = value == null ? ExpressionInfo.EmptyString : value.Width;
				BorderStyle.Default = value == null ? ExpressionInfo.EmptyString : value.Style;
				BorderColor.Default = value == null ? ExpressionInfo.EmptyString : value.Color;
			}
		}

		/// <summary>
		/// Gets or sets top border.
		/// </summary>
		public Border TopBorder
		{
			get { return new Border(BorderStyle.Top, BorderWidth.Top, BorderColor.Top); }
			set
			{
				BorderWidth.Top = value == null ? ExpressionInfo.EmptyString : value.Width;
				BorderStyle.Top = value == null ? ExpressionInfo.EmptyString : value.Style;
				BorderColor.Top = value == null ? ExpressionInfo.EmptyString : value.Color;
			}
		}

		/// <summary>
		/// Gets or sets bottom border.
		/// </summary>
		public Border BottomBorder
		{
			get { return new Border(BorderStyle.Bottom, BorderWidth.Bottom, BorderColor.Bottom); }
			set
			{
				BorderWidth.Bottom = value == null ? ExpressionInfo.EmptyString : value.Width;
				BorderStyle.Bottom = value == null ? ExpressionInfo.EmptyString : value.Style;
				BorderColor.Bottom = value == null ? ExpressionInfo.EmptyString : value.Color;
			}
		}

		/// <summary>
		/// Gets or sets left border.
		/// </summary>
		public Border LeftBorder
		{
			get { return new Border(BorderStyle.Left, BorderWidth.Left, BorderColor.Left); }
			set
			{
				BorderWidth.Left = value == null ? ExpressionInfo.EmptyString : value.Width;
				BorderStyle.Left = value == null ? ExpressionInfo.EmptyString : value.Style;
				BorderColor.Left = value == null ? ExpressionInfo.EmptyString : value.Color;
			}
		}

		/// <summary>
		/// Gets or sets right border.
		/// </summary>
		public Border RightBorder
		{
			get { return new Border(BorderStyle.Right, BorderWidth.Right, BorderColor.Right); }
			set
			{
				BorderWidth.Right = value == null ? ExpressionInfo.EmptyString : value.Width;
				BorderStyle.Right = value == null ? ExpressionInfo.EmptyString : value.Style;
				BorderColor.Right = value == null ? ExpressionInfo.EmptyString : value.Color;
			}
		}

		/// <summary>
		/// Name of a style.
		/// </summary>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo StyleName
		{
			get { return _styleName; }
			set { _styleName = value; }
		}

		#endregion

		/// <summary>
		/// Resets all explicitly specified properties.
		/// </summary>
		internal void ResetProperties()
		{
			// Puts every property back to the inherited marker, so that a later Merge takes all
			// values from the external style. Name, ParentName, the parent, the type and StyleName
			// are left unchanged.
			BorderColor.Default = InheritedValue;
			BorderColor.Left = InheritedValue;
			BorderColor.Right = InheritedValue;
			BorderColor.Top = InheritedValue;
			BorderColor.Bottom = InheritedValue;
			BorderStyle.Default = InheritedValue;
			BorderStyle.Left = InheritedValue;
			BorderStyle.Right = InheritedValue;
			BorderStyle.Top = InheritedValue;
			BorderStyle.Bottom = InheritedValue;
			BorderWidth.Default = InheritedValue;
			BorderWidth.Left = InheritedValue;
			BorderWidth.Right = InheritedValue;
			BorderWidth.Top = InheritedValue;
			BorderWidth.Bottom = InheritedValue;

			// Source is reset separately because Merge checks Source against ImageSource.Inherited
			// rather than testing an expression.
			BackgroundImage.Source = ImageSource.Inherited;
			BackgroundImage.Value = InheritedValue;
			BackgroundImage.MIMEType = InheritedValue;
			BackgroundImage.BackgroundRepeat = InheritedValue;

			BackgroundColor = InheritedValue;
			BackgroundGradientType = InheritedValue;
			BackgroundGradientEndColor = InheritedValue;
			BackgroundHatchType = InheritedValue;
			ShadowOffset = InheritedValue;
			FontFamily = InheritedValue;
			FontSize = InheritedValue;
			FontStyle = InheritedValue;
			FontWeight = InheritedValue;
			Format = InheritedValue;
			TextDecoration = InheritedValue;
			TextAlign = InheritedValue;
			VerticalAlign = InheritedValue;
			Color = InheritedValue;
			PaddingBottom = InheritedValue;
			PaddingLeft = InheritedValue;
			PaddingRight = InheritedValue;
			PaddingTop = InheritedValue;
			LineHeight = InheritedValue;
			HeadingLevel = InheritedValue;
			CharacterSpacing = InheritedValue;
			WrapMode = InheritedValue;
			TextJustify = InheritedValue;
			ShrinkToFit = InheritedValue;
			MinCondenseRate = InheritedValue;
			Angle = InheritedValue;
			Calendar = InheritedValue;
			Direction = InheritedValue;
			WritingMode = InheritedValue;
			UnicodeBiDi = InheritedValue;
			NumeralVariant = InheritedValue;
			NumeralLanguage = InheritedValue;
			Language = InheritedValue;
			NumberingStyle = InheritedValue;
			MaxLevel = InheritedValue;
			LabelExpression = InheritedValue;
			LeadingChar = InheritedValue;
			TextIndent = InheritedValue;
			LineSpacing = InheritedValue;

		}


		/// <summary>Gets or sets name of the style.</summary>
		public string Name
		{
			get { return _name; }
			set
			{
				// Rejects null, empty and whitespace-only names. The constructor writes _name
				// directly, so it can still set an empty name.
				if (value == null || value.Trim() == string.Empty)
					throw new ArgumentException("Style's name can't be empty");
				_name = value;
			}
		}

		internal string ParentName
		{
			get { return _parentName; }
			set { _parentName = value; }
		}

		/// <summary>Gets or sets parent style.</summary>
		public Style ParentStyle
		{
			get { return _parent; }
			set { _parent = value; }
		}

		/// <summary>Gets type of the style.</summary>
		public StyleType Type
		{
			get { return _type; }
			internal set { _type = value; }
		}

		#endregion

		/// <summary>
		/// Convenient method to get all style expressions.
		/// </summary>
		/// <returns>Array of the managed expressions.</returns>
		public ExpressionInfo[] GetExpressions()
		{
			// The order here feeds GetHashCode. This list contains ShadowOffset, the hatch type
			// and StyleName but not the parent, the names or the type, so styles that differ only
			// in those fields hash alike.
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
		/// Invokes validation algorythms for properties of the style.
		/// </summary>
		/// <param name="context">Validation context.</param>
		/// <returns>Array of the validation information.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			// A warning is added for each property that holds an invalid expression. After that,
			// the warnings from the four composite parts are appended in a fixed order.
			// ShadowOffset, WrapMode and StyleName are not checked in this list.
			ArrayList result = new ArrayList();
			ReportValidationHelpers.AddExpressionWarning(this.BackgroundColor, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "BackgroundColor", this.BackgroundColor }, this);
			ReportValidationHelpers.AddExpressionWarning(this.BackgroundGradientType, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "BackgroundGradientType", this.BackgroundGradientType }, this);
			ReportValidationHelpers.AddExpressionWarning(this.BackgroundGradientEndColor, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "BackgroundGradientEndColor", this.BackgroundGradientEndColor }, this);
			ReportValidationHelpers.AddExpressionWarning(this.FontStyle, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "FontStyle", this.FontStyle }, this);
			ReportValidationHelpers.AddExpressionWarning(this.FontFamily, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "FontFamily", this.FontFamily }, this);
			ReportValidationHelpers.AddExpressionWarning(this.FontSize, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "FontSize", this.FontSize }, this);
			ReportValidationHelpers.AddExpressionWarning(this.FontWeight, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "FontWeight", this.FontWeight }, this);
			ReportValidationHelpers.AddExpressionWarning(this.Format, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "Format", this.Format }, this);
			ReportValidationHelpers.AddExpressionWarning(this.TextDecoration, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "TextDecoration", this.TextDecoration }, this);
			ReportValidationHelpers.AddExpressionWarning(this.TextAlign, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "TextAlign", this.TextAlign }, this);
			ReportValidationHelpers.AddExpressionWarning(this.VerticalAlign, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "VerticalAlign", this.VerticalAlign }, this);
			ReportValidationHelpers.AddExpressionWarning(this.Color, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "Color", this.Color }, this);
			ReportValidationHelpers.AddExpressionWarning(this.PaddingLeft, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "PaddingLeft", this.PaddingLeft }, this);
			ReportValidationHelpers.AddExpressionWarning(this.PaddingRight, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "PaddingRight", this.PaddingRight }, this);
			ReportValidationHelpers.AddExpressionWarning(this.PaddingTop, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "PaddingTop", this.PaddingTop }, this);
			ReportValidationHelpers.AddExpressionWarning(this.PaddingBottom, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "PaddingBottom", this.PaddingBottom }, this);
			ReportValidationHelpers.AddExpressionWarning(this.LineHeight, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "LineHeight", this.LineHeight }, this);
			ReportValidationHelpers.AddExpressionWarning(this.Direction, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "Direction", this.Direction }, this);
			ReportValidationHelpers.AddExpressionWarning(this.WritingMode, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "WritingMode", this.WritingMode }, this);
			ReportValidationHelpers.AddExpressionWarning(this.Language, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "Language", this.Language }, this);
			ReportValidationHelpers.AddExpressionWarning(this.UnicodeBiDi, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "UnicodeBiDi", this.UnicodeBiDi }, this);
			ReportValidationHelpers.AddExpressionWarning(this.Calendar, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "Calendar", this.Calendar }, this);
			ReportValidationHelpers.AddExpressionWarning(this.NumeralLanguage, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "NumeralLanguage", this.NumeralLanguage }, this);
			ReportValidationHelpers.AddExpressionWarning(this.NumeralVariant, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "NumeralVariant", this.NumeralVariant }, this);
			ReportValidationHelpers.AddExpressionWarning(this.TextJustify, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "TextJustify", this.TextJustify }, this);
			ReportValidationHelpers.AddExpressionWarning(this.HeadingLevel, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "HeadingLevel", this.HeadingLevel }, this);
			ReportValidationHelpers.AddExpressionWarning(this.ShrinkToFit, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "ShrinkToFit", this.ShrinkToFit }, this);
			ReportValidationHelpers.AddExpressionWarning(this.MinCondenseRate, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "MinCondenseRate", this.MinCondenseRate }, this);
			ReportValidationHelpers.AddExpressionWarning(this.Angle, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "Angle", this.Angle }, this);
			ReportValidationHelpers.AddExpressionWarning(this.NumberingStyle, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "NumberingStyle", this.NumberingStyle }, this);
			ReportValidationHelpers.AddExpressionWarning(this.MaxLevel, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "MaxLevel", this.MaxLevel }, this);
			// The reported property name is "Label", not "LabelExpression".
			ReportValidationHelpers.AddExpressionWarning(this.LabelExpression, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "Label", this.LabelExpression }, this);
			ReportValidationHelpers.AddExpressionWarning(this.LeadingChar, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "LeadingChar", this.LeadingChar }, this);
			ReportValidationHelpers.AddExpressionWarning(this.TextIndent, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "TextIndent", this.TextIndent }, this);
			ReportValidationHelpers.AddExpressionWarning(this.LineSpacing, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "LineSpacing", this.LineSpacing }, this);
			ReportValidationHelpers.AddExpressionWarning(this.CharacterSpacing, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "CharacterSpacing", this.CharacterSpacing }, this);
			ReportValidationHelpers.AddExpressionWarning(this.BackgroundHatchType, result, context, "InvalidUnnamedElementExpression", new object[] { "Style", "BackgroundHatchType", this.BackgroundHatchType }, this);
			result.AddRange(this.BorderColor.Validate(context));
			result.AddRange(this.BorderStyle.Validate(context));
			result.AddRange(this.BorderWidth.Validate(context));
			result.AddRange(this.BackgroundImage.Validate(context));

			// The ArrayList is converted with a typed copy. Any item that is not a ValidationEntry
			// would make this throw InvalidCastException.
			return (ValidationEntry[])result.ToArray(typeof(ValidationEntry));
		}

		/// <summary>Returns a hash code for this instance.</summary>
		/// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
		public override int GetHashCode()
		{
			// XOR-combines the hash of every non-null expression, starting from the type's hash.
			// Because XOR cancels pairs, two fields holding the same expression contribute nothing
			// between them.
			return GetExpressions()
				.Where(expression => (expression != null)).Aggregate(GetType().GetHashCode(), (current, expression) => current ^ expression.GetHashCode());
		}

		/// <summary>Determines whether the specified <see cref="Style"/> is equal to this instance.</summary>
		/// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
		/// <returns>Value of <b>true</b> if specified <see cref="Style"/> is equal to this instance; otherwise, <b>false</b>.</returns>
		public override bool Equals(object obj)
		{
			// Fields are compared one by one with the ExpressionInfo == operator. The parent is
			// compared with Style's ==, which is not overloaded here, so two styles with equal but
			// separate parents are not equal. BackgroundImage.Source and ShadowOffset's peers in
			// the border parts are compared only through their expressions, and Source itself is
			// not compared.
			Style style = obj as Style;

			return
				(style != null) &&
				(_backgroundColor == style.BackgroundColor) &&
				(_backgroundGradientType == style.BackgroundGradientType) &&
				(_backgroundGradientEndColor == style.BackgroundGradientEndColor) &&
				(_fontStyle == style.FontStyle) &&
				(_fontFamily == style.FontFamily) &&
				(_fontSize == style.FontSize) &&
				(_fontWeight == style.FontWeight) &&
				(_format == style.Format) &&
				(_textDecoration == style.TextDecoration) &&
				(_textAlign == style.TextAlign) &&
				(_verticalAlign == style.VerticalAlign) &&
				(_paddingLeft == style.PaddingLeft) &&
				(_paddingRight == style.PaddingRight) &&
				(_paddingTop == style.PaddingTop) &&
				(_paddingBottom == style.PaddingBottom) &&
				(_lineHeight == style.LineHeight) &&
				(_direction == style.Direction) &&
				(_writingMode == style.WritingMode) &&
				(_language == style.Language) &&
				(_unicodeBiDi == style.UnicodeBiDi) &&
				(_calendar == style.Calendar) &&
				(_numeralLanguage == style.NumeralLanguage) &&
				(_numeralVariant == style.NumeralVariant) &&
				(_borderStyle.Default == style.BorderStyle.Default) &&
				(_borderStyle.Left == style.BorderStyle.Left) &&
				(_borderStyle.Right == style.BorderStyle.Right) &&
				(_borderStyle.Top == style.BorderStyle.Top) &&
				(_borderStyle.Bottom == style.BorderStyle.Bottom) &&
				(_borderColor.Default == style.BorderColor.Default) &&
				(_borderColor.Left == style.BorderColor.Left) &&
				(_borderColor.Right == style.BorderColor.Right) &&
				(_borderColor.Top == style.BorderColor.Top) &&
				(_borderColor.Bottom == style.BorderColor.Bottom) &&
				(_borderWidth.Default == style.BorderWidth.Default) &&
				(_borderWidth.Left == style.BorderWidth.Left) &&
				(_borderWidth.Right == style.BorderWidth.Right) &&
				(_borderWidth.Top == style.BorderWidth.Top) &&
				(_borderWidth.Bottom == style.BorderWidth.Bottom) &&
				(_backgroundImage.Value == style.BackgroundImage.Value) &&
				(_backgroundImage.MIMEType == style.BackgroundImage.MIMEType) &&
				(_backgroundImage.BackgroundRepeat == style.BackgroundImage.BackgroundRepeat) &&
				(_textJustify == style.TextJustify) &&
				(_lineSpacing == style.LineSpacing) &&
				(_characterSpacing == style.CharacterSpacing) &&
				(_headingLevel == style.HeadingLevel) &&
				(_shrinkToFit == style.ShrinkToFit) &&
				(_minCondenseRate == style._minCondenseRate) &&
				(_angle == style.Angle) &&
				(_numberingStyle == style.NumberingStyle) &&
				(_maxLevel == style.MaxLevel) &&
				(_labelExpression == style.LabelExpression) &&
				(_leadingChar == style.LeadingChar) &&
				(_textIndent == style.TextIndent) &&
				(_backgroundHatchType == style.BackgroundHatchType) &&
				(_shadowOffset == style.ShadowOffset) &&
				(_color == style.Color) &&
				(_wrapMode == style.WrapMode) &&
				(_styleName == style.StyleName) &&
				(_name == style.Name) &&
				(_parent == style.ParentStyle) &&
				(_parentName == style.ParentName) &&
				(_type == style.Type);
		}

		/// <summary>
		/// Merges two styles.
		/// </summary>
		/// <param name="local">User defined style.</param>
		/// <param name="external">External style.</param>
		public static Style Merge(Style local, Style external)
		{
			// Only local is required. A null external falls back to DefaultStyle, so every
			// property that is inherited in local gets a concrete default.
			if (local == null)
				throw new ArgumentNullException("local");
			if (external == null)
				external = DefaultStyle;

			// For each property, local's value is taken unless it is the inherited marker, in
			// which case external's value is used. External's value is taken as is, even when it
			// is also "Inherit". The result is assigned through the validating setters, so an
			// out-of-range constant in either style throws here.
			Func<Func<Style, ExpressionInfo>, ExpressionInfo> getter = propertyGetter =>
			{
				var value = propertyGetter(local);
				return !value.IsInheritedValue() ? value : propertyGetter(external);
			};

			// The result is a fresh style with no name, no parent and the default StyleType. The
			// inputs are not modified, but the merged style shares their ExpressionInfo instances.
			return new Style
			{
				BackgroundColor = getter(s => s.BackgroundColor),
				BackgroundGradientType = getter(s => s.BackgroundGradientType),
				BackgroundGradientEndColor = getter(s => s.BackgroundGradientEndColor),
				BackgroundHatchType = getter(s => s.BackgroundHatchType),
				ShadowOffset = getter(s => s.ShadowOffset),
				FontStyle = getter(s => s.FontStyle),
				FontFamily = getter(s => s.FontFamily),
				FontSize = getter(s => s.FontSize),
				FontWeight = getter(s => s.FontWeight),
				Format = getter(s => s.Format),
				TextDecoration = getter(s => s.TextDecoration),
				TextAlign = getter(s => s.TextAlign),
				VerticalAlign = getter(s => s.VerticalAlign),
				Color = getter(s => s.Color),
				PaddingLeft = getter(s => s.PaddingLeft),
				PaddingTop = getter(s => s.PaddingTop),
				PaddingRight = getter(s => s.PaddingRight),
				PaddingBottom = getter(s => s.PaddingBottom),
				Direction = getter(s => s.Direction),
				WrapMode = getter(s => s.WrapMode),
				WritingMode = getter(s => s.WritingMode),
				Language = getter(s => s.Language),
				UnicodeBiDi = getter(s => s.UnicodeBiDi),
				Calendar = getter(s => s.Calendar),
				NumeralLanguage = getter(s => s.NumeralLanguage),
				NumeralVariant = getter(s => s.NumeralVariant),
				LineSpacing = getter(s => s.LineSpacing),
				CharacterSpacing = getter(s => s.CharacterSpacing),
				TextJustify = getter(s => s.TextJustify),
				LineHeight = getter(s => s.LineHeight),
				HeadingLevel = getter(s => s.HeadingLevel),
				ShrinkToFit = getter(s => s.ShrinkToFit),
				MinCondenseRate = getter(s => s.MinCondenseRate),
				Angle = getter(s => s.Angle),
				NumberingStyle = getter(s => s.NumberingStyle),
				MaxLevel = getter(s => s.MaxLevel),
				LabelExpression = getter(s => s.LabelExpression),
				LeadingChar = getter(s => s.LeadingChar),
				TextIndent = getter(s => s.TextIndent),
				BorderColor =
				{
					Default = getter(s => s.BorderColor.Default),
					Left = getter(s => s.BorderColor.Left),
					Right = getter(s => s.BorderColor.Right),
					Top = getter(s => s.BorderColor.Top),
					Bottom = getter(s => s.BorderColor.Bottom)
				},
				BorderStyle =
				{
					Default = getter(s => s.BorderStyle.Default),
					Left = getter(s => s.BorderStyle.Left),
					Right = getter(s => s.BorderStyle.Right),
					Top = getter(s => s.BorderStyle.Top),
					Bottom = getter(s => s.BorderStyle.Bottom)
				},
				BorderWidth =
				{
					Default = getter(s => s.BorderWidth.Default),
					Left = getter(s => s.BorderWidth.Left),
					Right = getter(s => s.BorderWidth.Right),
					Top = getter(s => s.BorderWidth.Top),
					Bottom = getter(s => s.BorderWidth.Bottom)
				},
				BackgroundImage =
				{
					Value = getter(s => s.BackgroundImage.Value),
					MIMEType = getter(s => s.BackgroundImage.MIMEType),
					BackgroundRepeat = getter(s => s.BackgroundImage.BackgroundRepeat),
					Source = (local.BackgroundImage.Source == ImageSource.Inherited) ? external.BackgroundImage.Source : local.BackgroundImage.Source
				}
			};
		}
	}
}
