/*
 * Three sealed BrushSource fills that store colors and geometry and build a document brush on
 * demand through CreateBrush. The hatch fill passes its colors and style straight through. The two
 * gradient fills turn their absolute points into fractions of the bounds rectangle, so its
 * top-left maps to (0,0) and its bottom-right to (1,1). Clone builds a new instance from the same
 * values, and the gradient stop list reference is shared with the clone.
 */
using System.Drawing;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Drawing.WelviNor
{
  internal sealed class HatchFill : BrushSource
  {
    public HatchFill(Color foreColor, Color backColor, Documents.Drawing.HatchStyle hatchStyle)
    {
      ForeColor = foreColor;
      BackColor = backColor;
      Style = hatchStyle;
    }

    public Color ForeColor { get; private set; }

    public Color BackColor { get; private set; }

    public Documents.Drawing.HatchStyle Style { get; private set; }

    public override object Clone() => new HatchFill(ForeColor, BackColor, Style);

    public override Documents.Drawing.Brush CreateBrush(RectangleF bounds)
    {
      return new Documents.Drawing.HatchBrush(Style)
      {
        ForeColor = this.ForeColor,
        BackColor = this.BackColor
      };
    }
  }

  internal sealed class RadialGradientFill : BrushSource
  {
    public RadialGradientFill(PointF center, Color color1, Color color2)
    {
      Center = center;
      CenterColor = color1;
      SurroundColor = color2;
    }

    /// <summary>
    /// A three-argument call binds to the constructor above, because C# prefers the overload
    /// without an optional parameter, so GradientStops stays null there.
    /// </summary>
    public RadialGradientFill(PointF center, Color color1, Color color2,
      IList<Documents.Drawing.GradientStop> gradientStops = null)
    {
      Center = center;
      CenterColor = color1;
      SurroundColor = color2;
      GradientStops = gradientStops;
    }

    public Color CenterColor { get; private set; }
    public Color SurroundColor { get; private set; }

    public PointF Center { get; private set; }

    public IList<Documents.Drawing.GradientStop> GradientStops { get; private set; }

    public override object Clone()
    {
      return new RadialGradientFill(Center, CenterColor, SurroundColor, GradientStops);
    }

    public override Documents.Drawing.Brush CreateBrush(RectangleF bounds)
    {
      // With Center (150,50) and bounds X=100, Y=0, Width=100, Height=100, the relative center is
      // (0.5,0.5). Bounds.Left is the same value as bounds.X.
      var center = new PointF((Center.X - bounds.Left) / bounds.Width,
        (Center.Y - bounds.Y) / (bounds.Height));

      return new Documents.Drawing.RadialGradientBrush(CenterColor, SurroundColor, center, true)
      {
        GradientStops = GradientStops,
        AllowEllipticGradients = true,
        CoverRectangle = true
      };
    }
  }


  internal sealed class LinearGradientFill : BrushSource
  {
    public LinearGradientFill(PointF point1, PointF point2, Color color1, Color color2,
      IList<Documents.Drawing.GradientStop> gradientStops = null)
    {
      StartPoint = point1;
      EndPoint = point2;
      StartColor = color1;
      EndColor = color2;
      GradientStops = gradientStops;
    }

    public PointF StartPoint { get; private set; }
    public PointF EndPoint { get; private set; }
    public Color StartColor { get; private set; }
    public Color EndColor { get; private set; }
    public IList<Documents.Drawing.GradientStop> GradientStops { get; private set; }

    public override object Clone() => new LinearGradientFill(StartPoint, EndPoint, StartColor, EndColor,GradientStops);

    public override Documents.Drawing.Brush CreateBrush(RectangleF bounds)
    {
      // Equal end colors with no stops would draw one flat color, so a solid brush is returned.
      // Any stops keep the gradient even when the end colors match.
      if (StartColor == EndColor)
      {
        if (null == GradientStops || GradientStops.Count == 0)
        {
          return new Documents.Drawing.SolidBrush(StartColor);
        }
      }

      // With StartPoint (100,0) and bounds X=100, Y=0, Width=200, Height=50, start becomes (0,0).
      // An EndPoint of (300,50) becomes (1,1).
      var start = new PointF((StartPoint.X - bounds.X) / bounds.Width,
        (StartPoint.Y - bounds.Y) / bounds.Height);
      var end = new PointF((EndPoint.X - bounds.X) / bounds.Width,
        (EndPoint.Y - bounds.Y) / bounds.Height);

      return new Documents.Drawing.LinearGradientBrush(StartColor, start, EndColor, end)
      {
        GradientStops = GradientStops,
      };
    }
  }

}
