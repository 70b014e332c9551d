namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The table change that triggers updating of structured references.
    /// </summary>
    enum StructuredObjectAction
    {
        None,
        Create,
        RemoveTable,
        Unlist,
        ToggleHeaders,
        ToggleTotalRows,
        CreateEmptyRow,
        ExternalBookOpened,
        ReplaceTable,
        /// <summary>
        /// Unlike the other names this one is in upper case; use it as written.
        /// </summary>
        ADJUSTED_EXPRESSION,
        InsertColumn,
        InsertRow,
        RemoveColumn,
        RemoveRow,
        MoveColumn,
        MoveRow,
        TableResize,
        RemoveAndCopyTable,
    }
}
