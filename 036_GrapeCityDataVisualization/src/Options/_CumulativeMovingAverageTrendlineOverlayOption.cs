/*
 * Describes a trendline overlay with a fixed type string and an optional period that passes
 * through a _NumberOrNullValidator on assignment. __type is inherited from
 * _TrendlineOverlayOption. Because the type setter is empty, reads return the string set in the
 * constructor unless other code writes __type. Defaults are set before a supplied JSON element
 * reaches b.a.
 */
using System;
using System.Text.Json;
namespace GrapeCity.DataVisualization.Options
{
    public class _CumulativeMovingAverageTrendlineOverlayOption : _TrendlineOverlayOption, global::GrapeCity.DataVisualization.Options.ICumulativeMovingAverageTrendlineOverlayOption, global::GrapeCity.DataVisualization.Options.ITrendlineOverlayOption, global::GrapeCity.DataVisualization.Options.IOverlayOption, global::GrapeCity.DataVisualization.Options.IOption
    {
        [global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter(typeof(global::GrapeCity.DataVisualization.Chart._StringConverter), true)]
        public override string type
        {
            get
            {
                return __type;
            }
            set
            {
            }
        }
        /// <summary>
        /// Null means no period is set, and the constructor starts it there. The setter's nullable
        /// comparison treats two nulls as equal, so assigning null over null changes nothing.
        /// </summary>
        private double? _period;
        [global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter(typeof(global::GrapeCity.DataVisualization.Chart._NumberConverter), true, null, true)]
        [global::GrapeCity.DataVisualization.Chart.Validator(typeof(global::GrapeCity.DataVisualization.Chart._NumberOrNullValidator), true, 2, null, false, true)]
        public double? period
        {
            get
            {
                return _period;
            }
            set
            {
                // What is stored is the validator's return value, not the value the caller passed.
                value = new global::GrapeCity.DataVisualization.Chart._NumberOrNullValidator(cy.a(1) != 0, cy.a(3), null, cy.a(0) != 0, cy.a(1) != 0, cy.a(0) != 0, cy.a(0) != 0).validate(value, "period", this);
                if (_period != value) _period = value;
            }
        }
        public _CumulativeMovingAverageTrendlineOverlayOption(Nullable<JsonElement> option = null, Nullable<bool> strictMode = null) : base(default(Nullable<JsonElement>), strictMode)
        {
            // Written before b.a runs, so the type is already in place for anything b.a does with
            // this instance.
            __type = "cumulativeMovingAverageTrendline";
            _period = null;
            if (option.HasValue) b.a<_CumulativeMovingAverageTrendlineOverlayOption>(this, option, strictMode);
        }
    }
}
