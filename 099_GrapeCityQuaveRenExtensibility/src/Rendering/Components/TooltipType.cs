namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Specifies the type of a tooltip.
	/// </summary>
	public enum TooltipType
	{
		/// <summary>
		/// No tooltip.
		/// </summary>
		None = 0,
		/// <summary>
		/// A regular tooltip.
		/// </summary>
		Tooltip = 1,
		/// <summary>
		/// A balloon tooltip.
		/// </summary>
		Balloon = 2
	}
}
