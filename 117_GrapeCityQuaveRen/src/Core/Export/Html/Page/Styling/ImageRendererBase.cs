/*
 * Shared rendering path for image report items in HTML page export. RenderArea resolves the image
 * through the main context's image manager and decides whether the area is a fragment of a split
 * image. It then calls the subclass hooks in order: WriteImageElement, RenderImageContent inside
 * an optional link wrapper, and CompleteImageRender, with document map and TOC links written
 * between the first two. Static helpers turn borders, padding and a fragment's start offsets into
 * CSS for subclasses.
 */
using System.Collections.Specialized;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
	internal abstract class ImageRendererBase : AreaRendererBase
	{
		public const float TWIPSPERPOINT = 20.0f;
		internal override void RenderArea(IPageContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
		{
			// Nothing is written when the area has no content range, its owner is not an IImage,
			// or the image manager returns no key.
			if (layoutArea.ContentRange == null)
				return;

			var reportItem = layoutArea.ContentRange.Owner;

			var image = reportItem as IImage;
			if (image == null)
				return;
			var imageKey = context.MainContext.ImageManager.GetImageKey(image, layoutArea, context);
			if (string.IsNullOrEmpty(imageKey))
				return;

			var imageSrc = context.MainContext.ImageManager.GetImageSrc(imageKey);
			var realImageSize = context.MainContext.ImageManager.GetImageSize(imageKey);

			// An area counts as partial unless it is both first and last in both directions,
			// meaning the image was split into several areas.
			var isPartialImage = !layoutArea.IsFirstVertically
								 || !layoutArea.IsLastVertically
								 || !layoutArea.IsFirstHorizontally
								 || !layoutArea.IsLastHorizontally;

			// Overflow is always hidden, so a fragment clips the image; partial images are also
			// forced to relative positioning.
			var flags = RenderOptions.HideOverflowStyle;
			if (isPartialImage)
				flags |= RenderOptions.ForceRelative;

			var attrs = new NameValueCollection();

			//Process delayed images
			if (context is HtmlPage && context.MainContext.DeferredContents != null)
			{
				// Only in an HtmlPage with deferred contents: images hidden for delayed display,
				// or carrying a drill-through action, get an id from DeferredContents.Add, which
				// records the area, renderInfo and page number.
				if (image.IsDelayedHidded() || image.Action.ActionType == ActionType.DrillThrough)
				{
					attrs.Add("id", context.MainContext.DeferredContents.Add(layoutArea, renderInfo, context.PageNumber));
				}
			}

			// The new flags go onto a copy of renderInfo, while attrs carries the deferred-content
			// id when one was assigned.
			WriteImageElement(layoutArea, context, renderInfo.AddFlags(flags), attrs);

			AreaRendererBase.WriteDocumentMapLinks(context, layoutArea, null);
			AreaRendererBase.WriteTocLink(context, layoutArea, null);

			// RenderLink invokes the callback with isLink, so the content is written inside any
			// link or bookmark wrapper; the InTable flag is passed on as forTable.
			LinkRenderer.RenderLink(context, isLink =>
			{
				RenderImageContent(context, layoutArea, image, (ImageSizing)image.Sizing, realImageSize, imageSrc, isPartialImage, isLink, renderInfo.Flags.HasFlag(RenderOptions.InTable));
			}, layoutArea.GetAction(), reportItem.Bookmark, null, null, null, false);

			CompleteImageRender(context);
		}

		protected abstract void RenderImageContent(IPageContext context, ILayoutArea layoutArea, IImage image, ImageSizing imageSizing, SizeF realImageSize, string imageSrc, bool isPartialImage, bool isLink, bool forTable);

		protected abstract void WriteImageElement(ILayoutArea pageArea, IPageContext pageContext, RenderInfo renderInfo, NameValueCollection attributes);

		protected abstract void CompleteImageRender(IPageContext pageContext);

		// Negates the border widths of an ILayoutArea as CSS margins.
		protected static string GetBorderMarginStyle(ILayoutArea layoutArea, Length.Unit unit)
		{
			var borders = HtmlStyleHelper.GetAreaBorderWidths(layoutArea, unit, true);
			var top = borders.Top;
			var left = borders.Left;
			var right = borders.Right;
			var bottom = borders.Bottom;
			// Only nonzero sides produce a declaration, so an area without borders yields an empty
			// string.
			return (top.IsZero ? string.Empty : string.Format("margin-top:{0};", -top)) + (left.IsZero ? string.Empty : string.Format("margin-left:{0};", -left)) + (right.IsZero ? string.Empty : string.Format("margin-right:{0};", -right)) + (bottom.IsZero ? string.Empty : string.Format("margin-bottom:{0};", -bottom));
		}

		/// <summary>
		/// Padding is returned in twips and is zero when the area has no style. Edges inside a
		/// split are zeroed. For example, an image split vertically over two pages keeps its top
		/// padding only on the first fragment and its bottom padding only on the second.
		/// </summary>
		protected static void GetAreaPadding(ILayoutArea layoutArea, out float translatedPaddingLeft, out float translatedPaddingTop, out float translatedPaddingRight, out float translatedPaddingBottom)
		{
			var style = layoutArea.GetStyle();
			translatedPaddingLeft = style?.PaddingLeft.ToTwips() ?? 0;
			translatedPaddingTop = style?.PaddingTop.ToTwips() ?? 0;
			translatedPaddingRight = style?.PaddingRight.ToTwips() ?? 0;
			translatedPaddingBottom = style?.PaddingBottom.ToTwips() ?? 0;

			//Remove padding from any fragment of the image except the first and the last.
			if (!layoutArea.IsFirstHorizontally)
				translatedPaddingLeft = 0;
			if (!layoutArea.IsLastHorizontally)
				translatedPaddingRight = 0;

			if (!layoutArea.IsFirstVertically)
				translatedPaddingTop = 0;
			if (!layoutArea.IsLastVertically)
				translatedPaddingBottom = 0;
		}

		/// <summary>
		/// A CSS style that positions the background image at the start of the content range.
		/// </summary>
		protected static string GetBackgroundPositionStyle(IStaticContentRange page, Length.Unit unit)
		{
			// Offsets are negated so the background shifts back by how far the fragment starts
			// into the content. For example, StartHorzRange 0 with StartVertRange 1440 writes only
			// background-position-y, set to -1440 translated to the unit. When both are zero, both
			// axes are written as zero.
			if (page.StartHorzRange == 0 && page.StartVertRange == 0)
				return string.Format(System.Globalization.CultureInfo.InvariantCulture, "position:relative;background-position-x:{0};background-position-y:{1};",
					HtmlStyleHelper.GetTranslatedLength(page.StartHorzRange, unit), HtmlStyleHelper.GetTranslatedLength(page.StartVertRange, unit));
			if (page.StartHorzRange == 0)
				return string.Format(System.Globalization.CultureInfo.InvariantCulture, "position:relative;background-position-y:{0};",
					HtmlStyleHelper.GetTranslatedLength(-page.StartVertRange, unit));
			if (page.StartVertRange == 0)
				return string.Format(System.Globalization.CultureInfo.InvariantCulture, "position:relative;background-position-x:{0};",
					HtmlStyleHelper.GetTranslatedLength(-page.StartHorzRange, unit));
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "position:relative;background-position-x:{0};background-position-y:{1};",
				HtmlStyleHelper.GetTranslatedLength(-page.StartHorzRange, unit), HtmlStyleHelper.GetTranslatedLength(-page.StartVertRange, unit));
		}
	}
}
