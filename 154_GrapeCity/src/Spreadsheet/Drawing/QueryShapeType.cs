namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>Which drawing objects a shape query takes: comments, other shapes, or both.</summary>
    [System.Flags]
    public enum QueryShapeType
    {
        Comment = 1,
        Shape = 2,
        All = Comment | Shape,
    }
}
