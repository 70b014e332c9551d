/*
 * Defines JSON-backed chart option classes: a converter that accepts bar-line overlay JSON, and
 * options for aggregation, aggregate transforms, animation, annotation overlays and axis scale
 * arguments. Each option constructor sets its defaults first and then, when a JsonElement is
 * given, passes itself and strictMode to _toJson, so JSON values are applied on top of those
 * defaults. The attributes on each property name the converter, and sometimes a validator, with
 * their arguments for that property. Setters that have a Validator attribute also call the same
 * validator in code, so a value assigned directly goes through the check its attribute declares.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Picks out overlay JSON whose type is bar-line and builds a _BarLineOverlayOption from it,
    /// reusing the base overlay converter's checks first.
    /// </summary>
    public class _BarLineOverlayOptionConverter : _OverlayOptionConverter
    {
        public _BarLineOverlayOptionConverter(bool strictMode)
             : base(strictMode)
        {
        }

        /// <summary>
        /// Returns true only when the base converter accepts the element and it has a non-null
        /// "type" property whose string equals Strings.barLine. A missing type, a JSON null type or
        /// any other type string all give false, as does a base rejection.
        /// </summary>
        public override bool _canConvert(Type typeToConvert, JsonElement json, _JsonDeserializerSettings settings)
        {
            if (base._canConvert(typeToConvert, json, settings))
            {
                if (json._hasProperty(Strings.type))
                {
                    var typeJson = json._getProperty(Strings.type);
                    if (!typeJson._isNull())
                    {
                        var type = typeJson._getString();
                        if (type == Strings.barLine)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Undefined input quietly yields null. Non-object input reports
        /// ErrorCode.BarLineOverlayInvalidJson through _processError before null is returned.
        /// Otherwise a fresh option is built with settings.strictMode and filled via _toJson2 with
        /// the same settings.
        /// </summary>
        public override IOverlayOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json._isUndefined())
            {
                return null;
            }
            if (!json._isObject())
            {
                _processError(json, settings, ErrorCode.BarLineOverlayInvalidJson);
                return null;
            }
            return json._toJson2<_BarLineOverlayOption>(new _BarLineOverlayOption(null, settings.strictMode), settings);
        }
    }

    /// <summary>
    /// One aggregation step: an operation (Count by default) applied to a source field, with an
    /// optional output name.
    /// </summary>
    public class _AggregateOption : _Option, IAggregateOption
    {
        private Aggregate _op;
        private string _field;
        private string _outputAs;

        [
            _JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(Aggregate), Aggregate.Count)
        ]
        public Aggregate op
        {
            get
            {
                return this._op;
            }
            set
            {
                this._op = value;
            }
        }

        [
            _JsonDeserializerConverter(typeof(_StringConverter), true)
        ]
        public string field
        {
            get
            {
                return this._field;
            }
            set
            {
                // The assignment also runs when the current value is null, even if value is null
                // too. In every case the field ends up equal to value, so the condition only skips
                // writing an equal non-null string.
                if (value != this._field || this._field == null)
                {
                    this._field = value;
                }
            }
        }

        [
            _JsonDeserializerConverter(typeof(_StringConverter), true)
        ]
        public string outputAs
        {
            get
            {
                return this._outputAs;
            }
            set
            {
                if (value != this._outputAs || this._outputAs == null)
                {
                    this._outputAs = value;
                }
            }
        }

        /// <summary>
        /// The base receives null rather than the option. The JSON is applied here, after the
        /// defaults, so properties absent from the JSON keep Count and null.
        /// </summary>
        public _AggregateOption(JsonElement? option = null, bool? strictMode = null)
            : base(null, strictMode)
        {
            this._op = Aggregate.Count;
            this._field = null;
            this._outputAs = null;
            if (option.HasValue)
            {
                option._toJson(this, strictMode);
            }
        }
    }

    /// <summary>
    /// Aggregate transform: a list of aggregate steps, the fields to group by, and how results are
    /// concatenated, with the transform type fixed to Aggregate in the constructor.
    /// </summary>
    public class _AggregateTransformOption : _TransformOption, IAggregateTransformOption
    {
        private List<IAggregateOption> _aggregate;
        private List<string> _groupby;
        private IConcatOption _concat;

        [
            _JsonDeserializerConverter(typeof(_ArrayOptionConverter), true, "_AggregateOption"),
            Validator(typeof(_AggregateOptionValidator), true)
        ]
        public List<IAggregateOption> aggregate
        {
            get
            {
                return this._aggregate;
            }
            set
            {
                // The validator's return value replaces the incoming list, so what is stored is
                // whatever _AggregateOptionValidator hands back for the "aggregate" property, not
                // necessarily the list passed in.
                value = new _AggregateOptionValidator(true).validate(value, "aggregate", this);

                // The null check lets the first assignment through even when value is also null.
                // Otherwise only a different list reference is stored.
                if (this._aggregate == null || value != this._aggregate)
                {
                    this._aggregate = value;
                }
            }
        }

        [
            _JsonDeserializerConverter(typeof(_StringArrayConverter), true),
            Validator(typeof(_StringArrayValidator), true, false, true)
        ]
        public List<string> groupby
        {
            get
            {
                return this._groupby;
            }
            set
            {
                // Same pattern as aggregate: the validated result, not the raw argument, is what
                // the comparison and the store use.
                value = new _StringArrayValidator(true, false, true).validate(value, "groupby", this);

                if (this._groupby != value)
                {
                    this._groupby = value;
                }
            }
        }

        [
            _JsonDeserializerConverter(typeof(_ConcatOptionConverter), true)
        ]
        public IConcatOption concat
        {
            get
            {
                return this._concat;
            }
            set
            {
                // Setting concat to null never leaves it null. It becomes a new vertical
                // _ConcatOption, the same default the constructor uses. For example, assigning
                // null while a horizontal option is set yields a new Vertical option.
                if (this._concat != value || this._concat == null)
                {
                    if (value == null)
                    {
                        this._concat = new _ConcatOption() { type = ConcatType.Vertical };
                    }
                    else
                    {
                        this._concat = value;
                    }
                }
            }
        }

        /// <summary>
        /// Defaults are aggregate null, groupby an empty list, concat vertical and type Aggregate.
        /// All are set before the JSON is applied.
        /// </summary>
        public _AggregateTransformOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            this._aggregate = null;
            this._groupby = new List<string>();
            this._concat = new _ConcatOption() { type = ConcatType.Vertical };
            this.type = TransformType.Aggregate;
            if (option.HasValue)
            {
                option._toJson(this, strictMode);
            }
        }
    }

    /// <summary>
    /// Animation settings: which elements animate, the duration, easing, start and end delays, and
    /// whether items are staggered.
    /// </summary>
    public class _AnimationOption : _Option, IAnimationOption
    {
        private AnimationMode _mode;
        private double _duration;
        private AnimationEasing _easing;
        /// <summary>
        /// These two fields are protected rather than private, so derived classes can reach them
        /// directly. The virtual startDelay and endDelay properties read and write them.
        /// </summary>
        protected double __startDelay;
        protected double __endDelay;
        private bool _staggering;

        [
            _JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(AnimationMode), AnimationMode.All)
            ]
        public AnimationMode mode
        {
            get
            {
                return this._mode;
            }
            set
            {
                if (this._mode != value)
                {
                    this._mode = value;
                }
            }
        }
		
		[
			_JsonDeserializerConverter(typeof(_NumberConverter), true, 200d),
			Validator(typeof(_NumberValidator), false, 0, null, true)
		]
		public double duration
		{
			get
			{
				return this._duration;
			}
			set
			{
				// The value goes through _NumberValidator with the same arguments as the
				// attribute. The returned value is what is compared and stored.
				value = new _NumberValidator(false, 0, null, true, false).validate(value, "duration", this);

                if (this._duration != value)
				{
					this._duration = value;
				}
			}
		}

        [
            _JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(AnimationEasing), AnimationEasing.Linear)
            ]
        public AnimationEasing easing
        {
            get
            {
                return this._easing;
            }
            set
            {
                if (this._easing != value)
                {
                    this._easing = value;
                }
            }
        }
		
		[
			_JsonDeserializerConverter(typeof(_NumberConverter), true, 0d),
			Validator(typeof(_NumberValidator), false, 0, null, true)
		]
		public virtual double startDelay
		{
			get
			{
				return this.__startDelay;
			}
			set
			{
				// nameof keeps the property name passed to the validator in step with the property
				// itself. endDelay follows the same pattern.
				value = new _NumberValidator(false, 0, null, true, false).validate(value, nameof(startDelay), this);

				if (this.__startDelay != value)
				{
					this.__startDelay = value;
				}
			}
		}

		[
			_JsonDeserializerConverter(typeof(_NumberConverter), true, 0d),
			Validator(typeof(_NumberValidator), false, 0, null, true)
		]
		public virtual double endDelay
		{
			get
			{
				return this.__endDelay;
			}
			set
			{
				value = new _NumberValidator(false, 0, null, true, false).validate(value, nameof(endDelay), this);

				if (this.__endDelay != value)
				{
					this.__endDelay = value;
				}
			}
		}

        [
            _JsonDeserializerConverter(typeof(_BooleanConverter), true, false)
        ]
        public bool staggering
        {
            get
            {
                return this._staggering;
            }
            set
            {
                if (this._staggering != value)
                {
                    this._staggering = value;
                }
            }
        }

        /// <summary>
        /// Only mode is given an explicit default here. Duration, easing, the delays and staggering
        /// hold their field type defaults (0, the zero enum value, false) until the JSON, if any,
        /// is applied.
        /// </summary>
        public _AnimationOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            this._mode = AnimationMode.All;
            if (option.HasValue)
            {
                option._toJson(this, strictMode);
            }
        }
    }

    /// <summary>
    /// Annotation overlay: a label with a style, anchored by a point path, with placement, position
    /// and a validated offset.
    /// </summary>
    public class _AnnotationOverlayOption : _OverlayOption, IAnnotationOverlayOption
    {
        private string _offset;
        private string _label;
        private IStyleOption _style;
        private string _pointPath;
        private Placement _placement;
        private AnnotationPosition _position;

        [
            _JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(Placement), Placement.Auto)
        ]
        public Placement placement
        {
            get
            {
                return this._placement;
            }
            set
            {
                if (this._placement != value)
                {
                    this._placement = value;
                }
            }
        }

        [
            _JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(AnnotationPosition), AnnotationPosition.Outside)
        ]
        public AnnotationPosition position
        {
            get
            {
                return this._position;
            }
            set
            {
                if (this._position != value)
                {
                    this._position = value;
                }
            }
        }

        [
            _JsonDeserializerConverter(typeof(_StringConverter), true)
        ]
        public string pointPath
        {
            get
            {
                return this._pointPath;
            }
            set
            {
                if (this._pointPath != value)
                {
                    this._pointPath = value;
                }
            }
        }

        /// <summary>
        /// The converter arguments include ErrorCode.StyleRequired, which ties this property to
        /// that error code during deserialization.
        /// </summary>
        [
            _JsonDeserializerConverter(typeof(_OptionConverter), true, "_StyleOption", false, false, ErrorCode.StyleRequired)
        ]
        public IStyleOption style
        {
            get
            {
                return this._style;
            }
            set
            {
                // A changed value that is null is swapped for a new _StyleOption before storing,
                // so after any assignment style is not null. For example, setting null over an
                // existing style stores a fresh default style.
                if (this._style != value)
                {
                    if (value == null)
                    {
                        value = new _StyleOption();
                    }
                    this._style = value;
                }
            }
        }

        [
            _JsonDeserializerConverter(typeof(_StringConverter), true)
        ]
        public string label
        {
            get
            {
                return this._label;
            }
            set
            {
                if (this._label != value)
                {
                    this._label = value;
                }
            }
        }

        [
            _JsonDeserializerConverter(typeof(_StringConverter), true),
            Validator(typeof(_CoordinateValueValidator), false)
        ]
        public string offset
        {
            get
            {
                return this._offset;
            }
            set
            {
                // The offset string is passed through _CoordinateValueValidator first, and the
                // validated result is what gets stored.
                value = new _CoordinateValueValidator(false).validate(value, "offset", this);

                if (this._offset != value)
                {
                    this._offset = value;
                }
            }
        }

        /// <summary>
        /// Starts with a default style object rather than null, and with Placement.Auto and
        /// AnnotationPosition.Outside, before any JSON is applied.
        /// </summary>
        public _AnnotationOverlayOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            this._offset = null;
            this._label = null;
            this._style = new _StyleOption();
            this._pointPath = null;
            this._placement = Placement.Auto;
            this._position = AnnotationPosition.Outside;
            if (option.HasValue)
            {
                option._toJson(this, strictMode);
            }
        }
    }

    /// <summary>
    /// Arguments for a scale shared across axes; holds only the axis type, which defaults to Y.
    /// </summary>
    public class _AxesCommonScaleArgumentsOption : _Option, IAxesCommonScaleArgumentsOption
    {
        private AxisType _type;

        [
            _JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(AxisType), AxisType.Y)
        ]
        public AxisType type
        {
            get
            {
                return this._type;
            }
            set
            {
                if (this._type != value)
                {
                    this._type = value;
                }
            }
        }

        /// <summary>
        /// Type is set to AxisType.Y before the JSON is applied, matching the default named in the
        /// converter attribute, so JSON without a type keeps Y.
        /// </summary>
        public _AxesCommonScaleArgumentsOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            this._type = AxisType.Y;
            if (option.HasValue)
            {
                option._toJson(this, strictMode);
            }
        }
    }
}
