/*
 * Holds a chart's top-level configuration as option objects, lists of options and a few plain
 * values. The constructor first writes a default into every field, mostly new option objects plus
 * a palette built from the default colors. Only then does it pass the JSON element, when one is
 * given, to _Option.expand. Most object setters swap null for a new default instance. The palette,
 * plotAreas and shapes setters first run the value through a validator and keep what it returns.
 * Each property carries attributes naming the converter type and arguments tied to it.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _ConfigOption : _Option, IConfigOption, IOption
    {
        /// <summary>
        /// Starts null because the constructor writes the field directly, so the getter returns
        /// null until header is assigned.
        /// </summary>
        private IHeaderOption _header = default!;
        [_JsonDeserializerConverter(typeof(_OptionConverter), new object[] { false, "_HeaderOption" })]
        public IHeaderOption header
        {
            get
            {
                return this._header;
            }
            set
            {
                // Interfaces compare by reference here, so assigning the same instance again does
                // nothing. Null becomes a new _HeaderOption only when the field is not already
                // null. Assigning null while the field is null leaves it null, since null != null
                // is false.
                if (this._header != value)
                {
                    if (value == null)
                    {
                        value = new _HeaderOption();
                    }
                    this._header = value;
                }
            }
        }

        /// <summary>
        /// Like _header, this field begins null, and its setter follows the same null rule.
        /// </summary>
        private IFooterOption _footer = default!;
        [_JsonDeserializerConverter(typeof(_OptionConverter), new object[] { false, "_FooterOption" })]
        public IFooterOption footer
        {
            get
            {
                return this._footer;
            }
            set
            {
                if (this._footer != value)
                {
                    if (value == null)
                    {
                        value = new _FooterOption();
                    }
                    this._footer = value;
                }
            }
        }

        /// <summary>
        /// Filled by _buildDefaultPalette in the constructor, so each instance gets its own list of
        /// palette items.
        /// </summary>
        private List<IPaletteItemOption> _palette = default!;
        [_JsonDeserializerConverter(typeof(_PaletteItemOptionsConverter), new object[] { true })]
        [Validator(typeof(_PaletteItemOptionsValidator), new object[] { false })]
        public List<IPaletteItemOption> palette
        {
            get
            {
                return this._palette;
            }
            set
            {
                // The validator's return value replaces the argument, so the comparison and the
                // stored list both use whatever validate hands back for "palette", not the
                // caller's list.
                value = new _PaletteItemOptionsValidator(false, true).validate(value, "palette", this)!;
                if (this._palette != value)
                {
                    this._palette = value;
                }
            }
        }

        private List<IPlotAreaOption> _plotAreas = default!;
        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), new object[] { false, "_PlotAreaOption" })]
        [Validator(typeof(_PlotAreasValidator), new object[] { true })]
        public List<IPlotAreaOption> plotAreas
        {
            get
            {
                return this._plotAreas;
            }
            set
            {
                // Validation runs first. A null result is then turned into a new empty list, as
                // long as the current list is not null, which holds from construction on.
                value = new _PlotAreasValidator(true).validate(value, "plotAreas", this);
                if (this._plotAreas != value)
                {
                    if (value == null)
                    {
                        value = new List<IPlotAreaOption>();
                    }
                    this._plotAreas = value;
                }
            }
        }

        private IPlotAreaLayoutOption _plotAreaLayout = default!;
        [_JsonDeserializerConverter(typeof(_OptionConverter), new object[] { false, "_PlotAreaLayoutOption" })]
        public IPlotAreaLayoutOption plotAreaLayout
        {
            get
            {
                return this._plotAreaLayout;
            }
            set
            {
                if (this._plotAreaLayout != value)
                {
                    if (value == null)
                    {
                        value = new _PlotAreaLayoutOption();
                    }
                    this._plotAreaLayout = value;
                }
            }
        }

        /// <summary>
        /// Unlike style, this setter keeps null and the constructor leaves the field null, so
        /// readers must handle a missing dvStyle.
        /// </summary>
        private IStyleOption _dvStyle = default!;
        [_JsonDeserializerConverter(typeof(_OptionConverter), new object[] { true, "_StyleOption", false, false, ErrorCode.StyleRequired })]
        public IStyleOption dvStyle
        {
            get
            {
                return this._dvStyle;
            }
            set
            {
                if (this._dvStyle != value)
                {
                    this._dvStyle = value;
                }
            }
        }

        private IGlobalLegendOption _legend = default!;
        [_JsonDeserializerConverter(typeof(_OptionConverter), new object[] { false, "_GlobalLegendOption" })]
        public IGlobalLegendOption legend
        {
            get
            {
                return this._legend;
            }
            set
            {
                if (this._legend != value)
                {
                    if (value == null)
                    {
                        value = new _GlobalLegendOption();
                    }
                    this._legend = value;
                }
            }
        }

        private List<ISymbolItemOption> _shapes = default!;
        [_JsonDeserializerConverter(typeof(_SymbolShapesConverter), new object[] { true })]
        [Validator(typeof(_SymbolShapesValidator), new object[] { false })]
        public List<ISymbolItemOption> shapes
        {
            get
            {
                return this._shapes;
            }
            set
            {
                value = new _SymbolShapesValidator(false).validate(value, "shapes", this)!;
                if (this._shapes != value)
                {
                    this._shapes = value;
                }
            }
        }

        /// <summary>
        /// This is a value type, so the comparison is by value. The converter attribute also
        /// carries SelectionMode.None, the same value the constructor assigns.
        /// </summary>
        private SelectionMode _selectionMode = default!;
        [_JsonDeserializerConverter(typeof(_EnumConverter), new object[] { true, typeof(SelectionMode), SelectionMode.None })]
        public SelectionMode selectionMode
        {
            get
            {
                return this._selectionMode;
            }
            set
            {
                if (this._selectionMode != value)
                {
                    this._selectionMode = value;
                }
            }
        }

        private ISelectionStyleOption _selectedStyle = default!;
        [_JsonDeserializerConverter(typeof(_OptionConverter), new object[] { false, "_SelectionStyleOption" })]
        public ISelectionStyleOption selectedStyle
        {
            get
            {
                return this._selectedStyle;
            }
            set
            {
                if (this._selectedStyle != value)
                {
                    if (value == null)
                    {
                        value = new _SelectionStyleOption();
                    }
                    this._selectedStyle = value;
                }
            }
        }

        private ISelectionStyleOption _unselectedStyle = default!;
        [_JsonDeserializerConverter(typeof(_OptionConverter), new object[] { false, "_SelectionStyleOption" })]
        public ISelectionStyleOption unselectedStyle
        {
            get
            {
                return this._unselectedStyle;
            }
            set
            {
                // The null test only matters when both sides are null. Any value, null included,
                // is stored as given, with no default substituted, unlike selectedStyle.
                if (this._unselectedStyle == null || this._unselectedStyle != value)
                {
                    this._unselectedStyle = value;
                    return;
                }
            }
        }

        private ITextStyleOption _selectedTextStyle = default!;
        [_JsonDeserializerConverter(typeof(_OptionConverter), new object[] { false, "_TextStyleOption" })]
        public ITextStyleOption selectedTextStyle
        {
            get
            {
                return this._selectedTextStyle;
            }
            set
            {
                if (this._selectedTextStyle != value)
                {
                    if (value == null)
                    {
                        value = new _TextStyleOption();
                    }
                    this._selectedTextStyle = value;
                }
            }
        }

        private ITextStyleOption _unselectedTextStyle = default!;
        [_JsonDeserializerConverter(typeof(_OptionConverter), new object[] { false, "_TextStyleOption" })]
        public ITextStyleOption unselectedTextStyle
        {
            get
            {
                return this._unselectedTextStyle;
            }
            set
            {
                if (this._unselectedTextStyle != value)
                {
                    if (value == null)
                    {
                        value = new _TextStyleOption();
                    }
                    this._unselectedTextStyle = value;
                }
            }
        }

        private IStyleOption _style = default!;
        /// <summary>
        /// style and dvStyle share the same converter arguments, but only this setter turns null
        /// into a new _StyleOption.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_OptionConverter), new object[] { true, "_StyleOption", false, false, ErrorCode.StyleRequired })]
        public IStyleOption style
        {
            get
            {
                return this._style;
            }
            set
            {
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

        private ITextStyleOption _textStyle = default!;
        [_JsonDeserializerConverter(typeof(_OptionConverter), new object[] { false, "_TextStyleOption" })]
        public ITextStyleOption textStyle
        {
            get
            {
                return this._textStyle;
            }
            set
            {
                // Because of the extra null test, assigning null while the field is null still
                // yields a fresh _TextStyleOption, so this property cannot be left null through
                // its setter.
                if (this._textStyle == null || this._textStyle != value)
                {
                    if (value == null)
                    {
                        value = new _TextStyleOption();
                    }
                    this._textStyle = value;
                }
            }
        }

        private IBarOption _bar = default!;
        [_JsonDeserializerConverter(typeof(_OptionConverter), new object[] { false, "_BarOption" })]
        public IBarOption bar
        {
            get
            {
                return this._bar;
            }
            set
            {
                if (this._bar != value)
                {
                    if (value == null)
                    {
                        value = new _BarOption();
                    }
                    this._bar = value;
                }
            }
        }

        /// <summary>
        /// Nullable, with no default object: null is a valid stored value and is what the
        /// constructor sets.
        /// </summary>
        private IPaddingOption? _padding;
        [_JsonDeserializerConverter(typeof(_PaddingOptionConverter), new object[] { false })]
        public IPaddingOption? padding
        {
            get
            {
                return this._padding;
            }
            set
            {
                if (this._padding != value)
                {
                    this._padding = value;
                }
            }
        }

        private List<IConfigPluginOption> _plugins = default!;
        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), new object[] { false, "_ConfigPluginOption" })]
        public List<IConfigPluginOption> plugins
        {
            get
            {
                return this._plugins;
            }
            set
            {
                // Null is checked before the reference comparison, so every null assignment
                // replaces the list with a new empty one, even when the current list is already
                // empty.
                if (value == null)
                {
                    this._plugins = new List<IConfigPluginOption>();
                }
                else
                {
                    if (this._plugins != value)
                    {
                        this._plugins = value;
                    }
                }
            }
        }

        /// <summary>
        /// The base constructor receives null rather than option, so the JSON is applied only by
        /// the expand call at the end, after every field below holds its default.
        /// </summary>
        public _ConfigOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            // Fields are written directly, bypassing the setters, so no validator or null
            // substitution runs here. That is why header, footer, dvStyle and padding start null.
            this._header = null!;
            this._footer = null!;
            this._palette = this._buildDefaultPalette();
            this._plotAreas = new List<IPlotAreaOption>();
            this._plotAreaLayout = new _PlotAreaLayoutOption();
            this._dvStyle = null!;
            this._legend = new _GlobalLegendOption();
            this._selectionMode = SelectionMode.None;
            this._selectedStyle = new _SelectionStyleOption();
            this._unselectedStyle = new _SelectionStyleOption();
            this._selectedTextStyle = new _TextStyleOption();
            this._unselectedTextStyle = new _TextStyleOption();
            this._style = new _StyleOption();
            this._textStyle = new _TextStyleOption();
            this._bar = new _BarOption();
            this._padding = null!;
            this._shapes = new List<ISymbolItemOption>();
            this._plugins = new List<IConfigPluginOption>();
            // With no JSON element, the instance keeps exactly these defaults.
            if (option.HasValue)
            {
                _Option.expand(this, option, strictMode);
            }
        }

        /// <summary>
        /// Builds one palette item for each color of the palette named "default", each with type
        /// Common and default data. Every call creates a new list and new items.
        /// </summary>
        private List<IPaletteItemOption> _buildDefaultPalette()
        {
            var colors = PaletteColorUtility.getPaletteColors("default")!;
            var palette = new List<IPaletteItemOption>();
            foreach (var color in colors)
            {
                var option = new _PaletteItemOption(null);
                option.type = PaletteItemType.Common;
                // The color string is parsed into a native color and written back to CSS, and the
                // color option is then built from that CSS text.
                option.color = _ColorOptionFactory._buildCssColorOptionFromCss(_NativeColorFactory._buildNativeColorFromCss(color)._toCss());
                option.data = default!;
                palette.push(option);
            }
            return palette;
        }
    }
}
