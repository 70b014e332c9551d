/*
 * Holds a bar plot's settings: four shape ratios, an overlap value, a list of bar groups, a
 * connector-line flag and style, and a waterfall setting. Each numeric setter passes the new value
 * through a _NumberOrNullValidator and stores what it returns, so the check runs on every
 * assignment and not only on load. The constructor resets every backing field to its default. If a
 * JsonElement is given, it then hands the instance to Helper.deserialize with the strict-mode
 * flag, and the attribute on each property selects its converter.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _PlotBarOption : _Option, IPlotBarOption, IOption
    {
        [_JsonDeserializerConverter(typeof(_NumberConverter), args: new object[] { true })]
        [Validator(typeof(_NumberOrNullValidator), new object[] { false, 0, 1, true })]
        public double? bottomWidth
        {
            get => _bottomWidth;
            set
            {
                // The validator's return value is stored, not the raw input. The property name and
                // owner are passed so the validator can report against this option.
                value = new _NumberOrNullValidator(false, 0, 1, true, false, false, false).validate(value, nameof(bottomWidth), this);
                if (_bottomWidth != value)
                {
                    _bottomWidth = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), args: new object[] { true })]
        [Validator(typeof(_NumberOrNullValidator), new object[] { false, 0, 1, true })]
        public double? topWidth
        {
            get => _topWidth;
            set
            {
                value = new _NumberOrNullValidator(false, 0, 1, true, false, false, false).validate(value, nameof(topWidth), this);
                if (_topWidth != value)
                {
                    _topWidth = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), args: new object[] { true })]
        [Validator(typeof(_NumberOrNullValidator), new object[] { false, 0, 1, true })]
        public double? neckHeight
        {
            get => _neckHeight;
            set
            {
                value = new _NumberOrNullValidator(false, 0, 1, true, false, false, false).validate(value, nameof(neckHeight), this);
                if (_neckHeight != value)
                {
                    _neckHeight = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), args: new object[] { true })]
        [Validator(typeof(_NumberOrNullValidator), new object[] { false, 0, 1, true })]
        public double? width
        {
            get => _width;
            set
            {
                // The arguments in the Validator attribute match the ones in this constructor call
                // for every numeric property here, so a change to one should be made to both.
                value = new _NumberOrNullValidator(false, 0, 1, true, false, false, false).validate(value, nameof(width), this);
                if (_width != value)
                {
                    _width = value;
                }
            }
        }

        private double? _bottomWidth = null;
        
        private double? _topWidth = null;
        
        private double? _neckHeight = null;
        
        private double? _width = null;
        
        [_JsonDeserializerConverter(typeof(_NumberConverter), args: new object[] { true })]
        [Validator(typeof(_NumberOrNullValidator), new object[] { false, -1, 1, true })]
        public double? overlap
        {
            get => _overlap;
            set
            {
                // The second validator argument is -1 here, where the four ratio properties above
                // use 0.
                value = new _NumberOrNullValidator(false, -1, 1, true, false, false, false).validate(value, nameof(overlap), this);
                if (_overlap != value)
                {
                    _overlap = value;
                }
            }
        }

        private double? _overlap;

        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), args: new object[] { false, "_BarGroupOption" })]
        public List<IBarGroupOption> groups
        {
            get => _groups;
            set
            {
                // Assigning null while a list is held first stores null and then swaps in a new
                // empty list. Because the constructor also starts with an empty list, groups does
                // not read as null through this setter.
                if (_groups != value)
                {
                    _groups = value;
                    if (value == null)
                    {
                        _groups = new List<IBarGroupOption>();
                    }
                }
            }
        }

        private List<IBarGroupOption> _groups = null;

        [_JsonDeserializerConverter(typeof(_BooleanConverter), args: new object[] { true, false })]
        public bool connectorLines
        {
            get => _connectorLines;
            set
            {
                if (_connectorLines != value)
                {
                    _connectorLines = value;
                }
            }
        }

        private bool _connectorLines = false;

        [_JsonDeserializerConverter(typeof(_OptionConverter), args: new object[] { true, "_StyleOption", false, false, ErrorCode.StyleRequired })]
        public IStyleOption connectorLineStyle
        {
            get => _connectorLineStyle;
            set
            {
                // Null becomes a new default _StyleOption only when a style is already held. On a
                // new instance the field is null, so assigning null fails the inequality check and
                // the property stays null.
                if (_connectorLineStyle != value)
                {
                    if (value == null)
                    {
                        value = new _StyleOption();
                    }
                    _connectorLineStyle = value;
                }
            }
        }

        private IStyleOption _connectorLineStyle = null;

        [_JsonDeserializerConverter(typeof(_OptionConverter), args: new object[] { false, "_WaterfallOption", false, true })]
        public IWaterfallOption waterfall
        {
            get => _waterfall;
            set
            {
                if (_waterfall != value)
                {
                    _waterfall = value;
                }
            }
        }

        private IWaterfallOption _waterfall = null;

        /// <summary>
        /// The base receives null instead of option, so parsing happens here after the defaults are
        /// set. If the resets ran after deserialize, they would overwrite the parsed values.
        /// </summary>
        public _PlotBarOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            _bottomWidth = null;
            _topWidth = null;
            _neckHeight = null;
            _width = null;
            _overlap = null;
            // Starting groups as an empty list lets callers add to it at once.
            _groups = new List<IBarGroupOption>();
            _connectorLines = false;
            // connectorLineStyle starts as null, not as a default _StyleOption, so callers must
            // handle a null style until one is assigned.
            _connectorLineStyle = null;
            _waterfall = null;

            // Without an option element, the instance keeps the defaults set above.
            if (option.HasValue)
            {
                Helper.deserialize<_PlotBarOption>(this, option, strictMode);
            }
        }
    }
}
