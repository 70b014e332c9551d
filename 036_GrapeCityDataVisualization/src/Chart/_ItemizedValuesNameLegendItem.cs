/*
 * A legend item that identifies its data points by a values name plus an optional key, and sorts
 * by the values name by default.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemizedValuesNameLegendItem : _ItemizedPointLegendItemDataModel
    {
        private readonly string _itemKey;
        private readonly string _itemValuesName;

        public _ItemizedValuesNameLegendItem(ILegendDataModel legend, string valuesName, string key, string title, IStringFormatting stringFormatting) : base(legend, title, stringFormatting)
        {
            this._itemValuesName = valuesName;
            this._itemKey = key;
        }

        public string _valuesName()
        {
            return this._itemValuesName;
        }

        public string _key()
        {
            return this._itemKey;
        }

        public override DataValueType _dataPointKey()
        {
            return _generateKey(this._itemValuesName, this._itemKey);
        }

        /// <summary>
        /// Static, so the same key can be built from a values name and key without an item
        /// instance. A null key yields the values name alone. Otherwise both parts are joined, so
        /// items that share a values name but have different keys get distinct data point keys.
        /// </summary>
        public static DataValueType _generateKey(string valuesName, string key)
        {
            if(key == null)
            {
                return valuesName;
            }
            return valuesName + "" + key;
        }

        protected override DataValueType _getDefaultSortValue()
        {
            return this._valuesName();
        }
    }
}
