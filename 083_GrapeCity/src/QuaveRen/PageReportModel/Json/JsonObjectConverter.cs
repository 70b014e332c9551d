/*
 * Base class for converters that match T and its subtypes and write a value as a JSON object.
 * Property names, skips and getters come from the serializer's contract resolver, and reading is
 * left to subclasses.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel.Json
{
	/// <summary>
	/// Base class for converters to JSON object.
	/// </summary>
	/// <typeparam name="T">Base object type.</typeparam>
	internal abstract class JsonObjectConverter<T> : JsonConverter
	{
		/// <inheritdoc/>
		public sealed override bool CanConvert(Type objectType)
		{
			return typeof(T).IsAssignableFrom(objectType);
		}
	
		/// <inheritdoc/>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
	
			writer.WriteStartObject();
	
			// The cast assumes the resolver yields an object contract for the runtime type; any
			// other contract kind throws InvalidCastException.
			var contract = (JsonObjectContract)serializer.ContractResolver.ResolveContract(value.GetType());

			foreach (var property in contract.Properties)
			{
				// Ignored properties, and those whose ShouldSerialize returns false, are omitted.
				// Each written value goes back through the serializer, so nested values use their
				// own converters.
				if (property.Ignored)
					continue;
	
				if (property.ShouldSerialize != null && !property.ShouldSerialize(value))
					continue;
	
				writer.WritePropertyName(property.PropertyName);
				serializer.Serialize(writer, property.ValueProvider.GetValue(value));
			}
	
			writer.WriteEndObject();
		}
	}
}
