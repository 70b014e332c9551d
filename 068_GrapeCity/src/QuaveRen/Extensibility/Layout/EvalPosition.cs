namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Enumeration of evaluation position on the report page.
	/// </summary>
	public enum EvalPosition
	{
		/// <summary>
		/// Report evaluation area will be placed on top of the page .
		/// </summary>
		Top,

		/// <summary>
		/// Report evaluation area will be placed at the bottom of the page.
		/// </summary>
		Bottom
	}
}
