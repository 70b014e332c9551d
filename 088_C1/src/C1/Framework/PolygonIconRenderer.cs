/*
 * Supplies the vector shape for a polygon icon from its point list. A closed icon becomes a filled
 * polygon. An open one becomes a polyline, which VectorIconRenderer only strokes, because IsFilled
 * follows IsClosed.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

#nullable enable
namespace C1.Framework
{
  internal class PolygonIconRenderer : VectorIconRenderer
  {
    public PolygonIconRenderer(C1PolygonIcon icon, int deviceDpi = 96)
      : base((C1VectorIcon) icon, deviceDpi)
    {
    }

    private C1PolygonIcon? TypedIcon => this.VectorIcon as C1PolygonIcon;

    public PointF[] Points
    {
      get
      {
        C1PolygonIcon typedIcon = this.TypedIcon;
        return typedIcon == null ? (PointF[]) null : typedIcon.Points;
      }
    }

    public bool IsClosed
    {
      get
      {
        C1PolygonIcon typedIcon = this.TypedIcon;
        return typedIcon != null && typedIcon.IsClosed;
      }
    }

    /// <summary>
    /// When this is false, the base renderer skips the fill and outlines the path in the icon's
    /// Color rather than its Stroke color.
    /// </summary>
    protected override bool IsFilled => this.IsClosed;

    protected override GraphicsPath? CreatePath()
    {
      PointF[] points = this.Points;
      // An absent or empty point list yields no path, so no image is produced.
      if (points == null || points.Length == 0)
        return (GraphicsPath) null;
      GraphicsPath path = new GraphicsPath();
      // AddPolygon closes the figure; AddLines leaves an open polyline.
      if (this.IsClosed)
        path.AddPolygon(points);
      else
        path.AddLines(points);
      return path;
    }
  }
}
