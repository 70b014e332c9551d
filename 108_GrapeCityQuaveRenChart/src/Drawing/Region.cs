using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Chart.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Chart.Drawing
{
	/// <summary>
	/// Describes an area of drawing surface
	/// </summary>
	public sealed class Region : IDisposable
	{
		/// <summary>
		/// Entities are evaluated in insertion order, and later ones can override earlier ones in
		/// IsVisible.
		/// </summary>
		private readonly List<RegionEntity> _entities = new List<RegionEntity>();

		/// <summary>
		/// Creates empty <see cref="Region"/> object
		/// </summary>
		public Region()
		{
		}

		/// <summary>
		/// Makes a <see cref="Region"/> copy
		/// </summary>
		/// <returns></returns>
		public Region Clone()
		{
			// Copies only the entity list. The entities themselves are shared, but all their
			// fields are readonly.
			return new Region(_entities);
		}

		// ReSharper disable once UnusedMember.Global
		/// <summary>
		/// Creates a <see cref="Region"/> object from specified Path
		/// </summary>
		/// <param name="path">Path</param>
		/// <returns>Result <see cref="Region"/></returns>
		public static Region CreateRegion(GraphicsPath path)
		{
			var result = new Region();
			result.Union(path);
			return result;
		}

		private Region(IEnumerable<RegionEntity> entries)
		{
			_entities.AddRange(entries);
		}

		/// <summary>
		/// Makes <see cref="Region"/> empty
		/// </summary>
		public void MakeEmpty()
		{
			_entities.Clear();
		}

		/// <summary>
		/// Adds the specified Path to <see cref="Region"/>
		/// </summary>
		/// <param name="path">Path</param>
		public void Union(GraphicsPath path)
		{
			_entities.Add(new RegionEntity(path, EntityAction.Include));
		}

		/// <summary>
		/// Gets extent rectangle for <see cref="Region"/>.
		/// Not precise result for Exceptional <see cref="Region"/>s.
		/// </summary>
		/// <returns>Bounds</returns>
		public RectangleF GetBounds()
		{
			// Seeded with an empty rectangle, so a region with no included entities yields Empty
			// and CalcExtent never sees an empty list.
			var extentRectangles = new List<RectangleF> {RectangleF.Empty};

			foreach (var entity in _entities)
			{
				if (entity.Action != EntityAction.Include)
					continue;

				// Every included entity contributes its bounds to the extent.
				// Excluded and intersected entities never affect the bounds.
				if (entity.Kind == EntityType.Rectangle)
					extentRectangles.Add(entity.Rectangle2);
				if (entity.Kind == EntityType.Path)
					extentRectangles.Add(entity.Path2.GetBounds());
				if(entity.Kind == EntityType.Region)
					extentRectangles.Add(entity.NestedRegion.GetBounds());
			}

			return CalcExtent(extentRectangles);
		}

		/// <summary>
		/// With more than one rectangle, empty ones (including the seed) are dropped. For example,
		/// {0,0,10,10} and {5,5,10,10} give {0,0,15,15}.
		/// </summary>
		private RectangleF CalcExtent(List<RectangleF> rects)
		{
			if (rects.Count > 1)
			{
				rects = rects.Where(r => !r.IsEmpty).ToList();
				if (!rects.Any())
					return RectangleF.Empty;
			}

			var left = rects.Min(f => f.Left);
			var top = rects.Min(f => f.Top);
			var bottom = rects.Max(f => f.Bottom);
			var right = rects.Max(f => f.Right);
			return new RectangleF(left, top, right - left, bottom - top);
		}

		/// <summary>
		/// Determines that point (x, y) is in Region
		/// </summary>
		/// <param name="x">Abscissa</param>
		/// <param name="y">Ordinate</param>
		/// <returns>True if visible</returns>
		public bool IsVisible(float x, float y)
		{
			return IsVisible(new PointF(x, y));
		}

		/// <summary>
		/// // Determines that <paramref name="point"/> is in Region
		/// </summary>
		/// <param name="point">Point</param>
		/// <returns>True if visible</returns>
		public bool IsVisible(PointF point)
		{
			// Include sets the result and Exclude clears it. Intersect keeps it only if the point
			// is also inside. Order therefore matters: Exclude followed by Include of the same
			// point leaves it visible.
			var result = false;
			foreach (var entity in _entities)
			{
				if (entity.Action == EntityAction.Include && IsVisible(entity, point))
					result = true;
				if (entity.Action == EntityAction.Exclude && IsVisible(entity, point))
					result = false;
				if (entity.Action == EntityAction.Intersect)
					result = result && IsVisible(entity, point);
			}

			return result;
		}

		private static bool IsVisible(RegionEntity entity, PointF point)
		{
			switch (entity.Kind)
			{
				case EntityType.Rectangle:
					return entity.Rectangle2.Contains(point);
				case EntityType.Region:
					return entity.NestedRegion.IsVisible(point);
				case EntityType.Path:
					return entity.Path2.IsVisible(point);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <inheritdoc />
		public void Dispose()
		{
		}

		private class RegionEntity
		{
			public readonly EntityAction Action;
			public readonly EntityType Kind;
			public readonly RectangleF Rectangle2;
			public readonly Region NestedRegion;
			public readonly GraphicsPath Path2;
			private readonly bool _entityNull;

			public RegionEntity(RectangleF entry, EntityAction action)
			{
				Rectangle2 = entry;
				Action = action;
				Kind = EntityType.Rectangle;
				_entityNull = true;
			}

			public RegionEntity(Region entry, EntityAction action)
			{
				NestedRegion = entry.Clone();
				Action = action;
				Kind = EntityType.Region;
				_entityNull = true;
			}

			public RegionEntity(GraphicsPath entry, EntityAction action)
			{
				Path2 = entry.Clone();
				Action = action;
				Kind = EntityType.Path;
				_entityNull = true;
			}

			/// <summary>
			/// Every constructor sets _entityNull to true, so this is always false.
			/// </summary>
			public bool IsEmpty => !_entityNull;
		}

		private enum EntityAction : byte
		{
			Include,
			Exclude,
			Intersect
		}

		private enum EntityType : byte
		{
			Rectangle,
			Region,
			Path
		}
	}
}
