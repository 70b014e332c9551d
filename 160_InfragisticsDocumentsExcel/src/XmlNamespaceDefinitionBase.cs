using System;
using System.Collections.Generic;

namespace Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions
{
	/// <summary>What the namespace definitions of the Office Open XML parts share: the parsing of attribute values.</summary>
	internal abstract class XmlNamespaceDefinitionBase
	{
		/// <summary>
		/// Parses a space separated list (an XML schema list type) item by item; null where there is
		/// no value.
		/// </summary>
		internal static List<T> ParseList<T>(string value, Func<string, T> parseItem)
		{
			if (value == null)
				return null;

			string[] items = value.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			List<T> list = new List<T>(items.Length);
			foreach (string item in items)
				list.Add(parseItem(item));

			return list;
		}

		/// <summary>
		/// Parses an attribute's value as a schema enumeration, whose members are the enum's names
		/// (the case of the letters aside); the default where the value names none of them.
		/// </summary>
		internal static T ParseAttributeEnumValue<T>(string value, T defaultValue) where T : struct
		{
			T result;
			if (value != null && Enum.TryParse<T>(value, true, out result) && Enum.IsDefined(typeof(T), result))
				return result;

			return defaultValue;
		}

		/// <summary>
		/// The attribute text of a schema enumeration's value: the enum member's name, starting
		/// lower case as the schema's values do ("L" is written "l").
		/// </summary>
		internal static string GetEnumAttributeString<T>(T value) where T : struct
		{
			string name = value.ToString();
			return name.Length == 0 ? name : char.ToLowerInvariant(name[0]) + name.Substring(1);
		}
	}
}
