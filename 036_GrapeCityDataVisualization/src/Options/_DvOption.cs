/*
 * Top-level option set for a visualization: lists of plots, data and transforms, one config object
 * and an optional render method. The constructor starts every list empty, config as a new
 * _ConfigOption and renderMethod as null, then passes the element and strictMode to b.a when one
 * is given. The config and data setters replace a null with a new empty instance, and the plots
 * setter keeps its current list when given null. Only transform sends its input through a
 * validator, _TransformOptionsValidator, before storing it.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _DvOption : _Option, IDvOption
    {
        private List<IPlotOption> _plots;
        private IConfigOption _config;
        private List<IDataOption> _data;
        private List<ITransformOption> _transform;
        private System.Nullable<RenderMethod> _renderMethod;

        [_JsonDeserializerConverterAttribute(typeof(_ArrayOptionConverter), false, "_PlotOption")]
        public List<IPlotOption> plots {
            get
            {
                return this._plots;
            }
            set {
                // A null value is never stored here: after plots = null, the previous list stays,
                // or a new empty list if the field was null.
                if (this._plots == null) {                    this._plots = new List<IPlotOption>();
                }
                if (this._plots != value) {                    if (value != null) {                        this._plots = value;
                    }                }            }        }
        [_JsonDeserializerConverterAttribute(typeof(_OptionConverter), false, "_ConfigOption")]
        public IConfigOption config {
            get
            {
                return _config;
            }
            set {
                // Example: assigning null while a config is held differs from the current config,
                // so a fresh _ConfigOption is stored instead of null.
                if (_config != value) {                    if (!(value != null)) {                        value = new _ConfigOption();                    }
                    _config = value;
                }            
            }        
        }
        [_JsonDeserializerConverterAttribute(typeof(_DataOptionsConverter), true)]
        public List<IDataOption> data {
            get
            {
                return _data;
            }
            set {
                if (_data != value) {                    if (!(value != null)) {                        value = new List<IDataOption>();                    }
                    _data = value;
                }            
            }        
        }
        [_JsonDeserializerConverterAttribute(typeof(_TransformOptionOrNullConverter), true)]
        [Validator(typeof(_TransformOptionsValidator), true)]
        public List<ITransformOption> transform {
            get
            {
                return _transform;
            }
            set {
                // Validation runs before the comparison, so the stored list is whatever validate
                // returns, not necessarily the list the caller passed.
                value = new _TransformOptionsValidator(true).validate(value, $"", this);
                if (_transform != value){                    _transform = value;
                }            
            }        
        }
        [_JsonDeserializerConverterAttribute(typeof(_EnumConverter), true, typeof(RenderMethod))]
        public System.Nullable<RenderMethod> renderMethod {
            get
            {
                return _renderMethod;
            }
            set {
                // Writes when nothing is held yet or the new value differs, and when the two match
                // there is nothing to write, so the property always ends equal to the assigned
                // value, null included.
                if (_renderMethod.HasValue == false || value != _renderMethod){                    _renderMethod = value;
                }            
            }        
        }

        public _DvOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            this._plots = new List<IPlotOption>();
            _config = new _ConfigOption();
            _data = new List<IDataOption>();
            _transform = new List<ITransformOption>();
            _renderMethod = null;
            if (option != null){                global::b.a(this, option, strictMode);
            }        
        }

    }
}
