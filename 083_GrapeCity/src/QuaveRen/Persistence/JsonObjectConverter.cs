/*
 * JsonObjectConverter writes any object assignable to T as a JSON object of its contract's
 * serializable properties. ImmutableObjectConverter reads such objects back through the creator
 * constructor. The first property must be "type", which is resolved to a concrete type by the
 * supplied delegate. That type's creator parameters decide which property names are allowed. Each
 * value is deserialized into the argument slot with the same index.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.Persistence
{
	internal class ImmutableObjectConverter<T> : JsonObjectConverter<T>
	{
		private readonly System.Func<string, System.Type> _resolveType;

		public ImmutableObjectConverter(System.Func<string, System.Type> resolveType)
		{
			_resolveType = resolveType;
		}

		public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}

			System.Type type = null;
			Newtonsoft.Json.Serialization.JsonObjectContract contract = null;
			object[] args = null;
			IDictionary<string, int> propertyIdx = null;

			// The handler must consume each property's value. For "type" that is done by
			// ReadAsString, and for the others by Deserialize, so property names inside nested
			// values never reach it.
			reader.ReadObject(
				propertyName =>
				{
					switch (propertyName)
					{
						case "type":
							if (type != null)
							{
								throw new JsonSerializationException("Duplicate type property.");
							}

							string typeName = reader.ReadAsString();
							type = _resolveType(typeName);
							if (type == null)
							{
								throw new JsonSerializationException($"Unknown type '{typeName}'.");
							}

							contract = (Newtonsoft.Json.Serialization.JsonObjectContract)serializer.ContractResolver.ResolveContract(type);
							if (contract == null)
							{
								throw new JsonSerializationException($"JSON ontract for type '{type.FullName}' not found.");
							}

							var creatorParameters = contract.CreatorParameters;
							// Maps each constructor parameter name to its position, ignoring case,
							// so "width" finds a parameter named "Width".
							propertyIdx = creatorParameters
								.Select((p, i) => new KeyValuePair<string, int>(p.PropertyName, i))
								.ToDictionary(t => t.Key, t => t.Value, System.StringComparer.OrdinalIgnoreCase);

							// Parameters with no matching JSON property stay null when the creator
							// is called.
							args = new object[contract.CreatorParameters.Count];
							break;

						default:
							if (type == null) throw new JsonSerializationException("Object must start with type property");

							int pIdx;
							if (!propertyIdx.TryGetValue(propertyName, out pIdx))
							{
								throw new JsonSerializationException($"Unknown property '{propertyName}'.");
							}

							// Moves from the property name onto its value, which Deserialize
							// expects to be current.
							reader.MustRead();
							var prop = contract.CreatorParameters[pIdx];
							object arg = serializer.Deserialize(reader, prop.PropertyType);
							args[pIdx] = arg;
							break;
					}
				});

			// An object with no properties at all never sets the contract and yields null.
			if (contract == null) return null;
			return contract.OverrideCreator(args);
		}
	}

	internal abstract class JsonObjectConverter<T> : JsonConverter
	{
		public sealed override bool CanConvert(System.Type objectType)
		{
			return typeof(T).IsAssignableFrom(objectType);
		}

		public sealed override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();
			// The contract comes from the runtime type, not T, so properties declared on derived
			// types are written too.
			var contract = (Newtonsoft.Json.Serialization.JsonObjectContract)serializer.ContractResolver.ResolveContract(value.GetType());
			foreach (var prop in contract.Properties)
			{
				if (prop.Ignored) continue;
				// Skips a property whose ShouldSerialize predicate returns false for this
				// instance.
				if (prop.ShouldSerialize != null && !prop.ShouldSerialize(value)) continue;

				writer.WritePropertyName(prop.PropertyName);
				serializer.Serialize(writer, prop.ValueProvider.GetValue(value));
			}
			writer.WriteEndObject();
		}
	}
}
