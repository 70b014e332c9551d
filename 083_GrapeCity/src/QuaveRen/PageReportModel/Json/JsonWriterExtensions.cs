using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.PageReportModel.Json
{
	/// <summary>Методы-расширения для JSON-врайтера.</summary>
	internal static class JsonWriterExtensions
	{
		/// <summary>
		/// Writes a property with specified name and value.
		/// </summary>
		/// <typeparam name="T">Type of the property value.</typeparam>
		/// <param name="writer">Writer.</param>
		/// <param name="name">Property name.</param>
		/// <param name="value">Property value.</param>
		public static void WriteProperty<T>(this JsonWriter writer, string name, T value)
		{
			// The name must be written before the value, and the writer must be inside an object.
			writer.WritePropertyName(name);
			writer.WriteValue(value);
		}
	}
}
