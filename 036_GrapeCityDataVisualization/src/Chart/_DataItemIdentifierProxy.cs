/*
 * Lets formula evaluation read a single data item: the identifier item yields the whole item, and
 * item.path yields a value read from it through _AnyValueBinding.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Chart;
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;
    public class _DataItemIdentifierProxy : IIdentifierProxy {
        private readonly object _dataItem;
        public _DataItemIdentifierProxy(object dataItem) {
            this._dataItem = dataItem;
        }
        public object getIdentifierValue(string identifier) {
            _AnyValueBinding _valueBinding = default;
            if (identifier == "item") {
                return this._dataItem;
            } else if (identifier.Length > 1 && identifier.substring(0, 5) == "item.") {
                if (this._dataItem != null) {
                    _valueBinding = new _AnyValueBinding(identifier.substring(5));
                    return _valueBinding._getValue(this._dataItem);
                }
            }
            return null;
        }
        public IQueryInterface queryInterface (string name) {
            if (name == nameof(IIdentifierProxy)) {
                return this;
            } else {
                return null;
            }
        }
    }
}
