namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Span cell method resolver.
	/// </summary>
	public interface ISpanCellMethodResolver
	{
		/// <summary>
		/// Gets the span cell resolve mode.
		/// </summary>
		SpanCellResolveMethod SpanResolveMethod { get; }
	}

	/// <summary>
	/// Span cell resolve mode.
	/// </summary>
	public enum SpanCellResolveMethod
	{
		/// <summary>
		/// Duplicate cell mode.
		/// </summary>
		DuplicateCell = 0,

		/// <summary>
		/// Null cell mode.
		/// </summary>
		NullCell = 1
	}
}
