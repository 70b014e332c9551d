/*
 * Reorders the index list of an _ItemsDataSlices by comparing the data items the indexes point to,
 * and returns new slices over the same data source. The compared field comes from the sort
 * definition when it is a field sort definition, otherwise from the data field definition passed
 * in; with neither, the indexes keep their order. compare applies the default comparer and then
 * the sort direction.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemsDataSlicesSorter
    {
        public _ItemsDataSlicesSorter(ISortDefinition sortDefinion,
            IDataFieldDefinition dataFieldDefinition)
        {
            this._sortDefinion = sortDefinion;
            this._dataFieldDefinition = dataFieldDefinition;
        }

        ISortDefinition _sortDefinion;
        IDataFieldDefinition _dataFieldDefinition;

        public _ItemsDataSlices _sort(_ItemsDataSlices dataSlices)
        {
            // Without a sort definition the input slices object itself is returned.
            if (this._sortDefinion == null)
            {
                return dataSlices;
            }

            var indexes = dataSlices._indexes.slice();

            if (this._sortDefinion is IFieldSortDefinition)
            {
                var fieldSortDefinition = this._sortDefinion as IFieldSortDefinition;

                indexes.sort((a, b) =>
                {
                    return this.compare(dataSlices._itemsDataSource._items[a],
                                            dataSlices._itemsDataSource._items[b],
                                            fieldSortDefinition._dataField,
                                            this._sortDefinion);
                });
            }
            else if (this._dataFieldDefinition != null)
            {
                indexes.sort((a, b) =>
                {
                    return this.compare(dataSlices._itemsDataSource._items[a],
                                            dataSlices._itemsDataSource._items[b],
                                            this._dataFieldDefinition._dataField,
                                            this._sortDefinion);
                });
            }

            return new _ItemsDataSlices(dataSlices._itemsDataSource, indexes);
        }

        double compare(object a, object b, IDataField dataField, ISortDefinition sortDefinion)
        {
            var result = _DataObjectComparer._defaultComparer._compare(a, b, dataField);
            // Descending order flips the sign and normalizes it: a comparer result of 3 becomes
            // -1, -2 becomes 1, and 0 stays 0 so equal items stay tied.
            if (!sortDefinion._isAscending)
            {
                if (result > 0)
                {
                    result = -1;
                }
                else if (result < 0)
                {
                    result = 1;
                }
            }

            return result;
        }
    }
}
