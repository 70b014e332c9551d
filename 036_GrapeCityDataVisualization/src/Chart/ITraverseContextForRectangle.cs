namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Traversal context through which callbacks return a changed rectangle.
    /// </summary>
    public interface ITraverseContextForRectangle : ITraverseContext
    {
        /// <summary>
        /// the callback is going to set a new rect to outer caller to get the modifed rect
        /// </summary>
        IRectangle _rectangle { get; set; }
    }
}
