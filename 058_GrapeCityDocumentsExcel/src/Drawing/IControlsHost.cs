namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The sheet's form-control host as the drawing code gets it (DrawingContext.xu). The callers
    /// use no member of it: they cast it to ControlsSynchronizer. IShapeContainer extends it.
    /// </summary>
    internal interface IControlsHost
    {
    }
}
