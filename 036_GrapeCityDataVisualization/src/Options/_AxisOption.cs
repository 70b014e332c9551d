/*
 * Holds the settings for one chart axis as typed properties and fills them from an optional JSON
 * element. The constructor first gives every backing field a default, then hands the instance to
 * _OptionDeserializer, so deserialized values land on top of those defaults rather than being
 * overwritten by them. Each property carries a _JsonDeserializerConverter attribute naming the
 * converter and arguments used when it is read from JSON. Some setters pass the value through a
 * validator before storing it. Setters for nested style, unit and label options and for the rule
 * and plugin lists swap null for a fresh empty object, so those getters keep returning usable
 * instances.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	/// <summary>
	/// Axis option object that implements IAxisOption. Its state is only the private fields below,
	/// and every public property reads and writes exactly one of them.
	/// </summary>
	public class _AxisOption : _Option, IAxisOption, IOption
    {
        /// <summary>
        /// Non-nullable, so an axis always has a type; the constructor starts it at AxisType.X, the
        /// same value the type attribute passes to its enum converter.
        /// </summary>
        private AxisType _type;
        private List<string> _plots;
        private string _title;
        /// <summary>
        /// The nullable enum and number fields here start as null in the constructor, so "not
        /// given" stays distinct from every real enum member or number.
        /// </summary>
        private AxisPosition? _position;
        private OverlappingLabels? _overlappingLabels;
        private AxisPosition? _labels;
        private IValueOption _max;
        private IValueOption _min;
        private IFormatOption _format;
        private IValueScaleOption _scale;
        private bool? _axisLine;
        private IStyleOption _style;
        private ITextStyleOption _textStyle;
        private ITextStyleOption _hoverStyle;
        private ILabelStyleOption _labelStyle;
        private ILabelStyleOption _titleStyle;
        private IAxisUnitOption _majorUnit;
        private IAxisUnitOption _minorUnit;
        private DateMode? _dateMode;
        private TickMark? _majorTicks;
        private TickMark? _minorTicks;
        private double? _majorTickSize;
        private double? _minorTickSize;
        private IStyleOption _majorTickStyle;
        private IStyleOption _minorTickStyle;
        /// <summary>
        /// Unlike axisLine, the two grid flags are plain bools and cannot be null; the constructor
        /// starts both at false.
        /// </summary>
        private bool _majorGrid;
        private bool _minorGrid;
        private IStyleOption _majorGridStyle;
        private IStyleOption _minorGridStyle;
        private IStyleOption _lineStyle;
        private double? _origin;
        private bool? _reversed;
        private List<double?> _labelAngle;
        private double? _logBase;
        private HAlign? _labelAlignment;
        private IValueOption _width;
        private IValueOption _height;
        private IValueOption _maxHeight;
        private IValueOption _maxWidth;
        private double? _viewSize;
        private bool? _scrollbarVisible;
        /// <summary>
        /// Plain TickMark rather than nullable, so it always holds a member; the constructor starts
        /// it at TickMark.Outside.
        /// </summary>
        private TickMark _groupGrid;
        private IStyleOption _groupGridStyle;
        private bool? _useActualMax;
        private bool? _useActualMin;
        private List<IRuleOption> _rules;
        private IUnitLabelOption _unitLabel;
        private List<IConfigPluginOption> _plugins;
        /// <summary>
        /// Plain double with no null state; the constructor starts it at 0.
        /// </summary>
        private double _axisPadding;
        private IPlotConfigTooltipOption _tooltip;
        private List<ITrackerOption> _trackers;
        private string _labelTemplate;
        private string _name;

        /// <summary>
        /// The attribute arguments are passed to _EnumConverter when this property is read from
        /// JSON; the setter itself does no conversion or validation.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _EnumConverter), true, typeof(AxisType), AxisType.X)]
        public AxisType type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    _type = value;
                }
            }
        }

        /// <summary>
        /// Plot names that this axis applies to. The constructor starts the list empty, and the
        /// setter sends every assigned list through the same validator class that the Validator
        /// attribute names.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _NameArrayOptionConverter), true)]
        [Validator(typeof( _NameArrayOptionValidator), false)]
        public List<string> plots
        {
            get { return _plots; }
            set
            {
                // Validation runs before the comparison below, so the field receives whatever the
                // validator returns, not the raw argument. The property name and this instance are
                // passed so the validator can tell which option it is checking.
                value = new _NameArrayOptionValidator(false).validate(value, "plots", this);
                if (_plots != value)
                {
                    _plots = value;
                }
            }
        }

        /// <summary>
        /// The default is null, so an axis has no tooltip until one is assigned or read from JSON.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _ToolTipConverter), true)]
        public IPlotConfigTooltipOption tooltip
        {
            get { return _tooltip; }
            set
            {
                if (_tooltip != value)
                {
                    // A tooltip with no scope of its own is given the scope "axis". This changes
                    // the caller's object, not a copy, and only happens when the tooltip differs
                    // from the one already stored; an object whose scope is already set keeps its
                    // scope.
                    if (value != null && value.scope == null)
                    {
                        value.scope = "axis";
                    }
                    _tooltip = value;
                }
            }
        }
        
        /// <summary>
        /// Starts as an empty list in the constructor. The setter has no null check, so assigning
        /// null leaves this property null.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _TrackerOptionOrNullConverter), true)]
        public List<ITrackerOption> trackers
        {
            get { return _trackers; }
            set
            {
                if (_trackers != value)
                {
                    _trackers = value;
                }
            }
        }

        /// <summary>
        /// Plain string with no null substitution, unlike name below: it starts null and setting
        /// null stores null.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _StringConverter), true)]
        public string title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof( _EnumConverter), true, typeof(AxisPosition), AxisPosition.Near)]
        public AxisPosition? position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    _position = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof( _EnumConverter), true, typeof(OverlappingLabels), OverlappingLabels.Auto)]
        public OverlappingLabels? overlappingLabels
        {
            get { return _overlappingLabels; }
            set
            {
                if (_overlappingLabels != value)
                {
                    _overlappingLabels = value;
                }
            }
        }

        /// <summary>
        /// Uses the AxisPosition enum like position, but _LabelsPositionConverter reads it from
        /// JSON instead of the generic enum converter.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _LabelsPositionConverter), true, typeof(AxisPosition))]
        public AxisPosition? labels
        {
            get { return _labels; }
            set
            {
                if (_labels != value)
                {
                    _labels = value;
                }
            }
        }

        /// <summary>
        /// Upper bound of the axis. The _ValueOptionWithNumberDateConverter reads it from JSON, and
        /// the setter validates it.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _ValueOptionWithNumberDateConverter), false)]
        [Validator(typeof( _AxisOptionMaxMinValueValidator), true)]
        public IValueOption max
        {
            get { return _max; }
            set
            {
                // The second validator argument is true here and false in the min setter, so one
                // validator class handles both bounds and can tell which one it is checking. A
                // null value still reaches the validator, and the field takes its result.
                value = new _AxisOptionMaxMinValueValidator(true, true).validate(value, "max", this);
                if (_max != value)
                {
                    _max = value;
                }
            }
        }

        /// <summary>
        /// Lower bound of the axis, read and validated the same way as max.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _ValueOptionWithNumberDateConverter), false)]
        [Validator(typeof( _AxisOptionMaxMinValueValidator), true, false)]
        public IValueOption min
        {
            get { return _min; }
            set
            {
                // Same validator as max, with the second argument false to mark the lower bound.
                value = new _AxisOptionMaxMinValueValidator(true, false).validate(value, "min", this);
                if (_min != value)
                {
                    _min = value;
                }
            }
        }

        /// <summary>
        /// The constructor starts this with an empty _FormatOption. This setter, unlike the style
        /// setters, does not swap null for a new object, so assigning null leaves format null.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _FormatOptionConverter), false)]
        public IFormatOption format
        {
            get { return _format; }
            set
            {
                if (_format != value)
                {
                    _format = value;
                }
            }
        }

        /// <summary>
        /// Starts null; the attribute names "_ValueScaleOption" as the class the converter builds
        /// from JSON.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _OptionConverter), false, "_ValueScaleOption")]
        public IValueScaleOption scale
        {
            get { return _scale; }
            set
            {
                if (_scale != value)
                {
                    _scale = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof( _BooleanConverter), true, true)]
        public bool? axisLine
        {
            get { return _axisLine; }
            set
            {
                if (_axisLine != value)
                {
                    _axisLine = value;
                }
            }
        }

        /// <summary>
        /// Style-type properties share one pattern: the constructor starts them with an empty
        /// option object, and the setter replaces null with a new empty one. Through these setters
        /// the getter therefore never returns null, and callers can read sub-settings without a
        /// null check.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _OptionConverter), true, "_StyleOption", false, false, ErrorCode.StyleRequired)]
        public IStyleOption style
        {
            get { return _style; }
            set
            {
                if (_style != value)
                {
                    // Only reached when the new value differs from the stored one. Because the
                    // field is never null, assigning null always gets here and stores a fresh,
                    // separate _StyleOption. Other axes do not share it.
                    if (value == null)
                    {
                        value = new _StyleOption(null, null);
                    }
                    _style = value;
                }
            }
        }

        /// <summary>
        /// Same null-to-empty pattern as style, using _TextStyleOption.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _OptionConverter), false, "_TextStyleOption")]
        public ITextStyleOption textStyle
        {
            get { return _textStyle; }
            set
            {
                if (_textStyle != value)
                {
                    if (value == null)
                    {
                        value = new _TextStyleOption(null, null);
                    }
                    _textStyle = value;
                }
            }
        }

        /// <summary>
        /// Same null-to-empty pattern as textStyle.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _OptionConverter), false, "_TextStyleOption")]
        public ITextStyleOption hoverStyle
        {
            get { return _hoverStyle; }
            set
            {
                if (_hoverStyle != value)
                {
                    if (value == null)
                    {
                        value = new _TextStyleOption(null, null);
                    }
                    _hoverStyle = value;
                }
            }
        }

        /// <summary>
        /// Same null-to-empty pattern, using _LabelStyleOption.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _OptionConverter), false, "_LabelStyleOption")]
        public ILabelStyleOption labelStyle
        {
            get { return _labelStyle; }
            set
            {
                if (_labelStyle != value)
                {
                    if (value == null)
                    {
                        value = new _LabelStyleOption(null, null);
                    }
                    _labelStyle = value;
                }
            }
        }

        /// <summary>
        /// Same null-to-empty pattern as labelStyle.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _OptionConverter), false, "_LabelStyleOption")]
        public ILabelStyleOption titleStyle
        {
            get { return _titleStyle; }
            set
            {
                if (_titleStyle != value)
                {
                    if (value == null)
                    {
                        value = new _LabelStyleOption(null, null);
                    }
                    _titleStyle = value;
                }
            }
        }

        /// <summary>
        /// Major step setting, read by _AxisUnitOptionConverter. Assigning null stores an empty
        /// _AxisUnitOption, so the getter is never null.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _AxisUnitOptionConverter), false)]
        public IAxisUnitOption majorUnit
        {
            get { return _majorUnit; }
            set
            {
                if (_majorUnit != value)
                {
                    if (value == null)
                    {
                        value = new _AxisUnitOption(null, null);
                    }
                    _majorUnit = value;
                }
            }
        }

        /// <summary>
        /// Same pattern as majorUnit, for the minor step.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _AxisUnitOptionConverter), false)]
        public IAxisUnitOption minorUnit
        {
            get { return _minorUnit; }
            set
            {
                if (_minorUnit != value)
                {
                    if (value == null)
                    {
                        value = new _AxisUnitOption(null, null);
                    }
                    _minorUnit = value;
                }
            }
        }

        /// <summary>
        /// The attribute passes no default enum value, unlike position or majorTicks, and the
        /// constructor leaves this null.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _EnumConverter), true, typeof(DateMode))]
        public DateMode? dateMode
        {
            get { return _dateMode; }
            set
            {
                if (_dateMode != value)
                {
                    _dateMode = value;
                }
            }
        }

        /// <summary>
        /// The attribute passes TickMark.Outside, but the constructor starts the field as null, so
        /// until a value is assigned or deserialized the getter returns null.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _EnumConverter), true, typeof(TickMark), TickMark.Outside)]
        public TickMark? majorTicks
        {
            get { return _majorTicks; }
            set
            {
                if (_majorTicks != value)
                {
                    _majorTicks = value;
                }
            }
        }

        /// <summary>
        /// Same layout as majorTicks; the attribute passes TickMark.None, and the field starts
        /// null.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _EnumConverter), true, typeof(TickMark), TickMark.None)]
        public TickMark? minorTicks
        {
            get { return _minorTicks; }
            set
            {
                if (_minorTicks != value)
                {
                    _minorTicks = value;
                }
            }
        }

        /// <summary>
        /// The attribute passes 4d to _NumberConverter, while the constructor leaves the field
        /// null.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _NumberConverter), true, 4d)]
        public double? majorTickSize
        {
            get { return _majorTickSize; }
            set
            {
                if (_majorTickSize != value)
                {
                    _majorTickSize = value;
                }
            }
        }

        /// <summary>
        /// The attribute passes 2d to _NumberConverter, while the constructor leaves the field
        /// null.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _NumberConverter), true, 2d)]
        public double? minorTickSize
        {
            get { return _minorTickSize; }
            set
            {
                if (_minorTickSize != value)
                {
                    _minorTickSize = value;
                }
            }
        }

        /// <summary>
        /// Same null-to-empty style pattern, for major tick marks.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _OptionConverter), true, "_StyleOption", false, false, ErrorCode.StyleRequired)]
        public IStyleOption majorTickStyle
        {
            get { return _majorTickStyle; }
            set
            {
                if (_majorTickStyle != value)
                {
                    if (value == null)
                    {
                        value = new _StyleOption(null, null);
                    }
                    _majorTickStyle = value;
                }
            }
        }

        /// <summary>
        /// Same null-to-empty style pattern, for minor tick marks.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _OptionConverter), true, "_StyleOption", false, false, ErrorCode.StyleRequired)]
        public IStyleOption minorTickStyle
        {
            get { return _minorTickStyle; }
            set
            {
                if (_minorTickStyle != value)
                {
                    if (value == null)
                    {
                        value = new _StyleOption(null, null);
                    }
                    _minorTickStyle = value;
                }
            }
        }

        /// <summary>
        /// Non-nullable flag: its attribute and the constructor both start it at false.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _BooleanConverter), true, false)]
        public bool majorGrid
        {
            get { return _majorGrid; }
            set
            {
                if (_majorGrid != value)
                {
                    _majorGrid = value;
                }
            }
        }

        /// <summary>
        /// Same as majorGrid, for the minor grid.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _BooleanConverter), true, false)]
        public bool minorGrid
        {
            get { return _minorGrid; }
            set
            {
                if (_minorGrid != value)
                {
                    _minorGrid = value;
                }
            }
        }

        /// <summary>
        /// Same null-to-empty style pattern, for major grid lines.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _OptionConverter), true, "_StyleOption", false, false, ErrorCode.StyleRequired)]
        public IStyleOption majorGridStyle
        {
            get { return _majorGridStyle; }
            set
            {
                if (_majorGridStyle != value)
                {
                    if (value == null)
                    {
                        value = new _StyleOption(null, null);
                    }
                    _majorGridStyle = value;
                }
            }
        }

        /// <summary>
        /// Same null-to-empty style pattern, for minor grid lines.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _OptionConverter), true, "_StyleOption", false, false, ErrorCode.StyleRequired)]
        public IStyleOption minorGridStyle
        {
            get { return _minorGridStyle; }
            set
            {
                if (_minorGridStyle != value)
                {
                    if (value == null)
                    {
                        value = new _StyleOption(null, null);
                    }
                    _minorGridStyle = value;
                }
            }
        }

        /// <summary>
        /// Same null-to-empty style pattern, for the axis line.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _OptionConverter), true, "_StyleOption", false, false, ErrorCode.StyleRequired)]
        public IStyleOption lineStyle
        {
            get { return _lineStyle; }
            set
            {
                if (_lineStyle != value)
                {
                    if (value == null)
                    {
                        value = new _StyleOption(null, null);
                    }
                    _lineStyle = value;
                }
            }
        }

        /// <summary>
        /// No default in the attribute and null from the constructor, so an origin exists only when
        /// given.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _NumberConverter), true)]
        public double? origin
        {
            get { return _origin; }
            set
            {
                if (_origin != value)
                {
                    _origin = value;
                }
            }
        }

        /// <summary>
        /// Nullable even though the attribute passes false, so the getter returns null until a
        /// value is assigned or deserialized.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _BooleanConverter), true, false)]
        public bool? reversed
        {
            get { return _reversed; }
            set
            {
                if (_reversed != value)
                {
                    _reversed = value;
                }
            }
        }

        /// <summary>
        /// Starts as an empty list in the constructor. Each assigned list goes through
        /// _LabelAngleValidator first, and the field takes what it returns.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _LabelAngleConverter), true)]
        [Validator(typeof( _LabelAngleValidator), false)]
        public List<double?> labelAngle
        {
            get { return _labelAngle; }
            set
            {
                value = new _LabelAngleValidator(false).validate(value, "labelAngle", this);
                if (_labelAngle != value)
                {
                    _labelAngle = value;
                }
            }
        }

        /// <summary>
        /// Validated by _LogBaseValidator before storing. The constructor starts it null while the
        /// attribute passes 10d.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _NumberConverter), true, 10d)]
        [Validator(typeof( _LogBaseValidator), true)]
        public double? logBase
        {
            get { return _logBase; }
            set
            {
                // Unlike the plots and labelAngle validators, this one is built with true,
                // matching the flag in its Validator attribute.
                value = new _LogBaseValidator(true).validate(value, "logBase", this);
                if (_logBase != value)
                {
                    _logBase = value;
                }
            }
        }

        /// <summary>
        /// No default enum value in the attribute; starts null.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _EnumConverter), true, typeof(HAlign))]
        public HAlign? labelAlignment
        {
            get { return _labelAlignment; }
            set
            {
                if (_labelAlignment != value)
                {
                    _labelAlignment = value;
                }
            }
        }

		/// <summary>
		/// The four size properties (width, height, maxWidth, maxHeight) share the same converter,
		/// the same validator and the same argument lists; only the property name passed to
		/// validate differs. All four start null.
		/// </summary>
		[_JsonDeserializerConverter(typeof( _ValueOptionWithPixelPercentageConverter), false, 0, 1, true, false)]
		[Validator(typeof( _ValueOptionWithPixelPercentageValidator), false, 0, 1)]
		public IValueOption width
		{
			get { return _width; }
			set
			{
				// The constructor arguments are the same for all four size setters, so a change to
				// one should be made to all four.
				value = new _ValueOptionWithPixelPercentageValidator(false, 0, 1, false, false).validate(value, "width", this);
				if (_width != value)
				{
					_width = value;
				}
			}
		}

		/// <summary>
		/// Same converter and validator setup as width.
		/// </summary>
		[_JsonDeserializerConverter(typeof( _ValueOptionWithPixelPercentageConverter), false, 0, 1, true, false)]
		[Validator(typeof( _ValueOptionWithPixelPercentageValidator), false, 0, 1)]
		public IValueOption height
		{
			get { return _height; }
			set
			{
				value = new _ValueOptionWithPixelPercentageValidator(false, 0, 1, false, false).validate(value, "height", this);
				if (_height != value)
				{
					_height = value;
				}
			}
		}

		/// <summary>
		/// Same converter and validator setup as width.
		/// </summary>
		[_JsonDeserializerConverter(typeof( _ValueOptionWithPixelPercentageConverter), false, 0, 1, true, false)]
		[Validator(typeof( _ValueOptionWithPixelPercentageValidator), false, 0, 1)]
		public IValueOption maxWidth
		{
			get { return _maxWidth; }
			set
			{
				value = new _ValueOptionWithPixelPercentageValidator(false, 0, 1, false, false).validate(value, "maxWidth", this);
				if (_maxWidth != value)
				{
					_maxWidth = value;
				}
			}
		}

		/// <summary>
		/// Same converter and validator setup as width.
		/// </summary>
		[_JsonDeserializerConverter(typeof( _ValueOptionWithPixelPercentageConverter), false, 0, 1, true, false)]
		[Validator(typeof( _ValueOptionWithPixelPercentageValidator), false, 0, 1)]
		public IValueOption maxHeight
		{
			get { return _maxHeight; }
			set
			{
				value = new _ValueOptionWithPixelPercentageValidator(false, 0, 1, false, false).validate(value, "maxHeight", this);
				if (_maxHeight != value)
				{
					_maxHeight = value;
				}
			}
		}

        /// <summary>
        /// _ViewSizeValidator checks the value before it is stored; starts null.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _NumberConverter), false)]
        [Validator(typeof( _ViewSizeValidator), false)]
        public double? viewSize
        {
            get { return _viewSize; }
            set
            {
                value = new _ViewSizeValidator(false).validate(value, "viewSize", this);
                if (_viewSize != value)
                {
                    _viewSize = value;
                }
            }
        }

        /// <summary>
        /// Nullable; starts null even though the attribute passes true.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _BooleanConverter), true, true)]
        public bool? scrollbarVisible
        {
            get { return _scrollbarVisible; }
            set
            {
                if (_scrollbarVisible != value)
                {
                    _scrollbarVisible = value;
                }
            }
        }

        /// <summary>
        /// Non-nullable, so it has no unset state, unlike majorTicks and minorTicks.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _EnumConverter), true, typeof(TickMark), TickMark.Outside)]
        public TickMark groupGrid
        {
            get { return _groupGrid; }
            set
            {
                if (_groupGrid != value)
                {
                    _groupGrid = value;
                }
            }
        }

        /// <summary>
        /// Same null-to-empty style pattern, for group grid lines.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _OptionConverter), true, "_StyleOption", false, false, ErrorCode.StyleRequired)]
        public IStyleOption groupGridStyle
        {
            get { return _groupGridStyle; }
            set
            {
                if (_groupGridStyle != value)
                {
                    if (value == null)
                    {
                        value = new _StyleOption(null, null);
                    }
                    _groupGridStyle = value;
                }
            }
        }

        /// <summary>
        /// Nullable; starts null even though the attribute passes false. useActualMin below follows
        /// the same pattern.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _BooleanConverter), true, false)]
        public bool? useActualMax
        {
            get { return _useActualMax; }
            set
            {
                if (_useActualMax != value)
                {
                    _useActualMax = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof( _BooleanConverter), true, false)]
        public bool? useActualMin
        {
            get { return _useActualMin; }
            set
            {
                if (_useActualMin != value)
                {
                    _useActualMin = value;
                }
            }
        }

        /// <summary>
        /// Rule list read by _ArrayOptionConverter as "_RuleOption" items. The constructor starts
        /// it empty.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _ArrayOptionConverter), false, "_RuleOption")]
        public List<IRuleOption> rules
        {
            get { return _rules; }
            set
            {
                if (_rules != value)
                {
                    _rules = value;
                    // The null check comes after the assignment, so assigning null briefly stores
                    // null and then replaces it with a new empty list. The getter stays non-null
                    // either way.
                    if (value == null)
                    {
                        _rules = new List<IRuleOption>();
                    }
                }
            }
        }

        /// <summary>
        /// Same null-to-empty pattern, using _UnitLabelOption.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _OptionConverter), false, "_UnitLabelOption")]
        public IUnitLabelOption unitLabel
        {
            get { return _unitLabel; }
            set
            {
                if (_unitLabel != value)
                {
                    if (value == null)
                    {
                        value = new _UnitLabelOption(null, null);
                    }
                    _unitLabel = value;
                }
            }
        }

        /// <summary>
        /// Plugin list handled the same way as rules: it starts empty, and assigning null gives a
        /// new empty list.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _ArrayOptionConverter), false, "_ConfigPluginOption")]
        public List<IConfigPluginOption> plugins
        {
            get { return _plugins; }
            set
            {
                if (_plugins != value)
                {
                    _plugins = value;
                    // As with rules, a null assignment is replaced right after it is stored.
                    if (value == null)
                    {
                        _plugins = new List<IConfigPluginOption>();
                    }
                }
            }
        }
        
        /// <summary>
        /// Non-nullable; the attribute default and the constructor value are both 0.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _NumberConverter), true, 0)]
        public double axisPadding
        {
            get { return _axisPadding; }
            set
            {
                if (_axisPadding != value)
                {
                    _axisPadding = value;
                }
            }
        }

        /// <summary>
        /// Plain string with no null substitution; starts null.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _StringConverter), true)]
        public string labelTemplate
        {
            get { return _labelTemplate; }
            set
            {
                if (_labelTemplate != value)
                {
                    _labelTemplate = value;
                }
            }
        }

        /// <summary>
        /// Starts null in the constructor, and the null-to-empty swap runs only when the value
        /// changes.
        /// </summary>
        [_JsonDeserializerConverter(typeof( _StringConverter), true)]
        public string name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    // Example: with _name null, setting null skips the branch because null != null
                    // is false, so the name stays null. With _name "x", setting null enters the
                    // branch and stores "". So null is only turned into "" when it replaces a
                    // non-null name.
                    if (value == null)
                    {
                        value = "";
                    }
                    _name = value;
                }
            }
        }

        /// <summary>
        /// The JSON element is not passed to the base constructor. The body applies it only after
        /// every field has its default, so deserialized values are not overwritten.
        /// </summary>
        public _AxisOption(JsonElement? option = null, bool? strictMode = null):base(null, strictMode)
        {
            // Every field is set here, including those already null or false by C# default rules,
            // so all defaults can be read in one place.
            _type = AxisType.X;
            this._axisLine = null;
            _position = null;
            _overlappingLabels = null;
            _labels = null;
            this._max = null;
            this._min = null;
            // Nested options start as fresh instances built with null JSON and null strict mode,
            // so each axis owns its own objects and no two axes share them.
            this._format = new _FormatOption(null, null);
            _scale = null;
            this._style = new _StyleOption(null, null);
			this._majorUnit = new _AxisUnitOption(null, null);
            this._minorUnit = new _AxisUnitOption(null, null);
            _dateMode = null;
            _majorTicks = null;
            _minorTicks = null;
            _majorTickSize = null;
            this._majorTickStyle = new _StyleOption(null, null);
            this._minorTickStyle = new _StyleOption(null, null);
            this._majorGrid = false;
            this._minorGrid = false;
            this._majorGridStyle = new _StyleOption(null, null);
            this._minorGridStyle = new _StyleOption(null, null);
            _minorTickSize = null;
            this._lineStyle = new _StyleOption(null, null);
            _origin = null;
            _reversed = null;
            // The list-valued fields (labelAngle, rules, plugins, plots, trackers) all start as
            // new empty lists, so a new axis has no null collections.
            this._labelAngle = new List<double?>();
            _logBase = null;
            _labelAlignment = null;
            this._width = null;
            _height = null;
            _maxWidth = null;
            _maxHeight = null;
            _viewSize = null;
            this._scrollbarVisible = null;
            // Matches the TickMark.Outside that the groupGrid attribute passes.
            _groupGrid = TickMark.Outside;
            this._groupGridStyle = new _StyleOption(null, null);
            _useActualMax = null;
            _useActualMin = null;
            // A new empty list is made for each instance, so adding to one axis's rules never
            // changes another axis.
            this._rules = new List<IRuleOption>();
            this._unitLabel = new _UnitLabelOption(null, null);
            this._plugins = new List<IConfigPluginOption>();
            _axisPadding = 0;
            this._plots = new List<string>();
            this._title = null;
            this._tooltip = null;
            this._textStyle = new _TextStyleOption(null, null);
            this._hoverStyle = new _TextStyleOption(null, null);
            this._labelStyle = new _LabelStyleOption(null, null);
            this._titleStyle = new _LabelStyleOption(null, null);
            this._trackers = new List<ITrackerOption>();
            _labelTemplate = null;
            // Starts null rather than "", because the name setter's null-to-empty swap is not run
            // here.
            _name = null;
            // With no element the object keeps only the defaults above. Otherwise the deserializer
            // receives this instance, the element and the caller's strictMode.
            if (option != null)
            {
                _OptionDeserializer.deserialize(this, option, strictMode);
            }
		}
    }
}
