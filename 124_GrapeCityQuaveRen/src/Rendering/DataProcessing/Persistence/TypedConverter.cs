using System;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence
{
	internal sealed class TypedConverter : JsonConverter
	{
		/// <summary>
		/// Memoized per type, so the inherited-attribute lookup runs once for each type.
		/// </summary>
		private readonly Func<Type, bool> _hasTypeDefinitionRequiredAttribute =
			FuncExtensions.Memoize((Type objectType) => objectType.GetCustomAttributes(typeof(TypeDefinitionRequiredAttribute), true).Length != 0);

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return null;
			// Read back as written: the "$type" name picks the type, and the rest goes through a
			// default serializer, as JObject.FromObject in WriteJson, so this converter is not hit again.
			JObject obj = JObject.Load(reader);
			JToken typeToken = obj["$type"];
			Type type = typeToken != null ? Type.GetType((string)typeToken, true) : objectType;
			obj.Remove("$type");
			return obj.ToObject(type);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// Excluding this converter keeps the final write from re-entering WriteJson.
			var converters = serializer.Converters.Where(x => !(x is TypedConverter)).ToArray();
			JObject obj = JObject.FromObject(value);
			// $type must come first, because Json.NET reads type metadata only from the leading
			// property by default.
			obj.AddFirst(new JProperty("$type", value.GetType().GetNameWithAssembly()));
			obj.WriteTo(writer, converters);
		}

		public override bool CanConvert(Type objectType)
		{
			return _hasTypeDefinitionRequiredAttribute(objectType);
		}
	}
}
