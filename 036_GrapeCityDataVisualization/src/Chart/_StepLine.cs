/*
 * Turns a series of data points into a stepped path, in which consecutive points are joined by
 * moves along one axis at a time instead of a diagonal. The constructor stores the source
 * coordinates and runs _init once. _init fills the per-gap segment lists and one joined path, and
 * the getters and properties afterwards just hand those lists out. The move taken first depends on
 * the step type together with the axis swap, so "left" unswapped and "right" swapped produce the
 * same shape.
 */
#pragma warning disable CS1591
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
  public class _StepLine : IStepLine, IPolyline, ISegmentedLine
  {
    /// <summary>
    /// Compared against "left", "right" and "center" in _init; with two or more points, any other
    /// value adds no segments and leaves the joined path empty.
    /// </summary>
    protected readonly string _stepLineType;
    /// <summary>
    /// When true, "left" and "right" exchange shapes, and "center" splits the Y gap instead of the
    /// X gap.
    /// </summary>
    protected readonly bool _swapAxes;

    public _StepLine(
      System.Collections.Generic.List<double> originXs,
      System.Collections.Generic.List<double> originYs,
      string type,
      bool swapAxes
      )
    {
      this._originalXs = originXs;
      this._originalYs = originYs;
      this._stepLineType = type;
      this._finalXs = new System.Collections.Generic.List<double>();
      this._finalYs = new System.Collections.Generic.List<double>();
      this._segmentXs = new System.Collections.Generic.List<System.Collections.Generic.List<double>>();
      this._segmentYs = new System.Collections.Generic.List<System.Collections.Generic.List<double>>();
      this._swapAxes = swapAxes;
      // Runs last because _init pushes into the lists created above and may replace _finalXs and
      // _finalYs.
      this._init();
    }

    protected readonly System.Collections.Generic.List<double> _originalXs;
    public System.Collections.Generic.List<double> _originXs{get =>this._originalXs;}

    protected readonly System.Collections.Generic.List<double> _originalYs;
    public System.Collections.Generic.List<double> _originYs{get =>this._originalYs;}

    public string _type{get =>_stepLineType;}

    protected System.Collections.Generic.List<double> _finalXs;
    public System.Collections.Generic.List<double> _xs{get =>this._finalXs;}

    protected System.Collections.Generic.List<double> _finalYs;
    public System.Collections.Generic.List<double> _ys{get =>this._finalYs;}

    /// <summary>
    /// Holds one list per gap between consecutive points, with three coordinates each, or four for
    /// "center"; entries line up index by index with _segmentYs.
    /// </summary>
    protected System.Collections.Generic.List<System.Collections.Generic.List<double>> _segmentXs;
    public System.Collections.Generic.List<System.Collections.Generic.List<double>> _getSegmentXs()
    {
      return this._segmentXs;
    }

    protected System.Collections.Generic.List<System.Collections.Generic.List<double>> _segmentYs;
    public System.Collections.Generic.List<System.Collections.Generic.List<double>> _getSegmentYs()
    {
      return this._segmentYs;
    }

    /// <summary>
    /// Returns the smaller of the two counts as a double; with at least two points this is the
    /// number of points minus one.
    /// </summary>
    public double _getSegmentCount()
    {
      return System.Math.Min(this._segmentXs.Count, this._segmentYs.Count);
    }

    public bool _isEmpty()
    {
      // True when every segment in both lists has no points, as when a single empty input list was
      // stored as the only segment.
      return this._segmentXs.every((System.Collections.Generic.List<double> segment) => segment.Count == 0) && this._segmentYs.every((System.Collections.Generic.List<double> segment) => segment.Count == 0);
    }

    protected virtual void _init()
    {
      // Extra values in the longer input list are ignored, because the loops below only pair
      // indices up to the shorter length.
      double count = System.Math.Min(this._originalXs.Count, this._originalYs.Count);
      if (count < 2)
      {
        // With fewer than two points there is nothing to step between, so the input lists become
        // the single segment and the final path, shared by reference rather than copied.
        this._segmentXs.push(this._originalXs);
        this._segmentYs.push(this._originalYs);
        this._finalXs = this._originalXs;
        this._finalYs = this._originalYs;
      }
      else
      {
        if ((this._swapAxes && this._stepLineType == "right")
          || (!this._swapAxes && this._stepLineType == "left"))
        {
          // X changes first while Y holds: (x[i], y[i]) to (x[i+1], y[i]) to (x[i+1], y[i+1]). For
          // the points (0,0) and (1,5) this gives xs [0,1,1] and ys [0,0,5].
          for (int i = 0; i < (int)(count - 1); i++)
          {
            System.Collections.Generic.List<double> ys = new System.Collections.Generic.List<double>();
            ys.push(this._originalYs[i]);
            ys.push(this._originalYs[i]);
            ys.push(this._originalYs[i + 1]);

            System.Collections.Generic.List<double> xs = new System.Collections.Generic.List<double>();
            xs.push(this._originalXs[i]);
            xs.push(this._originalXs[i + 1]);
            xs.push(this._originalXs[i + 1]);

            this._segmentXs.push(xs);
            this._segmentYs.push(ys);

            if (i == 0)
            {
              this._finalXs.push(xs.toArray());
              this._finalYs.push(ys.toArray());
            }
            else
            {
              // Each later segment starts where the previous one ended, so its first point is
              // dropped to avoid a duplicate. The points (0,0), (1,5) and (2,3) join into xs
              // [0,1,1,2,2] and ys [0,0,5,5,3].
              this._finalXs.push(xs.slice(1).toArray());
              this._finalYs.push(ys.slice(1).toArray());
            }
          }
        }
        else if ((this._swapAxes && this._stepLineType == "left")
          || (!this._swapAxes && this._stepLineType == "right"))
        {
          // Y changes first while X holds: (x[i], y[i]) to (x[i], y[i+1]) to (x[i+1], y[i+1]).
          for (int i = 0; i < (int)(count - 1); i++)
          {
            System.Collections.Generic.List<double> ys = new System.Collections.Generic.List<double>();
            ys.push(this._originalYs[i]);
            ys.push(this._originalYs[i + 1]);
            ys.push(this._originalYs[i + 1]);

            System.Collections.Generic.List<double> xs = new System.Collections.Generic.List<double>();
            xs.push(this._originalXs[i]);
            xs.push(this._originalXs[i]);
            xs.push(this._originalXs[i + 1]);

            this._segmentXs.push(xs);
            this._segmentYs.push(ys);

            if (i == 0)
            {
              this._finalXs.push(xs.toArray());
              this._finalYs.push(ys.toArray());
            }
            else
            {
              this._finalXs.push(xs.slice(1).toArray());
              this._finalYs.push(ys.slice(1).toArray());
            }
          }
        }
        else if (this._swapAxes)
        {
          if (this._stepLineType == "center")
          {
            for (int i = 0; i < (int)(count - 1); i++)
            {
              // Midpoint of the Y gap; for y values 0 and 4 it is 2. The path moves Y halfway,
              // then jumps X, then finishes Y, giving four points per segment.
              double posY = this._originalYs[i] + (this._originalYs[i + 1] - this._originalYs[i]) / 2;

              var ys = new System.Collections.Generic.List<double>();
              ys.push(this._originalYs[i]);
              ys.push(posY);
              ys.push(posY);
              ys.push(this._originalYs[i + 1]);

              var xs = new System.Collections.Generic.List<double>();
              xs.push(this._originalXs[i]);
              xs.push(this._originalXs[i]);
              xs.push(this._originalXs[i + 1]);
              xs.push(this._originalXs[i + 1]);

              this._segmentXs.push(xs);
              this._segmentYs.push(ys);

              if (i == 0)
              {
                this._finalXs.push(xs.toArray());
                this._finalYs.push(ys.toArray());
              }
              else
              {
                this._finalXs.push(xs.slice(1).toArray());
                this._finalYs.push(ys.slice(1).toArray());
              }
            }
          }
        }
        else if (!this._swapAxes)
        {
          if (this._stepLineType == "center")
          {
            for (int i = 0; i < (int)(count - 1); i++)
            {
              // Midpoint of the X gap; for x values 2 and 6 it is 4, giving xs [2,4,4,6] with ys
              // [y[i], y[i], y[i+1], y[i+1]], so the step happens halfway between the points.
              double posX = this._originalXs[i] + (this._originalXs[i + 1] - this._originalXs[i]) / 2;

              System.Collections.Generic.List<double> ys = new System.Collections.Generic.List<double>();
              ys.push(this._originalYs[i]);
              ys.push(this._originalYs[i]);
              ys.push(this._originalYs[i + 1]);
              ys.push(this._originalYs[i + 1]);

              System.Collections.Generic.List<double> xs = new System.Collections.Generic.List<double>();
              xs.push(this._originalXs[i]);
              xs.push(posX);
              xs.push(posX);
              xs.push(this._originalXs[i + 1]);

              this._segmentXs.push(xs);
              this._segmentYs.push(ys);

              if (i == 0)
              {
                this._finalXs.push(xs.toArray());
                this._finalYs.push(ys.toArray());
              }
              else
              {
                this._finalXs.push(xs.slice(1).toArray());
                this._finalYs.push(ys.slice(1).toArray());
              }
            }
          }
        }
      }
    }
  }
}
#pragma warning restore CS1591
