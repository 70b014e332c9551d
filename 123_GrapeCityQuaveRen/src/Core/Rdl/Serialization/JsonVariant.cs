/*
 * Converts between System.Text.Json elements and a tree of RdlValue nodes. Reading turns a JSON
 * object into ObjectValue and PropertyValue nodes, then hands that tree to a ValueCoder for the
 * typed result. Writing walks the tree recursively and emits JSON either to a caller's
 * Utf8JsonWriter or, indented, to a returned string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class JsonVariantExtensions
	{
		/// <summary>
		/// Property order is kept. el must be a JSON object, and nested objects and array elements
		/// recurse through here, so each array element is also read as an object.
		/// </summary>
		private static RdlValue Decode(JsonElement el)
		{
			var elts = el.EnumerateObject().Select(e =>
			{
				var name = e.Name;
				RdlValue k2;
				switch (e.Value.ValueKind)
				{
					case JsonValueKind.String:
						k2 = new JsonString(e.Value.GetString());
						break;
					case JsonValueKind.Number:
						// Numbers are read as single precision, so 0.1 becomes the nearest float
						// rather than the exact decimal.
						k2 = new JsonNumber(e.Value.GetSingle());
						break;
					case JsonValueKind.Object:
						k2 = Decode(e.Value);
						break;
					case JsonValueKind.False:
						k2 = JsonVariants.False;
						break;
					case JsonValueKind.True:
						k2 = JsonVariants.True;
						break;
					case JsonValueKind.Undefined:
						k2 = JsonVariants.Undefined;
						break;
					case JsonValueKind.Null:
						k2 = JsonVariants.Null;
						break;
					case JsonValueKind.Array:
						k2 = new JsonArray(e.Value.EnumerateArray().Select(f => Decode(f)).ToArray());
						break;
					default:
						throw new ArgumentException("Unknown json value kind: " + e.Value.ValueKind);
				}
				return new PropertyValue(name, k2);
			}).ToList();
			return new ObjectValue(elts.AsReadOnly());
		}

		public static T Read<T>(this JsonElement jsonDocElt, ValueCoder<T> coder)
		{
			var decoded = Decode(jsonDocElt);
			return coder.Decode(decoded);
		}

		public static string Write(this RdlValue variant)
		{
			var memoryStream = new MemoryStream();
			using (var writer = new Utf8JsonWriter(memoryStream, new JsonWriterOptions { Indented = true }))
			{
				variant.Write(writer);
			}
			// The stream is read only after disposing the writer has flushed its buffered bytes;
			// reading it inside the using block could return an incomplete document.
			return Encoding.UTF8.GetString(memoryStream.ToArray());
		}

		/// <summary>
		/// A variant of any type not matched below writes nothing.
		/// </summary>
		public static void Write(this RdlValue variant, Utf8JsonWriter writer)
		{
			switch (variant)
			{
				case ObjectValue o:
					writer.WriteStartObject();
					foreach (var prop in o.Properties)
					{
						// When writing undefined values skip them
						if (prop.Value is NullValue)
							continue;

						writer.WritePropertyName(prop.Name);
						try
						{
							prop.Value.Write(writer);
						}
						catch (Exception ex)
						{
							// Each object level wraps the error from the level below, so a nested
							// failure reaches the caller as a chain naming every property on its
							// path, outermost first.
							throw new Exception($"Cannot write the '{prop.Name}' property.", ex);
						}
					}
					writer.WriteEndObject();

					break;

				case JsonString os:
					writer.WriteStringValue(os.Value);
					break;

				case JsonNumber on:
					writer.WriteNumberValue(on.Value);
					break;

				case JsonTrue _:
					writer.WriteBooleanValue(true);
					break;

				case JsonFalse _:
					writer.WriteBooleanValue(false);
					break;

				case JsonNull _:
					writer.WriteNullValue();
					break;

				case JsonArray oa:
					writer.WriteStartArray();
					foreach (var item in oa.Items)
						item.Write(writer);
					writer.WriteEndArray();
					break;
			}
		}
	}

	internal static class JsonVariants
	{
		public static NullValue Undefined;
		public static JsonFalse False;
		public static JsonTrue True;
		public static JsonNull Null;

		public static JsonString String(string str) => new JsonString(str);
	}
}
