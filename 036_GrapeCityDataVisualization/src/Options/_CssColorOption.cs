/*
 * Represents a color given as a string, whose type is fixed and whose color passes through a
 * _StringColorValidator on every assignment. The constructor sets color to null and only then
 * passes a supplied JSON element to b.a.
 */
using System;
using System.Text.Json;
namespace GrapeCity.DataVisualization.Options
{
    public class _CssColorOption : _Option, global::GrapeCity.DataVisualization.Options.ICssColorOption, global::GrapeCity.DataVisualization.Options.IColorOption, global::GrapeCity.DataVisualization.Options.IOption
    {
        /// <summary>
        /// The type always comes from casting cy.a(3) to ColorOptionType. The setter has an empty
        /// body, so assignments are discarded.
        /// </summary>
        public global::GrapeCity.DataVisualization.Options.ColorOptionType type
        {
            get
            {
                return (ColorOptionType)cy.a(3);
            }
            set
            {
            }
        }
        private string _color;
        [global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter(typeof(global::GrapeCity.DataVisualization.Chart._StringConverter), true)]
        [global::GrapeCity.DataVisualization.Chart.Validator(typeof(global::GrapeCity.DataVisualization.Chart._StringColorValidator), true, false)]
        public string color
        {
            get
            {
                return this._color;
            }
            set
            {
                // The stored value is the validator's return value rather than the raw assignment.
                // The constructor writes the field directly and bypasses this check.
                value = new global::GrapeCity.DataVisualization.Chart._StringColorValidator(cy.a(1) != 0, cy.a(0) != 0, cy.a(0) != 0).validate(value, "color", this);
                if (color != value) this._color = value;
            }
        }
        public _CssColorOption(Nullable<JsonElement> option = null, Nullable<bool> strictMode = null) : base(default(Nullable<JsonElement>), strictMode)
        {
            this._color = null;
            if (option.HasValue) b.a<_CssColorOption>(this, option, strictMode);
        }
    }
}
