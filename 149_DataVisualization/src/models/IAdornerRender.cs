/*
 * An adorner that draws onto an IRender engine from a list of points.
 */
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization.models
{
	public interface IAdornerRender
	{
		void render(IRender engine, List<PointF> points);
	}
}
