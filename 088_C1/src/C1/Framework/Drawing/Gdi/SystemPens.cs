/*
 * Supplies a ColorPen for each Windows system color in SystemColors, built anew on every access so
 * that changing one pen's Color affects no other. The pens hold the system color itself, not a
 * snapshot of its RGB value.
 */
using System.Drawing;

namespace C1.Framework.Drawing.Gdi
{
	internal static class SystemPens
	{
		/// <summary>
		/// A SystemColors value keeps its system-color identity, and ToWin32 resolves it to RGB
		/// only when a draw builds the native pen. A pen kept across a change of the Windows color
		/// scheme therefore draws in the new color.
		/// </summary>
		public static Pen ActiveBorder
		{
			get { return new ColorPen(SystemColors.ActiveBorder); }
		}

		public static Pen ActiveCaption
		{
			get { return new ColorPen(SystemColors.ActiveCaption); }
		}

		public static Pen ActiveCaptionText
		{
			get { return new ColorPen(SystemColors.ActiveCaptionText); }
		}

		public static Pen AppWorkspace
		{
			get { return new ColorPen(SystemColors.AppWorkspace); }
		}

		public static Pen ButtonFace
		{
			get { return new ColorPen(SystemColors.ButtonFace); }
		}

		public static Pen ButtonHighlight
		{
			get { return new ColorPen(SystemColors.ButtonHighlight); }
		}

		public static Pen ButtonShadow
		{
			get { return new ColorPen(SystemColors.ButtonShadow); }
		}

		/// <summary>
		/// Nothing here is cached: two reads of Control return two distinct pen objects, so
		/// object.ReferenceEquals on them is false.
		/// </summary>
		public static Pen Control
		{
			get { return new ColorPen(SystemColors.Control); }
		}

		public static Pen ControlDark
		{
			get { return new ColorPen(SystemColors.ControlDark); }
		}

		public static Pen ControlDarkDark
		{
			get { return new ColorPen(SystemColors.ControlDarkDark); }
		}

		public static Pen ControlLight
		{
			get { return new ColorPen(SystemColors.ControlLight); }
		}

		public static Pen ControlLightLight
		{
			get { return new ColorPen(SystemColors.ControlLightLight); }
		}

		public static Pen ControlText
		{
			get { return new ColorPen(SystemColors.ControlText); }
		}

		public static Pen Desktop
		{
			get { return new ColorPen(SystemColors.Desktop); }
		}

		public static Pen GradientActiveCaption
		{
			get { return new ColorPen(SystemColors.GradientActiveCaption); }
		}

		public static Pen GradientInactiveCaption
		{
			get { return new ColorPen(SystemColors.GradientInactiveCaption); }
		}

		public static Pen GrayText
		{
			get { return new ColorPen(SystemColors.GrayText); }
		}

		public static Pen Highlight
		{
			get { return new ColorPen(SystemColors.Highlight); }
		}

		public static Pen HighlightText
		{
			get { return new ColorPen(SystemColors.HighlightText); }
		}

		public static Pen HotTrack
		{
			get { return new ColorPen(SystemColors.HotTrack); }
		}
		
		public static Pen InactiveBorder
		{
			get { return new ColorPen(SystemColors.InactiveBorder); }
		}

		public static Pen InactiveCaption
		{
			get { return new ColorPen(SystemColors.InactiveCaption); }
		}

		public static Pen InactiveCaptionText
		{
			get { return new ColorPen(SystemColors.InactiveCaptionText); }
		}

		public static Pen Info
		{
			get { return new ColorPen(SystemColors.Info); }
		}

		public static Pen InfoText
		{
			get { return new ColorPen(SystemColors.InfoText); }
		}

		public static Pen Menu
		{
			get { return new ColorPen(SystemColors.Menu); }
		}

		public static Pen MenuBar
		{
			get { return new ColorPen(SystemColors.MenuBar); }
		}

		public static Pen MenuHighlight
		{
			get { return new ColorPen(SystemColors.MenuHighlight); }
		}

		public static Pen MenuText
		{
			get { return new ColorPen(SystemColors.MenuText); }
		}

		public static Pen ScrollBar
		{
			get { return new ColorPen(SystemColors.ScrollBar); }
		}

		/// <summary>
		/// Window is the system background color of window client areas and WindowText its matching
		/// foreground. Both are read from the current scheme when a draw builds the native pen.
		/// </summary>
		public static Pen Window
		{
			get { return new ColorPen(SystemColors.Window); }
		}

		public static Pen WindowFrame
		{
			get { return new ColorPen(SystemColors.WindowFrame); }
		}

		public static Pen WindowText
		{
			get { return new ColorPen(SystemColors.WindowText); }
		}
	}
}
