using System;
using System.Globalization;
using System.Xml;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	/// <summary>
	/// The value types a <see cref="Schema"/> reads and writes as element text: strings, booleans,
	/// numbers, dates and enumerations (by name). Other types go to their own surrogates.
	/// </summary>
	internal sealed class SimpleTypeCollection
	{
		public bool IsSimple(Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			return type.IsEnum || type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
		}

		/// <summary>Reads the text (only when the type is simple) and converts it to the type.</summary>
		public bool TryRead(Func<string> readText, Type type, out object value)
		{
			value = null;
			if (!IsSimple(type))
				return false;
			var text = readText();
			var target = Nullable.GetUnderlyingType(type) ?? type;
			if (target.IsEnum)
				value = Enum.Parse(target, text.Trim(), true);
			else if (target == typeof(bool))
				value = XmlConvert.ToBoolean(text.Trim().ToLowerInvariant());
			else if (target == typeof(DateTime))
				value = DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			else
				value = Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
			return true;
		}

		/// <summary>Gives the text of a simple value; with invariant set, numbers and dates are culture-neutral.</summary>
		public bool TryConvert(object value, out string text, bool invariant)
		{
			text = null;
			if (value == null || !IsSimple(value.GetType()))
				return false;
			var culture = invariant ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture;
			if (value is bool b)
				text = XmlConvert.ToString(b);
			else if (value is DateTime d)
				text = d.ToString("o", culture);
			else if (value is IFormattable f && !(value is Enum))
				text = f.ToString(null, culture);
			else
				text = value.ToString();
			return true;
		}
	}
}
