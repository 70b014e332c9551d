using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence
{
	/// <summary>
	/// Saves and loads report snapshots produced with JSON format.
	/// </summary>
	public static class SnapshotSerializer
	{
		/// <summary>
		/// Both option sets are built once and shared by every call. The formatted flag picks the
		/// indented set.
		/// </summary>
		private static readonly JsonSerializerOptions JsonSerializerOptions = JsonOptionsFactory.GetOptions(false);
		private static readonly JsonSerializerOptions PrettyJsonSerializerOptions = JsonOptionsFactory.GetOptions(true);

		/// <summary>
		/// Parses a string with a JSON representation of the snapshot and returns a <typeparamref name="T"/>
		/// object with that snapshot.
		/// </summary>
		public static T Parse<T>(string s)
		{
			// An empty string is rejected the same way as null, with ArgumentNullException.
			if (string.IsNullOrEmpty(s))
				throw new ArgumentNullException(nameof(s));
			return Load<T>(new StringReader(s));
		}

		/// <summary>
		/// Saves a snapshot to the specified stream, in the JSON format.
		/// Optionally makes the output easier to read (when you debug the snapshot output, for example).
		/// Use <see cref="Parse{T}"/> to create another snapshot object.
		/// </summary>
		public static void Save<T>(Stream output, T data, bool formatted = false)
		{
			// Disposing the writer flushes it, but the caller's stream stays open. The relaxed
			// encoder writes characters such as non-ASCII text and HTML-sensitive symbols without
			// escaping them.
			using (var jsonWriter = new Utf8JsonWriter(output, new JsonWriterOptions
			{
				Indented = formatted, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
			}))
				JsonSerializer.Serialize(jsonWriter, data, formatted ? PrettyJsonSerializerOptions : JsonSerializerOptions);
		}

		/// <summary>
		/// Saves a snapshot to the specified text writer, in the JSON format.
		/// Optionally makes the output easier to read (when you debug the snapshot output, for example).
		/// Use <see cref="Parse{T}"/> to create another snapshot object.
		/// </summary>
		public static void Save<T>(TextWriter textWriter, T data, bool formatted = false)
		{
			// This overload uses the serializer's default encoder, not the relaxed one. Its
			// escaping can therefore differ from the Stream overload for the same data.
			var json = JsonSerializer.Serialize(data, formatted ? PrettyJsonSerializerOptions : JsonSerializerOptions);
			textWriter.Write(json);
		}

		/// <summary>
		/// Saves a snapshot to the specified file, in the JSON format.
		/// Optionally makes the output easier to read (when you debug the snapshot output, for example).
		/// Use <see cref="Parse{T}"/> to create another snapshot object.
		/// </summary>
		public static void Save<T>(FileInfo file, T data, bool formatted = false)
		{
			// File.Create overwrites any existing file at this path.
			using (var outputStream = File.Create(file.FullName))
				Save(outputStream, data, formatted);
		}

		/// <summary>
		/// Asynchronously saves a snapshot to the specified stream, in the JSON format.
		/// Use <see cref="Parse{T}"/> to create another snapshot object.
		/// </summary>
		public static Task SaveAsync<T>(Stream output, T data, CancellationToken token)
		{
			// Output is always compact and uses the default encoder. There is no formatting option
			// here.
			return JsonSerializer.SerializeAsync(output, data, JsonSerializerOptions, token);
		}

		/// <summary>
		/// Loads a snapshot from the file in JSON format into the specified type.
		/// </summary>
		public static T Load<T>(Stream input)
		{
			// The StreamReader is not disposed, so the input stream stays open. The whole content
			// is read into memory before parsing.
			var reader = new StreamReader(input);
			return JsonSerializer.Deserialize<T>(reader.ReadToEnd(), JsonSerializerOptions);
		}

		/// <summary>
		/// Loads a snapshot from the file in JSON format into the specified type.
		/// </summary>
		public static T Load<T>(TextReader textReader)
		{
			return JsonSerializer.Deserialize<T>(textReader.ReadToEnd(), JsonSerializerOptions);
		}

		/// <summary>
		/// Asynchronously loads a snapshot from the file in JSON format into the specified type.
		/// </summary>
		public static ValueTask<T> LoadAsync<T>(Stream input, CancellationToken token)
		{
			// Reading always uses the compact options. Indented output still loads, because
			// whitespace does not affect parsing.
			return JsonSerializer.DeserializeAsync<T>(input, JsonSerializerOptions, token);
		}
	}
}
