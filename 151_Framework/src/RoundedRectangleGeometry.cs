/*
 * Closed rounded rectangle given by a box and corner radii along x and y, built either from a
 * RectD or from position and size numbers, with an optional transform.
 */
#nullable enable

using System;
using TransformMatrix = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.TransformMatrix;

internal sealed class RoundedRectangleGeometry : Geometry
{
  private double _radiusX;
  private double _radiusY;
  private RectD _bb;

  public RoundedRectangleGeometry(RectD bb, double radiusX, double radiusY)
    : this(bb, radiusX, radiusY, null)
  {
  }

  public RoundedRectangleGeometry(RectD bb, double radiusX, double radiusY, TransformMatrix? t)
    : base(t)
  {
    this._bb = bb;
    this._radiusX = radiusX;
    this._radiusY = radiusY;
  }

  public double RadiusX
  {
    get => this._radiusX;
    set => this._radiusX = value;
  }

  public double RadiusY
  {
    get => this._radiusY;
    set => this._radiusY = value;
  }

  public RectD Rectangle
  {
    get => this._bb;
    set => this._bb = value;
  }

  /// <summary>
  /// Passes the transform (Identity when unset) and the untransformed box to
  /// TransformMatrix.TransformBounds; the radii play no part.
  /// </summary>
  public override RectD Bounds => TransformMatrix.TransformBounds(this.Transform, this.Rectangle);

  public override bool IsClosed => true;

  public RoundedRectangleGeometry(
    double x,
    double y,
    double width,
    double height,
    double rx,
    double ry)
    : this(x, y, width, height, rx, ry, null)
  {
  }

  public RoundedRectangleGeometry(
    double x,
    double y,
    double width,
    double height,
    double rx,
    double ry,
    TransformMatrix? t)
    : base(t)
  {
    // For example, x 10, y 20, width 100 and height 50 give a box with corner (10, 20) and size
    // 100 by 50.
    this._bb = new RectD(new PointD(x, y), new SizeD(width, height));
    this._radiusX = rx;
    this._radiusY = ry;
  }

  /// <summary>
  /// Uses Geometry's clone, so the copy gets its own transform matrix.
  /// </summary>
  public new RoundedRectangleGeometry Clone() => (RoundedRectangleGeometry) ((ICloneable) this).Clone();
}
