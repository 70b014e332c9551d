/*
 * A drawing and measuring contract for designer controls. It draws borders on chosen edges,
 * strings, buttons, images and shaded or framed rectangles, and converts inches and 96-DPI sizes
 * to pixels. It also gives access to the shared colours, brushes, pens and fonts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	public enum EdgeStyle
	{
		None,
		Default
	}

	/// <summary>
	/// Left, Top, Right and Bottom are the bits 1, 2, 4 and 8; All is 15, and Left | Right is 5,
	/// which picks only the two vertical sides.
	/// </summary>
	[Flags]
	public enum Edges
	{
		Left = 1,
		Top = 2,
		Right = 4,
		Bottom = 8,
		All = Left | Top | Right | Bottom
	}

	public interface IControlRendering
	{
		void DrawBorder(Control forControl, PaintEventArgs pe, EdgeStyle style, Edges edges);
		void DrawEdge(Graphics graphics, Point start, Point end);
		void DrawString(Graphics graphics, string text, Font font, Brush textBrush, Rectangle bounds, StringFormat stringFormat);
		void DrawString(Graphics graphics, string text, Font font, Brush textBrush, Rectangle bounds);
		void DrawString(Graphics graphics, string text, Font font, Color textColor, Rectangle bounds);
		void DrawButton(Graphics graphics, Rectangle bounds, Image image, bool isPressed, bool isFocused, bool isMouseOverButton, bool enabled, bool flat, ControlColors controlColors);
		void DrawImage(Graphics graphics, Image image, int x, int y);
		void DrawImage(Graphics graphics, Image image, Rectangle bounds);
		void DrawImageDisabled(Graphics graphics, Image image, Rectangle bounds);
		Rectangle GetButtonRect(Rectangle bounds, bool flat);
		/// <summary>
		/// This overload adds an explicit button width to the bounds and flat style.
		/// </summary>
		Rectangle GetButtonRect(Rectangle bounds, bool flat, int buttonWidth);
		Rectangle GetContentRect(Rectangle bounds, bool flat);
		int ControlIndent { get; }
		void DrawControlBackground(PaintEventArgs e);
		/// <summary>
		/// Both InchesToPixels methods return int, so a fractional pixel from the conversion cannot
		/// be passed back.
		/// </summary>
		int InchesToPixelsX(float inchesX);
		int InchesToPixelsY(float inchesY);
		/// <summary>
		/// As their parameter names state, these take sizes measured at 96 DPI; DpiX and DpiY
		/// expose the current resolution.
		/// </summary>
		int ScaleToCurrentDpiX(int widthAt96Pdi);
		int ScaleToCurrentDpiY(int heightAt96Pdi);
		float DpiX { get; }
		float DpiY { get; }
		ControlColors Colors { get; }
		ControlBrushes Brushes { get; }
		ControlPens Pens { get; }
		ControlFonts Fonts { get; }
		Color[] CustomColors { get; }
		void CenterVertically(Control child);
		/// <summary>
		/// Gets the ControlInfo for a control Type.
		/// </summary>
		ControlInfo ControlInfo(Type control);
		ChartGalleryInfo ChartGalleryInfo { get; }
		/// <summary>
		/// The optional Color? arguments default to null, so callers may leave out either or both
		/// colours.
		/// </summary>
		void DrawHorizontalConvexRectangle(Rectangle bounds, Graphics g, Color? color = null, Color? borderColor = null);
		void DrawHorizontalConcaveRectangle(Rectangle bounds, Graphics g, Color? color = null, Color? borderColor = null);
		void DrawVerticalConvexRectangle(Rectangle bounds, Graphics g, Color? color = null, Color? borderColor = null);
		void DrawVerticalConcaveRectangle(Rectangle bounds, Graphics g, Color? color = null, Color? borderColor = null);
		void DrawFrameRectangle(Rectangle bounds, Graphics g, Color? color = null);
	}
}
