/*
 * Base for a single chart point. It wraps the point's data slices, a precomputed map of aggregate
 * values, a mutable item dictionary, a filtered flag and an additional kind string. Aggregate
 * values are looked up by the aggregate's string, an underscore and the field name, so callers get
 * a value only when the map was filled with that same key shape.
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
    public abstract class _PointDataModel : _DataModel, IPointDataModel, IDataModel, IQueryInterface
    { 
        readonly Dictionary<string, DataValueType> _itemValue = new Dictionary<string, DataValueType>();
        bool _filteredValue = false;
        _Map<string, DataValueType> _aggregateValues;
        string _additionalKindValue;
        public _PointDataModel(IDataSlices dataSlices, _Map<string, DataValueType> aggregateValues) : base(dataSlices){
            // A null map is replaced by an empty one, so later lookups return null instead of
            // failing.
            this._aggregateValues = (aggregateValues == null) ? new _Map<string, DataValueType>() : aggregateValues;
        }
        public Dictionary<string, DataValueType> _item()
        {
            return this._itemValue;
        }
        public double _dataIndex
        {
            get
            {
                // With no slices a fixed number is returned; otherwise the first entry of the
                // slices' indexes is returned.
                return ((this._dataSlices._length == 0)) ? 37 : this._dataSlices._indexes.get(0);
            }
        }
        public bool _filtered
        {
            get
            {
                return this._filteredValue;
            }
            set
            {
                // The hook runs only on an actual change; setting the same value again does
                // nothing.
                if ((this._filteredValue != value))
                {
                    this._filteredValue = value;
                    this._onFilteredChanged(value);
                }
            }
        }
        protected virtual void _onFilteredChanged(bool filtered)
        {
        }
        public DataValueType _getAggregateValue(IDataField dataField, Aggregate aggregate)
        {
            var key = ((Aggregate)(aggregate))._toString() + "_" + dataField._name;
            // A missing key yields null rather than throwing.
            return this._aggregateValues._has(key) ? this._aggregateValues._get(key) : null;
        }
        public string additionalKind
        {
            get
            {
                return this._additionalKindValue;
            }
            set
            {
                this._additionalKindValue = value;
            }
        }
        public virtual IQueryInterface queryInterface(string name)
        {
            return null;
        }
    }
    #endregion
}
