namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// Values are implicit, so reordering the members changes every later number.
    /// </summary>
    public enum StateType
    {
        Any,
        Cell,
        Shape,
        Worksheet,
        Workbook,
        Table,
        PivotTable,
        Chart,
        System,
        User,
        DrawingObject,
        // The ribbon's name for the value above (its full update is the selection's).
        DrawingObjectSelected = DrawingObject,
    }
}
