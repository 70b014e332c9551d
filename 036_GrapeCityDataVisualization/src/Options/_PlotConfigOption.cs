/*
 * Holds a chart's plot-level settings as field-backed properties, each tagged with the converter
 * that reads it from a JSON element and, for some, a validator. Values reach the fields only
 * through the setters. Validated properties first pass the incoming value through their validator
 * and store whatever it returns. Several object and list properties replace null with a freshly
 * built empty option or list. Callers find this type through queryInterface by its exact class
 * name rather than by a cast.
 */
using GrapeCity.DataVisualization.Chart;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Options {
    /// <summary>
    /// Implements IPlotConfigOption entirely through the properties below; the constructor only
    /// forwards the optional JSON element and strict-mode flag to _Option.
    /// </summary>
    public class _PlotConfigOption : _Option, IPlotConfigOption, IQueryInterface {
        /// <summary>
        /// An option filled from the JSON object given, if any.
        /// </summary>
        public _PlotConfigOption(System.Text.Json.JsonElement? option = null, bool? strictMode = null) : base(option, strictMode)
        {
        }


        /// <summary>
        /// No initializer, so the field holds AxisMode's zero value until a setter runs; the
        /// attribute carries AxisMode.Cartesian as its last argument for the JSON path.
        /// </summary>
        AxisMode _axisMode;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(AxisMode), AxisMode.Cartesian)]
        public AxisMode axisMode {
            get => _axisMode;
            set {
                // The inequality guard recurs in every setter here; because nothing else happens
                // on a change, an equal value simply leaves the field as it was, with the same
                // result as assigning it.
                if (_axisMode != value) {
                    _axisMode = value;
                }
            }
        }

        /// <summary>
        /// Tri-state: null means the flag was never given, distinct from an explicit true or false,
        /// and the attribute passes no default for it.
        /// </summary>
        bool? _symbols = null;
        [_JsonDeserializerConverter(typeof(_BooleanConverter), true)]
        public bool? symbols {
            get => _symbols;
            set {
                if (_symbols != value) {
                    _symbols = value;
                }
            }
        }

        /// <summary>
        /// The initializer and the attribute's last argument are both false, so an unset value and
        /// the JSON default agree.
        /// </summary>
        bool _swapAxes = false;
        [_JsonDeserializerConverter(typeof(_BooleanConverter), true, false)]
        public bool swapAxes {
            get => _swapAxes;
            set {
                if (_swapAxes != value) {
                    _swapAxes = value;
                }
            }
        }

        ClippingMode _clippingMode;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(ClippingMode), ClippingMode.None)]
        public ClippingMode clippingMode {
            get => _clippingMode;
            set {
                if (_clippingMode != value) {
                    _clippingMode = value;
                }
            }
        }

        /// <summary>
        /// Null handling for data points uses the ShowNulls enum, and the attribute names Connected
        /// as its last argument.
        /// </summary>
        ShowNulls _showNulls;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(ShowNulls), ShowNulls.Connected)]
        public ShowNulls showNulls {
            get => _showNulls;
            set {
                if (_showNulls != value) {
                    _showNulls = value;
                }
            }
        }

        /// <summary>
        /// NaN handling reuses the ShowNulls enum with the same Connected argument as showNulls, so
        /// the two settings take identical values.
        /// </summary>
        ShowNulls _showNaNs;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(ShowNulls), ShowNulls.Connected)]
        public ShowNulls showNaNs {
            get => _showNaNs;
            set {
                if (_showNaNs != value) {
                    _showNaNs = value;
                }
            }
        }

        /// <summary>
        /// Field starts at LineAspect's zero value; the attribute names LineAspect.Default.
        /// </summary>
        LineAspect _lineAspect;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(LineAspect), LineAspect.Default)]
        public LineAspect lineAspect {
            get => _lineAspect;
            set {
                if (_lineAspect != value) {
                    _lineAspect = value;
                }
            }
        }

        List<IValueOption> _offset;
        [_JsonDeserializerConverter(typeof(_PlotConfigOffsetArrayConverter), false)]
        [Validator(typeof(_PlotConfigOffsetValidator), false)]
        public List<IValueOption> offset {
            get => _offset;
            set {
                // The validator runs before the guard and its return value replaces the input, so
                // the stored list is the validator's output, not necessarily the caller's object.
                // The path string reads "$_PlotConfigOption.offset": the first $ marks
                // interpolation and the second is a literal character.
                value = new _PlotConfigOffsetValidator(false).validate(value, $"${nameof(_PlotConfigOption)}.{nameof(offset)}", this);
                if (_offset != value) {
                    _offset = value;
                }
            }
        }

        /// <summary>
        /// Nullable, and the converter attribute passes null as its default, so an absent radius
        /// stays null.
        /// </summary>
        double? _innerRadius;
        [_JsonDeserializerConverter(typeof(_NumberConverter), false, null)]
        [Validator(typeof(_InnerRadiusValidator), false)]
        public double? innerRadius {
            get => _innerRadius;
            set {
                // The same validate-then-store order as offset, with the path
                // "$_PlotConfigOption.innerRadius".
                value = new _InnerRadiusValidator(false).validate(value, $"${nameof(_PlotConfigOption)}.{nameof(innerRadius)}", this);
                if (_innerRadius != value) {
                    _innerRadius = value;
                }
            }
        }

        /// <summary>
        /// Starts at 360, matching the converter's default argument.
        /// </summary>
        double _sweep = 360;
        [_JsonDeserializerConverter(typeof(_NumberConverter), false, 360)]
        [Validator(typeof(_NumberValidator), false, 0, 360, true)]
        public double sweep {
            get => _sweep;
            set {
                // The validator is given bounds 0 and 360 plus flags; the value it returns, not
                // the raw input, is what the guard compares and stores.
                value = new _NumberValidator(false, 0, 360, true, false).validate(value, $"${nameof(_PlotConfigOption)}.{nameof(sweep)}", this);
                if (_sweep != value) {
                    _sweep = value;
                }
            }
        }

        /// <summary>
        /// Starts at 0, matching the converter's default; no validator runs on this angle.
        /// </summary>
        double _startAngle = 0;
        [_JsonDeserializerConverter(typeof(_NumberConverter), false, 0)]
        public double startAngle {
            get => _startAngle;
            set {
                if (_startAngle != value) {
                    _startAngle = value;
                }
            }
        }

        List<IRuleOption> _rules;
        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), false, "_RuleOption")]
        public List<IRuleOption> rules {
            get => _rules;
            set {
                // On a change the value is stored first and then swapped for an empty list if it
                // was null. Because the guard compares references, setting null while the field is
                // still at its initial null leaves it null, so readers must still handle a null
                // list.
                if (_rules != value) {
                    _rules = value;
                    if (value == null) {
                        _rules = new List<IRuleOption>();
                    }
                }
            }
        }
        
        /// <summary>
        /// Null input is replaced below by a new _DataPointStyleOption built with no JSON, but only
        /// when the field differs from null, so an unset field stays null after a null assignment.
        /// </summary>
        IDataPointStyleOption _style;
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_DataPointStyleOption")]
        public IDataPointStyleOption style {
            get => _style;
            set {
                if (_style != value) {
                    if (value == null) {
                        value = new _DataPointStyleOption(null, null);
                    }
                    _style = value;
                }
            }
        }

        /// <summary>
        /// No substitution or validation: null and any list are stored as given.
        /// </summary>
        List<ITrackerOption> _trackers;
        [_JsonDeserializerConverter(typeof(_TrackerOptionOrNullConverter), true)]
        public List<ITrackerOption> trackers {
            get => _trackers;
            set {
                if(this._trackers != value) {
                    this._trackers = value;
                }
            }
        }

        IDataPointStyleOption _altStyle;
        /// <summary>
        /// Unlike style and hoverStyle, this setter keeps null, and the converter attribute carries
        /// an extra true argument.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_DataPointStyleOption", true)]
        public IDataPointStyleOption altStyle {
            get => _altStyle;
            set {
                if (_altStyle != value) {
                    _altStyle = value;
                }
            }
        }

        ITextStyleOption _textStyle;
        /// <summary>
        /// Same null-to-empty-option rule as style, using a new _TextStyleOption.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_TextStyleOption")]
        public ITextStyleOption textStyle {
            get => _textStyle;
            set {
                if (_textStyle != value) {
                    if (value == null) {
                        value = new _TextStyleOption(null, null);
                    }
                    _textStyle = value;
                }
            }
        }

        /// <summary>
        /// Shares the style type and null rule with style; the two fields hold separate objects.
        /// </summary>
        IDataPointStyleOption _hoverStyle;
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_DataPointStyleOption")]
        public IDataPointStyleOption hoverStyle {
            get => _hoverStyle;
            set {
                if (_hoverStyle != value) {
                    if (value == null) {
                        value = new _DataPointStyleOption(null, null);
                    }
                    _hoverStyle = value;
                }
            }
        }

        List<IPlotConfigTextOption> _text;
        [_JsonDeserializerConverter(typeof(_PlotConfigTextConverter), false)]
        [Validator(typeof(_PlotConfigTextValidator), true)]
        public List<IPlotConfigTextOption> text {
            get => _text;
            set {
                // This validator is constructed with true where offset's uses false; its result
                // replaces value before the comparison.
                value = new _PlotConfigTextValidator(true).validate(value, $"${nameof(_PlotConfigOption)}.{nameof(text)}", this);
                if (_text != value) {
                    _text = value;
                }
            }
        }

        List<IPlotConfigTooltipOption> _tooltip;
        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), false, "_PlotConfigTooltipOption")]
        [Validator(typeof(_PlotConfigTooltipArrayValidator), true)]
        public List<IPlotConfigTooltipOption> tooltip {
            get => _tooltip;
            set {
                // Order matters: the validator sees the raw value, including null, and only
                // afterwards is null turned into an empty list. As with rules, a null assignment
                // while the field is still null changes nothing.
                value = new _PlotConfigTooltipArrayValidator(true).validate(value, $"${nameof(_PlotConfigOption)}.{nameof(tooltip)}", this);
                if (_tooltip != value) {
                    if (value == null) {
                        value = new List<IPlotConfigTooltipOption>();
                    }
                    _tooltip = value;
                }
            }
        }

        /// <summary>
        /// Load and update animations share IAnimationOption but are read by different converters;
        /// neither replaces null.
        /// </summary>
        IAnimationOption _loadAnimation;
        [_JsonDeserializerConverter(typeof(_LoadingAnimationOptionConverter), true)]
        public IAnimationOption loadAnimation {
            get => _loadAnimation;
            set {
                if (_loadAnimation != value) {
                    _loadAnimation = value;
                }
            }
        }

        IAnimationOption _updateAnimation;
        [_JsonDeserializerConverter(typeof(_AnimationOptionConverter), true)]
        public IAnimationOption updateAnimation {
            get => _updateAnimation;
            set {
                if (_updateAnimation != value) {
                    _updateAnimation = value;
                }
            }
        }

        IHoverAnimationOption _hoverAnimation;
        [_JsonDeserializerConverter(typeof(_HoverAnimationOptionConverter), true)]
        [Validator(typeof(_HoverAnimationOptionValidator), true)]
        public IHoverAnimationOption hoverAnimation {
            get => _hoverAnimation;
            set {
                // Validated like text, with path "$_PlotConfigOption.hoverAnimation"; null is
                // stored if the validator returns it.
                value = new _HoverAnimationOptionValidator(true).validate(value, $"${nameof(_PlotConfigOption)}.{nameof(hoverAnimation)}", this);
                if (_hoverAnimation != value) {
                    _hoverAnimation = value;
                }
            }
        }

        List<IOverlayOption> _overlays;
        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), false, "_OverlayOption")]
        public List<IOverlayOption> overlays {
            get => _overlays;
            set {
                // Same store-then-replace-null pattern as rules.
                if (_overlays != value) {
                    _overlays = value;
                    if (value == null) {
                        _overlays = new List<IOverlayOption>();
                    }
                }
            }
        }

        ITextPlotConfigOption _textConfig;
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_TextPlotConfigOption")]
        public ITextPlotConfigOption textConfig {
            get => _textConfig;
            set {
                // Null becomes a new _TextPlotConfigOption built without JSON.
                if (_textConfig != value) {
                    if (value == null) {
                        value = new _TextPlotConfigOption(null, null);
                    }
                    _textConfig = value;
                }
            }
        }

        /// <summary>
        /// Selected and unselected styles both use _SelectionStyleOption and its null-to-empty
        /// rule; each setter creates its own object.
        /// </summary>
        ISelectionStyleOption _selectedStyle;
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_SelectionStyleOption")]
        public ISelectionStyleOption selectedStyle {
            get => _selectedStyle;
            set {
                if (_selectedStyle != value) {
                    if (value == null) {
                        value = new _SelectionStyleOption(null, null);
                    }
                    _selectedStyle = value;
                }
            }
        }

        ISelectionStyleOption _unselectedStyle;
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_SelectionStyleOption")]
        public ISelectionStyleOption unselectedStyle {
            get => _unselectedStyle;
            set {
                if (_unselectedStyle != value) {
                    if (value == null) {
                        value = new _SelectionStyleOption(null, null);
                    }
                    _unselectedStyle = value;
                }
            }
        }

        /// <summary>
        /// Selected and unselected text styles follow textStyle's rule, each getting its own
        /// _TextStyleOption on null.
        /// </summary>
        ITextStyleOption _selectedTextStyle;
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_TextStyleOption")]
        public ITextStyleOption selectedTextStyle {
            get => _selectedTextStyle;
            set {
                if (_selectedTextStyle != value) {
                    if (value == null) {
                        value = new _TextStyleOption(null, null);
                    }
                    _selectedTextStyle = value;
                }
            }
        }

        ITextStyleOption _unselectedTextStyle;
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_TextStyleOption")]
        public ITextStyleOption unselectedTextStyle {
            get => _unselectedTextStyle;
            set {
                if (_unselectedTextStyle != value) {
                    if (value == null) {
                        value = new _TextStyleOption(null, null);
                    }
                    _unselectedTextStyle = value;
                }
            }
        }

        /// <summary>
        /// Nullable with no default in the attribute, so an alignment not given stays null; vAlign
        /// below works the same way.
        /// </summary>
        HAlign? _hAlign;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(HAlign))]
        public HAlign? hAlign {
            get => _hAlign;
            set {
                if (_hAlign != value) {
                    _hAlign = value;
                }
            }
        }

        VAlign? _vAlign;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(VAlign))]
        public VAlign? vAlign {
            get => _vAlign;
            set {
                if (_vAlign != value) {
                    _vAlign = value;
                }
            }
        }

        List<IPaletteItemOption> _palette;
        [_JsonDeserializerConverter(typeof(_PaletteItemOptionsConverter), true)]
        [Validator(typeof(_PaletteItemOptionsValidator), false, false)]
        public List<IPaletteItemOption> palette {
            get => _palette;
            set {
                // Both validator flags are false here; the stored list is whatever validate
                // returns for "$_PlotConfigOption.palette".
                value = new _PaletteItemOptionsValidator(false, false).validate(value, $"${nameof(_PlotConfigOption)}.{nameof(palette)}", this);
                if (_palette != value) {
                    _palette = value;
                }
            }
        }

        List<ISymbolItemOption> _shapes;
        [_JsonDeserializerConverter(typeof(_SymbolShapesConverter), true)]
        [Validator(typeof(_SymbolShapesValidator), false)]
        public List<ISymbolItemOption> shapes {
            get => _shapes;
            set {
                // Validated with flag false, path "$_PlotConfigOption.shapes"; no null
                // substitution follows.
                value = new _SymbolShapesValidator(false).validate(value, $"${nameof(_PlotConfigOption)}.{nameof(shapes)}", this);
                if (_shapes != value) {
                    _shapes = value;
                }
            }
        }

        List<ISeriesStyleOption> _seriesStyles;
        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), false, "_SeriesStyleOption")]
        public List<ISeriesStyleOption> seriesStyles {
            get => _seriesStyles;
            set {
                // Same store-then-replace-null pattern as rules and overlays.
                if (_seriesStyles != value) {
                    _seriesStyles = value;
                    if (value == null) {
                        _seriesStyles = new List<ISeriesStyleOption>();
                    }
                }
            }
        }

        IPlotBarOption _bar;
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_PlotBarOption")]
        public IPlotBarOption bar {
            get => _bar;
            set {
                // Null becomes a new _PlotBarOption built without JSON, subject to the same guard
                // edge case as style.
                if (_bar != value) {
                    if (value == null) {
                        value = new _PlotBarOption(null, null);
                    }
                    _bar = value;
                }
            }
        }

        /// <summary>
        /// Nullable enum with no default argument, so null means no direction was given.
        /// </summary>
        GradientFillDirection? _gradientFillDirection;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(GradientFillDirection))]
        public GradientFillDirection? gradientFillDirection {
            get => _gradientFillDirection;
            set {
                if (_gradientFillDirection != value) {
                    _gradientFillDirection = value;
                }
            }
        }

        List<IConfigPluginOption> _plugins;
        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), false, "_ConfigPluginOption")]
        public List<IConfigPluginOption> plugins {
            get => _plugins;
            set {
                // Same store-then-replace-null pattern as the other option lists.
                if (_plugins != value) {
                    _plugins = value;
                    if (value == null) {
                        _plugins = new List<IConfigPluginOption>();
                    }
                }
            }
        }

        /// <summary>
        /// No substitution: zoom may stay null, unlike the other single-option properties that
        /// build empty options.
        /// </summary>
        IZoomConfigOption _zoom;
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_ZoomConfigOption")]
        public IZoomConfigOption zoom {
            get => _zoom;
            set {
                if (_zoom != value) {
                    _zoom = value;
                }
            }
        }

        /// <summary>
        /// Nullable number with null as the converter default; no validator bounds it.
        /// </summary>
        double? _space;
        [_JsonDeserializerConverter(typeof(_NumberConverter), false, null)]
        public double? space {
            get => _space;
            set {
                if (_space != value) {
                    _space = value;
                }
            }
        }

        /// <summary>
        /// Matching is an exact, case-sensitive string comparison: "_PlotConfigOption" returns
        /// this, while "_plotConfigOption" or any other name returns null. The method is virtual so
        /// a derived class can answer further names.
        /// </summary>
        public virtual IQueryInterface queryInterface(string name) => name == "_PlotConfigOption" ? this : null;
    }
}
