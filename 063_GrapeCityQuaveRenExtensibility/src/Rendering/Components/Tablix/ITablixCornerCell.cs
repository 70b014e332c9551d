namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    /// <summary>
    /// Represents a tablix corner cell.
    /// </summary>
    public interface ITablixCornerCell
    {
        /// <summary>
        /// Gets the cell contents.
        /// </summary>
        ICellContents CellContents { get; }
    }
}
