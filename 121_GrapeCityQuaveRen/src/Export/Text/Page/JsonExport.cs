using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.Export.Text.Page
{
	/// <summary>
	/// Exports the data of a report to JSON: the tree the XML data export writes (data element
	/// names and values), converted to JSON objects.
	/// </summary>
	public static class JsonExport
	{
		/// <summary>
		/// Exports a report to a <see cref="TextWriter"/>
		/// </summary>
		public static void Export(IReport report, TextWriter writer, JsonExportSettings settings = null)
		{
			settings = settings ?? new JsonExportSettings();
			var xml = new StringWriter();
			XmlExport.Export(report, xml, new XmlExportSettings { WriteEmptyAttributes = settings.WriteEmptyAttributes });
			var document = new XmlDocument();
			document.LoadXml(xml.ToString());
			writer.Write(JsonConvert.SerializeXmlNode(document.DocumentElement, settings.Formatted ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None));
			writer.Flush();
		}
	}

	/// <summary>
	/// Settings for <see cref="JsonExport"/>
	/// </summary>
	public sealed class JsonExportSettings
	{
		/// <summary>
		/// If True resulting JSON is formatted with indents
		/// </summary>
		public bool Formatted { get; set; }

		/// <summary>
		/// If True, each value the data has no text for is written as an empty string.
		/// </summary>
		public bool WriteEmptyAttributes { get; set; }
	}
}
