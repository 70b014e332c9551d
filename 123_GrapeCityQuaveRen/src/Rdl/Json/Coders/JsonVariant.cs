/*
 * Turns a parsed JSON object into a tree of IJsonVariant values and writes such a tree back out as
 * JSON text. Read passes a JsonElement through the recursive Convert and hands the resulting
 * JsonVariantObject to a JsonCoder for decoding. The two Write methods walk a variant tree depth
 * first and emit it through a Utf8JsonWriter. JsonVariant exposes shared values for the keyword
 * variants, and the structs give string and object variants value-style equality and printing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace GrapeCity.QuaveRen.Rdl.Json.Coders
{
	static class JsonVariantExtensions
	{
		/// <summary>
		/// Maps every property of an object element to a JsonProperty, choosing the variant by the
		/// value's kind; nested objects recurse, and each array item is passed back through
		/// Convert. The root must be a JSON object, because EnumerateObject throws
		/// InvalidOperationException for any other kind.
		/// </summary>
		static IJsonVariant Convert(JsonElement jsonDocElt)
		{
			var properties = jsonDocElt.EnumerateObject().Select(x =>
			{

				var name = x.Name;

				IJsonVariant value;

				switch (x.Value.ValueKind)
				{
					case JsonValueKind.String: value = new JsonVariantString(x.Value.GetString()); break;
					// Numbers are read as single precision, so 16777217 comes back as 16777216,
					// and larger values lose digits.
					case JsonValueKind.Number: value = new JsonVariantNumber(x.Value.GetSingle()); break;
					case JsonValueKind.Object: value = Convert(x.Value); break;
					case JsonValueKind.False: value = JsonVariant.False; break;
					case JsonValueKind.True: value = JsonVariant.True; break;
					case JsonValueKind.Undefined: value = JsonVariant.Undefined; break;
					case JsonValueKind.Null: value = JsonVariant.Null; break;
					case JsonValueKind.Array: value = new JsonVariantArray(x.Value.EnumerateArray().Select(Convert).ToArray()); break;
					default: throw new ArgumentException($"Unknown json value kind: " + x.Value.ValueKind);
				}

				return new JsonProperty(name, value);
			}).ToList().AsReadOnly();

			return new JsonVariantObject(properties);
		}

		public static T Read<T>(this JsonElement jsonDocElt, JsonCoder<T> coder)
		{
			var variant = Convert(jsonDocElt);
			return coder.Decode(variant);
		}

		/// <summary>
		/// Produces indented JSON. The writer is disposed before the bytes are read, because
		/// disposal flushes its buffered output into the stream; reading inside the using block
		/// could return incomplete text.
		/// </summary>
		public static string Write(this IJsonVariant variant)
		{
			var stream = new MemoryStream();
			using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
			{
				Write(variant, writer);
			}

			return UTF8Encoding.UTF8.GetString(stream.ToArray());
		}
		/// <summary>
		/// Emits one variant and, for objects and arrays, its children; a variant that matches no
		/// case writes nothing.
		/// </summary>
		public static void Write(this IJsonVariant variant, Utf8JsonWriter writer)
		{
			switch (variant)
			{
				case JsonVariantObject obj:
					{
						writer.WriteStartObject();

						foreach (var prop in obj.Properties)
						{
							// Undefined values are dropped together with their names, so {a:
							// Undefined, b: "x"} is written as {"b": "x"}; writing the name first
							// would leave a property with no value.
							if (prop.Value is JsonVariantUndefined)
								continue;

							writer.WritePropertyName(prop.Name);

							try
							{
								Write(prop.Value, writer);
							}
							catch (Exception ex)
							{
								throw new Exception($"Cannot write the '{prop.Name}' property.", ex);
							}
						}

						writer.WriteEndObject();

						break;
					}
				case JsonVariantString str: { writer.WriteStringValue(str.Value); break; }
				case JsonVariantNumber num: { writer.WriteNumberValue(num.Value); break; }
				case JsonVariantTrue _: { writer.WriteBooleanValue(true); break; }
				case JsonVariantFalse _: { writer.WriteBooleanValue(false); break; }
				case JsonVariantNull _: { writer.WriteNullValue(); break; }
				case JsonVariantArray arr:
					{
						writer.WriteStartArray();

						foreach (var item in arr.Items)
						{
							Write(item, writer);
						}

						writer.WriteEndArray();
						break;
					}
			}
		}
	}

	static class JsonVariant
	{
		public static JsonVariantUndefined Undefined;
		public static JsonVariantFalse False;
		public static JsonVariantTrue True;
		public static JsonVariantNull Null;

		public static JsonVariantString String(string str)
		{
			return new JsonVariantString(str);
		}
	}

	/// <summary>
	/// An immutable string variant with value equality: two instances are equal when their strings
	/// match ordinally, including when both are null. ToString prints, for example,
	/// JsonVariantString { Value = abc }.
	/// </summary>
	readonly struct JsonVariantString : IJsonVariant, IEquatable<JsonVariantString>
	{
		public readonly string Value;
		public JsonVariantString(string Value)
		{
			this.Value = Value;
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.Append("JsonVariantString");
			sb.Append(" { ");
			if (this.PrintMembers(sb))
			{
				sb.Append(' ');
			}
			sb.Append('}');
			return sb.ToString();
		}

		private bool PrintMembers(StringBuilder builder)
		{
			builder.Append("Value = ");
			builder.Append(this.Value);
			return true;
		}

		public static bool operator !=(JsonVariantString left, JsonVariantString right)
		{
			return !(left == right);
		}

		public static bool operator ==(JsonVariantString left, JsonVariantString right)
		{
			return left.Equals(right);
		}

		public override int GetHashCode()
		{
			return EqualityComparer<string>.Default.GetHashCode(this.Value);
		}

		public override bool Equals(object obj)
		{
			return obj is JsonVariantString other && this.Equals(other);
		}

		public bool Equals(JsonVariantString other)
		{
			return EqualityComparer<string>.Default.Equals(this.Value, other.Value);
		}

		public void Deconstruct(out string Value)
		{
			Value = this.Value;
		}
	}

	/// <summary>
	/// An object variant over an ordered property list. Equality and hashing use the list's own
	/// Equals and GetHashCode, so for the ReadOnlyCollection that Convert builds, two objects are
	/// equal only when they share one list instance. ToString prints the list's type name, not its
	/// properties.
	/// </summary>
	readonly struct JsonVariantObject : IJsonVariant, IEquatable<JsonVariantObject>
	{
		public readonly IReadOnlyList<JsonProperty> Properties;
		public JsonVariantObject(IReadOnlyList<JsonProperty> Properties)
		{
			this.Properties = Properties;
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.Append("JsonVariantObject");
			sb.Append(" { ");
			if (this.PrintMembers(sb))
			{
				sb.Append(' ');
			}
			sb.Append('}');
			return sb.ToString();
		}

		private bool PrintMembers(StringBuilder builder)
		{
			builder.Append("Properties = ");
			builder.Append(this.Properties);
			return true;
		}

		public static bool operator !=(JsonVariantObject left, JsonVariantObject right)
		{
			return !(left == right);
		}

		public static bool operator ==(JsonVariantObject left, JsonVariantObject right)
		{
			return left.Equals(right);
		}

		public override int GetHashCode()
		{
			return EqualityComparer<IReadOnlyList<JsonProperty>>.Default.GetHashCode(this.Properties);
		}

		public override bool Equals(object obj)
		{
			return obj is JsonVariantObject other && this.Equals(other);
		}

		public bool Equals(JsonVariantObject other)
		{
			return EqualityComparer<IReadOnlyList<JsonProperty>>.Default.Equals(this.Properties, other.Properties);
		}

		public void Deconstruct(out IReadOnlyList<JsonProperty> Properties)
		{
			Properties = this.Properties;
		}
	}
}
