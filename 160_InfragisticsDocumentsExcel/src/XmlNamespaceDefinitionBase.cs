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
	}
}
