/*
 * Base for a plot's data model: it slices the given data source for the base data model, keeps the
 * source and the plot definition, and leaves point creation to subclasses. Three protected helpers
 * turn the definition's legend, text and tooltip encodings into QueryAggregateOption lists. Each
 * option is keyed as the aggregate's string, an underscore, then the data field name. This is the
 * same key shape that _PointDataModel._getAggregateValue builds when it reads aggregate values
 * back, so the two must stay in step.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Chart
{
    #region ts

    

/**
 * @hidden
 * @eitherContextTypes chart
 */
    public abstract class _PlotDataModel : _DataModel, IPlotDataModel, IDataModel, IQueryInterface
    { 
        readonly IPlotDefinition _definitionValue;
        protected readonly IDataSource _dataSource;
        /// <summary>
        /// The source is sliced once here and handed to the base model; the unsliced source stays
        /// in _dataSource for subclasses.
        /// </summary>
        public _PlotDataModel(IDataSource dataSource, IPlotDefinition definition) : base(dataSource._slice()){
            this._dataSource = dataSource;
            this._definitionValue = definition;
        }
        public IPlotDefinition _definition()
        {
            return this._definitionValue;
        }
        public abstract List<IPointDataModel> _points();
        /// <summary>
        /// Does nothing here; subclasses may override it to add their own setup.
        /// </summary>
        public virtual void _initialize()
        {
        }
        protected List<QueryAggregateOption> _buildLegendQueryAggregateOptions()
        {
            var queryAggregateOptions = new List<QueryAggregateOption>();
            var encodingsDefinition = this._definition()._getEncodingsDefinition();
            // Five legend encodings are checked in a fixed order: color, shape, size, background
            // color, lightness. The options come out in that order.
            var legendDefinitions = new List<ILegendDefinition>() {
encodingsDefinition._getColorEncodingDefinition(),
encodingsDefinition._getShapeEncodingDefinition(),
encodingsDefinition._getSizeEncodingDefinition(),
encodingsDefinition._getBackgroundColorEncodingDefinition(),
encodingsDefinition._getLightnessEncodingDefinition()
};
            foreach (var legendDefinition in legendDefinitions)
            {
                // Only encodings that carry data fields contribute; any other kind, and a null
                // entry, fails the is test and is skipped.
                if ((legendDefinition is IDataFieldsLegendEncodingDefinition))
                {
                    var encodingDefinition = (legendDefinition as IDataFieldsLegendEncodingDefinition);
                    var aggregate = encodingDefinition._getAggregate();
                    foreach (var dataFieldDefinition in encodingDefinition._getDataFieldDefinitions())
                    {
                        // All fields of one encoding share its aggregate, so a Sum encoding over
                        // fields a and b gives Sum's string followed by "_a", and then by "_b".
                        var key = ((Aggregate)(aggregate))._toString() + "_" + dataFieldDefinition._dataField._name;
                        queryAggregateOptions.push(new QueryAggregateOption(dataFieldDefinition, aggregate, key));
                    }
                }
            }
            return queryAggregateOptions;
        }
        protected List<QueryAggregateOption> _buildTextQueryAggregateOptions()
        {
            var queryAggregateOptions = new List<QueryAggregateOption>();
            foreach (var textEncodingDefinition in this._definition()._getEncodingsDefinition()._textEncodingDefinitions)
            {
                var aggregate = textEncodingDefinition._aggregate;
                var dataFieldDefinition = textEncodingDefinition._dataFieldDefinition;
                // Each text encoding contributes exactly one option, for its single data field.
                var key = ((Aggregate)(aggregate))._toString() + "_" + dataFieldDefinition._dataField._name;
                queryAggregateOptions.push(new QueryAggregateOption(dataFieldDefinition, aggregate, key));
            }
            return queryAggregateOptions;
        }
        protected List<QueryAggregateOption> _buildTooltipQueryAggregateOptions()
        {
            var queryAggregateOptions = new List<QueryAggregateOption>();
            foreach (var textEncodingDefinition in this._definition()._getEncodingsDefinition()._tooltipEncodingDefinitions)
            {
                var aggregate = textEncodingDefinition._aggregate;
                var dataFieldDefinition = textEncodingDefinition._dataFieldDefinition;
                // Same key rule as the text options; two encodings with the same aggregate and
                // field give equal keys, and both are still added to the list.
                var key = ((Aggregate)(aggregate))._toString() + "_" + dataFieldDefinition._dataField._name;
                queryAggregateOptions.push(new QueryAggregateOption(dataFieldDefinition, aggregate, key));
            }
            return queryAggregateOptions;
        }
        public IQueryInterface queryInterface(string name)
        {
            // Answers null for every name.
            return null;
        }
    }
    #endregion
}
