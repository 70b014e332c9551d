using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DataDynamics.QuaveRen.Export.InternalC;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Export.Html.Section
{
	/// <summary>
	/// An item of a page as the HTML export writes it: its bounds in inches, a copy of the drawing state it was made
	/// in, its link and the bookmarks that point at it. Written from its users (<see cref="PageItem"/>'s kinds in
	/// PageItem.cs and the render strategies).
	/// </summary>
	internal abstract class PageItem
	{
		private readonly List<HtmlBookmark> _bookmarks = new List<HtmlBookmark>();

		protected PageItem(RectangleF bounds, ExportContext styleContext, string hyperLink)
		{
			if (styleContext == null)
				throw new ArgumentNullException(nameof(styleContext));
			Bounds = bounds;
			// A copy: rendering writes into the item's style (a text's background) without changing the page's state.
			Style = (ExportContext)styleContext.Clone();
			Hyperlink = hyperLink ?? string.Empty;
		}

		public RectangleF Bounds { get; set; }

		public ExportContext Style { get; set; }

		public string Hyperlink { get; }

		public IList<HtmlBookmark> Bookmarks => _bookmarks;

		public abstract void RenderStyle(HtmlTableCell cell);

		public abstract bool IsTextRecord { get; }

		public abstract bool IsOverlapPermitted { get; }
	}

	/// <summary>
	/// A picture: its own stream, or the canvas item whose resource holds it; <see cref="ImageBounds"/> is where the
	/// whole picture lies, <see cref="PageItem.Bounds"/> the part of it that shows (<see cref="ClipBounds"/>).
	/// </summary>
	internal class PageItemImage : PageItem
	{
		public PageItemImage(RectangleF bounds, ExportContext styleContext, ResourcedCanvasItem imageRes, RectangleF imageBounds, RectangleF? clipBounds, string hyperLink)
			: base(bounds, styleContext, hyperLink)
		{
			ImageRes = imageRes;
			ImageBounds = imageBounds;
			ClipBounds = clipBounds;
		}

		public PageItemImage(RectangleF bounds, ExportContext styleContext, MemoryStream image, string hyperLink)
			: base(bounds, styleContext, hyperLink)
		{
			Image = image;
			ImageBounds = bounds;
		}

		public MemoryStream Image { get; }

		public ResourcedCanvasItem ImageRes { get; }

		public RectangleF ImageBounds { get; }

		public RectangleF? ClipBounds { get; }

		public override void RenderStyle(HtmlTableCell cell)
		{
		}

		public override bool IsTextRecord => false;

		public override bool IsOverlapPermitted => false;
	}

	/// <summary>
	/// A filled area or a line: drawn as a box whose one border, in <see cref="ExportContext.BackColor"/>, is as thick
	/// as the item.
	/// </summary>
	internal class PageItemBackColor : PageItem
	{
		public PageItemBackColor(RectangleF bounds, ExportContext styleContext, RectangleF originalBounds)
			: base(bounds, styleContext, string.Empty)
		{
			OriginalBounds = originalBounds;
		}

		public RectangleF OriginalBounds { get; }

		/// <summary>
		/// The cell takes the fill as its background.
		/// </summary>
		public override void RenderStyle(HtmlTableCell cell)
		{
			cell.Style = Style;
		}

		public override bool IsTextRecord => false;

		public override bool IsOverlapPermitted => true;
	}

	/// <summary>
	/// An ellipse: <see cref="PageItem.Bounds"/> is the visible (clipped) part, <see cref="OriginalBounds"/> the whole
	/// shape.
	/// </summary>
	internal class PageItemEllipse : PageItem
	{
		public PageItemEllipse(RectangleF bounds, ExportContext styleContext, RectangleF originalBounds)
			: base(bounds, styleContext, string.Empty)
		{
			OriginalBounds = originalBounds;
		}

		public RectangleF OriginalBounds { get; set; }

		public override void RenderStyle(HtmlTableCell cell)
		{
		}

		public override bool IsTextRecord => false;

		public override bool IsOverlapPermitted => true;
	}

	/// <summary>
	/// A rectangle with rounded (or square) corners, after the canvas item that gives the corners.
	/// </summary>
	internal class PageItemRoundRectEx : PageItem
	{
		public PageItemRoundRectEx(RectangleF bounds, ExportContext styleContext, RectangleF originalBounds, RoundRectEx roundRectEx)
			: base(bounds, styleContext, string.Empty)
		{
			OriginalBounds = originalBounds;
			RoundRectEx = roundRectEx;
		}

		public RectangleF OriginalBounds { get; set; }

		public RoundRectEx RoundRectEx { get; }

		public override void RenderStyle(HtmlTableCell cell)
		{
		}

		public override bool IsTextRecord => false;

		public override bool IsOverlapPermitted => true;
	}

	/// <summary>
	/// Opens a clipping area of its bounds; the items up to the matching <see cref="PageItemClippingEnd"/> lie in it.
	/// </summary>
	internal class PageItemClippingBegin : PageItem
	{
		public PageItemClippingBegin(RectangleF bounds, ExportContext styleContext)
			: base(bounds, styleContext, string.Empty)
		{
		}

		public override void RenderStyle(HtmlTableCell cell)
		{
		}

		public override bool IsTextRecord => false;

		public override bool IsOverlapPermitted => true;
	}

	internal class PageItemClippingEnd : PageItem
	{
		public PageItemClippingEnd(ExportContext styleContext)
			: base(RectangleF.Empty, styleContext, string.Empty)
		{
		}

		public override void RenderStyle(HtmlTableCell cell)
		{
		}

		public override bool IsTextRecord => false;

		public override bool IsOverlapPermitted => true;
	}

	/// <summary>
	/// A cell of the table layout: the items in it and the style its background comes from.
	/// </summary>
	internal class HtmlTableCell
	{
		public ExportContext Style { get; set; }

		public PageItemCollection Children { get; } = new PageItemCollection();

		public int RowSpanCount { get; set; }

		public int ColSpanCount { get; set; }

		public int Width { get; set; }

		public int Height { get; set; }
	}
}
