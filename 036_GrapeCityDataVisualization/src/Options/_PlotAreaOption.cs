using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    //<summary>
    //Represent the `PlotArea` option class in chart settings.
    //</summary>
    public class _PlotAreaOption : _Option, IPlotAreaOption, IPlotAreaCustomOption, Chart.IQueryInterface
    {
        //<summary>
        //Holds the value of `row` option.
        //</summary>
        private int? gv;

        //<summary>
        //Holds the value of `column` option.
        //</summary>
        private int? ht;

        //<summary>
        //Holds the value of `axes` option.
        //</summary>
        private List<IAxisOption> hu;

        //<summary>
        //Holds the value of `legend` option.
        //</summary>
        private IGlobalLegendOption cx;

        //<summary>
        //Holds the value of `legends` option.
        //</summary>
        private List<ILegendOption> hv;

        //<summary>
        //Holds the value of `plotAreaStyle` option.
        //</summary>
        private IStyleOption hw;

        //<summary>
        //Holds the value of `innerPlotAreaStyle` option.
        //</summary>
        private IStyleOption hx;

        //<summary>
        //Holds the value of `padding` option.
        //</summary>
        private IPaddingOption de;

        //<summary>
        //Holds the value of `style` option.
        //</summary>
        private IStyleOption m;

        //<summary>
        //Holds the value of `textStyle` option.
        //</summary>
        private ITextStyleOption aa;

        //<summary>
        //Holds the value of `coordinateSystems` option.
        //</summary>
        private List<ICoordinateSystemOption> hy;

        //<summary>
        //Holds the value of `plugins` option.
        //</summary>
        private List<IConfigPluginOption> bj;

        //<summary>
        //Holds the value of `plotsMargin` option.
        //</summary>
        private IMarginOption hz;

        //<summary>
        //Holds the value of `innerMinSize` option.
        //</summary>
        private ISizeOption ia;

        //<summary>
        //Gets or sets the row index of the plot area.
        //</summary>
        [_JsonDeserializerConverter(typeof(_NumberConverter), true, null, true)]
        [Validator(typeof(_IntegerOrNullValidator), true, null, 0, null)]
        public int? row
        {
            get { return gv; }
            set
            {
                value = new _IntegerOrNullValidator(true, null, 0, null, false).validate(value, nameof(row), this);
                if (gv != value)
                {
                    gv = value;
                }
            }
        }

        //<summary>
        //Gets or sets the column index of the plot area.
        //</summary>
        [_JsonDeserializerConverter(typeof(_NumberConverter), true, null, true)]
        [Validator(typeof(_IntegerOrNullValidator), true, null, 0, null)]
        public int? column
        {
            get { return ht; }
            set
            {
                value = new _IntegerOrNullValidator(true, null, 0, null, false).validate(value, nameof(column), this);
                if (ht != value)
                {
                    ht = value;
                }

            }
        }

        //<summary>
        //Gets or sets the axes for the current plot area in the chart.
        //</summary>
        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), false, "_AxisOption")]
        public List<IAxisOption> axes
        {
            get { return hu; }
            set
            {
                if (hu == null)
                {
                    hu = new List<IAxisOption>();
                }
                if (value != null && hu != value)
                {
                    hu = value;
                }
            }
        }

        //<summary>
        //Gets or sets the global legend in the chart.
        //</summary>
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_GlobalLegendOption")]
        public IGlobalLegendOption legend
        {
            get { return cx; }
            set
            {
                if (cx != value)
                {
                    if (value == null)
                    {
                        value = new _GlobalLegendOption(option: default, strictMode: default);
                    }
                    cx = value;
                }
            }
        }

        //<summary>
        //Gets or sets the secondary legend in the chart.
        //</summary>
        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), false, "_LegendOption")]
        public List<ILegendOption> legends
        {
            get { return hv; }
            set
            {
                if (hv == null)
                {
                    hv = new List<ILegendOption>();
                }
                if (value != null && hv != value)
                {
                    hv = value;
                }
            }
        }

        //<summary>
        //Gets or sets the border and fill pattern of the plot area.
        //</summary>
        [_JsonDeserializerConverter(typeof(_OptionConverter), true, "_StyleOption", false, false, ErrorCode.StyleRequired)]
        public IStyleOption plotAreaStyle
        {
            get
            {
                return hw;
            }
            set
            {
                if (hw != value)
                {
                    hw = value;
                }
            }
        }

        //<summary>
        //Gets or sets the border and fill pattern of the plot area inner area.
        //</summary>
        [_JsonDeserializerConverter(typeof(_OptionConverter), true, "_StyleOption", false, false, ErrorCode.StyleRequired)]
        public IStyleOption innerPlotAreaStyle
        {
            get
            {
                return hx;
            }
            set
            {
                if (hx != value)
                {
                    hx = value;
                }
            }
        }

        //<summary>
        //Gets or sets the padding of the plot area.
        //</summary>
        [_JsonDeserializerConverter(typeof(_PaddingOptionConverter), false)]
        public IPaddingOption padding
        {
            get
            {
                return de;
            }
            set
            {
                if (de != value)
                {
                    de = value;
                }
            }
        }

        //<summary>
        //Gets or sets the border and fill pattern of the plot area, its axes and secondary legends.
        //</summary>
        [_JsonDeserializerConverter(typeof(_OptionConverter), true, "_StyleOption", false, false, ErrorCode.StyleRequired)]
        public IStyleOption style
        {
            get
            {
                return m;
            }
            set
            {
                if (m != value)
                {
                    if (value == null)
                    {
                        value = new _StyleOption(option: default, strictMode: default);
                    }
                    m = value;
                }
            }
        }

        //<summary>
        //Gets or sets the text style of the plot area, its axes and secondary legends.
        //</summary>
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_TextStyleOption")]
        public ITextStyleOption textStyle
        {
            get
            {
                return aa;
            }
            set
            {
                if (aa != value)
                {
                    if (value == null)
                    {
                        value = new _TextStyleOption(option: default, strictMode: default);
                    }
                    aa = value;
                }
            }
        }

        //<summary>
        //Gets or sets the coordinate systems for the current plot area in the chart.
        //</summary>
        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), false, "_CoordinateSystemOption")]
        public List<ICoordinateSystemOption> coordinateSystems
        {
            get { return hy; }
            set
            {
                if (hy == null)
                {
                    hy = new List<ICoordinateSystemOption>();
                }
                if (value != null && hy != value)
                {
                    hy = value;
                }
            }
        }

        //<summary>
        //Gets or sets the configuration for the plugins in the chart.
        //</summary>
        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), false, "_ConfigPluginOption")]
        public List<IConfigPluginOption> plugins
        {
            get { return bj; }
            set
            {
                if (value == null)
                {
                    this.bj = new List<IConfigPluginOption>();
                }
                else if (this.bj == null || !object.ReferenceEquals(this.bj, value))
                {
                    this.bj = value;
                }
            }
        }

        //<summary>
        //Gets or sets the internal plot margin of the chart.
        //</summary>
        [_JsonDeserializerConverter(typeof(_MarginOptionConverter), false)]
        [Validator(typeof(_PlotsMarginValidator), false)]
        public IMarginOption plotsMargin
        {
            get { return hz; }
            set
            {
                value = new _PlotsMarginValidator().validate(value, nameof(plotsMargin), this);
                if (hz != value)
                {
                    hz = value;
                }
            }
        }

        //<summary>
        //Gets or sets the minimum size of the inner area of the plot area in the chart.
        //</summary>
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_SizeOption")]
        public ISizeOption innerMinSize
        {
            get
            {
                return ia;
            }
            set
            {
                if (ia != value)
                {
                    ia = value;
                }
            }
        }

        //<summary>
        //Initializes a new instance of the `_PlotAreaOption` class.
        //</summary>
        //<param name='option'>The original JSON option.</param>
        //<param name='strictMode'>Indicates if the the strict mode is enabled. If the value of this parameter is undefined, use the strict mode of the parent object; if the parent object is undefined, disable the strict mode.</param>
        public _PlotAreaOption(JsonElement? option = default, bool? strictMode = default) : base(default, strictMode)
        {
            this.gv = default;
            this.ht = default;
            this.hu = new List<IAxisOption>();
            this.cx = new _GlobalLegendOption(option: default, strictMode: default);
            this.hv = new List<ILegendOption>();
            this.hw = null;
            this.hx = null;
            this.de = null;
            this.m = new _StyleOption(option: default, strictMode: default);
            this.aa = new _TextStyleOption(option: default, strictMode: default);
            this.hy = new List<ICoordinateSystemOption>();
            this.bj = new List<IConfigPluginOption>();
            this.hz = null;
            this.ia = null;
            if (option != null)
            {
                _BinOptionConverter.fillOptions(this, option.Value, strictMode);
            }
        }

        //<summary>
        //Gets the object that defines the specified query interface.
        //</summary>
        //<param name='name'>The name of the query interface.</param>
        public Chart.IQueryInterface queryInterface(string name)
        {
            if (name == "IPlotAreaCustomOption" || name == "UNKNOWN_INTERFACE_NAME")
            {
                return this;
            }
            return null;
        }
    }
}
