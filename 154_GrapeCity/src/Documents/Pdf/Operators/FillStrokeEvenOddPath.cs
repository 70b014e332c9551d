/*
 * Represents the "B*" operator, which fills and strokes a collected path without closing it; Desc
 * reports the stroke and fill colors from the shared paint state.
 */
using GrapeCity.Documents.OpenType;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class FillStrokeEvenOddPath : VisualPathOperator
  {
    internal FillStrokeEvenOddPath(IList<OperatorBase> operators, ContentStreamRenderer.PathState boundsCalculator, ContentStreamRenderer.GraphicsState paintState)
      : base(operators, boundsCalculator, paintState)
    {
    }

    public override string Name => "B*";

    public override string Desc => string.Format("Fill and stroke the path (even-odd) (Stroke: {0} NonStroke: {1})", (object)this.PaintState.StrokeColor, (object)this.PaintState.FillColor);

    /// <summary>
    /// Either side being opaque is enough, since both are painted.
    /// </summary>
    public override bool IsTilePatternUsed => this.PaintState.IsStrokeOpaque() || this.PaintState.IsFillOpaque();
  }
}
