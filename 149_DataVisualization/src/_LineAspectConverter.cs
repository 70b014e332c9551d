/*
 * Turns a polyline into a stepped one for the chosen LineAspect. swapAxes exchanges which path
 * StepLeft and StepRight take and moves StepCenter's step from the X midpoint to the Y midpoint.
 * Lists of fewer than two points, and aspects outside the three step kinds, come back as the same
 * list instance.
 */
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization
{
	internal class _LineAspectConverter
	{
		bool _swapAxes;
		LineAspect _lineAspect;
		public _LineAspectConverter(bool swapAxes, LineAspect lineAspect)
		{
			_swapAxes = swapAxes;
			_lineAspect = lineAspect;
		}
		public List<PointF> convert(List<PointF> points)
		{
			if (points.Count > 1)
			{
				// Moves along X first at the old Y, then along Y: (0,0),(10,5) becomes
				// (0,0),(10,0),(10,5). This gives 2n-1 points.
				if ((_swapAxes && _lineAspect == LineAspect.StepLeft) || (!_swapAxes && _lineAspect == LineAspect.StepRight))
				{
					var ret = new List<PointF>();
					ret.Add(points[0]);
					for (var i = 1; i < points.Count; i++)
					{
						ret.Add(new PointF(points[i].X, points[i - 1].Y));
						ret.Add(new PointF(points[i].X, points[i].Y));
					}
					return ret;

				}
				else if ((_swapAxes && _lineAspect == LineAspect.StepRight) || (!_swapAxes && _lineAspect == LineAspect.StepLeft))
				{
					var ret = new List<PointF>();
					ret.Add(points[0]);
					for (var i = 1; i < points.Count; i++)
					{
						ret.Add(new PointF(points[i - 1].X, points[i].Y));
						ret.Add(new PointF(points[i].X, points[i].Y));
					}
					return ret;
				}
				else if (_swapAxes && _lineAspect == LineAspect.StepCenter)
				{
					var ret = new List<PointF>();
					ret.Add(points[0]);
					for (var i = 1; i < points.Count; i++)
					{
						var middY = points[i - 1].Y + (points[i].Y - points[i - 1].Y) / 2;
						ret.Add(new PointF(points[i - 1].X, middY));
						ret.Add(new PointF(points[i].X, middY));
						ret.Add(new PointF(points[i].X, points[i].Y));
					}
					return ret;
				}
				else if (!_swapAxes && _lineAspect == LineAspect.StepCenter)
				{
					var ret = new List<PointF>();
					ret.Add(points[0]);
					for (var i = 1; i < points.Count; i++)
					{
						var middX = points[i - 1].X + (points[i].X - points[i - 1].X) / 2;
						ret.Add(new PointF(middX, points[i - 1].Y));
						ret.Add(new PointF(middX, points[i].Y));
						ret.Add(new PointF(points[i].X, points[i].Y));
					}
					return ret;
				}
				else
				{
					return points;
				}
			}
			else
			{
				return points;
			}
		}
	}
}
