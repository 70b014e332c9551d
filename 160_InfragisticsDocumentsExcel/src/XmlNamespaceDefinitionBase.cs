using System;
using System.Collections.Generic;

namespace Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions
{
	/// <summary>What the namespace definitions of the Office Open XML parts share: the parsing of attribute values.</summary>
	internal abstract class XmlNamespaceDefinitionBase
	{
		/// <summary>The prefix the namespace is declared with where a part uses it beside its own.</summary>
		internal virtual string Prefix { get { return null; } }

		/// <summary>The namespace's name under the strict conformance class (or its only name).</summary>
		internal virtual string StrictNamespaceName { get { return null; } }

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
			if (value == null)
				return defaultValue;

			// A member whose schema name differs from its own carries it as XmlEnum ("none" for Any).
			foreach (System.Reflection.FieldInfo field in typeof(T).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
			{
				System.Xml.Serialization.XmlEnumAttribute xmlEnum = (System.Xml.Serialization.XmlEnumAttribute)Attribute.GetCustomAttribute(field, typeof(System.Xml.Serialization.XmlEnumAttribute));
				if (xmlEnum != null && xmlEnum.Name == value)
					return (T)field.GetValue(null);
			}

			T result;
			if (Enum.TryParse<T>(value, true, out result) && Enum.IsDefined(typeof(T), result))
				return result;

			return defaultValue;
		}

		/// <summary>
		/// The attribute text of a schema enumeration's value: the enum member's name, starting
		/// lower case as the schema's values do ("L" is written "l").
		/// </summary>
		internal static string GetEnumAttributeString<T>(T value) where T : struct
		{
			// The first member of the value names it (later ones are other names of the same value);
			// its XmlEnum name where it has one.
			string name = value.ToString();
			foreach (System.Reflection.FieldInfo field in typeof(T).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
			{
				if (object.Equals(field.GetValue(null), value) == false)
					continue;

				System.Xml.Serialization.XmlEnumAttribute xmlEnum = (System.Xml.Serialization.XmlEnumAttribute)Attribute.GetCustomAttribute(field, typeof(System.Xml.Serialization.XmlEnumAttribute));
				if (xmlEnum != null)
					return xmlEnum.Name;
				name = field.Name;
				break;
			}
			return name.Length == 0 ? name : char.ToLowerInvariant(name[0]) + name.Substring(1);
		}
	}
}
