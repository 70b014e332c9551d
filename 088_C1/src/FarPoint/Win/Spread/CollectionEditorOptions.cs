namespace FarPoint.Win.Spread
{
    /// <summary>What the grid's collection editor opens on: the sheets, the active sheet, or the active sheet's items.</summary>
    public enum CollectionEditorOptions
    {
        Sheets,
        ActiveSheet,
        ActiveSheetItems
    }
}
