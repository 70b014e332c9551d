namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The action details (ActionData._actionDetails) the drawing copy tests by name, as the
    /// ActionData codes their setters pass: a move gathers and moves the whole drawing, a copy
    /// copies its objects. The worksheet-copy detail is a code no setter passes yet (the next free
    /// step of the worksheet group), so its test matches nothing.
    /// </summary>
    internal static class ActionDetails
    {
        internal const int CutMoveWholeDrawing = ActionData.WORKSHEET_ACTION_MOVE;
        internal const int CopyDrawingObject = ActionData.WORKSHEET_ACTION_COPY;
        internal const int CopyWorksheetClearContentFormatting = ActionData.ACTION_GROUP_WORKSHEET | 17;
    }
}
