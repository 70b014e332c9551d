/*
 * Models a report style as a set of expression-valued properties, each starting as the "Inherit"
 * marker so that an unset property can later be filled from another style. Setters pass every
 * value other than the marker to a Validator2 check (enum membership, length range, integer range,
 * boolean or unbounded double) before storing it. CreateDefaultStyle builds a fully concrete
 * style. Merge resolves a local style against an external one, or against DefaultStyle, property
 * by property. GetExpressions feeds GetHashCode, and Validate collects expression problems plus
 * those reported by the border and background-image groups. Clone, Equals, GetExpressions,
 * ResetProperties and Merge each list the properties by hand, so a new property has to be added to
 * each of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Each ExpressionInfo field holds either the InheritedValue marker or a concrete value or
	/// expression. The marker is what the setters and Merge test with IsInheritedValue.
	/// </summary>
	[Serializable]
	public sealed class Style : IExpressionProvider, IValidateable, ICloneable
	{
		/// <summary>
		/// Default literals that CreateDefaultStyle parses into ExpressionInfo. The values of
		/// validated properties go through the same setters as user input, so their spelling must
		/// be one the matching validator accepts.
		/// </summary>
		public const string FontFamilyDefault = "Arial";

		public const string FontStyleDefault = "Normal";

		public const string FontSizeDefault = "10pt";

		public const string FontWeightDefault = "Normal";

		public const string TextAlignDefault = "General";

		public const string TextDecorationDefault = "None";

		/// <summary>
		/// CreateDefaultStyle also reuses this "0pt" as the default for all four paddings.
		/// </summary>
		public const string ShadowOffsetDefault = "0pt";

		public const string DirectionDefault = "LTR";

		public const string ColorDefault = "Black";

		public const string VerticalAlignDefault = "Top";

		public const string BackgroundGradientTypeDefault = "None";

		/// <summary>
		/// CreateDefaultStyle writes ExpressionInfo.EmptyString directly for the end colour and
		/// background colour instead of parsing these two constants.
		/// </summary>
		public const string BackgroundGradientEndColorDefault = "";

		public const string BackgroundColorDefault = "";

		public const string BorderColorDefault = "Black";

		public const string WritingModeDefault = "lr-tb";

		public const string BorderStyleDefault = "None";

		/// <summary>
		/// Used in place of BorderStyleDefault only when CreateDefaultStyle is called with
		/// isLineStyle set to true.
		/// </summary>
		public const string LineBorderStyleDefault = "Solid";

		/// <summary>
		/// CreateDefaultStyle also reuses this "1pt" as the default LineHeight, which is exactly
		/// the MinLineHeight lower bound.
		/// </summary>
		public const string BorderWidthDefault = "1pt";

		public const string HeadingLevelDefault = "0";

		public const string ShrinkToFitDefault = "False";

		/// <summary>
		/// Sits at the upper end of the 10 to 100 range that the MinCondenseRate setter enforces.
		/// </summary>
		public const string MinCondenseRateDefault = "100";

		public const string AngleDefault = "0";

			public const string NumberingStyleDefault = "None";

			public const string MaxLevelDefault = "0";

			/// <summary>
			/// An expression string rather than a plain literal. CreateDefaultStyle stores it
			/// through ExpressionInfo.Parse like every other default, and the LabelExpression
			/// setter does no checking.
			/// </summary>
			public const string LabelExpressionDefault = "=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber";

			public const string LeadingCharDefault = "";

			/// <summary>
			/// 0.5in lies inside the 0.1in to 10in range that the TextIndent setter passes to
			/// ValidateLength.
			/// </summary>
			public const string TextIndentDefault = "0.5in";

			public const string WrapModeDefault = "WordWrap";

			public const string CharacterSpacingDefault = "0in";

			public const string TextJustifyDefault = "Auto";

		/// <summary>
		/// Marker stored in every inheritable field of a new Style. Validating setters skip their
		/// checks for it, and Merge replaces it with the external style's value.
		/// </summary>
		public const string InheritedValue = "Inherit";

		/// <summary>
		/// Held by reference. Clone copies the same reference into the new style. Style does not
		/// overload ==, so Equals compares this field by object identity.
		/// </summary>
		private Style _parent;

		private StyleType _type;

		/// <summary>
		/// Bounds for the FontSize setter. These static Length fields must stay declared above
		/// DefaultStyle. Static initializers run in textual order, and building DefaultStyle calls
		/// setters that read these bounds.
		/// </summary>
		private static readonly Length MinFontSize = new Length("1pt");

		private static readonly Length MaxFontSize = new Length("200pt");

		/// <summary>
		/// Shared by all four padding setters. A negative value such as "-1pt" falls below the 0pt
		/// lower bound.
		/// </summary>
		private static readonly Length MinPadding = new Length("0pt");

		private static readonly Length MaxPadding = new Length("1000pt");

		/// <summary>
		/// LineHeight bounds of 1pt to 1000pt, passed to ValidateLength by its setter.
		/// </summary>
		private static readonly Length MinLineHeight = new Length("1pt");

		private static readonly Length MaxLineHeight = new Length("1000pt");

		/// <summary>
		/// Lower and upper TextIndent bounds. A value of "0in" falls below MinTextIndent.
		/// </summary>
		public static readonly Length MinTextIndent = new Length("0.1in");

		private static readonly Length MaxTextIndent = new Length("10in");

		/// <summary>
		/// HeadingLevel accepts any non-negative int, because the upper bound is int.MaxValue.
		/// </summary>
		private const int MinHeadingLevel = 0;

		private const int MaxHeadingLevel = int.MaxValue;

		/// <summary>
		/// MaxLevel uses the same range as HeadingLevel: 0 up to int.MaxValue.
		/// </summary>
		private const int MinMaxLevel = 0;

		private const int MaxMaxLevel = int.MaxValue;

		/// <summary>
		/// The four grouped objects are created with the Style and never reassigned on an existing
		/// instance; only Clone sets them, on its new object. The public getters therefore have no
		/// setters, and object initializers fill them in place with nested { } syntax.
		/// </summary>
		private BorderColor _borderColor = new BorderColor();

		private BorderStyle _borderStyle = new BorderStyle();

		private BorderWidth _borderWidth = new BorderWidth();

		private BackgroundImage _backgroundImage = new BackgroundImage();

		/// <summary>
		/// The string marker converts implicitly to ExpressionInfo here. A bare new Style()
		/// therefore holds no concrete values of its own and takes everything from the external
		/// style when merged.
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
		/// Starts empty rather than inherited. ResetProperties and Merge never touch it, so a
		/// merged style always ends up with ExpressionInfo.EmptyString here.
		/// </summary>
		private ExpressionInfo _styleName = ExpressionInfo.EmptyString;

		/// <summary>
		/// Both names start empty. The Name setter would reject an empty name, but field
		/// initializers and the constructors bypass that check.
		/// </summary>
		private string _name = string.Empty;

		private string _parentName = string.Empty;

		/// <summary>
		/// Built once during type initialization through CreateDefaultStyle. Merge falls back to it
		/// when no external style is supplied.
		/// </summary>
		public static readonly Style DefaultStyle = CreateDefaultStyle();

		/// <summary>
		/// Leaves every inheritable property at the marker, the name empty, the parent null and the
		/// type at StyleType's default.
		/// </summary>
		public Style()
		{
		}

		/// <summary>
		/// Writes the arguments straight into the fields, so the name is not checked the way the
		/// Name setter would check it.
		/// </summary>
		public Style(string name, Style parent, StyleType type, bool isLineStyle = false)
		{
			_name = name;
			_parent = parent;
			_type = type;
		}
		/// <summary>
		/// Assigns a concrete value to every inheritable property through the public setters, so
		/// each default passes the same validation as user input. The isLineStyle flag only changes
		/// BorderStyle.Default, to Solid instead of None. The nested BorderColor = { ... } style
		/// blocks assign into the existing grouped objects rather than replacing them. Per-side
		/// border entries are left as EmptyString, so only Default carries a value.
		/// BackgroundImage.Source is External here, which Merge takes whenever the local source is
		/// Inherited.
		/// </summary>
		public static Style CreateDefaultStyle(bool isLineStyle = false)
		{
			return new Style
			{
				BackgroundColor = ExpressionInfo.EmptyString,
				BackgroundGradientType = ExpressionInfo.Parse("None"),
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
				Calendar = ExpressionInfo.Parse(PageReportModel.Calendar.Gregorian.ToString()),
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

				NumberingStyle = ExpressionInfo.Parse(PageReportModel.NumberingStyle.None.ToString()),
				MaxLevel = ExpressionInfo.Parse(MaxLevelDefault),
				LabelExpression = ExpressionInfo.Parse(LabelExpressionDefault),
				LeadingChar = ExpressionInfo.Parse(LeadingCharDefault),
				TextIndent = ExpressionInfo.Parse(TextIndentDefault),
				BackgroundImage =
				{
					Source = ImageSource.External,
					Value = ExpressionInfo.EmptyString,
					MIMEType = ExpressionInfo.EmptyString,
					BackgroundRepeat = ExpressionInfo.Parse(BackgroundRepeatEnum.Repeat.ToString())
				},
				BorderColor =
				{
					Default = ExpressionInfo.Parse("Black"),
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
		/// Assigns each expression field, the names, the type and the parent directly into a new
		/// Style, bypassing the setters, so no validation runs. The four grouped objects are
		/// replaced by the results of their own ICloneable.Clone instead of being shared. The
		/// _parent reference is copied, not cloned.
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
				_borderColor = (BorderColor)((ICloneable)_borderColor).Clone(),
				_borderStyle = (BorderStyle)((ICloneable)_borderStyle).Clone(),
				_borderWidth = (BorderWidth)((ICloneable)_borderWidth).Clone(),
				_backgroundImage = (BackgroundImage)((ICloneable)_backgroundImage).Clone()
			};
		}

		/// <summary>
		/// Read-only references to the grouped objects. Callers change borders by setting the
		/// Default, Left, Right, Top and Bottom members on these objects.
		/// </summary>
		public BorderColor BorderColor => _borderColor;

		public BorderStyle BorderStyle => _borderStyle;

		public BorderWidth BorderWidth => _borderWidth;

		/// <summary>
		/// Stored without any check, unlike the enum and length properties. The attribute only
		/// declares Color as the expression's base type.
		/// </summary>
		[ExpressionBaseType(typeof(Color))]
		public ExpressionInfo BackgroundColor
		{
			get
			{
				return _backgroundColor;
			}
			set
			{
				_backgroundColor = value;
			}
		}

		[ExpressionBaseType(typeof(BackgroundGradientType))]
		public ExpressionInfo BackgroundGradientType
		{
			get
			{
				return _backgroundGradientType;
			}
			set
			{
				// Validation is skipped for the marker so that ResetProperties can store it. Any
				// other value is checked by Validator2.ValidateEnum against the
				// BackgroundGradientType enum.
				if (!value.IsInheritedValue())
				{
					Validator2.ValidateEnum(value, typeof(BackgroundGradientType));
				}

				_backgroundGradientType = value;
			}
		}

		/// <summary>
		/// Stored unchecked, like BackgroundColor.
		/// </summary>
		[ExpressionBaseType(typeof(Color))]
		public ExpressionInfo BackgroundGradientEndColor
		{
			get
			{
				return _backgroundGradientEndColor;
			}
			set
			{
				_backgroundGradientEndColor = value;
			}
		}

		public BackgroundImage BackgroundImage => _backgroundImage;

		/// <summary>
		/// Same pattern as BackgroundGradientType, with the check made against the FontStyle enum.
		/// </summary>
		[ExpressionBaseType(typeof(FontStyle))]
		public ExpressionInfo FontStyle
		{
			get
			{
				return _fontStyle;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					Validator2.ValidateEnum(value, typeof(FontStyle));
				}

				_fontStyle = value;
			}
		}

		/// <summary>
		/// Font family names are stored without validation.
		/// </summary>
		public ExpressionInfo FontFamily
		{
			get
			{
				return _fontFamily;
			}
			set
			{
				_fontFamily = value;
			}
		}

		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo FontSize
		{
			get
			{
				return _fontSize;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					// For example, "12pt" lies within the 1pt to 200pt range, while "0.5pt" is
					// below MinFontSize.
					Validator2.ValidateLength(value, MinFontSize, MaxFontSize);
				}

				_fontSize = value;
			}
		}

		[ExpressionBaseType(typeof(FontWeight))]
		public ExpressionInfo FontWeight
		{
			get
			{
				return _fontWeight;
			}
			// For constant values, rewrites the caller's spelling to the enum's canonical name
			// before validating, so the stored expression does not depend on the letter case the
			// user typed.
			set
			{
				if (!value.IsInheritedValue())
				{
					// Only constants are canonicalized; non-constant expressions go straight to
					// ValidateEnum.
					if (value.IsConstant)
					{
						try
						{
							// Enum.Parse with ignoreCase set to true turns "normal" into
							// FontWeight.Normal. Converting it back with the invariant culture
							// gives "Normal", which then replaces the value being stored.
							string weight = Convert.ToString(Enum.Parse(typeof(FontWeight), (string)value, true), CultureInfo.InvariantCulture);
							// The replacement is made only when the conversion produced a
							// non-empty string; otherwise the original value is kept.
							if (!string.IsNullOrEmpty(weight))
							{
								value = ExpressionInfo.FromString(weight);
							}
						}
						catch (ArgumentException)
						{
							// Enum.Parse throws ArgumentException for a name that is not a member
							// of the enum. That exception is rethrown as
							// InvalidEnumArgumentException, with a resource message that names the
							// value and "FontWeight".
							throw new System.ComponentModel.InvalidEnumArgumentException(
								string.Format(AssemblyResources.Resources.ExceptionInvalidEnumValue, value, "FontWeight"));
						}
					}
					// Also runs after canonicalization, so constants and expressions both get the
					// same enum check as the other enum properties.
					Validator2.ValidateEnum(value, typeof(FontWeight));
				}
				_fontWeight = value;
			}
		}

		/// <summary>
		/// Format strings are stored without validation.
		/// </summary>
		public ExpressionInfo Format
		{
			get
			{
				return _format;
			}
			set
			{
				_format = value;
			}
		}

		/// <summary>
		/// Checked against the TextDecoration enum unless the value is the marker.
		/// </summary>
		[ExpressionBaseType(typeof(TextDecoration))]
		public ExpressionInfo TextDecoration
		{
			get
			{
				return _textDecoration;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					Validator2.ValidateEnum(value, typeof(TextDecoration));
				}

				_textDecoration = value;
			}
		}

		/// <summary>
		/// Checked against the TextAlign enum unless the value is the marker.
		/// </summary>
		[ExpressionBaseType(typeof(TextAlign))]
		public ExpressionInfo TextAlign
		{
			get
			{
				return _textAlign;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					Validator2.ValidateEnum(value, typeof(TextAlign));
				}

				_textAlign = value;
			}
		}

		/// <summary>
		/// Checked against the VerticalAlign enum unless the value is the marker.
		/// </summary>
		[ExpressionBaseType(typeof(VerticalAlign))]
		public ExpressionInfo VerticalAlign
		{
			get
			{
				return _verticalAlign;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					Validator2.ValidateEnum(value, typeof(VerticalAlign));
				}

				_verticalAlign = value;
			}
		}

		/// <summary>
		/// Text colour, stored unchecked like the other Color-typed properties.
		/// </summary>
		[ExpressionBaseType(typeof(Color))]
		public ExpressionInfo Color
		{
			get
			{
				return _color;
			}
			set
			{
				_color = value;
			}
		}

		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo PaddingLeft
		{
			get
			{
				return _paddingLeft;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					// The left, right, top and bottom padding setters all pass the same MinPadding
					// and MaxPadding bounds.
					Validator2.ValidateLength(value, MinPadding, MaxPadding);
				}

				_paddingLeft = value;
			}
		}

		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo PaddingRight
		{
			get
			{
				return _paddingRight;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					Validator2.ValidateLength(value, MinPadding, MaxPadding);
				}

				_paddingRight = value;
			}
		}

		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo PaddingTop
		{
			get
			{
				return _paddingTop;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					Validator2.ValidateLength(value, MinPadding, MaxPadding);
				}

				_paddingTop = value;
			}
		}

		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo PaddingBottom
		{
			get
			{
				return _paddingBottom;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					Validator2.ValidateLength(value, MinPadding, MaxPadding);
				}

				_paddingBottom = value;
			}
		}

		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo LineHeight
		{
			get
			{
				return _lineHeight;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					// Uses the 1pt to 1000pt line-height range. Unlike padding, zero is below the
					// minimum here.
					Validator2.ValidateLength(value, MinLineHeight, MaxLineHeight);
				}

				_lineHeight = value;
			}
		}

		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo LineSpacing
		{
			get
			{
				return _lineSpacing;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					// Calls the ValidateLength overload without explicit bounds; CharacterSpacing
					// and ShadowOffset use the same overload.
					Validator2.ValidateLength(value);
				}

				_lineSpacing = value;
			}
		}

		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo CharacterSpacing
		{
			get
			{
				return _characterSpacing;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					Validator2.ValidateLength(value);
				}

				_characterSpacing = value;
			}
		}

		[ExpressionBaseType(typeof(TextJustify))]
		public ExpressionInfo TextJustify
		{
			get
			{
				return _textJustify;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					// Checked against the TextJustify enum unless the value is the marker.
					Validator2.ValidateEnum(value, typeof(TextJustify));
				}

				_textJustify = value;
			}
		}

		[ExpressionBaseType(typeof(Direction))]
		public ExpressionInfo Direction
		{
			get
			{
				return _direction;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					// Checked against the Direction enum. The default "LTR" must be a member name,
					// because CreateDefaultStyle sets it through this setter.
					Validator2.ValidateEnum(value, typeof(Direction));
				}

				_direction = value;
			}
		}

		[ExpressionBaseType(typeof(WrapMode))]
		public ExpressionInfo WrapMode
		{
			get
			{
				return _wrapMode;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					// Checked against the WrapMode enum unless the value is the marker.
					Validator2.ValidateEnum(value, typeof(WrapMode));
				}

				_wrapMode = value;
			}
		}

		/// <summary>
		/// Stored unchecked, as are Language, UnicodeBiDi, Calendar and NumeralLanguage, even
		/// though CreateDefaultStyle gives each of them a specific value.
		/// </summary>
		public ExpressionInfo WritingMode
		{
			get
			{
				return _writingMode;
			}
			set
			{
				_writingMode = value;
			}
		}

		public ExpressionInfo Language
		{
			get
			{
				return _language;
			}
			set
			{
				_language = value;
			}
		}

		public ExpressionInfo UnicodeBiDi
		{
			get
			{
				return _unicodeBiDi;
			}
			set
			{
				_unicodeBiDi = value;
			}
		}

		public ExpressionInfo Calendar
		{
			get
			{
				return _calendar;
			}
			set
			{
				_calendar = value;
			}
		}

		public ExpressionInfo NumeralLanguage
		{
			get
			{
				return _numeralLanguage;
			}
			set
			{
				_numeralLanguage = value;
			}
		}

		public ExpressionInfo NumeralVariant
		{
			get
			{
				return _numeralVariant;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					// Accepts integers from 1 to 7. The default of "1", parsed with
					// ExpressionResultType.Integer, is the lowest allowed value.
					Validator2.ValidateInteger(value, 1, 7);
				}

				_numeralVariant = value;
			}
		}

		[ExpressionBaseType(typeof(BackgroundHatchTypes))]
		public ExpressionInfo BackgroundHatchType
		{
			get
			{
				return _backgroundHatchType;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					// Checked against the BackgroundHatchTypes enum. The default is produced from
					// BackgroundHatchTypes.Default.ToString(), so it always names a member.
					Validator2.ValidateEnum(value, typeof(BackgroundHatchTypes));
				}

				_backgroundHatchType = value;
			}
		}

		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo ShadowOffset
		{
			get
			{
				return _shadowOffset;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					// Checks the shadow offset with the unbounded ValidateLength overload, as
					// LineSpacing does.
					Validator2.ValidateLength(value);
				}

				_shadowOffset = value;
			}
		}

		[ExpressionBaseType(typeof(int))]
		public ExpressionInfo HeadingLevel
		{
			get
			{
				return _headingLevel;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					// Checks against 0 to int.MaxValue, so only negative integers fall outside the
					// range.
					Validator2.ValidateInteger(value, MinHeadingLevel, MaxHeadingLevel);
				}

				_headingLevel = value;
			}
		}

		[ExpressionBaseType(typeof(bool))]
		public ExpressionInfo ShrinkToFit
		{
			get
			{
				return _shrinkToFit;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					// Passed to ValidateBoolean. The default is the string "False".
					Validator2.ValidateBoolean(value);
				}

				_shrinkToFit = value;
			}
		}

		[ExpressionBaseType(typeof(int))]
		public ExpressionInfo MinCondenseRate
		{
			get
			{
				return _minCondenseRate;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					// Accepts integers from 10 to 100. For example, 5 is below the range and 100
					// is the default upper limit.
					Validator2.ValidateInteger(value, 10, 100);
				}

				_minCondenseRate = value;
			}
		}

		[ExpressionBaseType(typeof(float))]
		public ExpressionInfo Angle
		{
			get
			{
				return _angle;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					// Passed to ValidateUnboundedDouble, which, unlike the length and integer
					// checks in this class, receives no bounds.
					Validator2.ValidateUnboundedDouble(value);
				}

				_angle = value;
			}
		}


		[ExpressionBaseType(typeof(NumberingStyle))]
		public ExpressionInfo NumberingStyle
		{
			get
			{
				return _numberingStyle;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					// Checked against the NumberingStyle enum unless the value is the marker.
					Validator2.ValidateEnum(value, typeof(NumberingStyle));
				}

				_numberingStyle = value;
			}
		}

		[ExpressionBaseType(typeof(int))]
		public ExpressionInfo MaxLevel
		{
			get
			{
				return _maxLevel;
			} 
			set
			{
				if (!value.IsInheritedValue())
				{
					// Uses the same non-negative range as HeadingLevel.
					Validator2.ValidateInteger(value, MinMaxLevel, MaxMaxLevel);
				}

				_maxLevel = value;
			}
		}

		/// <summary>
		/// Stored unchecked. Validate reports problems with it under the name "Label" rather than
		/// "LabelExpression".
		/// </summary>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo LabelExpression
		{
			get
			{
				return _labelExpression;
			}
			set
			{
				_labelExpression = value;
			}
		}

		/// <summary>
		/// Stored unchecked. The default is parsed from LeadingCharDefault.
		/// </summary>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo LeadingChar
		{
			get
			{
				return _leadingChar;
			}
			set
			{
				_leadingChar = value;
			}
		}

		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo TextIndent
		{
			get
			{
				return _textIndent;
			}
			set
			{
				if (!value.IsInheritedValue())
				{
					// For example, "0.05in" falls below the 0.1in minimum and "12in" exceeds the
					// 10in maximum.
					Validator2.ValidateLength(value, MinTextIndent, MaxTextIndent);
				}

				_textIndent = value;
			}
		}

		/// <summary>
		/// Combined view of the Default entries of the three grouped objects. The getter builds a
		/// new Border on each call, so modifying the returned object does not write back; assign a
		/// Border to this property to change the style.
		/// </summary>
		public Border Border
		{
			get
			{
				return new Border(
					BorderStyle.Default,
					BorderWidth.Default,
					BorderColor.Default
				);
			}
			set
			{
				// A null Border sets all three Default entries to ExpressionInfo.EmptyString, not
				// to InheritedValue. Width is written first, then style, then colour.
				BorderWidth.Default = value != null ? value.Width : ExpressionInfo.EmptyString;
				BorderStyle.Default = value != null ? value.Style : ExpressionInfo.EmptyString;
				BorderColor.Default = value != null ? value.Color : ExpressionInfo.EmptyString;
			}
		}

		/// <summary>
		/// Same pattern as Border, but reading and writing the Top entries of the three grouped
		/// objects.
		/// </summary>
		public Border TopBorder
		{
			get
			{
				return new Border(
					BorderStyle.Top,
					BorderWidth.Top,
					BorderColor.Top
				);
			}
			set
			{
				BorderWidth.Top = value != null ? value.Width : ExpressionInfo.EmptyString;
				BorderStyle.Top = value != null ? value.Style : ExpressionInfo.EmptyString;
				BorderColor.Top = value != null ? value.Color : ExpressionInfo.EmptyString;
			}
		}

		/// <summary>
		/// Same pattern as Border, for the Bottom entries.
		/// </summary>
		public Border BottomBorder
		{
			get
			{
				return new Border(
					BorderStyle.Bottom,
					BorderWidth.Bottom,
					BorderColor.Bottom
				);
			}
			set
			{
				BorderWidth.Bottom = value != null ? value.Width : ExpressionInfo.EmptyString;
				BorderStyle.Bottom = value != null ? value.Style : ExpressionInfo.EmptyString;
				BorderColor.Bottom = value != null ? value.Color : ExpressionInfo.EmptyString;
			}
		}

		/// <summary>
		/// Same pattern as Border, for the Left entries.
		/// </summary>
		public Border LeftBorder
		{
			get
			{
				return new Border(
					BorderStyle.Left,
					BorderWidth.Left,
					BorderColor.Left
				);
			}
			set
			{
				BorderWidth.Left = value != null ? value.Width : ExpressionInfo.EmptyString;
				BorderStyle.Left = value != null ? value.Style : ExpressionInfo.EmptyString;
				BorderColor.Left = value != null ? value.Color : ExpressionInfo.EmptyString;
			}
		}

		/// <summary>
		/// Same pattern as Border, for the Right entries.
		/// </summary>
		public Border RightBorder
		{
			get
			{
				return new Border(
					BorderStyle.Right,
					BorderWidth.Right,
					BorderColor.Right
				);
			}
			set
			{
				BorderWidth.Right = value != null ? value.Width : ExpressionInfo.EmptyString;
				BorderStyle.Right = value != null ? value.Style : ExpressionInfo.EmptyString;
				BorderColor.Right = value != null ? value.Color : ExpressionInfo.EmptyString;
			}
		}

		/// <summary>
		/// Included in GetExpressions, Clone and Equals, but neither reset by ResetProperties nor
		/// carried over by Merge.
		/// </summary>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo StyleName
		{
			get { return _styleName; }
			set { _styleName = value; }
		}

		/// <summary>
		/// Resets properties that participate in inheritance to the inherited value.
		/// </summary>
		internal void ResetProperties()
		{
			// Each assignment goes through the public setter. The marker gets through because
			// every validating setter skips its check for inherited values, so removing those
			// IsInheritedValue guards would break this method. StyleName, Name, ParentName,
			// ParentStyle and Type are left unchanged.
			this.BackgroundColor = (ExpressionInfo)InheritedValue;
			this.BackgroundGradientType = (ExpressionInfo)InheritedValue;
			this.BackgroundGradientEndColor = (ExpressionInfo)InheritedValue;
			this.BackgroundHatchType = (ExpressionInfo)InheritedValue;
			this.ShadowOffset = (ExpressionInfo)InheritedValue;
			// Source is an enum rather than an expression, so it is reset to
			// ImageSource.Inherited. Merge tests for exactly this value when choosing the external
			// source.
			this.BackgroundImage.Source = ImageSource.Inherited;
			this.BackgroundImage.Value = (ExpressionInfo)InheritedValue;
			this.BackgroundImage.MIMEType = (ExpressionInfo)InheritedValue;
			this.BackgroundImage.BackgroundRepeat = (ExpressionInfo)InheritedValue;
			this.BorderColor.Default = (ExpressionInfo)InheritedValue;
			this.BorderColor.Left = (ExpressionInfo)InheritedValue;
			this.BorderColor.Right = (ExpressionInfo)InheritedValue;
			this.BorderColor.Top = (ExpressionInfo)InheritedValue;
			this.BorderColor.Bottom = (ExpressionInfo)InheritedValue;
			this.BorderStyle.Default = (ExpressionInfo)InheritedValue;
			this.BorderStyle.Left = (ExpressionInfo)InheritedValue;
			this.BorderStyle.Right = (ExpressionInfo)InheritedValue;
			this.BorderStyle.Top = (ExpressionInfo)InheritedValue;
			this.BorderStyle.Bottom = (ExpressionInfo)InheritedValue;
			this.BorderWidth.Default = (ExpressionInfo)InheritedValue;
			this.BorderWidth.Left = (ExpressionInfo)InheritedValue;
			this.BorderWidth.Right = (ExpressionInfo)InheritedValue;
			this.BorderWidth.Top = (ExpressionInfo)InheritedValue;
			this.BorderWidth.Bottom = (ExpressionInfo)InheritedValue;
			this.FontFamily = (ExpressionInfo)InheritedValue;
			this.FontSize = (ExpressionInfo)InheritedValue;
			this.FontStyle = (ExpressionInfo)InheritedValue;
			this.FontWeight = (ExpressionInfo)InheritedValue;
			this.Format = (ExpressionInfo)InheritedValue;
			this.TextDecoration = (ExpressionInfo)InheritedValue;
			this.TextAlign = (ExpressionInfo)InheritedValue;
			this.VerticalAlign = (ExpressionInfo)InheritedValue;
			this.Color = (ExpressionInfo)InheritedValue;
			this.PaddingBottom = (ExpressionInfo)InheritedValue;
			this.PaddingLeft = (ExpressionInfo)InheritedValue;
			this.PaddingRight = (ExpressionInfo)InheritedValue;
			this.PaddingTop = (ExpressionInfo)InheritedValue;
			this.LineHeight = (ExpressionInfo)InheritedValue;
			this.HeadingLevel = (ExpressionInfo)InheritedValue;
			this.CharacterSpacing = (ExpressionInfo)InheritedValue;
			this.WrapMode = (ExpressionInfo)InheritedValue;
			this.TextJustify = (ExpressionInfo)InheritedValue;
			this.ShrinkToFit = (ExpressionInfo)InheritedValue;
			this.MinCondenseRate = (ExpressionInfo)InheritedValue;
			this.Angle = (ExpressionInfo)InheritedValue;
			this.Calendar = (ExpressionInfo)InheritedValue;
			this.Direction = (ExpressionInfo)InheritedValue;
			this.WritingMode = (ExpressionInfo)InheritedValue;
			this.UnicodeBiDi = (ExpressionInfo)InheritedValue;
			this.NumeralVariant = (ExpressionInfo)InheritedValue;
			this.NumeralLanguage = (ExpressionInfo)InheritedValue;
			this.Language = (ExpressionInfo)InheritedValue;
			this.NumberingStyle = (ExpressionInfo)InheritedValue;
			this.MaxLevel = (ExpressionInfo)InheritedValue;
			this.LabelExpression = (ExpressionInfo)InheritedValue;
			this.LeadingChar = (ExpressionInfo)InheritedValue;
			this.TextIndent = (ExpressionInfo)InheritedValue;
			this.LineSpacing = (ExpressionInfo)InheritedValue;
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// Rejects null, empty and whitespace-only names; for example, "  " throws
				// ArgumentException. Accepted values are stored untrimmed, so " Title " keeps its
				// spaces.
				if (value == null || value.Trim() == string.Empty)
					throw new ArgumentException("Style's name can't be empty");
				_name = value;
			}
		}

		/// <summary>
		/// Not checked on assignment. It is copied by Clone and compared in Equals.
		/// </summary>
		internal string ParentName
		{
			get
			{
				return  _parentName;
			}
			set
			{
				_parentName = value;
			}
		}

		/// <summary>
		/// Merge does not read this reference; it takes its fallback style as a parameter instead.
		/// </summary>
		public Style ParentStyle
		{
			get
			{
				return _parent;
			}
			set
			{
				_parent = value;
			}
		}

		/// <summary>
		/// Only code inside the assembly can change the type after construction.
		/// </summary>
		public StyleType Type
		{
			get
			{
				return _type;
			}
			internal set
			{
				_type = value;
			}
		}

		/// <summary>
		/// Returns every expression-valued field, including the per-side border entries and the
		/// three background-image expressions. It leaves out BackgroundImage.Source, Name,
		/// ParentName, ParentStyle and Type. Every entry is also compared in Equals, which keeps
		/// GetHashCode consistent with Equals. A field added here must be added to Equals as well.
		/// </summary>
		public ExpressionInfo[] GetExpressions()
		{
			return new ExpressionInfo[]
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
		/// Collects ValidationEntry items instead of throwing. Only a null context throws. Each
		/// AddExpressionEntry call passes the message key, then "Style", the property name and the
		/// value as arguments, with this style as the source.
		/// </summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			// An untyped list so that the arrays returned by the grouped validators can be
			// appended with AddRange. ToArray(typeof(ValidationEntry)) converts it back to a typed
			// array at the end.
			var results = new ArrayList();

			ExpressionValidator.AddExpressionEntry(
				BackgroundColor, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "BackgroundColor", BackgroundColor }, this);
			ExpressionValidator.AddExpressionEntry(
				BackgroundGradientType, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "BackgroundGradientType", BackgroundGradientType }, this);
			ExpressionValidator.AddExpressionEntry(
				BackgroundGradientEndColor, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "BackgroundGradientEndColor", BackgroundGradientEndColor }, this);
			ExpressionValidator.AddExpressionEntry(
				FontStyle, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "FontStyle", FontStyle }, this);
			ExpressionValidator.AddExpressionEntry(
				FontFamily, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "FontFamily", FontFamily }, this);
			ExpressionValidator.AddExpressionEntry(
				FontSize, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "FontSize", FontSize }, this);
			ExpressionValidator.AddExpressionEntry(
				FontWeight, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "FontWeight", FontWeight }, this);
			ExpressionValidator.AddExpressionEntry(
				Format, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "Format", Format }, this);
			ExpressionValidator.AddExpressionEntry(
				TextDecoration, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "TextDecoration", TextDecoration }, this);
			ExpressionValidator.AddExpressionEntry(
				TextAlign, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "TextAlign", TextAlign }, this);
			ExpressionValidator.AddExpressionEntry(
				VerticalAlign, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "VerticalAlign", VerticalAlign }, this);
			ExpressionValidator.AddExpressionEntry(
				Color, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "Color", Color }, this);
			ExpressionValidator.AddExpressionEntry(
				PaddingLeft, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "PaddingLeft", PaddingLeft }, this);
			ExpressionValidator.AddExpressionEntry(
				PaddingRight, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "PaddingRight", PaddingRight }, this);
			ExpressionValidator.AddExpressionEntry(
				PaddingTop, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "PaddingTop", PaddingTop }, this);
			ExpressionValidator.AddExpressionEntry(
				PaddingBottom, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "PaddingBottom", PaddingBottom }, this);
			ExpressionValidator.AddExpressionEntry(
				LineHeight, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "LineHeight", LineHeight }, this);
			ExpressionValidator.AddExpressionEntry(
				Direction, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "Direction", Direction }, this);
			ExpressionValidator.AddExpressionEntry(
				WritingMode, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "WritingMode", WritingMode }, this);
			ExpressionValidator.AddExpressionEntry(
				Language, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "Language", Language }, this);
			ExpressionValidator.AddExpressionEntry(
				UnicodeBiDi, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "UnicodeBiDi", UnicodeBiDi }, this);
			ExpressionValidator.AddExpressionEntry(
				Calendar, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "Calendar", Calendar }, this);
			ExpressionValidator.AddExpressionEntry(
				NumeralLanguage, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "NumeralLanguage", NumeralLanguage }, this);
			ExpressionValidator.AddExpressionEntry(
				NumeralVariant, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "NumeralVariant", NumeralVariant }, this);
			ExpressionValidator.AddExpressionEntry(
				TextJustify, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "TextJustify", TextJustify }, this);
			ExpressionValidator.AddExpressionEntry(
				HeadingLevel, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "HeadingLevel", HeadingLevel }, this);
			ExpressionValidator.AddExpressionEntry(
				ShrinkToFit, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "ShrinkToFit", ShrinkToFit }, this);
			ExpressionValidator.AddExpressionEntry(
				MinCondenseRate, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "MinCondenseRate", MinCondenseRate }, this);
			ExpressionValidator.AddExpressionEntry(
				Angle, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "Angle", Angle }, this);
			ExpressionValidator.AddExpressionEntry(
				NumberingStyle, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "NumberingStyle", NumberingStyle }, this);
			ExpressionValidator.AddExpressionEntry(
				MaxLevel, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "MaxLevel", MaxLevel }, this);
			// LabelExpression is reported under the name "Label", not under its property name.
			ExpressionValidator.AddExpressionEntry(
				LabelExpression, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "Label", LabelExpression }, this);
			ExpressionValidator.AddExpressionEntry(
				LeadingChar, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "LeadingChar", LeadingChar }, this);
			ExpressionValidator.AddExpressionEntry(
				TextIndent, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "TextIndent", TextIndent }, this);
			ExpressionValidator.AddExpressionEntry(
				LineSpacing, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "LineSpacing", LineSpacing }, this);
			ExpressionValidator.AddExpressionEntry(
				CharacterSpacing, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "CharacterSpacing", CharacterSpacing }, this);
			ExpressionValidator.AddExpressionEntry(
				BackgroundHatchType, results, context, "InvalidUnnamedElementExpression", new object[] { "Style", "BackgroundHatchType", BackgroundHatchType }, this);

			// Entries for the grouped objects come after all style-level entries, in the order
			// BorderColor, BorderStyle, BorderWidth, BackgroundImage.
			results.AddRange(BorderColor.Validate(context));
			results.AddRange(BorderStyle.Validate(context));
			results.AddRange(BorderWidth.Validate(context));
			results.AddRange(BackgroundImage.Validate(context));

			return (ValidationEntry[])results.ToArray(typeof(ValidationEntry));
		}

		public override int GetHashCode()
		{
			// Starts from the runtime type's hash and XORs in the hash of each non-null expression
			// from GetExpressions, skipping null entries instead of throwing. Name, ParentName,
			// parent and Type are not mixed in, which stays consistent because Equals compares
			// every hashed field as well.
			return GetExpressions()
				.Where(expression => expression != null)
				.Aggregate(GetType().GetHashCode(), (current, expression) => current ^ expression.GetHashCode());
		}

		public override bool Equals(object obj)
		{
			var style = obj as Style;
			// Compares each field with ==, with _parent compared by reference. Unlike GetHashCode,
			// it also requires the same Name, ParentName, parent and Type, so two styles with
			// identical properties but different names are unequal.
			return style != null && (
				_backgroundColor == style.BackgroundColor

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
				&& _language == style.Language
				&& _unicodeBiDi == style.UnicodeBiDi
				&& _calendar == style.Calendar
				&& _numeralLanguage == style.NumeralLanguage
				&& _numeralVariant == style.NumeralVariant

				// BorderStyle
				&& _borderStyle.Default == style.BorderStyle.Default
				&& _borderStyle.Left == style.BorderStyle.Left
				&& _borderStyle.Right == style.BorderStyle.Right
				&& _borderStyle.Top == style.BorderStyle.Top
				&& _borderStyle.Bottom == style.BorderStyle.Bottom
				// BorderColor
				&& _borderColor.Default == style.BorderColor.Default
				&& _borderColor.Left == style.BorderColor.Left
				&& _borderColor.Right == style.BorderColor.Right
				&& _borderColor.Top == style.BorderColor.Top
				&& _borderColor.Bottom == style.BorderColor.Bottom
				// BorderWidth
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
				&& _parent == style.ParentStyle
				&& _parentName == style.ParentName
				&& _type == style.Type
				);
		}

		/// <summary>
		/// Resolves each property by taking the local value unless it is the inherit marker, in
		/// which case the external value is used. Example: local FontSize "Inherit" with external
		/// "12pt" gives "12pt", while local "14pt" gives "14pt" whatever the external style holds.
		/// Only one level is resolved: ParentStyle is not followed, and an external marker is
		/// copied as is. The result has an empty Name and StyleName, a null parent and the default
		/// Type.
		/// </summary>
		public static Style Merge(Style local, Style external)
		{
			if (local == null)
			{
				// A null local style throws. A null external style is replaced by DefaultStyle,
				// whose properties CreateDefaultStyle fills with concrete values.
				throw new ArgumentNullException(nameof(local));
			}

			if (external == null)
			{
				external = DefaultStyle;
			}

			// Reads the local value first and calls the getter on the external style only when the
			// local value is inherited.
			Func<Func<Style, ExpressionInfo>, ExpressionInfo> getPropValue = (getter) =>
			{
				var localValue = getter(local);
				if (!localValue.IsInheritedValue())
				{
					return localValue;
				}

				return getter(external);
			};

			// The new Style starts with every property at the marker, and each assignment below
			// runs its validating setter again. FontWeight constants are therefore canonicalized a
			// second time. Grouped objects are filled in place. BackgroundImage.Source follows the
			// same fallback rule using ImageSource.Inherited in place of the marker.
			return new Style
			{
				BackgroundColor = getPropValue((style => style.BackgroundColor)),
				BackgroundGradientType = getPropValue((style => style.BackgroundGradientType)),
				BackgroundGradientEndColor = getPropValue((style => style.BackgroundGradientEndColor)),
				BackgroundHatchType = getPropValue((style => style.BackgroundHatchType)),
				ShadowOffset = getPropValue((style => style.ShadowOffset)),
				FontStyle = getPropValue((style => style.FontStyle)),
				FontFamily = getPropValue((style => style.FontFamily)),
				FontSize = getPropValue((style => style.FontSize)),
				FontWeight = getPropValue((style => style.FontWeight)),
				Format = getPropValue((style => style.Format)),
				TextDecoration = getPropValue((style => style.TextDecoration)),
				TextAlign = getPropValue((style => style.TextAlign)),
				VerticalAlign = getPropValue((style => style.VerticalAlign)),
				Color = getPropValue((style => style.Color)),
				PaddingLeft = getPropValue((style => style.PaddingLeft)),
				PaddingTop = getPropValue((style => style.PaddingTop)),
				PaddingRight = getPropValue((style => style.PaddingRight)),
				PaddingBottom = getPropValue((style => style.PaddingBottom)),
				Direction = getPropValue((style => style.Direction)),
				WrapMode = getPropValue((style => style.WrapMode)),
				WritingMode = getPropValue((style => style.WritingMode)),
				Language = getPropValue((style => style.Language)),
				UnicodeBiDi = getPropValue((style => style.UnicodeBiDi)),
				Calendar = getPropValue((style => style.Calendar)),
				NumeralLanguage = getPropValue((style => style.NumeralLanguage)),
				NumeralVariant = getPropValue((style => style.NumeralVariant)),
				LineSpacing = getPropValue((style => style.LineSpacing)),
				CharacterSpacing = getPropValue((style => style.CharacterSpacing)),
				TextJustify = getPropValue((style => style.TextJustify)),
				LineHeight = getPropValue((style => style.LineHeight)),
				HeadingLevel = getPropValue((style => style.HeadingLevel)),
				ShrinkToFit = getPropValue((style => style.ShrinkToFit)),
				MinCondenseRate = getPropValue((style => style.MinCondenseRate)),
				Angle = getPropValue((style => style.Angle)),
				NumberingStyle = getPropValue((style => style.NumberingStyle)),
				MaxLevel = getPropValue((style => style.MaxLevel)),
				LabelExpression = getPropValue((style => style.LabelExpression)),
				LeadingChar = getPropValue((style => style.LeadingChar)),
				TextIndent = getPropValue((style => style.TextIndent)),
				BorderColor =
				{
					Default = getPropValue((style => style.BorderColor.Default)),
					Left = getPropValue((style => style.BorderColor.Left)),
					Right = getPropValue((style => style.BorderColor.Right)),
					Top = getPropValue((style => style.BorderColor.Top)),
					Bottom = getPropValue((style => style.BorderColor.Bottom))
				},
				BorderStyle =
				{
					Default = getPropValue((style => style.BorderStyle.Default)),
					Left = getPropValue((style => style.BorderStyle.Left)),
					Right = getPropValue((style => style.BorderStyle.Right)),
					Top = getPropValue((style => style.BorderStyle.Top)),
					Bottom = getPropValue((style => style.BorderStyle.Bottom))
				},
				BorderWidth =
				{
					Default = getPropValue((style => style.BorderWidth.Default)),
					Left = getPropValue((style => style.BorderWidth.Left)),
					Right = getPropValue((style => style.BorderWidth.Right)),
					Top = getPropValue((style => style.BorderWidth.Top)),
					Bottom = getPropValue((style => style.BorderWidth.Bottom))
				},
				BackgroundImage =
				{
					Value = getPropValue((style => style.BackgroundImage.Value)),
					MIMEType = getPropValue((style => style.BackgroundImage.MIMEType)),
					BackgroundRepeat = getPropValue((style => style.BackgroundImage.BackgroundRepeat)),
					Source = local.BackgroundImage.Source == ImageSource.Inherited ?
						external.BackgroundImage.Source : local.BackgroundImage.Source
				}
			};
		}
	}
}
