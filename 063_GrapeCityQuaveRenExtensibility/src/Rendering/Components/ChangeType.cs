namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Enumerated kind of changes applied to report item within renderer during render run.
	/// </summary>
	public enum ChangeType
	{
		/// <summary>
		/// No change happened, default value.
		/// </summary>
		None,

		/// <summary>
		/// Repaint changed report item.
		/// </summary>
		Repaint,

		/// <summary>
		/// Relayoit whole report before processing, as report item could affect content size dynamically.
		/// </summary>
		Relayout,

		/// <summary>
		/// Reprocess layout for only requested report item layout without pagination or any layout rules affected except for immediate changes of size.
		/// </summary>
		Reprocess,

		/// <summary>
		/// Action, for example, toggling.
		/// </summary>
		Action,
	}
}
