/*
 * Converts a JSON Schema document held as a JObject into a JsonSchemaElement tree whose nodes
 * carry paths from the root. Build reads the recognized keywords of each node into a
 * SchemaDescriptor. It resolves a reference before anything else, gathers definitions visible at
 * object and array nodes, and then recurses into properties or items with extended paths.
 * Definitions flow downward: each object or array node passes its own dictionary to its children,
 * so inner nodes see outer definitions as well as their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.BI.Data.DataProviders.Json.Schema;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	internal static class SchemaElementBuilder
	{
		public static JsonSchemaElement FromJObject(JObject schema)
		{
			return Build(schema, (""), null);
		}
		private static JsonSchemaElement Build(JObject schema, string path = "", Dictionary<string, JsonSchemaElement> definitions = null)
		{
			SchemaDescriptor descriptor = ReadDescriptor(schema);
			// A reference takes priority: any type, properties or items on the same node are
			// ignored.
			if (!string.IsNullOrEmpty(descriptor.Reference))
				return ResolveReference(descriptor.Reference, path, definitions);
			Dictionary<string, JsonSchemaElement> dictionary = null;
			if (descriptor.Type == JsonSchemaElementType.Object || descriptor.Type == JsonSchemaElementType.Array)
			{
				dictionary = new Dictionary<string, JsonSchemaElement>();
				if (definitions != null)
				{
					// Outer definitions are copied first, so a local definition with the same name
					// replaces the outer one for this subtree only.
					CollectionExtensions.AddRange(dictionary, definitions);
				}
				IEnumerable<JProperty> enumerable = descriptor.Definitions?.Properties() ?? Enumerable.Empty<JProperty>();
				foreach (JProperty current in enumerable)
				{
					// Definitions are built with the local dictionary, so one local definition can
					// reference another declared before it at the same level.
					dictionary[current.Name] = Build(current.Value as JObject, "", dictionary);
				}
			}
			if (descriptor.Type == JsonSchemaElementType.Object)
			{
				Dictionary<string, JsonSchemaElement> properties = new Dictionary<string, JsonSchemaElement>();
				IEnumerable<JProperty> list = descriptor.Properties2?.Properties() ?? Enumerable.Empty<JProperty>();
				foreach (JProperty current2 in list)
				{
					// Each property is built with its path extended by its name, so for example
					// property "id" under root path "" receives its path from CombinePath("",
					// "id").
					properties[current2.Name] = Build(current2.Value as JObject, CombinePath(path, current2.Name), dictionary);
				}
				return new JsonSchemaElement(path, properties);
			}
			if (descriptor.Type == JsonSchemaElementType.Array)
			{
				// Item schemas get the array path plus a fixed suffix, which distinguishes the
				// elements from the array node itself.
				string text = path + ResourceStrings.GetString(1412);
				return new JsonSchemaElement(path, Build(descriptor.Items, text, dictionary));
			}
			return new JsonSchemaElement(path, descriptor.Type);
		}
		private static SchemaDescriptor ReadDescriptor(JObject schema)
		{
			// A null schema or a node without a type keyword yields the default enum value as its
			// type, with all other descriptor fields null.
			SchemaDescriptor result = default(SchemaDescriptor);
			if (schema == null)
				return result;
			foreach (JProperty current in schema.Properties())
			{
				string name = current.Name;
				// The type name is parsed case-insensitively with Enum.Parse, so an unknown type
				// name throws ArgumentException. Keywords not recognized here are ignored.
				if (name == ResourceStrings.GetString(1416))
					result.Type = (JsonSchemaElementType)Enum.Parse(typeof(JsonSchemaElementType), current.Value.Value<string>(), true);
				else if (name == ResourceStrings.GetString(1423))
					result.Properties2 = current.Value as JObject;
				else if (name == ResourceStrings.GetString(1432))
					result.Items = current.Value as JObject;
				else if (name == ResourceStrings.GetString(1438))
					result.Definitions = current.Value as JObject;
				else if (name == ResourceStrings.GetString(1450))
					result.Reference = current.Value.Value<string>();
			}
			return result;
		}
		private static JsonSchemaElement ResolveReference(string reference, string path, Dictionary<string, JsonSchemaElement> definitions)
		{
			reference = reference.Trim();
			// Only references beginning with the expected prefix are accepted. The remainder is
			// looked up as a definition name, and an unknown name also throws.
			if (!reference.StartsWith(ResourceStrings.GetString(1457)))
				throw new Exception(ResourceStrings.GetString(1470) + reference + ResourceStrings.GetString(1377));
			string text = reference.Substring(ResourceStrings.GetString(1457).Length);
			if (definitions != null && definitions.ContainsKey(text))
				return JsonSchemaElementExtensions.RebasePaths(definitions[text], (""), path);
			throw new Exception(ResourceStrings.GetString(1470) + reference);
		}
		private static string CombinePath(string path, string name)
		{
			// Names made only of letters and digits, including the empty name since All is true on
			// an empty sequence, use the plain format, with a separator added only when the path
			// is non-empty. Any other name uses a second format after a character replacement
			// inside the name.
			if (name.All(char.IsLetterOrDigit))
				return string.Format((ResourceStrings.GetString(1296)), path, (path.Length > 0 ? (ResourceStrings.GetString(1306)) : ("")), name);
			return path + string.Format(ResourceStrings.GetString(1308), name.Replace((ResourceStrings.GetString(1316)), (ResourceStrings.GetString(1318))));
		}
		private struct SchemaDescriptor
		{
			public JsonSchemaElementType Type;
			public JObject Properties2;
			public JObject Items;
			public JObject Definitions;
			public string Reference;
		}
	}
}
