namespace C1.Win.Themes.Shared
{
	/// <summary>
	/// Marks a control of the ribbon family (ribbon, status bar, ribbon form) as one that themes style as a whole.
	/// </summary>
	internal interface IC1ThemeControl
	{
	}

	/// <summary>
	/// Marks a scroll bar control as one that themes style.
	/// </summary>
	internal interface IC1ThemeControl1
	{
	}

	/// <summary>
	/// Marks an input control as one that themes style.
	/// </summary>
	internal interface IC1ThemeControl2
	{
	}
}
