/*
 * Converts a PathEx into a GDI+ GraphicsPath by flattening its segments into parallel lists of
 * points and point types, then mapping the fill mode: Winding stays Winding and every other value
 * becomes Alternate. A null path gives null.
 */
using System.Numerics;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using static GrapeCity.QuaveRen.Drawing.PathExtensions;

namespace GrapeCity.QuaveRen.Drawing.Gdi.Tools
{
	public static class PathExtensions
	{
		public static GraphicsPath ToGdi(this PathEx path)
		{
			if (path == null)
				return null;


			List<Vector2> points = new List<Vector2>();
			List<byte> types = new List<byte>();

			foreach (PathEx.Segment segment in path.Segments)
			{
				// A Bezier segment adds three points, each marked Bezier3. A closed figure end
				// adds no point but sets CloseSubpath on the last point type, and an open one adds
				// nothing.
				switch (segment.Type)
				{
					case PathEx.SegmentType.Start:
						points.Add(segment.Point1);
						types.Add((byte)PointType.Start);
						break;
					case PathEx.SegmentType.LineTo:
						points.Add(segment.Point1);
						types.Add((byte)PointType.Line);
						break;
					case PathEx.SegmentType.BezierTo:
						points.Add(segment.Point1);
						points.Add(segment.Point2);
						points.Add(segment.Point3);
						types.Add((byte)PointType.Bezier3);
						types.Add((byte)PointType.Bezier3);
						types.Add((byte)PointType.Bezier3);
						break;
					case PathEx.SegmentType.FigureEnd:
						if (segment.Closed)
						{
							types[types.Count - 1] |= (byte)PointType.CloseSubpath;
							break;
						}
						break;
				}
			}

			var fillMode = path.FillMode == FillModeEx.Winding ? FillMode.Winding : FillMode.Alternate;

			//otherwise there will be an exception in case of empty path
			if (points.Count == 0)
				return new GraphicsPath(fillMode);

			return new GraphicsPath(GrapeCity.QuaveRen.Drawing.PathExtensions.ToPoints(points.ToArray()), types.ToArray(), fillMode);
		}
	}
}
