using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;

namespace GrapeCity.QuaveRen.Drawing
{
	/// <summary>
	/// Describes the interior of a graphics shape composed of rectangles and paths.
	/// </summary>
	public sealed class RegionEx
	{
		/// <summary>
		/// Describes the type of <see cref="RegionEx"/> entities.
		/// </summary>
		public enum EntityType : byte
		{
			/// <summary>
			/// <see cref="Rectangle"/> <see cref="RegionEx"/> entity.
			/// </summary>
			Rectangle = 0,
			/// <summary>
			/// <see cref="RegionEx"/> <see cref="RegionEx"/> entity.
			/// </summary>
			Region = 1,
			/// <summary>
			/// <see cref="Path"/> <see cref="RegionEx"/> entity.
			/// </summary>
			Path = 2,
		};

		/// <summary>
		/// Describes the action of <see cref="RegionEx"/> entity applied to <see cref="RegionEx"/>.
		/// </summary>
		public enum EntityAction : byte
		{
			/// <summary>
			/// Includes <see cref="RegionEx"/> entity.
			/// </summary>
			Include = 0,
			/// <summary>
			/// Excludes <see cref="RegionEx"/> entity.
			/// </summary>
			Exclude = 1,
			/// <summary>
			/// Intersects <see cref="RegionEx"/> entity.
			/// </summary>
			Intersect = 2,
		};

		/// <summary>
		/// Represents a <see cref="RegionEx"/> as a <see cref="Rectangle"/> or a <see cref="Path"/>.
		/// </summary>
		public class RegionEntity
		{
			/// <summary>
			/// Stays false only for an entity that no constructor has set up, which is what IsEmpty
			/// reports.
			/// </summary>
			private readonly bool _initialized;

			/// <summary>
			/// Gets action of <see cref="RegionEx"/> entity applied to <see cref="RegionEx"/>.
			/// </summary>
			public readonly EntityAction Action;

			/// <summary>
			/// Gets type of <see cref="RegionEx"/> entity.
			/// </summary>
			public readonly EntityType Type;

			/// <summary>
			/// Gets rectangle of <see cref="RegionEx"/> entity.
			/// </summary>
			public readonly RectangleF Rectangle;

            /// <summary>
            /// Gets nested region of <see cref="RegionEx"/> entity.
            /// </summary>
            public readonly RegionEx Region;

            /// <summary>
            /// Gets path of <see cref="RegionEx"/> entity.
            /// </summary>
            public readonly PathEx Path;

			/// <summary>
			/// Create a new entity from <see cref="RectangleF"/>.
			/// </summary>
			/// <param name="rect">Input rectangle struct.</param>
			/// <param name="action">Input entity action.</param>
			public RegionEntity(RectangleF rect, EntityAction action)
			{
				Rectangle = rect;
				Action = action;
				Type = EntityType.Rectangle;
				_initialized = true;
			}

            /// <summary>
            /// Create a new entity from <see cref="RegionEx"/>.
            /// </summary>
            /// <param name="regionEx">Input <see cref="RegionEx"/>.</param>
            /// <param name="action">Input entity action.</param>
            public RegionEntity(RegionEx regionEx, EntityAction action)
            {
                // The nested region is cloned so that later additions to the caller's region do
                // not change this entity.
                var clone = regionEx.Clone();
                Region = clone;
                Action = action;
                Type = EntityType.Region;
                _initialized = true;
            }

			/// <summary>
			/// Create a new entity from <see cref="PathEx"/>.
			/// </summary>
			/// <param name="path">Input path.</param>
			/// <param name="action">Input entity action.</param>
			public RegionEntity(PathEx path, EntityAction action)
			{
				// The path is cloned so that changes the caller later makes to its path do not
				// alter the region.
				Path = path.Clone();
				Action = action;
				Type = EntityType.Path;
				_initialized = true;
			}

			/// <summary>
			/// Gets value indicating whether the entity is empty.
			/// </summary>
			public bool IsEmpty => !_initialized;
		}

		private List<RegionEntity> _entities = new List<RegionEntity>();

		/// <summary>
		/// Gets entities of <see cref="RegionEx"/>.
		/// </summary>
		public IReadOnlyCollection<RegionEntity> Entities => _entities.AsReadOnly();

