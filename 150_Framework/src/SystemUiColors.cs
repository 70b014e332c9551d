/*
 * Exposes the System.Drawing.SystemColors entries as ColorValue properties. Each getter wraps one
 * entry in a new SolidColorBrush. The color is whatever that SystemColors property returns when
 * the getter runs, so each read reflects the desktop settings at that moment. Nothing is cached
 * here, and every read allocates a separate brush. Writing the full name
 * System.Drawing.SystemColors keeps each lookup unambiguous even if another type named
 * SystemColors is in scope.
 */
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using System.Drawing;

internal static class SystemUiColors
{
	public static ColorValue ActiveBorder
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.ActiveBorder);
		}
	}

	public static ColorValue ActiveCaption
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.ActiveCaption);
		}
	}

	public static ColorValue ActiveCaptionText
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.ActiveCaptionText);
		}
	}

	public static ColorValue AppWorkspace
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.AppWorkspace);
		}
	}

	/// <summary>
	/// ButtonFace and Control both come from the same family of 3-D element colors. They are read
	/// separately, so each one follows its own system setting.
	/// </summary>
	public static ColorValue ButtonFace
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.ButtonFace);
		}
	}

	public static ColorValue ButtonHighlight
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.ButtonHighlight);
		}
	}

	public static ColorValue ButtonShadow
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.ButtonShadow);
		}
	}

	/// <summary>
	/// Despite its name, this property is a brush for the control background color. It has no
	/// connection to any Control type.
	/// </summary>
	public static ColorValue Control
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.Control);
		}
	}

	public static ColorValue ControlDark
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.ControlDark);
		}
	}

	public static ColorValue ControlDarkDark
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.ControlDarkDark);
		}
	}

	public static ColorValue ControlLight
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.ControlLight);
		}
	}

	public static ColorValue ControlLightLight
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.ControlLightLight);
		}
	}

	public static ColorValue ControlText
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.ControlText);
		}
	}

	public static ColorValue Desktop
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.Desktop);
		}
	}

	/// <summary>
	/// GradientActiveCaption and GradientInactiveCaption are the second colors of the caption
	/// gradients that pair with ActiveCaption and InactiveCaption.
	/// </summary>
	public static ColorValue GradientActiveCaption
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.GradientActiveCaption);
		}
	}

	public static ColorValue GradientInactiveCaption
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.GradientInactiveCaption);
		}
	}

	public static ColorValue GrayText
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.GrayText);
		}
	}

	/// <summary>
	/// Highlight is the fill behind selected items and HighlightText is drawn on top of it. Taking
	/// both from this class keeps the pair matched under any theme.
	/// </summary>
	public static ColorValue Highlight
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.Highlight);
		}
	}

	public static ColorValue HighlightText
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.HighlightText);
		}
	}

	public static ColorValue HotTrack
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.HotTrack);
		}
	}

	public static ColorValue InactiveBorder
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.InactiveBorder);
		}
	}

	public static ColorValue InactiveCaption
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.InactiveCaption);
		}
	}

	public static ColorValue InactiveCaptionText
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.InactiveCaptionText);
		}
	}

	/// <summary>
	/// Info and InfoText are the tooltip background and text colors, meant to be used together.
	/// </summary>
	public static ColorValue Info
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.Info);
		}
	}

	public static ColorValue InfoText
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.InfoText);
		}
	}

	public static ColorValue Menu
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.Menu);
		}
	}

	public static ColorValue MenuBar
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.MenuBar);
		}
	}

	public static ColorValue MenuHighlight
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.MenuHighlight);
		}
	}

	public static ColorValue MenuText
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.MenuText);
		}
	}

	public static ColorValue ScrollBar
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.ScrollBar);
		}
	}

	/// <summary>
	/// Window is the background of client areas and WindowText is the text drawn on it.
	/// </summary>
	public static ColorValue Window
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.Window);
		}
	}

	public static ColorValue WindowFrame
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.WindowFrame);
		}
	}

	public static ColorValue WindowText
	{
		get
		{
			return new SolidColorBrush(System.Drawing.SystemColors.WindowText);
		}
	}
}
