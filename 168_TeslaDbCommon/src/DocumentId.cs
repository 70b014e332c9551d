/*
 * Wraps a document key string as a value type that is compared ordinally, so case matters. Null is
 * the default value and has no key. The implicit conversions and the JSON reader map null or empty
 * strings to Null, and it is written out as a JSON null.
 */
using System;
using Newtonsoft.Json;

namespace TeslaDb.Common
{
	[Serializable, JsonConverter(typeof(StrConverter))]
	public struct DocumentId
	{
		private readonly string _key; 

		public static readonly DocumentId Null;

		public DocumentId(string key)
			: this()
		{
			_key = key;
		}

		public override string ToString()
		{
			return _key;
		}

		public bool Equals(DocumentId other)
		{
			// Keys are compared ordinally, so "Abc" and "abc" are different ids; GetHashCode uses
			// the string's own hash, which agrees with ordinal equality.
			return string.Equals(_key, other._key, StringComparison.Ordinal);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			return obj is DocumentId && Equals((DocumentId)obj);
		}

		public override int GetHashCode()
		{
			return _key != null ? _key.GetHashCode() : 0;
		}

		public static bool operator ==(DocumentId left, DocumentId right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(DocumentId left, DocumentId right)
		{
			return !left.Equals(right);
		}

		public static implicit operator string(DocumentId id)
		{
			// new DocumentId("") is not equal to Null, so it converts to an empty string, while
			// Null converts to null.
			return id == Null ? null : id._key;
		}

		public static implicit operator DocumentId(string key)
		{
			return string.IsNullOrEmpty(key) ? Null : new DocumentId(key);
		}
		
		public class StrConverter : JsonConverter
		{
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				if (value == null)
				{
					writer.WriteNull();
				}
				else
				{
					var id = (DocumentId) value;
					writer.WriteValue(id._key);
				}
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				switch (reader.TokenType)
				{
					case JsonToken.Null:
						return Null;
					
					case JsonToken.String:
						var result = reader.Value.ToString();
						// An empty JSON string reads back as Null, the same as a JSON null.
						return string.IsNullOrEmpty(result) ? Null : new DocumentId(result);
						
					default:
						throw new JsonSerializationException(string.Format("Unexpected token {0} when parsing documentid.", reader.TokenType));
				}
			}

			public override bool CanConvert(Type objectType)
			{
				return objectType == typeof(string);
			}
		}
	}
}
