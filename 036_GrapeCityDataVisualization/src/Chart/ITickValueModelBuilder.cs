namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Builds tick values and applies the axis conditional formatting.
    /// </summary>
    public interface ITickValueModelBuilder
    {
        ITickValueModel _buildTickValue(double tick);

        /// <summary>
        ///  apply axis's conditional formatting
        /// </summary>
        void applyConditionalFormat();
    }
}
