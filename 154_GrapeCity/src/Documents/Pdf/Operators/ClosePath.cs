/*
 * Wraps the "n" operator, which ends a path without painting it; it derives from PathOperator
 * rather than VisualPathOperator, so it carries bounds and paint state but has no
 * IsTilePatternUsed.
 */
using GrapeCity.Documents.OpenType;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class ClosePath : PathOperator
  {
    internal ClosePath(IList<OperatorBase> operators, ContentStreamRenderer.PathState boundsCalculator, ContentStreamRenderer.GraphicsState paintState)
      : base(operators, boundsCalculator, paintState)
    {
    }

    public override string Name => "n";

    public override string Desc => "End the path";
  }
}
