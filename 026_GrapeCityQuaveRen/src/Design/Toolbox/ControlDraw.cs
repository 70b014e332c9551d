/*
 * Provides drawing helpers for the toolbox: a color blender, 3D button and border drawing, scroll
 * arrow buttons cut from an embedded strip of arrow images, and a copy of a bitmap onto a canvas
 * one pixel larger with an optional drop shadow. DrawButton and DrawScrollButton both build their
 * bevels from DrawBorder, passing one PenDescriptor per edge so that each pen is created and
 * disposed around a single line. The arrow bitmap is loaded on first use and kept in a static
 * field for later calls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	#region Structures
	/// <summary>
	/// Carries a pen's color and width by value, so callers can describe edge styles and let
	/// DrawBorder create and dispose the real Pen.
	/// </summary>
	internal struct PenDescriptor
	{
		private readonly Color _color;
		private readonly float _width;
		public PenDescriptor(Color color, float width)
		{
			_color = color;
			_width = width;
		}
		public Pen Create()
		{
			return new Pen(_color, _width);
		}
	}
	#endregion
	internal static class ControlDraw
	{
		/// <summary>
		/// Strip of arrow images, each ImageSize pixels square, placed side by side in the order
		/// left, top, right, bottom; it stays null until the first scroll button is drawn.
		/// </summary>
		private static Bitmap bmpScrollImages = null;
		private const int ImageSize = 9;

		#region Method CalculateColor
		/// <summary>
		/// Calculate new color values, depending on alpha value
		/// </summary>
		/// <param name="foreColor">The Color to add </param>
		/// <param name="backgroundColor">The Color to add to foreColor</param>
		/// <param name="alpha">Alpha value</param>
		/// <returns>A Color.FromArgb(255, r, g, b) </returns>
		internal static Color CalculateColor(Color foreColor, Color backgroundColor, float alpha)
		{
			// Both inputs are forced to full opacity, so only their RGB channels are blended.
			Color frontColor = Color.FromArgb(255, foreColor);
			Color backColor = Color.FromArgb(255, backgroundColor);
			// Linear blend, where alpha 255 yields foreColor and 0 yields backgroundColor. For
			// example, alpha 128 with a front R of 0 and a back R of 255 gives 255 * 127/255 =
			// 127, and the byte cast truncates the result.
			float frontRed = (frontColor.R * (alpha/255)) + (backColor.R * ((255-alpha)/255));
			float frontGreen = (frontColor.G * (alpha/255)) + (backColor.G * ((255-alpha)/255));
			float frontBlue = (frontColor.B * (alpha/255)) + (backColor.B * ((255-alpha)/255));
			Color Result = Color.FromArgb(255, (Byte)(frontRed), (Byte)(frontGreen), (Byte)(frontBlue));
			return Result;
		}
		#endregion

		internal static void DrawButton(Graphics graphics, RectangleF rect, ButtonState state)
		{
			// The background is filled first; a state other than Normal or Pushed gets only this
			// fill and no border.
			graphics.FillRectangle(SystemBrushes.Control, rect);

			switch( state )
			{
				case ButtonState.Normal :
					DrawBorder(graphics, rect,
						new PenDescriptor(SystemColors.ControlLightLight, 1),
						new PenDescriptor(SystemColors.ControlLightLight, 1),
						new PenDescriptor(SystemColors.ControlDark, 1),
						new PenDescriptor(SystemColors.ControlDark, 1));
					break;
				case ButtonState.Pushed :
					DrawBorder(graphics, rect,
						new PenDescriptor(SystemColors.ControlDarkDark, 1),
						new PenDescriptor(SystemColors.ControlDarkDark, 1),
						new PenDescriptor(SystemColors.ControlLightLight, 1),
						new PenDescriptor(SystemColors.ControlLightLight, 1));
					// Pushed adds a dark inner line one pixel in along the top and left edges,
					// which deepens the sunken look.
					using (Pen pen = new Pen(SystemColors.ControlDark, 1))
					{
						graphics.DrawLine(pen, rect.Left+1, rect.Top+1,
							rect.Right-3, rect.Top+1);
						graphics.DrawLine(pen, rect.Left+1, rect.Top+1,
							rect.Left+1, rect.Bottom-3);
					}
					break;
			}
		}

		internal static void DrawBorder(Graphics graphics, RectangleF rect,
			PenDescriptor left, PenDescriptor top, PenDescriptor right, PenDescriptor bottom)
		{
			// The right and bottom lines are placed at Right-1 and Bottom-1 so they fall inside
			// the rectangle.
			using( Pen pen = left.Create() )
				graphics.DrawLine(pen, rect.Left, rect.Top,
										rect.Left, rect.Bottom-1);
			using ( Pen pen = top.Create() )
				graphics.DrawLine(pen, rect.Left, rect.Top, rect.Right-1,
										rect.Top);
			using( Pen pen = right.Create() )
				graphics.DrawLine(pen,rect.Right-1,rect.Top-1,rect.Right-1, rect.Bottom-1);
			using( Pen pen = bottom.Create() )
				graphics.DrawLine(pen,rect.Left,rect.Bottom-1,rect.Right-1, rect.Bottom-1);
		}

		internal static SizeF ScrollButton
		{
			get
			{
				// Scroll buttons have a fixed size of 15 by 15.
				SizeF size = (SizeF)Size.Empty;
				size.Width = 15;
				size.Height = 15;
				return size;
			}
		}
		internal static void DrawScrollButton(Graphics graphics, RectangleF button,
			ScrollDirection direction, bool pressed)
		{
			RectangleF source;

			if( bmpScrollImages == null )
			{
				bmpScrollImages = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("GrapeCity.QuaveRen.Design.Toolbox.Resources.ScrollDirections.bmp"));
				// The pixel at (1,1) is taken as the background color and made transparent across
				// the whole bitmap.
				Color transparent = bmpScrollImages.GetPixel(1,1);
				bmpScrollImages.MakeTransparent(transparent);
			}

			// Pressed draws dark top-left and light bottom-right edges, then a second ring one
			// pixel in, for a sunken look; the else branch reverses the shading for a raised look.
			if( pressed )
			{
				ControlDraw.DrawBorder(graphics, button,
					new PenDescriptor(SystemColors.ControlDark, 1),
					new PenDescriptor(SystemColors.ControlDark, 1),
					new PenDescriptor(SystemColors.ControlLightLight, 1),
					new PenDescriptor(SystemColors.ControlLightLight, 1));
				button.Inflate(-1, -1);
				ControlDraw.DrawBorder(graphics, button,
					new PenDescriptor(SystemColors.ControlDarkDark, 1),
					new PenDescriptor(SystemColors.ControlDarkDark, 1),
					new PenDescriptor(SystemColors.ControlLight, 1),
					new PenDescriptor(SystemColors.ControlLight, 1));
			}
			else
			{
				ControlDraw.DrawBorder(graphics, button,
					new PenDescriptor(SystemColors.ControlLight, 1),
					new PenDescriptor(SystemColors.ControlLight, 1),
					new PenDescriptor(SystemColors.ControlDarkDark, 1),
					new PenDescriptor(SystemColors.ControlDarkDark, 1));
				button.Inflate(-1, -1);
				// Only the raised inner ring is snapped to whole pixels with Rectangle.Round.
				ControlDraw.DrawBorder(graphics, Rectangle.Round(button),
					new PenDescriptor(SystemColors.ControlLightLight, 1),
					new PenDescriptor(SystemColors.ControlLightLight, 1),
					new PenDescriptor(SystemColors.ControlDark, 1),
					new PenDescriptor(SystemColors.ControlDark, 1));
			}

			// The area shrinks to the arrow's target, and when pressed it moves one pixel down and
			// right so the arrow appears to sink with the button.
			button.Inflate(-2, -2);
			if( pressed )
				button.Offset(1, 1);

			// Each direction picks its slice of the strip by offset; Right, for example, starts at
			// x = 9 * 2 = 18 and covers a 9 by 9 region.
			switch( direction )
			{
				case ScrollDirection.Left :
					source = new RectangleF(0, 0, ImageSize, ImageSize); break;
				case ScrollDirection.Top :
					source = new RectangleF(ImageSize, 0, ImageSize, ImageSize); break;
				case ScrollDirection.Right :
					source = new RectangleF(ImageSize*2, 0, ImageSize, ImageSize); break;
				case ScrollDirection.Bottom :
					source = new RectangleF(ImageSize*3, 0, ImageSize, ImageSize); break;
				default :
					// Any value outside the four directions throws.
					throw new InvalidEnumArgumentException("direction");
			}
			graphics.DrawImage(bmpScrollImages, button, source, GraphicsUnit.Pixel);
		}
		/// <summary>
		/// Returns a new bitmap one pixel wider and taller than the source; a null source returns
		/// null.
		/// </summary>
		internal static Bitmap ShiftUpShadow(Bitmap source, bool shadow)
		{
			Bitmap result;
			if (source == null)
				return null;
			result = new Bitmap(source.Width + 1, source.Height + 1);
			int Width = source.Width;
			int Height = source.Height;
			// The shadow pass runs first: every pixel with nonzero alpha paints ControlDark one
			// pixel down and right. The second pass then draws the source pixels over it at their
			// original positions, so the shadow shows only where the image does not cover it.
			// Fully transparent source pixels are never written.
			if (shadow)
				for (int x = 0; x < Width; x++)
					for (int y = 0; y < Height; y++)
					{
						Color pixel = source.GetPixel(x, y);
						if (pixel.A != System.Drawing.Color.Transparent.A)
							result.SetPixel(x + 1, y + 1, SystemColors.ControlDark);
					}
			for (int x = 0; x < Width; x++)
				for (int y = 0; y < Height; y++)
				{
					Color pixel = source.GetPixel(x, y);
					if (pixel.A != Color.Transparent.A)
					{
						result.SetPixel(x, y, pixel);
					}
				}

			return result;
		}
	}
}
