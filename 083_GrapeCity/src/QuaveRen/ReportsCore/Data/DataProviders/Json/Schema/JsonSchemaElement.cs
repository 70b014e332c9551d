/*
 * Describes the inferred shape of JSON data as a tree in which each element carries its path, its
 * type, and either named properties (objects) or one shared item schema (arrays). The extension
 * methods copy such a tree while rebasing every path. They also resolve a JSON path against it,
 * either by walking segments on from the element's own path or, for a path starting with "$..", by
 * collecting matching keys at any depth.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders.Json.Schema
{
	internal sealed class JsonSchemaElement
	{
		public string Path { get; private set; }

		public JsonSchemaElementType Type { get; private set; }

		public IDictionary<string, JsonSchemaElement> Properties { get; private set; }

		public JsonSchemaElement Items { get; private set; }

		public JsonSchemaElement(string path, JsonSchemaElementType type)
		{
			Path = path;
			Type = type;
		}

		public JsonSchemaElement(string path, IDictionary<string, JsonSchemaElement> properties) : this(path, JsonSchemaElementType.Object) => Properties = properties;

		public JsonSchemaElement(string path, JsonSchemaElement items) : this(path, JsonSchemaElementType.Array) => Items = items;

		public JsonSchemaElement(string path, JsonSchemaElementType type, IDictionary<string, JsonSchemaElement> properties, JsonSchemaElement items) : this(path, type)
		{
			Properties = properties;
			Items = items;
		}
	}
	
	internal static class JsonSchemaElementExtensions
	{
		public static JsonSchemaElement DeepClone(this JsonSchemaElement element)
		{
			if (element == null)
				return null;
			// Rebasing on the element's own path makes the copy relative: a root at "$.a" gets the
			// empty path and its child "$.a.b" becomes "b".
			return DeepClone(element, element.Path, "");
		}

		public static IList<JsonSchemaElement> DeepClone(this IList<JsonSchemaElement> elements) => elements == null || elements.Count < 0 ? null : elements.Select(DeepClone).ToList();

		public static JsonSchemaElement DeepClone(this JsonSchemaElement element, string removePath, string addPath)
		{
			string path = element.Path;
			// Every node in the subtree is rebased with the same removePath/addPath pair; an empty
			// argument skips that step.
			if (!string.IsNullOrEmpty(removePath)) 
				path = GetRelativePath(path, removePath);
			if (!string.IsNullOrEmpty(addPath))
				path = SetBasePath(path, addPath);
			return new JsonSchemaElement(path, 
				element.Type, 
				element.Properties != null ? DeepClone(element.Properties, removePath, addPath) : null, 
				element.Items != null ? DeepClone(element.Items, removePath, addPath) : null);
		}

		private static IDictionary<string, JsonSchemaElement> DeepClone(this IEnumerable<KeyValuePair<string, JsonSchemaElement>> properties, string removePath, string addPath)
		{
			var result = new Dictionary<string, JsonSchemaElement>();
			foreach (var prop in properties)
				result[prop.Key] = DeepClone(prop.Value, removePath, addPath);
			return result;
		}

		// Recursion searching
		private static IList<JsonSchemaElement> RecursiveSearchObjects(JsonSchemaElement element, string jsonPath)
		{
			// Keys must equal the name exactly. A matched property is returned without searching
			// inside it, while other object or array properties are descended into; any other type
			// leaves next null and so contributes nothing.
			List<JsonSchemaElement> elements = new List<JsonSchemaElement>();
			if (element == null || element.Properties == null) return elements;
			foreach (var p in element.Properties)
			{
				if (p.Key != jsonPath)
				{
					JsonSchemaElement next = null;
					switch (p.Value.Type)
					{
						case JsonSchemaElementType.Object:
							next = p.Value;
							break;
						case JsonSchemaElementType.Array:
							next = p.Value.Items;
							break;
					}
					var propObjects = RecursiveSearchObjects(next, jsonPath);
					if (propObjects != null)
						elements.AddRange(propObjects);
				}
				else
					elements.Add(p.Value);
			}
			return elements;
		}

		/// <summary>
		/// Selects elements by specified JSON path.
		/// </summary>
		/// <param name="element">Root element</param>
		/// <param name="jsonPath">Path to element</param>
		public static IList<JsonSchemaElement> Select(this JsonSchemaElement element, string jsonPath)
		{
			if (element == null) return null;

			var fieldPath = JsonPathParser.ParseJsonPath(jsonPath, true);
			// Descendant paths like "$..name" ignore this element's own path and search its whole
			// subtree for the second parsed segment.
			if (jsonPath.StartsWith("$.."))
			{
				var elements = RecursiveSearchObjects(element, fieldPath[1]);
				return elements;
			}


			var elementPath = JsonPathParser.ParseJsonPath(element.Path, true);
			if (elementPath.Length > fieldPath.Length)
				return null;
			for (int i = 0; i < elementPath.Length; i++)
			{
				// Any bracketed index segment matches any other, so "[0]" and "[*]" count as the
				// same step.
				if (fieldPath[i].StartsWith("[") && elementPath[i].StartsWith("["))
					continue;
				if (!String.Equals(fieldPath[i], elementPath[i]))
					return null;
			}
			var current = element;
			var newPath = fieldPath.Where((s, i) => i >= elementPath.Length);
			// A bracket steps into an array's Items and a name into an object's property; any
			// mismatch returns null rather than an empty list.
			foreach (var part in newPath)
			{
				if (current.Type == JsonSchemaElementType.Array && part.StartsWith("["))
					current = current.Items;
				else if (current.Type == JsonSchemaElementType.Object && current.Properties.ContainsKey(part))
					current = current.Properties[part];
				else
					return null;
			}
			var elements1 = new List<JsonSchemaElement>();
			elements1.Add(current);
			return elements1;
		}

		private static string GetRelativePath(string fullPath, string rootPath)
		{
			var result = fullPath.Substring(rootPath.Length);
			// For example, "$.items[*].name" relative to "$.items" leaves "[*].name", then
			// ".name", then "name"; a remainder of exactly "[*]" is kept.
			if (result.StartsWith("[*]") && !result.Equals("[*]"))
				result = result.Substring(3);
			return result.StartsWith(".") ? result.Substring(1) : result;
		}

		private static string SetBasePath(string relativePath, string basePath)
		{
			// No dot goes before an empty or bracketed remainder: on "$.x", "name" gives
			// "$.x.name" and "[*]" gives "$.x[*]".
			var dot = !(string.IsNullOrEmpty(relativePath) || relativePath.StartsWith("[")) ? "." : string.Empty;
			return basePath + dot + relativePath;
		}
	}
}
