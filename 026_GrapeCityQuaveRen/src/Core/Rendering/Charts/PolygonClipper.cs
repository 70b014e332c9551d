using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using TelveVan.Geometry;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Each input is a single contour, and the result may hold several contours, because clipping
	/// can split a shape.
	/// </summary>
	static class PolygonClipper
	{
		public enum Operation
		{
			/// <summary> Keep common areas. </summary>
			Intersect,

			/// <summary> Difference two shapes </summary>
			Exclude,
		}

		/// <summary> Clips the subject path according to the clipper path. Only shapes is
		/// clipper path will be left. </summary>
		public static IEnumerable<PointF[]> Process(
			PointF[] subj, PointF[] clip, Operation operation)
		{
			ClipEngine clipper = new ClipEngine();
			PolygonSet subject = new PolygonSet();
			PolygonSet clipshape = new PolygonSet();
			Polygon2 subject_path = new Polygon2(subject);
			Polygon2 clipper_path = new Polygon2(clipshape);

			foreach (var p in subj)
				subject_path.Add(new Vector2(p.X, p.Y));

			foreach (var p in clip)
				clipper_path.Add(new Vector2(p.X, p.Y));

			subject.Add(subject_path);
			clipshape.Add(clipper_path);

			// Holes are computed before clipping so the engine knows each path's orientation.
			subject.ComputeHoles();
			clipshape.ComputeHoles();

			clipper.Subject = subject;
			clipper.Clipper = clipshape;
			PolygonSet clipped_path = clipper.Compute(operation == Operation.Intersect ? OperationType.INTERSECTION : OperationType.DIFFERENCE);

			// Each returned array is one path of the result, holes included, without marking which
			// paths are holes.
			clipped_path.ComputeHoles();
			for (int i = 0; i < clipped_path.GetNumPaths(); i++)
			{
				var path = clipped_path.GetPath(i);
				yield return path.Points().Select(v => new PointF(v.X, v.Y)).ToArray();
			}
		}
	}
}
