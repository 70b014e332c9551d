/*
 * A header or footer model with its parent chart model, title and shape.
 */
namespace DataVisualization.models
{
	public interface IHeaderFooterModel : IModel
	{
		IDvModel parent { get; }
		string title { get; }
		IShape Shape { get; }
	}
}
