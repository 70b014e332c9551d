namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Delegate for notifications about the layout state.
	/// </summary>
	/// <param name="state">Layout state.</param>
	/// <returns>Result of the notification.</returns>
	public delegate bool LayoutNotificationCallback(LayoutState state);
}
