namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    /// <summary>
    /// Represents the corner of a tablix.
    /// </summary>
    public interface ITablixCorner
    {
        /// <summary>
        /// Gets the corner rows.
        /// </summary>
        IItemCollection<ITablixCornerRow> RowCollection { get; }
    }
}