		/// <summary>
		/// Returns deep copy of this <see cref="RegionEx"/>.
		/// </summary>
		public RegionEx Clone()
		{
			// Copies only the entity list; entities are immutable apart from their nested Region
			// and Path objects, which are shared with the copy.
			return new RegionEx {_entities = _entities.ToList()};
		}

		/// <summary>
		/// Compose a new <see cref="RegionEx"/> structure from the interior of the specified rectangle.
		/// </summary>
		/// <param name="rect">Input RectangleF struct.</param>
		/// <returns>New <see cref="RegionEx"/> structure.</returns>
		public static RegionEx CreateRegion(RectangleF rect)
		{
			var result = new RegionEx();
			result.Union(rect);
			return result;
		}

		/// <summary>
		/// Compose a new <see cref="RegionEx"/> structure from the interior of the specified path.
		/// </summary>
		/// <param name="path">Input PathEx.</param>
		/// <returns>New <see cref="RegionEx"/> structure.</returns>
		public static RegionEx CreateRegion(PathEx path)
		{
			var result = new RegionEx();
			result.Union(path);
			return result;
		}

		/// <summary>
		/// Compose a new <see cref="RegionEx"/> structure.
		/// </summary>
		/// <returns>New <see cref="RegionEx"/> structure.</returns>
		public static RegionEx CreateRegion()
		{
			return new RegionEx();
		}

		/// <summary>
		/// Joins the interior of the specified rectangle to this Region structure.
		/// </summary>
		/// <param name="rect">Input RectangleF structure.</param>
		public void Union(RectangleF rect)
		{
			_entities.Add(new RegionEntity(rect, EntityAction.Include));
		}

		/// <summary>
		/// Updates this <see cref="RegionEx"/> structure to the portion of its interior that does not intersect with <param name="path"/>.
		/// </summary>
		public void Exclude(PathEx path)
		{
			_entities.Add(new RegionEntity(path, EntityAction.Exclude));
		}

		/// <summary>
		/// Updates this <see cref="RegionEx"/> structure to the portion of its interior that does not intersect with <param name="rect"/>.
		/// </summary>
		public void Exclude(RectangleF rect)
		{
			_entities.Add(new RegionEntity(rect, EntityAction.Exclude));
		}

		/// <summary>
		/// Updates this <see cref="RegionEx"/> structure to the portion of its interior that intersects with <param name="rect"/>.
		/// </summary>
		/// <param name="rect">Input RectangleF structure.</param>
		public void Intersect(RectangleF rect)
		{
			_entities.Add(new RegionEntity(rect, EntityAction.Intersect));
		}

		/// <summary>
		/// Joins the interior of the specified path to this Region structure.
		/// </summary>
		/// <param name="path">Input path.</param>
		public void Union(PathEx path)
		{
			_entities.Add(new RegionEntity(path, EntityAction.Include));
		}

		/// <summary>
		/// Updates this <see cref="RegionEx"/> structure to the union of its interior and <param name="region" /> interior.
		/// </summary>
		public void Union(RegionEx region)
		{
			// The other region is added as one nested entity, so its Exclude and Intersect steps
			// apply only to its own entities.
			_entities.Add(new RegionEntity(region, EntityAction.Include));
		}

		/// <summary>
		/// Joins the interior of the specified <see cref="RegionEx"/> to this Region structure.
		/// </summary>
		/// <param name="regionEx">Input RectangleF structure.</param>
		public void Intersect(RegionEx regionEx)
		{
			_entities.Add(new RegionEntity(regionEx.Clone(), EntityAction.Intersect));
		}

		/// <summary>
		/// Returns a rectangle that represents a bounding rectangle for this <see cref="RegionEx"/>.
		/// Note: this is approximate bounding rectangle, not intersection rectangle.
		/// </summary>
		/// <returns>Bounding rectangle.</returns>
		public RectangleF GetBounds()
		{
			// Returns the bounds of the first Include entity only; later includes, excludes and
			// intersections are ignored. A region with no Include gives RectangleF.Empty.
			foreach (var entity in _entities)
			{
				if (entity.Action != EntityAction.Include) continue;
				switch (entity.Type)
				{
					case EntityType.Rectangle:
						return entity.Rectangle;
					case EntityType.Path:
						return entity.Path.GetBounds();
					case EntityType.Region:
						return entity.Region.GetBounds();
				}
			}

			return RectangleF.Empty;
		}

