/*
 * Helpers for token-level reading with Newtonsoft's JsonReader. MustRead underlies the others: it
 * advances and throws JsonSerializationException at end of input or, given a token, on any other
 * token type. The array and object readers build on it and call caller delegates that consume each
 * element or property value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  internal static class JsonReaderExtensions
  {
    /// <summary>
    /// The reader first lands on the first element, or on EndArray for an empty array, which
    /// returns an empty array. The callback must leave the reader on its element's last token,
    /// because the loop then steps past it.
    /// </summary>
    public static T[] ReadArray<T>(this JsonReader reader, Func<int,T> read)
    {
      reader.ReadStartArray();
      reader.MustRead();
      var result = new List<T>();
      var index = 0;
      while (reader.TokenType != JsonToken.EndArray)
      {
        result.Add(read(index++));

        if (!reader.Read())
          break;
      }
      return result.ToArray();
    }

    /// <summary>
    /// Unlike the other overload, each callback must advance onto its own element itself. Exactly
    /// size elements are expected, otherwise ReadEndArray throws.
    /// </summary>
    public static T[] ReadArray<T>(this JsonReader reader, int size, Func<int,T> read)
    {
      reader.ReadStartArray();
      var result = new T[size];
      for (var i = 0;i < size; i++)
        result[i] = read(i);
      reader.ReadEndArray();
      return result;
    }

    public static void ReadStartArray(this JsonReader reader)
    {
      reader.MustRead(JsonToken.StartArray);
    }

    public static void ReadEndArray(this JsonReader reader)
    {
      reader.MustRead(JsonToken.EndArray);
    }

    /// <summary>
    /// The StartObject's depth is recorded, so only its matching EndObject stops the loop, since
    /// nested EndObject tokens sit deeper. The handler gets each property name while the reader is
    /// on it, including nested names it leaves unread.
    /// </summary>
    public static void ReadObject(this JsonReader reader, Action<string> propertyHandler)
    {
      if (reader.TokenType != JsonToken.StartObject)
        reader.MustRead();
      var depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType == JsonToken.EndObject && reader.Depth <= depth)
          break;
        if (reader.TokenType != JsonToken.PropertyName)
          continue;
        propertyHandler((string)reader.Value);
      }
    }

    /// <summary>
    /// Advances one token and converts its value. A null token gives false through
    /// Convert.ToBoolean.
    /// </summary>
    public static bool ReadAsBoolean(this JsonReader reader)
    {
      reader.MustRead();
      return Convert.ToBoolean(reader.Value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Steps from a property name onto its value, because Deserialize must start at the value
    /// token.
    /// </summary>
    public static T ReadValue<T>(this JsonReader reader, JsonSerializer serializer)
    {
      if (reader.TokenType == JsonToken.PropertyName)
        reader.MustRead();
      return serializer.Deserialize<T>(reader);
    }

    public static void MustRead(this JsonReader reader)
    {
      if (!reader.Read())
        throw new JsonSerializationException();
    }

    public static void MustRead(this JsonReader reader, JsonToken token)
    {
      reader.MustRead();
      if (reader.TokenType != token)
        throw new JsonSerializationException($"Expected {token} token, but was {reader.TokenType}.");
    }
  }
}
