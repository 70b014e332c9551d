/*
 * Holds up to four numeric field definitions for a stock value encoding and derives three things
 * from them: an identifier, a display label and an equality test. Fields passed as null are
 * allowed. They are skipped when the strings are built, so those strings contain only the fields
 * that were supplied. The identifier and the label are each computed on first request and cached
 * in private fields. Equality needs base equality plus a match on every field, checked in the
 * order high, low, open, close.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    ///<summary>收、高、开、低stock值编码定义</summary>
    public class _HlocStockValueEncodingDefinition : _ValueEncodingDefinition, IHlocStockValueEncodingDefinition
    {
        /// <summary>
        /// Cache for _getIdentifier; null means not yet computed. An empty join result is non-null,
        /// so it is also cached.
        /// </summary>
        private string _identifier = null;
        private string _label1;

        ///<summary>收、高、开、低stock值编码定义</summary>
        ///<param name="plotDefinition">绘图定义</param>
        ///<param name="highField">高值字段定义</param>
        ///<param name="lowField">低值字段定义</param>
        ///<param name="openField">开值字段定义</param>
        ///<param name="closeField">收值字段定义</param>
        ///<param name="excludeNulls">是否排除空值</param>
        public _HlocStockValueEncodingDefinition(IPlotDefinition plotDefinition, INumberDataFieldDefinition highField, INumberDataFieldDefinition lowField, INumberDataFieldDefinition openField, INumberDataFieldDefinition closeField, bool excludeNulls)
            : base(plotDefinition, excludeNulls, null)
        {
            // Any of the four fields may be null; each consumer below skips or tolerates nulls.
            _highFieldDefinition = highField;
            _lowFieldDefinition = lowField;
            _openFieldDefinition = openField;
            _closeFieldDefinition = closeField;
        }

        ///<summary>高值字段定义</summary>
        public INumberDataFieldDefinition _highFieldDefinition { get; private set; }
        ///<summary>低值字段定义</summary>
        public INumberDataFieldDefinition _lowFieldDefinition { get; private set; }
        ///<summary>开值字段定义</summary>
        public INumberDataFieldDefinition _openFieldDefinition { get; private set; }
        ///<summary>收值字段定义</summary>
        public INumberDataFieldDefinition _closeFieldDefinition { get; private set; }

        ///<summary>获取组合标识符</summary>
        ///<param name="a">数据字段定义</param>
        ///<param name="b">数据字段定义</param>
        ///<param name="c">数据字段定义</param>
        ///<param name="d">数据字段定义</param>
        ///<returns>标识符</returns>
        private string toString(IDataFieldDefinition a, IDataFieldDefinition b, IDataFieldDefinition c, IDataFieldDefinition d)
        {
            // Reads the instance's four field properties in the order high, low, open, close and
            // keeps the labels of the non-null ones. For example, if only high and close are set
            // with labels "H" and "C", the result is "H,C".
            var arr = new List<string>();
            if (_highFieldDefinition != null)
            {
                arr.push(_highFieldDefinition._label);
            }
            if (_lowFieldDefinition != null)
            {
                arr.push(_lowFieldDefinition._label);
            }
            if (_openFieldDefinition != null)
            {
                arr.push(_openFieldDefinition._label);
            }
            if (_closeFieldDefinition != null)
            {
                arr.push(_closeFieldDefinition._label);
            }
            return arr.join(",");
        }

        public override string _getIdentifier()
        {
            // Built once from data field names, not labels. With names h, l, o, c the identifier
            // is "h,l,o,c"; later changes to the fields are not reflected.
            if (_identifier == null)
            {
                var identifiers = new List<string>();
                if (_highFieldDefinition != null)
                {
                    identifiers.push(_highFieldDefinition._dataField._name);
                }
                if (_lowFieldDefinition != null)
                {
                    identifiers.push(_lowFieldDefinition._dataField._name);
                }
                if (_openFieldDefinition != null)
                {
                    identifiers.push(_openFieldDefinition._dataField._name);
                }
                if (_closeFieldDefinition != null)
                {
                    identifiers.push(_closeFieldDefinition._dataField._name);
                }
                _identifier = identifiers.join(",");
            }
            return _identifier;
        }

        public override string _getLabel()
        {
            // The label is cached on first call in the same way as the identifier, through the
            // comma-joined field labels.
            if (_label1 == null)
            {
                _label1 = toString(_highFieldDefinition, _lowFieldDefinition, _openFieldDefinition, _closeFieldDefinition);
            }
            return _label1;
        }

        ///<summary>等于</summary>
        ///<param name="a">数据字段定义</param>
        ///<param name="b">数据字段定义</param>
        ///<returns>相当</returns>
        private bool _fieldEquals(INumberDataFieldDefinition a, INumberDataFieldDefinition b)
        {
            // Covers both references being the same object, including both null, so two missing
            // fields count as equal.
            if (a == b)
            {
                return true;
            }
            // Exactly one side missing means the fields differ.
            if (a == null || b == null)
            {
                return false;
            }
            return a.equalsWith(b);
        }
        public override bool equalsWith(IEncodingDefinition definition)
        {
            if (this == definition)
            {
                return true;
            }
            // The base comparison runs first, so any difference it checks rejects the match before
            // the fields are compared.
            if (!base.equalsWith(definition))
            {
                return false;
            }
            // Definitions of any other kind return false even when the base comparison passed.
            if (definition is IHlocStockValueEncodingDefinition)
            {
                var _definition = definition as IHlocStockValueEncodingDefinition;
                if (_definition == null)
                {
                    return false;
                }
                // Fields are compared in the order high, low, open, close. The first mismatch
                // falls through to the final false.
                if (_fieldEquals(this._highFieldDefinition, _definition._highFieldDefinition))
                {
                    if (_fieldEquals(this._lowFieldDefinition, _definition._lowFieldDefinition))
                    {
                        if (_fieldEquals(this._openFieldDefinition, _definition._openFieldDefinition))
                        {
                            return _fieldEquals(this._closeFieldDefinition, _definition._closeFieldDefinition);
                        }
                    }
                }
            }
            return false;
        }
    }
}
