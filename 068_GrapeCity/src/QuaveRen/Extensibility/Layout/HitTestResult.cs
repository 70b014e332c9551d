namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents the result of a hit test.
	/// </summary>
	public enum HitTestResult
	{
		/// <summary>
		/// Nothing was hit.
		/// </summary>
		NoWhere,

		/// <summary>
		/// An interactive area was hit.
		/// </summary>
		InteractiveArea,

		/// <summary>
		/// A non-interactive area was hit.
		/// </summary>
		NonIteractiveArea,

		/// <summary>
		/// A tooltip area was hit.
		/// </summary>
		TooltipArea,

		/// <summary>
		/// An interactive area with a tooltip was hit.
		/// </summary>
		TooltipInteractiveArea
	}
}
