/*
 * Measures and draws an inline image inside formatted text, laid out with the CSS box model in
 * twips. OnMeasure reads the computed style's margins, borders, padding and width/height, loads
 * the image to get its natural size, and stores two rectangles relative to the box origin: the
 * content area where the picture goes and the border area around it. Draw and FillInteractivityMap
 * depend on that stored content area, so measuring must come first. Draw then paints the image,
 * registers any enclosing hyperlink, adds accessibility tags and draws the borders.
 */
using System;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.Layout;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
	internal class ImageBox : Box
	{
		/// <summary>
		/// Source of the image data and its Src; may be null, which Src treats as an empty string.
		/// </summary>
		private ImageContentRange mImageRange;
		/// <summary>
		/// Resolved margin, border and padding widths, used to shrink percentage sizes and to draw
		/// the borders.
		/// </summary>
		private BoxInfo _boxInfo;
		/// <summary>
		/// Image rectangle relative to the box origin, offset by left/top margin, border and
		/// padding. While it is empty, OnMeasure recomputes everything.
		/// </summary>
		private RectangleF mContentArea = RectangleF.Empty;
		/// <summary>
		/// Starts at the left/top margin offset and grows through border, padding and content to
		/// the outer border edge on the right and bottom.
		/// </summary>
		private RectangleF mBorderArea = RectangleF.Empty;

		#region Constructors
		public ImageBox(ImageContentRange imageRange, IContainer container, BoxType type, CreateBoxContext context)
			: base(imageRange, container, type, context)
		{
			this.mImageRange = imageRange;

            this._boxInfo = new BoxInfo(ComputedStyle(), this);
		}
		#endregion

		#region Properties
		internal string Src
		{
			get
			{
				if (this.mImageRange == null)
					return string.Empty;
				return mImageRange.Src;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// The image is a single unit, so any box taller than the available height is reported as
		/// needing a split.
		/// </summary>
		public override bool ForceToSplit(float maxHeight)
		{
			if (this.Size.Height > maxHeight)
				return true;
			return false;
		}

		/// <summary>
		/// The result is cached in mContentArea. RectangleF.IsEmpty is true when the width or
		/// height is zero or less, so an image that measured to zero size, or failed to load, is
		/// measured again on the next call.
		/// </summary>
		protected override SizeF OnMeasure(SizeF maxSize)
		{
			if (this.mContentArea.IsEmpty)
			{
				ICssStyleDeclaration style = ComputedStyle();
                SizeF autoResize = SizeF.Empty;
				//Take in mind margin and border for border
				float lMarginTop = 0.0f, lMarginLeft = 0.0f;
				ICssValue lMargin = style.GetPropertyCssValue("margin-top");
				if (lMargin != null && lMargin.CssValueType == CssValueType.PrimitiveValue)
					lMarginTop = ((CssPrimitiveValue)lMargin).ToTwips();

				lMargin = style.GetPropertyCssValue("margin-left");				
				if (lMargin != null && lMargin.CssValueType == CssValueType.PrimitiveValue)
					lMarginLeft = ((CssPrimitiveValue)lMargin).ToTwips();

				// Margins are not clamped at zero, unlike the border and padding values below.
				this.mBorderArea.X = lMarginLeft;
				this.mBorderArea.Y = lMarginTop;
				this.mContentArea.Location = this.mBorderArea.Location;

				float borderTopWidth = 0, borderLeftWidth = 0;
				// A border width counts only when its style is neither "none" nor "hidden".
				// Negative widths are clamped to zero.
				string value = style.GetPropertyValue("border-top-style");
				if (!"none".Equals(value, StringComparison.InvariantCultureIgnoreCase) &&
					!"hidden".Equals(value, StringComparison.InvariantCultureIgnoreCase))
				{
					lMargin = style.GetPropertyCssValue("border-top-width");
					if (lMargin != null && lMargin.CssValueType == CssValueType.PrimitiveValue)
					{
						borderTopWidth = ((CssPrimitiveValue)lMargin).ToTwips();
						if (borderTopWidth < 0)
							borderTopWidth = 0.0f;
					}
				}
				value = style.GetPropertyValue("border-left-style");
				if (!"none".Equals(value, StringComparison.InvariantCultureIgnoreCase) &&
					!"hidden".Equals(value, StringComparison.InvariantCultureIgnoreCase))
				{
					lMargin = style.GetPropertyCssValue("border-left-width");
					if (lMargin != null && lMargin.CssValueType == CssValueType.PrimitiveValue)
					{
						borderLeftWidth = ((CssPrimitiveValue)lMargin).ToTwips();
						if (borderLeftWidth < 0)
							borderLeftWidth = 0.0f;
					}
				}
				// For now the border area's Width and Height hold only the left/top border and
				// padding. The content size and the right/bottom parts are added later.
				this.mContentArea.X += borderLeftWidth;
				this.mContentArea.Y += borderTopWidth;
				this.mBorderArea.Height = borderTopWidth;
				this.mBorderArea.Width = borderLeftWidth;


				float paddingTop = 0.0f, paddingLeft = 0.0f;
				lMargin = style.GetPropertyCssValue("padding-top");
				if (lMargin != null && lMargin.CssValueType == CssValueType.PrimitiveValue)
				{
					paddingTop = ((CssPrimitiveValue)lMargin).ToTwips();
					if (paddingTop < 0)
						paddingTop = 0.0f;
				}

				lMargin = style.GetPropertyCssValue("padding-left");
				if (lMargin != null && lMargin.CssValueType == CssValueType.PrimitiveValue)
				{
					paddingLeft = ((CssPrimitiveValue)lMargin).ToTwips();
					if (paddingLeft < 0)
						paddingLeft = 0.0f;
				}
				this.mContentArea.X += paddingLeft;
				this.mContentArea.Y += paddingTop;

				this.mBorderArea.Height += paddingTop;
				this.mBorderArea.Width += paddingLeft;


				// -1 means no usable CSS size was given, so the image's natural dimension is used
				// further down.
				float width = -1, height = -1;
				ICssValue widthValue = style.GetPropertyCssValue("width");
				if (widthValue != null && widthValue.CssValueType == CssValueType.PrimitiveValue)
				{
					CssPrimitiveValue widthPrimitiveValue = (CssPrimitiveValue)widthValue;
					// Example: a ChildSize width of 2000 at 50% gives 2000 * 50 / 100 = 1000. The
					// margin, border and padding entries 1 and 3 from _boxInfo are then
					// subtracted, and the result is clamped at 0.
					if (widthPrimitiveValue.PrimitiveType == CssPrimitiveType.Percentage)
					{
						var size = Container.ChildSize;
						width = (float)(size.Width * widthPrimitiveValue.GetFloatValue(CssPrimitiveType.Percentage));
						width = width / 100;

						if (!_boxInfo.IsEmpty)
							width -= _boxInfo.MarginWidths[3] + _boxInfo.MarginWidths[1] +
									 _boxInfo.BorderWidths[3] + _boxInfo.BorderWidths[1] +
									 _boxInfo.PaddingWidths[3] + _boxInfo.PaddingWidths[1];

						if (width < 0)
							width = 0;
					}
					else if (widthPrimitiveValue.PrimitiveType != CssPrimitiveType.Ident)
					{
						width = ((CssPrimitiveValue)widthValue).ToTwips();

						if (width < 0)
							width = -1;
					}
				}

				ICssValue heightValue = style.GetPropertyCssValue("height");
				if (heightValue != null && heightValue.CssValueType == CssValueType.PrimitiveValue)
				{
					CssPrimitiveValue heightPrimitiveValue = (CssPrimitiveValue)heightValue;
					// Same percentage calculation as for width, against ChildSize height,
					// subtracting entries 0 and 2.
					if (heightPrimitiveValue.PrimitiveType == CssPrimitiveType.Percentage)
					{
						var size = Container.ChildSize;
						height = (float)(size.Height * heightPrimitiveValue.GetFloatValue(CssPrimitiveType.Percentage));
						height = height / 100;

						if (!_boxInfo.IsEmpty)
							height -= _boxInfo.MarginWidths[0] + _boxInfo.MarginWidths[2] +
									  _boxInfo.BorderWidths[0] + _boxInfo.BorderWidths[2] +
									  _boxInfo.PaddingWidths[0] + _boxInfo.PaddingWidths[2];

						if (height < 0)
							height = 0;
					}
					else if (heightPrimitiveValue.PrimitiveType != CssPrimitiveType.Ident)
					{
						height = ((CssPrimitiveValue)heightValue).ToTwips();
						if (height < 0)
							height = -1;
					}
				}

				// Without an image stream, or with a format ImageHelper cannot read, the measured
				// size is empty.
				var lImage = this.mImageRange.GetImage(this.Context.ImageService);
				if (lImage == null || lImage.Stream == null)
					return SizeF.Empty;

				//Now obtain the image size. We need this for the case where the image is scalable.
				using (Stream stream = lImage.Stream)
				{
					SizeF lImageSize;
					try
					{
						lImageSize = ImageHelper.GetDimensions(stream);
					}
					catch (System.NotSupportedException)
					{
						return SizeF.Empty;
					}
					// CSS width and height are applied independently. If only one is given, the
					// other takes the natural dimension, so the aspect ratio is not kept.
					if (width == -1)
						width = lImageSize.Width;
					if (height == -1)
						height = lImageSize.Height;

					this.mContentArea.Width = width;
					this.mContentArea.Height = height;
					this.Baseline = this.mContentArea.Height;

					this.mBorderArea.Height += this.mContentArea.Height;
					this.mBorderArea.Width += this.mContentArea.Width;


					float paddingBottom = 0.0f, paddingRight = 0.0f;
					lMargin = style.GetPropertyCssValue("padding-bottom");
					if (lMargin != null && lMargin.CssValueType == CssValueType.PrimitiveValue)
					{
						paddingBottom = ((CssPrimitiveValue)lMargin).ToTwips();
						if (paddingBottom < 0)
							paddingBottom = 0.0f;
					}

					lMargin = style.GetPropertyCssValue("padding-right");
					if (lMargin != null && lMargin.CssValueType == CssValueType.PrimitiveValue)
					{
						paddingRight = ((CssPrimitiveValue)lMargin).ToTwips();
						if (paddingRight < 0)
							paddingRight = 0.0f;
					}

					this.mBorderArea.Width += paddingRight;
					this.mBorderArea.Height += paddingBottom;

					float borderBottom = 0.0f, borderRight = 0.0f;
					value = style.GetPropertyValue("border-bottom-style");
					if (!"none".Equals(value, StringComparison.InvariantCultureIgnoreCase) &&
						!"hidden".Equals(value, StringComparison.InvariantCultureIgnoreCase))
					{
						lMargin = style.GetPropertyCssValue("border-bottom-width");
						if (lMargin != null && lMargin.CssValueType == CssValueType.PrimitiveValue)
						{
							borderBottom = ((CssPrimitiveValue)lMargin).ToTwips();
							if (borderBottom < 0)
								borderBottom = 0.0f;
						}
					}
					value = style.GetPropertyValue("border-right-style");
					if (!"none".Equals(value, StringComparison.InvariantCultureIgnoreCase) &&
						!"hidden".Equals(value, StringComparison.InvariantCultureIgnoreCase))
					{
						lMargin = style.GetPropertyCssValue("border-right-width");
						if (lMargin != null && lMargin.CssValueType == CssValueType.PrimitiveValue)
						{
							borderRight = ((CssPrimitiveValue)lMargin).ToTwips();
							if (borderRight < 0)
								borderRight = 0.0f;
						}
					}

					this.mBorderArea.Width += borderRight;
					this.mBorderArea.Height += borderBottom;

					// Bottom and Right include the left/top margin held in the border area's X/Y.
					// Example: margin-left 10, border-left 20, padding-left 30, width 1000,
					// padding-right 30, border-right 20 gives Right = 10 + 20 + 30 + 1000 + 30 +
					// 20 = 1110.
					autoResize.Height = this.mBorderArea.Bottom;
					autoResize.Width = this.mBorderArea.Right;


					//Take in mind margin and border for not measured result
					float lMarginBottom = 0.0f, lMarginRight = 0.0f;
					lMargin = style.GetPropertyCssValue("margin-bottom");
					if (lMargin != null && lMargin.CssValueType == CssValueType.PrimitiveValue)
						lMarginBottom = ((CssPrimitiveValue)lMargin).ToTwips();

					lMargin = style.GetPropertyCssValue("margin-right");
					if (lMargin != null && lMargin.CssValueType == CssValueType.PrimitiveValue)
						lMarginRight = ((CssPrimitiveValue)lMargin).ToTwips();

					// Adding the right/bottom margins gives the full outer size. In the example
					// above, margin-right 10 makes the width 1120.
					autoResize.Height += lMarginBottom;
					autoResize.Width += lMarginRight;

					SetSize(autoResize);
					// Replaces the content-height baseline set earlier, so the box sits on its
					// outer bottom edge, margin included.
					Baseline = autoResize.Height;
					return this.Size;
				}
			}
			return this.Size;
		}

		public override void Draw(GraphicsRenderContext context, IBoxStatusContext content)
		{
			ICssStyleDeclaration style = ComputedStyle();
			// Box-relative offsets from OnMeasure are added to Location to get page coordinates.
			var box = new RectangleF(this.Location, Size);
            if (style != null)
            {
                // вычисляем фактическую область рисования с учётом границ и отступов
                var pt2 = new RectangleF(box.X + this.mContentArea.X, box.Y + this.mContentArea.Y, this.mContentArea.Width, this.mContentArea.Height);

				// On report canvases, a link-click area covering only the image content is
				// registered when the image is a direct child of a hyperlink box.
				if (context.Canvas is IReportDrawingCanvas reportDrawingCanvas)
				{
					if (this.Container is HyperLinkBox hyperLinkBox)
						reportDrawingCanvas.RenderAction(new HyperLinkActionImpl(hyperLinkBox.Href), pt2, content.CurrentPageNumber);
				}
				var lImage = mImageRange.GetImage(Context.ImageService);

				if (lImage != null && lImage.Stream != null)
				{
					// The alt attribute, possibly null, becomes the accessible description. Start
					// and end tags are emitted only on accessible canvases and wrap just the image
					// draw.
					var altText = Content.Element.Attributes["alt"]?.Value;
					if(context.Canvas is IAccessibleCanvas iac)
						iac.StartElement(new AccessibleImage(altText, pt2));
					using (var image = context.Canvas.CreateImage(lImage))
					{
						// The last argument is passed as 100, drawing the image at full value for
						// that parameter.
						context.Canvas.DrawImage(image, pt2.X, pt2.Y, pt2.Width, pt2.Height, 100f);
					}
					if(context.Canvas is IAccessibleCanvas iacEnd)
						iacEnd.EndElement();
				}
            }

			// Borders are drawn around the content rectangle even when the computed style is null
			// or the image failed to load.
			var bounds = box;
			bounds.X += this.mContentArea.X;
			bounds.Y += this.mContentArea.Y;
			bounds.Size = this.mContentArea.Size;
			
			var drawBordersManager = new DrawBordersManager(this._boxInfo, bounds, context.Canvas, true, true);
			drawBordersManager.ProcessDrawBorders();
		}

        /// <summary>
        /// Uses the same content rectangle as Draw, shifted by the caller's offset, so the
        /// interactive region matches the painted image and not its margins or borders.
        /// </summary>
        public override void FillInteractivityMap(IHasActionsMap hasActionsMap, ILayoutArea area, PointF offset)
        {
            base.FillInteractivityMap(hasActionsMap, area, offset);

            var box = new RectangleF(this.Location, Size);
            var rect = new RectangleF(box.X + mContentArea.X + offset.X, box.Y + mContentArea.Y + offset.Y, this.mContentArea.Width, this.mContentArea.Height);
            HandleInteractivity(hasActionsMap, area, rect);
        }

		#endregion
	}
}
