using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel.Json
{
	/// <summary>Методы-расширения для JSON-ридера.</summary>
	internal static class JsonReaderExtensions
	{
		/// <summary>
		/// Reads array.
		/// </summary>
		/// <param name="reader">Reader.</param>
		/// <param name="read">Reading function.</param>
		/// <typeparam name="T">Type of array elements.</typeparam>
		/// <returns>Array.</returns>
		public static T[] ReadArray<T>(this JsonReader reader, Func<int, T> read)
		{
			// Calls read once per element while positioned on that element; read must leave the
			// reader on the element's last token so the loop's Read moves to the next one. An
			// empty array returns an empty array.
			reader.ReadStartArray();
	
			reader.MustRead();
			var list = new List<T>();
			var index = 0;
			do
			{
				if (reader.TokenType == JsonToken.EndArray)
					break;
	
				list.Add(read(index++));
			}
			while (reader.Read());
	
			return list.ToArray();
		}
	
		/// <summary>
		/// Reads array.
		/// </summary>
		/// <param name="reader">Reader.</param>
		/// <param name="size">Array size.</param>
		/// <param name="read">Reading function.</param>
		/// <typeparam name="T">Type of array elements.</typeparam>
		/// <returns>Array.</returns>
		public static T[] ReadArray<T>(this JsonReader reader, int size, Func<int, T> read)
		{
			// Expects exactly size elements followed by EndArray; more or fewer throws
			// JsonSerializationException.
			reader.ReadStartArray();
	
			var array = new T[size];
			for (var idx = 0; idx < size; idx++)
				array[idx] = read(idx);
	
			reader.ReadEndArray();
			return array;
		}
	
		/// <summary>
		/// Reads <see cref="JsonToken.StartArray"/> token.
		/// </summary>
		/// <param name="reader">Reader.</param>
		public static void ReadStartArray(this JsonReader reader) =>
			reader.MustRead(JsonToken.StartArray);
	
		/// <summary>
		/// Reads <see cref="JsonToken.EndArray"/> token.
		/// </summary>
		/// <param name="reader">Reader.</param>
		public static void ReadEndArray(this JsonReader reader) =>
			reader.MustRead(JsonToken.EndArray);
	
		/// <summary>
		/// Reads object.
		/// </summary>
		/// <param name="reader">Reader.</param>
		/// <param name="propertyHandler">Handler for properties.</param>
		public static void ReadObject(this JsonReader reader, Action<string> propertyHandler)
		{
			// Works whether the reader is on StartObject or just before it.
			if (reader.TokenType != JsonToken.StartObject)
				reader.MustRead();
	
			var startDepth = reader.Depth;
	
			while (reader.Read())
			{
				// Depth check stops only at this object's own end, so nested objects inside
				// handled properties do not end the loop early.
				if (reader.TokenType == JsonToken.EndObject && reader.Depth <= startDepth)
					return;
	
				// The handler is called on the PropertyName token and may consume the value;
				// values it skips are stepped over by later reads.
				if (reader.TokenType == JsonToken.PropertyName)
					propertyHandler((string)reader.Value);
			}
		}
	
		/// <summary>
		/// Reads boolean value.
		/// </summary>
		/// <param name="reader">Reader.</param>
		/// <returns>Result.</returns>
		public static bool ReadAsBoolean(this JsonReader reader)
		{
			reader.MustRead();
			// Convert accepts bool tokens and strings such as "true"; other text throws
			// FormatException.
			return Convert.ToBoolean(reader.Value, CultureInfo.InvariantCulture);
		}
	
		/// <summary>
		/// Reads value.
		/// </summary>
		/// <param name="reader">Reader.</param>
		/// <param name="serializer">Serializer.</param>
		/// <typeparam name="T">Value type.</typeparam>
		/// <returns>Read value.</returns>
		public static T ReadValue<T>(this JsonReader reader, JsonSerializer serializer)
		{
			// Moves from a property name onto its value so Deserialize reads the value, not the
			// name.
			if (reader.TokenType == JsonToken.PropertyName)
				reader.MustRead();
	
			return serializer.Deserialize<T>(reader);
		}
	
		/// <summary>
		/// Reads next token. Throws exception if there are no more.
		/// </summary>
		/// <param name="reader">Reader.</param>
		public static void MustRead(this JsonReader reader)
		{
			// Ending the input where a token is required is a serialization error rather than a
			// silent false.
			if (!reader.Read())
				throw new JsonSerializationException();
		}
	
		/// <summary>
		/// Reads next token and checks it. Throws exception if there are no more or token is invalid.
		/// </summary>
		/// <param name="reader">Reader.</param>
		/// <param name="token">Expected token.</param>
		public static void MustRead(this JsonReader reader, JsonToken token)
		{
			reader.MustRead();
	
			if (reader.TokenType != token)
				throw new JsonSerializationException($"Expected {token} token, but was {reader.TokenType}.");
		}
	}
}
