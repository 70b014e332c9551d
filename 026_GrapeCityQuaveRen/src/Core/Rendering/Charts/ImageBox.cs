/*
 * Lays out and paints an inline image inside formatted text. Measurement reads the box's own
 * computed CSS margins, borders, paddings and width/height once. It asks the image service for the
 * picture to learn its intrinsic size, then caches the image's offset and size in imageBounds
 * together with the total box extent. Draw and FillInteractivityMap place imageBounds relative to
 * Location, so measurement must come first or the image rectangle stays empty. Borders are painted
 * through a BoxDecoration built from the same style.
 */
using System;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class ImageBox : LayoutBox
	{
		/// <summary>
		/// Source of the picture; GetImage is called on it in both MeasureContent and Draw, and the
		/// stream from the measuring call is disposed once its dimensions are read.
		/// </summary>
		private ImageContentRange urlImage;
		/// <summary>
		/// Image rectangle relative to the box's top-left. Its location is margin plus border plus
		/// padding on the top and left, and its size is the used image size. While it is empty,
		/// MeasureContent treats the box as unmeasured.
		/// </summary>
		private RectangleF imageBounds = RectangleF.Empty;
		/// <summary>
		/// An accumulator, not a CSS padding. X and Y hold the left and top margins, while Width
		/// and Height grow by border, padding, image size, padding and border, so Right and Bottom
		/// end at the outer border edge.
		/// </summary>
		private RectangleF padding = RectangleF.Empty;
		/// <summary>
		/// Decoration of this box's own style, not the parent ContainerBox (that is Container); it
		/// trims own edges from percentage sizes and paints the border.
		/// </summary>
		private BoxDecoration container;

		public ImageBox(ImageContentRange imageRange, ContainerBox container, BoxType type, RenderContext2 context) : base(imageRange, container, type, context)
		{
			urlImage = imageRange;
			this.container = new BoxDecoration(ComputedStyle(), this);
		}

		internal string ImageSourceName
		{
			get
			{
				// Empty string rather than null when the box has no image range.
				if (urlImage == null)
					return string.Empty;
				return urlImage.SourcePath;
			}
		}


		public override bool ForceToSplit(float maxHeight)
		{
			// Reports a split whenever the whole measured height, margins included, is taller than
			// maxHeight.
			SizeF size = Size;
			if (size.Height > maxHeight)
				return true;
			return false;
		}

		protected override SizeF MeasureContent(SizeF maxSize)
		{
			// Later calls return the cached Size. IsEmpty holds while width or height is zero or
			// less, so an early return or a 0% size repeats every step on the next call. The
			// assignments opening each step reset the accumulators instead of adding to stale
			// values.
			if (imageBounds.IsEmpty)
			{
				CssStyle style = ComputedStyle();
				float marginTop = 0;
				float marginLeft = 0;
				CssValue value = style.GetPropertyCssValue("margin-top");
				// Margins are used as given, negative values included; borders and paddings below
				// are clamped at 0.
				if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
				{
					marginTop = ((CssPrimitiveValue)value).GetFloatValueEx();
				}
				value = style.GetPropertyCssValue("margin-left");
				if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
				{
					marginLeft = ((CssPrimitiveValue)value).GetFloatValueEx();
				}
				padding.X = marginLeft;
				padding.Y = marginTop;
				imageBounds.Location = padding.Location;

				marginTop = 0;
				marginLeft = 0;
				string borderStyle = style.GetPropertyValue("border-top-style");
				// A border counts only when its style is neither none nor hidden; its width is
				// then clamped at 0.
				if (!("none".Equals(borderStyle, StringComparison.InvariantCultureIgnoreCase) || "hidden".Equals(borderStyle, StringComparison.InvariantCultureIgnoreCase)))
				{
					value = style.GetPropertyCssValue("border-top-width");
					if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
					{
						marginTop = ((CssPrimitiveValue)value).GetFloatValueEx();
						if (marginTop < 0) marginTop = 0f;
					}
				}
				borderStyle = style.GetPropertyValue("border-left-style");
				if (!("none".Equals(borderStyle, StringComparison.InvariantCultureIgnoreCase) || "hidden".Equals(borderStyle, StringComparison.InvariantCultureIgnoreCase)))
				{
					value = style.GetPropertyCssValue("border-left-width");
					if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
					{
						marginLeft = ((CssPrimitiveValue)value).GetFloatValueEx();
						if (marginLeft < 0f) marginLeft = 0f;
					}
				}
				// imageBounds now sits past margin and border, and padding's size restarts from
				// the border widths.
				imageBounds.X += marginLeft;
				imageBounds.Y += marginTop;
				padding.Height = marginTop;
				padding.Width = marginLeft;

				marginTop = 0;
				value = style.GetPropertyCssValue("padding-top");
				if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
				{
					marginTop = ((CssPrimitiveValue)value).GetFloatValueEx();
					if (marginTop < 0f) marginTop = 0;
				}
				marginLeft = 0;
				value = style.GetPropertyCssValue("padding-left");
				if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
				{
					marginLeft = ((CssPrimitiveValue)value).GetFloatValueEx();
					if (marginLeft < 0f) marginLeft = 0f;
				}
				imageBounds.X += marginLeft;
				imageBounds.Y += marginTop;
				padding.Height += marginTop;
				padding.Width += marginLeft;

				// -1 means "use the intrinsic width"; idents such as auto keep it, and a negative
				// length is mapped back to it.
				float newWidth = -1f;
				value = style.GetPropertyCssValue("width");
				if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
				{
					CssPrimitiveValue pixValue = (CssPrimitiveValue)value;
					// Percentages resolve against the parent's ChildSize, then this box's own
					// edges at entries 1 and 3 are removed when the decoration is not empty.
					// Example: 50% of 400 is 200; with 5 margin, 1 border and 2 padding per side
					// it becomes 184. Below 0 gives 0, not -1, so it does not fall back to the
					// intrinsic width.
					if (pixValue.PrimitiveType == CssPrimitiveType.Percentage)
					{
						newWidth = (float)(Container.ChildSize.Width * pixValue.GetFloatValue(CssPrimitiveType.Percentage));
						newWidth = newWidth / 100;
						if (!container.IsEmpty)
							newWidth = newWidth - container.Paddings[1] - container.Paddings[3] - container.Margins[1] - container.Margins[3] - container.BorderWidths[1] - container.BorderWidths[3];
						if (newWidth < 0)
							newWidth = 0;
					}
					else if (pixValue.PrimitiveType != CssPrimitiveType.Ident)
					{
						newWidth = ((CssPrimitiveValue)value).GetFloatValueEx();
						if (newWidth < 0) newWidth = -1f;
					}
				}
				float newHeight = -1f;
				value = style.GetPropertyCssValue("height");
				if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
				{
					CssPrimitiveValue pixValue = (CssPrimitiveValue)value;
					// Same rules as width, using ChildSize.Height and entries 0 and 2.
					if (pixValue.PrimitiveType == CssPrimitiveType.Percentage)
					{
						newHeight = (float)(Container.ChildSize.Height * pixValue.GetFloatValue(CssPrimitiveType.Percentage));
						newHeight = newHeight / 100;
						if (!container.IsEmpty)
							newHeight = newHeight - container.Paddings[0] - container.Paddings[2] - container.Margins[0] - container.Margins[2] - container.BorderWidths[0] - container.BorderWidths[2];
						if (newHeight < 0)
							newHeight = 0;
					}
					else if (pixValue.PrimitiveType != CssPrimitiveType.Ident)
					{
						newHeight = ((CssPrimitiveValue)value).GetFloatValueEx();
						if (newHeight < 0) newHeight = -1f;
					}
				}
				ImageInfo image = urlImage.GetImage(RenderContext.ImageService);
				// With no image or stream the size is empty and imageBounds stays empty, so
				// measurement is retried next time.
				if (image == null || image.Stream == null)
				{
					return SizeF.Empty;
				}
				SizeF imgSize;
				using (var stream = image.Stream)
				{
					try
					{
						imgSize = ImageHelper.GetDimensions(stream);
					}
					catch (NotSupportedException)
					{
						return SizeF.Empty;
					}
				}

				// Each axis falls back to the intrinsic size on its own; giving only a width does
				// not rescale the height.
				if (newWidth == -1)
					newWidth = imgSize.Width;

				if (newHeight == -1)
					newHeight = imgSize.Height;

				imageBounds.Width = newWidth;
				imageBounds.Height = newHeight;
				// Provisional; replaced by the full box height after the margins are added.
				Baseline = imageBounds.Height;

				padding.Height += imageBounds.Height;
				padding.Width += imageBounds.Width;

				float paddingBottom = 0;
				value = style.GetPropertyCssValue("padding-bottom");
				if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
				{
					paddingBottom = ((CssPrimitiveValue)value).GetFloatValueEx();
					if (paddingBottom < 0f) paddingBottom = 0;
				}
				float paddingRight = 0;
				value = style.GetPropertyCssValue("padding-right");
				if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
				{
					paddingRight = ((CssPrimitiveValue)value).GetFloatValueEx();
					if (paddingRight < 0f) paddingRight = 0;
				}
				padding.Width += paddingRight;
				padding.Height += paddingBottom;

				paddingBottom = 0;
				paddingRight = 0;
				borderStyle = style.GetPropertyValue("border-bottom-style");
				if (!("none".Equals(borderStyle, StringComparison.InvariantCultureIgnoreCase) || "hidden".Equals(borderStyle, StringComparison.InvariantCultureIgnoreCase)))
				{
					value = style.GetPropertyCssValue("border-bottom-width");
					if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
					{
						paddingBottom = ((CssPrimitiveValue)value).GetFloatValueEx();
						if (paddingBottom < 0f) paddingBottom = 0;
					}
				}
				borderStyle = style.GetPropertyValue("border-right-style");
				if (!("none".Equals(borderStyle, StringComparison.InvariantCultureIgnoreCase) || "hidden".Equals(borderStyle, StringComparison.InvariantCultureIgnoreCase)))
				{
					value = style.GetPropertyCssValue("border-right-width");
					if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
					{
						paddingRight = ((CssPrimitiveValue)value).GetFloatValueEx();
						if (paddingRight < 0) paddingRight = 0f;
					}
				}
				padding.Width += paddingRight;
				padding.Height += paddingBottom;

				newHeight = 0f;
				newWidth = 0f;
				value = style.GetPropertyCssValue("margin-bottom");
				if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
				{
					newHeight = ((CssPrimitiveValue)value).GetFloatValueEx();
				}
				value = style.GetPropertyCssValue("margin-right");
				if (value != null && value.CssValueType == CssValueType.PrimitiveValue)
				{
					newWidth = ((CssPrimitiveValue)value).GetFloatValueEx();
				}
				// Final size is the far margin plus padding.Right or padding.Bottom. Example:
				// margins 5, borders 1, paddings 2, image 100×50 gives padding.X 5, Width
				// 1+2+100+2+1 = 106, Right 111, so the box is 116 wide and imageBounds starts at
				// (8, 8). maxSize is only reused as scratch.
				maxSize.Height = newHeight + padding.Bottom;
				maxSize.Width = newWidth + padding.Right;
				SetSize(maxSize);

				// Baseline is the full height, so LineBox puts the bottom margin edge on the
				// line's baseline.
				Baseline = maxSize.Height;
			}
			return Size;
		}

		public override void Draw(GraphicsRenderContext context, RenderContent content)
		{
			var style = ComputedStyle();
			RectangleF bounds = new RectangleF(Location, Size);
			if (style != null)
			{
				RectangleF imageRect = new RectangleF(bounds.X + imageBounds.X, bounds.Y + imageBounds.Y, imageBounds.Width, imageBounds.Height);
				var iContext = context.Canvas as IDrawingCanvasEx;
				// A hyperlink area is emitted only when the canvas supports actions and the parent
				// is a LinkBox; its position adds Container.Parent.CurrentOffset to the image
				// rectangle.
				if (iContext != null && Container is LinkBox)
				{
					var pt = new PointF(Container.Parent.CurrentOffset.X + imageRect.Location.X,
										Container.Parent.CurrentOffset.Y + imageRect.Location.Y);

					iContext.RenderAction(new HyperlinkAction2(((LinkBox)Container).Href),
						new RectangleF(pt, imageRect.Size), 0);
				}

				// The picture is fetched again and stretched to imageRect, which is the CSS size
				// when one was given.
				var img = urlImage.GetImage(RenderContext.ImageService);
				if (img != null && img.Stream != null)
				{
					using (var image = context.Canvas.CreateImage(img))
					{
						context.Canvas.DrawImage(image,
							imageRect.X,
							imageRect.Y,
							imageRect.Width,
							imageRect.Height,
							100f);
					}
				}
			}
			// The border painter gets the image rectangle, not the whole box, and runs even when
			// no style resolves.
			RectangleF borderBounds = bounds;
			borderBounds.X += imageBounds.X;
			borderBounds.Y += imageBounds.Y;
			borderBounds.Size = imageBounds.Size;
			BoxBorderPainter boxDrawer = new BoxBorderPainter(container, borderBounds, context.Canvas, true, true);
			boxDrawer.ProcessDrawBorders();
		}

		public override void FillInteractivityMap(IHasActionsMap hasActionsMap, ILayoutArea area)
		{
			base.FillInteractivityMap(hasActionsMap, area);
			// Adds just the image rectangle on top of what the base class registers.
			RectangleF bounds = new RectangleF(Location, Size);
			RectangleF rect = new RectangleF(bounds.X + imageBounds.X, bounds.Y + imageBounds.Y, imageBounds.Width, imageBounds.Height);
			AddInteractiveArea(hasActionsMap, area, rect);
		}
	}
}
