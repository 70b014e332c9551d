namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Defines a single cell in a grid of data values
    /// </summary>
    public abstract class DataCell
    {
        /// <summary>
        /// Collection of cell values
        /// </summary>
        public abstract DataValueCollection DataValues {get;}
    }
}
