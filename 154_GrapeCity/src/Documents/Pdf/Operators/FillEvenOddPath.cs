/*
 * Represents the "f*" fill operator for a collected path, and Desc reports the fill color from the
 * paint state given to the base.
 */
using GrapeCity.Documents.OpenType;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class FillEvenOddPath : VisualPathOperator
  {
    internal FillEvenOddPath(IList<OperatorBase> operators, ContentStreamRenderer.PathState boundsCalculator, ContentStreamRenderer.GraphicsState paintState)
      : base(operators, boundsCalculator, paintState)
    {
    }

    public override string Name => "f*";

    public override string Desc => string.Format("Fill the path (even-odd) (Color: {0})", (object)this.PaintState.FillColor);

    /// <summary>
    /// Only fill opacity counts, since nothing is stroked.
    /// </summary>
    public override bool IsTilePatternUsed => this.PaintState.IsFillOpaque();
  }
}
