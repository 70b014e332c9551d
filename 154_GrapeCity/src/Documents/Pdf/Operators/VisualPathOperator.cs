/*
 * Intermediate base for the path-painting operators: it adds IVisualOperator and an abstract
 * IsTilePatternUsed, which the stroke and fill subclasses derive from the opacity of the parts
 * they paint.
 */
using GrapeCity.Documents.OpenType;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal abstract class VisualPathOperator : PathOperator, IVisualOperator
  {
    internal VisualPathOperator(IList<OperatorBase> operators, ContentStreamRenderer.PathState boundsCalculator, ContentStreamRenderer.GraphicsState paintState)
      : base(operators, boundsCalculator, paintState)
    {
    }

    public abstract bool IsTilePatternUsed { get; }
  }
}
