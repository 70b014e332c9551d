/*
 * Defines the option objects for a Sankey plot: a node option and a flow option, each with styles
 * for normal, hover, selected and unselected states, plus a plot configuration that holds one of
 * each. A selection-style option extends the data point style with an adorners flag. Every
 * constructor sets its defaults first and then, only if a JSON element is given, hands the object
 * to _Resolver so resolved values overwrite those defaults. Validated properties (palette,
 * padAngle, width) store whatever their validator returns rather than the raw value.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Runtime.CompilerServices;
    using System.Text.Json;
    using GrapeCity.DataVisualization.Chart;

    public class _SankeyFlowOption : _Option, ISankeyFlowOption
    {
        private IDataPointStyleOption _style;
        private System.Collections.Generic.List<IPaletteItemOption> _palette;
        /// <summary>
        /// Defaults to SankeyColorMode.None, the same value given as the fallback in the converter
        /// attribute above the property.
        /// </summary>
        private SankeyColorMode _colorMode;
        private IDataPointStyleOption _hoverStyle;
        private ISelectionStyleOption _selectedStyle;
        private ISelectionStyleOption _unselectedStyle;

        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_DataPointStyleOption")]
        public IDataPointStyleOption style
        {
            get
            {
                return _style;
            }
            set
            {
                if (_style != value)
                {
                    _style = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_PaletteItemOptionsConverter), true)]
        [Validator(typeof(_PaletteItemOptionsValidator), false, false)]
        public System.Collections.Generic.List<IPaletteItemOption> palette
        {
            get
            {
                return _palette;
            }
            set
            {
                // The validator's return value replaces the incoming list before the comparison,
                // so what is stored is the validated result; the list comparison itself is by
                // reference.
                value = new _PaletteItemOptionsValidator(false, false).validate(value, "palette", this);
                if (_palette != value)
                {
                    _palette = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(SankeyColorMode), SankeyColorMode.None)]
        public SankeyColorMode colorMode
        {
            get
            {
                return _colorMode;
            }
            set
            {
                if (_colorMode != value)
                {
                    _colorMode = value;
                }
            }
        }


        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_DataPointStyleOption")]
        public IDataPointStyleOption hoverStyle
        {
            get
            {
                return _hoverStyle;
            }
            set
            {
                if (_hoverStyle != value)
                {
                    _hoverStyle = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_SelectionStyleOption")]
        public ISelectionStyleOption selectedStyle
        {
            get
            {
                return _selectedStyle;
            }
            set
            {
                if (_selectedStyle != value)
                {
                    _selectedStyle = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_SelectionStyleOption")]
        public ISelectionStyleOption unselectedStyle
        {
            get
            {
                return _unselectedStyle;
            }
            set
            {
                if (_unselectedStyle != value)
                {
                    _unselectedStyle = value;
                }
            }
        }

        public _SankeyFlowOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            _style = null;
            // Unlike the node option, whose palette starts as an empty list, the flow palette
            // starts as null, so readers of flow.palette must handle null.
            _palette = null;
            _colorMode = SankeyColorMode.None;
            _hoverStyle = null;
            _selectedStyle = null;
            _unselectedStyle = null;
            if (option != null)
                _Resolver<_SankeyFlowOption>.resolve(this, option, strictMode);
        }
    }
    public class _SankeyNodeOption : _Option, ISankeyNodeOption
    {
        private IDataPointStyleOption _style;
        private System.Collections.Generic.List<IPaletteItemOption> _palette;
        private IDataPointStyleOption _hoverStyle;
        private ISelectionStyleOption _selectedStyle;
        private ISelectionStyleOption _unselectedStyle;
        /// <summary>
        /// nodeGap, padAngle and width default to 10, 1 and 20 in the constructor, matching the
        /// numbers passed to their converter attributes.
        /// </summary>
        private double _nodeGap;
        private double _padAngle;
        private double _width;
        private IBorderRadiusOption _borderRadius;

        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_DataPointStyleOption")]
        public IDataPointStyleOption style
        {
            get
            {
                return _style;
            }
            set
            {
                if (_style != value)
                {
                    _style = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_PaletteItemOptionsConverter), true)]
        [Validator(typeof(_PaletteItemOptionsValidator), false, false)]
        public System.Collections.Generic.List<IPaletteItemOption> palette
        {
            get
            {
                return _palette;
            }
            set
            {
                value = new _PaletteItemOptionsValidator(false, false).validate(value, "palette", this);
                if (_palette != value)
                {
                    _palette = value;
                }
            }
        }


        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_DataPointStyleOption")]
        public IDataPointStyleOption hoverStyle
        {
            get
            {
                return _hoverStyle;
            }
            set
            {
                if (_hoverStyle != value)
                {
                    _hoverStyle = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_SelectionStyleOption")]
        public ISelectionStyleOption selectedStyle
        {
            get
            {
                return _selectedStyle;
            }
            set
            {
                if (_selectedStyle != value)
                {
                    _selectedStyle = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_SelectionStyleOption")]
        public ISelectionStyleOption unselectedStyle
        {
            get
            {
                return _unselectedStyle;
            }
            set
            {
                if (_unselectedStyle != value)
                {
                    _unselectedStyle = value;
                }
            }
        }


        [_JsonDeserializerConverter(typeof(_NumberConverter), true, 10)]
        public double nodeGap
        {
            get
            {
                return _nodeGap;
            }
            set
            {
                if (_nodeGap != value)
                {
                    _nodeGap = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), true, 1)]
        [Validator(typeof(_NumberValidator), true, 0, null, false)]
        public double padAngle
        {
            get
            {
                return _padAngle;
            }
            set
            {
                // The validator runs before the equality check and its return value is stored, so
                // a value it adjusts is what the getter later returns.
                value = new _NumberValidator(true, 0, null, false, false).validate(value, "padAngle", this);
                if (_padAngle != value)
                {
                    _padAngle = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), true, 20)]
        [Validator(typeof(_SankeyNodeWidthValidator), true)]
        public double width
        {
            get
            {
                return _width;
            }
            set
            {
                // Width goes through its own Sankey-specific validator; as with the other
                // validated setters, the returned value is the one kept.
                value = new _SankeyNodeWidthValidator(true).validate(value, "width", this);
                if (_width != value)
                {
                    _width = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_BorderRadiusOptionConverter), false)]
        public IBorderRadiusOption borderRadius
        {
            get
            {
                return _borderRadius;
            }
            set
            {
                if (_borderRadius != value)
                {
                    _borderRadius = value;
                }
            }
        }

        public _SankeyNodeOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            _style = null;
            // The node palette starts as an empty list, while the flow palette starts as null.
            _palette = new System.Collections.Generic.List<IPaletteItemOption>();
            _hoverStyle = null;
            _selectedStyle = null;
            _unselectedStyle = null;
            _nodeGap = 10;
            _padAngle = 1;
            _width = 20;
            _borderRadius = null;
            if (option != null)
                _Resolver<_SankeyNodeOption>.resolve(this, option, strictMode);
        }
    }

    public class _SankeyPlotConfigOption : _PlotConfigOption, ISankeyPlotConfigOption
    {
        /// <summary>
        /// Starts as null and its setter stores null as given, unlike flow, which is always
        /// replaced with a default object.
        /// </summary>
        private ISankeyNodeOption _node;
        private ISankeyFlowOption _flow;

        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_SankeyNodeOption")]
        public ISankeyNodeOption node
        {
            get
            {
                return _node;
            }
            set
            {
                if (_node != value)
                {
                    _node = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_SankeyFlowOption")]
        public ISankeyFlowOption flow
        {
            get
            {
                return _flow;
            }
            set
            {
                if (_flow != value)
                {
                    // The null check sits inside the inequality branch, which still catches every
                    // null because _flow starts non-null and is never stored as null, so null
                    // always differs from the current value and is swapped for a new default flow
                    // option.
                    if (value == null)
                        value = new _SankeyFlowOption(null, null);
                    _flow = value;
                }
            }
        }

        public _SankeyPlotConfigOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            _node = null;
            // Created up front so flow is never null even when no JSON is resolved.
            _flow = new _SankeyFlowOption(null, null);
            if (option != null)
                _Resolver<_SankeyPlotConfigOption>.resolve(this, option, strictMode);
        }

        /// <summary>
        /// Answers only the exact name "ISankeyPlotConfigOption" with this object; any other name,
        /// including other spellings, is passed to the base class lookup.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == "ISankeyPlotConfigOption")
                return this;
            return base.queryInterface(name);
        }
    }

    public class _SelectionStyleOption : _DataPointStyleOption, ISelectionStyleOption, IInternalSelectionStyleOption
    {
        /// <summary>
        /// Starts false both here and in the constructor, matching the false fallback in the
        /// converter attribute.
        /// </summary>
        private bool _adorners = false;

        [_JsonDeserializerConverter(typeof(_BooleanConverter), true, false)]
        public bool adorners
        {
            get
            {
                return _adorners;
            }
            set
            {
                if (_adorners != value)
                {
                    _adorners = value;
                }
            }
        }

        /// <summary>
        /// These two methods read and write the same field as the adorners property, but the setter
        /// here assigns directly without the change check.
        /// </summary>
        public bool _getAdorners()
        {
            return _adorners;
        }

        public void _setAdorners(bool value)
        {
            _adorners = value;
        }

        public _SelectionStyleOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            // Note the base constructor is called with null, so the JSON element is applied only
            // through the resolver call below, after this default is set.
            this._adorners = false;
            if (option != null)
                _Resolver<_SelectionStyleOption>.resolve(this, option, strictMode);
        }
    }
}
