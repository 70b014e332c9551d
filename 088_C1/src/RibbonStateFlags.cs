/// <summary>
/// The contextual tabs the ribbon selects by itself when it next shows them, because a command has just made what the tab
/// is for (a chart, shape, picture, table, sparkline, slicer or pivot table). A flag's number is its tab's RibbonTabType
/// number: the ribbon tests the flags against those numbers (32 chart design, 64 shape format of a chart, 128 table design,
/// 256 picture format, 512 sparkline, 1024 slicer, 2048 drawing tools, 4096 pivot table design, 16384 enhanced chart design,
/// 32768 shape format). The letter names are the values in order (_a none); SetRibbonState keeps one of the shape tabs
/// (_b, _c, _e, _g, _k) and one of the cell tabs (_d, _f).
/// </summary>
[System.Flags]
public enum RibbonStateFlags
{
    _a = 0,
    _b = 32,
    ChartDesign = _b,
    Drawing = _b,
    _c = 64,
    _d = 128,
    CellFormatTable = _d,
    Table = _d,
    _e = 256,
    PictureFormat = _e,
    Pictures = _e,
    _f = 512,
    CellFormatSparkline = _f,
    Sparklines = _f,
    _g = 1024,
    Slicer = _g,
    DrawingObjects = 2048,
    _i = 4096,
    PivotTable = _i,
    EnhancedChartDesign = 16384,
    _k = 32768,
    ShapeGeneric = _k,
    Shapes = _k,
}
