/*
 * Holds a name, a type, a list of data values and optional date-format strings. The values setter
 * ignores null so the list stays non-null, while dateFormats accepts null and starts as null. The
 * constructor sets empty or null defaults before passing a supplied JSON element to b.a.
 */
using System;
using System.Text.Json;
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Options
{
    public class _DataOption : _Option, global::GrapeCity.DataVisualization.Options.IDataOption, global::GrapeCity.DataVisualization.Options.IOption
    {
        private string _name;
        [global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter(typeof(global::GrapeCity.DataVisualization.Chart._StringConverter), true)]
        public string name
        {
            get
            {
                return this._name;
            }
            set
            {
                if (this._name != value) this._name = value;
            }
        }
        private string _type;
        [global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter(typeof(global::GrapeCity.DataVisualization.Chart._StringConverter), true)]
        public string type
        {
            get
            {
                return this._type;
            }
            set
            {
                if (this._type != value) this._type = value;
            }
        }
        private global::System.Collections.Generic.List<object> _values;
        [global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter(typeof(global::GrapeCity.DataVisualization.Chart._ArrayConverter), false, "object")]
        public global::System.Collections.Generic.List<object> values
        {
            get
            {
                return _values;
            }
            set
            {
                if (_values == null)
                {
                    _values = new global::System.Collections.Generic.List<object>();
                }
                // A null assignment is ignored and the current list is kept. A non-null list
                // replaces the current one by reference, so later changes to the caller's list
                // show through values.
                if (value != null)
                {
                    if (_values != value) _values = value;
                }
            }
        }
        private global::System.Collections.Generic.List<string> _dateFormats;
        [global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter(typeof(global::GrapeCity.DataVisualization.Options._DateFormatsConverter), true)]
        public global::System.Collections.Generic.List<string> dateFormats
        {
            get
            {
                return _dateFormats;
            }
            set
            {
                // Unlike values, this setter stores null, so readers must handle a null
                // dateFormats. The assignment happens whenever the reference differs or the field
                // is null.
                if (_dateFormats == null || _dateFormats != value) _dateFormats = value;
            }
        }
        public _DataOption(Nullable<JsonElement> option = null, Nullable<bool> strictMode = null) : base(default(Nullable<JsonElement>), strictMode)
        {
            this._name = null;
            this._type = null;
            // Starts as an empty list so values can be read and iterated without a null check.
            _values = new global::System.Collections.Generic.List<object>();
            _dateFormats = null;
            if (option.HasValue) b.a<_DataOption>(this, option, strictMode);
        }
    }
}
