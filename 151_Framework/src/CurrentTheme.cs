using System;
using System.Windows.Forms;

/// <summary>The Windows visual style in use; the modern style (Windows 8 and later) and those after it are 257 and up.</summary>
internal enum WindowsThemeName
{
	Classic = 0,
	Luna = 1,
	Aero = 256,
	Modern = 257,
}

/// <summary>The visual style the system draws with, read when asked.</summary>
internal sealed class CurrentTheme
{
	private readonly WindowsThemeName name;

	private CurrentTheme(WindowsThemeName name)
	{
		this.name = name;
	}

	public WindowsThemeName Name
	{
		get { return name; }
	}

	public static CurrentTheme Current
	{
		get
		{
			if (!Application.RenderWithVisualStyles)
			{
				return new CurrentTheme(WindowsThemeName.Classic);
			}
			Version version = Environment.OSVersion.Version;
			if (version < new Version(6, 0))
			{
				return new CurrentTheme(WindowsThemeName.Luna);
			}
			return new CurrentTheme(version >= new Version(6, 2) ? WindowsThemeName.Modern : WindowsThemeName.Aero);
		}
	}
}
