using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using DataDynamics.QuaveRen.Export.InternalC;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Html.Section.Rendering;
using GrapeCity.QuaveRen.Export.Rdf;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.IO;

namespace GrapeCity.QuaveRen.Export.Html.Section
{
	/// <summary>
	/// The HTML export of section documents (the viewers' export, the web viewer and the web handlers create it by
	/// name). Each page's canvas items become page items (<see cref="PageItemsFromPage"/>), written as absolutely
	/// placed elements (<see cref="DhtmlRenderStrategy"/>) inside a box of the page's size; a page that carries the
	/// evaluation notice shows it at its place. The HTML goes to an <see cref="IOutputHtml"/>: one document of all
	/// pages, or one a page with <see cref="MultiPage"/>; pictures are handed to it once each, and the document's
	/// bookmarks as a list of links. To a file: the HTML and its pictures beside it (<see cref="OutputHtmlFiles"/>);
	/// to a stream: one MIME (MHT) message (<see cref="OutputMht"/>). Written from its callers.
	/// </summary>
	[ToolboxItem(false)]
	[DescriptionRes("Description_HtmlExport")]
	public class HtmlExport : Component, IDocumentExportEx
	{
		/// <summary>
		/// One HTML document a page instead of one of all pages.
		/// </summary>
		[DefaultValue(false)]
		public bool MultiPage { get; set; }

		/// <summary>
		/// Whether the page boxes include the page margins.
		/// </summary>
		[DefaultValue(false)]
		public bool IncludePageMargins { get; set; }

		/// <summary>
		/// Whether each HTML document has its html, head and body tags (else only the pages' markup).
		/// </summary>
		[DefaultValue(true)]
		public bool IncludeHtmlHeader { get; set; } = true;

		public void Export(SectionDocument document, string filePath)
		{
			Export(document, filePath, string.Empty);
		}

		/// <summary>
		/// Writes the HTML to <paramref name="filePath"/> and the pictures (and further pages) beside it.
		/// </summary>
		public void Export(SectionDocument document, string filePath, string pageRange)
		{
			if (filePath == null)
				throw new ArgumentNullException(nameof(filePath));
			Export(document, new OutputHtmlFiles(filePath), pageRange);
		}

		public void Export(SectionDocument document, Stream outputStream)
		{
			Export(document, outputStream, string.Empty);
		}

		/// <summary>
		/// Writes the pages as one MHT message (the HTML with its pictures) to the stream, which stays open.
		/// </summary>
		public void Export(SectionDocument document, Stream outputStream, string pageRange)
		{
			if (document == null)
				throw new ArgumentNullException(nameof(document));
			Export(document, new OutputMht(outputStream, document.Name ?? string.Empty), pageRange);
		}

