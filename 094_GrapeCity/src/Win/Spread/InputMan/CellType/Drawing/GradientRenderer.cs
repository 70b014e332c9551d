/*
 * Paints a rectangle with one of nine gradient shapes chosen by a GradientElement. The public
 * FillRectangle dispatches on Style to a per-shape method, which then dispatches on Direction.
 * Banded shapes use a LinearGradientBrush over the whole area or over two halves. Diagonal Center
 * and Side, the corners and Rectangular are built from triangles drawn by FillTriangle. Circular
 * and Elliptical first paint the area outside the curve in a solid color and then fill the curve
 * with a PathGradientBrush. Each shape method skips a rectangle with no width or height.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.Win.Spread.InputMan.CellType.Drawing
{
  // the brush's wrap mode, not the cell types' text WrapMode
  using WrapMode = System.Drawing.Drawing2D.WrapMode;

  /// <summary>
  /// The element is set only by the constructor, so to paint another shape or direction, create
  /// another renderer.
  /// </summary>
  internal class GradientRenderer : GraphicsRenderer
  {
    private GradientElement _element;

    /// <summary>
    /// The element is not checked for null here, and FillRectangle reads its Style.
    /// </summary>
    public GradientRenderer(GradientElement element) => this._element = element;

    protected GradientElement Element => this._element;

    public void FillRectangle(
      Graphics graphics,
      Rectangle rectangle,
      Color startColor,
      Color endColor,
      Color backColor)
    {
      // Nothing is drawn for a null Graphics or an empty rectangle, and a Style outside 1 to 9
      // falls through the switch and draws nothing.
      if (graphics == null || rectangle.Width <= 0 || rectangle.Height <= 0)
        return;
      // backColor is passed on only for Circular (7) and Elliptical (9).
      switch (this.Element.Style)
      {
        case 1:
          this.HorizontalFillRectangle(graphics, rectangle, startColor, endColor);
          break;
        case 2:
          this.VerticalFillRectangle(graphics, rectangle, startColor, endColor);
          break;
        case 3:
          this.DiagonalUpFillRectangle(graphics, rectangle, startColor, endColor);
          break;
        case 4:
          this.DiagonalDownFillRectangle(graphics, rectangle, startColor, endColor);
          break;
        case 5:
          this.CornerUpFillRectangle(graphics, rectangle, startColor, endColor);
          break;
        case 6:
          this.CornerDownFillRectangle(graphics, rectangle, startColor, endColor);
          break;
        case 7:
          this.CircularFillRectangle(graphics, rectangle, startColor, endColor, backColor);
          break;
        case 8:
          this.RectangularFillRectangle(graphics, rectangle, startColor, endColor);
          break;
        case 9:
          this.EllipticalFillRectangle(graphics, rectangle, startColor, endColor, backColor);
          break;
      }
    }

    /// <summary>
    /// Horizontal style means horizontal bands, so the color changes from top to bottom and the
    /// brush mode is Vertical.
    /// </summary>
    protected void HorizontalFillRectangle(
      Graphics graphics,
      Rectangle rectangle,
      Color startColor,
      Color endColor)
    {
      if (rectangle.Width <= 0 || rectangle.Height <= 0)
        return;
      Rectangle upRectangle, downRectangle;
      switch (this.Element.Direction)
      {
        // Forward runs from startColor at the top to endColor at the bottom, and Backward swaps
        // the colors.
        case 1:
          this.FillRectangle(graphics, rectangle, startColor, endColor, LinearGradientMode.Vertical);
          break;
        case 2:
          this.FillRectangle(graphics, rectangle, endColor, startColor, LinearGradientMode.Vertical);
          break;
        // Center: the top half runs from endColor to startColor and the bottom half back again, so
        // startColor lies in the middle and endColor at both edges. Side, below, is the reverse.
        case 3:
          this.HorizontalSplitRectangle(rectangle, out upRectangle, out downRectangle);
          this.FillRectangle(graphics, upRectangle, endColor, startColor, LinearGradientMode.Vertical);
          this.FillRectangle(graphics, downRectangle, startColor, endColor, LinearGradientMode.Vertical);
          break;
        case 4:
          this.HorizontalSplitRectangle(rectangle, out upRectangle, out downRectangle);
          this.FillRectangle(graphics, upRectangle, startColor, endColor, LinearGradientMode.Vertical);
          this.FillRectangle(graphics, downRectangle, endColor, startColor, LinearGradientMode.Vertical);
          break;
      }
    }

    /// <summary>
    /// Mirrors HorizontalFillRectangle turned a quarter turn: the color changes from left to right,
    /// and the halves come from VerticalSplitRectangle.
    /// </summary>
    protected void VerticalFillRectangle(
      Graphics graphics,
      Rectangle rectangle,
      Color startColor,
      Color endColor)
    {
      if (rectangle.Width <= 0 || rectangle.Height <= 0)
        return;
      Rectangle leftRectangle, rightRectangle;
      switch (this.Element.Direction)
      {
        case 1:
          this.FillRectangle(graphics, rectangle, startColor, endColor, LinearGradientMode.Horizontal);
          break;
        case 2:
          this.FillRectangle(graphics, rectangle, endColor, startColor, LinearGradientMode.Horizontal);
          break;
        case 3:
          this.VerticalSplitRectangle(rectangle, out leftRectangle, out rightRectangle);
          this.FillRectangle(graphics, leftRectangle, endColor, startColor, LinearGradientMode.Horizontal);
          this.FillRectangle(graphics, rightRectangle, startColor, endColor, LinearGradientMode.Horizontal);
          break;
        case 4:
          this.VerticalSplitRectangle(rectangle, out leftRectangle, out rightRectangle);
          this.FillRectangle(graphics, leftRectangle, startColor, endColor, LinearGradientMode.Horizontal);
          this.FillRectangle(graphics, rightRectangle, endColor, startColor, LinearGradientMode.Horizontal);
          break;
      }
    }

    /// <summary>
    /// Forward and Backward use the ForwardDiagonal mode, which runs from the upper-left corner to
    /// the lower-right. Center and Side cut the rectangle along the lower-left to upper-right
    /// diagonal into two triangles.
    /// </summary>
    protected void DiagonalUpFillRectangle(
      Graphics graphics,
      Rectangle rectangle,
      Color startColor,
      Color endColor)
    {
      if (rectangle.Width <= 0 || rectangle.Height <= 0)
        return;
      switch (this.Element.Direction)
      {
        case 1:
          this.FillRectangle(graphics, rectangle, startColor, endColor, LinearGradientMode.ForwardDiagonal);
          break;
        case 2:
          this.FillRectangle(graphics, rectangle, endColor, startColor, LinearGradientMode.ForwardDiagonal);
          break;
        case 3:
          // Both triangles have that diagonal as the edge opposite vertex1, so startColor lies
          // along the diagonal and endColor at the upper-left and lower-right corners. Side swaps
          // the colors.
          this.FillTriangle(graphics, new Point(rectangle.Left, rectangle.Top), new Point(rectangle.Left, rectangle.Bottom), new Point(rectangle.Right, rectangle.Top), endColor, startColor);
          this.FillTriangle(graphics, new Point(rectangle.Right, rectangle.Bottom), new Point(rectangle.Left, rectangle.Bottom), new Point(rectangle.Right, rectangle.Top), endColor, startColor);
          break;
        case 4:
          this.FillTriangle(graphics, new Point(rectangle.Left, rectangle.Top), new Point(rectangle.Left, rectangle.Bottom), new Point(rectangle.Right, rectangle.Top), startColor, endColor);
          this.FillTriangle(graphics, new Point(rectangle.Right, rectangle.Bottom), new Point(rectangle.Left, rectangle.Bottom), new Point(rectangle.Right, rectangle.Top), startColor, endColor);
          break;
      }
    }

    /// <summary>
    /// BackwardDiagonal runs from the upper-right corner to the lower-left. Center and Side split
    /// along the upper-left to lower-right diagonal instead.
    /// </summary>
    protected void DiagonalDownFillRectangle(
      Graphics graphics,
      Rectangle rectangle,
      Color startColor,
      Color endColor)
    {
      if (rectangle.Width <= 0 || rectangle.Height <= 0)
        return;
      switch (this.Element.Direction)
      {
        case 1:
          this.FillRectangle(graphics, rectangle, startColor, endColor, LinearGradientMode.BackwardDiagonal);
          break;
        case 2:
          this.FillRectangle(graphics, rectangle, endColor, startColor, LinearGradientMode.BackwardDiagonal);
          break;
        case 3:
          // startColor lies along that diagonal and endColor at the upper-right and lower-left
          // corners.
          this.FillTriangle(graphics, new Point(rectangle.Right, rectangle.Top), new Point(rectangle.Left, rectangle.Top), new Point(rectangle.Right, rectangle.Bottom), endColor, startColor);
          this.FillTriangle(graphics, new Point(rectangle.Left, rectangle.Bottom), new Point(rectangle.Left, rectangle.Top), new Point(rectangle.Right, rectangle.Bottom), endColor, startColor);
          break;
        case 4:
          this.FillTriangle(graphics, new Point(rectangle.Right, rectangle.Top), new Point(rectangle.Left, rectangle.Top), new Point(rectangle.Right, rectangle.Bottom), startColor, endColor);
          this.FillTriangle(graphics, new Point(rectangle.Left, rectangle.Bottom), new Point(rectangle.Left, rectangle.Top), new Point(rectangle.Right, rectangle.Bottom), startColor, endColor);
          break;
      }
    }

    /// <summary>
    /// Two triangles that share vertex1 at one corner fill the rectangle, so the gradient fans out
    /// from that corner to the two far edges. Other directions draw nothing.
    /// </summary>
    protected void CornerUpFillRectangle(
      Graphics graphics,
      Rectangle rectangle,
      Color startColor,
      Color endColor)
    {
      if (rectangle.Width <= 0 || rectangle.Height <= 0)
        return;
      switch (this.Element.Direction)
      {
        case 1:
          // Forward puts startColor at the top-left corner and endColor along the bottom and right
          // edges.
          this.FillTriangle(graphics, new Point(rectangle.Left, rectangle.Top), new Point(rectangle.Left, rectangle.Bottom), new Point(rectangle.Right, rectangle.Bottom), startColor, endColor);
          this.FillTriangle(graphics, new Point(rectangle.Left, rectangle.Top), new Point(rectangle.Right, rectangle.Top), new Point(rectangle.Right, rectangle.Bottom), startColor, endColor);
          break;
        case 2:
          // Backward puts startColor at the bottom-right corner and endColor along the left and
          // top edges.
          this.FillTriangle(graphics, new Point(rectangle.Right, rectangle.Bottom), new Point(rectangle.Left, rectangle.Bottom), new Point(rectangle.Left, rectangle.Top), startColor, endColor);
          this.FillTriangle(graphics, new Point(rectangle.Right, rectangle.Bottom), new Point(rectangle.Right, rectangle.Top), new Point(rectangle.Left, rectangle.Top), startColor, endColor);
          break;
      }
    }

    protected void CornerDownFillRectangle(
      Graphics graphics,
      Rectangle rectangle,
      Color startColor,
      Color endColor)
    {
      if (rectangle.Width <= 0 || rectangle.Height <= 0)
        return;
      switch (this.Element.Direction)
      {
        case 1:
          // Forward puts startColor at the bottom-left corner and endColor along the top and right
          // edges.
          this.FillTriangle(graphics, new Point(rectangle.Left, rectangle.Bottom), new Point(rectangle.Left, rectangle.Top), new Point(rectangle.Right, rectangle.Top), startColor, endColor);
          this.FillTriangle(graphics, new Point(rectangle.Left, rectangle.Bottom), new Point(rectangle.Right, rectangle.Top), new Point(rectangle.Right, rectangle.Bottom), startColor, endColor);
          break;
        case 2:
          // Backward puts startColor at the top-right corner and endColor along the left and
          // bottom edges.
          this.FillTriangle(graphics, new Point(rectangle.Right, rectangle.Top), new Point(rectangle.Left, rectangle.Bottom), new Point(rectangle.Left, rectangle.Top), startColor, endColor);
          this.FillTriangle(graphics, new Point(rectangle.Right, rectangle.Top), new Point(rectangle.Left, rectangle.Bottom), new Point(rectangle.Right, rectangle.Bottom), startColor, endColor);
          break;
      }
    }

    protected void CircularFillRectangle(
      Graphics graphics,
      Rectangle rectangle,
      Color startColor,
      Color endColor,
      Color backColor)
    {
      if (rectangle.Width <= 0 || rectangle.Height <= 0)
        return;
      // The circle fits the shorter side and is centered. For a 100 by 60 rectangle at the origin,
      // the radius is 30 and the center is (50, 30), which leaves bands at the left and right.
      int radius = Math.Min(rectangle.Width, rectangle.Height) / 2;
      Point center = new Point((rectangle.Left + rectangle.Right) / 2, (rectangle.Top + rectangle.Bottom) / 2);
      // This picks the color the rim will have (endColor for Center, startColor otherwise), so the
      // area outside the circle carries on the rim color. An Empty or Transparent color skips this
      // solid fill.
      Color color = this.Element.Direction == 3 ? endColor : startColor;
      if (color != Color.Empty && color != Color.Transparent)
      {
        // The clip is saved and put back afterwards. Exclude removes the circle from it, so the
        // solid fill touches only what lies outside the circle.
        Region clip = graphics.Clip;
        GraphicsPath path = new GraphicsPath();
        path.AddEllipse(center.X - radius, center.Y - radius, radius + radius, radius + radius);
        Region region = new Region(path);
        graphics.SetClip(region, CombineMode.Exclude);
        this.FillRectangle(graphics, rectangle, color);
        graphics.Clip = clip;
        region.Dispose();
        path.Dispose();
      }
      switch (this.Element.Direction)
      {
        case 3:
          // Center puts startColor at the middle and endColor on the rim, and Side swaps them.
          this.FillCircle(graphics, center, radius, startColor, endColor, backColor);
          break;
        case 4:
          this.FillCircle(graphics, center, radius, endColor, startColor, backColor);
          break;
      }
    }

    protected void RectangularFillRectangle(
      Graphics graphics,
      Rectangle rectangle,
      Color startColor,
      Color endColor)
    {
      if (rectangle.Width <= 0 || rectangle.Height <= 0)
        return;
      // Each of the four triangles has vertex1 at the center and one side of the rectangle as its
      // far edge, so the color changes from the center toward every side at once.
      Point center = new Point((rectangle.Left + rectangle.Right) / 2, (rectangle.Top + rectangle.Bottom) / 2);
      switch (this.Element.Direction)
      {
        case 3:
          this.FillTriangle(graphics, center, new Point(rectangle.Left, rectangle.Top), new Point(rectangle.Right, rectangle.Top), startColor, endColor);
          this.FillTriangle(graphics, center, new Point(rectangle.Right, rectangle.Top), new Point(rectangle.Right, rectangle.Bottom), startColor, endColor);
          this.FillTriangle(graphics, center, new Point(rectangle.Right, rectangle.Bottom), new Point(rectangle.Left, rectangle.Bottom), startColor, endColor);
          this.FillTriangle(graphics, center, new Point(rectangle.Left, rectangle.Bottom), new Point(rectangle.Left, rectangle.Top), startColor, endColor);
          break;
        case 4:
          this.FillTriangle(graphics, center, new Point(rectangle.Left, rectangle.Top), new Point(rectangle.Right, rectangle.Top), endColor, startColor);
          this.FillTriangle(graphics, center, new Point(rectangle.Right, rectangle.Top), new Point(rectangle.Right, rectangle.Bottom), endColor, startColor);
          this.FillTriangle(graphics, center, new Point(rectangle.Right, rectangle.Bottom), new Point(rectangle.Left, rectangle.Bottom), endColor, startColor);
          this.FillTriangle(graphics, center, new Point(rectangle.Left, rectangle.Bottom), new Point(rectangle.Left, rectangle.Top), endColor, startColor);
          break;
      }
    }

    protected void EllipticalFillRectangle(
      Graphics graphics,
      Rectangle rectangle,
      Color startColor,
      Color endColor,
      Color backColor)
    {
      if (rectangle.Width <= 0 || rectangle.Height <= 0)
        return;
      Point center = new Point((rectangle.Left + rectangle.Right) / 2, (rectangle.Top + rectangle.Bottom) / 2);
      // Works like CircularFillRectangle, but the ellipse fills the whole rectangle, so only the
      // corners get the solid rim color.
      Color color = this.Element.Direction == 3 ? endColor : startColor;
      if (color != Color.Empty && color != Color.Transparent)
      {
        Region clip = graphics.Clip;
        GraphicsPath path = new GraphicsPath();
        path.AddEllipse(rectangle);
        Region region = new Region(path);
        graphics.SetClip(region, CombineMode.Exclude);
        this.FillRectangle(graphics, rectangle, color);
        graphics.Clip = clip;
        region.Dispose();
        path.Dispose();
      }
      switch (this.Element.Direction)
      {
        case 3:
          this.FillEllipse(graphics, rectangle, startColor, endColor, backColor);
          break;
        case 4:
          this.FillEllipse(graphics, rectangle, endColor, startColor, backColor);
          break;
      }
    }

    /// <summary>
    /// Both halves get the rounded-up half height, and the lower one is moved to end at the bottom.
    /// For height 7 they cover rows 0 to 3 and 3 to 6, sharing one row so no gap is left. Height 8
    /// gives rows 0 to 3 and 4 to 7.
    /// </summary>
    private void HorizontalSplitRectangle(
      Rectangle rectangle,
      out Rectangle upRectangle,
      out Rectangle downRectangle)
    {
      upRectangle = downRectangle = rectangle;
      upRectangle.Height = downRectangle.Height = (rectangle.Height + 1) / 2;
      downRectangle.Offset(0, rectangle.Height - downRectangle.Height);
    }

    /// <summary>
    /// Uses the same rounding across the width: an odd width makes the two halves share one column.
    /// </summary>
    private void VerticalSplitRectangle(
      Rectangle rectangle,
      out Rectangle leftRectangle,
      out Rectangle rightRectangle)
    {
      leftRectangle = rightRectangle = rectangle;
      leftRectangle.Width = rightRectangle.Width = (rectangle.Width + 1) / 2;
      rightRectangle.Offset(rectangle.Width - rightRectangle.Width, 0);
    }

    private void FillRectangle(
      Graphics graphics,
      Rectangle rectangle,
      Color color)
    {
      if (rectangle.Width <= 0 || rectangle.Height <= 0)
        return;
      SolidBrush brush = new SolidBrush(color);
      this.FillRectangle(graphics, (Brush) brush, rectangle);
      brush.Dispose();
    }

    private void FillRectangle(
      Graphics graphics,
      Rectangle rectangle,
      Color startColor,
      Color endColor,
      LinearGradientMode mode)
    {
      if (rectangle.Width <= 0 || rectangle.Height <= 0)
        return;
      // The brush spans the same rectangle it fills, so the gradient runs exactly from one edge,
      // or corner, to the opposite one.
      LinearGradientBrush brush = new LinearGradientBrush(rectangle, startColor, endColor, mode);
      // TileFlipX mirrors the gradient past its ends, so a pixel just outside the brush area gets
      // a color near the end it passed rather than the opposite color.
      brush.WrapMode = WrapMode.TileFlipX;
      this.FillRectangle(graphics, (Brush) brush, rectangle);
      brush.Dispose();
    }

    /// <summary>
    /// A rectangle one pixel on its short side gives a radius of 0 (1 / 2), so nothing is drawn.
    /// </summary>
    private void FillCircle(
      Graphics graphics,
      Point center,
      int radius,
      Color startColor,
      Color endColor,
      Color backColor)
    {
      if (radius <= 0)
        return;
      GraphicsPath path = new GraphicsPath();
      path.AddEllipse(center.X - radius, center.Y - radius, radius + radius, radius + radius);
      // A PathGradientBrush made from the path centers itself in the path, so startColor sits at
      // the middle and the single surround color covers the whole rim.
      PathGradientBrush brush = new PathGradientBrush(path);
      brush.CenterColor = startColor;
      brush.SurroundColors = new Color[1]{ endColor };
      graphics.FillPath((Brush) brush, path);
      brush.Dispose();
      path.Dispose();
    }

    private void FillEllipse(
      Graphics graphics,
      Rectangle rectangle,
      Color startColor,
      Color endColor,
      Color backColor)
    {
      if (rectangle.Width <= 0 || rectangle.Height <= 0)
        return;
      GraphicsPath path = new GraphicsPath();
      path.AddEllipse(rectangle);
      PathGradientBrush brush = new PathGradientBrush(path);
      brush.CenterColor = startColor;
      brush.SurroundColors = new Color[1]{ endColor };
      graphics.FillPath((Brush) brush, path);
      brush.Dispose();
      path.Dispose();
    }

    /// <summary>
    /// Fills the triangle with startColor at vertex1, fading to endColor along the edge from
    /// vertex2 to vertex3, with the gradient running perpendicular to that edge. The work is done
    /// in coordinates shifted so that vertex2 is the origin. The brush then needs only the foot of
    /// the perpendicular from vertex1 to that edge's line.
    /// </summary>
    private void FillTriangle(
      Graphics graphics,
      Point vertex1,
      Point vertex2,
      Point vertex3,
      Color startColor,
      Color endColor)
    {
      // Save and Restore bracket the translation so the caller's transform comes back unchanged,
      // and each return path restores it.
      GraphicsState gstate = graphics.Save();
      graphics.TranslateTransform((float) vertex2.X, (float) vertex2.Y);
      vertex1.Offset(-vertex2.X, -vertex2.Y);
      vertex3.Offset(-vertex2.X, -vertex2.Y);
      LinearGradientBrush linearGradientBrush;
      // A vertical edge line (x = 0) puts the foot at (0, vertex1.Y). If vertex1 is on that line
      // too, the points are collinear and nothing is drawn.
      if (vertex3.X == 0)
      {
        if (vertex1.X == 0)
        {
          graphics.Restore(gstate);
          return;
        }
        linearGradientBrush = new LinearGradientBrush(vertex1, new Point(0, vertex1.Y), startColor, endColor);
      }
      else if (vertex3.Y == 0)
      {
        // If vertex1 is on the horizontal edge line, the triangle is flat and nothing is drawn.
        if (vertex1.Y == 0)
        {
          graphics.Restore(gstate);
          return;
        }
        linearGradientBrush = new LinearGradientBrush(vertex1, new Point(vertex1.X, 0), startColor, endColor);
      }
      else
      {
        double x1 = (double) vertex1.X;
        double y1 = (double) vertex1.Y;
        double x2 = (double) vertex3.X;
        double y2 = (double) vertex3.Y;
        // Projects vertex1 onto the line through the origin and vertex3: t = dot(vertex1, vertex3)
        // / |vertex3|², and the foot is t times vertex3. For vertex1 (0, -50) and vertex3 (100,
        // -50), t = 2500 / 12500 = 0.2, so the foot is (20, -10).
        double num1 = (x1 * x2 + y1 * y2) * x2 / (x2 * x2 + y2 * y2);
        // x2 is not zero here, since that case took the first branch. The foot is cast to int,
        // which truncates toward zero.
        double num2 = y2 * num1 / x2;
        linearGradientBrush = new LinearGradientBrush(vertex1, new Point((int) num1, (int) num2), startColor, endColor);
      }
      linearGradientBrush.WrapMode = WrapMode.TileFlipX;
      // The polygon is drawn in the shifted coordinates, where vertex2 is the origin.
      graphics.FillPolygon((Brush) linearGradientBrush, new Point[3]
      {
        vertex1,
        new Point(0, 0),
        vertex3
      });
      linearGradientBrush.Dispose();
      graphics.Restore(gstate);
    }
  }
}
