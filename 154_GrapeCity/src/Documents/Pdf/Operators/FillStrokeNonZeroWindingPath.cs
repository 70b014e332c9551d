/*
 * Represents the "B" fill-and-stroke operator; it differs from the even-odd variant only in Name
 * and Desc, and the same state is passed to the base.
 */
using GrapeCity.Documents.OpenType;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class FillStrokeNonZeroWindingPath : VisualPathOperator
  {
    internal FillStrokeNonZeroWindingPath(IList<OperatorBase> operators, ContentStreamRenderer.PathState boundsCalculator, ContentStreamRenderer.GraphicsState paintState)
      : base(operators, boundsCalculator, paintState)
    {
    }

    public override string Name => "B";

    public override string Desc => string.Format("Fill and stroke the path (nonzero winding) (Stroke: {0} NonStroke: {1})", (object)this.PaintState.StrokeColor, (object)this.PaintState.FillColor);

    /// <summary>
    /// Reports tile-pattern use when the stroke or the fill is opaque, since both are painted.
    /// </summary>
    public override bool IsTilePatternUsed => this.PaintState.IsStrokeOpaque() || this.PaintState.IsFillOpaque();
  }
}
