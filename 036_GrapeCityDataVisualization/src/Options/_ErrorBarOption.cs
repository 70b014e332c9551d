/*
 * Holds the settings of an error-bar overlay: which field and value the bars come from, how errors
 * are computed and aggregated, direction, orientation, end caps, label and style. The constructor
 * first writes every backing field's default, then, if JSON was supplied, hands the whole object
 * to _OptionDeserializer, so the defaults are in place before any JSON value is applied. Most
 * setters store a value only when it differs from the current one. detailLevel and style transform
 * the incoming value first, type discards every write, and errorValues discards null.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _ErrorBarOption : _OverlayOption, IErrorBarOption
    {
        /// <summary>
        /// Nullable so that "no value", the constructor default, stays distinct from zero.
        /// </summary>
        private double? _value;
        private ErrorBarErrorType _errorType;
        private ErrorBarDirection _direction;
        private IStyleOption _style;
        private string _label;
        private bool _endCap;
        private ErrorBarOrientation _orientation;
        private List<string> _field;
        private DetailLevel _detailLevel;
        private List<DataValueType> _detailKey;
        private Aggregate _aggregate;
        private string _errorField;
        private List<IErrorValueOption> _errorValues;

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public override string type
        {
            get => this.__type;
            // Writes are discarded, so the type stays "errorbar" as set in the constructor even if
            // a caller or the deserializer assigns another string.
            set
            {
                return;
            }
        }

        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), false, "_ErrorValueOption")]
        public List<IErrorValueOption> errorValues
        {
            get => _errorValues;
            set
            {
                // A null assignment is ignored and the previous list kept, so once a list is set
                // it cannot be cleared through this property; only the constructor leaves the
                // field null.
                if (value != null)
                {
                    _errorValues = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string errorField
        {
            get => _errorField;
            set
            {
                if (_errorField != value)
                {
                    _errorField = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(Aggregate), Aggregate.First)]
        public Aggregate aggregate
        {
            get => this._aggregate;
            set
            {
                if (this._aggregate != value)
                {
                    this._aggregate = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_DataValueTypesConverter), true)]
        public List<DataValueType> detailKey
        {
            get => _detailKey ;
            set
            {
                // List comparison is by reference: a different list with identical contents still
                // replaces the stored one.
                if (_detailKey  != value)
                {
                    _detailKey  = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(DetailLevel), DetailLevel.Total)]
        [Validator(typeof(_ExcludeDetailLevelValueValidator), false, DetailLevel.Total, DetailLevel.Trellis)]
        public DetailLevel detailLevel
        {
            get => _detailLevel;
            set
            {
                // The validator is built with the same arguments as the Validator attribute above,
                // and its result, not the raw input, is what gets compared and stored. The
                // constructor writes Total directly to the field, so the validator never runs on
                // that default.
                var value1 = new _ExcludeDetailLevelValueValidator(false, DetailLevel.Total, DetailLevel.Trellis).validate(value, nameof(detailLevel), this);
                if (_detailLevel != value1)
                {
                    _detailLevel = value1;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_FieldNameConverter), true)]
        public List<string> field
        {
            get => this._field;
            set
            {
                if (this._field != value)
                {
                    this._field = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(ErrorBarOrientation), ErrorBarOrientation.Auto)]
        public ErrorBarOrientation orientation
        {
            get => _orientation;
            set
            {
                if (_orientation != value)
                {
                    _orientation = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_BooleanConverter), true, true)]
        public bool endCap
        {
            get => _endCap;
            set
            {
                if (_endCap != value)
                {
                    _endCap = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string label
        {
            get => this._label;
            set
            {
                if (this._label != value)
                {
                    this._label = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_OptionConverter), true, "_StyleOption", false, false, ErrorCode.StyleRequired)]
        public IStyleOption style
        {
            get => this._style;
            set
            {
                if (this._style != value)
                {
                    // Null is swapped for a fresh _StyleOption only after the inequality check.
                    // While _style is still null from the constructor, assigning null matches, so
                    // _style stays null. Assigning null after a style exists installs a new
                    // default style.
                    if (value == null)
                    {
                        value = new _StyleOption();
                    }
                    
                    this._style = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(ErrorBarErrorType), ErrorBarErrorType.StandardError)]
        public ErrorBarErrorType errorType
        {
            get => _errorType;
            set
            {
                if (_errorType != value)
                {
                    _errorType = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(ErrorBarDirection), ErrorBarDirection.Both)]
        public ErrorBarDirection direction
        {
            get => _direction;
            set
            {
                if (_direction != value)
                {
                    _direction = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        public double? value
        {
            get => this._value;
            set
            {
                // Lifted nullable comparison: null versus 5.0 counts as different, so clearing the
                // value with null is stored.
                if (this._value != value)
                {
                    this._value = value;
                }
            }
        }

        public _ErrorBarOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            // These defaults match the ones named in the converter attributes: Both, Auto,
            // StandardError, Total and First.
            this.__type = "errorbar";
            this._direction = ErrorBarDirection.Both;
            this._endCap = true;
            this._aggregate = Aggregate.First;
            this._field = null;
            this._errorValues = null;
            this._errorField = null;
            this._orientation = ErrorBarOrientation.Auto;
            this._errorType = ErrorBarErrorType.StandardError;
            this._detailLevel = DetailLevel.Total;
            this._style = null;
            this._value = null;
            this._detailKey = null;
            this._label = null;

            if (option != null)
            {
                // Runs last so that deserialized values land on top of the defaults set above.
                _OptionDeserializer.deserialize<_ErrorBarOption>(this, option, strictMode);
            }
        }
    }
}
