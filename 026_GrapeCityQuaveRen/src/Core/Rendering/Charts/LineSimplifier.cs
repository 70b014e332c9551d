/*
 * Reduces the number of vertices in geographic shapes by splitting each point run at its farthest
 * vertex, recursively, and collapsing runs that are close to straight. Process walks the shape
 * hierarchy and rebuilds each curve, polygon and collection from simplified point lists, dropping
 * parts that end up empty. Points are converted to float PointF, simplified, and converted back.
 * Dropped vertices keep their projection onto the collapsed segment, and segment endpoints are
 * marked critical. Both sets persist across every call on one instance, so a shared vertex in a
 * later shape is handled the same way, and results depend on the order shapes are processed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using Trace = System.Diagnostics.Trace;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Provides implementation of the reduction algorithm for the geographical data. 
	/// </summary>
	internal sealed class LineSimplifier
	{
		/// <summary>
		/// Squared tolerance distance, so the comparisons below can work on squares and skip square
		/// roots.
		/// </summary>
		private readonly double sqEpsilon;
		/// <summary>
		/// Endpoints of every segment collapsed so far; such a vertex is kept unchanged when it
		/// appears inside a later collapsed segment.
		/// </summary>
		private readonly HashSet<PointF> _criticalPoints = new HashSet<PointF>();
		/// <summary>
		/// Maps each dropped vertex to its lazily computed projection, so later occurrences of that
		/// vertex reuse it.
		/// </summary>
		private readonly Dictionary<PointF, ProjectedPoint> _originalToProjection = new Dictionary<PointF, ProjectedPoint>();

		public LineSimplifier(double ratio)
		{
			// Example: ratio 3 gives epsilon 9/1.5 = 6 and sqEpsilon 36; ratio 0 gives 0, which
			// makes Process return shapes untouched.
			var epsilon = ratio * ratio / 1.5;
			sqEpsilon = epsilon * epsilon;
		}

		public GeoShape Process(GeoShape shape)
		{
			if (sqEpsilon <= 0.0)
				return shape;
			// Any exception while rebuilding leaves the whole shape unchanged and writes a trace
			// warning.
			try
			{
				if (shape is GeoCurve)
					return Process(shape as GeoCurve);
				if (shape is GeoSurface)
					return Process(shape as GeoSurface);
				return shape is GeoGeometryCollection ? Process(shape as GeoGeometryCollection) : shape;
			}
			catch
			{
				Trace.TraceWarning("A shape of type {0} cannot be simplified.", shape.Type);
				return shape;
			}
		}

		private GeoCurve Process(GeoCurve shape)
		{
			Func<IEnumerable<GeoPoint>, IEnumerable<GeoPoint>> f = Process;
			return
				shape is GeoLinearRing ? new GeoLinearRing(f((shape as GeoLinearRing).Points)) :
				(shape is GeoLineString ? new GeoLineString(f((shape as GeoLineString).Points)) : (GeoCurve)shape);
		}

		private GeoGeometryCollection Process(GeoGeometryCollection shape)
		{
			return shape is GeoMultiLineString 
				? new GeoMultiLineString((shape as GeoMultiLineString).Lines.Select(Process).OfType<GeoLineString>().Where(x => !x.IsEmpty)) :
				(shape is GeoMultiPolygon
					? new GeoMultiPolygon((shape as GeoMultiPolygon).Polygons.Select(Process).Where(x => !x.IsEmpty))
					: (shape is GeoMultiPoint ? (GeoGeometryCollection)shape :
						new GeoGeometryCollection(shape.Shapes.Select(Process).Where(x => !x.IsEmpty))));
		}

		private GeoSurface Process(GeoSurface shape)
		{
			return shape is GeoPolygon ? Process(shape as GeoPolygon) :
				(shape is GeoPolyhedralSurface ? Process(shape as GeoPolyhedralSurface) : (GeoSurface)shape);
		}

		private GeoPolygon Process(GeoPolygon shape)
		{
			Func<IEnumerable<GeoLinearRing>, IEnumerable<GeoLinearRing>> f = ProcessSurfaceRings;
			return
				shape is GeoTriangle ? new GeoTriangle(f((shape as GeoTriangle).Rings)) :
				shape != null ? new GeoPolygon(f(shape.Rings)) : null;
		}

		private GeoPolyhedralSurface Process(GeoPolyhedralSurface shape)
		{
			return
				shape is GeoTin ? new GeoTin((shape as GeoTin).Triangles.Select(Process).Where(x => !x.IsEmpty).OfType<GeoTriangle>()) :
				shape != null ? new GeoPolyhedralSurface(shape.Polygons.Select(Process).Where(x => !x.IsEmpty)) : null;
		}

		private IEnumerable<GeoPoint> Process(IEnumerable<GeoPoint> points)
		{
			return Project(Simplify(Project(points)));
		}

		private IEnumerable<GeoLinearRing> ProcessSurfaceRings(IEnumerable<GeoLinearRing> rings)
		{
			// The first ring is the outer boundary and is kept even when empty, so ring positions
			// stay meaningful; later empty rings are dropped.
			return rings.Select(Process).Where((x, i) => i == 0 || !x.IsEmpty).OfType<GeoLinearRing>();
		}

		private static IEnumerable<PointF> Project(IEnumerable<GeoPoint> points)
		{
			return points.Select(p => new PointF((float)p.X, (float)p.Y));
		}

		private static IEnumerable<GeoPoint> Project(IEnumerable<PointF> points)
		{
			// Materialized into a List so the lazy simplification chain, with its updates to the
			// shared maps, runs once here.
			return new List<GeoPoint>(points.Select(p => new GeoPoint(p.X, p.Y)));
		}

		/// <summary>
		/// Simplifies the provided sequence of vertices.
		/// </summary>
		/// <param name="source">A sequence of vertices to simplify.</param>
		/// <returns>A simplified version of the input sequence.</returns>
		public IEnumerable<PointF> Simplify(IEnumerable<PointF> source)
		{
			var points = source.ToItemCollection();

			if (points.Count < 2)
				return points;

			var startPoint = points[0];
			var endPoint = points[points.Count - 1];
			var ring = Equals(startPoint, endPoint);
			// For a ring, IndexOf gives the last vertex that differs from the start, which
			// excludes the repeated closing vertex; -1 means every vertex is the same point.
			// Example: [A,B,C,A] gives 2.
			var index = ring ? IndexOf(points, startPoint) : (points.Count - 1);

			if (index == -1)
				return Enumerable.Empty<PointF>();

			var result = EvaluatePoints(points, 0, index, false).ToLazyItemCollection();
			// A ring needs at least three distinct vertices to enclose area, and a line needs two.
			if (result.Count < 2 || (ring && result.Count < 3))
				return Enumerable.Empty<PointF>();

			// Recloses the ring by repeating its first vertex.
			return ring ? result.Concat(new []{result[0]}) : result;
		}

		private IEnumerable<PointF> EvaluatePoints(IItemCollection<PointF> points, int startIndex, int endIndex, bool degradable)
		{
			var startPoint = points[startIndex];
			var endPoint = points[endIndex];

			// Find the point with the maximum distance from segment between start and end points

			var maxIndex = startIndex;
			double max = 0.0;

			for (var i = startIndex + 1; i < endIndex; i++)
			{
				var point = points[i];
				// sdist is the absolute cross product, which equals the perpendicular distance
				// times the chord length. Example: start (0,0), end (4,0) and point (1,2) give 8,
				// which is distance 2 times length 4.
				var sdist = Math.Abs(point.X*(startPoint.Y - endPoint.Y) + point.Y*(endPoint.X - startPoint.X) +
					(startPoint.X*endPoint.Y - endPoint.X*startPoint.Y));

				if (sdist > max)
				{
					max = sdist;
					maxIndex = i;
				}
			}

			// Squared chord length, so the test below checks distance squared against sqEpsilon
			// without dividing. In the example, 64 <= sqEpsilon*16 holds once epsilon is at least
			// 2.
			var point1 = (endPoint.X - startPoint.X) * (endPoint.X - startPoint.X) + (endPoint.Y - startPoint.Y) * (endPoint.Y - startPoint.Y);
			
			// If max distance is lesser than epsilon, we remove all other points

			if (max * max <= sqEpsilon * point1 && (degradable || startIndex == maxIndex || endIndex == maxIndex))
			{
				// On the top-level call degradable is false, and maxIndex can never reach
				// endIndex. The whole run therefore collapses only when no interior point lies off
				// the chord, leaving maxIndex at startIndex.
				var degraded = Degrade(points, startIndex, endIndex);
				// Degrade is an iterator and runs only when enumerated. The recursion itself is
				// eager, so every endpoint of the whole split tree is registered as critical
				// before any interior vertex is examined.
				_criticalPoints.Add(startPoint);
				_criticalPoints.Add(endPoint);
				return degraded;
			}

			// Otherwise, we go deep inside the curve

			return EvaluatePoints(points, startIndex, maxIndex, true).Concat(EvaluatePoints(points, maxIndex, endIndex, true).Skip(1));
		}

		private IEnumerable<PointF> Degrade(IItemCollection<PointF> points, int startIndex, int endIndex)
		{
			var start = GetCurrentProjection(points[startIndex]);
			var end = GetCurrentProjection(points[endIndex]);
			// An endpoint dropped earlier is emitted at its stored projection, so shared
			// boundaries line up.
			yield return start;

			for (var i = startIndex + 1; i < endIndex; i++)
			{
				// Arguments go in as (end, start); the projection line is the same either way.
				var projection = GetCurrentProjection(points[i], end, start);
				if (projection.HasValue)
					yield return projection.Value;
			}

			yield return end;
		}

		private PointF GetCurrentProjection(PointF point)
		{
			ProjectedPoint vertex;
			return _originalToProjection.TryGetValue(point, out vertex) ? vertex.Projection : point;
		}

		private PointF? GetCurrentProjection(PointF point, PointF lineStart, PointF lineEnd)
		{
			// Chord endpoints are already emitted by Degrade, so copies of them are skipped.
			if (Equals(point, lineStart) || Equals(point, lineEnd))
				return null;

			if (_criticalPoints.Contains(point))
				return point;

			ProjectedPoint vertex;

			if (_originalToProjection.TryGetValue(point, out vertex))
				return vertex.Projection;

			// On first sighting, the vertex records its projection onto this chord and is dropped
			// here.
			_originalToProjection.Add(point, new ProjectedPoint(point, lineStart, lineEnd));
			return null;
		}

		private static int IndexOf(IItemCollection<PointF> points, PointF point)
		{
			// Scans from the end for the first vertex that does not equal point.
			for (var i = points.Count - 1; i >= 0; i--)
				if (!Equals(points[i], point))
					return i;
			return -1;
		}

		private class ProjectedPoint
		{
			private readonly PointF _lineStart;
			private readonly PointF _lineEnd;
			private readonly PointF _original;
			private PointF? _projection;

			public ProjectedPoint(PointF original, PointF start, PointF end)
			{
				_original = original;
				_lineStart = start;
				_lineEnd = end;
			}

			public PointF Projection
			{
				get
				{
					if (!_projection.HasValue)
					{
						var e = _lineEnd;
						var dx = e.X - _lineStart.X;
						var dy = e.Y - _lineStart.Y;
						var coeff = dx * dx + dy * dy;
						var num = (_original.X - _lineStart.X) * dx + (_original.Y - _lineStart.Y) * dy;
						// t is the position of the orthogonal projection along the line. Example:
						// start (0,0), end (4,0) and original (1,2) give num 4, coeff 16, t 0.25
						// and projection (1,0).
						var t = num / coeff;
						var x = _lineStart.X + dx * t;
						var y = _lineStart.Y + dy * t;
						// Cached, so repeated lookups return one stable point.
						_projection = new PointF(x, y);
					}

					return _projection.Value;
				}
			}
		}
	}
}
