namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// Provides access to docking relative information.
    /// </summary>
    internal interface IDockable
    {
        /// <summary>
        /// The type of docking.
        /// </summary>
        DockType Docking { get; }

        /// <summary>
        /// When docking, the chart area whose left margin is docked.
        /// </summary>
        ChartArea DockArea { get; }
    }
}
