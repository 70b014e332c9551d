/*
 * Approximates an ellipse inscribed in a rectangle by four cubic Bézier curves, flattens them
 * through a transform into a closed polygon, and caches that polygon with its extreme coordinates
 * for IFigure consumers. Both Flatten entry points combine the figure's own Transform with an
 * optional outer matrix. They rebuild the cache only when the cache flag is cleared or the
 * combined matrix differs from the one last used. Changing Bounds or the direction, or calling
 * Reverse, clears the flag; setting Transform does not, but the matrix comparison still forces a
 * rebuild. TransformedPoints and the extreme-value properties reflect only the last flatten, so a
 * Flatten call must come before reading them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.OpenType;
using static GrapeCity.Documents.OpenType.PixelOps;
#pragma warning disable CS0618
#pragma warning disable SA1401

namespace GrapeCity.Documents.Imaging
{
  /// <summary>
  /// Represents an elliptic figure.
  /// </summary>
  internal class EllipticFigure : IFigure
  {
    /// <summary>
    /// The height factor used to approximate the ellipse by four cubic Bézier curves.
    /// </summary>
    private const float bezier_factor = 0.552f;

    /// <summary>
    /// Cached flattened polygon. It is overwritten in place when a later flatten yields the same
    /// number of points, so an array obtained from TransformedPoints can change under the caller.
    /// </summary>
    private PointF[] transformedPoints;
    private Matrix3x2 transform = Matrix3x2.Identity;
    private RectangleF rectangle;
    /// <summary>
    /// The combined matrix the cache was built with; the next requested combination is compared
    /// against it to decide whether to rebuild.
    /// </summary>
    private Matrix3x2 concatenatedTransform = Matrix3x2.Identity;
    /// <summary>
    /// Extremes of the cached polygon. Each Min/Max pair beside an extreme holds the span of the
    /// other coordinate over the points lying within 0.02 of that extreme.
    /// </summary>
    private float transformedMinX;
    private float minXMinY;
    private float minXMaxY;
    private float transformedMaxX;
    private float maxXMinY;
    private float maxXMaxY;
    private float transformedMinY;
    private float minYMinX;
    private float minYMaxX;
    private float transformedMaxY;
    private float maxYMinX;
    private float maxYMaxX;
    private bool isOneDimensional;
    private bool counterclockwise;
    /// <summary>
    /// Cache-valid flag; when it is false, the next Flatten call rebuilds the polygon regardless of
    /// the matrix.
    /// </summary>
    private bool transformed;

    /// <summary>
    /// Initializes a new instance of the <see cref="EllipticFigure"/> class.
    /// </summary>
    /// <param name="bounds">The boundaries.</param>
    public EllipticFigure(RectangleF bounds)
    {
      this.rectangle = bounds;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EllipticFigure"/> class.
    /// </summary>
    /// <param name="x">The x coordinate of the upper-left corner of the bounding box.</param>
    /// <param name="y">The y coordinate of the upper-left corner of the bounding box.</param>
    /// <param name="width">The width of the bounding box.</param>
    /// <param name="height">The height of the bounding box.</param>
    public EllipticFigure(float x, float y, float width, float height)
    {
      this.rectangle = new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Gets or sets the bounds.
    /// </summary>
    public RectangleF Bounds
    {
      get
      {
        return this.rectangle;
      }

      set
      {
        if (this.rectangle != value)
        {
          this.rectangle = value;
          this.transformed = false;
        }
      }
    }

    /// <summary>
    /// Gets or sets the arc direction of the curves.
    /// </summary>
    public bool Counterclockwise
    {
      get
      {
        return this.counterclockwise;
      }

      set
      {
        if (this.counterclockwise != value)
        {
          this.counterclockwise = value;
          this.transformed = false;
        }
      }
    }

    /// <summary>
    /// Gets or sets the transform matrix.
    /// </summary>
    public Matrix3x2 Transform
    {
      get
      {
        return this.transform;
      }

      set
      {
        // No invalidation here: Flatten compares the stored combined matrix with the new one and
        // rebuilds if they differ.
        this.transform = value;
      }
    }

    bool IFigure.Closed
    {
      get
      {
        return true;
      }
    }

    void IFigure.Reverse()
    {
      // Only the traversal direction flips; the polygon is rebuilt on the next flatten from the
      // mirrored control points.
      this.counterclockwise = !this.counterclockwise;
      this.transformed = false;
    }

    int IFigure.MaxIntersections
    {
      get
      {
        // Valid only after a Flatten call; before the first one isOneDimensional is false, so this
        // reports 2.
        return this.isOneDimensional ? 0 : 2;
      }
    }

    PointF[] IFigure.TransformedPoints
    {
      get
      {
        return this.transformedPoints;
      }
    }

    float IFigure.TransformedMinX
    {
      get
      {
        return this.transformedMinX;
      }
    }

    float IFigure.MinXMinY
    {
      get
      {
        return this.minXMinY;
      }
    }

    float IFigure.MinXMaxY
    {
      get
      {
        return this.minXMaxY;
      }
    }

    float IFigure.TransformedMaxX
    {
      get
      {
        return this.transformedMaxX;
      }
    }

    float IFigure.MaxXMinY
    {
      get
      {
        return this.maxXMinY;
      }
    }

    float IFigure.MaxXMaxY
    {
      get
      {
        return this.maxXMaxY;
      }
    }

    float IFigure.TransformedMinY
    {
      get
      {
        return this.transformedMinY;
      }
    }

    float IFigure.MinYMinX
    {
      get
      {
        return this.minYMinX;
      }
    }

    float IFigure.MinYMaxX
    {
      get
      {
        return this.minYMaxX;
      }
    }

    float IFigure.TransformedMaxY
    {
      get
      {
        return this.transformedMaxY;
      }
    }

    float IFigure.MaxYMinX
    {
      get
      {
        return this.maxYMinX;
      }
    }

    float IFigure.MaxYMaxX
    {
      get
      {
        return this.maxYMaxX;
      }
    }

    /// <summary>
    /// Creates a deep copy of the figure.
    /// </summary>
    /// <returns>A deep copy of the figure.</returns>
    public IFigure Clone()
    {
      // Only the shape inputs are copied; the clone starts without a cached polygon and flattens
      // on first use.
      return new EllipticFigure(this.rectangle) { transform = this.transform, counterclockwise = this.counterclockwise };
    }

    bool IFigure.Flatten(Matrix3x2 transform)
    {
      // The figure's own Transform is applied first, then the caller's matrix, following the
      // row-vector convention of Matrix3x2.
      transform = this.transform * transform;
      if (!this.transformed || this.concatenatedTransform != transform)
      {
        this.concatenatedTransform = transform;
        this.Flatten(transform);
        this.transformed = true;
      }

      return !this.isOneDimensional;
    }

    bool IFigure.Flatten()
    {
      if (!this.transformed || this.concatenatedTransform != this.transform)
      {
        this.concatenatedTransform = this.transform;
        this.Flatten(this.transform);
        this.transformed = true;
      }

      return !this.isOneDimensional;
    }

    private void Flatten(Matrix3x2 transform)
    {
      float
        x0 = this.rectangle.X,
        y0 = this.rectangle.Y,
        width0 = this.rectangle.Width,
        height0 = this.rectangle.Height,
        x3 = x0 + width0,
        y3 = y0 + height0;

      // The halved sizes are the radii, x1,y1 is the center, and width/height become the
      // control-point offsets. For bounds (0, 0, 100, 50) this gives radii 50 and 25, center (50,
      // 25) and offsets 27.6 and 13.8.
      width0 /= 2f;
      height0 /= 2f;
      float
        x1 = x0 + width0,
        y1 = y0 + height0,
        width = width0 * bezier_factor,
        height = height0 * bezier_factor;

      PointF[] points;
      // Four curves stored as (control, control, end) triples, starting from the top center (x1,
      // y0). In y-down terms this branch runs top, right (x3, y1), bottom, left and back to top;
      // the other branch mirrors it horizontally. With the example bounds, the first curve uses
      // (77.6, 0) and (100, 11.2) and ends at (100, 25).
      if (!this.counterclockwise)
      {
        points = new[]
               { new PointF(x1 + width, y0), // a
                 new PointF(x3, y1 - height), // b
                 new PointF(x3, y1), // ba
                 new PointF(x3, y1 + height), // c
                 new PointF(x1 + width, y3), // ca
                 new PointF(x1, y3), // d
                 new PointF(x1 - width, y3), // e
                 new PointF(x0, y1 + height), // f
                 new PointF(x0, y1), // fa
                 new PointF(x0, y1 - height), // g
                 new PointF(x1 - width, y0), // h
                 new PointF(x1, y0), // ha
               };
      }
      else
      {
        points = new[]
               { new PointF(x1 - width, y0), // a
                 new PointF(x0, y1 - height), // b
                 new PointF(x0, y1), // ba
                 new PointF(x0, y1 + height), // c
                 new PointF(x1 - width, y3), // ca
                 new PointF(x1, y3), // d
                 new PointF(x1 + width, y3), // e
                 new PointF(x3, y1 + height), // f
                 new PointF(x3, y1), // fa
                 new PointF(x3, y1 - height), // g
                 new PointF(x1 + width, y0), // h
                 new PointF(x1, y0) // ha
               };
      }

      // Seed with the transformed start point, because the segment flattener takes the list's last
      // entry as the start of its first curve, already in output space.
      var points_copy = new List<PointF>(capacity: 65) { Multiply(points[11], transform) };

      var flattener = new BezierPathSegment(points);
      ((IPathSegment)flattener).AddFlattenedPoints(points_copy, transform);
      // The last curve ends at the start point, which is already the first entry, so the duplicate
      // is dropped.
      points_copy.RemoveAt(points_copy.Count - 1);

      CloseFigure(points_copy, true);

      var transformed_points2 = this.transformedPoints;
      int points_new_count = points_copy.Count;
      // Reuse the existing array when the point count is unchanged, avoiding an allocation per
      // rebuild.
      if (transformed_points2 != null && transformed_points2.Length == points_new_count)
      {
        points_copy.CopyTo(transformed_points2, 0);
      }
      else
      {
        transformed_points2 = points_copy.ToArray();
        this.transformedPoints = transformed_points2;
      }

      // First pass: find each extreme and record the other coordinate at the first point that
      // reached it. All values start from point 0.
      PointF p = transformed_points2[0];
      float minX = p.X,
        maxX = minX,
        minY = p.Y,
        maxY = minY,
        minXMinY = minY,
        minXMaxY = minY,
        maxXMinY = minY,
        maxXMaxY = minY,
        minYMinX = minX,
        minYMaxX = minX,
        maxYMinX = minX,
        maxYMaxX = minX;

      this.isOneDimensional = points_new_count < 3;
      for (int i = 1; i < transformed_points2.Length; ++i)
      {
        p = transformed_points2[i];
        float x = p.X, y = p.Y;
        if (x < minX)
        {
          minX = x;
          minXMinY = y;
          minXMaxY = y;
        }
        else
        if (maxX < x)
        {
          maxX = x;
          maxXMinY = y;
          maxXMaxY = y;
        }

        if (y < minY)
        {
          minY = y;
          minYMinX = x;
          minYMaxX = x;
        }
        else
        if (maxY < y)
        {
          maxY = y;
          maxYMinX = x;
          maxYMaxX = x;
        }
      }

      // Pull each extreme inward by 0.02 so the second pass collects every point within that
      // tolerance of it, not only the first one found.
      minX += 0.02f;
      maxX -= 0.02f;
      minY += 0.02f;
      maxY -= 0.02f;

      // Second pass widens each span. For example, every point with x below minX + 0.02 extends
      // minXMinY..minXMaxY to include its y, so a nearly vertical stretch at the leftmost position
      // reports its whole vertical extent.
      for (int i = 0; i < transformed_points2.Length; ++i)
      {
        p = transformed_points2[i];
        float x = p.X, y = p.Y;
        if (x < minX)
        {
          if (y < minXMinY)
            minXMinY = y;
          else
          if (minXMaxY < y)
            minXMaxY = y;
        }

        if (maxX < x)
        {
          if (y < maxXMinY)
            maxXMinY = y;
          else
          if (maxXMaxY < y)
            maxXMaxY = y;
        }

        if (y < minY)
        {
          if (x < minYMinX)
            minYMinX = x;
          else
          if (minYMaxX < x)
            minYMaxX = x;
        }

        if (maxY < y)
        {
          if (x < maxYMinX)
            maxYMinX = x;
          else
          if (maxYMaxX < x)
            maxYMaxX = x;
        }
      }

      // Adding the tolerance back restores the first-pass extremes, up to float rounding.
      this.transformedMinX = minX - 0.02f;
      this.minXMinY = minXMinY;
      this.minXMaxY = minXMaxY;
      this.transformedMaxX = maxX + 0.02f;
      this.maxXMinY = maxXMinY;
      this.maxXMaxY = maxXMaxY;
      this.transformedMinY = minY - 0.02f;
      this.minYMinX = minYMinX;
      this.minYMaxX = minYMaxX;
      this.transformedMaxY = maxY + 0.02f;
      this.maxYMinX = maxYMinX;
      this.maxYMaxX = maxYMaxX;
    }
  }
}
