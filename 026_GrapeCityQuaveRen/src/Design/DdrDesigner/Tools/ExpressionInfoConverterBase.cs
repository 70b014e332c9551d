using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Converts the text typed in the property grid to and from an <see cref="ExpressionInfo"/>:
	/// text that begins with "=" is an expression, any other text a constant. An expression is
	/// checked by the designer's <see cref="IExpressionEvaluatorService"/> when the context has one.
	/// </summary>
	public class ExpressionInfoConverterBase : TypeConverter
	{
		/// <summary>The empty drop-down list, for a context that offers no values.</summary>
		protected static readonly StandardValuesCollection EmptyValuesCollection = new StandardValuesCollection(new object[0]);

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var text = value as string;
			if (text == null)
				return value is ExpressionInfo ? value : base.ConvertFrom(context, culture, value);
			return Validated(context, ExpressionInfo.FromString(text));
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType != typeof(string))
				return base.ConvertTo(context, culture, value, destinationType);
			var expression = value as ExpressionInfo;
			if (expression != null)
				return Utils.IsEmptyExpression(expression) ? string.Empty : expression.ToString();
			return value == null ? string.Empty : value.ToString();
		}

		/// <summary>
		/// Refuses an expression that the context's evaluator finds invalid; without an evaluator
		/// the expression is taken as it is.
		/// </summary>
		protected static ExpressionInfo Validated(ITypeDescriptorContext context, ExpressionInfo expression)
		{
			if (context == null || expression == null)
				return expression;
			var evaluator = Utils.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) as IExpressionEvaluatorService;
			if (evaluator != null && !evaluator.IsValid(expression))
				throw new ArgumentException(CommonResources.InvalidExpressionFormat);
			return expression;
		}

		/// <summary>Text that is an expression ("=..."), not a constant.</summary>
		protected static bool IsExpressionText(string text)
		{
			return text.TrimStart().StartsWith("=", StringComparison.Ordinal);
		}
	}

	/// <summary>Converter of string properties: every text is a string constant or an expression.</summary>
	public class StringExpressionInfoConverter : ExpressionInfoConverterBase
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);
			return Validated(context, ExpressionInfo.Parse(text, ExpressionResultType.String));
		}
	}

	/// <summary>Converter of properties of any type: a constant takes the type its text is recognised as.</summary>
	public class VariantExpressionInfoConverter : ExpressionInfoConverterBase
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);
			if (text.Length == 0)
				return ExpressionInfo.EmptyString;
			return Validated(context, ExpressionInfo.Parse(text, ExpressionResultType.Variant));
		}
	}

	/// <summary>Converter of Boolean properties: True, False (any letter case) or an expression.</summary>
	public class BooleanExpressionInfoConverter : ExpressionInfoConverterBase
	{
		private StandardValuesCollection _standardValues;

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);
			if (text.Length == 0)
				return ExpressionInfo.EmptyString;
			if (IsExpressionText(text))
				return Validated(context, ExpressionInfo.Parse(text, ExpressionResultType.Boolean));
			bool result;
			if (!bool.TryParse(text.Trim(), out result))
				throw new ArgumentException(CommonResources.InvalidExpressionBoolean);
			return ExpressionInfo.Parse(result ? bool.TrueString : bool.FalseString, ExpressionResultType.Boolean);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return _standardValues ?? (_standardValues = new StandardValuesCollection(new[]
			{
				ExpressionInfo.Parse(bool.TrueString, ExpressionResultType.Boolean),
				ExpressionInfo.Parse(bool.FalseString, ExpressionResultType.Boolean)
			}));
		}
	}

	/// <summary>
	/// Converter of enumerated properties. The enumeration is the one given to the constructor, or
	/// else the one the property names with <see cref="ExpressionBaseTypeAttribute"/>. A constant
	/// must be one of its names (any letter case; the enumeration's spelling is kept).
	/// </summary>
	public class EnumExpressionInfoConverter : ExpressionInfoConverterBase
	{
		private readonly Type _enumType;

		public EnumExpressionInfoConverter()
		{
		}

		/// <summary>The converter of the given enumeration.</summary>
		public static EnumExpressionInfoConverter CreateForEnum(Type enumType)
		{
			return new EnumExpressionInfoConverter(enumType);
		}

		public EnumExpressionInfoConverter(Type enumType)
		{
			_enumType = enumType;
		}

		protected Type GetEnumType(ITypeDescriptorContext context)
		{
			if (_enumType != null && _enumType.IsEnum)
				return _enumType;
			var attribute = context?.PropertyDescriptor?.Attributes[typeof(ExpressionBaseTypeAttribute)] as ExpressionBaseTypeAttribute;
			return attribute != null && attribute.BaseType.IsEnum ? attribute.BaseType : null;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return ConvertFrom(context, culture, value, false);
		}

		/// <summary>Converts the text; with <paramref name="isNullable"/> empty text gives the empty expression.</summary>
		public object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value, bool isNullable)
		{
			var text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);
			var enumType = GetEnumType(context);
			if (string.IsNullOrEmpty(text))
			{
				if (isNullable || enumType == null)
					return ExpressionInfo.EmptyString;
				throw new ArgumentException(InvalidEnumeratorMessage(enumType, culture));
			}
			if (IsExpressionText(text))
				return Validated(context, ExpressionInfo.Parse(text, ExpressionResultType.String));
			if (enumType == null)
				return ExpressionInfo.Parse(text, ExpressionResultType.String);
			var name = Enum.GetNames(enumType).FirstOrDefault(n => string.Equals(n, text.Trim(), StringComparison.OrdinalIgnoreCase));
			if (name == null)
				throw new ArgumentException(InvalidEnumeratorMessage(enumType, culture));
			return ExpressionInfo.Parse(name, ExpressionResultType.String);
		}

		private static string InvalidEnumeratorMessage(Type enumType, CultureInfo culture)
		{
			var separator = (culture ?? CultureInfo.CurrentUICulture).TextInfo.ListSeparator + " ";
			return CommonResources.InvalidExpressionEnumerator + string.Join(separator, Enum.GetNames(enumType));
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return GetEnumType(context) != null;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var enumType = GetEnumType(context);
			if (enumType == null)
				return null;
			return new StandardValuesCollection(Enum.GetNames(enumType).Select(n => ExpressionInfo.Parse(n, ExpressionResultType.String)).ToArray());
		}
	}

	/// <summary>Enumerated property that may stay empty.</summary>
	public class NullableEnumExpressionInfoConverter : EnumExpressionInfoConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return ConvertFrom(context, culture, value, true);
		}
	}

	/// <summary>
	/// Converter of length properties ("1in", "2.5cm", "10pt"...). A bare number takes the unit the
	/// property names with <see cref="DefaultLengthUnitAttribute"/>.
	/// </summary>
	public class LengthExpressionInfoConverter : ExpressionInfoConverterBase
	{
		/// <summary>The unit of a bare number when the property names none (a font size's "pt").</summary>
		protected string _defaultUnit;

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return ConvertFrom(context, culture, value, false);
		}

		/// <summary>Converts the text; with <paramref name="isNullable"/> empty text gives the empty expression.</summary>
		public object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value, bool isNullable)
		{
			var text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);
			if (string.IsNullOrEmpty(text))
			{
				if (isNullable)
					return ExpressionInfo.EmptyString;
				throw new ArgumentException(CommonResources.InvalidExpressionLength);
			}
			if (IsExpressionText(text))
				return Validated(context, ExpressionInfo.Parse(text, ExpressionResultType.String));
			culture = culture ?? CultureInfo.CurrentCulture;
			var lengthText = text.Trim().ToLower(culture);
			var separator = culture.NumberFormat.NumberDecimalSeparator;
			if (separator != CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator)
				lengthText = lengthText.Replace(separator, CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
			if (!new PageReportModel.Length(lengthText).IsValid)
			{
				var unit = context?.PropertyDescriptor?.Attributes[typeof(DefaultLengthUnitAttribute)] as DefaultLengthUnitAttribute;
				var defaultUnit = string.IsNullOrEmpty(unit?.DefaultUnit) ? _defaultUnit : unit.DefaultUnit;
				if (string.IsNullOrEmpty(defaultUnit) || !new PageReportModel.Length(lengthText + defaultUnit).IsValid)
					throw new ArgumentException(CommonResources.InvalidExpressionLength);
				lengthText += defaultUnit;
			}
			return ExpressionInfo.Parse(lengthText, ExpressionResultType.String);
		}
	}

	/// <summary>
	/// Converter of colour properties: a colour name, "#RRGGBB" ("#AARRGGBB" where alpha is
	/// allowed) or an expression.
	/// </summary>
	public class ColorExpressionInfoConverter : ExpressionInfoConverterBase
	{
		private const string TransparentName = "Transparent";

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return ConvertFrom(context, culture, value, false, false);
		}

		public object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value, bool isNullable)
		{
			return ConvertFrom(context, culture, value, isNullable, false);
		}

		/// <summary>
		/// Converts the text; with <paramref name="isNullable"/> empty text gives the empty
		/// expression, with <paramref name="allowAlpha"/> "#AARRGGBB" is taken too.
		/// </summary>
		public object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value, bool isNullable, bool allowAlpha)
		{
			var text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);
			if (string.IsNullOrEmpty(text))
			{
				if (isNullable)
					return ExpressionInfo.EmptyString;
				throw new ArgumentException(CommonResources.InvalidExpressionColor);
			}
			if (IsExpressionText(text))
				return Validated(context, ExpressionInfo.Parse(text, ExpressionResultType.String));
			var colorText = text.Trim();
			if (!IsColor(colorText, allowAlpha))
				throw new ArgumentException(CommonResources.InvalidExpressionColor);
			return ExpressionInfo.Parse(colorText, ExpressionResultType.String);
		}

		private static bool IsColor(string text, bool allowAlpha)
		{
			if (text.StartsWith("#", StringComparison.Ordinal))
			{
				var digits = text.Substring(1);
				int number;
				return (digits.Length == 6 || digits.Length == 3 || (allowAlpha && digits.Length == 8)) &&
					int.TryParse(digits, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out number);
			}
			return Color.FromName(text).IsKnownColor;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return ConvertTo(context, culture, value, destinationType, false);
		}

		/// <summary>
		/// Converts the value; without <paramref name="showTransparent"/> a transparent colour is
		/// shown as no colour (empty text).
		/// </summary>
		public object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType, bool showTransparent)
		{
			var expression = value as ExpressionInfo;
			if (!showTransparent && destinationType == typeof(string) && expression != null && expression.IsConstant &&
				string.Equals(expression.Expression, TransparentName, StringComparison.OrdinalIgnoreCase))
				return string.Empty;
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
