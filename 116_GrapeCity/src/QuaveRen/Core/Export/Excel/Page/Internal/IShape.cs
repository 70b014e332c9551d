namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// Base abstraction for OpenXML GraphicObject
    /// </summary>
    internal interface IShape : IMergeRange
    {
        /// <summary>
        /// Anchor cells; the shape spans from the From cell to the To cell.
        /// </summary>
        int FromColumnId { get; }
        int FromRowId { get; }
        int ToColumnId { get; }
        int ToRowId { get; }
    }
}
