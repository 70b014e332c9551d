/*
 * Embeds a formatted text item's parsed HTML into the Word package as an altChunk import part,
 * which Word converts when opening the document. It then returns the referencing element with the
 * item's bookmark and link applied.
 */
namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	using System;
	using System.Collections.Generic;
	using System.IO;
    using System.Linq;
	using System.Text;
	using System.Xml;
	using DocumentFormat.OpenXml;
	using DocumentFormat.OpenXml.Packaging;
	using DocumentFormat.OpenXml.Wordprocessing;

	internal static class FormattedTextRenderer
	{
		public static List<OpenXmlElement> Render(LayoutItem2 item, PageContext context)
		{
			var reportItem = ((ItemWrapper)item).ReportItem;

			if (!(reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFormattedText formattedText))
			{
				throw new ArgumentException("ReportItem is not an IFormattedText");
			}

			// The import part is added to whichever part is currently being written, so the
			// altChunk id resolves within that same body, header or footer.
			var content = CreateAltChunk(context.CurrentPart, formattedText.ParsedHtml);
			var result = new List<OpenXmlElement> { content };

			BookmarkWriter.InsertBookmarkIntoList(reportItem.Bookmark, result);
			UnderlineFactory.ApplyBookmarkLink(result, context);

			return result;
		}

		private static AltChunk CreateAltChunk(OpenXmlPart mainDocumentPart, XmlDocument parsedHtml)
		{
			// A GUID in N format keeps each relationship id unique when one part holds many
			// chunks.
			string altChunkId = "AltChunkId" + Guid.NewGuid().ToString("N");
			AlternativeFormatImportPart chunk;
			if (mainDocumentPart is MainDocumentPart documentPart)
			{
				chunk = documentPart.AddAlternativeFormatImportPart("application/xhtml+xml", altChunkId);
			}
			else
			{
				if (mainDocumentPart is HeaderPart headerPart)
				{
					chunk = headerPart.AddAlternativeFormatImportPart("application/xhtml+xml", altChunkId);
				}
				else
				{
					// Any part that is neither the main document nor a header is cast to
					// FooterPart; other part types throw InvalidCastException.
					var docPart = (FooterPart)mainDocumentPart;
					chunk = docPart.AddAlternativeFormatImportPart("application/xhtml+xml", altChunkId);
				}
			}

			// A null parsed document becomes an empty body, so a chunk is still written.
			var xhtml = parsedHtml == null ? "<body></body>" : parsedHtml.OuterXml;
			// The UTF-8 byte order mark is prepended so the importer reads the bytes as UTF-8.
			using (var stream = new MemoryStream(Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(xhtml)).ToArray()))
			{
				chunk.FeedData(stream);
			}

			var altChunk = new AltChunk
			{
				Id = altChunkId
			};
			return altChunk;
		}
	}
}