		/// <summary>
		/// Writes the pages of <paramref name="pageRange"/> ("1,3-5"; all pages when empty) to the output handler.
		/// </summary>
		public void Export(SectionDocument document, IOutputHtml outputHandler, string pageRange)
		{
			if (document == null)
				throw new ArgumentNullException(nameof(document));
			if (outputHandler == null)
				throw new ArgumentNullException(nameof(outputHandler));

			var pages = document.ConvertToFilteredDocument().FilterByPageRange(pageRange).Pages.ToList();
			var context = new PageItemRenderContext(outputHandler, new HtmlImageCache(GdiImageConverterService.Instance), IncludePageMargins,
				new GcTextLayoutService(DeviceInfo.Default));
			var toc = new List<KeyValuePair<string, string>>();
			foreach (var page in pages)
			{
				foreach (Bookmark bookmark in page.Bookmarks)
				{
					context.DocumentBookmarks[bookmark.Label] = bookmark;
					toc.Add(new KeyValuePair<string, string>(bookmark.Label, "#" + HtmlBookmark.GetTocAnchorName(bookmark.Label)));
				}
			}

			var strategy = new DhtmlRenderStrategy(context, null);
			for (var i = 0; i < pages.Count;)
			{
				using (var stream = new MemoryStream())
				{
					var textWriter = new StreamWriter(stream, new UTF8Encoding(false), 1024, true);
					context.HtmlWriter = new HtmlTextWriter(textWriter);
					if (IncludeHtmlHeader)
					{
						textWriter.Write("<!DOCTYPE html>\r\n");
						BeginDocument(context.HtmlWriter, document.Name);
					}
					do
						WritePage(context, strategy, pages[i++]);
					while (!MultiPage && i < pages.Count);
					if (IncludeHtmlHeader)
					{
						context.HtmlWriter.RenderEndTag(); // body
						context.HtmlWriter.RenderEndTag(); // html
					}
					context.HtmlWriter.Flush();
					textWriter.Flush();
					stream.Position = 0;
					outputHandler.OutputHtmlData(new HtmlOutputInfoArgs(HtmlOutputKind.HtmlPage, stream));
				}
			}

			if (toc.Count > 0)
			{
				using (var stream = new MemoryStream())
				{
					using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 1024, true))
					{
						writer.Write("<ul>");
						foreach (var entry in toc)
							writer.Write("<li><a href=\"{0}\">{1}</a></li>", WebUtility.HtmlEncode(entry.Value), WebUtility.HtmlEncode(entry.Key));
						writer.Write("</ul>");
					}
					stream.Position = 0;
					outputHandler.OutputHtmlData(new HtmlOutputInfoArgs(HtmlOutputKind.BookmarksHtml, stream));
				}
			}
			outputHandler.Finish();
		}

		private static void BeginDocument(HtmlTextWriter writer, string title)
		{
			writer.RenderBeginTag(HtmlTextWriterTag.Html);
			writer.RenderBeginTag(HtmlTextWriterTag.Head);
			writer.AddHttpEquivAttributes("Content-Type", "text/html; charset=utf-8");
			writer.RenderBeginTag(HtmlTextWriterTag.Meta);
			writer.RenderEndTag();
			writer.RenderBeginTag(HtmlTextWriterTag.Title);
			writer.Write(WebUtility.HtmlEncode(title ?? string.Empty));
			writer.RenderEndTag();
			writer.RenderEndTag(); // head
			writer.RenderBeginTag(HtmlTextWriterTag.Body);
		}

		/// <summary>
		/// A page is a box of its size (less its margins unless they are included) holding its items and, unlicensed,
		/// the evaluation notice; each page's bookmarks are anchors at its top.
		/// </summary>
		private void WritePage(PageItemRenderContext context, RenderStrategy strategy, IFilteredPage page)
		{
			context.CurrentPage = page;
			var writer = context.HtmlWriter;
			var width = IncludePageMargins ? page.Width : page.Width - page.Margins.Left - page.Margins.Right;
			var height = IncludePageMargins ? page.Height : page.Height - page.Margins.Top - page.Margins.Bottom;
			writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "relative");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Overflow, "hidden");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width, width.ToString(CultureInfo.InvariantCulture) + "in");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Height, height.ToString(CultureInfo.InvariantCulture) + "in");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			foreach (Bookmark bookmark in page.Bookmarks)
			{
				var anchor = HtmlBookmark.GetTocAnchorName(bookmark.Label);
				writer.AddAttribute(HtmlTextWriterAttribute.Name, anchor, true);
				writer.AddAttribute(HtmlTextWriterAttribute.Id, anchor, true);
				writer.RenderBeginTag(HtmlTextWriterTag.A);
				writer.RenderEndTag();
			}

			var items = PageItemsFromPage(page, context.ImageCache, IncludePageMargins, context.TextLayoutService, page.Fonts, context.HtmlOutputter is OutputMht);
			if (page.IsEval)
			{
				var style = new ExportContext(page) { ForeColor = Color.Red, BackColor = Color.Transparent, BackStyleTransparent = true };
				if (page.Font != null)
					style.Font = page.Font;
				items.Add(new PageItemText(page.EvaluationBounds, style, string.Join("\n", page.EvaluationMessage), context.TextLayoutService));
			}
			var offset = IncludePageMargins ? PointF.Empty : new PointF(-page.Margins.Left, -page.Margins.Top);
			strategy.RenderPageItems(items, offset);
			writer.RenderEndTag(); // div
			writer.WriteLine();
		}

		/// <summary>
		/// The page's canvas items as page items, in page coordinates (inches, margins included): the drawing state
		/// items (font, colours, alignment, pen, clip ...) change the style the next items are made with; texts,
		/// fills, lines, shapes, pictures and tables become items; what lies wholly outside the clip is dropped.
		/// </summary>
		internal static PageItemCollection PageItemsFromPage(IFilteredPage page, HtmlImageCache imageCache, bool includePageMargins, ITextLayoutService textLayout, GrapeCity.QuaveRen.Document.Section.FontsCollection fonts, bool isMht)
		{
			var items = new PageItemCollection();
			var context = new ExportContext(page);
			foreach (var item in page.CanvasItems)
			{
				switch (item.Type)
				{
					case CanvasType.ResetContext:
						context.Reset();
						continue;
					case CanvasType.IntersectClip:
						context.IntersectClipRect(((IntersectClip)item).Rectangle);
						continue;
					case CanvasType.PushClipRect:
						context.PushClipRect();
						continue;
					case CanvasType.PopClipRect:
						context.PopClipRect();
						continue;
					case CanvasType.SelectFont:
						context.SelectFont(((SelectFont)item).FontIndex);
						continue;
					case CanvasType.AlignLeft:
						context.TextAlignment = TextAlignment.Left;
						continue;
					case CanvasType.AlignRight:
						context.TextAlignment = TextAlignment.Right;
						continue;
					case CanvasType.AlignCenter:
						context.TextAlignment = TextAlignment.Center;
						continue;
					case CanvasType.AlignJustify:
						context.TextAlignment = TextAlignment.Justify;
						continue;
					case CanvasType.AlignTop:
						context.VerticalTextAlignment = VerticalTextAlignment.Top;
						continue;
					case CanvasType.AlignBottom:
						context.VerticalTextAlignment = VerticalTextAlignment.Bottom;
						continue;
					case CanvasType.AlignMiddle:
						context.VerticalTextAlignment = VerticalTextAlignment.Middle;
						continue;
					case CanvasType.PenWidth:
						context.PenThickness = ((PenWidth)item).PenThickness;
						continue;
					case CanvasType.PenStyle:
						context.PenStyle = ((PenStyle)item).Style;
						continue;
					case CanvasType.ForeColor:
						context.ForeColor = ((ForeColor)item).Color;
						continue;
					case CanvasType.BackColor:
						context.BackColor = ((BackColor)item).Color;
						continue;
					case CanvasType.TextAngle:
						context.TextAngle = ((TextAngle)item).Angle;
						continue;
					case CanvasType.BackStyleTransparent:
						context.BackStyleTransparent = true;
						continue;
					case CanvasType.BackStyleOpaque:
						context.BackStyleTransparent = false;
						continue;
					case CanvasType.SetPadding:
						context.Padding = ((SetPadding)item).Padding;
						continue;
					case CanvasType.SetCharacterSpacing:
						context.CharacterSpacing = ((SetCharacterSpacing)item).CharacterSpacing;
						continue;
					case CanvasType.SetLineSpacing:
						context.LineSpacing = ((SetLineSpacing)item).LineSpacing;
						continue;
					case CanvasType.SetScaleX:
						context.ScaleX = ((SetScaleX)item).ScaleX;
						continue;
					case CanvasType.WrapMode:
						context.WrapMode = ((WrapModeItem)item).Mode;
						continue;
					case CanvasType.VerticalText:
						context.VerticalText = ((VerticalText)item).IsVerticalText;
						continue;
					case CanvasType.ControlInfo:
						context.ControlType = ((ControlInfo)item).ControlType;
						context.ControlName = ((ControlInfo)item).Name;
						continue;
					case CanvasType.ControlInfoEnd:
						context.ControlType = default(ControlType);
						context.ControlName = null;
						context.RightToLeft = false;
						continue;
					case CanvasType.RightToLeft:
						context.RightToLeft = true;
						continue;
					case CanvasType.LeftToRight:
						context.RightToLeft = false;
						continue;
					case CanvasType.TextOut:
					{
						var textOut = (TextOut)item;
						var bounds = new RectangleF(textOut.Location, new SizeF(page.Width - textOut.Location.X, context.Font.SizeInPoints * 1.5f / 72f));
						if (Visible(context, ref bounds))
							items.Add(new PageItemText(bounds, context, item, textLayout));
						continue;
					}
					case CanvasType.DrawText:
					case CanvasType.DrawText2:
					case CanvasType.DrawTextLink:
					case CanvasType.InputFieldText:
					case CanvasType.InputFieldCheckBox:
					{
						var bounds = ((IBordered)item).Bounds;
						if (Visible(context, ref bounds))
							items.Add(new PageItemText(bounds, context, item, (item as DrawTextLink)?.Link ?? string.Empty, textLayout));
						continue;
					}
					case CanvasType.FillRect:
					{
						var original = ((IBordered)item).Bounds;
						var bounds = original;
						if (!context.BackStyleTransparent && context.BackColor.A != 0 && Visible(context, ref bounds))
							items.Add(new PageItemBackColor(bounds, context, original));
						continue;
					}
					case CanvasType.LineItem:
					{
						// A line along an axis: a box as thick as the pen, in the pen's colour.
						var line = (LineItem)item;
						var thickness = Math.Max(context.PenThickness, (short)1) / 144f;
						if (context.PenStyleTransparent || (line.X1 != line.X2 && line.Y1 != line.Y2))
							continue;
						var bounds = line.Y1 == line.Y2
							? new RectangleF(Math.Min(line.X1, line.X2), line.Y1 - thickness / 2, Math.Abs(line.X2 - line.X1), thickness)
							: new RectangleF(line.X1 - thickness / 2, Math.Min(line.Y1, line.Y2), thickness, Math.Abs(line.Y2 - line.Y1));
						var original = bounds;
						if (!Visible(context, ref bounds))
							continue;
						var style = (ExportContext)context.Clone();
						style.BackColor = context.ForeColor;
						items.Add(new PageItemBackColor(bounds, style, original));
						continue;
					}
					case CanvasType.Rect:
					case CanvasType.RoundRectEx:
					{
						var original = ((IBordered)item).Bounds;
						var bounds = original;
						if (Visible(context, ref bounds))
							items.Add(new PageItemRoundRectEx(bounds, context, original, item as RoundRectEx ?? new RoundRectEx(original.X, original.Y, original.Width, original.Height, 0, 0)));
						continue;
					}
					case CanvasType.Ellipse:
					{
						var original = ((IBordered)item).Bounds;
						var bounds = original;
						if (Visible(context, ref bounds))
							items.Add(new PageItemEllipse(bounds, context, original));
						continue;
					}
					case CanvasType.EnhMeta:
					case CanvasType.EnhMetaLink:
					case CanvasType.JPEG:
					case CanvasType.JPEGLink:
					case CanvasType.PING:
					case CanvasType.PINGLink:
					{
						var picture = (ResourcedCanvasItem)item;
						var original = picture.Bounds;
						var bounds = original;
						if (Visible(context, ref bounds))
							items.Add(new PageItemImage(bounds, context, picture, original, bounds == original ? (RectangleF?)null : bounds, (item as LinkItem)?.Link));
						continue;
					}
					case CanvasType.Table:
						items.Add(new PageItemTable((Table)item, context));
						continue;
				}
			}
			return items;
		}

		/// <summary>
		/// Cuts the bounds to the active clip; false when nothing of them shows.
		/// </summary>
		private static bool Visible(ExportContext context, ref RectangleF bounds)
		{
			if (!context.IsClipActive)
				return true;
			var visible = RectangleF.Intersect(bounds, context.ClipRect);
			if (visible.Width <= 0 || visible.Height <= 0)
				return false;
			bounds = visible;
			return true;
		}

		public void Export(PageDocument document, string filePath)
		{
			Export(document, filePath, null);
		}

		public void Export(PageDocument document, string filePath, string pageRange)
		{
			using (var sectionDocument = ToSectionDocument(document))
				Export(sectionDocument, filePath, pageRange);
		}

		public void Export(PageDocument document, Stream outputStream)
		{
			Export(document, outputStream, null);
		}

		public void Export(PageDocument document, Stream outputStream, string pageRange)
		{
			using (var sectionDocument = ToSectionDocument(document))
				Export(sectionDocument, outputStream, pageRange);
		}

		/// <summary>
		/// A page report goes through the RDF export into a section document first.
		/// </summary>
		private static SectionDocument ToSectionDocument(PageDocument document)
		{
			var streamProvider = new MemoryStreamProvider();
			document.Render(new RdfRenderingExtension(), streamProvider, new NameValueCollection());
			var sectionDocument = new SectionDocument();
			using (var stream = streamProvider.GetPrimaryStream().OpenStream())
				sectionDocument.Load(stream);
			return sectionDocument;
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
	}

	/// <summary>
	/// Puts the export's HTML and pictures into one MIME message (MHT) through the MHT stream provider: the first
	/// HTML is its main part, the rest are parts it links to; the message is written to the stream at the end.
	/// </summary>
	internal class OutputMht : IOutputHtml
	{
		private readonly Stream _outputStream;
		private readonly global::GrapeCity.QuaveRen.Rendering.IO.Mht.MhtStreamProvider _streamProvider;

		public OutputMht(Stream outputStream, string subject)
		{
			if (outputStream == null)
				throw new ArgumentNullException(nameof(outputStream));
			_outputStream = outputStream;
			_streamProvider = new global::GrapeCity.QuaveRen.Rendering.IO.Mht.MhtStreamProvider(subject);
		}

		public string OutputHtmlData(HtmlOutputInfoArgs info)
		{
			string type, extension;
			switch (info.OutputKind)
			{
				case HtmlOutputKind.ImagePng:
					type = "image/png";
					extension = ".png";
					break;
				case HtmlOutputKind.ImageJpg:
					type = "image/jpeg";
					extension = ".jpg";
					break;
				default:
					type = "text/html";
					extension = ".html";
					break;
			}
			var primary = info.OutputKind == HtmlOutputKind.HtmlPage && _streamProvider.GetPrimaryStream() == null;
			var streamInfo = primary
				? _streamProvider.CreatePrimaryStream(type, extension)
				: _streamProvider.CreateSecondaryStream(null, type, extension);
			using (var stream = streamInfo.OpenStream())
				info.OutputStream.CopyTo(stream);
			return streamInfo.Uri.OriginalString;
		}

		public void Finish()
		{
			_streamProvider.WriteTo(_outputStream).Flush();
		}
	}

	/// <summary>
	/// Writes the export's first HTML to the given file and the rest beside it: further pages as name_2.html ...,
	/// pictures as name_1.png ..., the bookmarks as name_toc.html; links name the files relatively.
	/// </summary>
	internal class OutputHtmlFiles : IOutputHtml
	{
		private readonly string _filePath;
		private int _pages;
		private int _images;

		public OutputHtmlFiles(string filePath)
		{
			_filePath = filePath;
		}

		public string OutputHtmlData(HtmlOutputInfoArgs info)
		{
			var baseName = Path.GetFileNameWithoutExtension(_filePath);
			string name;
			switch (info.OutputKind)
			{
				case HtmlOutputKind.ImagePng:
					name = baseName + "_" + ++_images + ".png";
					break;
				case HtmlOutputKind.ImageJpg:
					name = baseName + "_" + ++_images + ".jpg";
					break;
				case HtmlOutputKind.BookmarksHtml:
					name = baseName + "_toc.html";
					break;
				default:
					name = ++_pages == 1 ? Path.GetFileName(_filePath) : baseName + "_" + _pages + ".html";
					break;
			}
			using (var stream = new FileStream(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(_filePath)), name), FileMode.Create))
				info.OutputStream.CopyTo(stream);
			return name;
		}

		public void Finish()
		{
		}
	}
}
