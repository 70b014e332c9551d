namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The sheet's slicer context as the drawing code sees it (DrawingContext.SlicerCache;
    /// SlicerSheetContext implements it). Callers use only its slicer list.
    /// </summary>
    internal interface ISheetDrawingCollection
    {
        ekp oi { get; }
    }
}
