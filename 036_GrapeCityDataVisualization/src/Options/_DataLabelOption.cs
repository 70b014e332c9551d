/*
 * Bundles data-label settings: a scope string, a template string, a format option, an
 * overlapping-labels mode, and style and text-style options. The property setters normalize input:
 * scope turns null or empty into "None", and style or textStyle turn null into a fresh default
 * object. The paired _get/_set methods read and write the same backing fields directly, with none
 * of that normalization. The constructor sets every field to a default, creating new format, style
 * and text-style objects for each instance, before passing a supplied JSON element to b.a.
 */
using System;
using System.Text.Json;
namespace GrapeCity.DataVisualization.Options
{
    public class _DataLabelOption : _Option, global::GrapeCity.DataVisualization.Options.IDataLabelOption, global::GrapeCity.DataVisualization.Options.IOption, global::GrapeCity.DataVisualization.Options.IInternalDataLabelOption
    {
        /// <summary>
        /// Holds "None" after construction. The scope setter never stores null or an empty string,
        /// though _setScope can.
        /// </summary>
        private string _scope;
        [global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter(typeof(global::GrapeCity.DataVisualization.Chart._StringConverter), true)]
        public string scope
        {
            get
            {
                return _scope;
            }
            set
            {
                // Example: assigning null, "" or "None" stores "None"; any other string, including
                // one of only spaces, is stored as given.
                if (value == null || "" == value || "None" == value) value = "None";
                if (_scope != value) _scope = value;
            }
        }
        /// <summary>
        /// Template has no normalization, and null is both its default and an accepted value.
        /// </summary>
        private string _template;
        [global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter(typeof(global::GrapeCity.DataVisualization.Chart._StringConverter), true)]
        public string template
        {
            get
            {
                return _template;
            }
            set
            {
                if (_template != value) _template = value;
            }
        }
        /// <summary>
        /// Format is stored as given, null included. Only the constructor supplies a default
        /// _FormatOption.
        /// </summary>
        private global::GrapeCity.DataVisualization.Options.IFormatOption _format;
        [global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter(typeof(global::GrapeCity.DataVisualization.Options._FormatOptionConverter), false)]
        public global::GrapeCity.DataVisualization.Options.IFormatOption format
        {
            get
            {
                return this._format;
            }
            set
            {
                if (this._format != value) this._format = value;
            }
        }
        /// <summary>
        /// The constructor sets this to the enum's zero value through default(OverlappingLabels),
        /// independently of the value named in the converter attribute.
        /// </summary>
        private global::GrapeCity.DataVisualization.Options.OverlappingLabels _overlappingLabels;
        [global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter(typeof(global::GrapeCity.DataVisualization.Chart._EnumConverter), true, typeof(global::GrapeCity.DataVisualization.Options.OverlappingLabels), global::GrapeCity.DataVisualization.Options.OverlappingLabels.Auto)]
        public global::GrapeCity.DataVisualization.Options.OverlappingLabels overlappingLabels
        {
            get
            {
                return this._overlappingLabels;
            }
            set
            {
                if (this._overlappingLabels != value) this._overlappingLabels = value;
            }
        }
        private global::GrapeCity.DataVisualization.Options.IStyleOption _style;
        [global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter(typeof(global::GrapeCity.DataVisualization.Chart._OptionConverter), true, "_StyleOption", false, false, global::GrapeCity.DataVisualization.Chart.ErrorCode.StyleRequired)]
        public global::GrapeCity.DataVisualization.Options.IStyleOption style
        {
            get
            {
                return this._style;
            }
            set
            {
                // When null is assigned while a style is stored, a new _StyleOption is created and
                // stored instead. Clearing style therefore resets it to defaults rather than
                // removing it.
                if (this._style != value)
                {
                    if (value == null) value = new _StyleOption();
                    this._style = value;
                }
            }
        }
        private global::GrapeCity.DataVisualization.Options.ITextStyleOption _textStyle;
        [global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter(typeof(global::GrapeCity.DataVisualization.Chart._OptionConverter), false, "_TextStyleOption")]
        public global::GrapeCity.DataVisualization.Options.ITextStyleOption textStyle
        {
            get
            {
                return this._textStyle;
            }
            set
            {
                if (this._textStyle != value)
                {
                    // Follows the same rule as style: a null assignment becomes a new
                    // _TextStyleOption.
                    if (value == null) value = new _TextStyleOption();
                    this._textStyle = value;
                }
            }
        }
        /// <summary>
        /// These accessor pairs touch the backing fields directly and skip the setters' rules, so
        /// _setScope(null) or _setStyle(null) store null as given.
        /// </summary>
        public string _getScope()
        {
            return _scope;
        }
        public void _setScope(string value)
        {
            _scope = value;
        }
        public string _getTemplate()
        {
            return _template;
        }
        public void _setTemplate(string value)
        {
            _template = value;
        }
        public global::GrapeCity.DataVisualization.Options.IFormatOption _getFormat()
        {
            return this._format;
        }
        public void _setFormat(global::GrapeCity.DataVisualization.Options.IFormatOption value)
        {
            this._format = value;
        }
        public global::GrapeCity.DataVisualization.Options.OverlappingLabels _getOverlappingLabels()
        {
            return this._overlappingLabels;
        }
        public void _setOverlappingLabels(global::GrapeCity.DataVisualization.Options.OverlappingLabels value)
        {
            this._overlappingLabels = value;
        }
        public global::GrapeCity.DataVisualization.Options.IStyleOption _getStyle()
        {
            return this._style;
        }
        public void _setStyle(global::GrapeCity.DataVisualization.Options.IStyleOption value)
        {
            this._style = value;
        }
        public global::GrapeCity.DataVisualization.Options.ITextStyleOption _getTextStyle()
        {
            return this._textStyle;
        }
        public void _setTextStyle(global::GrapeCity.DataVisualization.Options.ITextStyleOption value)
        {
            this._textStyle = value;
        }
        public _DataLabelOption(Nullable<JsonElement> option = null, Nullable<bool> strictMode = null) : base(default(Nullable<JsonElement>), strictMode)
        {
            _scope = "None";
            _template = null;
            // Each instance gets its own format, style and text-style objects, so changes made
            // through one label option do not appear in another.
            this._format = new _FormatOption();
            this._overlappingLabels = default(OverlappingLabels);
            this._style = new _StyleOption();
            this._textStyle = new _TextStyleOption();
            // Runs after the defaults so that anything b.a assigns is kept.
            if (option.HasValue) b.a<_DataLabelOption>(this, option, strictMode);
        }
    }
}
