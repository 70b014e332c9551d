using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using A = DocumentFormat.OpenXml.Drawing;
using Pic = DocumentFormat.OpenXml.Drawing.Pictures;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	using PageSettings = GrapeCity.QuaveRen.Core.Export.Word.PartWriters.PageSize;

	/// <summary>
	/// The text decorations a style's font names, as the flags of the built font description
	/// (written from its callers). The font description has no double underline, so that test
	/// never holds.
	/// </summary>
	internal static class TextDecorations
	{
		public const FontDecoration Underline = FontDecoration.Underline;
		public const FontDecoration Strikethrough = FontDecoration.Linethrough;
		public const FontDecoration Double = (FontDecoration)8;
	}

	internal static partial class MainDocumentWriter
	{
		/// <summary>
		/// The properties that close a Word section: paper size and orientation, the margins (the
		/// top and bottom ones hold the page header and footer), the header and footer parts and
		/// the first page number (written from its caller). A negative start page number keeps
		/// the numbering going.
		/// </summary>
		internal static SectionProperties GetSectionProperties(PageBase page, PageSettings pg, int startPageNumber, string headerId, string footerId)
		{
			var properties = new SectionProperties();
			if (!string.IsNullOrEmpty(headerId))
				properties.Append(new HeaderReference { Type = HeaderFooterValues.Default, Id = headerId });
			if (!string.IsNullOrEmpty(footerId))
				properties.Append(new FooterReference { Type = HeaderFooterValues.Default, Id = footerId });
			properties.Append(new DocumentFormat.OpenXml.Wordprocessing.PageSize
			{
				Width = (UInt32Value)(uint)pg.Width.ToTwips(),
				Height = (UInt32Value)(uint)pg.Height.ToTwips(),
				Orient = pg.OrientationHint
			});
			var headerHeight = page.PageHeader?.Height.ToTwips() ?? 0f;
			var footerHeight = page.PageFooter?.Height.ToTwips() ?? 0f;
			properties.Append(new PageMargin
			{
				Left = (UInt32Value)(uint)pg.LeftMargin.ToTwips(),
				Right = (UInt32Value)(uint)pg.RightMargin.ToTwips(),
				Top = (int)(page.TopMargin.ToTwips() + headerHeight),
				Bottom = (int)(page.BottomMargin.ToTwips() + footerHeight),
				Header = (UInt32Value)(uint)page.TopMargin.ToTwips(),
				Footer = (UInt32Value)(uint)page.BottomMargin.ToTwips(),
				Gutter = 0U
			});
			if (startPageNumber >= 0)
				properties.Append(new PageNumberType { Start = startPageNumber });
			return properties;
		}
	}

	internal static partial class PictureRenderer
	{
		/// <summary>
		/// The picture element of a drawing: the image part it shows, the part of the image it
		/// crops to and its size in EMUs (written from its callers).
		/// </summary>
		private static A.Graphic CreatePictureGraphic(IStyle style, string relationshipId, int width, int height, A.SourceRectangle sourceRectangle, bool isBackground)
		{
			var blipFill = new Pic.BlipFill(new A.Blip { Embed = relationshipId });
			if (sourceRectangle != null)
				blipFill.Append((A.SourceRectangle)sourceRectangle.CloneNode(true));
			blipFill.Append(new A.Stretch(new A.FillRectangle()));
			var picture = new Pic.Picture(
				new Pic.NonVisualPictureProperties(
					new Pic.NonVisualDrawingProperties { Id = 0U, Name = isBackground ? "Background" : relationshipId },
					new Pic.NonVisualPictureDrawingProperties()),
				blipFill,
				new Pic.ShapeProperties(
					new A.Transform2D(new A.Offset { X = 0L, Y = 0L }, new A.Extents { Cx = width, Cy = height }),
					new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle }));
			return new A.Graphic(new A.GraphicData(picture) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" });
		}
	}

	/// <summary>
	/// Draws a canvas of lines and shapes as one VML picture in a paragraph (written from its
	/// caller): each line through LineRenderer, each other item through ShapeRenderer.
	/// </summary>
	internal static class ListRenderer
	{
		public static List<OpenXmlElement> Render(LayoutItem2 item, PageContext context)
		{
			var canvas = (ReportCanvas)item;
			var shapes = canvas.Items.Select(i => i.ReportItem is ILine ? LineRenderer.Render(i) : ShapeRenderer.Render(i, context)).Where(e => e != null);
			return new List<OpenXmlElement> { new Paragraph(new Run(new Picture(shapes))) };
		}
	}
}
