/*
 * Ellipse annotation overlay defined by a width, a height and an optional angle. Width and height
 * start at 0, and every assignment to them passes through the same _NumberValidator before a
 * differing result is stored. Angle is stored as given and may stay null. The constructor sets
 * __type and the three values, then lets b.a process the element if one was supplied.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Define a ellipse.
    /// </summary>
    public class _EllipseOverlayOption : _AnnotationOverlayOption, IEllipseOverlayOption
    {
        private double _width;
        private double _height;
        private System.Nullable<double> _angle;

        [_JsonDeserializerConverterAttribute(typeof(_StringConverter), true)]
        public override string type
        {
            get
            {
                return __type;
            }
            // The setter discards its value, so type changes only through __type, which the
            // constructor sets before b.a runs.
            set {
            }        
        }
        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), true, 0d)]
        [Validator(typeof(_NumberValidator), false, 0d, null, true)]
        public double height {
            get
            {
                return this._height;
            }
            set {
                // The validated value, not the caller's, is compared and stored; width below uses
                // identical arguments, so both dimensions follow one rule.
                value = new _NumberValidator(false, 0d, null, true, false).validate(value, $"", this);
                if (this._height != value) {                    this._height = value;
                }            
            }        
        }
        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), true, 0d)]
        [Validator(typeof(_NumberValidator), false, 0d, null, true)]
        public double width {
            get
            {
                return this._width;
            }
            set {
                value = new _NumberValidator(false, 0d, null, true, false).validate(value, $"", this);
                if (this._width != value) {                    this._width = value;
                }            
            }        
        }
        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), true)]
        public System.Nullable<double> angle {
            get
            {
                return _angle;
            }
            set {
                // Writes when no angle is held or the value differs, so the property always ends
                // equal to whatever was assigned, null included.
                if (_angle.HasValue == false || value != _angle) {                    _angle = value;
                }            
            }        
        }

        public _EllipseOverlayOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            __type = $"";
            this._width = 0d;
            this._height = 0d;
            _angle = null;
            if (option != null){                global::b.a(this, option, strictMode);
            }        
        }

    }
}
