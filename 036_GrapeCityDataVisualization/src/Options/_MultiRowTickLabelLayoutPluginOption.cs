/*
 * Configures a multi-row tick label layout plugin through one integer, row, which starts at 2. The
 * base gets null and the JSON element is read here with this class's type argument, so row can be
 * filled from it.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Represents the options used to configure multi-row tick label layout plugin.
    /// </summary>
    public class _MultiRowTickLabelLayoutPluginOption : _Option, IMultiRowTickLabelLayoutPluginOption
    {
        /// <summary>
        /// Initializes a new instance of the _MultiRowTickLabelLayoutPluginOption class.
        /// </summary>
        public _MultiRowTickLabelLayoutPluginOption(JsonElement? option = null, bool? strictMode = null)
            : base(null, strictMode)
        {
            if (option != null)
            {
                _OptionJsonReader._readJsonObject<_MultiRowTickLabelLayoutPluginOption>(this, option, strictMode);
            }
        }

        #region #row:number(2)
        [_JsonDeserializerConverter(typeof(_IntegerConverter), false, 2)]
        [Validator(typeof(_IntegerValidator), false, 2, 0, null)]
        public int row
        {
            get
            {
                return this.rowField;
            }
            set
            {
                // Each assignment goes through an _IntegerValidator built with the same arguments
                // as the Validator attribute above; the value it returns, not the raw input, is
                // what gets compared and stored.
                value = new _IntegerValidator(false, 2, 0, null).validate(value, "row", this);
                if (this.rowField != value)
                {
                    this.rowField = value;
                }
            }
        }

        private int rowField =2;
        #endregion
    }
}
