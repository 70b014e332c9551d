/*
 * Stores a clip region as an ordered list of entities, each a rectangle, path or nested region
 * tagged Include, Exclude or Intersect, instead of computing the combined shape. Union, Exclude
 * and Intersect only append entities. IsVisible replays the list for a point, GetBounds reads the
 * first included entity, and Transform maps every entity through a matrix. Paths and regions are
 * cloned as they enter an entity, and Transform replaces entities rather than editing them, so a
 * region and its clones can share entity objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;

namespace GrapeCity.QuaveRen.Drawing
{
    public sealed class RegionEx
    {
        private List<RegionEntity> _entities = new List<RegionEntity>();

        public IReadOnlyCollection<RegionEntity> Entities => _entities.AsReadOnly();

        /// <summary>
        /// Copies the list but not the entities; sharing them works because entity fields are
        /// readonly and Transform writes new entities into list slots instead of changing old ones.
        /// </summary>
        public RegionEx Clone() => new RegionEx() { _entities = _entities.ToList() };

        public static RegionEx CreateRegion(RectangleF rect)
        {
            var r = new RegionEx();
            r.Union(rect);
            return r;
        }
        public static RegionEx CreateRegion(PathEx path)
        {
            var r = new RegionEx();
            r.Union(path);
            return r;
        }
        /// <summary>
        /// A region with no entities reports false from IsVisible for every point and
        /// RectangleF.Empty from GetBounds.
        /// </summary>
        public static RegionEx CreateRegion()
        {
            return new RegionEx();
        }

        public void Union(RectangleF rect)
        {
            _entities.Add(new RegionEntity(rect, EntityAction.Include));
        }
        public void Exclude(PathEx path)
        {
            _entities.Add(new RegionEntity(path, EntityAction.Exclude));
        }
        public void Exclude(RectangleF rect)
        {
            _entities.Add(new RegionEntity(rect, EntityAction.Exclude));
        }
        public void Intersect(RectangleF rect)
        {
            _entities.Add(new RegionEntity(rect, EntityAction.Intersect));
        }

        public void Union(PathEx path)
        {
            _entities.Add(new RegionEntity(path, EntityAction.Include));
        }

        public void Union(RegionEx region)
        {
            _entities.Add(new RegionEntity(region, EntityAction.Include));
        }

        /// <summary>
        /// The region is cloned here and again by the RegionEntity constructor, so later changes to
        /// regionEx do not reach this region.
        /// </summary>
        public void Intersect(RegionEx regionEx)
        {
            _entities.Add(new RegionEntity(regionEx.Clone(), EntityAction.Intersect));
        }

        /// <summary>
        /// Returns the bounds of the first Include entity in list order, of whatever kind; later
        /// entities are not combined in. For example, Union(A) then Union(B) reports A's bounds,
        /// and a region holding only excludes reports RectangleF.Empty.
        /// </summary>
        public RectangleF GetBounds()
        {
            foreach (var entity in _entities)
            {
                switch (entity.Action)
                {
                    case EntityAction.Include:
                        switch (entity.Type)
                        {
                            case EntityType.Rectangle:
                                return entity.Rectangle;
                            case EntityType.Path:
                                return entity.Path.GetBounds();
                            case EntityType.Region:
                                return entity.Region.GetBounds();
                            default:
                                break;
                        }
                        break;
                }
            }
            return RectangleF.Empty;
        }

        /// <summary>
        /// Returns true if the given point is visible in the RegionEx.
        /// </summary>
        public bool IsVisible(PointF point)
        {
            bool result = false;
            // The result starts false and each entity in turn may change it: Include sets true
            // when the point is inside, Exclude sets false when inside, and Intersect keeps true
            // only when inside. With Include A, Exclude B, Intersect C, a point in all three ends
            // false, and a point in A and C but not B ends true.
            foreach (var entity in _entities)
            {
                if (entity.Action == EntityAction.Include && IsIn(entity, point))
                    result = true;

                if (entity.Action == EntityAction.Exclude && IsIn(entity, point))
                    result = false;

                if (entity.Action == EntityAction.Intersect)
#pragma warning disable CC0037 // Remove unnecessary boolean literal
                    result = result && IsIn(entity, point);
#pragma warning restore CC0037 // Remove unnecessary boolean literal
            }
            return result;
        }

        public void Transform(Matrix3x2 matrix)
        {
            for (int i = 0; i < _entities.Count; ++i)
            {
                var e = _entities[i];
                switch (e.Type)
                {
                    case EntityType.Rectangle:
                        // When M12 and M21 are both below float.Epsilon, only scale and
                        // translation are applied and the entity stays a rectangle; otherwise it
                        // becomes a transformed path, which can hold a rotated or skewed shape.
                        if (matrix.M12 >= float.Epsilon || matrix.M21 >= float.Epsilon)
                        {
                            var p = new PathEx();
                            p.AddRectangle(e.Rectangle);
                            p.Transform(matrix);
                            _entities[i] = new RegionEntity(p, e.Action);
                        }
                        else
                        {
                            // Maps the top-left corner and scales the size. Rect (10, 20, 30, 40)
                            // with M11 = -1, M22 = 2, M31 = 5, M32 = 0 gives location (-5, 40) and
                            // size (-30, 80), which CreateRectangle turns into (-35, 40, 30, 80).
                            var location = new PointF(e.Rectangle.Left * matrix.M11 + matrix.M31, e.Rectangle.Top * matrix.M22 + matrix.M32);
                            var size = new SizeF(e.Rectangle.Width * matrix.M11, e.Rectangle.Height * matrix.M22);
                            _entities[i] = new RegionEntity(CreateRectangle(location, size), e.Action);
                        }
                        break;
                    case EntityType.Region:
                        // Nested regions and paths are copied, transformed and replaced, since
                        // entities may be shared with other regions; RegionEntity fields are readonly.
                        var regionEntity = new RegionEntity(e.Region, e.Action);
                        regionEntity.Region.Transform(matrix);
                        _entities[i] = regionEntity;
                        break;
                    case EntityType.Path:
                        var pathEntity = new RegionEntity(e.Path, e.Action);
                        pathEntity.Path.Transform(matrix);
                        _entities[i] = pathEntity;
                        break;
                    default:
                        break;
                }
            }
        }

        private static bool IsIn(RegionEntity obj, PointF point)
        {
            switch (obj.Type)
            {
                case EntityType.Rectangle:
                    return obj.Rectangle.Contains(point);
                case EntityType.Region:
                    return obj.Region.IsVisible(point);
                case EntityType.Path:
                    return obj.Path.IsVisible(point);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void Exclude(RegionEx regionToExclude)
        {
            _entities.Add(new RegionEntity(regionToExclude.Clone(), EntityAction.Exclude));
        }

        /// <summary>
        /// Normalizes a size made negative by a mirroring scale, so the location is the minimum
        /// corner and width and height are not negative.
        /// </summary>
        private static RectangleF CreateRectangle(PointF location, SizeF size)
        {
            return new RectangleF(
                Math.Min(location.X, location.X + size.Width),
                Math.Min(location.Y, location.Y + size.Height),
                Math.Abs(size.Width),
                Math.Abs(size.Height));
        }

        /// <summary>
        /// A tagged entry with readonly fields: Type tells which of Rectangle, Region or Path is
        /// set, and the other two keep their defaults (an empty rectangle or null).
        /// </summary>
        public class RegionEntity
        {
            private readonly bool _initialized;
            public readonly EntityAction Action;
            public readonly EntityType Type;
            public readonly RectangleF Rectangle;
            public readonly RegionEx Region;
            public readonly PathEx Path;


            public RegionEntity(RectangleF rect, EntityAction action)
            {
                Rectangle = rect;
                Action = action;
                Type = EntityType.Rectangle;
                _initialized = true;
            }
            public RegionEntity(RegionEx regionEx, EntityAction action)
            {
                Region = regionEx.Clone();
                Action = action;
                Type = EntityType.Region;
                _initialized = true;
            }
            public RegionEntity(PathEx path, EntityAction action)
            {
                // This clone is what lets Transform change an entity's path without touching the
                // caller's PathEx or any other entity.
                Path = path.Clone();
                Action = action;
                Type = EntityType.Path;
                _initialized = true;
            }

            /// <summary>
            /// Every constructor sets _initialized, so IsEmpty is false for any entity they build.
            /// </summary>
            public bool IsEmpty => !_initialized;
        }

        public enum EntityAction : byte { Include, Exclude, Intersect }
        public enum EntityType : byte { Rectangle, Region, Path }
    }
}
