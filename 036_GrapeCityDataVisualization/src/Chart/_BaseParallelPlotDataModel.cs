using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Represents base plot data model for parallel coordinate system.
    /// </summary>
    /// <typeparam name="TValueDefinition">The value encoding definition type.</typeparam>
    public abstract class _BaseParallelPlotDataModel<TValueDefinition> : _PlotDataModel, IParallelPlotDataModel where TValueDefinition : IValueEncodingDefinition
    {
        /// <summary>
        /// The category data collection.
        /// </summary>
        protected IParallelCategoryValueModel[] _categoryValues;

        /// <summary>
        /// The series data collection.
        /// </summary>
        protected IParallelSeriesDataModel[] _seriesList;

        /// <summary>
        /// The chart coordinate value definition.
        /// </summary>
        protected readonly TValueDefinition _valueDefinition;

        /// <summary>
        /// Initializes new instance of _BaseParallelPlotDataModel.
        /// </summary>
        /// <param name="dataSource">The <see cref="IDataSource"/> interface.</param>
        /// <param name="definition">The <see cref="IParallelPlotDefinition"/> interface.</param>
        /// <param name="valueDefinition">The <see cref="IValueEncodingDefinition"/> interface.</param>
        public _BaseParallelPlotDataModel(IDataSource dataSource, IParallelPlotDefinition definition, TValueDefinition valueDefinition) : base(dataSource, definition)
        {
            _valueDefinition = valueDefinition;
        }

        /// <inheritdoc/>
        public override System.Collections.Generic.List<IPointDataModel> _points()
        {
            var dataList = _getSeriesList();
            var points = new System.Collections.Generic.List<IPointDataModel>();
            for (var j = 0; j < dataList.Length; j++)
            {
                foreach (var point in dataList[j]._getParallelPoints())
                {
                    if (point != null)
                        points.push(point);
                }
            }
            return points;
        }

        /// <summary>
        /// Gets the category data collection.
        /// </summary>
        /// <returns>The category data collection.</returns>
        public IParallelCategoryValueModel[] _getCategoryValues()
        {
            return _categoryValues;
        }

        /// <summary>
        /// Gets the series data collection.
        /// </summary>
        /// <returns>The series data collection.</returns>
        public IParallelSeriesDataModel[] _getSeriesList()
        {
            return _seriesList;
        }

        /// <summary>
        /// Gets the parallel plot definition.
        /// </summary>
        /// <returns>The <see cref="IParallelPlotDefinition"/> interface.</returns>
        public IParallelPlotDefinition _getParallelPlotDefinition()
        {
            return _definition() as IParallelPlotDefinition;
        }
    }
}
