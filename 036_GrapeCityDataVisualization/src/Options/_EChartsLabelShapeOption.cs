/*
 * Describes the label shape for a radial plot's smart data labels: a text content plus two
 * two-number lists, a label center and a shape scale. All three start null, and b.a receives the
 * element afterwards when one is given. Both list setters pass their input through
 * _NumberArrayValidator and store only a non-null result. The shape scale setter gives that
 * validator an extra 0d argument.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _EChartsLabelShapeOption : _Option, IBelrovanRadialPlotLabelShapeOption
    {
        private string _content;
        private List<double> _shapeScale;
        private List<double> _labelCenter;

        [_JsonDeserializerConverterAttribute(typeof(_NumberArrayConverter), true, 2)]
        [Validator(typeof(_NumberArrayValidator), true, 2)]
        public List<double> labelCenter {
            get
            {
                return _labelCenter;
            }
            set {
                value = new _NumberArrayValidator(true, 2).validate(value, $"", this);
                // A null result keeps the earlier list: assigning null to labelCenter after it
                // held two numbers leaves those numbers in place.
                if (value != null) {
                    _labelCenter = value;
                }            
            }        
        }
        [_JsonDeserializerConverterAttribute(typeof(_NumberArrayConverter), true, 2)]
        [Validator(typeof(_NumberArrayValidator), true, 2, 0d)]
        public List<double> shapeScale {
            get
            {
                return _shapeScale;
            }
            set {
                // Same pattern as labelCenter, except the validator also receives 0d, matching the
                // extra argument in the Validator attribute above.
                value = new _NumberArrayValidator(true, 2, 0d).validate(value, $"", this);
                if (value != null) {
                    _shapeScale = value;
                }            
            }        
        }
        [_JsonDeserializerConverterAttribute(typeof(_StringConverter), false)]
        public string content {
            get
            {
                return _content;
            }
            set {
                if (_content != value) {                    _content = value;
                }            
            }        
        }

        public _EChartsLabelShapeOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            _content = null;
            _labelCenter = null;
            _shapeScale = null;
            if (option != null){                global::b.a(this, option, strictMode);
            }        
        }

    }
}
