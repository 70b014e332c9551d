namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Enumerates the results of a hit test.
	/// </summary>
	public enum HitTestResult
	{
		/// <summary>
		/// Nothing was hit.
		/// </summary>
		NoWhere = 0,

		/// <summary>
		/// An interactive area was hit.
		/// </summary>
		InteractiveArea = 1,

		/// <summary>
		/// A non-interactive area was hit.
		/// </summary>
		NonIteractiveArea = 2,

		/// <summary>
		/// An area with a tooltip was hit.
		/// </summary>
		TooltipArea = 3,

		/// <summary>
		/// An interactive area with a tooltip was hit.
		/// </summary>
		TooltipInteractiveArea = 4
	}
}
