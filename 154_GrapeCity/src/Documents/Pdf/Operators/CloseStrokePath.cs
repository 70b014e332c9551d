/*
 * Represents the "s" stroke operator for a collected path, and Desc shows the stroke color from
 * the shared paint state.
 */
using GrapeCity.Documents.OpenType;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class CloseStrokePath : VisualPathOperator
  {
    internal CloseStrokePath(IList<OperatorBase> operators, ContentStreamRenderer.PathState boundsCalculator, ContentStreamRenderer.GraphicsState paintState)
      : base(operators, boundsCalculator, paintState)
    {
    }

    public override string Name => "s";

    public override string Desc => string.Format("Close and stroke the path (Color: {0})", (object)this.PaintState.StrokeColor);

    /// <summary>
    /// Only stroke opacity matters here, because this step paints no fill.
    /// </summary>
    public override bool IsTilePatternUsed => this.PaintState.IsStrokeOpaque();
  }
}
