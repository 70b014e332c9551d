/*
 * Embeds the item's parsed HTML into the document as an altChunk. The XHTML is stored in a new
 * alternative-format import part on whichever part is being written, and the returned AltChunk
 * element points to it by id. The item's bookmarks are added next to the chunk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using GrapeCity.QuaveRen.Core.Export.Word.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using D = DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.QuaveRen.Core.Export.Word.ReportItemRenderers
{
	internal static class FormattedTextRenderer
	{
		public static List<OpenXmlElement> Render(ILayoutItem item, DocxContext context)
		{
			var reportItem = ((LayoutItem)item).ReportItem;
			var formattedTextItem = reportItem as IFormattedText;
			if (formattedTextItem == null)
				throw new ArgumentException($"ReportItem is not an {nameof(IFormattedText)}");

			var chunk = AddHtml(context.CurrentPart, formattedTextItem.ParsedHtml);
			var simpleElements = new List<OpenXmlElement> { chunk };
			ReportItemBookmarkHelper.AppendBookmarks(reportItem.Bookmark, simpleElements);

			return simpleElements;
		}

		private static D.AltChunk AddHtml(OpenXmlPart currentPart, System.Xml.XmlDocument html)
		{
			// The "N" GUID format gives 32 hex digits with no hyphens, so each chunk gets a
			// distinct relationship id.
			var id = "AltChunkId" + Guid.NewGuid().ToString("N");
			AlternativeFormatImportPart importPart;
			// Any part that is not the main document or a header is cast to FooterPart.
			if (currentPart is MainDocumentPart)
			{
				importPart = ((MainDocumentPart)currentPart).AddAlternativeFormatImportPart("application/xhtml+xml", id);
			}
			else
			{
				if (currentPart is HeaderPart)
				{
					importPart = ((HeaderPart)currentPart).AddAlternativeFormatImportPart("application/xhtml+xml", id);
				}
				else
				{
					importPart = ((FooterPart)currentPart).AddAlternativeFormatImportPart("application/xhtml+xml", id);
				}
			}

			// A null document is written as an empty body.
			var html1 = (html == null) ? "<body></body>" : html.OuterXml;
			// A UTF-8 byte order mark is prepended to the bytes before they are fed into the part.
			using (var stream = new MemoryStream(Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(html1)).ToArray()))
			{
				importPart.FeedData(stream);
			}
			// The id must equal the relationship id used when the import part was added.
			return new D.AltChunk { Id = id };
		}
	}
}
