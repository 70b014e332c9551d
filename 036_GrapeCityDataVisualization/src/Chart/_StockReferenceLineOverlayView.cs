/*
 * Draws reference lines over stock plots by hooking into the cartesian reference line view. Data
 * is sliced per series, and each slice's values are extracted by its value field. A slice is kept
 * when its value field is a custom "func=" expression, is a known high, low, open or close field
 * the encoding defines, or appears in the option's field setting. The palette colour is used only
 * when no explicit stroke is set and legend text is present.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _StockReferenceLineOverlayView : _ReferenceLineCartesianOverlayView
    {
        public _StockReferenceLineOverlayView(ICartesianPlotView ownerView, IReferenceLineDefinition definition) : base(ownerView, definition)
        {
        }

        /// <summary>
        /// An explicit stroke always wins over the palette. With no stroke, a missing legendText
        /// also turns palette colouring off, so only lines that have a legend entry take a palette
        /// colour.
        /// </summary>
        protected override bool _shouldApplyColorFromPalette()
        {
            var definition = this._referenceLineOverlayDefinition()._option;
            if (definition.style != null)
            {
                if (definition.style.stroke != null)
                {
                    return false;
                }
            }
            if (definition.legendText == null)
            {
                return false;
            }
            return true;
        }

        protected override List<_CartesianOverlayDataSlice> _getDataSlices(ICartesianOverlayGroupView overlayGroupView)
        {
            // Slicing happens at series detail level, and the last argument tells the slicer
            // whether the option has no value set.
            return new _StockOverlayDataSlicer()._slice(overlayGroupView._getCartesianGroupView(), GrapeCity.DataVisualization.Options.DetailLevel.series, this._referenceLineOverlayDefinition()._option.value == null).asArray();
        }

        protected override IXyPoints _extractData(_CartesianOverlayDataSlice slice)
        {
            // Points are read through the slice's own value field, so each slice yields only the
            // data of that field.
            return _StockPointDataExtractor.extract(base._ownerView, slice, slice._valueField());
        }

        protected override bool _sliceDetailKeyFilter(_CartesianOverlayDataSlice slice)
        {
            // No slice is dropped by detail key, so value field filtering alone decides which
            // slices are kept.
            return true;
        }

        protected override bool _valueFieldFilter(_CartesianOverlayDataSlice slice, IValueEncodingDefinition valueDefinition)
        {
            // A slice with no value field is rejected no matter what the options say.
            var valueField = slice._valueField();
            var options = this._referenceLineOverlayDefinition()._option;
            if (valueField != null)
            {
                // With no field option, a custom expression is accepted, and any other field must
                // be one the encoding defines. For example, "close" passes only when a close field
                // definition exists.
                if (options.field == null)
                {
                    if (this._isCustomExpression(valueField))
                    {
                        return true;
                    }
                    var v = valueDefinition as IHlocStockValueEncodingDefinition;
                    return this._getKnownFields(v).indexOf(valueField) >= 0;
                }
                // Once field is set, it alone decides, and neither custom expressions nor known
                // fields are checked.
                return options.field.indexOf(valueField) >= 0;
            }
            return false;
        }

        private bool _isCustomExpression(string s)
        {
            // The pattern is case-sensitive because no flags are given. It matches " func = x" and
            // "func=x", but not "Func=x" or "x func=".
            var re = new RegExp(@"^\s*func\s*=", "");
            return re.test(s);
        }

        private List<string> _getKnownFields(IHlocStockValueEncodingDefinition valueDefinition)
        {
            // Names are added in the fixed order high, low, open, close, and only when that field
            // definition is not null.
            var fields = new List<string>();
            if (valueDefinition._highFieldDefinition != null)
            {
                fields.push("high");
            }
            if (valueDefinition._lowFieldDefinition != null)
            {
                fields.push("low");
            }
            if (valueDefinition._openFieldDefinition != null)
            {
                fields.push("open");
            }
            if (valueDefinition._closeFieldDefinition != null)
            {
                fields.push("close");
            }
            return fields;
        }
    }
}
