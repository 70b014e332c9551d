namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Line format properties a node sets itself (bit flags).
    /// </summary>
    [System.Flags]
    public enum FormatProperty
    {
        DashStyle = 1,
        Style = 2,
        BeginArrowheadLength = 4,
        BeginArrowheadStyle = 8,
        BeginArrowheadWidth = 16,
        CapStyle = 32,
        JoinStyle = 64,
        EndArrowheadLength = 128,
        EndArrowheadStyle = 256,
        EndArrowheadWidth = 512,
        InsetPen = 1024,
        Visible = 2048,
        Weight = 4096,
        Color = 8192,
        PatternColor = 16384,
    }
}
