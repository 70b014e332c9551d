namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The action details (ActionData._actionDetails) the drawing and merged-cell observers test by
    /// name, as the ActionData codes their setters pass: a move gathers and moves the whole drawing,
    /// a copy copies its objects. The rest are codes no setter passes yet (the next free steps of
    /// their group), so their cases match nothing.
    /// </summary>
    internal static class ActionDetails
    {
        internal const int CutMoveWholeDrawing = ActionData.WORKSHEET_ACTION_MOVE;
        internal const int CopyDrawingObject = ActionData.WORKSHEET_ACTION_COPY;
        internal const int RemoveCell = ActionData.WORKSHEET_ACTION_REMOVE;

        internal const int MoveCellDefaultIgnore = ActionData.ACTION_GROUP_WORKSHEET | 17;
        internal const int Insert = ActionData.ACTION_GROUP_WORKSHEET | 18;
        internal const int Delete = ActionData.ACTION_GROUP_WORKSHEET | 19;
        internal const int CopyWorksheetClearContentFormatting = ActionData.ACTION_GROUP_WORKSHEET | 20;

        internal const int InsertCell = ActionData.ACTION_GROUP_TABLE | 8;
        internal const int FillAndClearContentFormat = ActionData.ACTION_GROUP_TABLE | 9;
        internal const int ClearFormat = ActionData.ACTION_GROUP_TABLE | 10;
    }
}