		/// <summary>
		/// Test whether the specified point is contained within this <see cref="RegionEx"/>.
		/// </summary>
		/// <param name="point">The PointF struct to test.</param>
		/// <returns>This method returns true if the point is contained in <see cref="RegionEx"/>; otherwise, false.</returns>
		public bool IsVisible(PointF point)
		{
			// Entities are replayed in insertion order: Include sets the point in, Exclude takes
			// it out, and Intersect keeps it only if it is also inside that entity. The order in
			// which entities were added therefore matters.
			var res = false;
			foreach (var entity in _entities)
			{
				if (entity.Action == EntityAction.Include && IsIn(entity, point)) res = true;
				if (entity.Action == EntityAction.Exclude && IsIn(entity, point)) res = false;
				// An Intersect entity is tested even when the point is already out; the result
				// stays false either way.
				if (entity.Action == EntityAction.Intersect) res = res && IsIn(entity, point);
			}
			return res;
		}

		/// <summary>
		/// Transforms each entity of <see cref="RegionEx"/> by the specified Matrix.
		/// </summary>
		/// <param name="matrix">3x2 transform matrix.</param>
		public void Transform(Matrix3x2 matrix)
		{
			for (var i = 0; i < _entities.Count; i++)
			{
				var entity = _entities[i];
				switch (entity.Type)
				{
					case EntityType.Rectangle:
						// The fast path keeps an axis-aligned rectangle only when both shear terms
						// are below float.Epsilon. A negative shear term also passes this test and
						// is then dropped from the result.
						if (matrix.M12 < float.Epsilon && matrix.M21 < float.Epsilon)
						{
							// Maps the top-left corner by scale and translation. For example, Left
							// 10 with M11 2 and M31 5 gives X 25.
							var location = new PointF(entity.Rectangle.Left * matrix.M11 + matrix.M31,
								entity.Rectangle.Top * matrix.M22 + matrix.M32);
							// A negative scale gives a negative width or height here;
							// CreateRectangle then normalises it.
							var size = new SizeF(entity.Rectangle.Width * matrix.M11, entity.Rectangle.Height*matrix.M22);
							_entities[i] = new RegionEntity(CreateRectangle(location, size), entity.Action);
						}
						else
						{
							// Any other transform can turn a rectangle into a parallelogram, so
							// the entity is replaced by a transformed path with the same action.
							var path = new PathEx();
							path.AddRectangle(entity.Rectangle);
							path.Transform(matrix);
							_entities[i] = new RegionEntity(path, entity.Action);
						}
						break;
					case EntityType.Region:
						// Nested regions and paths are copied, transformed and replaced, since
						// entities may be shared with other regions.
						var regionEntity = new RegionEntity(entity.Region, entity.Action);
						regionEntity.Region.Transform(matrix);
						_entities[i] = regionEntity;
						break;
					case EntityType.Path:
						var pathEntity = new RegionEntity(entity.Path, entity.Action);
						pathEntity.Path.Transform(matrix);
						_entities[i] = pathEntity;
						break;
				}
			}
		}

		private static bool IsIn(RegionEntity obj, PointF point)
		{
			switch (obj.Type)
			{
				case EntityType.Rectangle:
					var rect = obj.Rectangle;
					return rect.Contains(point);
				case EntityType.Region:
					return obj.Region.IsVisible(point);
				case EntityType.Path:
					return obj.Path.IsVisible(point);
				default:
					// Reached only for an EntityType value that none of the constructors produces.
					throw new System.ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Updates this <see cref="RegionEx"/> structure to the portion of its interior that does not intersect with region to exclude.
		/// </summary>
		/// <param name="regionToExclude"></param>
		public void Exclude(RegionEx regionToExclude)
		{
			_entities.Add(new RegionEntity(regionToExclude.Clone(), EntityAction.Exclude));
		}
		private static RectangleF CreateRectangle(PointF location, SizeF size)
		{
			// Moves the origin to the smaller corner and makes both sides non-negative. For
			// example, location X 10 with width -4 gives X 6 and width 4.
			return new RectangleF(Math.Min(location.X, location.X + size.Width), Math.Min(location.Y, location.Y + size.Height),
				Math.Abs(size.Width), Math.Abs(size.Height));
		}
	}
}
