/*
 * Wraps a set of data slices as a chart data model, and the deprecated _items property forwards to
 * the slices' own items.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
using System;
namespace GrapeCity.DataVisualization.Chart
{
    #region ts

    

/**
 * @hidden
 * @eitherContextTypes chart
 */
    public class _DataModel : IDataModel
    { 
        public _DataModel(IDataSlices dataSlices)
        {
            this._dataSlices = dataSlices;
        }
        public IDataSlices _dataSlices { get; private set; }
        [Obsolete("The \"_items\" has been deprecated.")]
        public List<object> _items
        {
            get
            {
                // Reads through on every access instead of keeping a copy.
                return this._dataSlices._items;
            }
        }
    }
    #endregion
}
