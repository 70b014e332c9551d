using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	/// <summary>
	/// Draw different parts of an Outlook style interface
	/// </summary>
	internal static class ControlDraw
	{
		/// <summary>
		/// Loaded once on first use and kept for the lifetime of the process.
		/// </summary>
		private static Bitmap bmpScrollImages;

		/// <summary>
		/// Each arrow is a 9-pixel square in one horizontal strip: left, top, right, bottom.
		/// </summary>
		private const float ImageSize = 9;

		/// <summary>
		/// Return a new color that is a combination of the two
		/// </summary>
		/// <param name="foreColor">Foreground color the most of the color to use</param>
		/// <param name="backgroundColor">Background color the least of the color to use</param>
		/// <param name="alpha">The portion of foreColor to use, from 0 to 255</param>
		/// <returns>A new opaque color blended from the two colors</returns>
		/// <remarks>This is used to simulate a transparency using colors and not GDI+ alpha values.</remarks>
		internal static Color CalculateColor(Color foreColor, Color backgroundColor, float alpha)
		{
			Color foreColorSolid = Color.FromArgb(255, foreColor);
			Color backgroundColorSolid = Color.FromArgb(255, backgroundColor);

			// Linear blend of the two opaque colours; for example alpha 128 with red 255 over red
			// 0 gives 128. Casting to byte truncates the fraction.
			float redPortion = foreColorSolid.R * (alpha / 255) + backgroundColorSolid.R * ((255 - alpha) / 255);
			float greenPortion = foreColorSolid.G * (alpha / 255) + backgroundColorSolid.G * ((255 - alpha) / 255);
			float bluePortion = foreColorSolid.B * (alpha / 255) + backgroundColorSolid.B * ((255 - alpha) / 255);

			return Color.FromArgb(255, (byte)redPortion, (byte)greenPortion, (byte)bluePortion);
		}

		/// <summary>
		///  Draws a button in specified position and pressed state
		/// </summary>
		/// <param name="graphics">Graphics to draw on</param>
		/// <param name="rect">The position to draw the button on</param>
		/// <param name="state">The pressed state of the button</param>
		internal static void DrawButton(Graphics graphics, RectangleF rect, ButtonState state)
		{

			//fill in the rectangle with background color
			graphics.FillRectangle(SystemBrushes.Control, rect);
			// Any state other than Normal or Pushed gets only the background fill.
			switch (state)
			{
				case ButtonState.Normal:
					DrawBorder(graphics, rect,
						new PenDescriptor(SystemColors.ControlLightLight, 1),
						new PenDescriptor(SystemColors.ControlLightLight, 1),
						new PenDescriptor(SystemColors.ControlDark, 1),
						new PenDescriptor(SystemColors.ControlDark, 1));
					break;

				case ButtonState.Pushed:
					DrawBorder(graphics, rect,
						new PenDescriptor(SystemColors.ControlDarkDark, 1),
						new PenDescriptor(SystemColors.ControlDarkDark, 1),
						new PenDescriptor(SystemColors.ControlLightLight, 1),
						new PenDescriptor(SystemColors.ControlLightLight, 1));

					using (Pen bkColorPen = new Pen(SystemColors.ControlDark, 1))
					{
						// Draw background color so it looks pressed.
						graphics.DrawLine(bkColorPen, rect.Left + 1, rect.Top + 1, rect.Right - 3, rect.Top + 1);
						graphics.DrawLine(bkColorPen, rect.Left + 1, rect.Top + 1, rect.Left + 1, rect.Bottom - 3);
					}
					break;
			}
		}

		/// <summary>
		/// Draw a border with the specified rectangle and pens
		/// </summary>
		/// <param name="graphics">Graphics context to use.</param>
		/// <param name="rect">Rectangle for border.</param>
		/// <param name="left">The pen to use for the left border.</param>
		/// <param name="top">The pen to use for the top border.</param>
		/// <param name="right">The pen to use for the right border</param>
		/// <param name="bottom">The pen to use for the bottom border.</param>
		internal static void DrawBorder(Graphics graphics, RectangleF rect, PenDescriptor left, PenDescriptor top, PenDescriptor right, PenDescriptor bottom)
		{
			using (Pen penL = left.Create())
			{
				// Lines end at Right - 1 and Bottom - 1 so the border stays inside the rectangle's
				// pixels.
				graphics.DrawLine(penL, rect.Left, rect.Top, rect.Left, rect.Bottom - 1);
			}
			using (Pen penT = top.Create())
			{
				graphics.DrawLine(penT, rect.Left, rect.Top, rect.Right - 1, rect.Top);
			}
			using (Pen penR = right.Create())
			{
				// The right edge starts one pixel above the top.
				graphics.DrawLine(penR, rect.Right - 1, rect.Top - 1, rect.Right - 1, rect.Bottom - 1);
			}
			using (Pen penB = bottom.Create())
			{
				graphics.DrawLine(penB, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
			}

		}

		/// <summary>
		/// Gets the size of the scroll button.
		/// </summary>
		/// <value>The size of the scroll button.</value>
		internal static SizeF ScrollButton
		{
			get
			{
				SizeF buttonSize = Size.Empty;
				buttonSize.Width = 15;
				buttonSize.Height = 15;
				return buttonSize;
			}
		}

		internal static void DrawScrollButton(Graphics graphics, RectangleF button, ScrollDirection direction, bool pressed)
		{
			if (bmpScrollImages == null)
			{
				// The pixel at (1,1) is taken as the background colour of the strip and made
				// transparent.
				bmpScrollImages = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("GrapeCity.QuaveRen.Design.Toolbox.Resources.ScrollDirections.bmp"));
				Color transparentPoint = bmpScrollImages.GetPixel(1, 1);
				bmpScrollImages.MakeTransparent(transparentPoint);
			}

			// Make button pop out.

			if (pressed)
			{
				DrawBorder(graphics, button,
					new PenDescriptor(SystemColors.ControlDark, 1),
					new PenDescriptor(SystemColors.ControlDark, 1),
					new PenDescriptor(SystemColors.ControlLightLight, 1),
					new PenDescriptor(SystemColors.ControlLightLight, 1));
				// Each border ring takes one pixel, so the second ring is drawn one pixel inside
				// the first.
				button.Inflate(-1, -1);
				DrawBorder(graphics, button,
					new PenDescriptor(SystemColors.ControlDarkDark, 1),
					new PenDescriptor(SystemColors.ControlDarkDark, 1),
					new PenDescriptor(SystemColors.ControlLight, 1),
					new PenDescriptor(SystemColors.ControlLight, 1));
			}
			else
			{
				DrawBorder(graphics, button,
					new PenDescriptor(SystemColors.ControlLight, 1),
					new PenDescriptor(SystemColors.ControlLight, 1),
					new PenDescriptor(SystemColors.ControlDarkDark, 1),
					new PenDescriptor(SystemColors.ControlDarkDark, 1));
				button.Inflate(-1, -1);
				// The inner raised ring is drawn on pixel-rounded coordinates.
				DrawBorder(graphics, Rectangle.Round(button),
					new PenDescriptor(SystemColors.ControlLightLight, 1),
					new PenDescriptor(SystemColors.ControlLightLight, 1),
					new PenDescriptor(SystemColors.ControlDark, 1),
					new PenDescriptor(SystemColors.ControlDark, 1));
			}

			// Now inflate by 2 for the inside button
			button.Inflate(-2, -2);


			// If we are pressed, then we need to move the image over
			// one more pixel to simulate a button in release.
			if (pressed)
			{
				// The image moves down and right one pixel while pressed.
				button.Offset(1, 1);
			}


			RectangleF buttonImage;
			switch (direction)
			{
				case ScrollDirection.Left:
					buttonImage = new RectangleF(0, 0, ImageSize, ImageSize);
					break;

				case ScrollDirection.Top:
					buttonImage = new RectangleF(ImageSize, 0, ImageSize, ImageSize);
					break;

				case ScrollDirection.Right:
					buttonImage = new RectangleF(ImageSize * 2, 0, ImageSize, ImageSize);
					break;

				case ScrollDirection.Bottom:
					buttonImage = new RectangleF(ImageSize * 3, 0, ImageSize, ImageSize);
					break;

				default:
					// Only the four arrow directions have images in the strip.
					throw new InvalidEnumArgumentException(nameof(direction));
			}

			// The 9-pixel source is stretched to fill whatever space is left inside the borders.
			graphics.DrawImage(bmpScrollImages, button, buttonImage, GraphicsUnit.Pixel);
		}

		/// <summary>
		/// Shift the bitmap up by one pixel and make a shadow.
		/// </summary>
		/// <param name="source">Source image for shifting.</param>
		/// <param name="shadow">Put a shadow as well.</param>
		/// <returns>A bitmap with style.</returns>
		internal static Bitmap ShiftUpShadow(Bitmap source, bool shadow)
		{
			// A null source gives null rather than throwing.
			if (source == null)
				return null;

			// One extra pixel in each direction leaves room for the shadow offset down and right.
			Bitmap stylized = new Bitmap(source.Width + 1, source.Height + 1);
			int x = source.Width;
			int y = source.Height;

			Color shadowSix = SystemColors.ControlDark;
			Color sixPixel = Color.Transparent;

			// Make a shadow
			if (shadow)
			{
				// Every pixel that is not fully transparent casts a shadow at +1,+1; reading pixel
				// by pixel is slow for large images.
				for (int xCoord = 0; xCoord < x; xCoord++)
				{
					for (int yCoord = 0; yCoord < y; yCoord++)
					{
						sixPixel = source.GetPixel(xCoord, yCoord);
						if (sixPixel.A != Color.Transparent.A)
							stylized.SetPixel(xCoord + 1, yCoord + 1, shadowSix);
					}
				}
			}

			// Now move the image one pixel up.
			for (int xCoord = 0; xCoord < x; xCoord++)
			{
				for (int yCoord = 0; yCoord < y; yCoord++)
				{
					sixPixel = source.GetPixel(xCoord, yCoord);
					if (sixPixel.A != Color.Transparent.A)
						stylized.SetPixel(xCoord, yCoord, sixPixel);
				}
			}

			return stylized;
		}
	}
}
