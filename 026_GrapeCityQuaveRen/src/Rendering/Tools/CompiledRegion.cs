using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
  /// <summary>
  /// Represents a developer designed region.
  /// </summary>
  public class CompiledRegion
  {
    /// <summary>
    /// Each operation replaces this list with a new one. Entities exposes the current list, so a
    /// reference taken earlier is not updated.
    /// </summary>
    private List<Entity> _entities = new List<Entity>();

    /// <summary>
    /// List of entities of the region.
    /// </summary>
    public IReadOnlyCollection<Entity> Entities => _entities;

    /// <summary>
    /// Default initializer for empty <see cref="CompiledRegion" /> instance.
    /// </summary>
    public CompiledRegion() { }

    /// <summary>
    /// Initializes from the list of entities.
    /// </summary>
    /// <param name="entities">Entities.</param>
    public CompiledRegion(List<Entity> entities)
    {
      // The entities are copied into the region's own list. Later changes to the caller's list do
      // not affect the region.
      entities.ForEach(_entities.Add);
    }

    /// <summary>
    /// Makes a region a union of itself and provided rectangle.
    /// </summary>
    /// <param name="rect">Rectangle to union with.</param>
    public void Union(RectangleF rect)
    {
      // Union only appends an entity, so the entities may overlap and nothing is merged.
      _entities.Add(new Entity(rect));
    }

    /// <summary>
    /// Makes a region an intersection of itself and provided rectangle.
    /// </summary>
    /// <param name="rect">Rectangle to intersect with.</param>
    public void Intersect(RectangleF rect)
    {
      if (_entities.Count == 0)
        return;
      var newEntitiesList = new List<Entity>();
      foreach (var entity in Entities)
      {
        // Intersect mutates its receiver, so it works on the copy passed in by value. Empty
        // results are dropped.
        Func<RectangleF, RectangleF> intersection = (rectangle) =>
          {
            rectangle.Intersect(rect);
            return rectangle;
          };
        if (entity.IsRect)
        {
          var intersectingRectangle = entity.Rectangle;
          var intersectionRect = intersection(intersectingRectangle);
          if (!intersectionRect.IsEmpty)
            newEntitiesList.Add(new Entity(intersectionRect));
        }
        else
        {
          // Polygon entities are clipped against the rectangle turned into a four-point polygon,
          // and each resulting piece becomes its own entity.
          newEntitiesList.AddRange(Intersect(entity.Points,
            AsPolygon(rect)).Select(x => new Entity(x)));
        }
      }

      _entities = newEntitiesList;
    }

    private IEnumerable<RectangleF> Exclude(RectangleF from, RectangleF intersect)
    {
      if (intersect.IsEmpty)
      {
        yield return from;
        yield break;
      }

      // An exact cover leaves nothing. The intersection must lie inside from for the pieces below
      // to be valid.
      if (from.Equals(intersect))
        yield break;

      // Top and bottom bands span the full width of from. Left and right bands span only the
      // height of the intersection, so the up to four pieces never overlap. For example, from
      // 0,0,10,10 minus 2,2,4,4 gives 0,0,10,2, then 0,6,10,4, then 0,2,2,4, then 6,2,4,4.
      var top = intersect.Top - from.Top;
      if (top > float.Epsilon)
        yield return new RectangleF(from.Left, from.Top, from.Width, top);

      var bottom = from.Bottom - intersect.Bottom;
      if (bottom > float.Epsilon)
        yield return new RectangleF(from.Left, intersect.Bottom, from.Width, bottom);

      var left = intersect.Left - from.Left;
      if (left > float.Epsilon)
        yield return new RectangleF(from.Left, intersect.Top, left, intersect.Height);

      var right = from.Right - intersect.Right;
      if (right > float.Epsilon)
        yield return new RectangleF(intersect.Right, intersect.Top, right, intersect.Height);
    }

    /// <summary>
    /// Makes a region an exclusion of itself and provided rectangle.
    /// </summary>
    /// <param name="rect">Rectangle to exclude.</param>
    public void Exclude(RectangleF rect)
    {
      if (_entities.Count == 0)
        return;
      var newEntitiesList = new List<Entity>();
      foreach (var entity in Entities)
      {
        if (entity.IsRect)
        {
          var intersectingRectangle = entity.Rectangle;
          // RectangleF is a value type, so Intersect changes this copy and not the stored
          // rectangle. An empty result makes the helper return the whole rectangle.
          var intersectionRect = intersectingRectangle;
          intersectionRect.Intersect(rect);

          newEntitiesList.AddRange(Exclude(entity.Rectangle, intersectionRect).Select(x => new Entity(x)));
        }
        else
        {
          newEntitiesList.AddRange(Exclude(entity.Points,
            AsPolygon(rect)).Select(x => new Entity(x)));
        }
      }

      _entities = newEntitiesList;
    }

    /// <summary>
    /// Makes a region a union of itself and provided polygon.
    /// </summary>
    /// <param name="polygonPoints">Points of the polygon to union with.</param>
    public void Union(PointF[] polygonPoints)
    {
      _entities.Add(new Entity(polygonPoints));
    }

    /// <summary>
    /// Makes a region an intersection of itself and provided polygon.
    /// </summary>
    /// <param name="polygonPoints">Points of the polygon to intersect with.</param>
    public void Intersect(PointF[] polygonPoints)
    {
      if (_entities.Count == 0)
        return;
      // Rectangles are turned into polygons first, so every result becomes a polygon entity and no
      // longer reports IsRect.
      _entities = Entities
        .SelectMany(entity => entity.IsRect
          ? Intersect(AsPolygon(entity.Rectangle), polygonPoints)
            .Select(x => new Entity(x))
          : Intersect(entity.Points, polygonPoints).Select(x => new Entity(x))).ToList();
    }

    /// <summary>
    /// Makes a region an exception of itself and provided polygon.
    /// </summary>
    /// <param name="polygonPoints">Points of the polygon to exclude from region.</param>
    public void Exclude(PointF[] polygonPoints)
    {
      if (_entities.Count == 0)
        return;
      // Rectangles are turned into polygons before clipping, so the results are all polygon
      // entities.
      _entities = Entities
        .SelectMany(entity => entity.IsRect
          ? Exclude(AsPolygon(entity.Rectangle), polygonPoints).Select(x => new Entity(x))
          : Exclude(entity.Points, polygonPoints).Select(x => new Entity(x))).ToList();
    }

    /// <summary>
    /// The corners are ordered clockwise in screen coordinates, starting at the top-left.
    /// </summary>
    private PointF[] AsPolygon(RectangleF rect) =>
      new[]
      {
        rect.Location,
        new PointF(rect.Right, rect.Top),
        new PointF(rect.Right, rect.Bottom),
        new PointF(rect.Left, rect.Bottom)
      };

    private IEnumerable<PointF[]> Exclude(PointF[] from, PointF[] exclude) =>
      PolygonClipper.Process(from, exclude, PolygonClipper.Operation.Exclude);

    private IEnumerable<PointF[]> Intersect(PointF[] from, PointF[] exclude) =>
      PolygonClipper.Process(from, exclude, PolygonClipper.Operation.Intersect);

    /// <summary>
    /// Entity of the compiled region which can be only a rectangle or a polygon.
    /// </summary>
    public struct Entity
    {
      /// <summary>
      /// Gets whether entity may be a rectangle.
      /// </summary>
      public bool IsRect => Points.Length == 2;

      /// <summary>
      /// Gets rectangle of the entity built from its first two points.
      /// </summary>
      public RectangleF Rectangle => new RectangleF(Math.Min(Points[0].X, Points[0].X + Points[1].X),
        Math.Min(Points[0].Y, Points[0].Y + Points[1].Y), Math.Abs(Points[1].X), Math.Abs(Points[1].Y));

      /// <summary>
      /// Gets the points of the entity.
      /// </summary>
      public readonly PointF[] Points;

      /// <summary>
      /// Initializes the polygon entity.
      /// </summary>
      /// <param name="points">Polygon points</param>
      public Entity(PointF[] points)
      {
        Points = points;
      }

      /// <summary>
      /// Initializes the rectangle entity.
      /// </summary>
      /// <param name="rect">Rectangle points</param>
      public Entity(RectangleF rect)
      {
        // A rectangle is stored as two points, its location followed by its size. IsRect and
        // Rectangle depend on exactly this layout.
        Points = new[]
        {
          rect.Location,
          new PointF(rect.Width, rect.Height)
        };
      }
    }
  }
}
