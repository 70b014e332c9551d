/*
 * Lays out and paints a single inline image, working in twips. OnMeasure reads the computed CSS
 * margins, borders, padding, width and height. It takes any dimension left unset from the image's
 * own size and records two rectangles relative to the box origin: the border area and the content
 * area where the picture goes. The outer size passed to SetSize also adds the right and bottom
 * margins. Draw scales the image into the content area and strokes borders from the BoxInfo built
 * at construction, so it relies on OnMeasure having filled the content area first.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
	internal class ImageBox : Box
	{
		#region Constructor
		/// <summary>
		/// Supplies the image source and the bitmap; Src reports an empty string when it is null.
		/// </summary>
		private ImageContentRange mImageRange;
		private BoxInfo _boxInfo;
		public ImageBox(ImageContentRange imageRange, IContainer container, BoxType type)
			: base(imageRange, container, type)
		{
			mImageRange = imageRange;
			// Edge widths, colours and styles are captured once from the computed style here; the
			// percentage sizing in OnMeasure and all border drawing in Draw read this snapshot.
			_boxInfo = new BoxInfo(ComputedStyle(), this);
		}
		#endregion

		#region Fields
		// size of content box (without padding!)
		private RectangleF mContentArea = Rectangle.Empty;

		// size of border box - takes padding into account
		private RectangleF mBorderArea = Rectangle.Empty;
		#endregion

        /// <summary>
        /// Each call asks the range for the image through the given locator: OnMeasure passes the
        /// measuring context's locator and Draw passes the one from the content's formatted text.
        /// </summary>
        public Image GetImage(GrapeCity.QuaveRen.Extensibility.ResourceLocator resourceLocator)
        {
            return mImageRange.GetImage(resourceLocator);
        }

		
		#region Properties
		internal string Src
		{
			get
			{
				if (mImageRange == null)
					return String.Empty;
				else
					return mImageRange.Src;
			}
		}

		#endregion
			/// <summary>
		/// Measures a box:
		/// - height of a box
		/// - width of a box
		/// </summary>
		/// <param name="context"></param>
		/// <param name="maxSize"></param>
		/// <returns>total size of a box (with all chilren boxes)
		/// </returns>
		protected override SizeF OnMeasure(FormattedTextContext context, SizeF maxSize)
		{
			// The whole computation runs only while the content area is empty; RectangleF counts a
			// zero or negative width or height as empty, so once an image measures to a positive
			// size, later calls just return the stored Size.
			if (mContentArea.IsEmpty)
			{
				ICssStyleDeclaration style = ComputedStyle();
				SizeF resultValue = SizeF.Empty;
				Single topOfset = 0;
				Single leftOfset = 0;

				//calculate the upper leftmost corner of the image.
				ICssValue offsetValue = style.GetPropertyCssValue("margin-top");
				if (offsetValue != null && offsetValue.CssValueType == CssValueType.PrimitiveValue)
				{
					// Margins are not clamped, so a negative margin-top moves the box up.
					topOfset = ((CssPrimitiveValue)offsetValue).ToTwips();
				}

				offsetValue = style.GetPropertyCssValue("margin-left");
				if (offsetValue != null && offsetValue.CssValueType == CssValueType.PrimitiveValue)
				{
					leftOfset = ((CssPrimitiveValue)offsetValue).ToTwips();
				}

				// The border area starts after the top and left margins; its Width and Height
				// accumulate from there, so its Right and Bottom end up as margin plus border,
				// padding and content.
				mBorderArea.X = leftOfset;
				mBorderArea.Y = topOfset;

				//calculate the position of the content (border & padding set).
				mContentArea.Location = mBorderArea.Location;

				topOfset = 0;
				leftOfset = 0;

				//Calculate margin + Border set.
				String border = style.GetPropertyValue("border-top-style");
				// A border takes space only when its style is neither none nor hidden (compared
				// case-insensitively); negative widths become zero.
				if (String.Compare(border, "none", true, System.Globalization.CultureInfo.InvariantCulture) != 0
					&& String.Compare(border, "hidden", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
				{
					offsetValue = style.GetPropertyCssValue("border-top-width");
					if (offsetValue != null && offsetValue.CssValueType == CssValueType.PrimitiveValue)
					{
						topOfset = ((CssPrimitiveValue)offsetValue).ToTwips();
						if (topOfset < 0)
							topOfset = 0;
					}
				}

				border = style.GetPropertyValue("border-left-style");
				if (String.Compare(border, "none", true, System.Globalization.CultureInfo.InvariantCulture) != 0
					&& String.Compare(border, "hidden", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
				{
					offsetValue = style.GetPropertyCssValue("border-left-width");
					if (offsetValue != null && offsetValue.CssValueType == CssValueType.PrimitiveValue)
					{
						leftOfset = ((CssPrimitiveValue)offsetValue).ToTwips();
						if (leftOfset < 0)
							leftOfset = 0;
					}
				}

				// The content origin moves past the left and top border.
				mContentArea.X += leftOfset;
				mContentArea.Y += topOfset;

				// Assigned rather than added because the border is the first contribution to the
				// border-box size.
				mBorderArea.Height = topOfset;
				mBorderArea.Width = leftOfset;

				topOfset = 0;
				offsetValue = style.GetPropertyCssValue("padding-top");
				if (offsetValue != null && offsetValue.CssValueType == CssValueType.PrimitiveValue)
				{
					topOfset = ((CssPrimitiveValue)offsetValue).ToTwips();
					if (topOfset < 0) topOfset = 0;
				}

				leftOfset = 0;
				offsetValue = style.GetPropertyCssValue("padding-left");
				if (offsetValue != null && offsetValue.CssValueType == CssValueType.PrimitiveValue)
				{
					leftOfset = ((CssPrimitiveValue)offsetValue).ToTwips();
					if (leftOfset < 0) leftOfset = 0;
				}

				// Contents's origin point corresponds with a parents point plus padding's width.
				// block's margin doesn't shift his contents.
				mContentArea.X += leftOfset;
				// For example, margin-left 100, border-left 20 and padding-left 40 twips put the
				// content at X = 160, while the border area stays at X = 100 with a Width of 60 so
				// far.
				mContentArea.Y += topOfset;

				// calculate of border Area
				mBorderArea.Height += topOfset;
				mBorderArea.Width += leftOfset;

				// obtaining of content size from image, in order to have an ability to improvise on border and padding values.
				float specific_width = -1;
				// -1 marks a dimension to be taken from the image; an explicit negative length is
				// also turned into -1 below.
				offsetValue = style.GetPropertyCssValue("width");
				if(offsetValue != null && offsetValue.CssValueType == CssValueType.PrimitiveValue)
				{
					CssPrimitiveValue primitiveValue = (CssPrimitiveValue)offsetValue;
					if (primitiveValue.PrimitiveType == CssPrimitiveType.Percentage)
					{
						// A percentage is taken of the container's child width, then this box's
						// horizontal margins, borders and paddings are subtracted and the result
						// is clamped at zero; e.g. 50% of 9000 with 600 of edges gives 3900.
						specific_width = (float)(Container.ChildSize.Width * primitiveValue.GetFloatValue(CssPrimitiveType.Percentage));
						specific_width /= 100;
						if(!_boxInfo.IsEmpty)
							specific_width -= _boxInfo.MarginWidths[(int)Edge.LEFT] + _boxInfo.MarginWidths[(int)Edge.RIGHT] +
								_boxInfo.BorderWidths[(int)Edge.LEFT] + _boxInfo.BorderWidths[(int)Edge.RIGHT] +
								_boxInfo.PaddingWidths[(int)Edge.LEFT] + _boxInfo.PaddingWidths[(int)Edge.RIGHT];
						
                        if (specific_width < 0)
                            specific_width = 0;
					}
					else if (primitiveValue.PrimitiveType != CssPrimitiveType.Ident)
					{
						// Any other non-keyword primitive is read as a length in twips; keywords
						// leave the -1.
						specific_width = ((CssPrimitiveValue)offsetValue).ToTwips();
						if (specific_width < 0)
							specific_width = -1;

                    }
				}

				// Height follows the same rules, using the container's child height and the top
				// and bottom edges.
				float specific_height = -1;
				offsetValue = style.GetPropertyCssValue("height");
				if (offsetValue != null && offsetValue.CssValueType == CssValueType.PrimitiveValue)
				{
					CssPrimitiveValue primitiveValue = (CssPrimitiveValue)offsetValue;
					if (primitiveValue.PrimitiveType == CssPrimitiveType.Percentage)
					{
						specific_height = (float)(Container.ChildSize.Height * primitiveValue.GetFloatValue(CssPrimitiveType.Percentage));
						specific_height /= 100;
						if(!_boxInfo.IsEmpty)
							specific_height -= _boxInfo.MarginWidths[(int)Edge.TOP] + _boxInfo.MarginWidths[(int)Edge.BOTTOM] +
								_boxInfo.BorderWidths[(int)Edge.TOP] + _boxInfo.BorderWidths[(int)Edge.BOTTOM] +
								_boxInfo.PaddingWidths[(int)Edge.TOP] + _boxInfo.PaddingWidths[(int)Edge.BOTTOM];						

						if (specific_height < 0)
							specific_height = 0;
					}
					else if (primitiveValue.PrimitiveType != CssPrimitiveType.Ident)
					{
						specific_height = ((CssPrimitiveValue)offsetValue).ToTwips();
						if (specific_height < 0)
							specific_height = -1;
					}
				}

				// GetBounds reports the unit of the returned rectangle through gu, and that unit
				// picks the conversion to twips below.
				GraphicsUnit gu = GraphicsUnit.Point;

				Image image = GetImage(context.ResourceLocator);
				RectangleF rect = image.GetBounds(ref gu);

				// Points convert at 20 twips each, so a 36 pt wide image becomes 720 twips.
				if (gu == GraphicsUnit.Point)
				{
					if (specific_width == -1)
						specific_width = rect.Width * 20F;
					if (specific_height == -1)
						specific_height = rect.Height * 20F;
				}
				else if (gu == GraphicsUnit.Pixel)
				{
					// Pixels convert through the image resolution at 1440 twips per inch, so 96 px
					// at 96 dpi gives 1440 twips.
					if (specific_width == -1)
						specific_width = rect.Width * 1440F / image.HorizontalResolution;
					if (specific_height == -1)
						specific_height = rect.Height * 1440F / image.VerticalResolution;
				}
				else
				{
					// For any other unit, the image's pixel Width and Height are used with its
					// resolution.
					if (specific_width == -1)
						specific_width = image.Width * 1440 / image.HorizontalResolution;
					if (specific_height == -1)
						specific_height = image.Height * 1440 / image.VerticalResolution;
				}

				// An explicit size wins on each axis separately, so only an unset axis comes from
				// the image and the aspect ratio is not preserved.
				mContentArea.Width = specific_width;
				mContentArea.Height = specific_height;

				// Temporary; it is overwritten at the end with the full outer height.
				Baseline = mContentArea.Height;

				// The border area now spans the left and top border and padding plus the content.
				mBorderArea.Height += mContentArea.Height;
				mBorderArea.Width += mContentArea.Width;

				//Calculate padding + Border height & width.
				topOfset = 0;

				offsetValue = style.GetPropertyCssValue("padding-bottom");
				if (offsetValue != null && offsetValue.CssValueType == CssValueType.PrimitiveValue)
				{
					topOfset = ((CssPrimitiveValue)offsetValue).ToTwips();
					if (topOfset < 0) topOfset = 0;
				}

				leftOfset = 0;
				offsetValue = style.GetPropertyCssValue("padding-right");
				if (offsetValue != null && offsetValue.CssValueType == CssValueType.PrimitiveValue)
				{
					leftOfset = ((CssPrimitiveValue)offsetValue).ToTwips();
					if (leftOfset < 0) leftOfset = 0;
				}

				// Right and bottom padding and borders below use the same clamping as the top and
				// left ones.
				mBorderArea.Width += leftOfset;
				mBorderArea.Height += topOfset;

				// BORDER
				topOfset = 0;
				leftOfset = 0;

				//Calculate margin + Border set.
				border = style.GetPropertyValue("border-bottom-style");
				if (String.Compare(border, "none", true, System.Globalization.CultureInfo.InvariantCulture) != 0
					&& String.Compare(border, "hidden", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
				{
					offsetValue = style.GetPropertyCssValue("border-bottom-width");
					if (offsetValue != null && offsetValue.CssValueType == CssValueType.PrimitiveValue)
					{
						topOfset = ((CssPrimitiveValue)offsetValue).ToTwips();
						if (topOfset < 0)
							topOfset = 0;
					}
				}

				border = style.GetPropertyValue("border-right-style");
				if (String.Compare(border, "none", true, System.Globalization.CultureInfo.InvariantCulture) != 0
					&& String.Compare(border, "hidden", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
				{
					offsetValue = style.GetPropertyCssValue("border-right-width");
					if (offsetValue != null && offsetValue.CssValueType == CssValueType.PrimitiveValue)
					{
						leftOfset = ((CssPrimitiveValue)offsetValue).ToTwips();
						if (leftOfset < 0)
							leftOfset = 0;
					}
				}

				mBorderArea.Width += leftOfset;
				mBorderArea.Height += topOfset;

				// Right and Bottom include the top and left margins held in X and Y, so the result
				// so far runs from the box origin to the outer border edge.
				resultValue.Height = mBorderArea.Bottom;
				resultValue.Width = mBorderArea.Right;
				//Calculate of margin height & width.
				topOfset = 0;
				leftOfset = 0;

				// Right and bottom margins are added only to the result, never to the border area,
				// and are not clamped; e.g. 100 + 20 + 40 + 1440 + 40 + 20, plus a margin-right of
				// 100, gives a width of 1760.
				offsetValue = style.GetPropertyCssValue("margin-bottom");

				if (offsetValue != null && offsetValue.CssValueType == CssValueType.PrimitiveValue)
					topOfset = ((CssPrimitiveValue)offsetValue).ToTwips();

				offsetValue = style.GetPropertyCssValue("margin-right");
				if (offsetValue != null && offsetValue.CssValueType == CssValueType.PrimitiveValue)
					leftOfset = ((CssPrimitiveValue)offsetValue).ToTwips();

				resultValue.Height += topOfset;
				resultValue.Width += leftOfset;

				// The baseline is set to the full outer height, so a LineBox aligning baselines
				// puts the bottom of this box on the line baseline.
				SetSize(resultValue);
				Baseline = resultValue.Height;
			}
			return Size;
		}

		/// <summary>
		/// Positions come from Location plus the offsets stored by OnMeasure. With a null style the
		/// picture is skipped, but borders are still drawn.
		/// </summary>
		public override void Draw(IGraphicsRenderContext context, FormattedTextContentRange content)
		{
			ICssStyleDeclaration style = ComputedStyle();

			RectangleF rect = new RectangleF(Location, Size);

			if (style != null)
			{
				ICssValue backgroundColor = style.GetPropertyCssValue("background-color");
				Color backgroundColorValue = Color.Transparent;
				Color color = SystemColors.ControlText;

				if (backgroundColor != null)
					backgroundColorValue = ContainingBlock.ColorFromCss(backgroundColor);

				RectangleF rectContent = new RectangleF(
					rect.X + mContentArea.X,
					rect.Y + mContentArea.Y,
					mContentArea.Width, mContentArea.Height);

				// The canvas wrapper is disposed right after the bitmap is stretched into the
				// content rectangle.
				using (ImageEx image = context.Canvas.CreateImage(GetImage(content.FormattedText.FormattedTextContext.ResourceLocator)))
				{
					context.Canvas.DrawImage(
						image,
						rectContent.X, rectContent.Y,
						rectContent.Width, rectContent.Height);
				}
			}

			// Border lines are placed around the content rectangle, using the widths, colours and
			// styles from the BoxInfo snapshot.
			RectangleF tmp = rect;
			tmp.X += mContentArea.X;
			tmp.Y += mContentArea.Y;
			tmp.Size = mContentArea.Size;

			PointF from = PointF.Empty;
			PointF to = PointF.Empty;

            //draw border
            float y = _boxInfo.BorderWidths[(int)Edge.TOP];
			// Each edge is drawn only when its width is positive; the top line sits one border
			// width above the content top and the bottom line one border width below the content
			// bottom.
			if (y > 0)
			{
				from.X = tmp.X;
				from.Y = tmp.Y - y;
				to.X = tmp.Right;
				to.Y = tmp.Y - y;

                Utils.DrawingHelper.DrawTopBorder(from, to, y, _boxInfo.BorderColors[(int)Edge.TOP], _boxInfo.BorderStyles[(int)Edge.TOP], context.Canvas, true);
			}

			y = _boxInfo.BorderWidths[(int)Edge.BOTTOM];
			if (y > 0)
			{
				from.X = tmp.X;
				from.Y = tmp.Bottom + y;
				to.X = tmp.Right;
				to.Y = tmp.Bottom + y;

                Utils.DrawingHelper.DrawBottomBorder(from, to, y, _boxInfo.BorderColors[(int)Edge.BOTTOM], _boxInfo.BorderStyles[(int)Edge.BOTTOM], context.Canvas, true);
			}

			// The left and right lines run the content height along the content's left and right
			// edges.
			y = _boxInfo.BorderWidths[(int)Edge.LEFT];
			if (y > 0)
			{
				from.X = tmp.X;
				from.Y = tmp.Y;
				to.X = tmp.X;
				to.Y = tmp.Bottom;

                Utils.DrawingHelper.DrawLeftBorder(from, to, y, _boxInfo.BorderColors[(int)Edge.LEFT], _boxInfo.BorderStyles[(int)Edge.LEFT], context.Canvas, true);
			}

			y = _boxInfo.BorderWidths[(int)Edge.RIGHT];
			if (y > 0)
			{
				from.X = tmp.Right;
				from.Y = tmp.Y;
				to.X = tmp.Right;
				to.Y = tmp.Bottom;

                Utils.DrawingHelper.DrawRightBorder(from, to, y, _boxInfo.BorderColors[(int)Edge.RIGHT], _boxInfo.BorderStyles[(int)Edge.RIGHT], context.Canvas, true);
			}
		}
	}
}
