/*
 * Helpers for hand-written converters that step a JsonReader through arrays and objects. They
 * throw JsonSerializationException when the stream ends early or a token is not the one expected,
 * and MustRead is the base the other helpers build on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.Persistence
{
	internal static class JsonReaderExtensions
	{
		/// <summary>
		/// The reader sits on each element before read is called, and read must leave it on that
		/// element's last token. For [1,2], read gets idx 0 and then 1; an empty array returns an
		/// empty result.
		/// </summary>
		public static T[] ReadArray<T>(this JsonReader reader, Func<int, T> read)
		{
			reader.ReadStartArray();
			reader.MustRead();
			var list = new List<T>();
			int idx = 0;
			do
			{
				if (reader.TokenType == JsonToken.EndArray)
					break;
				list.Add(read(idx++));
			} while (reader.Read());
			return list.ToArray();
		}

		/// <summary>
		/// Unlike the overload above, read is called while the reader is still on the previous
		/// token, so it must advance itself. Exactly size elements are read, and any other count
		/// fails in ReadEndArray or inside read.
		/// </summary>
		public static T[] ReadArray<T>(this JsonReader reader, int size, Func<int, T> read)
		{
			reader.ReadStartArray();
			var list = new T[size];
			for (int i = 0; i < size; i++)
				list[i] = read(i);
			reader.ReadEndArray();
			return list;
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
		/// Works whether the reader is on StartObject or just before it. The recorded depth makes
		/// it stop at the matching EndObject and not at one belonging to a nested object.
		/// </summary>
		public static void ReadObject(this JsonReader reader, Action<string> propertyHandler)
		{
			if (reader.TokenType != JsonToken.StartObject) reader.MustRead();
			var startDepth = reader.Depth;
			while (reader.Read())
			{
				if (reader.TokenType == JsonToken.EndObject && reader.Depth <= startDepth)
					return;
				if (reader.TokenType == JsonToken.PropertyName)
					propertyHandler((string)reader.Value);
			}
		}

		public static bool ReadAsBoolean(this JsonReader reader)
		{
			reader.MustRead();
			// Convert.ToBoolean returns false for a null value, so a JSON null reads as false.
			return Convert.ToBoolean(reader.Value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Works whether the reader is on a property name or already on its value.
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
