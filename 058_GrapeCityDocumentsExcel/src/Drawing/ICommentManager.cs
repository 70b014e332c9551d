namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The comment store of a sheet, which the sheet's drawing context hands out (implemented by SheetCommentManager).
    /// </summary>
    internal interface ICommentManager
    {
        VmlDrawing2 Drawings { get; }
    }
}
