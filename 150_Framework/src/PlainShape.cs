/// <summary>
/// Draws a RectangleGeometry over the shape's size, lowered by one in each Dimensions field, with
/// the inherited stroke width, pen and fill.
/// </summary>
internal class PlainShape : ShapeBase
{
    protected override void DrawShape(ShapeVisitor visitor)
    {
        Dimensions size = (Dimensions)Size;
        size.c -= 1;
        size.d -= 1;
        visitor.DrawAndFillShape(new RectangleGeometry(new Bounds(CanvasPoint.Origin, size), this.StrokeWidth), Stroke, this.Fill);
    }
}
