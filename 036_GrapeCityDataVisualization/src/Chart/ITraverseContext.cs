namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Shared state across a traversal; callbacks set _cancel to stop it.
    /// </summary>
    public interface ITraverseContext
    {

        /// <summary>
        /// if _cancel is true, not going to traverse continue
        /// </summary>
        bool _cancel { get; set; }

        double _index { get; set; }
    }
}
