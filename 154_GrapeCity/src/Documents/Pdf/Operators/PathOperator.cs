/*
 * Base for operators that act on a collected path. It keeps the operator list, bounds calculator
 * and paint state by reference, as they were passed in, and takes the path transform from that
 * state.
 */
using GrapeCity.Documents.OpenType;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal abstract class PathOperator : OperatorBase
  {
    public readonly IList<OperatorBase> Operators;
    internal readonly ContentStreamRenderer.PathState BoundsCalculator;
    internal readonly ContentStreamRenderer.GraphicsState PaintState;

    internal PathOperator(IList<OperatorBase> operators, ContentStreamRenderer.PathState boundsCalculator, ContentStreamRenderer.GraphicsState paintState)
    {
      this.Operators = operators;
      this.BoundsCalculator = boundsCalculator;
      this.PaintState = paintState;
    }

    public Matrix3x2 PathMatrix => this.PaintState.Transform;

    /// <summary>
    /// The result is always wrapped, never null; the calculator computes the bounds using the paint
    /// state's Transform.
    /// </summary>
    public RectangleF? GetBounds() => new RectangleF?(this.BoundsCalculator.GetBounds(this.PathMatrix));
  }
}
