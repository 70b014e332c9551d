using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	/// <summary>
	/// Shared rendering helpers whose pixel measures are scaled by the screen DPI, which is read
	/// once at construction.
	/// </summary>
	internal class BaseControlRenderingImpl : IControlRendering
	{
		/// <summary>
		/// Palette exposed through CustomColors. It holds 48 opaque colours followed by
		/// Color.Transparent, and callers receive this same array rather than a copy.
		/// </summary>
		private static readonly Color[] _customColors = new[] {
			Color.FromArgb(255, 255, 255),
			Color.FromArgb(255, 192, 192),
			Color.FromArgb(255, 224, 192),
			Color.FromArgb(255, 255, 192),
			Color.FromArgb(192, 255, 192),
			Color.FromArgb(192, 255, 255),
			Color.FromArgb(192, 192, 255),
			Color.FromArgb(255, 192, 255),
			Color.FromArgb(224, 224, 224),
			Color.FromArgb(255, 128, 128),
			Color.FromArgb(255, 192, 128),
			Color.FromArgb(255, 255, 128),
			Color.FromArgb(128, 255, 128),
			Color.FromArgb(128, 255, 255),
			Color.FromArgb(128, 128, 255),
			Color.FromArgb(255, 128, 255),
			Color.FromArgb(192, 192, 192),
			Color.FromArgb(255, 0, 0),
			Color.FromArgb(255, 128, 0),
			Color.FromArgb(255, 255, 0),
			Color.FromArgb(0, 255, 0),
			Color.FromArgb(0, 255, 255),
			Color.FromArgb(0, 0, 255),
			Color.FromArgb(255, 0, 255),
			Color.FromArgb(128, 128, 128),
			Color.FromArgb(192, 0, 0),
			Color.FromArgb(192, 64, 0),
			Color.FromArgb(192, 192, 0),
			Color.FromArgb(0, 192, 0),
			Color.FromArgb(0, 192, 192),
			Color.FromArgb(0, 0, 192),
			Color.FromArgb(192, 0, 192),
			Color.FromArgb(64, 64, 64),
			Color.FromArgb(128, 0, 0),
			Color.FromArgb(128, 64, 0),
			Color.FromArgb(128, 128, 0),
			Color.FromArgb(0, 128, 0),
			Color.FromArgb(0, 128, 128),
			Color.FromArgb(0, 0, 128),
			Color.FromArgb(128, 0, 128),
			Color.FromArgb(0, 0, 0),
			Color.FromArgb(64, 0, 0),
			Color.FromArgb(128, 64, 64),
			Color.FromArgb(64, 64, 0),
			Color.FromArgb(0, 64, 0),
			Color.FromArgb(0, 64, 64),
			Color.FromArgb(0, 0, 64),
			Color.FromArgb(64, 0, 64),
			Color.Transparent
		};

		private PointF _dpi;

		/// <summary>
		/// Created lazily by the ChartGalleryInfo property; stays null until that property is first
		/// read.
		/// </summary>
		private ChartGalleryInfo _chartGalleryInfo; // gets initialized on first use

		/// <summary>
		/// One sixteenth of an inch; at 96 DPI ControlIndent rounds 6.0 to 6 pixels.
		/// </summary>
		private const float _defaultControlSectionIndent = 0.0625f;

		private readonly IServiceProvider _serviceProvider;

		protected BaseControlRenderingImpl(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
				throw new ArgumentNullException(nameof(serviceProvider));

			_serviceProvider = serviceProvider;

			PointF dpi;
			try
			{
				// A Graphics for the desktop window (handle zero) reports the screen DPI.
				using (Graphics sg1 = Graphics.FromHwnd(IntPtr.Zero))
				{
					dpi = new PointF(sg1.DpiX, sg1.DpiY);
				}
			}
			catch (Exception)
			{
				// If the screen DPI cannot be read, fall back to the standard 96 DPI so the
				// inch-to-pixel conversions still give usable sizes.
				dpi = new PointF(96f, 96f);
			}

			Initialize(dpi);
		}

		/// <summary>
		/// Colors must be created before Brushes and Pens, because both keep a reference to it and
		/// read its values on every access.
		/// </summary>
		private void Initialize(PointF dpi)
		{
			Colors = new ControlColors();
			Brushes = new ControlBrushes(Colors);
			Fonts = new ControlFonts();
			Pens = new ControlPens(Colors);

			_dpi = dpi;

			// we can create one StringFormat object and use it in every DrawTextOut method call
			StringFormat = new StringFormat(StringFormat.GenericTypographic);
		}

		private StringFormat StringFormat { get; set; }

		/// <summary>
		/// Centers the specified child control vertically within its parent control.
		/// </summary>
		/// <param name="child">
		/// A <see cref="Control"/> representing a control hosted by a parent control,
		/// which will be centered vertically.
		/// </param>
		public void CenterVertically(Control child)
		{
			Control p = child.Parent;
			// Clamped at 0 so a child taller than its parent is pinned to the top instead of
			// getting a negative Top.
			child.Top = Math.Max(0, (int)((p.Height - child.Height) / 2.0f));
		}

		/// <summary>
		/// Draws a border on the specified control, using the specified border style and edges position.
		/// </summary>
		/// <param name="forControl">The <see cref="Control"/> to draw border on.</param>
		/// <param name="pe">A <see cref="PaintEventArgs"/> with dimensions and graphics needed to draw the border.</param>
		/// <param name="style">Specifies how to draw the border, including whether to draw it as a raised, sunken border or etched border.</param>
		/// <param name="edges">A value that specifies which edges to draw.
		/// To combine values, use a bitwise OR operation.</param>
		public void DrawBorder(Control forControl, PaintEventArgs pe, EdgeStyle style, Edges edges)
		{
			// The style only decides whether a border is drawn; the border itself is always drawn
			// with Border3DStyle.Flat.
			Rectangle rectangle = new Rectangle(0, 0, forControl.Width, forControl.Height);
			if (style != EdgeStyle.None)
			{
				ControlPaint.DrawBorder3D(pe.Graphics, rectangle, Border3DStyle.Flat, ToBorder3DSides(edges));
			}
		}

		/// <summary>
		/// Copies each Edges flag onto its Border3DSide counterpart one at a time, so the two enums
		/// do not need matching numeric values. An empty Edges gives no sides.
		/// </summary>
		private static Border3DSide ToBorder3DSides(Edges edges)
		{
			Border3DSide sides = 0;
			if (IsSet(edges, Edges.Left))
				sides = Set(sides, Border3DSide.Left);
			if (IsSet(edges, Edges.Top))
				sides = Set(sides, Border3DSide.Top);
			if (IsSet(edges, Edges.Right))
				sides = Set(sides, Border3DSide.Right);
			if (IsSet(edges, Edges.Bottom))
				sides = Set(sides, Border3DSide.Bottom);
			return sides;
		}

		private static bool IsSet(Edges edges, Edges bit)
		{
			return (edges & bit) != 0;
		}

		private static Border3DSide Set(Border3DSide sides, Border3DSide bit)
		{
			return sides | bit;
		}

		/// <summary>
		/// Draws an edge from start to end with default gray (ControlDark) color.
		/// </summary>
		/// <param name="graphics">Graphics to draw.</param>
		/// <param name="start">Start point of the edge.</param>
		/// <param name="end">End point of the edge.</param>
		public void DrawEdge(Graphics graphics, Point start, Point end)
		{
			graphics.DrawLine(SystemPens.ControlDark, start.X, start.Y, end.X, end.Y);
		}

		/// <summary>
		/// Draws text on a <see cref="Graphics"/> with the specified <see cref="Font"/>,
		/// using the specified text <see cref="System.Drawing.Brush"/> and the initial format.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics"/> to draw on.</param>
		/// <param name="text">A <see cref="String"/> to draw.</param>
		/// <param name="font">A <see cref="Font"/> to apply to the text drawn.</param>
		/// <param name="textBrush">A <see cref="System.Drawing.Brush"/> that determines the color and texture of the drawn text.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> structure representing the bounds
		/// of the drawn text relative to the upper-left corner of the <see cref="Graphics"/>, in pixels.</param>
		/// <param name="stringFormat">A <see cref="StringFormat"/> that specifies formatting attributes,
		/// such as line spacing and alignment, that are applied the the drawn text.</param>
		public void DrawString(Graphics graphics, string text, Font font, Brush textBrush, Rectangle bounds, StringFormat stringFormat)
		{
			// Changes the text hint on the caller's Graphics and does not restore it.
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			graphics.DrawString(text, font, textBrush, bounds, stringFormat);
		}

		/// <summary>
		/// Draws text on a <see cref="Graphics"/> with the specified <see cref="Font"/>,
		/// using the specified text <see cref="System.Drawing.Brush"/> and the initial format.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics"/> to draw on.</param>
		/// <param name="text">A <see cref="String"/> to draw.</param>
		/// <param name="font">A <see cref="Font"/> to apply to the text drawn.</param>
		/// <param name="textBrush">A <see cref="System.Drawing.Brush"/> that determines the color and texture of the drawn text.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> structure representing the bounds
		/// of the drawn text relative to the upper-left corner of the <see cref="Graphics"/>, in pixels.</param>
		public void DrawString(Graphics graphics, string text, Font font, Brush textBrush, Rectangle bounds)
		{
			DrawString(graphics, text, font, textBrush, bounds, StringFormat);
		}

		/// <summary>
		/// Draws text on a <see cref="Graphics"/> with the specified <see cref="Font"/>,
		/// using the specified text <see cref="System.Drawing.Brush"/> and the initial format.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics"/> to draw on.</param>
		/// <param name="text">A <see cref="String"/> to draw.</param>
		/// <param name="font">A <see cref="Font"/> to apply to the text drawn.</param>
		/// <param name="textColor">Color for text drawing.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> structure representing the bounds
		/// of the drawn text relative to the upper-left corner of the <see cref="Graphics"/>, in pixels.</param>
		public void DrawString(Graphics graphics, string text, Font font, Color textColor, Rectangle bounds)
		{
			// The brush exists only for this one call and is disposed when it returns.
			using (SolidBrush textBrush = new SolidBrush(textColor))
				DrawString(graphics, text, font, textBrush, bounds);
		}

		/// <summary>
		/// Draws button specified by its dimensions and position onto the specified <see cref="Graphics"/>.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics"/> to draw on.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> structure representing the bounds
		/// of the drawn button relative to the upper-left corner of the <see cref="Graphics"/>, in pixels.</param>
		/// <param name="image">An <see cref="Image"/> instance representing an image to be drawn onto a button.</param>
		/// <param name="isPressed">True if a button should be drawn as pressed.</param>
		/// <param name="isFocused">True if a button should be drawn as focused.</param>
		/// <param name="isMouseOverButton">True if a button should be drawn as having its mouse is over it.</param>
		/// <param name="enabled">True if a button is enabled; false otherwise.</param>
		/// <param name="flat">True if a button should be drawn flat (in Office 2007+ style); false otherwise.</param>
		public void DrawButton(Graphics graphics, Rectangle bounds, Image image, bool isPressed, bool isFocused, bool isMouseOverButton, bool enabled, bool flat, ControlColors controlColors)
		{
			if (flat)//Office2007
			{
				// Widened by one pixel so the gradient fill covers the last row and column, which
				// FillRectangle would otherwise leave out.
				bounds.Width++;
				bounds.Height++;
				Color topColor = controlColors.ControlStart;
				Color bottomColor = controlColors.ControlEnd;

				if (isMouseOverButton)
				{
					topColor = controlColors.ControlStartLight;
					bottomColor = controlColors.ControlEndLight;
				}
				// Pressed is checked after hover, so a pressed button shows the dark gradient even
				// while the mouse is over it.
				if (isPressed)
				{
					topColor = controlColors.ControlStartDark;
					bottomColor = controlColors.ControlEndDark;
				}

				// A disabled button is filled with a single solid colour (the end colour) instead
				// of a gradient.
				if (!enabled)
					topColor = bottomColor;

				using (Brush brush = new LinearGradientBrush(bounds, topColor, bottomColor, 90f))
				{
					graphics.FillRectangle(brush, bounds);
				}

				Color pen = controlColors.ControlDark;
				if (isFocused)
					pen = controlColors.SelectedText;

				using (Pen p = new Pen(pen))
				{

					// Grows the outline by one more pixel up and to the left. With the earlier
					// increments the frame spans from X-1 to X+Width+1.
					bounds.X--;
					bounds.Y--;
					bounds.Width++;
					bounds.Height++;

					graphics.DrawRectangle(p, bounds);

				}
			}
			else
			{
				ButtonState state = ButtonState.Normal;

				if (isPressed)
					state = ButtonState.Pushed;

				// Disabled takes precedence over pushed, because this assignment comes last.
				if (!enabled)
					state = ButtonState.Inactive;

				bounds.Width++;
				bounds.Height++;

				// ControlPaint.DrawButton is skipped when the size is not positive.
				if (bounds.Width > 0 && bounds.Height > 0)
					ControlPaint.DrawButton(graphics, bounds, state);
			}

			if (isPressed)
			{
				// Moves the image one pixel down and right so a pressed button's icon appears
				// pushed in.
				bounds.X++;
				bounds.Y++;
			}

			if (image != null)
			{
				if (flat)
				{
					bounds.X++;
					bounds.Y++;
				}
				if (enabled)
				{
					// The image is centred using its own size but always drawn at 16x16. For a
					// 20x21 area and a 16x16 image, the offset is (2, 2).
					graphics.DrawImage(image, new Rectangle(bounds.X + (bounds.Width - image.Width) / 2,
						bounds.Y + (bounds.Height - image.Height - 1) / 2, 16, 16));
				}
				else
				{
					DrawImageDisabled(graphics, image,
						new Rectangle(bounds.X + (bounds.Width - image.Width) / 2,
							bounds.Y + (bounds.Height - image.Height - 1) / 2, 16, 16));
				}
			}
		}

		/// <summary>
		/// Draws the specified image, using its original physical size,
		/// at the specified location.
		/// </summary>
		/// <param name="graphics">Object to draw.</param>
		/// <param name="image">The <see cref="Image"/> to draw.</param>
		/// <param name="x">The x-coordinate of the upper-left corner of the drawn image.</param>
		/// <param name="y">The y-coordinate of the upper-left corner of the drawn image.</param>
		public void DrawImage(Graphics graphics, Image image, int x, int y)
		{
			graphics.DrawImage(image, x, y);
		}

		/// <summary>
		/// Draws the specified <see cref="Image"/> within the specified bounds of the <see cref="Graphics"/> object.
		/// </summary>
		/// <param name="graphics">Object to draw.</param>
		/// <param name="image">The <see cref="Image"/> to draw.</param>
		/// <param name="bounds">Rectangular bounds for the drawn image.</param>
		public void DrawImage(Graphics graphics, Image image, Rectangle bounds)
		{
			graphics.DrawImage(image, bounds);
		}

		/// <summary>
		/// Draws disabled <see cref="Image"/>: the specified image (with 0.5 factor alpha) within the
		/// specified bounds of the <see cref="Graphics"/> object.
		/// </summary>
		/// <param name="graphics">Object to draw.</param>
		/// <param name="image">The <see cref="Image"/> to draw disabled.</param>
		/// <param name="bounds">Rectangular bounds for the drawn image.</param>
		public void DrawImageDisabled(Graphics graphics, Image image, Rectangle bounds)
		{
			// The grey copy is made on every call and disposed right after it is drawn.
			using (Image img = GetDisabledImage(image))
				graphics.DrawImage(img, bounds);
		}
		/// <summary>
		/// Returns a new bitmap that the caller must dispose.
		/// </summary>
		private static Image GetDisabledImage(Image image)
		{
			Bitmap bitmap = new Bitmap(image.Width, image.Height);
			Graphics graph = Graphics.FromImage(bitmap);
			// Each output channel gets 0.3*R + 0.59*G + 0.11*B, which turns the image grey; alpha
			// passes through unchanged.
			System.Drawing.Imaging.ColorMatrix cm = new System.Drawing.Imaging.ColorMatrix(new float[][]
				{
					new float[]{0.3f,  0.3f,  0.3f,  0, 0},
					new float[]{0.59f,0.59f,0.59f, 0, 0},
					new float[]{0.11f, 0.11f, 0.11f, 0, 0},
					new float[]{0,     0,     0,     1, 0, 0},
					new float[]{0,     0,     0,     0, 1, 0},
					new float[]{0,     0,     0,     0, 0, 1}});

			System.Drawing.Imaging.ImageAttributes ia = new System.Drawing.Imaging.ImageAttributes();
			ia.SetColorMatrix(cm);

			graph.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, ia);
			graph.Dispose();

			return bitmap;
		}

		/// <summary>
		/// Returns the bounding rectangle for a button control. The result is specified/calculated
		/// by the given position (bounds), state (flat/not flat), predefined system control width.
		/// </summary>
		/// <param name="bounds">The bounding rectangle to calculate button dimensions and coordinates from.</param>
		/// <param name="flat">True if a button is flat (Office 2007+); false otherwise.</param>
		/// <returns>Returns a rectangle with button dimensions and coordinates.</returns>
		public Rectangle GetButtonRect(Rectangle bounds, bool flat)
		{
			// The default width is one pixel less than the system scroll-bar arrow width.
			return GetButtonRect(bounds, flat, SystemInformation.HorizontalScrollBarArrowWidth - 1);
		}

		/// <summary>
		/// Returns the bounding rectangle for a button control. The result is specified/calculated
		/// by the given position (bounds), state (flat/not flat), button width.
		/// </summary>
		/// <param name="bounds">The bounding rectangle to calculate button dimensions and coordinates from.</param>
		/// <param name="flat">True if a button is flat (Office 2007+); false otherwise.</param>
		/// <param name="buttonWidth">The width of the button.</param>
		/// <returns>Returns a rectangle with button dimensions and coordinates.</returns>
		public Rectangle GetButtonRect(Rectangle bounds, bool flat, int buttonWidth)
		{
			// Classic style uses the system 3D border thickness as its inset; flat style uses 1
			// pixel.
			int left = SystemInformation.Border3DSize.Width;
			int top = SystemInformation.Border3DSize.Height;
			if (flat)// Office2007 & 2010
				left = top = 1;
			// The button sits against the right edge, inset by the border, and is shortened by the
			// border at both top and bottom.
			return new Rectangle(
				bounds.Right - buttonWidth - left,
				bounds.Top + top,
				buttonWidth,
				bounds.Height - top * 2);
		}

		/// <summary>
		/// Returns the content rectangle for a control pressed by a button, considering it can be flat or not.
		/// </summary>
		/// <param name="bounds">The bounding rectangle of the control containing the button.</param>
		/// <param name="flat">True if a button is flat (Office 2007+); false otherwise.</param>
		/// <returns>Returns a rectangle with content dimensions and coordinates</returns>
		public Rectangle GetContentRect(Rectangle bounds, bool flat)
		{
			// The content area is what remains to the left of the button, inset by the same border
			// as GetButtonRect.
			Rectangle buttonRect = GetButtonRect(bounds, flat);

			int left = SystemInformation.Border3DSize.Width;
			int top = SystemInformation.Border3DSize.Height;
			if (flat)// Office2007 & 2010
				left = top = 1;

			return new Rectangle(
				bounds.Left + left,
				bounds.Top + top,
				bounds.Width - left * 2 - buttonRect.Width,
				bounds.Height - top * 2);
		}

		/// <summary>
		/// Gets the indent for the controls in ControlSection.
		/// </summary>
		public int ControlIndent => InchesToPixelsX(_defaultControlSectionIndent);

		/// <summary>
		/// Draws a control background according to control design settings.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> to draw onto.</param>
		public void DrawControlBackground(PaintEventArgs e)
		{
			using (SolidBrush br = new SolidBrush(SystemColors.Control))
				e.Graphics.FillRectangle(br, e.ClipRectangle);
		}

		public int InchesToPixelsX(float inchesX)
		{
			// Rounded to the nearest pixel; for example, 0.125 inch at 120 DPI gives 15.
			return (int)Math.Round(inchesX * _dpi.X);
		}

		public int InchesToPixelsY(float inchesY)
		{
			return (int)Math.Round(inchesY * _dpi.Y);
		}

		public int ScaleToCurrentDpiX(int widthAt96Pdi) => InchesToPixelsX(widthAt96Pdi / 96f);

		public int ScaleToCurrentDpiY(int heightAt96Pdi) => InchesToPixelsY(heightAt96Pdi / 96f);

		public float DpiX => _dpi.X;

		public float DpiY => _dpi.Y;

		public ControlColors Colors { get; private set; }

		public ControlBrushes Brushes { get; private set; }

		public ControlPens Pens { get; private set; }

		public ControlFonts Fonts { get; private set; }

		public Color[] CustomColors => _customColors;

		/// <summary>
		/// Uses a factory from the service provider. If none exists, one is created and registered
		/// when a service container can be found; otherwise a new factory is built on every call.
		/// </summary>
		public ControlInfo ControlInfo(Type control)
		{
			var factory = _serviceProvider.GetService(typeof(ControlInfoFactory)) as ControlInfoFactory;
			if (factory == null)
			{
				var container = _serviceProvider as IServiceContainer ?? _serviceProvider.GetService(typeof(IServiceContainer)) as IServiceContainer;
				factory = new ControlInfoFactory(_serviceProvider, this);
				container?.AddService(typeof(ControlInfoFactory), factory);
			}

			return factory.GetControlInfo(control, _serviceProvider, this);
		}

		public ChartGalleryInfo ChartGalleryInfo => _chartGalleryInfo ?? (_chartGalleryInfo = new ChartGalleryInfo(_serviceProvider, this));

		public void DrawHorizontalConcaveRectangle(Rectangle bounds, Graphics graphics, Color? color = null,
			Color? borderColor = null)
		{
			// The angle sets the gradient direction: 270 and 90 run vertically in opposite
			// directions, while 180 and 0 run horizontally.
			DrawGradientRectangle(bounds, graphics, 270f, color, borderColor);
		}

		public void DrawHorizontalConvexRectangle(Rectangle bounds, Graphics graphics, Color? color = null,
			Color? borderColor = null)
		{
			DrawGradientRectangle(bounds, graphics, 90f, color, borderColor);
		}

		public void DrawVerticalConcaveRectangle(Rectangle bounds, Graphics graphics, Color? color = null,
			Color? borderColor = null)
		{
			DrawGradientRectangle(bounds, graphics, 180f, color, borderColor);
		}

		public void DrawVerticalConvexRectangle(Rectangle bounds, Graphics graphics, Color? color = null,
			Color? borderColor = null)
		{
			DrawGradientRectangle(bounds, graphics, 0f, color, borderColor);
		}

		private void DrawGradientRectangle(Rectangle bounds, Graphics graphics, float angle, Color? color = null,
			Color? borderColor = null)
		{
			// Drawn one pixel smaller so the gradient ends inside the frame drawn afterwards.
			var bounds1 = new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
			using (var mLinGrBrush = new LinearGradientBrush(
				bounds1,
				color ?? Colors.ControlStart,
				color ?? Colors.ControlEnd,
				angle))
			{
				graphics.FillRectangle(mLinGrBrush, bounds1);
			}

			DrawFrameRectangle(bounds, graphics, borderColor);
		}

		public void DrawFrameRectangle(Rectangle bounds, Graphics graphics, Color? color = null)
		{
			// DrawRectangle paints one pixel beyond Width and Height, so the size is reduced by
			// one to keep the frame within the bounds.
			var rectangle = new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
			using (var bPen = new Pen(color ?? Colors.ControlEndDark, 1.0f))
			{
				graphics.DrawRectangle(bPen, rectangle);
			}
		}
	}
}
