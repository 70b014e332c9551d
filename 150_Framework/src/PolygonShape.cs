/// <summary>
/// Draws a PolygonGeometry from a point list that callers edit directly through StrokeWidth; such
/// edits call no Refresh, and the list is copied to an array at each draw.
/// </summary>
internal class PolygonShape : ShapeBase
{
    public System.Collections.Generic.IList<CanvasPoint> StrokeWidth => this.points;

    protected override void DrawShape(ShapeVisitor visitor)
    {
        visitor.DrawAndFillShape(new PolygonGeometry(this.points.ToArray(), base.StrokeWidth), Stroke, this.Fill);
    }

    private System.Collections.Generic.List<CanvasPoint> points = new System.Collections.Generic.List<CanvasPoint>();
}
