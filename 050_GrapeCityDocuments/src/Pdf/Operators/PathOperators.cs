using GrapeCity.Documents.Pdf.Graphics;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Core;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Operators
{
  /// <summary>
  /// Moves the current point to (x, y), omitting any connecting line segment.
  /// </summary>
  public class MoveTo : OperatorBase
  {
    /// <summary>
    /// Gets X value.
    /// </summary>
    public readonly float X;

    /// <summary>
    /// Gets Y value.
    /// </summary>
    public readonly float Y;

    /// <summary>
    /// Initializes a new instance of the <see cref="MoveTo"/> class.
    /// </summary>
    public MoveTo(float x, float y)
    {
      X = x;
      Y = y;
    }

    #region OperatorBase
    public override string Name => "m";

    public override string Desc => $"Begin a new subpath from [X={X}; Y={Y}]";

    internal override void WriteOperands(ContentWriter wa)
    {
      // X is written before Y, the order the "m" operator expects.
      wa.WriteFloat(X);
      wa.WriteFloat(Y);
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      // Coordinates are compared with exact float equality, so values that differ only by rounding
      // do not match.
      if(other is MoveTo m)
        return X == m.X && Y == m.Y;
      return false;
    }
    #endregion
  }

  /// <summary>
  /// Appends a straight line segment from the current point to the point (x, y). The new current point is (x, y).
  /// </summary>
  public class LineTo : OperatorBase
  {
    /// <summary>
    /// Gets X value.
    /// </summary>
    public readonly float X;

    /// <summary>
    /// Gets Y value.
    /// </summary>
    public readonly float Y;

    /// <summary>
    /// Initializes a new instance of the <see cref="LineTo"/> class.
    /// </summary>
    public LineTo(float x, float y)
    {
      X = x;
      Y = y;
    }

    #region OperatorBase
    public override string Name => "l";

    public override string Desc => $"Append a line to [X={X}; Y={Y}]";

    internal override void WriteOperands(ContentWriter wa)
    {
      // X is written before Y, the order the "l" operator expects.
      wa.WriteFloat(X);
      wa.WriteFloat(Y);
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      if(other is LineTo m)
        return X == m.X && Y == m.Y;
      return false;
    }
    #endregion
  }

  /// <summary>
  /// Appends a cubic Bézier curve to the current path.
  /// </summary>
  public class CubicBezierTo1 : OperatorBase
  {
    /// <summary>
    /// Gets x1 value.
    /// </summary>
    public readonly float X1;

    /// <summary>
    /// Gets y1 value.
    /// </summary>
    public readonly float Y1;

    /// <summary>
    /// Gets x2 value.
    /// </summary>
    public readonly float X2;

    /// <summary>
    /// Gets y2 value.
    /// </summary>
    public readonly float Y2;

    /// <summary>
    /// Gets x3 value.
    /// </summary>
    public readonly float X3;

    /// <summary>
    /// Gets y3 value.
    /// </summary>
    public readonly float Y3;

    /// <summary>
    /// Initializes a new instance of the <see cref="CubicBezierTo1"/> class.
    /// </summary>
    /// <param name="x1">x1 value.</param>
    /// <param name="y1">y1 value.</param>
    /// <param name="x2">x2 value.</param>
    /// <param name="y2">y2 value.</param>
    /// <param name="x3">x3 value.</param>
    /// <param name="y3">y3 value.</param>
    public CubicBezierTo1(float x1, float y1, float x2, float y2, float x3, float y3)
    {
      X1 = x1;
      Y1 = y1;
      X2 = x2;
      Y2 = y2;
      X3 = x3;
      Y3 = y3;
    }

    #region OperatorBase
    public override string Name => "c";

    public override string Desc => $"Append a cubic Bezier [P1={X1}, {Y1}; P2={X2}, {Y2}; P3={X3}, {Y3}]";

    internal override void WriteOperands(ContentWriter wa)
    {
      // The six values are written in pair order: both control points, then the endpoint.
      wa.WriteFloat(X1);
      wa.WriteFloat(Y1);
      wa.WriteFloat(X2);
      wa.WriteFloat(Y2);
      wa.WriteFloat(X3);
      wa.WriteFloat(Y3);
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      // All six coordinates must match exactly for two curves to be the same.
      if(other is CubicBezierTo1 m)
        return X1 == m.X1 && Y1 == m.Y1 && X2 == m.X2 && Y2 == m.Y2 && X3 == m.X3 && Y3 == m.Y3;
      return false;
    }
    #endregion
  }

  /// <summary>
  /// Appends a cubic Bézier curve to the current path (point 1 copies the current point).
  /// </summary>
  public class CubicBezierTo2 : OperatorBase
  {
    /// <summary>
    /// Gets x2 value.
    /// </summary>
    public readonly float X2;

    /// <summary>
    /// Gets y2 value.
    /// </summary>
    public readonly float Y2;

    /// <summary>
    /// Gets x3 value.
    /// </summary>
    public readonly float X3;

    /// <summary>
    /// Gets y3 value.
    /// </summary>
    public readonly float Y3;

    /// <summary>
    /// Initializes a new instance of the <see cref="CubicBezierTo2"/> class.
    /// </summary>
    /// <param name="x2">x2 value.</param>
    /// <param name="y2">y2 value.</param>
    /// <param name="x3">x3 value.</param>
    /// <param name="y3">y3 value.</param>
    public CubicBezierTo2(float x2, float y2, float x3, float y3)
    {
      X2 = x2;
      Y2 = y2;
      X3 = x3;
      Y3 = y3;
    }

    #region OperatorBase
    /// <summary>
    /// The "v" form omits the first control point, which takes the current point, so only the
    /// second control point and the endpoint are stored and written.
    /// </summary>
    public override string Name => "v";

    public override string Desc => $"Append a cubic Bezier [P2={X2}, {Y2}; P3={X3}, {Y3}]";

    internal override void WriteOperands(ContentWriter wa)
    {
      // The two written pairs are the second control point and the endpoint, in that order.
      wa.WriteFloat(X2);
      wa.WriteFloat(Y2);
      wa.WriteFloat(X3);
      wa.WriteFloat(Y3);
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      if(other is CubicBezierTo2 m)
        return X2 == m.X2 && Y2 == m.Y2 && X3 == m.X3 && Y3 == m.Y3;
      return false;
    }
    #endregion
  }

  /// <summary>
  /// Appends a cubic Bézier curve to the current path (point 2 copies the final endpoint).
  /// </summary>
  public class CubicBezierTo3 : OperatorBase
  {
    /// <summary>
    /// Gets x1 value.
    /// </summary>
    public readonly float X1;

    /// <summary>
    /// Gets y1 value.
    /// </summary>
    public readonly float Y1;

    /// <summary>
    /// Gets x3 value.
    /// </summary>
    public readonly float X3;

    /// <summary>
    /// Gets y3 value.
    /// </summary>
    public readonly float Y3;

    /// <summary>
    /// Initializes a new instance of the <see cref="CubicBezierTo3"/> class.
    /// </summary>
    /// <param name="x1">x1 value.</param>
    /// <param name="y1">y1 value.</param>
    /// <param name="x3">x3 value.</param>
    /// <param name="y3">y3 value.</param>
    public CubicBezierTo3(float x1, float y1, float x3, float y3)
    {
      X1 = x1;
      Y1 = y1;
      X3 = x3;
      Y3 = y3;
    }

    #region OperatorBase
    /// <summary>
    /// The "y" form omits the second control point, which equals the endpoint, so only the first
    /// control point and the endpoint are stored.
    /// </summary>
    public override string Name => "y";

    public override string Desc => $"Append a cubic Bezier [P1={X1}, {Y1}; P3={X3}, {Y3}]";

    internal override void WriteOperands(ContentWriter wa)
    {
      // The first control point is written before the endpoint.
      wa.WriteFloat(X1);
      wa.WriteFloat(Y1);
      wa.WriteFloat(X3);
      wa.WriteFloat(Y3);
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      if(other is CubicBezierTo3 m)
        return X1 == m.X1 && Y1 == m.Y1 && X3 == m.X3 && Y3 == m.Y3;
      return false;
    }
    #endregion
  }

  /// <summary>
  /// Closes the current subpath by appending a straight line segment from the current point to the starting point of the subpath.
  /// </summary>
  public class CloseSubPath : OperatorBase
  {
    /// <summary>
    /// The constructor is private, so only the shared instance below exists; it has no operands, so
    /// the base write and comparison are used as they are.
    /// </summary>
    CloseSubPath() { }
    /// <summary>
    /// Gets a CloseSubPath instance.
    /// </summary>
    public static CloseSubPath Instance = new CloseSubPath();

    #region OperatorBase
    public override string Name => "h";

    public override string Desc => "Close the current subpath";
    #endregion
  }

  /// <summary>
  /// Appends a rectangle to the current path as a complete subpath.
  /// </summary>
  public class AddRect : OperatorBase
  {
    /// <summary>
    /// Gets the rectangle.
    /// </summary>
    public readonly RectangleF Rect;

    /// <summary>
    /// Initializes a new instance of the <see cref="AddRect"/> class.
    /// </summary>
    public AddRect(RectangleF rect)
    {
      Rect = rect;
    }

    #region OperatorBase
    public override string Name => "re";

    public override string Desc => $"Append a rectangle [{Rect}]";

    internal override void WriteOperands(ContentWriter wa)
    {
      // The rectangle is passed whole to the writer, which produces the four operands of "re".
      wa.WriteRect(Rect);
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      if(other is AddRect m)
        return Rect == m.Rect;
      return false;
    }
    #endregion
  }

  /// <summary>
  /// Unites all operators in one path.
  /// </summary>
  public abstract class PathOperator : OperatorBase
  {
    /// <summary>
    /// Gets the operators used in the path.
    /// </summary>
    public readonly IList<OperatorBase> Operators;

    internal readonly ContentInterpreterBase.PathData BoundsCalculator;
    internal readonly ContentInterpreterBase.GraphicsState PaintState;

    /// <summary>
    /// Stores the operators that built this path together with the bounds data and the graphics
    /// state captured when the path was painted.
    /// </summary>
    internal PathOperator(IList<OperatorBase> operators, ContentInterpreterBase.PathData gp, ContentInterpreterBase.GraphicsState gs)
    {
      this.Operators = operators;
      BoundsCalculator = gp;
      PaintState = gs;
    }

    /// <summary>
    /// Gets the matrix transforming the path from one coordinate system container to another.
    /// The source coordinate system is created by the default PDF transformation matrix and all preceding PDF transformation matrices in the PDF page content streams.
    /// The destination cordinate system is a coordinate system container created in the PdfGraphics.PdfTransform property.
    /// </summary>
    public Matrix3x2 PathMatrix => PaintState.an;

    /// <summary>
    /// Returns rectangle of the visible path segment.
    /// </summary>
    public RectangleF? GetBounds()
    {
      // The bounds are computed in the coordinate system given by PathMatrix; null means there is
      // no visible segment.
      return BoundsCalculator.b(this.PathMatrix);
    }
  }

  /// <summary>
  /// Unites a path operator responsible for the visual output..
  /// </summary>
  public abstract class VisualPathOperator : PathOperator, IVisualOperator
  {
    /// <summary>
    /// The base class for the painting operators; each subclass reports whether its colour uses a
    /// tiling pattern.
    /// </summary>
    internal VisualPathOperator(IList<OperatorBase> operators, ContentInterpreterBase.PathData gp, ContentInterpreterBase.GraphicsState gs)
      : base(operators, gp, gs)
    {
    }

    /// <summary>
    /// Returns true if UseTilingPattern set as color and pattern is used to define a pattern.
    /// </summary>
    public abstract bool IsTilePatternUsed { get; }
  }

  /// <summary>
  /// Strokes the path.
  /// </summary>
  public class StrokePath : VisualPathOperator
  {
    internal StrokePath(IList<OperatorBase> operators, ContentInterpreterBase.PathData gp, ContentInterpreterBase.GraphicsState gs)
      : base(operators, gp, gs)
    {
    }

    #region OperatorBase
    public override string Name => "S";

    /// <summary>
    /// Stroking describes only the stroke colour from the captured state.
    /// </summary>
    public override string Desc => $"Stroke the path (Color: {PaintState.ax})";
    #endregion

    #region VisualPathOperator
    /// <summary>
    /// Returns true if UseTilingPattern set as color and pattern is used to define a pattern.
    /// </summary>
    public override bool IsTilePatternUsed => PaintState.a();
    #endregion
  }

  /// <summary>
  /// Strokes the path.
  /// </summary>
  public class CloseStrokePath : VisualPathOperator
  {
    internal CloseStrokePath(IList<OperatorBase> operators, ContentInterpreterBase.PathData gp, ContentInterpreterBase.GraphicsState gs)
      : base(operators, gp, gs)
    {
    }

    #region OperatorBase
    public override string Name => "s";

    public override string Desc => $"Close and stroke the path (Color: {PaintState.ax})";
    #endregion

    #region VisualPathOperator
    /// <summary>
    /// Returns true if UseTilingPattern set as color and pattern is used to define a pattern.
    /// </summary>
    public override bool IsTilePatternUsed => PaintState.a();
    #endregion
  }

  /// <summary>
  /// Fills the path using the nonzero winding number rule to determine the region to fill.
  /// </summary>
  public class FillNonZeroWindingPath : VisualPathOperator
  {
    internal FillNonZeroWindingPath(IList<OperatorBase> operators, ContentInterpreterBase.PathData gp, ContentInterpreterBase.GraphicsState gs)
      : base(operators, gp, gs)
    {
    }

    #region OperatorBase
    public override string Name => "f";

    /// <summary>
    /// Filling describes only the non-stroke colour.
    /// </summary>
    public override string Desc => $"Fill the path (nonzero winding) (Color: {PaintState.ay})";
    #endregion

    #region VisualPathOperator
    /// <summary>
    /// Returns true if UseTilingPattern set as color and pattern is used to define a pattern.
    /// </summary>
    public override bool IsTilePatternUsed => PaintState.b();
    #endregion
  }

  /// <summary>
  /// Fills the path using the even-odd rule to determine the region to fill.
  /// </summary>
  public class FillEvenOddPath : VisualPathOperator
  {
    internal FillEvenOddPath(IList<OperatorBase> operators, ContentInterpreterBase.PathData gp, ContentInterpreterBase.GraphicsState gs)
      : base(operators, gp, gs)
    {
    }

    #region OperatorBase
    public override string Name => "f*";

    public override string Desc => $"Fill the path (even-odd) (Color: {PaintState.ay})";
    #endregion

    #region VisualPathOperator
    /// <summary>
    /// Returns true if UseTilingPattern set as color and pattern is used to define a pattern.
    /// </summary>
    public override bool IsTilePatternUsed => PaintState.b();
    #endregion
  }

  /// <summary>
  /// Fills and strokes the path using the nonzero winding number rule to determine the region to fill.
  /// </summary>
  public class FillStrokeNonZeroWindingPath : VisualPathOperator
  {
    internal FillStrokeNonZeroWindingPath(IList<OperatorBase> operators, ContentInterpreterBase.PathData gp, ContentInterpreterBase.GraphicsState gs)
      : base(operators, gp, gs)
    {
    }

    #region OperatorBase
    public override string Name => "B";

    /// <summary>
    /// Painting with both fill and stroke reports both colours.
    /// </summary>
    public override string Desc => $"Fill and stroke the path (nonzero winding) (Stroke: {PaintState.ax} NonStroke: {PaintState.ay})";
    #endregion

    #region VisualPathOperator
    /// <summary>
    /// Returns true if UseTilingPattern set as color and pattern is used to define a pattern.
    /// </summary>
    public override bool IsTilePatternUsed => PaintState.a() || PaintState.b();
    #endregion
  }

  /// <summary>
  /// Fills and strokes the path using the even-odd rule to determine the region to fill.
  /// </summary>
  public class FillStrokeEvenOddPath : VisualPathOperator
  {
    internal FillStrokeEvenOddPath(IList<OperatorBase> operators, ContentInterpreterBase.PathData gp, ContentInterpreterBase.GraphicsState gs)
      : base(operators, gp, gs)
    {
    }

    #region OperatorBase
    public override string Name => "B*";

    public override string Desc => $"Fill and stroke the path (even-odd) (Stroke: {PaintState.ax} NonStroke: {PaintState.ay})";
    #endregion

    #region VisualPathOperator
    /// <summary>
    /// Returns true if UseTilingPattern set as color and pattern is used to define a pattern.
    /// </summary>
    public override bool IsTilePatternUsed => PaintState.a() || PaintState.b();
    #endregion
  }

  /// <summary>
  /// Closes and Fills and strokes the path using the nonzero winding number rule to determine the region to fill.
  /// </summary>
  public class CloseFillStrokeNonZeroWindingPath : VisualPathOperator
  {
    internal CloseFillStrokeNonZeroWindingPath(IList<OperatorBase> operators, ContentInterpreterBase.PathData gp, ContentInterpreterBase.GraphicsState gs)
      : base(operators, gp, gs)
    {
    }

    #region OperatorBase
    public override string Name => "b";

    public override string Desc => $"Close, fill and stroke the path (nonzero winding) (Stroke: {PaintState.ax} NonStroke: {PaintState.ay})";
    #endregion

    #region VisualPathOperator
    /// <summary>
    /// Returns true if UseTilingPattern set as color and pattern is used to define a pattern.
    /// </summary>
    public override bool IsTilePatternUsed => PaintState.a() || PaintState.b();
    #endregion
  }

  /// <summary>
  /// Close and Fills and strokes the path using the even-odd rule to determine the region to fill.
  /// </summary>
  public class CloseFillStrokeEvenOddPath : VisualPathOperator
  {
    internal CloseFillStrokeEvenOddPath(IList<OperatorBase> operators, ContentInterpreterBase.PathData gp, ContentInterpreterBase.GraphicsState gs)
      : base(operators, gp, gs)
    {
    }

    #region OperatorBase
    public override string Name => "b*";

    public override string Desc => $"Close, fill and stroke the path (even-odd) (Stroke: {PaintState.ax} NonStroke: {PaintState.ay})";
    #endregion

    #region VisualPathOperator
    /// <summary>
    /// Returns true if UseTilingPattern set as color and pattern is used to define a pattern.
    /// </summary>
    public override bool IsTilePatternUsed => PaintState.a() || PaintState.b();
    #endregion
  }

  /// <summary>
  /// Ends the path without filling or stroking it.
  /// </summary>
  public class ClosePath : PathOperator
  {
    /// <summary>
    /// The "n" operator keeps the path data but paints nothing, which is why this class is not a
    /// visual path operator.
    /// </summary>
    internal ClosePath(IList<OperatorBase> operators, ContentInterpreterBase.PathData gp, ContentInterpreterBase.GraphicsState gs)
      : base(operators, gp, gs)
    {
    }

    #region OperatorBase
    public override string Name => "n";

    public override string Desc => "End the path";
    #endregion
  }

  /// <summary>
  /// Sets the clipping using nonzero winding number rule.
  /// </summary>
  public class SetClippingPathNonZeroWinding : PathOperator, IVisualOperator
  {
    /// <summary>
    /// Clipping affects what is visible, so the class marks itself visual even though it paints
    /// nothing.
    /// </summary>
    internal SetClippingPathNonZeroWinding(IList<OperatorBase> operators, ContentInterpreterBase.PathData gp, ContentInterpreterBase.GraphicsState gs)
      : base(operators, gp, gs)
    {
    }

    #region OperatorBase
    public override string Name => "W";

    public override string Desc => "Set Clipping (nonzero winding)";
    #endregion
  }

  /// <summary>
  /// Sets the clipping using even-odd rule.
  /// </summary>
  public class SetClippingPathEvenOdd : PathOperator, IVisualOperator
  {
    internal SetClippingPathEvenOdd(IList<OperatorBase> operators, ContentInterpreterBase.PathData gp, ContentInterpreterBase.GraphicsState gs)
      : base(operators, gp, gs)
    {
    }

    #region OperatorBase
    public override string Name => "W*";

    public override string Desc => "Set Clipping (even-odd)";
    #endregion
  }
}
