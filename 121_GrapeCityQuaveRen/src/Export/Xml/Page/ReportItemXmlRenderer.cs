using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Xml.Page
{
	/// <summary>
	/// The base of the XML export's report item renderers: Render writes the item's data into the context's writer;
	/// GetRenderResultHint tells, without writing, what Render would give, so that the context writes attribute items
	/// before element items. Written from its callers (XmlExportContext and the renderers).
	/// </summary>
	internal abstract class ReportItemXmlRenderer
	{
		public abstract DataElementOutputResults Render(XmlExportContext context, IReportItem reportItem);

		/// <summary>
		/// What Render gives while attributes may still be written: the item is rendered on a scratch writer.
		/// </summary>
		public virtual DataElementOutputResults GetRenderResultHint(XmlExportContext context, IReportItem reportItem)
		{
			using (var scratch = XmlWriter.Create(TextWriter.Null, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment }))
			{
				scratch.WriteStartElement("Hint");
				return Render(context.ForHint(scratch), reportItem);
			}
		}
	}

	/// <summary>
	/// The renderer of items hidden for the export: writes nothing.
	/// </summary>
	internal sealed class NullXmlRenderer : ReportItemXmlRenderer
	{
		public override DataElementOutputResults Render(XmlExportContext context, IReportItem reportItem)
		{
			return DataElementOutputResults.NoContent;
		}

		public override DataElementOutputResults GetRenderResultHint(XmlExportContext context, IReportItem reportItem)
		{
			return DataElementOutputResults.NoContent;
		}
	}
}
