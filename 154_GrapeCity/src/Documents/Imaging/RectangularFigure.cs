/*
 * Turns an axis-aligned rectangle, with an optional matrix of its own, into a closed four-corner
 * figure that a region can scan. Flatten combines the figure's Transform with the caller's world
 * matrix. The private flatten rebuilds the corner array and the extreme values only when the
 * bounds, the direction or that combined matrix have changed. The IFigure getters return those
 * cached fields, so they mean something only after a Flatten call. The corner array is reused
 * while its length stays the same, so anyone holding TransformedPoints sees later results in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Imaging
{
  internal class RectangularFigure : IFigure
  {
    /// <summary>
    /// Corners after the world transform and the PixelOps.gr call. A new array is made only when
    /// the corner count changes; otherwise this one is overwritten in place.
    /// </summary>
    private PointF[] flattenedPoints;

    /// <summary>
    /// Set by flatten when fewer than three corners remain. It makes Flatten return false and
    /// MaxIntersections return zero.
    /// </summary>
    private bool empty;

    private RectangleF bounds;

    private float xMin;

    /// <summary>
    /// The paired fields hold, for points lying within 0.02 of an extreme X or Y, the smallest and
    /// largest value of the other coordinate. For example, minXminY and minXmaxY span the Y range
    /// along the leftmost edge.
    /// </summary>
    private float minXminY;

    private float minXmaxY;

    private float xMax;

    private float maxXminY;

    private float maxXmaxY;

    private float yMin;

    private float minYminX;

    private float minYmaxX;

    private float yMax;

    private float maxYminX;

    private float maxYmaxX;

    private Matrix3x2 transform = Matrix3x2.Identity;

    /// <summary>
    /// The combined matrix used by the last flatten. Each Flatten call compares against it to
    /// decide whether the cache is stale.
    /// </summary>
    private Matrix3x2 lastFlatteningMatrix = Matrix3x2.Identity;

    private bool counterclockwise;

    /// <summary>
    /// Bounds, Counterclockwise and Reverse clear this, so the next Flatten rebuilds even when the
    /// matrix is unchanged.
    /// </summary>
    private bool flatteningIsDone;

    public RectangularFigure(RectangleF bounds)
    {
      this.bounds = bounds;
    }

    public RectangularFigure(float x, float y, float width, float height)
    {
      this.bounds = new RectangleF(x, y, width, height);
    }

    public RectangularFigure(PointF topLeft, PointF bottomRight)
    {
      // Width and height come out negative when bottomRight lies above or to the left of topLeft;
      // the result is stored as given.
      this.bounds = new RectangleF(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
    }

    public RectangleF Bounds
    {
      get
      {
        return this.bounds;
      }

      set
      {
        if (this.bounds != value)
        {
          this.bounds = value;
          this.flatteningIsDone = false;
        }
      }
    }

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
          this.flatteningIsDone = false;
        }
      }
    }

    public Matrix3x2 Transform
    {
      get
      {
        return this.transform;
      }

      // Unlike the other setters, this one leaves flatteningIsDone alone. Flatten still picks up
      // the change because it compares the combined matrix with lastFlatteningMatrix.
      set
      {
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
      this.counterclockwise = !this.counterclockwise;
      this.flatteningIsDone = false;
    }

    int IFigure.MaxIntersections
    {
      get
      {
        // An affine image of a rectangle is convex, so a horizontal scanline crosses its outline
        // at most twice.
        return this.empty ? 0 : 2;
      }
    }

    PointF[] IFigure.TransformedPoints
    {
      get
      {
        return this.flattenedPoints;
      }
    }

    float IFigure.TransformedMinX
    {
      get
      {
        return this.xMin;
      }
    }

    float IFigure.MinXMinY
    {
      get
      {
        return this.minXminY;
      }
    }

    float IFigure.MinXMaxY
    {
      get
      {
        return this.minXmaxY;
      }
    }

    float IFigure.TransformedMaxX
    {
      get
      {
        return this.xMax;
      }
    }

    float IFigure.MaxXMinY
    {
      get
      {
        return this.maxXminY;
      }
    }

    float IFigure.MaxXMaxY
    {
      get
      {
        return this.maxXmaxY;
      }
    }

    float IFigure.TransformedMinY
    {
      get
      {
        return this.yMin;
      }
    }

    float IFigure.MinYMinX
    {
      get
      {
        return this.minYminX;
      }
    }

    float IFigure.MinYMaxX
    {
      get
      {
        return this.minYmaxX;
      }
    }

    float IFigure.TransformedMaxY
    {
      get
      {
        return this.yMax;
      }
    }

    float IFigure.MaxYMinX
    {
      get
      {
        return this.maxYminX;
      }
    }

    float IFigure.MaxYMaxX
    {
      get
      {
        return this.maxYmaxX;
      }
    }

    public IFigure Clone()
    {
      // Copies the bounds, the figure's own transform and the direction, but not the cached
      // corners. The clone must be flattened before its transformed values are read.
      return new RectangularFigure(this.bounds) { transform = this.transform, counterclockwise = this.counterclockwise };
    }

    bool IFigure.Flatten(Matrix3x2 worldTransform)
    {
      // With System.Numerics row-vector matrices, this applies the figure's own transform first
      // and the world transform after it.
      worldTransform = this.transform * worldTransform;
      if (!this.flatteningIsDone || this.lastFlatteningMatrix != worldTransform)
      {
        this.lastFlatteningMatrix = worldTransform;
        this.flatten(worldTransform);
        this.flatteningIsDone = true;
      }

      return !this.empty;
    }

    bool IFigure.Flatten()
    {
      if (!this.flatteningIsDone || this.lastFlatteningMatrix != this.transform)
      {
        this.lastFlatteningMatrix = this.transform;
        this.flatten(this.transform);
        this.flatteningIsDone = true;
      }

      return !this.empty;
    }

    private void flatten(Matrix3x2 worldTransform)
    {
      float x = this.bounds.X;
      float y = this.bounds.Y;
      float width = this.bounds.Width;
      float height = this.bounds.Height;
      List<PointF> flatten;
      if (!this.counterclockwise)
      {
        // For positive width and height the corners run top-left, top-right, bottom-right,
        // bottom-left. The other branch starts at the same top-left corner and walks the other way
        // round.
        flatten = new List<PointF>()
        {
          PixelOps.ge(x, y, worldTransform),
          PixelOps.ge(x + width, y, worldTransform),
          PixelOps.ge(x + width, y + height, worldTransform),
          PixelOps.ge(x, y + height, worldTransform)
        };
      }
      else
      {
        flatten = new List<PointF>()
        {
          PixelOps.ge(x, y, worldTransform),
          PixelOps.ge(x, y + height, worldTransform),
          PixelOps.ge(x + width, y + height, worldTransform),
          PixelOps.ge(x + width, y, worldTransform)
        };
      }

      PixelOps.gr(flatten, true);

      PointF[] fpoints = this.flattenedPoints;
      // The count is read after PixelOps.gr runs, so the array is sized from whatever the list
      // holds at that point.
      int count = flatten.Count;

      // Reusing the same array keeps outside references, such as a Region's FigurePoints, pointing
      // at the current corners.
      if (fpoints == null || fpoints.Length != count)
      {
        fpoints = flatten.ToArray();
        this.flattenedPoints = fpoints;
      }
      else
      {
        flatten.CopyTo(fpoints, 0);
      }

      // Every extreme and every paired value starts from the first corner, so a single-point array
      // leaves all of them at that point.
      PointF p = fpoints[0];
      float xMin = p.X;
      float xMax = xMin;
      float yMin = p.Y;
      float yMax = yMin;

      float minXminY = yMin;
      float maxXminY = yMin;
      float minXmaxY = yMin;
      float maxXmaxY = yMin;
      float minYminX = xMin;
      float maxYminX = xMin;
      float minYmaxX = xMin;
      float maxYmaxX = xMin;

      this.empty = count < 3;

      for (int i = 1; i < fpoints.Length; i++)
      {
        p = fpoints[i];
        float x1 = p.X;
        float y1 = p.Y;
        // An else-if is enough here: a value below the running minimum cannot also be above the
        // running maximum.
        if (x1 < xMin)
        {
          xMin = x1;
          minXminY = y1;
          minXmaxY = y1;
        }
        else if (xMax < x1)
        {
          xMax = x1;
          maxXminY = y1;
          maxXmaxY = y1;
        }

        if (y1 < yMin)
        {
          yMin = y1;
          minYminX = x1;
          minYmaxX = x1;
        }
        else if (yMax < y1)
        {
          yMax = y1;
          maxYminX = x1;
          maxYmaxX = x1;
        }
      }

      // Pulling each extreme 0.02 inward lets the second pass treat corners within that distance
      // as lying on the extreme. Example: left corners at x 10.00 (y 5) and x 10.01 (y 40). The
      // first pass gives xMin 10.00 with minXminY = minXmaxY = 5. The 10.02 threshold then admits
      // both corners, so the pair widens to 5 and 40.
      const float prec = 0.02f; // a bit forgiving to make sure clipping is ok
      xMin += prec;
      xMax -= prec;
      yMin += prec;
      yMax -= prec;

      // Refine XminY, XmaxY, YminX, YmaxX:
      for (int i = 0; i < fpoints.Length; i++)
      {
        p = fpoints[i];
        float x1 = p.X;
        float y1 = p.Y;
        if (x1 < xMin)
        {
          // Refine minXminY and minXmaxY:
          if (y1 < minXminY)
            minXminY = y1;
          else if (minXmaxY < y1)
            minXmaxY = y1;
        }

        if (xMax < x1)
        {
          // Refine maxXminY and maxXmaxY:
          if (y1 < maxXminY)
            maxXminY = y1;
          else if (maxXmaxY < y1)
            maxXmaxY = y1;
        }

        if (y1 < yMin)
        {
          // Refine minYminX and minYmaxX:
          if (x1 < minYminX)
            minYminX = x1;
          else if (minYmaxX < x1)
            minYmaxX = x1;
        }

        if (yMax < y1)
        {
          // Refine maxYminX and maxYmaxX:
          if (x1 < maxYminX)
            maxYminX = x1;
          else if (maxYmaxX < x1)
            maxYmaxX = x1;
        }
      }

      // Adding or subtracting prec again restores the exact extremes from the first pass. Only the
      // paired values keep the widening.
      this.xMin = xMin - prec;
      this.minXminY = minXminY;
      this.minXmaxY = minXmaxY;
      this.xMax = xMax + prec;
      this.maxXminY = maxXminY;
      this.maxXmaxY = maxXmaxY;
      this.yMin = yMin - prec;
      this.minYminX = minYminX;
      this.minYmaxX = minYmaxX;
      this.yMax = yMax + prec;
      this.maxYminX = maxYminX;
      this.maxYmaxX = maxYmaxX;
    }
  }
}
