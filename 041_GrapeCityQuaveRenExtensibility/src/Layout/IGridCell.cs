namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Represents grid cell that contains layout area
    /// </summary>
    public interface IGridCell
    {
        /// <summary>
        /// Vertical span of cell
        /// </summary>
        CellSpan RowSpan { get; }
        /// <summary>
        /// Horizontal span of cell
        /// </summary>
        CellSpan ColumnSpan { get; }
        /// <summary>
        /// Content of the cell
        /// </summary>
        ILayoutArea Content { get; }
        /// <summary>
        /// Effective borders of the cell that do not include invisible shared borders
        /// </summary>

        IBorders EffectiveBorders { get; }
    }
}
