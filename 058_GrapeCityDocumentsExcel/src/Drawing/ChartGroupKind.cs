namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Kinds of chart groups.
    /// </summary>
    public enum ChartGroupKind
    {
        UnKnown,
        ColumnGroup,
        Column3DGroup,
        BarGroup,
        Bar3DGroup,
        LineGroup,
        Line3DGroup,
        PieGroup,
        Pie3DGroup,
        XYGroup,
        AreaGroup,
        Area3DGroup,
        DoughnutGroup,
        RadarGroup,
        SurfaceGroup,
        OtherGroup,
    }
}
