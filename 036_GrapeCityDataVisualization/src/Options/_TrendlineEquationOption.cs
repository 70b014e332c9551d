/*
 * Extends the trendline text option with the settings of a trendline's equation label: its text, a
 * style object, and nullable left and top numbers. ITrendlineEquationOption is declared partial
 * and empty here, and the class implements it alongside the _TrendlineTextOption base. Defaults
 * are set first in the constructor, and FromJson then applies any JSON element that was given.
 */
#nullable enable
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;


namespace GrapeCity.DataVisualization.Options
{
    #region TrendlineEquation

    /// <summary>
    /// Represents the trendline equation option.
    /// </summary>
    public partial interface ITrendlineEquationOption
    {
    }

    /// <summary>
    /// Represents the trendline equation option.
    /// </summary>
    public class _TrendlineEquationOption : _TrendlineTextOption, ITrendlineEquationOption
    {
        #region fields

        private string? _equationText;
        private IStyleOption? _style;
        /// <summary>
        /// These two fields have no access modifier, so they are private by default, like the
        /// fields above.
        /// </summary>
        double? _left;
        double? _top;

        #endregion

        #region properties

        /// <summary>
        /// Equations text.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string? equationText
        {
            get { return this._equationText; }
            set
            {
                if (this._equationText != value)
                    this._equationText = value;
            }
        }

        [_JsonDeserializerConverter(typeof(_OptionConverter), true, nameof(_StyleOption), false, false, ErrorCode.StyleRequired)]
        public IStyleOption? style
        {
            get { return this._style; }
            set
            {
                if (this._style != value)
                    this._style = value;
            }
        }

        /// <summary>
        /// left and top accept any number or null, because no validator or range check runs on
        /// them.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        public double? left
        {
            get { return this._left; }
            set
            {
                if (this._left != value)
                    this._left = value;
            }
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        public double? top
        {
            get { return this._top; }
            set
            {
                if (this._top != value)
                    this._top = value;
            }
        }

        #endregion
        /// <summary>
        /// The base _TrendlineTextOption receives null instead of option, so parsing happens once
        /// here, after the defaults below are in place.
        /// </summary>
        public _TrendlineEquationOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            this.equationText = null;
            // Style starts as a new _StyleOption rather than null, so an equation built without
            // JSON still has a style object; FromJson runs after this assignment.
            this.style = new _StyleOption();
            this.left = null;
            this.top = null;

            if (option != null)
                this.FromJson(option.Value, strictMode);
        }
    }
    #endregion
}
