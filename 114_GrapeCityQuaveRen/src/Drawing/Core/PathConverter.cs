/*
 * Converts a PathEx segment list into a GcGraphics path, mapping Start, Line and Bezier segments
 * to figure calls with points scaled through Converter.ToPoint at the graphics resolution. A Start
 * that arrives while a figure is still open first ends that figure. A Closing segment is then
 * inserted before the Start in a working copy of the list, and the caller's PathEx is replaced
 * with that list through the ref parameter. After the loop, an open last figure is ended as
 * Opened, and the path is closed if needed.
 */
using System.Linq;
using GrapeCity.QuaveRen.Drawing.Core.Canvas;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.QuaveRen.Drawing.Core
{
	internal static class PathConverter
	{
		internal static IPath ConvertPathExToPath(ref PathEx pathEx, GcGraphics graphics)
		{
			var path = graphics.CreatePath();
			// Any fill mode other than Winding maps to Alternate.
			path.SetFillMode(pathEx.FillMode == FillModeEx.Winding ? FillMode.Winding : FillMode.Alternate);
			var isSegmentRearranged = false;
			// True while no figure is open; it starts true so a leading Start does not end a
			// figure.
			var isSegmentFinalized = true;
			var segments = pathEx.Segments.ToList();
			for (var i = 0; i < segments.Count; i++)
			{
				var segment = segments[i];
				if (segment.Type == PathEx.SegmentType.Closing || (!isSegmentFinalized && segment.Type == PathEx.SegmentType.Start))
				{
					// For a Start, this ends the open figure using the Start segment's own Closed
					// flag.
					CreateClosingSegment(path, segment);
					if (segment.Type == PathEx.SegmentType.Closing)
					{
						isSegmentFinalized = true;
						continue;
					}

					isSegmentRearranged = true;
					// Example: Start, Line, Start becomes Start, Line, Closing, Start, and i++
					// leaves i on the Start, which is begun below.
					segments.Insert(i, new PathEx.Segment { Closed = segment.Closed, Type = PathEx.SegmentType.Closing });
					i++;
				}
				CreateSegment(path, segment, graphics);
				isSegmentFinalized = false;
			}

			// The original segment count is checked, so an empty path ends no figure.
			if (!isSegmentFinalized && pathEx.Segments.Count > 0)
				path.EndFigure(FigureEnd.Opened);

			if (!path.IsClosed)
				path.Close();

			if (isSegmentRearranged)
				pathEx = new PathEx(segments, pathEx.FillMode);

			return path;
		}

		private static void CreateSegment(IPath path, PathEx.Segment segment, GcGraphics graphics)
		{
			// A null path or graphics makes this a no-op. Closing segments and any other type also
			// add nothing here.
			if (path == null || graphics == null)
				return;

			if (segment.Type == PathEx.SegmentType.Start)
			{
				path.BeginFigure(Converter.ToPoint(segment.Point1, graphics.Resolution));
			}
			else if (segment.Type == PathEx.SegmentType.Line)
			{
				path.AddLine(Converter.ToPoint(segment.Point1, graphics.Resolution));
			}
			else if (segment.Type == PathEx.SegmentType.Bezier)
			{
				path.AddBezier(Converter.ToPoint(segment.Point1, graphics.Resolution),
					Converter.ToPoint(segment.Point2, graphics.Resolution),
					Converter.ToPoint(segment.Point3, graphics.Resolution));
			}
		}

		private static void CreateClosingSegment(IPath path, PathEx.Segment segment)
		{
			if (path == null)
				return;

			if (segment.Type == PathEx.SegmentType.Closing || segment.Type == PathEx.SegmentType.Start)
				path.EndFigure(segment.Closed ? FigureEnd.Closed : FigureEnd.Opened);
		}
	}
}
