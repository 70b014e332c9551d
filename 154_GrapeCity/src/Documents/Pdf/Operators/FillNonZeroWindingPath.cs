/*
 * Represents the "f" fill operator; it matches the even-odd fill class except for Name and Desc,
 * and takes all of its state through the base constructor.
 */
using GrapeCity.Documents.OpenType;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class FillNonZeroWindingPath : VisualPathOperator
  {
    internal FillNonZeroWindingPath(IList<OperatorBase> operators, ContentStreamRenderer.PathState boundsCalculator, ContentStreamRenderer.GraphicsState paintState)
      : base(operators, boundsCalculator, paintState)
    {
    }

    public override string Name => "f";

    public override string Desc => string.Format("Fill the path (nonzero winding) (Color: {0})", (object)this.PaintState.FillColor);

    /// <summary>
    /// Stroke opacity is ignored because this step only fills.
    /// </summary>
    public override bool IsTilePatternUsed => this.PaintState.IsFillOpaque();
  }
}
