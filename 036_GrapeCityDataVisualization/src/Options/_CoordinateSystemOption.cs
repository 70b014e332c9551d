/*
 * Holds plots as a list of strings, plus a layoutMode string. The constructor writes an empty list
 * and a null layoutMode straight into the fields. It then hands any JSON element to
 * _Option.expand. The plots setter stores what _NameArrayOptionValidator returns, while layoutMode
 * takes any value unchecked.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _CoordinateSystemOption : _Option, ICoordinateSystemOption, IOption
    {
        private List<string> _plots;
        [_JsonDeserializerConverter(typeof(_NameArrayOptionConverter), new object[] { true })]
        [Validator(typeof(_NameArrayOptionValidator), new object[] { false })]
        public List<string> plots
        {
            get
            {
                return this._plots;
            }
            set
            {
                // The validator's result for "plots" replaces the argument before the comparison,
                // so the stored list is whatever validate returns.
                value = new _NameArrayOptionValidator(false).validate(value, "plots", this)!;
                if (this._plots != value)
                {
                    this._plots = value;
                }
            }
        }

        private string _layoutMode;
        [_JsonDeserializerConverter(typeof(_StringConverter), new object[] { true })]
        public string layoutMode
        {
            get
            {
                return this._layoutMode;
            }
            set
            {
                // No default is substituted. Null is accepted, and with the constructor's null
                // start, layoutMode stays null until it is set.
                if (this._layoutMode == null || this._layoutMode != value)
                {
                    this._layoutMode = value;
                }
            }
        }

        public _CoordinateSystemOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            this._plots = new List<string>();
            this._layoutMode = null;
            if (option.HasValue)
            {
                _Option.expand(this, option, strictMode);
            }
        }
    }
}
