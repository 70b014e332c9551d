/*
 * Represents the "b" path-painting operator, which differs from the even-odd variant only in its
 * Name and Desc text; all of its state comes through the base constructor.
 */
using GrapeCity.Documents.OpenType;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class CloseFillStrokeNonZeroWindingPath : VisualPathOperator
  {
    internal CloseFillStrokeNonZeroWindingPath(IList<OperatorBase> operators, ContentStreamRenderer.PathState boundsCalculator, ContentStreamRenderer.GraphicsState paintState)
      : base(operators, boundsCalculator, paintState)
    {
    }

    public override string Name => "b";

    public override string Desc => string.Format("Close, fill and stroke the path (nonzero winding) (Stroke: {0} NonStroke: {1})", (object)this.PaintState.StrokeColor, (object)this.PaintState.FillColor);

    /// <summary>
    /// An opaque stroke or an opaque fill is enough to report tile-pattern use.
    /// </summary>
    public override bool IsTilePatternUsed => this.PaintState.IsStrokeOpaque() || this.PaintState.IsFillOpaque();
  }
}
