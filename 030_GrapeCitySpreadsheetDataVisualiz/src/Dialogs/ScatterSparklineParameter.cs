namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
    /// <summary>
    /// The argument positions of SCATTERSPARKLINE as its setting form reads and writes them (the position is also the
    /// argument's bit in ModifyFlags: the order of the form's AttachValueChangedEvent controls).
    /// </summary>
    internal enum ScatterSparklineParameter
    {
        Points1 = 0,
        Points2 = 1,
        MinX = 2,
        MaxX = 3,
        MinY = 4,
        MaxY = 5,
        HLine = 6,
        VLine = 7,
        XMinZone = 8,
        XMaxZone = 9,
        YMinZone = 10,
        YMaxZone = 11,
        ShowTags = 12,
        ShowSymbol = 13,
        DrawLines = 14,
        LineColor1 = 15,
        LineColor2 = 16,
        DrawDashLine = 17,
    }
}
