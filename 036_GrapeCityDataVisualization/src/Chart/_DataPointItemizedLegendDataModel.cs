/*
 * Keeps, for a legend whose items stand for data points, a map from each item's data key to the
 * point views under that key, and picks the color iterator for its items. The map starts empty and
 * is filled outside this class; items read it by their own key.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart {
    public abstract class _DataPointItemizedLegendDataModel : _ItemizedLegendDataModel, IDataPointItemizedLegendDataModel {
        public _Map<DataValueType, System.Collections.Generic.List<IPointView>> _dataPointKeysMap { get; private set; }
        public _DataPointItemizedLegendDataModel(ILegendDefinition encodingDefinition, ILegendOption legendOption, ILegendAdopter adopter = null) : base(encodingDefinition, legendOption, adopter) {
            this._dataPointKeysMap = new _Map<DataValueType, System.Collections.Generic.List<IPointView>>();
        }

        /// <summary>
        /// The plot definition's own color iterator wins; the plot area's shared iterator is used
        /// only when the definition returns null.
        /// </summary>
        public IColorIterator _getColorIterator(IPlotAreaView plotAreaView) {
            var colorIterator = this._definition._plotDefinition.colorIterator();
            if (colorIterator == null) {
                colorIterator = plotAreaView._colorIterator;
            }

            return colorIterator;
        }

        /// <summary>
        /// Returns itself for this name only when the legend is of SeriesIndex type; any other name
        /// or type goes to the base class.
        /// </summary>
        public override IQueryInterface queryInterface(string name) {
            if (name == "_dataPointItemizedLegendDataModel") {
                if (_LegendUtility._isType(this, LegendType.SeriesIndex)) {
                    return this;
                }
            }
            return base.queryInterface(name);
        }
    }
}
