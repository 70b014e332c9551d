namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The threaded comment store of a sheet, which the sheet's drawing context hands out (implemented by SheetThreadedCommentManager).
    /// </summary>
    internal interface IThreadedCommentManager
    {
        VmlDrawing2 Drawings { get; }
    }
}
