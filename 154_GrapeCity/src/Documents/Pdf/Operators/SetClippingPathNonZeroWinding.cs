/*
 * Represents the "W" clipping operator, identical to the even-odd clipping class except for Name
 * and Desc; PathOperator holds its operator list, bounds calculator and paint state.
 */
using GrapeCity.Documents.OpenType;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class SetClippingPathNonZeroWinding : PathOperator, IVisualOperator
  {
    internal SetClippingPathNonZeroWinding(IList<OperatorBase> operators, ContentStreamRenderer.PathState boundsCalculator, ContentStreamRenderer.GraphicsState paintState)
      : base(operators, boundsCalculator, paintState)
    {
    }

    public override string Name => "W";

    public override string Desc => "Set Clipping (nonzero winding)";
  }
}
