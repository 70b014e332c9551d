namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// Defines light types for the chart areas.
    /// </summary>
    public enum LightType
    {
        /// <summary>
        /// The chart area is ambient lit.
        /// </summary>
        Ambient,

        /// <summary>
        /// The chart area features infinite directional lightning.
        /// </summary>
        InfiniteDirectional,
        
        /// <summary>
        /// The chart area features finite directional lightning.
        /// </summary>
        FiniteDirectional,
    }
}
