/*
 * Holds the shared image rendering flow, a renderer that writes nothing, and RenderInfo, the value
 * passed down through renderers carrying option flags, row and column spans and extra attributes.
 * ImageRenderer.Render looks up the image through the ImageManager, decides whether the area shows
 * only a slice of a split image, then calls the abstract open tag, image tag and close tag methods
 * that subclasses supply, with the image wrapped in a link when the area has an action. Helpers
 * give negative border margins, edge-aware padding and background offsets for slices.
 */
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers
{
	#region Image

	internal abstract class ImageRenderer : ReportItemRendererBase
	{
		public const float TWIPSPERPOINT = 20f;

		protected abstract void RenderImgTag(IPageRenderingContext context, ILayoutArea layoutArea, IImage image,
			ImageSizing realImageSizing, SizeF realImageSize, string src, bool isPartialImage, bool isLink, bool inTable);

		protected abstract void RenderOpenTag(ILayoutArea layoutArea, IPageRenderingContext context, RenderInfo renderInfo, NameValueCollection attributes);

		protected abstract void RenderCloseTag(IPageRenderingContext context);

		/// <summary>
		/// Returns without output when the area has no content range, the owner is not an IImage,
		/// or the ImageManager gives an empty key; otherwise source and size both come from that
		/// key.
		/// </summary>
		internal override void Render(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
		{
			if (layoutArea.ContentRange == null)
				return;

			var ri = layoutArea.ContentRange.Owner;
			var image = ri as IImage;

			if (image == null)
				return;
			string key = context.MainContext.ImageManager.GetImageKey(image, layoutArea, context);
			if (string.IsNullOrEmpty(key))
				return;

			var src = context.MainContext.ImageManager.GetImageSrc(key);
			var realImageSize = context.MainContext.ImageManager.GetImageSize(key);

			// An area counts as a slice unless it is both first and last in both directions, that
			// is, unless the image was not split at all.
			bool isPartialImage = !(layoutArea.IsFirstVertically &&
				layoutArea.IsLastVertically &&
				layoutArea.IsFirstHorizontally &&
				layoutArea.IsLastHorizontally);
			RenderOptions options = RenderOptions.HideOverflowStyle;
			if (isPartialImage)
			{
				// there are some problems with background of div which should be solved this way
				options |= RenderOptions.ForceRelative;
			}

			var attributes = new NameValueCollection();

			// An id is attached only on a PageRenderingContext with deferred contents, and only
			// for delayed-hidden images or bookmark links; its value is whatever
			// DeferredContents.Add returns for this area and page.
			if (context is PageRenderingContext && context.MainContext.DeferredContents != null)
			{
				if (image.IsDelayedHidded() || image.Action.ActionType == ActionType.BookmarkLink)
					attributes.Add("id", context.MainContext.DeferredContents.Add(layoutArea, renderInfo, context.PageNumber));
			}
			// The open tag is written before the TOC entry and bookmark so they end up inside the
			// image element, and RenderCloseTag must follow the link call to balance it.
			RenderOpenTag(layoutArea, context, renderInfo.AddFlags(options), attributes);
			RenderTocEntry(context, layoutArea);
			RenderTocBookmark(context, layoutArea);
			DefaultInteractivityRenderer.RenderLink(context,
				isLink =>
				{
					// RenderLink reports whether a link was written; the InTable flag is passed on
					// from the incoming render options.
					RenderImgTag(context, layoutArea, image, image.Sizing, realImageSize, src,
						isPartialImage, isLink, (renderInfo.Flags & RenderOptions.InTable) != 0);
				},
				layoutArea.GetAction(),
				ri.Bookmark);

			RenderCloseTag(context);
		}

		/// <summary>
		/// Each nonzero border width, fetched with the flag set to true, becomes a negative margin
		/// on the same side; zero sides add nothing, so an area without borders yields an empty
		/// string.
		/// </summary>
		protected static string GetBorderMargins(ILayoutArea layoutArea, Length.Unit units)
		{
			var width = HtmlUtils.GetAreaBorderWidths(layoutArea, units, true);
			var t = width.Top;
			var l = width.Left;
			var r = width.Right;
			var b = width.Bottom;
			return (t.IsZero ? string.Empty : string.Format("margin-top:{0};", -t)) +
				(l.IsZero ? string.Empty : string.Format("margin-left:{0};", -l)) +
				(r.IsZero ? string.Empty : string.Format("margin-right:{0};", -r)) +
				(b.IsZero ? string.Empty : string.Format("margin-bottom:{0};", -b));
		}


		/// <summary>
		/// Padding is in twips, zero without a style, and zeroed on any edge where the area
		/// continues a split item; for example an area that is not first vertically gets top
		/// padding 0.
		/// </summary>
		protected static void GetPadding(ILayoutArea layoutArea, out float paddingLeft, out float paddingTop, out float paddingRight, out float paddingBottom)
		{
			IStyle style = layoutArea.GetStyle();
			paddingLeft = style == null ? 0 : style.PaddingLeft.ToTwips();
			paddingTop = style == null ? 0 : style.PaddingTop.ToTwips();
			paddingRight = style == null ? 0 : style.PaddingRight.ToTwips();
			paddingBottom = style == null ? 0 : style.PaddingBottom.ToTwips();
			if (!layoutArea.IsFirstHorizontally)
				paddingLeft = 0;
			if (!layoutArea.IsLastHorizontally)
				paddingRight = 0;
			if (!layoutArea.IsFirstVertically)
				paddingTop = 0;
			if (!layoutArea.IsLastVertically)
				paddingBottom = 0;
		}

		/// <summary>
		/// Start offsets are negated so the background shifts to show this slice's part of the
		/// image. Example: StartHorzRange 0 and StartVertRange 1440 give only
		/// background-position-y, translated from -1440. When both are zero both positions are
		/// written as zero.
		/// </summary>
		protected static string GetPartialImageStyle(IStaticContentRange contentRange, Length.Unit units)
		{
			if (contentRange.StartHorzRange == 0 && contentRange.StartVertRange == 0)
				return string.Format(CultureInfo.InvariantCulture, "position:relative;background-position-x:{0};background-position-y:{1};",
					HtmlUtils.GetTranslatedLength(contentRange.StartHorzRange, units),
					HtmlUtils.GetTranslatedLength(contentRange.StartVertRange, units));
			else if (contentRange.StartHorzRange == 0)
				return string.Format(CultureInfo.InvariantCulture, "position:relative;background-position-y:{0};",
					HtmlUtils.GetTranslatedLength(-contentRange.StartVertRange, units));
			else if (contentRange.StartVertRange == 0)
				return string.Format(CultureInfo.InvariantCulture, "position:relative;background-position-x:{0};",
					HtmlUtils.GetTranslatedLength(-contentRange.StartHorzRange, units));
			else
				return string.Format(CultureInfo.InvariantCulture, "position:relative;background-position-x:{0};background-position-y:{1};",
					HtmlUtils.GetTranslatedLength(-contentRange.StartHorzRange, units),
					HtmlUtils.GetTranslatedLength(-contentRange.StartVertRange, units));
		}
	}
	#endregion

	#region NullRenderer

	/// <summary>
	/// Render writes nothing for any area.
	/// </summary>
	internal class NullRenderer : ReportItemRendererBase
	{
		internal override void Render(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
		{
		}
	}
	#endregion

	#region RenderInfo

	/// <summary>
	/// A struct, so flags and spans are copied per value, but copies made with AddFlags or
	/// RemoveFlags share one attribute collection; default(RenderInfo) has a null collection.
	/// </summary>
	internal struct RenderInfo
	{
		/// <summary>
		/// Built once, so every copy of Empty shares the same NameValueCollection.
		/// </summary>
		public static readonly RenderInfo Empty = new RenderInfo(RenderOptions.None);

		private RenderOptions flags;

		private int rowSpan;
		private int colSpan;
		private NameValueCollection attributes;

		public RenderInfo(RenderOptions flags) : this(flags, 0, 0, new NameValueCollection()) { }

		public RenderInfo(RenderOptions flags, NameValueCollection attributes) : this(flags, 0, 0, attributes) { }

		public RenderInfo(RenderOptions flags, int rowSpan, int colSpan)
		{
			this.flags = flags;
			this.rowSpan = rowSpan;
			this.colSpan = colSpan;
			this.attributes = new NameValueCollection();
		}

		public RenderInfo(RenderOptions flags, int rowSpan, int colSpan, NameValueCollection attributes)
		{
			this.flags = flags;
			this.rowSpan = rowSpan;
			this.colSpan = colSpan;
			this.attributes = attributes;
		}

		public RenderInfo AddFlags(RenderOptions newFlags)
		{
			return new RenderInfo(this.flags | newFlags, this.rowSpan, this.colSpan, this.attributes);
		}

		public RenderInfo RemoveFlags(RenderOptions removeFlags)
		{
			return new RenderInfo(this.flags & ~removeFlags, this.rowSpan, this.colSpan, this.attributes);
		}

		public RenderOptions Flags
		{
			get { return this.flags; }
			set { this.flags = value; }
		}

		public int ColSpan
		{
			get { return this.colSpan; }
			set { this.colSpan = value; }
		}

		public int RowSpan
		{
			get { return this.rowSpan; }
			set { this.rowSpan = value; }
		}

		public NameValueCollection Attributes
		{
			get { return this.attributes; }
		}
	}
	#endregion
}
