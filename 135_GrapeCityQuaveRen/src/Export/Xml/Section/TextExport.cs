using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;
using GrapeCity.QuaveRen.Export.Html;
using GrapeCity.QuaveRen.Export.Rdf;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.IO;

namespace GrapeCity.QuaveRen.Export.Xml.Section
{
	/// <summary>
	/// The plain text export of section documents (the viewers' export and copy to the clipboard create it by name):
	/// each page's texts (<see cref="CanvasItemHandler"/>) are grouped into lines by their place, a line's texts left
	/// to right, separated by a space; a text that would run into the text before it starts a new line. A page that
	/// carries the evaluation notice gives it as a text at its place. Written from its callers.
	/// </summary>
	[ToolboxItem(false)]
	[DescriptionRes("Description_TextExport")]
	public class TextExport : Component, IDocumentExportEx
	{
		private Encoding _encoding = Encoding.UTF8;

		/// <summary>
		/// The encoding of the written text (the viewers set UTF-8, the clipboard Unicode).
		/// </summary>
		[DescriptionRes("Description_TextExport_Encoding")]
		[ResCategory("Category_TextExport_Encoding")]
		public Encoding Encoding
		{
			get { return _encoding; }
			set { _encoding = value; }
		}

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

			var textLayout = new GcTextLayoutService(DeviceInfo.Default);
			using (var writer = new StreamWriter(outputStream, _encoding, 1024, true))
			using (var bitmap = new Bitmap(1, 1))
			using (var graphics = Graphics.FromImage(bitmap))
			{
				// In points, so that the page's fonts (in points or world units) measure at their size.
				graphics.PageUnit = GraphicsUnit.Point;
				foreach (var page in document.ConvertToFilteredDocument().FilterByPageRange(pageRange).Pages)
				{
					var objects = new List<PageObject>(CanvasItemHandler.BuildPageObjects(
						new CanvasItemHandler.CanvasItemHandlerContext(page, PointF.Empty, textLayout)));
					if (page.IsEval)
					{
						var bounds = page.EvaluationBounds;
						bounds.Offset(-page.Margins.Left, -page.Margins.Top);
						var message = string.Join(" ", page.EvaluationMessage);
						objects.Add(new PageObject { Rect = CanvasItemHandler.InchesBoundsToTwipsBounds(bounds), Text = message, Length = message.Length, Font = page.Font });
					}
					foreach (var pageObject in objects)
					{
						if (pageObject.Length > 0 && pageObject.Font != null)
							pageObject.TextWidthTwips = (int)(20 * graphics.MeasureString(pageObject.Text, pageObject.Font, PointF.Empty, StringFormat.GenericTypographic).Width);
					}
					foreach (var line in Lines(objects))
						writer.WriteLine(line);
				}
			}
		}

		/// <summary>
		/// Objects whose top lies above the bottom of the lowest-ending object of the line are on that line.
		/// </summary>
		private static IEnumerable<string> Lines(List<PageObject> objects)
		{
			objects.Sort(PageObject.SortPageObjectsByBottomAscending.Singleton);
			for (var start = 0; start < objects.Count;)
			{
				var bottom = objects[start].MaxY;
				var end = start + 1;
				while (end < objects.Count && objects[end].Rect.Top < bottom)
					end++;
				var line = objects.GetRange(start, end - start);
				line.Sort(PageObject.SortPageObjectsByLeftAscending.Singleton);
				var text = new StringBuilder(line[0].Text);
				for (var i = 1; i < line.Count; i++)
				{
					if (line[i].TestMergeOnLine(line[i - 1]))
						text.Append(' ');
					else
					{
						yield return text.ToString().TrimEnd();
						text.Clear();
					}
					text.Append(line[i].Text);
				}
				yield return text.ToString().TrimEnd();
				start = end;
			}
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
