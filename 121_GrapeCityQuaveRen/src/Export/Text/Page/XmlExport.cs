/*
 * Writes a report as XML to a TextWriter, with an optional XSLT stylesheet applied to the result.
 * Export wraps the writer in an XmlTextWriter and an XmlExportContext, then RenderReport writes
 * the root element and each section's items. When a stylesheet path is set, rendering goes into an
 * in-memory buffer that is then read back and transformed into the caller's writer. A cancellation
 * raised as OperationCanceledException is caught, and Export returns without an error.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Xsl;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Export.Xml.Page;

namespace GrapeCity.QuaveRen.Export.Text.Page
{
	/// <summary>
	/// Exports a <see cref="GrapeCity.QuaveRen.Core.Rendering.Components.Report"/> to XML
	/// </summary>
	public static class XmlExport
	{
		/// <summary>
		/// Exports a report to a <see cref="TextWriter"/>
		/// </summary>
		/// <param name="report"></param>
		/// <param name="writer"></param>
		/// <param name="settings"></param>
		public static void Export(IReport report, TextWriter writer, XmlExportSettings settings = null)
		{
			Export(report, writer, CancellationToken.None, settings);
		}

		/// <summary>
		/// Exports a report to a <see cref="TextWriter"/>
		/// </summary>
		/// <param name="report"></param>
		/// <param name="writer"></param>
		/// <param name="cancel"></param>
		/// <param name="settings"></param>
		public static void Export(IReport report, TextWriter writer, CancellationToken cancel, XmlExportSettings settings = null)
		{
			settings = settings ?? new XmlExportSettings();
			try
			{
				var xmlWriter = Extensions.SetFormatting(new XmlTextWriter(writer), settings.Formatted);

				var context = new XmlExportContext(xmlWriter, settings, cancel);

				XslCompiledTransform xslTransform = null;
				var useXsl = false;
				// An empty path, which is the default, skips the transform, so the XML goes
				// straight to the caller's writer.
				if (settings.XslStylesheet.Length > 0)
				{
					// Both flags enable the XSLT document() function and embedded script in the
					// stylesheet.
					var xsltSettings = new XsltSettings(true, true);
					xslTransform = new XslCompiledTransform();
					xslTransform.Load(settings.XslStylesheet, xsltSettings, null);
					useXsl = true;
					// The writer and context are replaced, so rendering fills this MemoryStream
					// instead of the caller's writer.
					xmlWriter = new XmlTextWriter(new MemoryStream(), writer.Encoding);
					context = new XmlExportContext(xmlWriter, settings, cancel);
				}
				else
				{
					context.Writer.WriteStartDocument();
				}

				RenderReport(context, report, null);

				if (!useXsl) return;

				if (!(xmlWriter.BaseStream is MemoryStream ms)) return;

				// GetBuffer returns the whole underlying array, so the length limits reading to
				// the bytes actually written.
				using (var xmlStream = new MemoryStream(ms.GetBuffer(), 0, (int)ms.Length))
				using (var xmlReader = new XmlTextReader(xmlStream))
				{
					xmlWriter = Extensions.SetFormatting(new XmlTextWriter(writer), settings.Formatted);
					xslTransform.Transform(xmlReader, xmlWriter);
				}
			}
			catch (OperationCanceledException)
			{
			}
		}

		internal static void RenderReport(XmlExportContext context, IReport report, string dataElementName)
		{
			// Export passes null, so the root element takes the report's own DataElementName.
			if (dataElementName == null)
			{
				dataElementName = report.DataElementName;
			}

			context.Writer.WriteStartElement(dataElementName);

			if (report.DataSchema.Length > 0)
			{
				context.Writer.WriteAttributeString("xmlns", report.DataSchema);
			}

			if (!string.IsNullOrEmpty(report.Name))
			{
				context.Writer.WriteAttributeString("Name", report.Name);
			}

			var reportSections = ((ReportBase)report).ReportSections;
			// ContentsOnly sections are handled here before the second loop and again inside it,
			// with the two flags reversed.
			foreach (var section in reportSections.Where(x => x.DataElementOutput == DataElementOutput.ContentsOnly))
			{
				context.RenderChildren(((IReportItemContainer)section.Body).ReportItems, true, false);
			}

			foreach (var section in reportSections)
			{
				var dataElementOutput = section.DataElementOutput;
				if (dataElementOutput == DataElementOutput.Output)
				{
					context.Writer.WriteStartElement(section.DataElementName);
					context.RenderChildren(((IReportItemContainer)section.Body).ReportItems, true, true);
					context.Writer.WriteEndElement();
				}
				else if (dataElementOutput == DataElementOutput.ContentsOnly)
				{
					context.RenderChildren(((IReportItemContainer)section.Body).ReportItems, false, true);
				}
			}

			context.Writer.WriteEndElement();
			// Flushing pushes the buffered output into the stream before Export reads the
			// MemoryStream back for the transform.
			context.Writer.Flush();
		}
	}
}
