using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    //<summary>
    //Represent the `PlotAreaLayout` option class in chart settings.
    //</summary>
    public class _PlotAreaLayoutOption : _Option, IPlotAreaLayoutOption
    {
        //<summary>
        //Holds the value of `rowHeights` option.
        //</summary>
        private List<IValueOption> hr;

        //<summary>
        //Holds the value of `columnWidths` option.
        //</summary>
        private List<IValueOption> hs;

        //<summary>
        //Gets or sets the widths of columns in the table.
        //</summary>
        [_JsonDeserializerConverter(typeof(_ValueOptionPixelStarConverter), false)]
        [Validator(typeof(_ValueOptionPixelStarValidator), false)]
        public List<IValueOption> columnWidths
        {
            get { return hs; }
            set
            {
                value = new _ValueOptionPixelStarValidator().validate(value, nameof(columnWidths), this);
                if (hs != value)
                {
                    hs = value;
                }
            }
        }

        //<summary>
        //Gets or sets the heights of rows in the table.
        //</summary>
        [_JsonDeserializerConverter(typeof(_ValueOptionPixelStarConverter), false)]
        [Validator(typeof(_ValueOptionPixelStarValidator), false)]
        public List<IValueOption> rowHeights
        {
            get { return hr; }
            set
            {
                value = new _ValueOptionPixelStarValidator().validate(value, nameof(rowHeights), this);
                if (hr != value)
                {
                    hr = value;
                }
            }
        }

        //<summary>
        //Initializes a new instance of the `_PlotAreaLayoutOption` class.
        //</summary>
        //<param name='option'>The original JSON option.</param>
        //<param name='strictMode'>Indicates if the the strict mode is enabled. If the value of this parameter is undefined, use the strict mode of the parent object; if the parent object is undefined, disable the strict mode.</param>
        public _PlotAreaLayoutOption(JsonElement? option = default, bool? strictMode = default) : base(default, strictMode)
        {
            hs = new List<IValueOption>();
            hr = new List<IValueOption>();
            if (option != null)
            {
                _BinOptionConverter.fillOptions(this, option.Value, strictMode);
            }
        }
    }
}
