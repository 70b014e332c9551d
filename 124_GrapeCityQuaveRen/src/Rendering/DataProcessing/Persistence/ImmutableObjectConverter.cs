/*
 * Deserializes an immutable object from a JSON object whose first property, "type", names the
 * concrete type; every later property is fed to that type's creator instead of being set on an
 * existing instance. The type name goes through a resolver delegate supplied by the caller, and
 * the contract comes from the serializer's contract resolver. Values are gathered into an argument
 * array in creator-parameter order and passed to the contract's OverrideCreator once the object
 * ends.
 */
namespace GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;

    using static JsonReaderExtensions;

    internal class ImmutableObjectConverter<T> : JsonObjectConverter<T>
    {
        /// <summary>
        /// Maps the "type" string to a Type; a null result is reported as an unknown type.
        /// </summary>
        private readonly Func<string, Type> _resolveType;

        public ImmutableObjectConverter(Func<string, Type> resolveType)
        {
            _resolveType = resolveType;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null gives a null object without reading further.
            if (reader.TokenType == JsonToken.Null)
                return null;

            Type type = null;
            JsonObjectContract contract = null;
            JsonSerializer contractsSerializer = serializer;
            IDictionary<string, int> propertyIdx = null;
            object[] args = null;

            // ReadObject calls this once for each property name, and each branch reads that
            // property's value itself before returning.
            reader.ReadObject(propertyName =>
            {
                if (propertyName == "type")
                {
                    // A second "type" property is rejected so the contract and argument array are
                    // not rebuilt halfway through.
                    if (type != null)
                        throw new JsonSerializationException("Duplicate type property.");

                    var typeString = reader.ReadAsString();
                    type = _resolveType(typeString);
                    if (type == null)
                        throw new JsonSerializationException($"Unknown type '{typeString}'.");

                    contract = (JsonObjectContract)contractsSerializer.ContractResolver.ResolveContract(type);
                    if (contract == null)
                        throw new JsonSerializationException($"JSON ontract for type '{type.FullName}' not found.");
                    // Matching ignores case, so creator parameters (Name, Size) give {"name": 0,
                    // "size": 1}, and "SIZE": 3 lands in args[1].
                    propertyIdx = contract.CreatorParameters
                                          .Select((p, i) => new KeyValuePair<string, int>(p.PropertyName, i))
                                          .ToDictionary(t => t.Key, t => t.Value, StringComparer.OrdinalIgnoreCase);
                    args = new object[contract.CreatorParameters.Count];
                }
                else
                {
                    // Any other property before "type" fails, because there is no index to place
                    // it with yet.
                    if (type == null)
                        throw new JsonSerializationException("Object must start with type property");

                    if (!propertyIdx.TryGetValue(propertyName, out int idx))
                        throw new JsonSerializationException($"Unknown property '{propertyName}'.");

                    // Moves from the property name to its value so Deserialize starts on the value
                    // token.
                    reader.MustRead();
                    var property = contract.CreatorParameters[idx];
                    var value = serializer.Deserialize(reader, property.PropertyType);
                    // A repeated property overwrites its slot; parameters never present stay null.
                    args[idx] = value;
                }
            });

            // An object with no properties never sets the contract, so the result is null.
            return contract == null
                ? null
                : contract.OverrideCreator(args);
        }
    }
}
