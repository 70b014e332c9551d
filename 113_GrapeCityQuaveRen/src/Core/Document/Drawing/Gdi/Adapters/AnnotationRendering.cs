using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Utility;
using GrapeCity.QuaveRen.Document.Section.Annotations;


namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Adapters
{
	internal interface IAnnotationRenderer
	{
		void Render(Graphics graphics, PointF location, bool printing, bool evaluation);
	}

	internal static class AnnotationRendererFactory
	{
		/// <summary>
		/// AnnotationImage must stay before AnnotationText, because ImageAnnotationRenderer
		/// requires AnnotationImage to derive from AnnotationText and the text case would otherwise
		/// catch images. A null or unlisted annotation falls to the discard arm and throws
		/// NotImplementedException.
		/// </summary>
		public static IAnnotationRenderer CreateRenderer(Annotation annotation)
		{
			return annotation switch
			{
				AnnotationArrow arrow => new AnnotationArrowRenderer(arrow),
				AnnotationBalloon balloon => new AnnotationBalloonRenderer(balloon),
				AnnotationCircle circle => new AnnotationCircleRenderer(circle),
				AnnotationImage image => new ImageAnnotationRenderer(image),
				AnnotationLine line => new LineAnnotationRenderer(line),
				AnnotationRectangle rect => new RectangleAnnotationRenderer(rect),
				AnnotationText text => new TextAnnotationRenderer<AnnotationText>(text),
				_ => throw new NotImplementedException(),
			};
		}
	}

	/// <summary>
	/// DotsPerInch is read from ReferenceDevice once, at construction. The base Render draws only
	/// the border.
	/// </summary>
	internal class AnnotationRendererBase<T> : IAnnotationRenderer where T : Annotation
	{
		protected PointF DotsPerInch;
		public T Annotation { get; private set; }

		public AnnotationRendererBase(T annotation)
		{
			if (annotation is null)
				throw new ArgumentNullException(nameof(annotation));
			Annotation = annotation;
			DotsPerInch = new PointF(ReferenceDevice.DotsPerInchX, ReferenceDevice.DotsPerInchY);
		}

		public virtual void Render(Graphics graphics, PointF location, bool printing, bool evaluation)
		{
			Annotation.Border.Render(graphics, location, printing);
		}
	}

	internal static class BorderRenderExtensions
	{
		/// <summary>
		/// Only circle and rectangle borders are drawn. Any other Border type, including null,
		/// draws nothing because type patterns never match null.
		/// </summary>
		public static void Render(this Border border, Graphics graphics, PointF location, bool printing)
		{
			switch (border)
			{
				case BorderCircle c:
					Render(c, graphics, location, printing);
					break;
				case BorderRectangle r:
					Render(r, graphics, location, printing);
					break;
			}
		}

		public static void Render(this BorderCircle border, Graphics graphics, PointF location, bool printing)
		{
			// Only Color.Empty skips the border. A transparent but named colour still goes on to
			// draw.
			if (border.Color == System.Drawing.Color.Empty)
				return;

			// The pen is 1/144 inch wide. When printing that is 100/144 ≈ 0.69 units; on a 96 dpi
			// screen it is ≈ 0.67 px.
			float borderLineWidth = DeviceUnits.InchesToDeviceX(graphics, 1F / 144F, printing);

			using (Pen borderPen = new Pen(border.Color, borderLineWidth))
			{
				RectangleF rectIn = border.Bounds;
				rectIn.Offset(location);
				rectIn = DeviceUnits.InchesToDevice(graphics, rectIn, printing);
				// The location is rounded up and the size truncated. For example, X 10.2 with
				// width 50.7 becomes X 11 with width 50.
				Rectangle rectOut = new Rectangle(Point.Ceiling(rectIn.Location), Size.Truncate(rectIn.Size));
				graphics.DrawEllipse(borderPen, rectOut);
			}
		}

		public static void Render(this BorderRectangle border, Graphics graphics, PointF location, bool printing)
		{
			if (border.Color == System.Drawing.Color.Empty)
				return;

			float borderLineWidth = DeviceUnits.InchesToDeviceX(graphics, 1F / 144F, printing);

			using (Pen borderPen = new Pen(border.Color, borderLineWidth))
			{
				borderPen.Alignment = PenAlignment.Right;

				RectangleF rectIn = border.Bounds;
				rectIn.Offset(location);
				rectIn = DeviceUnits.InchesToDevice(graphics, rectIn, printing);
				Rectangle rectOut = new Rectangle(Point.Ceiling(rectIn.Location), Size.Truncate(rectIn.Size));
				graphics.DrawRectangle(borderPen, rectOut);
			}
		}
	}

	internal class DeviceUnits
	{
		/// <summary>
		/// When printing, every conversion uses 100 units per inch whatever the Graphics DPI. For
		/// example, 1.5 in becomes 150 when printing and 144 on a 96 dpi screen.
		/// </summary>
		protected const float printingDeviceXAndY = 100;

		/// <summary>This method takes a Windows' Rectangle whose measurement are in inches and returns another Windows' Rectangle but whose values are in the device's graphic unit.</summary>
		/// <param name="rectIn">The rectangle in inches.</param>
		/// <returns>This returns the rectangle but whose values are in the device's graphic unit.</returns>
		public static RectangleF InchesToDevice(RectangleF rectIn)
		{
			return RectangleF.FromLTRB(rectIn.X * ReferenceDevice.DotsPerInchX, rectIn.Y
				* ReferenceDevice.DotsPerInchY, rectIn.Right *
				ReferenceDevice.DotsPerInchX, rectIn.Bottom *
				ReferenceDevice.DotsPerInchY);
		}

		/// <summary>This method takes a Windows' Rectangle whose measurement are in inches and returns another Windows' Rectangle but whose values are in the device's graphic unit.</summary>
		/// <param name="gRef">A handle to the graphics we're using in the report.</param>
		/// <param name="rectIn">The rectangle in inches.</param>
		/// <returns>This returns the rectangle but whose values are in the device's graphic unit.</returns>
		public static RectangleF InchesToDevice(Graphics gRef, RectangleF rectIn)
		{
			if (gRef is null)
				throw new ArgumentNullException(nameof(gRef));
			return RectangleF.FromLTRB(rectIn.X * gRef.DpiX, rectIn.Y * gRef.DpiY, rectIn.Right * gRef.DpiX,
				rectIn.Bottom * gRef.DpiY);
		}

		public static RectangleF InchesToDevice(RectangleF rectIn, bool printing)
		{
			return RectangleF.FromLTRB(rectIn.X * (printing ? printingDeviceXAndY : ReferenceDevice.DotsPerInchX), rectIn.Y * (printing ? printingDeviceXAndY : ReferenceDevice.DotsPerInchY), rectIn.Right *
				(printing ? printingDeviceXAndY : ReferenceDevice.DotsPerInchX), rectIn.Bottom * (printing ? printingDeviceXAndY : ReferenceDevice.DotsPerInchY));
		}
		public static RectangleF InchesToDevice(Graphics gRef, RectangleF rectIn, bool printing)
		{
			if (gRef is null)
				throw new ArgumentNullException(nameof(gRef));
			return RectangleF.FromLTRB(rectIn.X * (printing ? printingDeviceXAndY : gRef.DpiX), rectIn.Y * (printing ? printingDeviceXAndY : gRef.DpiY), rectIn.Right * (printing ? printingDeviceXAndY : gRef.DpiX), rectIn.Bottom * (printing ? printingDeviceXAndY : gRef.DpiY));
		}

		/// <summary>This method takes a Point whose measurement are in inches and returns another Point but whose values are in the device's graphic unit.</summary>
		/// <param name="ptIn">Point whose measurement is in inches.</param>
		/// <returns>Returns the Point whose values are in the device's graphic unit.</returns>
		public static PointF InchesToDevice(PointF ptIn, bool printing)
		{
			PointF ptOut = PointF.Empty;
			ptOut.X = ptIn.X * (printing ? printingDeviceXAndY : ReferenceDevice.DotsPerInchX);
			ptOut.Y = ptIn.Y * (printing ? printingDeviceXAndY : ReferenceDevice.DotsPerInchY);
			return ptOut;
		}

		/// <summary>This method takes a Point whose measurement are in inches and returns another Point but whose values are in the device's graphic unit.</summary>
		/// <param name="gRef">A handle to the graphics we're using in the report.</param>
		/// <param name="ptIn">Point whose measurement is in inches.</param>
		/// <returns>Returns the Point whose values are in the device's graphic unit.</returns>
		public static PointF InchesToDevice(Graphics gRef, PointF ptIn, bool printing)
		{
			if (gRef is null)
				throw new ArgumentNullException(nameof(gRef));
			PointF ptOut = PointF.Empty;

			ptOut.X = ptIn.X * (printing ? printingDeviceXAndY : gRef.DpiX);
			ptOut.Y = ptIn.Y * (printing ? printingDeviceXAndY : gRef.DpiY);
			return ptOut;
		}

		/// <summary>This method takes a float value in inches and converts it to a value in the device's graphic units.</summary>
		/// <param name="floatVal">The float we're to convert.</param>
		/// <returns>This returns a value that is now in the device's graphic units.</returns>
		public static int InchesToDevice(float floatVal, bool printing)
		{
			// Convert.ToInt32 rounds half to even, so 0.125 in × 100 = 12.5 becomes 12. Values
			// beyond the Int32 range throw OverflowException. Only the X resolution is used.
			return Convert.ToInt32(floatVal * (printing ? printingDeviceXAndY : ReferenceDevice.DotsPerInchX));
		}

		/// <summary>This method takes a Point whose measurement are in inches and returns another Point but whose values are in the device's graphic unit.</summary>
		/// <param name="ptIn">Point whose measurement is in inches.</param>
		/// <returns>Returns the Point whose values are in the device's graphic unit.</returns>
		public static PointF InchesToDevice(PointF ptIn)
		{
			PointF ptOut = PointF.Empty;

			ptOut.X = ptIn.X * ReferenceDevice.DotsPerInchX;
			ptOut.Y = ptIn.Y * ReferenceDevice.DotsPerInchY;
			return ptOut;
		}

		/// <summary>This method takes a Point whose measurement are in the device's graphic units and returns another Point but whose values are in inches.</summary>
		/// <param name="ptIn">Point whose measurement is in the device's graphics units.</param>
		/// <returns>Returns the Point whose values are now in inches.</returns>
		public static PointF DeviceToInches(PointF ptIn)
		{
			PointF ptOut = PointF.Empty;

			// This always divides by the reference DPI. It is not the inverse of the printing or
			// Graphics-based overloads.
			ptOut.X = ptIn.X / ReferenceDevice.DotsPerInchX;
			ptOut.Y = ptIn.Y / ReferenceDevice.DotsPerInchY;
			return ptOut;
		}

		/// <summary>This method takes a Windows' Rectangle whose values are in the device's graphic unit and returns another Windows' Rectangle but whose values are in inches.</summary>
		/// <param name="rectIn">The rectangle whose values are in the device's graphic unit.</param>
		/// <returns>This returns the rectangle but whose values are now in inches.</returns>
		public static RectangleF DeviceToInches(RectangleF rectIn)
		{
			return RectangleF.FromLTRB(rectIn.X / ReferenceDevice.DotsPerInchX, rectIn.Y / ReferenceDevice.DotsPerInchY, rectIn.Right / ReferenceDevice.DotsPerInchX, rectIn.Bottom / ReferenceDevice.DotsPerInchY);
		}

		/// <summary>Get our float value in the graphics' Y units.</summary>
		/// <param name="gRef">The graphics we will be printing on.</param>
		/// <param name="floatVal">The float value we're to convert.</param>
		/// <returns>This returns the value now in graphic device unit.</returns>
		public static float InchesToDeviceY(Graphics gRef, float floatVal, bool printing)
		{
			// A null Graphics falls back to the reference DPI instead of throwing, unlike the
			// Graphics overloads of InchesToDevice.
			if (gRef is null)
				return floatVal * (printing ? printingDeviceXAndY : ReferenceDevice.DotsPerInchY);
			return floatVal * (printing ? printingDeviceXAndY : gRef.DpiY);
		}

		/// <summary>Get our float value in the graphics' X units.</summary>
		/// <param name="gRef">The graphics we will be printing on.</param>
		/// <param name="floatVal">The float value we're to convert.</param>
		/// <returns>This returns the value now in graphic device unit.</returns>
		public static float InchesToDeviceX(Graphics gRef, float floatVal, bool printing)
		{
			if (gRef is null)
				return floatVal * (printing ? printingDeviceXAndY : ReferenceDevice.DotsPerInchX);
			return floatVal * (printing ? printingDeviceXAndY : gRef.DpiX);
		}
	}

	internal sealed class ImageAnnotationRenderer : TextAnnotationRenderer<AnnotationImage>
	{
		public ImageAnnotationRenderer(AnnotationImage annotation) : base(annotation)
		{

		}

		/// <summary>
		/// Painting order is background, clipped image, text, then the border, and the border is
		/// drawn only when ShowBorder is set. A null BackgroundImage leaves out only the image.
		/// </summary>
		public override void Render(Graphics graphics, PointF location, bool printing, bool evaluation)
		{
			//Convert annotation's coordinates to draw
			RectangleF area = Annotation.Bounds;
			area.Offset(location);
			area = DeviceUnits.InchesToDevice(graphics, area, printing);

			FillBackground(graphics, location, printing, evaluation);

			if (Annotation.BackgroundImage is null)
			{
				DrawText(graphics, location, printing, evaluation);
				if (Annotation.ShowBorder)
					DrawBorder(graphics, location, printing, evaluation);
				return;
			}

			using var srcImg = Image.FromStream(new MemoryStream(Annotation.BackgroundImage.Data));
			using var img = Utility.ImageUtils.FixRotation(srcImg);

			// The pixel size is scaled by the surface DPI over the reference DPI. On a surface
			// with twice the reference DpiX, a 200 px wide image becomes 400 units wide.
			float imageW = img.Width * graphics.DpiX / ReferenceDevice.DotsPerInchX;
			float imageH = img.Height * graphics.DpiY / ReferenceDevice.DotsPerInchY;

			// This guards the Zoom division and the Tile Bitmap, which cannot be created with zero
			// size.
			if (imageW == 0 || imageH == 0)
				return;

			// The offsets are relative to the area's top-left corner. TopLeft and any unlisted
			// layout keep 0,0 and the image's own scaled size.
			int xPos = 0;
			int yPos = 0;
			SizeF finalSize = new SizeF(imageW, imageH);
			switch (Annotation.BackgroundLayout)
			{
				case ImageLayout.Stretch:
					finalSize = area.Size;
					break;
				case ImageLayout.Zoom:
					var ratio1 = area.Width / imageW;
					var ratio2 = area.Height / imageH;
					// Zoom example: a 300×100 area with a 200×200 image gives a ratio of min(1.5,
					// 0.5) = 0.5. The image becomes 100×100 with xPos 100 and yPos 0.
					var ratio = Math.Min(ratio1, ratio2);
					finalSize = new SizeF(imageW * ratio, imageH * ratio);
					xPos = (int)Math.Round((area.Width - finalSize.Width) / 2.0f);
					yPos = (int)Math.Round((area.Height - finalSize.Height) / 2.0f);
					break;
				case ImageLayout.BottomCenter:
					// The offsets go negative when the image is larger than the area. Math.Round
					// rounds halves to even, so 2.5 becomes 2.
					xPos = (int)Math.Round((area.Width - imageW) / 2.0f);
					yPos = (int)Math.Round(area.Height - imageH);
					break;
				case ImageLayout.MiddleCenter:
					xPos = (int)Math.Round((area.Width - imageW) / 2.0f);
					yPos = (int)Math.Round((area.Height - imageH) / 2.0f);
					break;
				case ImageLayout.MiddleLeft:
					yPos = (int)Math.Round((area.Height - imageH) / 2.0f);
					break;
				case ImageLayout.BottomLeft:
					yPos = (int)Math.Round(area.Height - imageH);
					break;
				case ImageLayout.MiddleRight:
					xPos = (int)Math.Round(area.Width - imageW);
					yPos = (int)Math.Round((area.Height - imageH) / 2.0f);
					break;
				case ImageLayout.BottomRight:
					xPos = (int)Math.Round(area.Width - imageW);
					yPos = (int)Math.Round(area.Height - imageH);
					break;
				case ImageLayout.TopRight:
					xPos = (int)Math.Round(area.Width - imageW);
					break;
				case ImageLayout.TopCenter:
					xPos = (int)Math.Round((area.Width - imageW) / 2.0f);
					break;
			}

			//Adjust our clipping region
			RectangleF imgArea = area;
			// The clip keeps oversized or offset images inside the area. ResetClip afterwards also
			// discards any clip that was set before this call.
			graphics.SetClip(imgArea);

			if (Annotation.BackgroundLayout == ImageLayout.Tile)
			{
				// The image is first redrawn at its device-scaled size so the texture repeats at
				// that size rather than at its pixel size.
				int width = (int)Math.Round(imageW);
				int height = (int)Math.Round(imageH);
				using (Bitmap bitmap = new Bitmap(width, height))
				{
					using (Graphics g = System.Drawing.Graphics.FromImage(bitmap))
					{
						g.DrawImage(img, 0, 0, width, height);
					}

					using (TextureBrush imageBrush = new TextureBrush(bitmap, System.Drawing.Drawing2D.WrapMode.Tile))
					{
						imageBrush.TranslateTransform(area.X, area.Y);
						graphics.FillRectangle(imageBrush, area);
					}
				}
			}
			else
			{
				//Retrieve our base locations in the current device's units
				PointF devBase = DeviceUnits.InchesToDevice(graphics, new PointF(location.X + Annotation.X,
					location.Y + Annotation.Y), printing);

				// The base point is truncated to whole units and then moved one unit right and
				// down. For example, devBase.X 120.7 with xPos 10 gives x = 131.
				int x = (int)devBase.X + xPos + 1;
				int y = (int)devBase.Y + yPos + 1;
				RectangleF destRect = new RectangleF(new Point(x, y), finalSize);
				// The source rectangle is the whole image in pixels, so the image is scaled into
				// finalSize.
				graphics.DrawImage(img, destRect, new RectangleF(Point.Empty, img.Size), GraphicsUnit.Pixel);
			}

			graphics.ResetClip();

			DrawText(graphics, location, printing, evaluation);

			if (Annotation.ShowBorder)
				DrawBorder(graphics, location, printing, evaluation);
		}
	}

	internal sealed class LineAnnotationRenderer : AnnotationRendererBase<AnnotationLine>
	{
		public LineAnnotationRenderer(AnnotationLine annotation) : base(annotation)
		{

		}

		/// <summary>Override to draw the text as per our annotation.</summary>
		/// <param name="graphics">The graphics to print on.</param>
		public override void Render(Graphics graphics, PointF location, bool printing, bool evaluation)
		{
			Color penColor = Annotation.LineColor;
			if (penColor != Color.Empty)
			{
				float dpiXRelativeLoc = 0;
				// LineWidth is treated as reference-DPI pixels and converted to inches, capped at
				// the annotation height. At 96 DPI, a width of 4 gives 0.0417 in, and a height of
				// 0.02 caps it to 0.02.
				float adjustedLineWidthInch = Math.Min(Annotation.LineWidth / DotsPerInch.Y, Annotation.Height);
				// Despite its name, this value is the line's Y coordinate in inches. Above and
				// Below offset it by half the stroke so the stroke's edge meets the top or bottom
				// edge.
				switch (Annotation.LineLocation)
				{
					case AnnotationLine.LinePlacement.Above:
						dpiXRelativeLoc = (location.Y + Annotation.Y) + adjustedLineWidthInch / 2F;
						break;
					case AnnotationLine.LinePlacement.Center:
						dpiXRelativeLoc = (location.Y + Annotation.Y) + Annotation.Height / 2F;
						break;
					case AnnotationLine.LinePlacement.Below:
						dpiXRelativeLoc = (location.Y + Annotation.Y) + Annotation.Height - adjustedLineWidthInch / 2F;
						break;
				}
				// Multiplying by DotsPerInch.Y and later dividing by it cancels out. The net width
				// is inches × device units per inch, so 0.04 in when printing gives a 4-unit pen.
				using (Pen p = new Pen(penColor, DeviceUnits.InchesToDeviceY(graphics, adjustedLineWidthInch * DotsPerInch.Y, printing) / DotsPerInch.Y))
				{
					//DashStyle Custom is not supported in GDI, setting it as Solid by default
					p.DashStyle = GdiConversions.ToGdi(Annotation.DashStyle) == DashStyle.Custom ? DashStyle.Solid : GdiConversions.ToGdi(Annotation.DashStyle);
					p.DashCap = GdiConversions.ToGdi(Annotation.DashCap);

					// Arrow cap width and height are multiples of the pen width.
					var endCapLine = new AdjustableArrowCap(Annotation.ArrowCapWidth, Annotation.ArrowCapHeight, Annotation.FillArrowCaps);
					var startCapLine = new AdjustableArrowCap(Annotation.ArrowCapWidth, Annotation.ArrowCapHeight, Annotation.FillArrowCaps);

					// Any other ShowArrowCaps value leaves both ends without a custom cap.
					switch (Annotation.ShowArrowCaps)
					{
						case AnnotationLine.ShowArrowCap.Both:
							p.CustomEndCap = endCapLine;
							p.CustomStartCap = startCapLine;
							break;
						case AnnotationLine.ShowArrowCap.Start:
							p.CustomStartCap = startCapLine;
							break;
						case AnnotationLine.ShowArrowCap.End:
							p.CustomEndCap = endCapLine;
							break;
					}
					graphics.DrawLine(p, DeviceUnits.InchesToDevice(graphics, new PointF((location.X + Annotation.X),
						dpiXRelativeLoc), printing), DeviceUnits.InchesToDevice(graphics,
						new PointF(location.X + Annotation.X + Annotation.Width, dpiXRelativeLoc), printing));
				}
			}
			// The text is drawn even when LineColor is Empty and no line was drawn.
			using (Brush txtBrush = new SolidBrush(Annotation.TextColor))
			{
				StringFormat sfFormat = GdiConversions.ToGdi(Annotation.Format);

				float newX = 0;
				float topY = location.Y + Annotation.Y;
				float bottomY = topY + Annotation.Height;

				if (sfFormat.Alignment == StringAlignment.Near)
				{
					newX = location.X + Annotation.X;
				}
				else if (sfFormat.Alignment == StringAlignment.Center)
				{
					// The text box is TextWidth wide and aligned within Width. For example, with
					// Width 2 and TextWidth 1, centring offsets it 0.5 in. When TextWidth is
					// larger than Width, the offset is negative.
					float offsetX = Annotation.Width / 2F - Annotation.TextWidth / 2F;
					newX = location.X + Annotation.X + offsetX;
				}
				else if (sfFormat.Alignment == StringAlignment.Far)
				{
					newX = location.X + Annotation.X + (Annotation.Width - Annotation.TextWidth);
				}

				float rightX = newX + Annotation.TextWidth;
				RectangleF textToPrintRect = RectangleF.FromLTRB(newX, topY, rightX, bottomY);

				graphics.DrawString(Annotation.Text, GdiConversions.ToGdi(Annotation.Font), txtBrush, DeviceUnits.InchesToDevice(graphics, textToPrintRect, printing), sfFormat);
			}

			// The border is drawn last, so it sits over the line and text.
			base.Render(graphics, location, printing, evaluation);
		}
	}

	internal sealed class RectangleAnnotationRenderer : AnnotationRendererBase<AnnotationRectangle>
	{
		public RectangleAnnotationRenderer(AnnotationRectangle annotation) : base(annotation)
		{
		}

		/// <summary>Override to draw the background and border as per our annotation.</summary>
		/// <param name="graphics">The graphics to print on.</param>
		public override void Render(Graphics graphics, PointF location, bool printing, bool evaluation)
		{
			Color backColor = Annotation.Color;
			if (backColor != Color.Empty)
			{
				using (Brush backBrush = new SolidBrush(backColor))
				{
					RectangleF newLoc = Annotation.Bounds;
					newLoc.Offset(location);
					newLoc = DeviceUnits.InchesToDevice(graphics, newLoc, printing);

					// The fill rounds to the nearest unit while the border uses ceiling and
					// truncation, so their edges can differ by one unit.
					graphics.FillRectangle(backBrush, Rectangle.Round(newLoc));
				}
			}

			base.Render(graphics, location, printing, evaluation);
		}
	}

	internal class TextAnnotationRenderer<T> : AnnotationRendererBase<T> where T : AnnotationText
	{
		/// <summary>
		/// The annotation is cast to T, so an AnnotationText that is not a T throws
		/// InvalidCastException.
		/// </summary>
		public TextAnnotationRenderer(AnnotationText annotation) : base((T)annotation)
		{
		}

		protected void FillBackground(Graphics graphics, PointF location, bool printing, bool evaluation)
		{
			Color backColor = Annotation.Color;
			if (backColor != Color.Empty)
			{
				using (Brush backBrush = new SolidBrush(backColor))
				{
					RectangleF newLoc = Annotation.Bounds;
					newLoc.Offset(location);

					graphics.FillRectangle(backBrush, Rectangle.Round(DeviceUnits.InchesToDevice(graphics, newLoc, printing)));
				}
			}
		}

		protected void DrawText(Graphics graphics, PointF location, bool printing, bool evaluation)
		{

			using (Brush txtBrush = new SolidBrush(Annotation.TextColor))
			{
				RectangleF newLoc = Annotation.Bounds;
				newLoc.Offset(location);
				newLoc = DeviceUnits.InchesToDevice(graphics, newLoc, printing);
				graphics.DrawString(Annotation.Text, GdiConversions.ToGdi(Annotation.Font), txtBrush, newLoc, GdiConversions.ToGdi(Annotation.Format));
			}
		}

		protected void DrawBorder(Graphics graphics, PointF location, bool printing, bool evaluation)
		{
			this.Annotation.Border.Render(graphics, location, printing);
		}

		/// <summary>Override to draw the text as per our annotation.</summary>
		/// <param name="graphics">The graphics to print on.</param>
		public override void Render(Graphics graphics, PointF location, bool printing, bool evaluation)
		{
			// Each step paints over the previous one, so the text stays above the background and
			// the border above both.
			FillBackground(graphics, location, printing, evaluation);

			DrawText(graphics, location, printing, evaluation);

			DrawBorder(graphics, location, printing, evaluation);
		}
	}
}
