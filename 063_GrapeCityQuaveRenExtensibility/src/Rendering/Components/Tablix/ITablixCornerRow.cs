namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    /// <summary>
    /// Represents a tablix corner row.
    /// </summary>
    public interface ITablixCornerRow
    {
        /// <summary>
        /// Gets the corner cells.
        /// </summary>
        IItemCollection<ITablixCornerCell> CellCollection { get; }
    }
}
