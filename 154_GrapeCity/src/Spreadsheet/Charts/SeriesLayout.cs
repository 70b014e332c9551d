namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// The layout of a chartex series (ST_SeriesLayout; Histogram is written as clusteredColumn).
    /// </summary>
    public enum SeriesLayout
    {
        Unspecified = -1,
        BoxWhisker,
        Histogram,
        Funnel,
        ParetoLine,
        RegionMap,
        Sunburst,
        TreeMap,
        Waterfall,
        Gauge,
        Bubble,
        Bubble3D
    }
}
