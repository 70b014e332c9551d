/*
 * Turns a RegionEx, an ordered list of exclude, intersect and include steps over rectangles,
 * nested regions and paths, into a CompiledRegion made of rectangles and polygons. Compile applies
 * each step to one accumulating CompiledRegion in collection order, so the result depends on that
 * order. Nested regions are compiled recursively and their pieces are applied one by one. Paths go
 * through GetPolygons, which flattens a copy of the path into one point list per figure, and the
 * path extensions apply each of those polygons in turn.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
	public static class CompiledRegionExtensions
	{
		public static CompiledRegion Compile(this RegionEx region)
		{
			return Compile(region.Entities);
		}
		private static CompiledRegion Compile(IReadOnlyCollection<RegionEx.RegionEntity> entities)
		{
			// Every step works on this accumulator in place; only the intersect-with-region case
			// swaps it for a new object.
			var compiledRegion = new CompiledRegion();

			foreach (RegionEx.RegionEntity entity in entities)
			{
				switch (entity.Action)
				{
					case RegionEx.EntityAction.Exclude:
						switch (entity.Type)
						{
							case RegionEx.EntityType.Rectangle:
								compiledRegion.Exclude(entity.Rectangle);
								break;
							case RegionEx.EntityType.Region:
								{
									// Excluding a region excludes each of its compiled pieces,
									// rectangles or polygons, one after another.
									foreach (CompiledRegion.Entity a in Compile(entity.Region).Entities)
									{
										if (a.IsRect)
											compiledRegion.Exclude(a.Rectangle);
										else
											compiledRegion.Exclude(a.Points);
									}

								}
								break;
							case RegionEx.EntityType.Path:
								{
									Exclude(compiledRegion, entity.Path);
								}
								break;
						}
						break;
					case RegionEx.EntityAction.Intersect:
						switch (entity.Type)
						{
							case RegionEx.EntityType.Rectangle:
								compiledRegion.Intersect(entity.Rectangle);
								break;
							case RegionEx.EntityType.Region:
								{
									// Intersection distributes over union: the current region is
									// cut by each piece separately and the cut results are unioned
									// into a new region, which then replaces the accumulator. For
									// pieces A and B the result is (R∩A)∪(R∩B).
									var newCompiledRegion = new CompiledRegion();
									foreach (CompiledRegion.Entity a in Compile(entity.Region).Entities)
									{
										// A fresh list of the current entities, so each piece cuts
										// the region as it stood before this step rather than an
										// earlier piece's result.
										var tmpRegion = new CompiledRegion(new List<CompiledRegion.Entity>(compiledRegion.Entities));

										if (a.IsRect)
											tmpRegion.Intersect(a.Rectangle);
										else
											tmpRegion.Intersect(a.Points);

										foreach (var c in tmpRegion.Entities)
										{
											if (c.IsRect)
												newCompiledRegion.Union(c.Rectangle);
											else
												newCompiledRegion.Union(c.Points);
										}
									}
									compiledRegion = newCompiledRegion;
								}
								break;
							case RegionEx.EntityType.Path:
								{
									Intersect(compiledRegion, entity.Path);
								}
								break;
						}
						break;
					case RegionEx.EntityAction.Include:
						switch (entity.Type)
						{
							case RegionEx.EntityType.Rectangle:
								compiledRegion.Union(entity.Rectangle);
								break;
							case RegionEx.EntityType.Region:
								{
									foreach (CompiledRegion.Entity a in Compile(entity.Region).Entities)
									{
										if (a.IsRect)
											compiledRegion.Union(a.Rectangle);
										else
											compiledRegion.Union(a.Points);
									}

								}
								break;
							case RegionEx.EntityType.Path:
								{
									Union(compiledRegion, entity.Path);
								}
								break;
						}
						break;
				}
			}

			return compiledRegion;
		}

		public static void Exclude(this CompiledRegion rgn, PathEx path)
		{
			// Each figure of the path is excluded as its own polygon.
			foreach (var polygon in GetPolygons(path))
			{
				rgn.Exclude(polygon.ToArray());
			}
		}
		public static void Union(this CompiledRegion rgn, PathEx path)
		{
			foreach (var polygon in GetPolygons(path))
			{
				rgn.Union(polygon.ToArray());
			}
		}
		public static void Intersect(this CompiledRegion rgn, PathEx path)
		{
			// The first figure cuts the region itself; every other figure cuts a copy of the
			// region as it was and its pieces are added, which leaves the part of the region
			// covered by the path.
			var source = new List<CompiledRegion.Entity>(rgn.Entities);
			var first = true;
			// If the path yields no polygons, the region is left unchanged.
			foreach (var polygon in GetPolygons(path))
			{
				if (first)
				{
					rgn.Intersect(polygon.ToArray());
					first = false;
					continue;
				}
				var piece = new CompiledRegion(source);
				piece.Intersect(polygon.ToArray());
				foreach (CompiledRegion.Entity a in piece.Entities)
					rgn.Union(a.Points);
			}
		}

		private static IEnumerable<List<System.Drawing.PointF>> GetPolygons(PathEx path)
		{
			// Cloning keeps the caller's path from being flattened; since this is an iterator, the
			// clone and flatten run only when enumeration starts.
			PathEx localpath = path.Clone();
			localpath.Flatten(10);

			var pointsCache = new List<System.Drawing.PointF>();
			foreach (PathEx.Segment segment in localpath.Segments)
			{
				// A Bezier segment still present after flattening raises an exception during
				// enumeration, not at the call.
				if (segment.Type == PathEx.SegmentType.BezierTo)
					throw new Exception("Path should be flatten");

				// A figure end closes the current polygon; figures with no points are dropped, and
				// a new list is started so a list already yielded is never changed afterwards.
				if (segment.Type == PathEx.SegmentType.FigureEnd)
				{
					if (pointsCache.Count > 0)
						yield return pointsCache;

					pointsCache = new List<System.Drawing.PointF>();
				}
				else
				{
					pointsCache.Add(new System.Drawing.PointF(segment.Point1.X, segment.Point1.Y));
				}
			}
			// Points after the last figure end still form a final polygon.
			if (pointsCache.Count > 0)
				yield return pointsCache;
		}
	}
}
