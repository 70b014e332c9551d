/// <summary>
/// Accepts start, end and colors but keeps none of them; Clone returns a shallow memberwise copy.
/// </summary>
internal sealed class TriangleGradientStub : GradientBase
{
    public TriangleGradientStub(System.Drawing.Point start, System.Drawing.Point end, System.Drawing.Color[] colors)
    {
    }

    public override object Clone()
    {
        return base.MemberwiseClone();
    }
}
