/*
 * Draws a rounded-rectangle annotation with its text and an optional triangular tail at one of
 * eight edge positions. RecalcLayout builds a GraphicsPath and a text rectangle in device units,
 * measured from the annotation's top-left corner. Render checks whether that cached outline still
 * matches the device DPI and printing mode and rebuilds it if not. It then translates and clips
 * the Graphics, fills and strokes the path, and draws the text. Property changes and Load rebuild
 * the outline without a Graphics and mark it stale, so the next Render builds it again for the
 * real device. The quadrant is persisted as one Int32 after the base class fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Document.Internal;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
  /// <summary>
  /// Represents a balloon-shaped annotation with a pointing tail.  
  /// </summary>
  [ToolboxItem(false)]
  [ToolboxBitmap(typeof(GrapeCity.QuaveRen.Document.Internal.Resources), "Resources.AnnotationBalloon.bmp")]
  [LocalizedDescription("Desc_AnnotationBalloon")]  
  public sealed class AnnotationBalloon : AnnotationText
  {
    #region fields
    /// <summary>
    /// Length in inches that RecalcLayout converts to device X units to scale the tail sizes, and
    /// that Render uses as the border pen width.
    /// </summary>
    private const float UnitInches = 0.0069444445f;
    /// <summary>
    /// Read from system metrics in the static constructor. RecalcLayout scales it to get the margin
    /// that keeps the tail away from the ends of its edge; three times that margin is the corner
    /// radius.
    /// </summary>
    private static readonly int TIPMARGIN;
    /// <summary>
    /// Also read from system metrics and scaled the same way, it becomes both the width of the tail
    /// base and the tail's height from body edge to tip.
    /// </summary>
    private static readonly int TIPTAIL;
    private BallonQuadrant _ballonQuadrant;
    /// <summary>
    /// Outline in device units with its origin at the annotation's top-left corner; each
    /// RecalcLayout call disposes and replaces it.
    /// </summary>
    private GraphicsPath _path = null;
    /// <summary>
    /// Area for the text: the body inset by the corner radius on each side, in the same local
    /// device coordinates as _path.
    /// </summary>
    private RectangleF _textRectangle = RectangleF.Empty;
    /// <summary>
    /// Printing flag of the last rebuild done by Render; switching between screen and print forces
    /// a rebuild because unit conversion depends on it.
    /// </summary>
    private bool _prevPrinting = false;
    /// <summary>
    /// True while the outline was built without a Graphics; it starts true so the first Render
    /// always rebuilds.
    /// </summary>
    private bool _layoutStale = true;
    #endregion

    #region ctor
    /// <summary>
    /// Static readonly fields are set once here, so the balloon sizes follow the system metrics
    /// read when the type is first used.
    /// </summary>
    static AnnotationBalloon()
    {
      Size frameSize = SystemInformation.FrameBorderSize;
      TIPMARGIN = frameSize.Height;
      TIPTAIL = SystemInformation.ToolWindowCaptionHeight;
    }

    /// <summary>
    /// Instantiates a new annotation balloon.
    /// </summary>
    public AnnotationBalloon()
    {
      // Every property change rebuilds the outline at default DPI. Render rebuilds it again with
      // its Graphics before drawing.
      this.PropertyChanged += new PropertyChangedEventHandler(AnnotationBalloon_PropertyChanged);
    }
    #endregion

    #region props

    /// <summary>
    /// Gets or sets where the balloon arrow appears.
    /// </summary>  
    [Category("Appearance")]
    public BallonQuadrant Quadrant
    {
      get
      {
        return _ballonQuadrant;
      }
      set
      {
        // Raises PropertyChanged only on a real change, which through the constructor's handler
        // rebuilds the outline.
        if (!this._ballonQuadrant.Equals(value))
        {
          this._ballonQuadrant = value;
          this.OnPropertyChanged("Quadrant");
        }
      }
    }
    #endregion

    #region methods
    /// <summary>
    /// Rebuilds _path and _textRectangle for the current quadrant. With gRef null it uses the
    /// default DPI constants and unscaled metrics, and marks the layout stale. With a Graphics it
    /// uses that device's DPI and printing mode, and clears the stale flag.
    /// </summary>
    private void RecalcLayout(Graphics gRef, bool printing)
    {
      _annotaionDPI.X = (gRef != null) ? gRef.DpiX : SharedConsts.DotsPerInchX;
      _annotaionDPI.Y = (gRef != null) ? gRef.DpiY : SharedConsts.DotsPerInchY;
      _layoutStale = (gRef == null);

      // Only the size of this rectangle shapes the outline; Render places the outline by
      // translating to the annotation's position.
      RectangleF rect = (gRef != null) ? RenderUtility.InchesToDevice(gRef, this.Bounds, printing) : RenderUtility.InchesToDevice(this.Bounds);
      // Device width of one UnitInches; without a Graphics the factor is 1, so the system metric
      // values are used directly as pixels.
      float xInches = (gRef != null) ? RenderUtility.InchesToDeviceX(gRef, UnitInches, printing) : 1f;
      float pixTailWidth = TIPTAIL * xInches;
      float pixTailMargin = TIPMARGIN * xInches;

      SizeF szBounds = rect.Size;

      // The three tail vertices: points[0] and points[2] lie on the body edge, and points[1] is
      // the tip, one unit inside the outer bounds. Each case orders them so points[0] is reached
      // first as the outline walks that edge, letting AddLines run base, tip, base without
      // reversing.
      PointF[] points = new PointF[3];
      // ptStart and ptEnd are the body corners; on the tail's side the matching coordinate moves
      // inward by the tail width to leave room for the tail.
      PointF ptStart = PointF.Empty;
      PointF ptEnd = (PointF)szBounds;
      switch (_ballonQuadrant)
      {
        // Example with width 200 and tail 20: (200-20)/4 = 45, so points[0] = (46,20), points[1] =
        // (46,1), points[2] = (65,20). This gives a tail whose straight side faces the left end of
        // the top edge.
        case BallonQuadrant.TopLeft:
          ptStart.Y = pixTailWidth;
          points[2].X = ((szBounds.Width - pixTailWidth) / 4) + pixTailWidth;
          points[2].Y = pixTailWidth;
          points[0].X = ((szBounds.Width - pixTailWidth) / 4) + 1;
          points[0].Y = points[2].Y;
          points[1].X = points[0].X;
          points[1].Y = 1;
          break;
        case BallonQuadrant.TopRight:
          ptStart.Y = pixTailWidth;
          // Right-hand variants use three quarters of the free length instead of one; with width
          // 200 and tail 20 the base runs from 135 to 154 and the tip sits above 154.
          points[0].X = ((szBounds.Width - pixTailWidth) / 4) * 3;
          points[0].Y = pixTailWidth;
          points[2].X = ((szBounds.Width - pixTailWidth) / 4) * 3 + pixTailWidth - 1;
          points[2].Y = points[0].Y;
          points[1].X = points[2].X;
          points[1].Y = 1;
          break;
        case BallonQuadrant.BottomLeft:
          ptEnd.Y = szBounds.Height - pixTailWidth;
          points[0].X = ((szBounds.Width - pixTailWidth) / 4) + pixTailWidth - 1;
          points[0].Y = szBounds.Height - pixTailWidth;
          points[2].X = ((szBounds.Width - pixTailWidth) / 4);
          points[2].Y = points[0].Y;
          points[1].X = points[2].X;
          points[1].Y = szBounds.Height - 1;
          break;
        case BallonQuadrant.BottomRight:
          ptEnd.Y = szBounds.Height - pixTailWidth;
          points[2].X = ((szBounds.Width - pixTailWidth) / 4) * 3;
          points[2].Y = szBounds.Height - pixTailWidth;
          points[0].X = ((szBounds.Width - pixTailWidth) / 4) * 3 + pixTailWidth - 1;
          points[0].Y = points[2].Y;
          points[1].X = points[0].X;
          points[1].Y = szBounds.Height - 1;
          break;
        case BallonQuadrant.LeftTop:
          ptStart.X = pixTailWidth;
          points[2].X = pixTailWidth;
          points[2].Y = ((szBounds.Height - pixTailWidth) / 4) - 1;
          points[0].X = pixTailWidth;
          points[0].Y = ((szBounds.Height - pixTailWidth) / 4) + pixTailWidth;
          points[1].X = 1;
          points[1].Y = points[2].Y;
          break;
        case BallonQuadrant.LeftBottom:
          ptStart.X = pixTailWidth;
          points[2].X = pixTailWidth;
          points[2].Y = ((szBounds.Height - pixTailWidth) / 4) * 3;
          points[0].X = pixTailWidth;
          points[0].Y = ((szBounds.Height - pixTailWidth) / 4) * 3 + pixTailWidth - 1;
          points[1].X = 1;
          points[1].Y = points[0].Y;
          break;
        case BallonQuadrant.RightTop:
          ptEnd.X = szBounds.Width - pixTailWidth;
          points[0].X = szBounds.Width - pixTailWidth;
          points[0].Y = ((szBounds.Height - pixTailWidth) / 4) - 1;
          points[2].X = szBounds.Width - pixTailWidth;
          points[2].Y = ((szBounds.Height - pixTailWidth) / 4) + pixTailWidth;
          points[1].X = szBounds.Width - 1;
          points[1].Y = points[0].Y;
          break;
        case BallonQuadrant.RightBottom:
          ptEnd.X = szBounds.Width - pixTailWidth;
          points[0].X = szBounds.Width - pixTailWidth;
          points[0].Y = ((szBounds.Height - pixTailWidth) / 4) * 3;
          points[2].X = szBounds.Width - pixTailWidth;
          points[2].Y = ((szBounds.Height - pixTailWidth) / 4) * 3 + pixTailWidth - 1;
          points[1].X = szBounds.Width - 1;
          points[1].Y = points[2].Y;
          break;
        // With no tail the points stay at the origin and are never added to the path.
        case BallonQuadrant.None:
          break;
        default:
          break;
      }
      // Clamps the tail vertices along their edge so each lies at least the tail margin from
      // either end of the bounds; only the coordinate running along the edge is changed.
      switch (_ballonQuadrant)
      {
        case BallonQuadrant.TopLeft:
        case BallonQuadrant.TopRight:
        case BallonQuadrant.BottomLeft:
        case BallonQuadrant.BottomRight:
          if (points[0].X < pixTailMargin)
            points[0].X = pixTailMargin;
          if (points[0].X > (szBounds.Width - pixTailMargin))
            points[0].X = (szBounds.Width - pixTailMargin);

          if (points[1].X < pixTailMargin)
            points[1].X = pixTailMargin;
          if (points[1].X > (szBounds.Width - pixTailMargin))
            points[1].X = (szBounds.Width - pixTailMargin);

          if (points[2].X < pixTailMargin)
            points[2].X = pixTailMargin;
          if (points[2].X > (szBounds.Width - pixTailMargin))
            points[2].X = (szBounds.Width - pixTailMargin);
          break;
        case BallonQuadrant.LeftTop:
        case BallonQuadrant.LeftBottom:
        case BallonQuadrant.RightTop:
        case BallonQuadrant.RightBottom:
          if (points[0].Y < pixTailMargin)
            points[0].Y = pixTailMargin;
          if (points[0].Y > (szBounds.Height - pixTailMargin))
            points[0].Y = (szBounds.Height - pixTailMargin);

          if (points[1].Y < pixTailMargin)
            points[1].Y = pixTailMargin;
          if (points[1].Y > (szBounds.Height - pixTailMargin))
            points[1].Y = (szBounds.Height - pixTailMargin);

          if (points[2].Y < pixTailMargin)
            points[2].Y = pixTailMargin;
          if (points[2].Y > (szBounds.Height - pixTailMargin))
            points[2].Y = (szBounds.Height - pixTailMargin);
          break;
        default:
          break;
      }

      // The previous path holds GDI+ resources, so it is disposed before being replaced.
      if (_path != null)
        _path.Dispose();

	  _path = new GraphicsPath(FillMode.Alternate);
      // The corner radius is three tail margins, and each arc is drawn in a square twice that
      // size. pixX1 to pixY2 mark where straight edges meet the arcs; with margin 4 the radius is
      // 12, so a top edge from 0 to 200 runs straight from 12 to 188.
      float delta = pixTailMargin * 3f;
      float deltaDouble = delta * 2f;

      float pixX1 = ptStart.X + delta;
      float pixX2 = ptEnd.X - delta;
      float pixY1 = ptStart.Y + delta;
      float pixY2 = ptEnd.Y - delta;
      _path.StartFigure();
      // Each case traces the outline clockwise on screen and inserts the tail into whichever edge
      // carries it. CloseFigure after the switch joins the last point back to the first.
      switch (_ballonQuadrant)
      {
        case BallonQuadrant.TopLeft:
        case BallonQuadrant.TopRight:
          _path.Transform(new Matrix(0, 0, 0, 0, rect.X, rect.Y));
          _path.AddArc(ptStart.X, pixY2 - delta, deltaDouble, deltaDouble, 90, 90);
          _path.AddLine(ptStart.X, pixY2, ptStart.X, pixY1);
          _path.AddArc(ptStart.X, ptStart.Y, deltaDouble, deltaDouble, 180, 90);
          _path.AddLine(pixX1, ptStart.Y, points[0].X, ptStart.Y);
          _path.AddLines(points);
          _path.AddLine(points[2].X, ptStart.Y, pixX2, ptStart.Y);
          _path.AddArc(pixX2 - delta, ptStart.Y, deltaDouble, deltaDouble, 270, 90);
          _path.AddLine(ptEnd.X, pixY1, ptEnd.X, pixY2);
          _path.AddArc(pixX2 - delta, pixY2 - delta, deltaDouble, deltaDouble, 0, 90);
          _path.AddLine(pixX2, ptEnd.Y, pixX1, ptEnd.Y);
          break;

        case BallonQuadrant.BottomLeft:
        case BallonQuadrant.BottomRight:
          _path.AddLine(pixX1, ptStart.Y, pixX2, ptStart.Y);
          _path.AddArc(pixX2 - delta, ptStart.Y, deltaDouble, deltaDouble, 270, 90);
          _path.AddLine(ptEnd.X, pixY1, ptEnd.X, pixY2);
          _path.AddArc(pixX2 - delta, pixY2 - delta, deltaDouble, deltaDouble, 0, 90);
          _path.AddLine(pixX2, ptEnd.Y, points[0].X, ptEnd.Y);
          _path.AddLines(points);
          _path.AddLine(points[2].X, ptEnd.Y, pixX1, ptEnd.Y);
          _path.AddArc(ptStart.X, pixY2 - delta, deltaDouble, deltaDouble, 90, 90);
          _path.AddLine(ptStart.X, pixY2, ptStart.X, pixY1);
          _path.AddArc(ptStart.X, ptStart.Y, deltaDouble, deltaDouble, 180, 90);
          break;

        case BallonQuadrant.LeftTop:
        case BallonQuadrant.LeftBottom:
          _path.Transform(new Matrix(0, 0, 0, 0, rect.X, rect.Y));
          _path.AddLine(pixX1, ptStart.Y, pixX2, ptStart.Y);
          _path.AddArc(pixX2 - delta, ptStart.Y, deltaDouble, deltaDouble, 270, 90);
          _path.AddLine(ptEnd.X, pixY1, ptEnd.X, pixY2);
          _path.AddArc(pixX2 - delta, pixY2 - delta, deltaDouble, deltaDouble, 0, 90);
          _path.AddLine(pixX2, ptEnd.Y, pixX1, ptEnd.Y);
          _path.AddArc(ptStart.X, pixY2 - delta, deltaDouble, deltaDouble, 90, 90);
          _path.AddLine(ptStart.X, pixY2, points[0].X, points[0].Y);
          _path.AddLines(points);
          _path.AddLine(points[2].X, points[2].Y, ptStart.X, pixY1);
          _path.AddArc(ptStart.X, ptStart.Y, deltaDouble, deltaDouble, 180, 90);
          break;

        case BallonQuadrant.RightTop:
        case BallonQuadrant.RightBottom:
          _path.AddLine(pixX1, ptStart.Y, pixX2, ptStart.Y);
          _path.AddArc(pixX2 - delta, ptStart.Y, deltaDouble, deltaDouble, 270, 90);
          _path.AddLine(ptEnd.X, pixY1, points[0].X, points[0].Y);
          _path.AddLines(points);
          _path.AddLine(points[2].X, points[2].Y, ptEnd.X, pixY2);
          _path.AddArc(pixX2 - delta, pixY2 - delta, deltaDouble, deltaDouble, 0, 90);
          _path.AddLine(pixX2, ptEnd.Y, pixX1, ptEnd.Y);
          _path.AddArc(ptStart.X, pixY2 - delta, deltaDouble, deltaDouble, 90, 90);
          _path.AddLine(ptStart.X, pixY2, ptStart.X, pixY1);
          _path.AddArc(ptStart.X, ptStart.Y, deltaDouble, deltaDouble, 180, 90);
          break;

        // No tail: a plain rounded rectangle over the full bounds.
        case BallonQuadrant.None:
          _path.AddLine(pixX1, ptStart.Y, pixX2, ptStart.Y);
          _path.AddArc(pixX2 - delta, ptStart.Y, deltaDouble, deltaDouble, 270, 90);
          _path.AddLine(ptEnd.X, pixY1, ptEnd.X, pixY2);
          _path.AddArc(pixX2 - delta, pixY2 - delta, deltaDouble, deltaDouble, 0, 90);
          _path.AddLine(pixX2, ptEnd.Y, pixX1, ptEnd.Y);
          _path.AddArc(ptStart.X, pixY2 - delta, deltaDouble, deltaDouble, 90, 90);
          _path.AddLine(ptStart.X, pixY2, ptStart.X, pixY1);
          _path.AddArc(ptStart.X, ptStart.Y, deltaDouble, deltaDouble, 180, 90);
          break;

        // Any other value, such as an out-of-range integer read by Load, leaves the figure empty,
        // so Render draws only the text.
        default:
          break;
      }
      // For a 200 by 100 body at the origin with radius 12, the text area is at (12,12) and
      // measures 176 by 76. It shrinks on the side that gives room to the tail.
      _textRectangle = new RectangleF(pixX1, pixY1, pixX2 - pixX1, pixY2 - pixY1);

      _path.CloseFigure();
    }

    /// <summary>
    /// Draws at location plus Bounds.Location. The cached outline is rebuilt only when the DPI
    /// changes, the printing mode changes, no path exists yet, or it was built without a Graphics.
    /// </summary>
    internal override void Render(Graphics graphics, PointF location, bool printing, bool evaluation)
    {
      float oldDPI = _annotaionDPI.X;
      float newDPI = graphics.DpiX;
      if (oldDPI != newDPI || _annotaionDPI.Y != graphics.DpiY || this._path == null || this._prevPrinting != printing || this._layoutStale)
      {
        this._prevPrinting = printing;
        this.RecalcLayout(graphics, printing);
      }

      // The border pen is one UnitInches wide, converted for this device, the same unit that
      // scales the tail.
      float penwidth = RenderUtility.InchesToDeviceX(graphics, UnitInches, printing);
      using (Pen p = new Pen(this.Border.Color, penwidth))
      using (SolidBrush b = new SolidBrush(Color))
      using (SolidBrush tb = new SolidBrush(TextColor))
      {
        // Saving the state lets Restore undo both the translation and the clip, so later drawing
        // on the same Graphics is unaffected.
        GraphicsState state = graphics.Save();

        // The outline uses local coordinates, so the origin moves to the page location plus the
        // annotation's own offset, both converted from inches.
        PointF xy = RenderUtility.InchesToDevice(graphics, location, printing)
          + new SizeF(RenderUtility.InchesToDevice(graphics, this.Bounds.Location, printing));
        graphics.TranslateTransform(xy.X, xy.Y);

        RectangleF clip = RenderUtility.InchesToDevice(
          graphics, new RectangleF(PointF.Empty, Bounds.Size), printing);
        // The clip is the annotation's size in device units, widened by 2 units on every side.
        graphics.SetClip(RectangleF.Inflate(clip, 2, 2));

        // Fill comes first and the stroke second, so the border shows over the fill. Text is drawn
        // last, on top, using the base class Format for alignment.
        graphics.FillPath(b, this._path);
        graphics.DrawPath(p, this._path);
        graphics.DrawString(Text, Font, tb, _textRectangle, Format);
        
        graphics.Restore(state);
      }
    }

    private void AnnotationBalloon_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // With no Graphics this stores the default DPI and sets _layoutStale, so the next Render
      // rebuilds with the real device values.
      this.RecalcLayout(null, false);
    }
    #endregion
    #region IPersist Members

    internal override void Load(BinaryReader reader, short version)
    {
      // Fields are read in the order Save writes them: base data first, then the quadrant as one
      // Int32.
      base.Load(reader, version);
      this._ballonQuadrant = (BallonQuadrant)reader.ReadInt32();

      // The field was set directly, bypassing the Quadrant setter and its event, so the outline is
      // rebuilt here explicitly.
      this.RecalcLayout(null, false);
    }

    internal override void Save(BinaryWriter writer, short version)
    {
      base.Save(writer, version);
      // Written after the base fields; Load depends on this order.
      writer.Write((int)this._ballonQuadrant);
    }
    #endregion

    /// <summary>
    /// Releases all resources used by this <see cref="GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationBalloon" />.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    /// <example>This example demonstrates how to use <see cref="GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationBalloon.Dispose"/> methods to dispose of a document object.
    /// <code lang="VB.NET">
    ///  Dim anno As AnnotationBalloon = New AnnotationBalloon()
    ///  ' Code omitted
    ///  anno.Dispose()
    /// </code>
    /// <code lang="CS">
    ///  AnnotationBalloon anno = new AnnotationBalloon();
    ///  //Code omitted
    ///  anno.Dispose();
    /// </code>
    /// </example>
    protected override void Dispose(bool disposing)
    {      
      // The handler is detached and the path released only on explicit disposal; the base cleanup
      // runs in either case.
      if (disposing)
      {
        this.PropertyChanged -= new PropertyChangedEventHandler(AnnotationBalloon_PropertyChanged);
        if (_path != null)
          _path.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Represents the options for balloon placement.
    /// </summary>
    public enum BallonQuadrant
    {
      /// <summary>
      /// The arrow appears on the top side, near the left.
      /// </summary>
      TopLeft = 0,
      /// <summary>
      /// The arrow appears on the top side, near the right.
      /// </summary>
      TopRight = 1,
      /// <summary>
      /// The arrow appears on the bottom side, near the left.
      /// </summary>
      BottomLeft = 2,
      /// <summary>
      /// The arrow appears on the bottom side, near the right.
      /// </summary>
      BottomRight = 3,
      /// <summary>
      /// The arrow appears on the left side, near the top.
      /// </summary>
      LeftTop = 4,
      /// <summary>
      /// The arrow appears on the left side, near the bottom.
      /// </summary>
      LeftBottom = 5,
      /// <summary>
      /// The arrow appears on the right side, near the top.
      /// </summary>
      RightTop = 6,
      /// <summary>
      /// The arrow appears on the right side, near the bottom.
      /// </summary>
      RightBottom = 7,
      /// <summary>
      /// No arrow appears.
      /// </summary>
      None = 8
    }
  }
}
