/*
 * An axis model that exposes its bounding rectangle.
 */
using System.Drawing;

namespace DataVisualization.models
{
	public interface IAxisModel : IModel
	{
		RectangleF rectangle { get; }
	}
}
