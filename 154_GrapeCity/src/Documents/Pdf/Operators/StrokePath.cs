/*
 * Represents the "S" operator, which strokes a collected path without closing it; Desc shows the
 * stroke color from the shared paint state.
 */
using GrapeCity.Documents.OpenType;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class StrokePath : VisualPathOperator
  {
    internal StrokePath(IList<OperatorBase> operators, ContentStreamRenderer.PathState boundsCalculator, ContentStreamRenderer.GraphicsState paintState)
      : base(operators, boundsCalculator, paintState)
    {
    }

    public override string Name => "S";

    public override string Desc => string.Format("Stroke the path (Color: {0})", (object)this.PaintState.StrokeColor);

    /// <summary>
    /// Fill opacity is ignored, since nothing is filled.
    /// </summary>
    public override bool IsTilePatternUsed => this.PaintState.IsStrokeOpaque();
  }
}
