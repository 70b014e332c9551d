/*
 * Gradient running from a start point to an end point; the constructor turns a colour array into
 * evenly spaced stops.
 */
#nullable enable

using System.Drawing;

internal sealed class LinearGradientFill : GradientFill
{
  private PointD _startPoint;
  private PointD _endPoint;

  public LinearGradientFill(PointD start, PointD end, Color[]? colors)
  {
    this._startPoint = start;
    this._endPoint = end;
    // Null or empty colours leave no stops and keep the default mapping mode.
    if (colors != null && colors.Length != 0)
    {
      double offset = 0.0;
      // Stops are spaced evenly from zero to one. Five colours give offsets 0, 0.25, 0.5, 0.75 and 1.
      double step = 1.0 / (colors.Length - 1);
      for (int i = 0; i < colors.Length; i++)
      {
        this.Interpolations.Add(new GradientStop(offset, colors[i]));
        offset += step;
      }
      // Set to Relative only when stops were added.
      this.MappingMode = MappingMode.Relative;
    }
  }

  public PointD StartPoint
  {
    get => this._startPoint;
    set => this._startPoint = value;
  }

  public PointD EndPoint
  {
    get => this._endPoint;
    set => this._endPoint = value;
  }
}
