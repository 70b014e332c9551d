using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.BI.Data.DataProviders.Json.Schema;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	/// <summary>
	/// Walks a JSON schema element tree by a JSON path and moves element paths from one base to
	/// another (written from its callers, JsonDataReader, SchemaColumnIndex and SchemaElementBuilder).
	/// </summary>
	internal static class JsonSchemaElementExtensions
	{
		// One step of a JSON path: "..", ".name", ".*", "['name']", or one taking array items: "[0]",
		// "[*]", a slice "[0:2]" or a filter "[?(@.total > 10)]".
		private static readonly Regex Step = new Regex(@"\G(?:(\.\.)|\.(\*|[^.\[]+)|\['([^']*)'\]|\[(\*|-?\d+|-?\d*:-?\d*(?::-?\d*)?|\?\(.*?\))\])");

		/// <summary>The elements of the schema that the path selects; none when the path does not fit the schema.</summary>
		public static IList<JsonSchemaElement> SelectElements(JsonSchemaElement root, string path)
		{
			List<JsonSchemaElement> current = new List<JsonSchemaElement> { root };
			string rest = (path ?? string.Empty).Trim();
			if (rest.StartsWith("$"))
				rest = rest.Substring(1);
			else if (rest.Length > 0 && rest[0] != '.' && rest[0] != '[')
				rest = "." + rest;
			int position = 0;
			bool descend = false;
			while (position < rest.Length)
			{
				Match match = Step.Match(rest, position);
				if (!match.Success)
					return new List<JsonSchemaElement>();
				position += match.Length;
				if (match.Groups[1].Success)
				{
					descend = true;
					continue;
				}
				string name = match.Groups[2].Success ? match.Groups[2].Value : match.Groups[3].Success ? match.Groups[3].Value : null;
				IEnumerable<JsonSchemaElement> from = descend ? current.SelectMany(Descendants) : current;
				current = (name != null ? from.SelectMany(e => Properties(e, name)) : from.Where(e => e.Type == JsonSchemaElementType.Null || e.Type == JsonSchemaElementType.Array && e.Items != null).Select(e => e.Type == JsonSchemaElementType.Null ? e : e.Items)).ToList();
				descend = false;
			}
			return current;
		}

		/// <summary>Copies of the elements with paths made relative to each element.</summary>
		public static IList<JsonSchemaElement> ResetPaths(IList<JsonSchemaElement> elements)
		{
			return elements.Select(e => RebasePaths(e, e.Name, string.Empty)).ToList();
		}

		/// <summary>A copy of the element whose paths, and its children's, start with newPath instead of currentPath.</summary>
		public static JsonSchemaElement RebasePaths(JsonSchemaElement element, string currentPath, string newPath)
		{
			if (element == null)
				return null;
			string name = element.Name ?? string.Empty;
			if (!string.IsNullOrEmpty(currentPath) && name.StartsWith(currentPath))
				name = name.Substring(currentPath.Length).TrimStart('.');
			if (!string.IsNullOrEmpty(newPath))
				name = name.Length == 0 ? newPath : name.StartsWith("[") ? newPath + name : newPath + "." + name;
			IDictionary<string, JsonSchemaElement> properties = element.Properties?.ToDictionary(p => p.Key, p => RebasePaths(p.Value, currentPath, newPath));
			return new JsonSchemaElement(name, element.Type, properties, RebasePaths(element.Items, currentPath, newPath));
		}

		// An element whose type the schema does not give (Null) stands for any value, so every
		// step from it leads to an element of unknown type again.
		private static IEnumerable<JsonSchemaElement> Properties(JsonSchemaElement element, string name)
		{
			if (element.Type == JsonSchemaElementType.Null)
				return new[] { element };
			if (element.Type != JsonSchemaElementType.Object || element.Properties == null)
				return Enumerable.Empty<JsonSchemaElement>();
			if (name == "*")
				return element.Properties.Values;
			return element.Properties.TryGetValue(name, out JsonSchemaElement child) ? new[] { child } : Enumerable.Empty<JsonSchemaElement>();
		}

		private static IEnumerable<JsonSchemaElement> Descendants(JsonSchemaElement element)
		{
			yield return element;
			IEnumerable<JsonSchemaElement> children = (element.Properties?.Values ?? Enumerable.Empty<JsonSchemaElement>()).Concat(element.Items != null ? new[] { element.Items } : Enumerable.Empty<JsonSchemaElement>());
			foreach (JsonSchemaElement child in children.Where(c => c != null))
				foreach (JsonSchemaElement descendant in Descendants(child))
					yield return descendant;
		}
	}
}
