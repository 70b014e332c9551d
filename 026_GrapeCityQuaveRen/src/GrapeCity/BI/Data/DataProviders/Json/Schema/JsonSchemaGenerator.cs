/*
 * Infers a schema from sample JSON and returns it as serialized JSON text. Each public entry point
 * parses its input into a JToken, and SerializeSchema turns it into a JsonSchemaElement tree
 * through CreateElement, which recurses through objects and arrays. Nodes are created with empty
 * paths, and every token type other than object, array, integer, float and boolean is recorded as
 * String.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Core.DataProviders.Support;
using Newtonsoft.Json.Linq;

namespace GrapeCity.BI.Data.DataProviders.Json.Schema
{
	public static class JsonSchemaGenerator
	{
		public static string GenerateSchema(StreamReader reader, Formatting formatting = Formatting.Indented)
		{
			return SerializeSchema(JToken.ReadFrom(new Newtonsoft.Json.JsonTextReader(reader)), formatting);
		}
		public static string GenerateSchema(string json, Formatting formatting = Formatting.Indented)
		{
			Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings
			{
				DateFormatHandling = Newtonsoft.Json.DateFormatHandling.IsoDateFormat
			};
			return SerializeSchema(Newtonsoft.Json.JsonConvert.DeserializeObject<JToken>(json, settings), formatting);
		}
		internal static string GenerateSchemaFromReader(Newtonsoft.Json.JsonReader reader, Formatting formatting = Formatting.Indented)
		{
			return SerializeSchema(JToken.ReadFrom(reader), formatting);
		}
		private static string SerializeSchema(JToken token, Formatting formatting)
		{
			JsonSchemaElement schema = CreateElement(token);
			// Only Indented maps to indented output, and every other value gives compact JSON.
			// Null and default-valued members are omitted, so an array with no inferred item type
			// serializes without an item schema.
			Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings
			{
				Formatting = formatting == Formatting.Indented ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None,
				NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
				DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore,
				ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore,
				ContractResolver = CollectionAwareContractResolver.Instance
			};
			return Newtonsoft.Json.JsonConvert.SerializeObject(schema, settings);
		}
		private static JsonSchemaElement CreateElement(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					return new JsonSchemaElement(string.Empty, CreateProperties(token));
				case JTokenType.Array:
					return new JsonSchemaElement(string.Empty, CreateItem(token));
				case JTokenType.Integer:
					return new JsonSchemaElement(string.Empty, JsonSchemaElementType.Integer);
				case JTokenType.Float:
					return new JsonSchemaElement(string.Empty, JsonSchemaElementType.Number);
				case JTokenType.Boolean:
					return new JsonSchemaElement(string.Empty, JsonSchemaElementType.Boolean);
				// Strings, nulls, dates and any other token types all become String, so a property
				// that is null in the sample is typed String.
				default:
					return new JsonSchemaElement(string.Empty, JsonSchemaElementType.String);
			}
		}
		private static Dictionary<string, JsonSchemaElement> CreateProperties(JToken token)
		{
			Dictionary<string, JsonSchemaElement> properties = new Dictionary<string, JsonSchemaElement>();
			foreach (JProperty property in ((JObject)token).Properties())
			{
				properties[property.Name] = CreateElement(property.Value);
			}
			return properties;
		}
		private static JsonSchemaElement CreateItem(JToken token)
		{
			// Only the first array element shapes the item schema, so later elements with
			// different shapes are ignored. An empty array yields null.
			return ((JArray)token).Select(CreateElement).FirstOrDefault();
		}
	}
}
