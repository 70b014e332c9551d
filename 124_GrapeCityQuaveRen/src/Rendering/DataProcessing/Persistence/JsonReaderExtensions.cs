/*
 * Extension methods on JsonReader that walk arrays and objects token by token and throw
 * JsonSerializationException when input ends early or a token is not the expected one. MustRead is
 * the common step that the other helpers build on, and ReadObject hands each property name to a
 * callback that reads the value itself.
 */
namespace GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Newtonsoft.Json;

    internal static class JsonReaderExtensions
    {
        public static T[] ReadArray<T>(this JsonReader reader, Func<int, T> read)
        {
            reader.ReadStartArray();
            // Moves onto the first element, or straight onto EndArray for [], which gives an empty
            // array.
            reader.MustRead();

            var items = new List<T>();
            // read(i) starts on the element's first token and must leave the reader on its last
            // token, so the Read below lands on the next element or on EndArray.
            for (int i = 0; reader.TokenType != JsonToken.EndArray; i++)
            {
                items.Add(read(i));
                if (!reader.Read())
                    break;
            }

            return items.ToArray();
        }

        /// <summary>
        /// Here read(i) starts on the token before the element and must advance itself;
        /// ReadEndArray then demands that exactly size elements were present, so size 2 accepts [a,
        /// b] only.
        /// </summary>
        public static T[] ReadArray<T>(this JsonReader reader, int size, Func<int, T> read)
        {
            reader.ReadStartArray();

            var items = new T[size];
            for (int i = 0; i < size; i++)
                items[i] = read(i);

            reader.ReadEndArray();

            return items;
        }

        public static void ReadStartArray(this JsonReader reader) => reader.MustRead(JsonToken.StartArray);

        public static void ReadEndArray(this JsonReader reader) => reader.MustRead(JsonToken.EndArray);

        public static void ReadObject(this JsonReader reader, Action<string> propertyHandler)
        {
            // Lets the caller start either on the StartObject token or one token before it.
            if (reader.TokenType != JsonToken.StartObject)
                reader.MustRead();

            var startDepth = reader.Depth;
            while (reader.Read())
            {
                // Only an EndObject at the starting depth ends the loop; EndObject tokens of
                // nested objects are deeper and are passed over.
                if (reader.TokenType == JsonToken.EndObject && reader.Depth <= startDepth) break;

                // Each PropertyName token met goes to the handler, so a handler that left a nested
                // object unread would also get that object's names.
                if (reader.TokenType == JsonToken.PropertyName)
                    propertyHandler((string)reader.Value);
            }
        }

        public static bool ReadAsBoolean(this JsonReader reader)
        {
            reader.MustRead();

            // Converts the token's value with the invariant culture rather than the current one.
            return Convert.ToBoolean(reader.Value, CultureInfo.InvariantCulture);
        }

        public static T ReadValue<T>(this JsonReader reader, JsonSerializer serializer)
        {
            // Lets callers start on the property name or on its value.
            if (reader.TokenType == JsonToken.PropertyName)
                reader.MustRead();

            return serializer.Deserialize<T>(reader);
        }

        public static void MustRead(this JsonReader reader)
        {
            // Running out of input counts as malformed JSON, not as a normal end.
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
