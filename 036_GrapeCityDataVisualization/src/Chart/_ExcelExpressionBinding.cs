/*
 * Resolves binding paths over Excel-style data, building on the path walk in _BaseBinding. Paths
 * are split by _EscapedCharacterStringUtility, and values pass through _convert unchanged. While
 * the _isFirst flag is set, a path segment is resolved against the current object treated as an
 * array of items. Each such segment either picks one item by index or collects a property from
 * every item; otherwise the base lookup is used.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart{
    public class _ExcelExpressionBinding:_BaseBinding<object>
    {
        /// <summary>
        /// Chooses between the array lookup and the base lookup in _getValueFromPath; it starts
        /// false and is evaluated again each time the array branch runs.
        /// </summary>
        private bool _isFirst;
        public _ExcelExpressionBinding(string path)
        :base(path)
        {
            _isFirst=false;
        }
        protected override List<string> _splitPath(string path)
        {
            // A null path yields an empty segment list rather than null.
            if((path) != (null))
            {
                return _EscapedCharacterStringUtility.slicePathArray(path);

            }
            return new List<string>() {};
        }
        protected override object _convert(object value)
        {
            return value;
        }
        /// <summary>
        /// Unsupported segments resolve to the Undefined marker rather than null.
        /// </summary>
        protected override object _getValueFromUnsupportedPath(object obj, string path)
        {
            return _NativeExtension.Undefined;
        }
        protected override object _getValueFromPath(object obj, string path)
        {
            if(_isFirst)
            {
                object __excelExpressionBinding_result = this._getValueFromExcelExpressionPath(GrapeCity.DataVisualization.TypeScript.Extensions.asArray<object>(obj), ((string)(path)));

                
                // The flag stays set only when the segment was empty and the current object
                // reports an IExcelTable or IExcelCell interface, so the next segment is read the
                // same way; in any other case later segments go to the base lookup.
                if(((path) == ("")) && (obj is IQueryInterface))
                {
                    IQueryInterface __excelExpressionBinding_ownerType = obj as IQueryInterface;

                    _isFirst=(((__excelExpressionBinding_ownerType.queryInterface("IExcelTable")) != (null) && true)||((__excelExpressionBinding_ownerType.queryInterface("IExcelCell")) != (null) && true)) == true;
                }
                else
                {
                    _isFirst=false;
                }
                return __excelExpressionBinding_result;
            }
            return base._getValueFromPath(obj,path);
        }
        private object _getValueFromExcelExpressionPath(List<object> excelValue,string path)
        {
            // A segment that is a non-negative integer picks one item, e.g. "2" returns the third
            // item; any other segment is treated as a property name.
            double? __excelExpressionBinding_index = this._toArrayIndex(path);

            if((__excelExpressionBinding_index) != (null))
            {
                return excelValue.@get(__excelExpressionBinding_index);
            }
            List<object> __excelExpressionBinding_values = new List<object>() {};

            // Each item contributes its property value, with null values left out, so the result
            // can be shorter than the input.
            foreach(object value in excelValue)
            {
                object __excelExpressionBinding_item = _NativeExtension.getPropertyValue(value, path);

                if((__excelExpressionBinding_item) != (null))
                {
                    __excelExpressionBinding_values.push(__excelExpressionBinding_item);
                }
            }
            return __excelExpressionBinding_values;
        }
        /// <summary>
        /// Returns null unless the key parses to a whole number of zero or more, e.g. "3" gives 3
        /// while "-1" and "1.5" give null.
        /// </summary>
        private double? _toArrayIndex(string key)
        {
            if((key) != (null))
            {
                double __excelExpressionBinding_number = Functions.ToNumber(key);

                if((Functions.isNaN(__excelExpressionBinding_number)) == (false))
                {
                    if(((__excelExpressionBinding_number) >= (0)) && ((_Utility._isInteger(__excelExpressionBinding_number)) == (true)))
                    {
                        return __excelExpressionBinding_number;
                    }
                }
            }
            return  null;
        }
    }
}
