namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Kinds of chart groups (series of one chart type on one axis group).
    /// </summary>
    public enum ChartGroupType
    {
        BarGroup,
        Bar3DGroup,
        Column3DGroup,
        ColumnGroup,
        LineGroup,
        PieGroup,
        OtherGroup,
        Pie3DGroup,
        DoughnutGroup,
        Area3DGroup,
        AreaGroup,
        Line3DGroup,
        RadarGroup,
        XYGroup,
        SurfaceGroup,
    }
}
