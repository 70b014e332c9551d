using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// When a field of data is configured with encoding, it can be mapped to various visual channels of the chart,
    /// such as: x axis, y axis, fill, stroke, etc.
    /// </summary>
    public class _EncodingOption : _Option, IEncodingOption
    {
        private string _field;
        private string _label;

        /// <summary>
        /// The data field name of the data to be displayed. Each visual channel can configure a separate data field.
        /// </summary>
        [_JsonDeserializerConverterAttribute(typeof(_StringConverter), true)]
        public string field {
            get
            {
                return this._field;
            }
            set {
                if (this._field != value){                    this._field = value;
                }            
            }        
        }
        [_JsonDeserializerConverterAttribute(typeof(_StringConverter), true)]
        public string label {
            get
            {
                return this._label;
            }
            set {
                if (this._label != value){                    this._label = value;
                }            
            }        
        }

        public _EncodingOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            this._field = null;
            this._label = null;
            if (option != null){                global::b.a(this, option, strictMode);
            }        
        }

    }
}
