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
        // The ribbon's names: Full is the update of every kind (Any), CellSelectionChanged the cell's,
        // SelectionChanged the worksheet's (its Selection), WorkbookOpened the workbook's.
        Full = Any,
        CellSelectionChanged = Cell,
        SelectionChanged = Worksheet,
        WorkbookOpened = Workbook,
        // The full update after the ribbon changed a sheet's protection (no flags of its own: next free).
        RibbonTab = DrawingObject + 1,
    }
}
