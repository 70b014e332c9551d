/*
 * Serializes a semantic model to indented JSON by first converting it to SemanticModelDetails; the
 * string, file and stream overloads all funnel into the TextWriter overload.
 */
using System.IO;
using System.Text;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.RestApi.SemanticTransform;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuaveRen.Server.RestApi.Serialization
{
	static class SemanticModelJsonSerializer
	{
		public static string ToJsonString(this SemanticModel model)
		{
			var stringBuilder = new StringBuilder();
			using (var stringWriter = new StringWriter(stringBuilder)) {
				Save(model, stringWriter);
			}
			return stringBuilder.ToString();
		}

		public static void Save(SemanticModel model, FileInfo file)
		{
			// FileInfo.Create overwrites any existing file.
			using(var stream = file.Create()) {
				Save(model, stream);
			}
		}

		public static void Save(SemanticModel model, Stream output)
		{
			// Disposing the StreamWriter also closes the caller's stream, so it cannot be written
			// to afterwards.
			using(var streamWriter = new StreamWriter(output)) {
				Save(model, streamWriter);
			}
		}

		public static void Save(SemanticModel model, TextWriter textWriter)
		{
			// Disposing the JsonTextWriter closes the given TextWriter by default.
			using (var jsonTextWriter = new JsonTextWriter(textWriter)) {
				jsonTextWriter.Formatting = Formatting.Indented;
				var jsonSerializer = CreateSerializer();
				var details = SemanticModelDetails.Create(model);
				jsonSerializer.Serialize(jsonTextWriter, details);
			}
		}

		internal static JsonSerializer CreateSerializer()
		{
			// Null properties are written explicitly, and enums appear as their names rather than
			// numbers.
			var jsonSerializerSettings = new JsonSerializerSettings {
				NullValueHandling = NullValueHandling.Include,
				Converters = { new StringEnumConverter() },
			};
			return JsonSerializer.CreateDefault(jsonSerializerSettings);
		}
	}
}
