/// <summary>
/// Holds the text and flags shown for one item; the strings start empty and the flags false. Reset
/// clears the three strings and Checked, but clears Enabled only when isCommandChanged is false, so
/// Enabled is left as it was when the command changed. It then takes Level from settings.ScaleShift
/// and Pinned from settings.IsHex.
/// </summary>
internal class DisplayState
{
	private int level;

	private bool enabled;

	private bool isChecked;

	private bool pinned;

	private string title = string.Empty;

	private string subtitle = string.Empty;

	private string tooltip = string.Empty;

	internal DisplayState()
	{
	}

	internal string Title
	{
		get
		{
			return this.title;
		}
		set
		{
			this.title = value;
		}
	}

	internal string Subtitle
	{
		get
		{
			return this.subtitle;
		}
		set
		{
			this.subtitle = value;
		}
	}

	internal string Tooltip
	{
		get
		{
			return this.tooltip;
		}
		set
		{
			this.tooltip = value;
		}
	}

	internal int Level
	{
		get
		{
			return this.level;
		}
		set
		{
			this.level = value;
		}
	}

	internal bool Enabled
	{
		get
		{
			return this.enabled;
		}
		set
		{
			this.enabled = value;
		}
	}

	internal bool Checked
	{
		get
		{
			return this.isChecked;
		}
		set
		{
			this.isChecked = value;
		}
	}

	internal bool Pinned
	{
		get
		{
			return this.pinned;
		}
		set
		{
			this.pinned = value;
		}
	}

	internal void Reset(PatternFormatter settings, bool isCommandChanged)
	{
		this.title = string.Empty;
		this.subtitle = string.Empty;
		this.tooltip = string.Empty;
		if (!isCommandChanged)
		{
			this.enabled = false;
		}
		this.isChecked = false;
		this.level = settings.ScaleShift;
		this.pinned = settings.IsHex;
	}
}
