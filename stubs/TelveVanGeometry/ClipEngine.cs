// Stand-in for the Martinez polygon clipper (TelveVan.Geometry) that 026's PolygonClipper drives; no
// registry serves it. Written from that caller: polygon sets of contours, hole marking, and the
// intersection and difference of two sets (026's OperationType), handed on to the Clipper2 package.
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Clipper2Lib;

namespace TelveVan.Geometry
{
	/// <summary>One contour of a polygon set.</summary>
	internal sealed class Polygon2
	{
		private readonly List<Vector2> _points = new List<Vector2>();

		public Polygon2(PolygonSet owner)
		{
			Owner = owner;
		}

		public PolygonSet Owner { get; }

		/// <summary>Whether the contour lies inside an odd number of the set's other contours.</summary>
		public bool IsHole { get; internal set; }

		public void Add(Vector2 point) => _points.Add(point);

		public IEnumerable<Vector2> Points() => _points;

		internal PathD ToPath() => new PathD(_points.Select(p => new PointD(p.X, p.Y)));
	}

	/// <summary>A set of contours.</summary>
	internal sealed class PolygonSet
	{
		private readonly List<Polygon2> _paths = new List<Polygon2>();

		public void Add(Polygon2 path) => _paths.Add(path);

		public int GetNumPaths() => _paths.Count;

		public Polygon2 GetPath(int index) => _paths[index];

		/// <summary>Marks the contours that are holes of others.</summary>
		public void ComputeHoles()
		{
			foreach (var path in _paths)
			{
				var first = path.Points().FirstOrDefault();
				var point = new PointD(first.X, first.Y);
				path.IsHole = _paths.Count(other => other != path && Clipper.PointInPolygon(point, other.ToPath()) == PointInPolygonResult.IsInside) % 2 == 1;
			}
		}

		internal PathsD ToPaths() => new PathsD(_paths.Select(p => p.ToPath()));

		internal static PolygonSet FromPaths(PathsD paths)
		{
			var set = new PolygonSet();
			foreach (var path in paths)
			{
				var polygon = new Polygon2(set);
				foreach (var point in path)
					polygon.Add(new Vector2((float)point.x, (float)point.y));
				set.Add(polygon);
			}
			return set;
		}
	}

	/// <summary>Computes a boolean operation of the subject and clipper sets (even-odd filling).</summary>
	internal sealed class ClipEngine
	{
		public PolygonSet Subject { get; set; }

		public PolygonSet Clipper { get; set; }

		public PolygonSet Compute(OperationType operation)
		{
			var subject = Subject.ToPaths();
			var clip = Clipper.ToPaths();
			var result = operation == OperationType.INTERSECTION
				? Clipper2Lib.Clipper.Intersect(subject, clip, FillRule.EvenOdd, 4)
				: Clipper2Lib.Clipper.Difference(subject, clip, FillRule.EvenOdd, 4);
			return PolygonSet.FromPaths(result);
		}
	}
}
