/*
 * Base for merged legends whose entries are itemized. It adds a typed item list and a map from
 * data values to point views on top of the merged definitions, and _items exposes the typed items
 * as the base item type.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;
    using System.Collections.Generic;

    public abstract class _MergedItemizedLegendDataModel<T> : _MergedLegendDataModel, IDataPointItemizedLegendDataModel where T : _ItemizedLegendItemDataModel
    {
        public List<T> __items { get; set; }

        public _Map<DataValueType, List<IPointView>> _dataPointKeysMap { get; private set; }

        public _MergedItemizedLegendDataModel(ILegendDataModel a, ILegendDataModel b)
            : base(a, b)
        {
            // Both the item list and the map start empty here.
            this.__items = new List<T>();
            this._dataPointKeysMap = new _Map<DataValueType, List<IPointView>>();
        }

        public List<_ItemizedLegendItemDataModel> _items()
        {
            return ArrayExtension.asArray<_ItemizedLegendItemDataModel>(this.__items);
        }
    }
}
