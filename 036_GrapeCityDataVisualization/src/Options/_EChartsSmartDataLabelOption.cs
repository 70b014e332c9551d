/*
 * Extends _DataLabelOption with the settings of a radial plot's smart data label: a
 * connecting-line style, an overlap-hiding flag and a label shape. The constructor leaves the
 * connecting line null, turns hideOverlap on and creates a default _EChartsLabelShapeOption. It
 * then gives the element to b.a if one was passed.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _EChartsSmartDataLabelOption : _DataLabelOption, IBelrovanRadialPlotSmartDataLabelOption
    {
        private IBelrovanRadialPlotSmartDataLabelConnectingLineOption _connectingLineStyle;
        private bool _hideOverlap;
        private IBelrovanRadialPlotLabelShapeOption _shape;

        [_JsonDeserializerConverterAttribute(typeof(_EChartsDataLabelConnectingLineOptionConverter), false)]
        public IBelrovanRadialPlotSmartDataLabelConnectingLineOption connectingLineStyle {
            get
            {
                return _connectingLineStyle;
            }
            set {
                // A null is swapped for a default style only when it differs from the current
                // value. On a new instance the field is already null, so assigning null leaves it
                // null. Once a style is set, assigning null installs a fresh one with both lengths
                // at 15.
                if (_connectingLineStyle != value) {                    if (!(value != null)) {                        value = new _EChartsSmartDataLabelConnectingLineOption();                    }
                    _connectingLineStyle = value;
                }            
            }        
        }
        [_JsonDeserializerConverterAttribute(typeof(_BooleanConverter), true, true)]
        public bool hideOverlap {
            get
            {
                return _hideOverlap;
            }
            set {
                if (_hideOverlap != value){                    _hideOverlap = value;
                }            
            }        
        }
        [_JsonDeserializerConverterAttribute(typeof(_OptionConverter), true, "_EChartsLabelShapeOption")]
        public IBelrovanRadialPlotLabelShapeOption shape {
            get
            {
                return _shape;
            }
            set {
                // Because shape starts non-null, assigning null always yields a new default shape
                // whose center, scale and content are null.
                if (_shape != value) {                    if (!(value != null)) {                        value = new _EChartsLabelShapeOption();                    }
                    _shape = value;
                }            
            }        
        }

        public _EChartsSmartDataLabelOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            _connectingLineStyle = null;
            _hideOverlap = true;
            _shape = new _EChartsLabelShapeOption();
            if (option != null){                global::b.a(this, option, strictMode);
            }        
        }

    }
}
