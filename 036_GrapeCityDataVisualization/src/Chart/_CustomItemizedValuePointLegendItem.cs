/*
 * A point legend item identified by a string key, carrying the custom rule that decides which
 * points it represents.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CustomItemizedValuePointLegendItem : _ItemizedPointLegendItemDataModel
    {
        private string _key;
        public string key
        {
            get
            {
                return _key;
            }
            set
            {
                _key = value;
            }
        }
        private ICustomLegendItemRule _rule;
        public ICustomLegendItemRule rule
        {
            get
            {
                return _rule;
            }
            set
            {
                _rule = value;
            }
        }

        /// <summary>
        /// The key and rule are stored after the base constructor has run.
        /// </summary>
        public _CustomItemizedValuePointLegendItem(ILegendDataModel legend, string title, ICustomLegendItemRule rule, string key, IStringFormatting stringFormatting) : base(legend, title, stringFormatting)
        {
            this.key = key;
            this.rule = rule;
        }

        /// <summary>
        /// The data-point key and the default sort value are both the key cast to DataValueType, so
        /// items sort by their key.
        /// </summary>
        public override DataValueType _dataPointKey()
        {
            return _generateKey(key);
        }

        /// <summary>
        /// Applies the same conversion as `_dataPointKey`, so a key built here from a string equals
        /// the key of the item made with that string.
        /// </summary>
        public static DataValueType _generateKey(string key)
        {
            return (DataValueType)key;
        }

        protected override DataValueType _getDefaultSortValue()
        {
            return (DataValueType)key;
        }
    }
}
