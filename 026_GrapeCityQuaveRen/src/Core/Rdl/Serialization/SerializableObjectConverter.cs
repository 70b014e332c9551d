/*
 * A base converter writes any object property by property from its resolved JSON contract. A
 * polymorphic converter built on it picks the concrete type from a "type" property. Reading looks
 * that name up in a map, creates the mapped type, populates it and may convert it. Writing looks
 * up the exact runtime type in a reverse map, may convert the value, then uses the base writer.
 * Unknown names or types throw unless a subclass overrides the virtual hooks.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  internal abstract class SerializableObjectConverter<T0>: JsonConverter
  {
    public sealed override bool CanConvert(Type objectType)
    {
      return typeof(T0).IsAssignableFrom(objectType);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      if (value == null)
      {
        writer.WriteNull();
        return;
      }

      writer.WriteStartObject();
      // Each value goes through serializer.Serialize, so converters registered for property types
      // still apply.
      foreach (var property in ((JsonObjectContract)serializer.ContractResolver.ResolveContract(value.GetType())).Properties)
      {
        if (property.Ignored)
          continue;
        // Properties whose ShouldSerialize predicate returns false are omitted entirely.
        if (property.ShouldSerialize != null && !property.ShouldSerialize(value))
          continue;

        writer.WritePropertyName(property.PropertyName);
        serializer.Serialize(writer, property.ValueProvider.GetValue(value));
      }

      writer.WriteEndObject();
    }
  }

  internal class PolymorphicConverter<T0>: SerializableObjectConverter<T0>
  {
    private readonly IDictionary<string, TypeInfo> read;
    private readonly IDictionary<Type, TypeInfo> write;

    /// <summary>
    /// Builds the reverse map. When several names share one WriteType, the first in enumeration
    /// order is used for writing, while every name still works for reading.
    /// </summary>
    public PolymorphicConverter(IDictionary<string, TypeInfo> typeMap)
    {
      read = typeMap;
      write = new Dictionary<Type, TypeInfo>();
      foreach (var entry in typeMap)
      {
        var type = entry.Value.WriteType;
        if (write.ContainsKey(type))
          continue;
        write.Add(type, entry.Value);
      }
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      if (value == null)
      {
        writer.WriteNull();
        return;
      }
      // The match uses the exact runtime type, so an unlisted subclass counts as unknown even if
      // its base type is listed.
      if (write.TryGetValue(value.GetType(), out var type))
      {
        if (type.WriteConverter != null)
          value = type.WriteConverter(value);
      }
      else
      {
        // The base writer is passed in so an override can fall back to plain property-by-property
        // output.
        WriteUnknownType(writer, (T0)value, serializer, new Action<JsonWriter, object, JsonSerializer>(base.WriteJson));
        return;
      }
      // The base writer resolves the contract of the possibly converted value, so a WriteConverter
      // can emit a different object's shape.
      base.WriteJson(writer, value, serializer);
    }

    protected virtual void WriteUnknownType(JsonWriter writer, T0 value, JsonSerializer serializer, Action<JsonWriter, object, JsonSerializer> baseWrite = null)
    {
      throw new JsonSerializationException($"Unknown type '{value.GetType().FullName}'.");
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      switch (reader.TokenType)
      {
        case JsonToken.Null:
          return null;
        default:
          var obj = JObject.Load(reader);
          // "Type" or "TYPE" also match, and the first match wins.
          var typeProp =
            obj.Properties()
              .FirstOrDefault(p => string.Equals(p.Name, "type", StringComparison.OrdinalIgnoreCase));
          if (typeProp == null)
            throw new JsonSerializationException("No type property.");
          var typeName = typeProp.Value.ToObject<string>();
          if (!read.TryGetValue(typeName, out var type))
            return ReadUnknownType(reader, typeName, obj, serializer);
          var jsonType = type.ReadType;
          // Creates the mapped ReadType, not the requested objectType, and fills it through a
          // JTokenReader so the serializer's settings and converters apply.
          var contract = (JsonObjectContract)serializer.ContractResolver.ResolveContract(jsonType);
          if (contract == null)
            throw new JsonSerializationException($"JSON contract for type '{jsonType.FullName}' not found.");
          var value = ((Func<object>)contract.DefaultCreator)();
          serializer.Populate(new JTokenReader(obj), value);
          return type.ReadConverter != null ? type.ReadConverter(value) : value;
      }
    }

    protected virtual T0 ReadUnknownType(JsonReader reader, string typeName, JObject obj, JsonSerializer serializer)
    {
      throw new JsonSerializationException($"Unknown type '{typeName}'.");
    }

    /// <summary>
    /// One map entry. ReadType is created when reading, WriteType is matched when writing, and the
    /// optional delegates adapt values between them.
    /// </summary>
    public struct TypeInfo
    {
      public Type ReadType;
      public Type WriteType;
      public Func<object, object> WriteConverter;
      public Func<object, object> ReadConverter;

      /// <summary>
      /// Lets a bare Type serve as a map value, with the same type in both directions and no
      /// converters.
      /// </summary>
      public static implicit operator TypeInfo(Type type)
      {
        return new TypeInfo { ReadType = type, WriteType = type };
      }
    }
  }
}
