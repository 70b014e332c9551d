/*
 * Defines a rendering service that WinForms controls call to paint borders, edges, text, buttons,
 * images and shaded rectangles. It also computes button and content rectangles and converts inch
 * and 96-DPI sizes to the current display resolution. Shared color, brush, pen and font sets,
 * custom colors, per-control layout info and chart gallery info come from the same object.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	/// <summary>
	/// Provides service to draw control UI.
	/// </summary>
	public interface IControlRendering
	{
		#region UI
		//must be called from overriden Control.OnPaint.
		void DrawBorder(Control forControl, PaintEventArgs pe, EdgeStyle style, Edges edges);
		
		#region drawing methods
		void DrawEdge(Graphics graphics, Point start, Point end);

		void DrawString(Graphics graphics, string text, Font font, Brush textBrush, Rectangle bounds, StringFormat stringFormat);
		void DrawString(Graphics graphics, string text, Font font, Brush textBrush, Rectangle bounds);
		void DrawString(Graphics graphics, string text, Font font, Color textColor, Rectangle bounds);

		/// <summary>
		/// The flags select the pressed, focused, hover, enabled and flat looks, and controlColors
		/// supplies the palette for this draw.
		/// </summary>
		void DrawButton(Graphics graphics, Rectangle bounds, Image image, bool isPressed, bool isFocused, bool isMouseOverButton,
			bool enabled, bool flat, ControlColors controlColors);
			
		void DrawImage(Graphics graphics, Image image, int x, int y);
		void DrawImage(Graphics graphics, Image image, Rectangle bounds);
		void DrawImageDisabled(Graphics graphics, Image image, Rectangle bounds);
		
		#endregion
		
		#region Layout
		
		/// <summary>
		/// The shorter overloads leave out the button width and alignment that the longest overload
		/// takes.
		/// </summary>
		Rectangle GetButtonRect(Rectangle bounds, bool flat);
		Rectangle GetButtonRect(Rectangle bounds, bool flat, int buttonWidth);
		Rectangle GetButtonRect(Rectangle bounds, bool flat, int buttonWidth, ButtonAlign buttonAlign);
		
		/// <summary>
		/// Takes the same flat, width and alignment inputs as GetButtonRect, so the two can be
		/// computed from matching arguments.
		/// </summary>
		Rectangle GetContentRect(Rectangle bounds, bool flat);
		Rectangle GetContentRect(Rectangle bounds, bool flat, int buttonWidth, ButtonAlign buttonAlign);

		int ControlIndent { get; }
		
		void DrawControlBackground(PaintEventArgs e);

		#endregion
		#endregion

		#region Size properties
		/// <summary>
		/// An inch value times the DPI gives pixels: 0.125 inch is 12 pixels at 96 DPI and 18
		/// pixels at 144 DPI.
		/// </summary>
		int InchesToPixelsX(float inchesX);
		int InchesToPixelsY(float inchesY);
		/// <summary>
		/// Scales a size given for 96 DPI to the display, for example 16 at 144 DPI becomes 16 ×
		/// 144 / 96 = 24.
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
		#endregion
		
		#region Utility
		void CenterVertically(Control child);
		/// <summary>
		/// Returns layout info for a control type; ILayoutControl exposes the same ControlInfo
		/// type.
		/// </summary>
		ControlInfo ControlInfo(System.Type control);

		#endregion
		
		#region ActiveX CHARTS
		ChartGalleryInfo ChartGalleryInfo { get; }
		#endregion
		/// <summary>
		/// The optional colors default to null when a caller omits them, which leaves the fill and
		/// border to the implementation.
		/// </summary>
		void DrawHorizontalConvexRectangle(Rectangle bounds, Graphics g, Color? color = null, Color? borderColor = null);
		void DrawHorizontalConcaveRectangle(Rectangle bounds, Graphics g, Color? color = null, Color? borderColor = null);
		void DrawVerticalConvexRectangle(Rectangle bounds, Graphics g, Color? color = null, Color? borderColor = null);
		void DrawVerticalConcaveRectangle(Rectangle bounds, Graphics g, Color? color = null, Color? borderColor = null);
		void DrawFrameRectangle(Rectangle bounds, Graphics g, Color? color = null);
	}
}
