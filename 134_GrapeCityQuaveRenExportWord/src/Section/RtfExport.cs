using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Html;
using GrapeCity.QuaveRen.Export.Rdf;
using GrapeCity.QuaveRen.Export.Xml.Section;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.IO;

namespace GrapeCity.QuaveRen.Export.Word.Section
{
	/// <summary>
	/// The RTF export of section documents (the viewers' export, the web viewer and copy to the clipboard create it
	/// by name): each page is an RTF section of the page's size and margins; its texts (the page objects of
	/// <see cref="CanvasItemHandler"/>, as the text export takes them) are grouped into bands by their place, a band is
	/// a paragraph set at its distance from the band above, and a band's texts stand at tab stops at their places,
	/// in their font and colour (right-aligned and centred texts at right and centre tabs). A page that carries the
	/// evaluation notice gives it as a text at its place. Written from its callers.
	/// </summary>
	[ToolboxItem(false)]
	public class RtfExport : Component, IDocumentExportEx
	{
		public void Export(SectionDocument document, string filePath)
		{
			Export(document, filePath, string.Empty);
		}

		public void Export(SectionDocument document, string filePath, string pageRange)
		{
			if (filePath == null)
				throw new ArgumentNullException(nameof(filePath));
			using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite))
				Export(document, stream, pageRange);
		}

		public void Export(SectionDocument document, Stream outputStream)
		{
			Export(document, outputStream, string.Empty);
		}

		/// <summary>
		/// Writes the pages of <paramref name="pageRange"/> ("1,3-5"; all pages when empty) to the stream, which stays
		/// open.
		/// </summary>
		public void Export(SectionDocument document, Stream outputStream, string pageRange)
		{
			if (document == null)
				throw new ArgumentNullException(nameof(document));
			if (outputStream == null)
				throw new ArgumentNullException(nameof(outputStream));

			var fonts = new List<string>();
			var colors = new List<Color>();
			var body = new StringBuilder();
			var textLayout = new GcTextLayoutService(DeviceInfo.Default);
			var first = true;
			foreach (var page in document.ConvertToFilteredDocument().FilterByPageRange(pageRange).Pages)
			{
				if (!first)
					body.Append("\\sect");
				first = false;
				body.AppendFormat(CultureInfo.InvariantCulture, "\\sectd\\pgwsxn{0}\\pghsxn{1}\\marglsxn{2}\\margrsxn{3}\\margtsxn{4}\\margbsxn{5}\r\n",
					Twips(page.Width), Twips(page.Height), Twips(page.Margins.Left), Twips(page.Margins.Right), Twips(page.Margins.Top), Twips(page.Margins.Bottom));
				var objects = new List<PageObject>(CanvasItemHandler.BuildPageObjects(
					new CanvasItemHandler.CanvasItemHandlerContext(page, PointF.Empty, textLayout)));
				if (page.IsEval)
				{
					var bounds = page.EvaluationBounds;
					bounds.Offset(-page.Margins.Left, -page.Margins.Top);
					var message = string.Join(" ", page.EvaluationMessage);
					objects.Add(new PageObject { Rect = CanvasItemHandler.InchesBoundsToTwipsBounds(bounds), Text = message, Length = message.Length, Font = page.Font, ForeColor = Color.Red });
				}
				WriteBands(body, objects, fonts, colors);
			}

			var rtf = new StringBuilder("{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl");
			for (var i = 0; i < fonts.Count; i++)
				rtf.AppendFormat(CultureInfo.InvariantCulture, "{{\\f{0}\\fnil {1};}}", i, Escape(fonts[i]));
			rtf.Append("}\r\n{\\colortbl;");
			foreach (var color in colors)
				rtf.AppendFormat(CultureInfo.InvariantCulture, "\\red{0}\\green{1}\\blue{2};", color.R, color.G, color.B);
			rtf.Append("}\r\n").Append(body).Append("}");
			var bytes = Encoding.ASCII.GetBytes(rtf.ToString());
			outputStream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Objects whose top lies above the bottom of the lowest-ending object of the band are in that band.
		/// </summary>
		private static void WriteBands(StringBuilder body, List<PageObject> objects, List<string> fonts, List<Color> colors)
		{
			objects.Sort(PageObject.SortPageObjectsByBottomAscending.Singleton);
			var previousBottom = 0;
			for (var start = 0; start < objects.Count;)
			{
				var top = objects[start].Rect.Top;
				var bottom = objects[start].MaxY;
				var end = start + 1;
				while (end < objects.Count && objects[end].Rect.Top < bottom)
				{
					top = Math.Min(top, objects[end].Rect.Top);
					bottom = Math.Max(bottom, objects[end].MaxY);
					end++;
				}
				var band = objects.GetRange(start, end - start);
				band.Sort(PageObject.SortPageObjectsByLeftAscending.Singleton);
				body.AppendFormat(CultureInfo.InvariantCulture, "\\pard\\plain\\sb{0}", Math.Max(0, top - previousBottom));
				var text = new StringBuilder();
				var lastStop = 0;
				foreach (var item in band)
				{
					var stop = item.Alignment == TextAlignment.Right ? item.Rect.Right
						: item.Alignment == TextAlignment.Center ? item.Rect.Left + item.Width / 2 : item.Rect.Left;
					if (stop > lastStop)
					{
						body.Append(item.Alignment == TextAlignment.Right ? "\\tqr" : item.Alignment == TextAlignment.Center ? "\\tqc" : "")
							.AppendFormat(CultureInfo.InvariantCulture, "\\tx{0}", stop);
						lastStop = stop;
					}
					text.Append("\\tab");
					WriteRun(text, item, fonts, colors);
				}
				body.Append(' ').Append(text).Append("\\par\r\n");
				previousBottom = bottom;
				start = end;
			}
		}

		private static void WriteRun(StringBuilder text, PageObject item, List<string> fonts, List<Color> colors)
		{
			text.Append('{');
			var font = item.Font;
			if (font != null)
			{
				var index = fonts.IndexOf(font.Name);
				if (index < 0)
				{
					index = fonts.Count;
					fonts.Add(font.Name);
				}
				text.AppendFormat(CultureInfo.InvariantCulture, "\\f{0}\\fs{1}", index, (int)Math.Round(font.SizeInPoints * 2));
				if (font.Bold)
					text.Append("\\b");
				if (font.Italic)
					text.Append("\\i");
				if (font.Underline)
					text.Append("\\ul");
				if (font.Strikeout)
					text.Append("\\strike");
			}
			var color = Color.FromArgb(item.ForeColor.R, item.ForeColor.G, item.ForeColor.B);
			var colorIndex = colors.IndexOf(color);
			if (colorIndex < 0)
			{
				colorIndex = colors.Count;
				colors.Add(color);
			}
			text.AppendFormat(CultureInfo.InvariantCulture, "\\cf{0} ", colorIndex + 1);
			if (string.IsNullOrEmpty(item.Hyperlink))
				text.Append(Escape(item.Text));
			else
				text.Append("{\\field{\\*\\fldinst HYPERLINK \"").Append(Escape(item.Hyperlink)).Append("\"}{\\fldrslt ").Append(Escape(item.Text)).Append("}}");
			text.Append('}');
		}

		/// <summary>
		/// RTF's own characters escaped, line breaks as \line, characters beyond ASCII as \u.
		/// </summary>
		private static string Escape(string text)
		{
			var result = new StringBuilder();
			foreach (var c in text ?? string.Empty)
			{
				if (c == '\\' || c == '{' || c == '}')
					result.Append('\\').Append(c);
				else if (c == '\n')
					result.Append("\\line ");
				else if (c == '\r')
					continue;
				else if (c > 127)
					result.AppendFormat(CultureInfo.InvariantCulture, "\\u{0}?", (short)c);
				else
					result.Append(c);
			}
			return result.ToString();
		}

		private static int Twips(float inches)
		{
			return (int)Math.Round(inches * 1440);
		}

		public void Export(PageDocument document, string filePath)
		{
			Export(document, filePath, null);
		}

		public void Export(PageDocument document, string filePath, string pageRange)
		{
			if (filePath == null)
				throw new ArgumentNullException(nameof(filePath));
			using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite))
				Export(document, stream, pageRange);
		}

		public void Export(PageDocument document, Stream outputStream)
		{
			Export(document, outputStream, null);
		}

		/// <summary>
		/// A page report goes through the RDF export into a section document first.
		/// </summary>
		public void Export(PageDocument document, Stream outputStream, string pageRange)
		{
			var streamProvider = new MemoryStreamProvider();
			document.Render(new RdfRenderingExtension(), streamProvider, new NameValueCollection());
			using (var stream = streamProvider.GetPrimaryStream().OpenStream())
			using (var sectionDocument = new SectionDocument())
			{
				sectionDocument.Load(stream);
				Export(sectionDocument, outputStream, pageRange);
			}
		}

		public void Export(IReport report, string filePath)
		{
			Export(report, filePath, string.Empty);
		}

		public void Export(IReport report, string filePath, string pageRange)
		{
			Export(report.RenderSectionDocument(new NameValueCollection()), filePath, pageRange);
		}

		public void Export(IReport report, Stream outputStream)
		{
			Export(report, outputStream, string.Empty);
		}

		public void Export(IReport report, Stream outputStream, string pageRange)
		{
			Export(report.RenderSectionDocument(new NameValueCollection()), outputStream, pageRange);
		}

		void IDocumentExport.Export(SectionDocument document, IOutputHtml outputHandler, string pageRange)
		{
			throw new NotImplementedException("Can only be called from HtmlExport");
		}
	}
}
