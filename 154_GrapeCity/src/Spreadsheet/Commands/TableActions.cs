namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>What a <see cref="TableActionsCommand"/> does to its table.</summary>
    public enum TableActions
    {
        Rename,
        ConvertToRange,
        Create,
        Copy,
        Move,
        Clear,
        Resize,
        InsertRows,
        InsertColumns,
        RemoveRows,
        RemoveColumns,
        ExtendTableRow,
        ExtendTableColumn,
        ExtendRow,
        AutoShowTotal,
        SetCalculatedColumn,
        ResizeAndResetFormula,
        MoveColumn,
        MoveRow,
        ShowHideHeader,
        ShowHideTotal,
        ShowHideFilterButtons,
        StyleBandedRow,
        StyleBandedColumn,
        StyleFirstColumn,
        StyleLastColumn,
    }
}
