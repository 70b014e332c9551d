namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// A slicer placed on a sheet, as the sheet's slicer list (ekp), the workbook (IWorkbookDrawing.aoy)
    /// and group shapes see it; SlicerCache4 implements it. Members as the callers use them.
    /// </summary>
    internal interface AutoShapeKind
    {
        string Name2 { get; set; }

        /// <summary>The name of the workbook slicer cache this slicer shows.</summary>
        string CacheName { get; }

        AutoShapeKind Duplicate(DrawingContext parent);

        void Detach(DrawingContext parent);
    }
}
