namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Provides the method for resolving spanned cells.
	/// </summary>
	public interface ISpanCellMethodResolver
	{
		/// <summary>
		/// Gets the method for resolving spanned cells.
		/// </summary>
		SpanCellResolveMethod SpanResolveMethod { get; }
	}
}
