/*
 * Defines the options for a reference line overlay: which axis it sits on, how its value is given
 * (a fixed value, an aggregate over fields, extra arguments), its style, label, detail level and
 * legend text. The overlay type is fixed to "ReferenceLine" by the constructor and cannot be
 * changed through the type property. Defaults are assigned first and a supplied JSON element is
 * then passed to _Resolver, so resolved values replace them. The style and arguments properties
 * always hold an object, since a null assignment is turned into a new default object.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Text.Json;
    using GrapeCity.DataVisualization.Chart;

    public class _ReferenceLineOverlayOption : _OverlayOption, IReferenceLineOverlayOption
    {
        private AxisType _axis;
        private IStyleOption _style;
        private ReferenceLineAggregate? _aggregate;
        private IOverlayLabelOption _label;
        private object _value;
        private DetailLevel _detailLevel;
        /// <summary>
        /// field and detailKey are lists that start as null and are stored as given, so callers
        /// must handle null for both.
        /// </summary>
        private List<string> _field;
        private IReferenceLineOverlayArgumentsOption _arguments;
        private List<DataValueType> _detailKey;
        private string _legendText;

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public override string type
        {
            get
            {
                return __type;
            }
            // Writes are ignored on purpose here: the getter always returns __type, which the
            // constructor sets to "ReferenceLine", so setting type has no effect.
            set
            {
            }
        }

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string legendText
        {
            get
            {
                return _legendText;
            }
            set
            {
                if (_legendText != value)
                {
                    _legendText = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_DataValueTypesConverter), true)]
        public List<DataValueType> detailKey
        {
            get
            {
                return _detailKey;
            }
            set
            {
                if (_detailKey != value)
                {
                    _detailKey = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_FieldNameConverter), true)]
        public List<string> field
        {
            get
            {
                return _field;
            }
            set
            {
                if (_field != value)
                {
                    _field = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(AxisType), AxisType.Y)]
        public AxisType axis
        {
            get
            {
                return _axis;
            }
            set
            {
                if (_axis != value)
                {
                    _axis = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_OptionConverter), true, "_StyleOption", false, false, ErrorCode.StyleRequired)]
        public IStyleOption style
        {
            get
            {
                return _style;
            }
            set
            {
                if (this._style != value)
                {
                    // Because _style starts non-null and is never stored as null, a null value
                    // always reaches this check and is replaced by a fresh default style option.
                    if (value == null)
                        value = new _StyleOption(null, null);
                    this._style = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(ReferenceLineAggregate))]
        public ReferenceLineAggregate? aggregate
        {
            // Nullable so that "no aggregate" can be told apart from any ReferenceLineAggregate
            // member; it starts as null, and its converter attribute gives no fallback value.
            get
            {
                return _aggregate;
            }
            set
            {
                if (_aggregate != value)
                {
                    _aggregate = value;
                }
            }
        }

        public object value
        {
            get
            {
                return _value;
            }
            set
            {
                // Compared by reference as object, so equal boxed numbers still count as
                // different; the field is just reassigned, with the same result.
                if (_value != value)
                {
                    _value = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_OverlayLabelOptionConverter), true)]
        public IOverlayLabelOption label
        {
            get
            {
                return _label;
            }
            set
            {
                if (_label != value)
                {
                    _label = value;
                }
            }
        }


        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(DetailLevel), DetailLevel.Total)]
        public DetailLevel detailLevel
        {
            get
            {
                return _detailLevel;
            }
            set
            {
                if (_detailLevel != value)
                {
                    _detailLevel = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_ReferenceLineOverlayArgumentsOption")]
        public IReferenceLineOverlayArgumentsOption arguments
        {
            get
            {
                return _arguments;
            }
            set
            {
                if (_arguments != value)
                {
                    // Same pattern as style: arguments begins non-null, so null always differs
                    // from it and is replaced by a new default arguments option.
                    if (value == null)
                        value = new _ReferenceLineOverlayArgumentsOption(null, null);
                    this._arguments = value;
                }
            }
        }

        public _ReferenceLineOverlayOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            // Set before anything else so type reports "ReferenceLine" even if resolving fails
            // partway; axis defaults to Y and detailLevel to Total, matching their converter
            // attributes.
            this.__type = "ReferenceLine";
            _legendText = null;
            _detailKey = null;
            _field = null;
            _axis = AxisType.Y;
            _style = new _StyleOption(null, null);
            _aggregate = null;
            _value = null;
            _label = null;
            _detailLevel = DetailLevel.Total;
            _arguments = new _ReferenceLineOverlayArgumentsOption(null, null);
            if (option != null)
                _Resolver<_ReferenceLineOverlayOption>.resolve(this, option, strictMode);
        }
    }
}
