using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using System.ComponentModel.Design;
using System.Drawing;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	/// <summary>
	/// Provides info to render certain control.
	/// </summary>
	public sealed class ControlRendering : IControlRendering, IColorableControl
	{
		/// <summary>
		/// All members delegate to this implementation. It is fixed at construction and may be
		/// shared with other ControlRendering instances through the service container.
		/// </summary>
		IControlRendering Impl { get; }

		/// <summary>
		/// Initializes a new instance of ControlRendering class
		/// </summary>
		/// <param name="serviceProvider"></param>
		/// <param name="themeManager"></param>
		public ControlRendering(IServiceProvider serviceProvider, IThemeManager themeManager = null)
		{
			if (serviceProvider == null)
				throw new ArgumentNullException(nameof(serviceProvider));

			// Without a theme manager the plain renderer is used. With one, the themed renderer is
			// used.
			Impl = GetImpl(serviceProvider, themeManager);
		}

		private static IControlRendering GetImpl(IServiceProvider serviceProvider, IThemeManager themeManager = null)
		{
			// The implementation type doubles as the service key, so each kind has at most one
			// cached instance per container.
			var implType = themeManager == null
				? typeof(ControlRenderingImpl)
				: typeof(VsControlRenderingImpl);

			// A previously registered instance is reused. In that case the theme manager passed
			// now is not called again.
			var result = serviceProvider.GetService(implType) as IControlRendering;
			if (result != null)
				return result;

			// The provider is used as the container if it is one. Otherwise a container is looked
			// up as a service. If neither is found, the new instance is not cached and a fresh one
			// is built on each call.
			var container = serviceProvider as IServiceContainer ?? serviceProvider.GetService(typeof(IServiceContainer)) as IServiceContainer;

			if (implType == typeof(ControlRenderingImpl))
				result = new ControlRenderingImpl(serviceProvider);
			else
			{
				result = new VsControlRenderingImpl(serviceProvider);
				// The themed renderer is registered with the theme manager before it is published,
				// so it receives colour updates. The cast relies on VsControlRenderingImpl
				// implementing IColorableControl.
				themeManager.AddControl((IColorableControl)result);
			}

			// The new instance is cached so that later ControlRendering objects share it.
			if (container != null)
				container.AddService(implType, result);

			return result;
		}

		/// <summary>
		/// Draws the given <see cref="Control" />'s border.
		/// </summary>
		/// <param name="forControl">Control to draw border for.</param>
		/// <param name="pe">A <see cref="PaintEventArgs" /> that contains information about the control to paint.</param>
		/// <param name="style">Border edge style.</param>
		/// <param name="edges">Border edges.</param>
		public void DrawBorder(Control forControl, PaintEventArgs pe, EdgeStyle style, Edges edges)
		{
			Impl.DrawBorder(forControl, pe, style, edges);
		}

		/// <summary>
		/// Draws the edge on provided <see cref="Graphics" />.
		/// </summary>
		/// <param name="graphics">Graphics to draw on.</param>
		/// <param name="start">Edge start point.</param>
		/// <param name="end">Edge end point.</param>
		public void DrawEdge(Graphics graphics, Point start, Point end)
        {
            Impl.DrawEdge(graphics, start, end);
        }

		/// <summary>
		/// Draws text on the specified <see cref="Graphics" /> with the specified <see cref="Font" />, brush and formatting
		/// information.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics" /> object for drawing.</param>
		/// <param name="text">The text to draw.</param>
		/// <param name="font">A <see cref="Font" /> object that represents the font to use.</param>
		/// <param name="textBrush">The color of the text.</param>
		/// <param name="bounds">The bounds to drawing area.</param>
		/// <param name="stringFormat">A <see cref="StringFormat" /> object that specifies formatting attributes.</param>
		public void DrawString(Graphics graphics, string text, Font font, Brush textBrush, Rectangle bounds, StringFormat stringFormat)
        {
            Impl.DrawString(graphics, text, font, textBrush, bounds, stringFormat);
        }

		/// <summary>
		/// Draws text on the specified <see cref="Graphics" /> with the specified <see cref="Font" />, brush and formatting.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics" /> object for drawing.</param>
		/// <param name="text">The text to draw.</param>
		/// <param name="font">A <see cref="Font" /> object that represents the font to use.</param>
		/// <param name="textBrush">The color of the text.</param>
		/// <param name="bounds">The bounds to drawing area.</param>
		public void DrawString(Graphics graphics, string text, Font font, Brush textBrush, Rectangle bounds)
        {
            Impl.DrawString(graphics, text, font, textBrush, bounds);
        }

		/// <summary>
		/// Draws text on the specified <see cref="Graphics" /> with the specified <see cref="Font" />, color and formatting information.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics" /> object for drawing.</param>
		/// <param name="text">The text to draw.</param>
		/// <param name="font">A <see cref="Font" /> object that represents the font to use.</param>
		/// <param name="textColor">The color of the text.</param>
		/// <param name="bounds">The bounds to drawing area.</param>
		public void DrawString(Graphics graphics, string text, Font font, Color textColor, Rectangle bounds)
        {
            Impl.DrawString(graphics, text, font, textColor, bounds);
        }

		/// <summary>
		/// Draws the button.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics" /> object for drawing.</param>
		/// <param name="bounds">The bounds to drawing area.</param>
		/// <param name="image">The <see cref="Image" /> to draw on button.</param>
		/// <param name="isPressed">Button state is pressed.</param>
		/// <param name="isFocused">Button state is focused.</param>
		/// <param name="isMouseOverButton">Button state is hot.</param>
		/// <param name="enabled">Button state is enabled.</param>
		/// <param name="flat">Is button flat.</param>
		/// <param name="controlColors"><see cref="ControlColors"/> instance.</param>
		public void DrawButton(Graphics graphics, Rectangle bounds, Image image, bool isPressed,
			bool isFocused, bool isMouseOverButton, bool enabled, bool flat, ControlColors controlColors)
        {
            Impl.DrawButton(graphics, bounds, image, isPressed, isFocused, isMouseOverButton, enabled, flat, controlColors);
        }

		/// <summary>
		/// Draws an image at the given point.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics" /> object for drawing.</param>
		/// <param name="image">Image to draw.</param>
		/// <param name="x">The x-coordinate of the upper left corner of the drawn image.</param>
		/// <param name="y">The y-coordinate of the upper left corner of the drawn image.</param>
		public void DrawImage(Graphics graphics, Image image, int x, int y)
        {
            Impl.DrawImage(graphics, image, x, y);
        }

		/// <summary>
		/// Draws an image at the given bounds.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics" /> object for drawing.</param>
		/// <param name="image">Image to draw.</param>
		/// <param name="bounds">The bounds to drawing area.</param>
		public void DrawImage(Graphics graphics, Image image, Rectangle bounds)
        {
            Impl.DrawImage(graphics, image, bounds);
        }

		/// <summary>
		/// Draws the disabled <see cref="Image" />.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics" /> object for drawing.</param>
		/// <param name="image">Disabled image to draw.</param>
		/// <param name="bounds">The bounds to drawing area.</param>
		public void DrawImageDisabled(Graphics graphics, Image image, Rectangle bounds)
        {
            Impl.DrawImageDisabled(graphics, image, bounds);
        }

		/// <summary>
		/// Gets the rectangle for button.
		/// </summary>
		/// <param name="bounds">The bounds to drawing area.</param>
		/// <param name="flat">Is button flat.</param>
		/// <returns>Returns the <see cref="Rectangle" /> type.</returns>
		public Rectangle GetButtonRect(Rectangle bounds, bool flat)
		{
			return Impl.GetButtonRect(bounds, flat);
		}

		/// <summary>
		/// Gets the rectangle for button.
		/// </summary>
		/// <param name="bounds">The bounds to drawing area.</param>
		/// <param name="flat">Is button flat.</param>
		/// <param name="buttonWidth">The width of button rectangle.</param>
		/// <returns>Returns the <see cref="Rectangle" /> type.</returns>
		public Rectangle GetButtonRect(Rectangle bounds, bool flat, int buttonWidth)
		{
			return Impl.GetButtonRect(bounds, flat, buttonWidth);
		}

		/// <summary>
		/// Gets the rectangle for button.
		/// </summary>
		/// <param name="bounds">The bounds to drawing area.</param>
		/// <param name="flat">Is button flat.</param>
		/// <param name="buttonWidth">The width of button rectangle.</param>
		/// <param name="buttonAlign">Aligns the button rectangle within bounds.</param>
		/// <returns>Returns the <see cref="Rectangle" /> type.</returns>
		public Rectangle GetButtonRect(Rectangle bounds, bool flat, int buttonWidth, ButtonAlign buttonAlign)
		{
			return Impl.GetButtonRect(bounds, flat, buttonWidth, buttonAlign);
		}

		/// <summary>
		/// Gets the rectangle for button glyph.
		/// </summary>
		/// <param name="bounds">The bounds to drawing area.</param>
		/// <param name="flat">Is button flat.</param>
		/// <returns>Returns the <see cref="Rectangle" /> type.</returns>
		public Rectangle GetContentRect(Rectangle bounds, bool flat)
		{
			return Impl.GetContentRect(bounds, flat);
		}

		/// <summary>
		/// Gets the rectangle for button glyph.
		/// </summary>
		/// <param name="bounds">The bounds to drawing area.</param>
		/// <param name="flat">Is button flat.</param>
		/// <param name="buttonWidth">The width of button rectangle.</param>
		/// <param name="buttonAlign">Aligns the button rectangle within bounds.</param>
		/// <returns>Returns the <see cref="Rectangle" /> type.</returns>
		public Rectangle GetContentRect(Rectangle bounds, bool flat, int buttonWidth, ButtonAlign buttonAlign)
		{
			return Impl.GetContentRect(bounds, flat, buttonWidth, buttonAlign);
		}

		/// <summary>
		/// Gets control indent size.
		/// </summary>
		public int ControlIndent
		{
			get
			{
				return Impl.ControlIndent;
			}
		}

		/// <summary>
		/// Draws the background of control.
		/// </summary>
		/// <param name="e"><see cref="PaintEventArgs"/>.</param>
		public void DrawControlBackground(PaintEventArgs e)
        {
            Impl.DrawControlBackground(e);
        }

        /// <summary>
        /// Converts width from inches to pixels.
        /// </summary>
        /// <param name="inchesX">Width in inches.</param>
        /// <returns>Converted width.</returns>
        public int InchesToPixelsX(float inchesX)
        {
	        return Impl.InchesToPixelsX(inchesX);
        }

		/// <summary>
		/// Converts height from inches to pixels.
		/// </summary>
		/// <param name="inchesY">Heights in inches.</param>
		/// <returns>Converted height.</returns>
		public int InchesToPixelsY(float inchesY)
        {
	        return Impl.InchesToPixelsY(inchesY);
        }

		/// <summary>
		/// Scale width to current dpi.
		/// </summary>
		/// <param name="widthAt96Pdi">Width at 96 pdi.</param>
		/// <returns>Scaled width.</returns>
		public int ScaleToCurrentDpiX(int widthAt96Pdi)
        {
	        return Impl.ScaleToCurrentDpiX(widthAt96Pdi);
        }

		/// <summary>
		/// Scale height to current dpi.
		/// </summary>
		/// <param name="heightAt96Pdi">Height at 96 pdi.</param>
		/// <returns>Scaled height.</returns>
		public int ScaleToCurrentDpiY(int heightAt96Pdi)
        {
	        return Impl.ScaleToCurrentDpiY(heightAt96Pdi);
        }

		/// <summary>
		/// Gets the device context horizontal resolution.
		/// </summary>
		public float DpiX
		{
			get
			{
				return Impl.DpiX;
			}
		}

		/// <summary>
		/// Gets the device context vertical resolution.
		/// </summary>
		public float DpiY
		{
			get
			{
				return Impl.DpiY;
			}
		}

		/// <summary>
		/// Gets the <see cref="ControlColors" /> object for embedded viewer controls.
		/// </summary>
		public ControlColors Colors
		{
			get { return Impl.Colors; }
		}

		/// <summary>
		/// Gets the <see cref="ControlBrushes" /> object for embedded viewer controls.
		/// </summary>
		public ControlBrushes Brushes
		{
			get { return Impl.Brushes; }
		}

		/// <summary>
		/// Gets the <see cref="ControlPens" /> object for embedded viewer controls.
		/// </summary>
		public ControlPens Pens
		{
			get { return Impl.Pens; }
		}

		/// <summary>
		/// Gets the <see cref="ControlFonts" /> object for embedded viewer controls.
		/// </summary>
		public ControlFonts Fonts
		{
			get { return Impl.Fonts; }
		}

		/// <summary>
		/// Gets the <see cref="Color" /> collection for colors rendering.
		/// </summary>
		public Color[] CustomColors
		{
			get { return Impl.CustomColors; }
		}

		/// <summary>
		/// Centers the specified <see cref="Control" /> vertically.
		/// </summary>
		/// <param name="child">Control to center.</param>
		public void CenterVertically(Control child)
		{
			Impl.CenterVertically(child);
		}

		/// <summary>
		/// Gets info for the specified <see cref="Control" />.
		/// </summary>
		/// <param name="control">Control type.</param>
		/// <returns>Returns the <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.ControlInfo" /> for specified control.</returns>
		public ControlInfo ControlInfo(Type control)
		{
			return Impl.ControlInfo(control);
		}

		/// <summary>
		/// Gets info for <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.ChartGalleryInfo" /> control.
		/// </summary>
		public ChartGalleryInfo ChartGalleryInfo
		{
			get { return Impl.ChartGalleryInfo; }
		}

		/// <summary>
		/// Draws the side the convex rectangle: top, bottom.
		/// </summary>
		/// <param name="bounds">The bounds to drawing area.</param>
		/// <param name="g"><see cref="Graphics"/> instance.</param>
		/// <param name="color">A new <see cref="Color" /> structure that fills the rectangle.</param>
		/// <param name="borderColor">A new <see cref="Color" /> structure that draws the border color.</param>
		public void DrawHorizontalConvexRectangle(Rectangle bounds, Graphics g, Color? color = null, Color? borderColor = null)
		{
			Impl.DrawHorizontalConvexRectangle(bounds, g, color, borderColor);
		}

		/// <summary>
		/// Draws the side the concave rectangle: top, bottom.
		/// </summary>
		/// <param name="bounds">The bounds to drawing area.</param>
		/// <param name="g"><see cref="Graphics"/> instance.</param>
		/// <param name="color">A new <see cref="Color" /> structure that fills the rectangle.</param>
		/// <param name="borderColor">A new <see cref="Color" /> structure that draws the border color.</param>
		public void DrawHorizontalConcaveRectangle(Rectangle bounds, Graphics g, Color? color = null, Color? borderColor = null)
		{
			Impl.DrawHorizontalConcaveRectangle(bounds, g, color, borderColor);
		}

		/// <summary>
		/// Draws the side the convex rectangle: left, right.
		/// </summary>
		/// <param name="bounds">The bounds to drawing area.</param>
		/// <param name="g"><see cref="Graphics"/> instance.</param>
		/// <param name="color">A new <see cref="Color" /> structure that fills the rectangle.</param>
		/// <param name="borderColor">A new <see cref="Color" /> structure that draws the border color.</param>
		public void DrawVerticalConvexRectangle(Rectangle bounds, Graphics g, Color? color = null, Color? borderColor = null)
		{
			Impl.DrawVerticalConvexRectangle(bounds, g, color, borderColor);
		}

		/// <summary>
		/// Draws the side the concave rectangle: left, right.
		/// </summary>
		/// <param name="bounds">The bounds to drawing area.</param>
		/// <param name="g"><see cref="Graphics"/> instance.</param>
		/// <param name="color">A new <see cref="Color" /> structure that fills the rectangle.</param>
		/// <param name="borderColor">A new <see cref="Color" /> structure that draws the border color.</param>
		public void DrawVerticalConcaveRectangle(Rectangle bounds, Graphics g, Color? color = null, Color? borderColor = null)
		{
			Impl.DrawVerticalConcaveRectangle(bounds, g, color, borderColor);
		}

		/// <summary>
		/// Draws a frame rectangle.
		/// </summary>
		/// <param name="bounds">The bounds to drawing area.</param>
		/// <param name="g"><see cref="Graphics"/> instance.</param>
		/// <param name="color">A new <see cref="Color" /> structure that fills the rectangle.</param>
		public void DrawFrameRectangle(Rectangle bounds, Graphics g, Color? color = null)
		{
			Impl.DrawFrameRectangle(bounds, g, color);
		}

		public IEnumerable<ColorableElement> GetElements()
		{
			// When the implementation is not colourable, this yields an empty sequence instead of
			// null.
			return (Impl as IColorableControl)?.GetElements() ?? System.Linq.Enumerable.Empty<ColorableElement>();
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			// When the implementation is not colourable, this yields an empty sequence instead of
			// null.
			return (Impl as IColorableControl)?.GetChildControls() ?? System.Linq.Enumerable.Empty<IColorableControl>();
		}

		public Action<IColorableControl> ReApplyColors
		{
			set
			{
				// When the implementation is not colourable, the value is dropped and the getter
				// then returns null.
				if (Impl is IColorableControl colorableControl)
					colorableControl.ReApplyColors = value;
			}
			get
			{
				return (Impl as IColorableControl)?.ReApplyColors;
			}
		}

	}
}
