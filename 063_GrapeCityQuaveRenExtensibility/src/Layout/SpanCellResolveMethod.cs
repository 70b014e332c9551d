namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Specifies how spanned cells are resolved.
	/// </summary>
	public enum SpanCellResolveMethod
	{
		/// <summary>
		/// The spanned cell is duplicated.
		/// </summary>
		DuplicateCell = 0,

		/// <summary>
		/// The spanned cell is null.
		/// </summary>
		NullCell = 1
	}
}
