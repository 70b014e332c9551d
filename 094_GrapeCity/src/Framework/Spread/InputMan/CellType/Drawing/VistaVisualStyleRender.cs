namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Windows.Forms.VisualStyles;

	// Define a render based on Vista visual style.
	internal sealed class VistaVisualStyleRender
	{
		// Static Properties
		//
		// Gets or sets whether support vista visual style.
		//
		// <returns> True if current environment supports Vista visual style; otherwise false. </returns>
		public static bool IsSupported
		{
			get
			{
				// Major version 6 or above is required.
				return Application.RenderWithVisualStyles  // if tell me render with visual style.
									&& !(Environment.OSVersion.Version.Major < 6); // if above vista.
			}
		}

		// Static Methods
		//
		// Determines whether a visual style element is defined for the current visual style and OS.
		//
		// <param name="element"> A VisualStyleElement to examine. </param>
		// <returns> True if the element is defined; otherwise, false. </returns>
		public static bool IsElementDefined(VisualStyleElement element)
		{
			try
			{
				// Any exception from the check counts as not defined rather than being passed on.
				return VisualStyleRenderer.IsElementDefined(element);
			}
			catch
			{
				return false;
			}
		}

		//
		// Renders a background image.
		//
		// <param name="graphics"> The graphics surface to render to. </param>
		// <param name="bounds"> The display rectangle in which to render the background. </param>
		// <param name="element"> The visual style element for the part and state to render. </param>
		public static void DrawBackground(Graphics graphics, Rectangle bounds, VisualStyleElement element)
		{
			VisualStyleRenderer renderer = new VisualStyleRenderer(element);
			renderer.DrawBackground(graphics, bounds);
		}
	}
}
