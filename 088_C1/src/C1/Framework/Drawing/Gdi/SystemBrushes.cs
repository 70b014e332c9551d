/*
 * Supplies a brush for each color in the SystemColors set, one read-only static property per
 * color. Every getter constructs a new ColorBrush from the SystemColors member of the same name
 * and returns it as a Brush, so the class holds no fields and shares no state between calls.
 * Because nothing is cached, each read yields a separate object, and two reads of the same
 * property never return the same instance. No call order is needed, and any property can be read
 * at any time.
 */
using System.Drawing;

namespace C1.Framework.Drawing.Gdi
{
	/// <summary>
	/// Static, so it is never instantiated; it only groups the color-to-brush getters.
	/// </summary>
	internal static class SystemBrushes
	{
		/// <summary>
		/// Builds a fresh brush on every read. Keep the returned object if the same brush is needed
		/// again, rather than reading the property a second time.
		/// </summary>
		public static Brush ActiveBorder
		{
			get
			{
				return new ColorBrush(SystemColors.ActiveBorder);
			}
		}

		public static Brush ActiveCaption
		{
			get
			{
				return new ColorBrush(SystemColors.ActiveCaption);
			}
		}

		public static Brush ActiveCaptionText
		{
			get
			{
				return new ColorBrush(SystemColors.ActiveCaptionText);
			}
		}

		public static Brush AppWorkspace
		{
			get
			{
				return new ColorBrush(SystemColors.AppWorkspace);
			}
		}

		public static Brush ButtonFace
		{
			get
			{
				return new ColorBrush(SystemColors.ButtonFace);
			}
		}

		public static Brush ButtonHighlight
		{
			get
			{
				return new ColorBrush(SystemColors.ButtonHighlight);
			}
		}

		public static Brush ButtonShadow
		{
			get
			{
				return new ColorBrush(SystemColors.ButtonShadow);
			}
		}

		/// <summary>
		/// Like the other getters, this one takes its color from the SystemColors member with the
		/// same name. The mapping is one to one, with no fallback or blending.
		/// </summary>
		public static Brush Control
		{
			get
			{
				return new ColorBrush(SystemColors.Control);
			}
		}

		public static Brush ControlDark
		{
			get
			{
				return new ColorBrush(SystemColors.ControlDark);
			}
		}

		public static Brush ControlDarkDark
		{
			get
			{
				return new ColorBrush(SystemColors.ControlDarkDark);
			}
		}

		public static Brush ControlLight
		{
			get
			{
				return new ColorBrush(SystemColors.ControlLight);
			}
		}

		public static Brush ControlLightLight
		{
			get
			{
				return new ColorBrush(SystemColors.ControlLightLight);
			}
		}

		public static Brush ControlText
		{
			get
			{
				return new ColorBrush(SystemColors.ControlText);
			}
		}

		public static Brush Desktop
		{
			get
			{
				return new ColorBrush(SystemColors.Desktop);
			}
		}

		public static Brush GradientActiveCaption
		{
			get
			{
				return new ColorBrush(SystemColors.GradientActiveCaption);
			}
		}

		public static Brush GradientInactiveCaption
		{
			get
			{
				return new ColorBrush(SystemColors.GradientInactiveCaption);
			}
		}

		public static Brush GrayText
		{
			get
			{
				return new ColorBrush(SystemColors.GrayText);
			}
		}

		/// <summary>
		/// Highlight and HighlightText read two separate SystemColors members, so their two brushes
		/// are built independently.
		/// </summary>
		public static Brush Highlight
		{
			get
			{
				return new ColorBrush(SystemColors.Highlight);
			}
		}

		public static Brush HighlightText
		{
			get
			{
				return new ColorBrush(SystemColors.HighlightText);
			}
		}

		public static Brush HotTrack
		{
			get
			{
				return new ColorBrush(SystemColors.HotTrack);
			}
		}

		public static Brush InactiveBorder
		{
			get
			{
				return new ColorBrush(SystemColors.InactiveBorder);
			}
		}

		public static Brush InactiveCaption
		{
			get
			{
				return new ColorBrush(SystemColors.InactiveCaption);
			}
		}

		public static Brush InactiveCaptionText
		{
			get
			{
				return new ColorBrush(SystemColors.InactiveCaptionText);
			}
		}

		public static Brush Info
		{
			get
			{
				return new ColorBrush(SystemColors.Info);
			}
		}

		public static Brush InfoText
		{
			get
			{
				return new ColorBrush(SystemColors.InfoText);
			}
		}

		public static Brush Menu
		{
			get
			{
				return new ColorBrush(SystemColors.Menu);
			}
		}

		public static Brush MenuBar
		{
			get
			{
				return new ColorBrush(SystemColors.MenuBar);
			}
		}

		public static Brush MenuHighlight
		{
			get
			{
				return new ColorBrush(SystemColors.MenuHighlight);
			}
		}

		public static Brush MenuText
		{
			get
			{
				return new ColorBrush(SystemColors.MenuText);
			}
		}

		public static Brush ScrollBar
		{
			get
			{
				return new ColorBrush(SystemColors.ScrollBar);
			}
		}

		public static Brush Window
		{
			get
			{
				return new ColorBrush(SystemColors.Window);
			}
		}

		public static Brush WindowFrame
		{
			get
			{
				return new ColorBrush(SystemColors.WindowFrame);
			}
		}

		/// <summary>
		/// The last getter follows the same pattern. Adding another color needs only one more
		/// property of this shape.
		/// </summary>
		public static Brush WindowText
		{
			get
			{
				return new ColorBrush(SystemColors.WindowText);
			}
		}
	}
}
