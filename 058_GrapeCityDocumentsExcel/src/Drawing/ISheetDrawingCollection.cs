namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The sheet's slicer context as the drawing code sees it (DrawingContext.SlicerContext;
    /// SlicerSheetContext implements it): its slicer list, and taking a slicer off the sheet.
    /// </summary>
    internal interface ISheetDrawingCollection
    {
        ekp oi { get; }

        void RemoveSlicerShape(AutoShapeKind shape, bool removeShape);
    }
}
