/*
 * Returns a copy of a path in which each segment's three points are run through Converter.ToPoint
 * at the given resolution, 96 by default. The fill mode, each segment's type and its closed flag
 * are kept unchanged.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core.Canvas;

namespace GrapeCity.QuaveRen.Export.Svg.Page.Tools
{
	internal static class PathBuilder
	{
		internal static PathEx ApplyResolutionToPath(PathEx pathEx, float resolution = 96f)
		{
			// A path with null or no segments is returned as the same instance, not as a copy.
			if (pathEx.Segments == null || pathEx.Segments.Count <= 0) return pathEx;

			var segments = new List<PathEx.Segment>();
			foreach (var segment in pathEx.Segments)
			{
				var newSegment = ConvertSegmentAccordingResolution(segment, resolution);
				segments.Add(newSegment);
			}

			return new PathEx(segments, pathEx.FillMode);
		}

		private static PathEx.Segment ConvertSegmentAccordingResolution(PathEx.Segment segment, float resolution)
		{
			var p1 = Converter.ToPoint(segment.Point1, resolution);
			var p2 = Converter.ToPoint(segment.Point2, resolution);
			var p3 = Converter.ToPoint(segment.Point3, resolution);

			return new PathEx.Segment()
			{
				Closed = segment.Closed,
				Point1 = new System.Numerics.Vector2(p1.X, p1.Y),
				Point2 = new System.Numerics.Vector2(p2.X, p2.Y),
				Point3 = new System.Numerics.Vector2(p3.X, p3.Y),
				Type = segment.Type
			};
		}
	}
}
