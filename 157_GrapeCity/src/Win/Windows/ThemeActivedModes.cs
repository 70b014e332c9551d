namespace GrapeCity.Win.Windows
{
#pragma warning disable CS1591
	/// <summary>
	/// Defines the theming active modes.
	/// </summary>
	internal enum ThemeActivedModes
	{
		System,
		Application,
	}
#pragma warning restore
}
