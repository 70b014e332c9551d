namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Parts of an action detail code: TableAction is the table group, SelectionChanged its step 2,
    /// so together they give TABLE_ACTION_RESIZE, the resize a selection that grows a table makes.
    /// </summary>
    internal static class ActionProperties
    {
        internal const int TableAction = ActionData.ACTION_GROUP_TABLE;
        internal const int SelectionChanged = ActionData.TABLE_ACTION_RESIZE & ~ActionData.ACTION_GROUP_TABLE;
    }
}
