/*
 * Style option for the line that joins a smart data label to its item, adding two lengths to what
 * _StyleOption holds. Both lengths start at 15, the same number the deserializer attributes carry.
 * Their setters store any differing double without a range check. b.a receives the element only
 * after these defaults are set.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _EChartsSmartDataLabelConnectingLineOption : _StyleOption, IBelrovanRadialPlotSmartDataLabelConnectingLineOption
    {
        private double _length;
        private double _length2;

        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), true, 15)]
        public double length {
            get
            {
                return _length;
            }
            set {
                if (_length != value){                    _length = value;
                }            
            }        
        }
        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), true, 15)]
        public double length2 {
            get
            {
                return _length2;
            }
            set {
                if (_length2 != value){                    _length2 = value;
                }            
            }        
        }

        public _EChartsSmartDataLabelConnectingLineOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            _length = 15d;
            _length2 = 15d;
            if (option != null){                global::b.a(this, option, strictMode);
            }        
        }

    }
}
