/*
 * Wraps Json.NET's reader- and writer-based calls so callers can deserialize from a string and
 * serialize straight to an encoded byte array.
 */
using Newtonsoft.Json;

using System.IO;

namespace GrapeCity.QuaveRen.ArsClient.Client
{
	internal static class JsonSerializerExtension
	{
		public static T Deserialize<T>(this JsonSerializer serializer, string data)
		{
			using (var reader = new StringReader(data))
			using (var textReader = new JsonTextReader(reader))
				return serializer.Deserialize<T>(textReader);
		}

		public static byte[] Serialize(this JsonSerializer seralizer, object data, System.Text.Encoding encoding)
		{
			using (var stream = new MemoryStream())
			using (var writer = new StreamWriter(stream, encoding))
			{
				seralizer.Serialize(writer, data);
				// The writer buffers its output, so without flushing the array could miss trailing
				// bytes.
				writer.Flush();
				return stream.ToArray();
			}
		}
	}
}
