namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Represents the initializer of empty legend.
    /// </summary>
    public class _EmptyLegendInitializer : _LegendInitializer<_EmptyColorLegendDataModel, ILegendDefinition>
    {
        /// <summary>
        /// Constructor of legend initializer.
        /// </summary>
        /// <param name="plotAreaView"> The plot area of a chart. </param>
        /// <param name="legend"> The legend initializer. </param>
        /// <param name="definition"> The initializer definition. </param>
        public _EmptyLegendInitializer(IPlotAreaView plotAreaView, _EmptyColorLegendDataModel legend, ILegendDefinition definition)
            : base(plotAreaView, legend, definition)
        { }

        /// <summary>
        /// Empty implementation, _EmptyLegendInitializer not need to initialize.
        /// </summary>
        protected override void _setUp()
        { }

        /// <summary>
        /// Applies the legend adopter to the plot area.
        /// </summary>
        protected override void _apply()
        {
            this._adopterApply(_plotAreaView);
        }
    }
}
