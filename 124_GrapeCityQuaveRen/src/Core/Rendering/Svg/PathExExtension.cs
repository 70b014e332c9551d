using System;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Svg
{
	/// <summary>
	/// Length and position helpers for paths made of MoveTo and LineTo segments; curve segments are
	/// not counted, except by GetTotalLength, which flattens a copy of the path first.
	/// </summary>
	internal static class PathExExtension
	{
		internal const float SplineApproximatePrecision = 1;

		public static float GetTotalLength(this PathEx path)
		{
			//using the clone object cause the original CustomPath will be modofied.
			var flattened = path.Clone();
			flattened.Flatten(SplineApproximatePrecision);
			float total = 0;
			Vector2 lastPoint = Vector2.Zero;
			// Only MoveTo and LineTo segments are summed, and the jump made by a MoveTo adds no
			// length.
			foreach (var segment in flattened.Segments)
			{
				switch (segment.Type)
				{
					case PathEx.SegmentType.MoveTo:
						lastPoint = segment.Point1;
						break;
					case PathEx.SegmentType.LineTo:
						total += (segment.Point1 - lastPoint).Length();
						lastPoint = segment.Point1;
						break;
				}
			}
			return total;
		}

		/// <summary>
		/// Returns the point at the given distance along the path and the angle of its segment in
		/// degrees; both stay empty and 0 when the offset lies beyond the path.
		/// </summary>
		public static void LocationAngleAtOffset(this PathEx path, double offset, out PointF point, out float angle)
		{
			point = PointF.Empty;
			angle = 0f;
			float len = 0;
			Vector2 point1 = Vector2.Zero, point0 = Vector2.Zero;
			double totalLength;
			//now we need to locate the exact segment based on the given offset. and then get the location and angel value.
			int foundSegmentIndex = path.SearchForSegment(offset, out totalLength);
			if (foundSegmentIndex < 0)
			{
				return;
			}
			point1 = path.Segments.ElementAt(foundSegmentIndex).Point1;
			// For the first segment the start point stays at the origin.
			if (foundSegmentIndex > 0)
			{
				point0 = path.Segments.ElementAt(foundSegmentIndex - 1).Point1;
			}
			//calculate the length of the segment.
			len = (point1 - point0).Length();
			//now we could locate the exact point that given offset value.
			offset -= totalLength;
			// Linear interpolation within the segment; e.g. offset 5 into a 10-long segment from
			// (0,0) to (10,0) gives (5,0). A zero-length segment would divide by zero.
			point = new PointF((float)(point0.X + (offset / len) * (point1.X - point0.X)),
				(float)(point0.Y + (offset / len) * (point1.Y - point0.Y)));
			//calculate angle value.
			angle = (float)(Math.Atan2(point1.Y - point0.Y, point1.X - point0.X) * 180 / Math.PI);//convert this to degrees.
		}

		/// <summary>
		/// Check if current offset is on current path.
		/// </summary>
		/// <returns>True for on the path, False for not.</returns>
		public static bool OffsetOnPath(this PathEx path, double offset)
		{
			float len = 0f;
			double totalLength = 0;
			Vector2 point1 = Vector2.Zero, point0 = Vector2.Zero;
			int foundSegmentIndex = path.SearchForSegment(offset, out totalLength);
			if (foundSegmentIndex < 0)
			{
				return false;
			}

			point1 = path.Segments.ElementAt(foundSegmentIndex).Point1;
			if (foundSegmentIndex > 0)
			{
				point0 = path.Segments.ElementAt(foundSegmentIndex - 1).Point1;
			}
			//calculate the length of the segment.
			len = (point1 - point0).Length();
			offset -= totalLength;

			return offset >= 0 && offset <= len;
		}

		/// <summary>
		/// Returns the index of the LineTo segment that contains the offset, with totalLength set
		/// to the length before that segment, or -1 when the offset is at or past the end.
		/// </summary>
		private static int SearchForSegment(this PathEx path, double offset, out double totalLength)
		{
			totalLength = 0;
			int index = 0;
			Vector2 lastPoint = Vector2.Zero;
			foreach (var item in path.Segments)
			{
				switch (item.Type)
				{
					case PathEx.SegmentType.MoveTo:
						lastPoint = item.Point1;
						break;
					case PathEx.SegmentType.LineTo:
						float len = (item.Point1 - lastPoint).Length();
						// The comparison is strict, so an offset exactly at a segment end is
						// placed in the next segment.
						if ((totalLength + len) > offset)
						{
							//find that segment now.
							return index;
						}
						totalLength += len;
						lastPoint = item.Point1;
						break;
				}
				index++;
			}
			return -1;//not found anything.
		}
	}
}
