/*
 * Node in a tree of grouped dimension values. It holds its own key, a parent link, child groups,
 * member dimension values and optional aggregate values over the data slices given to the base
 * model. _getKeys joins the keys along the path from the root.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DimensionValueGroup : _DataModel, IDimensionValueGroup
    {
        public _Map<string, DataValueType> _aggregateValues { get; private set; }

        private readonly List<IDimensionValue> _dimensionValueList;
        private List<DataValueType> _keyList;
        private readonly List<IDimensionValueGroup> _childDimensionValueGroupList;
        private readonly IDimensionValueGroup _parent;

        public _DimensionValueGroup(DataValueType key, IDataSlices dataSlices, IDimensionValueGroup parent, _Map<string, DataValueType> aggregateValues=null) :base(dataSlices)
        {
            this.key = key;
            _aggregateValues = aggregateValues;

            _dimensionValueList = new List<IDimensionValue>();
            _childDimensionValueGroupList = new List<IDimensionValueGroup>();
            _parent = parent;
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, so additions made through it change
        /// this group.
        /// </summary>
        public List<IDimensionValue> _dimensionValues()
        {
            return _dimensionValueList;
        }

        /// <summary>
        /// Built on the first call by walking parent links and inserting each key at the front, so
        /// the root key comes first: a group keyed Q1 under a root keyed 2020 gives 2020, Q1. Later
        /// calls return the same cached list.
        /// </summary>
        public List<DataValueType> _getKeys()
        {
            if (_keyList == null)
            {
                _keyList = new List<DataValueType>();

                IDimensionValueGroup dimensionValueGroup = this;

                while (dimensionValueGroup != null)
                {
                    _keyList.unshift(new DataValueType[] { dimensionValueGroup.key });

                    dimensionValueGroup = dimensionValueGroup._getParent();
                }

            }

            return _keyList;
        }

        public List<IDimensionValueGroup> _getChildren()
        {
            return _childDimensionValueGroupList;
        }

        public IDimensionValueGroup _getParent()
        {
            return _parent;
        }

        public DataValueType key { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            if (name == nameof(IDimensionValueGroup))
                return this;

            return null;
        }
    }
}
