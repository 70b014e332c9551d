/*
 * Generic base definition for parallel plots that gathers value and detail encoding definitions
 * and resolves the parallel plot config option in its constructor. Encodings are built only when
 * the plot option carries encodings. Otherwise both arrays are left empty, which makes
 * _isAvailable return false. The constructor also stores the given coordinate system type and
 * creates a _ParallelPlotComparer for ordering views. The data model type is a fixed string.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseParallelPlotDefinition<TLayoutDefinition,
            TParallelEncodingsDefinition> :
            _BasePlotDefinition<TLayoutDefinition, TParallelEncodingsDefinition>,
            IParallelPlotDefinition
            where TLayoutDefinition : ILayoutDefinition
            where TParallelEncodingsDefinition : IParallelEncodingsDefinition
    {
        /// <summary>
        /// Available only with at least one value encoding; a plot that has only detail encodings
        /// is not available.
        /// </summary>
        public override bool _isAvailable()
        {
            return _valueDefinitions != null && _valueDefinitions.Length > 0;
        }
        public _BaseParallelPlotDefinition(
                TLayoutDefinition layoutDefinition = default,
                IDataSchema schema = default, IPlotOption option = default,
                string coordianteSystemType = default,
                IPlotViewBuilder plotViewBuilder = default,
                IPlotDataBuilder plotDataBuilder = default,
                IEncodingsDefinitionBuilder<TParallelEncodingsDefinition> encodingsDefinitionBuilder = default,
                ILegendSymbolViewBuilder legendSymbolViewBuilder = default,
                ILegendAdopter legendAdopter = default)
            : base(layoutDefinition, schema, option, plotViewBuilder, plotDataBuilder, encodingsDefinitionBuilder,
                  legendSymbolViewBuilder, legendAdopter)
        {
            _coordinateSystemType = coordianteSystemType;
            // The option is dereferenced directly, so although its parameter defaults to null a
            // caller has to pass one.
            if (option.encodings != null)
            {
                // _buildEncodings casts the inherited _encodingsDefinition to
                // IParallelEncodingsDefinition, so the encodings builder must produce that type.
                _buildEncodings();
            }
            else
            {
                // Empty arrays rather than null, so the getters never return null.
                _valueDefinitions = new IValueEncodingDefinition[0];
                _detailDefinitions = new ISingleDataFieldDetailEncodingDefinition[0];
            }
            _visualViewOrderComparer = _createVisualViewOrderComparer();
            // Resolved from the inherited _plotConfigOption; the result is null when that option
            // is not a parallel one.
            _parallelPlotConfigOption = _getParallelPlotConfigOption(_plotConfigOption);
        }

        public IComparer<IView> _visualViewOrderComparer { get; private set; }
        private IValueEncodingDefinition[] _valueDefinitions;
        private ISingleDataFieldDetailEncodingDefinition[] _detailDefinitions;
        public IValueEncodingDefinition[] _getValueDefinitions()
        {
            return _valueDefinitions;
        }

        public ISingleDataFieldDetailEncodingDefinition[] _getDetailDefinitions()
        {
            return _detailDefinitions;
        }

        public IParallelCategoryEncodingDefinition _getCategoryEncodingDefinition()
        {
            var definition = _encodingsDefinition._getCategoryEncodingDefinition();
            // Null when the category encoding is not a parallel category encoding.
            if (definition is IParallelCategoryEncodingDefinition)
            {
                return (IParallelCategoryEncodingDefinition)definition ;
            }
            else { return null; } 
        }

        private IParallelPlotConfigOption _parallelPlotConfigOption;
        public IParallelPlotConfigOption _getParallelPlotConfigOption()
        {
            return _parallelPlotConfigOption;
        }

        protected IComparer<IView> _createVisualViewOrderComparer()
        {
            return new _ParallelPlotComparer(this);
        }

        private IParallelPlotConfigOption _getParallelPlotConfigOption(IPlotConfigOption a)
        {
            if (a is IParallelPlotConfigOption)
            {
                return a as IParallelPlotConfigOption;
            }
            else if (a.option() != null)
            {
                // A raw option is wrapped only when its value's string form is "parallel"; any
                // other config type yields null.
                if ("parallel" == a.option().Value.toStringValue())
                {
                    return new _ParallelPlotConfigOption(a.option(), (a as IOptionStrictMode)?._strictMode);
                }
            }
            return null;
        }

        protected void _buildEncodings()
        {
            {
                // Copies value definitions in their given order; a null or empty source gives an
                // empty array.
                List<IValueEncodingDefinition> valueEncodingDefinitions = new List<IValueEncodingDefinition>();
                var definition = (IParallelEncodingsDefinition)_encodingsDefinition;
                var valueDefinitions = definition._valueEncodingDefinitions;
                if (valueDefinitions != null)
                {
                    if (valueDefinitions.Length > 0)
                    {
                        foreach (var item in valueDefinitions)
                        {
                            valueEncodingDefinitions.push(item);
                        }
                    }
                }
                _valueDefinitions = valueEncodingDefinitions.toArray();


            }

            {
                List<ISingleDataFieldDetailEncodingDefinition> singleDataFieldDetailEncodingDefinitions = new List<ISingleDataFieldDetailEncodingDefinition>();
                var definition = (IParallelEncodingsDefinition)_encodingsDefinition;
                // Keeps only detail definitions bound to a single data field and drops the rest,
                // so three detail definitions of which one is single-field give an array of length
                // 1.
                if (definition._detailEncodingDefinitions != null && definition._detailEncodingDefinitions.Length > 0)
                {
                    foreach (var item in definition._detailEncodingDefinitions)
                    {
                        if (item is ISingleDataFieldDetailEncodingDefinition)
                        {
                            singleDataFieldDetailEncodingDefinitions.push(item as ISingleDataFieldDetailEncodingDefinition);
                        }
                    }
                }
                _detailDefinitions = singleDataFieldDetailEncodingDefinitions.toArray();
            }
        }

        public override string _getDataModelType()
        {
            // Fixed data model type, the same for every parallel plot regardless of its options.
            return "iris";
        }

        private string _coordinateSystemType;
        public override string _getCoordinateSystemType()
        {
            return _coordinateSystemType;
        }
    }
}
