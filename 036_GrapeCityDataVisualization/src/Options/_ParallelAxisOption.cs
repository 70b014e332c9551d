using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Represents the axis option of a parallel plot object.
    /// </summary>
    public class _ParallelAxisOption : _AxisOption, IParallelAxisOption, IAxisOption, IOption
    {
        /// <summary>
        /// Gets or sets the view size of the parallel plot coordinate system.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_NumberConverter), false)]   
        [Validator(typeof(_ViewSizeValidator), false)]   
        public double? xDirectionViewSize
        {
            get
            {
                return this._xDirectionViewSize;
            }

            set
            {
                value = new _ViewSizeValidator(false).validate(value, "xDirectionViewSize", this);
                if (this._xDirectionViewSize != value)
                {
                    this._xDirectionViewSize = value;
                }
            }
        }

        private double? _xDirectionViewSize;
        /// <summary>
        /// Gets or sets the title position of the axis of the parallel plot object.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(TitlePosition), TitlePosition.Start)]   
        public TitlePosition titlePosition
        {
            get
            {
                return this._titlePosition;
            }

            set
            {
                if (this._titlePosition != value)
                {
                    this._titlePosition = value;
                }
            }
        }

        private TitlePosition _titlePosition;
        /// <summary>
        /// Gets or sets the gap from the title of the axis to the axis line of the parallel plot object.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]   
        [Validator(typeof(_NumberOrNullValidator), true)]   
        public double? titleGap
        {
            get
            {
                return this._titleGap;
            }

            set
            {
                value = new _NumberOrNullValidator(true, null, null, false, false, false, false).validate(value, "titleGap", this);
                if (this._titleGap != value)
                {
                    this._titleGap = value;
                }
            }
        }

        private double? _titleGap;
        public _ParallelAxisOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode) 
        {
            this.type = AxisType.Category;
            this._titlePosition = TitlePosition.Start;
            this._xDirectionViewSize = null;
            this._titleGap = null;
            if (option != null)
            {
                _FromJson.deserialize<_ParallelAxisOption>(this, option.Value, strictMode);
            }
        }
    }

    /// <summary>
    /// Represents the config option of a parallel plot object.
    /// </summary>
    public class _ParallelConfigOption : _Option, IParallelConfigOption, IOption
    {
        /// <summary>
        /// Gets or sets the axis options of the parallel plot object.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_ParallelAxisOption")]   
        public IParallelAxisOption axis
        {
            get
            {
                return this._axis;
            }

            set
            {
                if (this._axis!= value)
                {
                    this._axis = value;
                }
            }
        }

        private IParallelAxisOption _axis;
        public _ParallelConfigOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode) 
        {
            this._axis = null;
            if (option != null)
            {
                _FromJson.deserialize<_ParallelConfigOption>(this, option.Value, strictMode);
            }
        }
    }

    /// <summary>
    /// Represents the option of a parallel plot component.
    /// </summary>
    public class _ParallelOption : _Option, IParallelOption, IOption
    {
        public _ParallelOption(JsonElement? option = null, bool? strictMode = null) : base(option, strictMode) 
        {
        }
    }

    /// <summary>
    /// Represents the parallel plot option of the plot area.
    /// </summary>
    public class _ParallelPlotAreaOption : _PlotAreaOption, IParallelPlotAreaOption, IPlotAreaOption, IOption
    {
        /// <summary>
        /// Gets or sets the parallel cartesian option.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_ParallelConfigOption")]   
        public IParallelConfigOption parallel
        {
            get
            {
                return this._parallel;
            }

            set
            {
                if (this._parallel!= value)
                {
                    this._parallel = value;
                }
            }
        }

        private IParallelConfigOption _parallel;
        public _ParallelPlotAreaOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode) 
        {
            this._parallel = null;
            if (option != null)
            {
                _FromJson.deserialize<_ParallelPlotAreaOption>(this, option.Value, strictMode);
            }
        }
    }

    /// <summary>
    /// Represents the plot configuration option of a parallel plot object.
    /// </summary>
    public class _ParallelPlotConfigOption : _PlotConfigOption, IParallelPlotConfigOption, IPlotConfigOption, IOption
    {
        /// <summary>
        /// Gets or sets the parallel plot option.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_ParallelOption")]   
        public IParallelOption parallel
        {
            get
            {
                return this._parallel;
            }

            set
            {
                if (this._parallel!= value)
                {
                    this._parallel = value;
                }
            }
        }

        private IParallelOption _parallel;
        public _ParallelPlotConfigOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode) 
        {
            this._parallel = null;
            if (option != null)
            {
                _FromJson.deserialize<_ParallelPlotConfigOption>(this, option.Value, strictMode);
            }
        }

        public override IQueryInterface queryInterface(string name)
        {
            if (name == "IParallelPlotConfigOption")
            {
                return this;
            }

            return base.queryInterface(name);
        }
    }

    /// <summary>
    /// Represents the option of a custom style shape annotation.
    /// </summary>
    public class _PathAnnotationOption : _AnnotationOverlayOption, IPathAnnotationOption, IAnnotationOverlayOption, IOverlayOption, IOption
    {
        /// <summary>
        /// Gets the type of the shape of a path annotation.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]   
        public override string type
        {
            get
            {
                return this.__type;
            }
        
            set
            {}
        }

        /// <summary>
        /// Gets or sets the line cap of the outline of the shape of a path annotation.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(LineCap), LineCap.Butt)]   
        public LineCap lineCap
        {
            get
            {
                return this._lineCap;
            }

            set
            {
                if (this._lineCap != value)
                {
                    this._lineCap = value;
                }
            }
        }

        private LineCap _lineCap;
        /// <summary>
        /// Gets or sets the line join of the outline of the shape of a path annotation.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(LineJoin), LineJoin.Miter)]   
        public LineJoin lineJoin
        {
            get
            {
                return this._lineJoin;
            }

            set
            {
                if (this._lineJoin != value)
                {
                    this._lineJoin = value;
                }
            }
        }

        private LineJoin _lineJoin;
        /// <summary>
        /// Gets or sets the join of fragmented paths.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]   
        public string join
        {
            get
            {
                return this._join;
            }

            set
            {
                if (this._join != value)
                {
                    this._join = value;
                }
            }
        }

        private string _join;
        /// <summary>
        /// Gets or sets the fill type of the shape of a path annotation.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(PathFillType), PathFillType.Nonzero)]   
        public PathFillType fillType
        {
            get
            {
                return this._fillType;
            }

            set
            {
                if (this._fillType != value)
                {
                    this._fillType = value;
                }
            }
        }

        private PathFillType _fillType;
        /// <summary>
        /// Gets or sets the path or the string array that depicts the shape defined by this path annotation.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_ArrayConverter), false, "string")]   
        public List<string> path
        {
            get
            {
                return this._path;
            }

            set
            {
                this._path= new List<string>();
                if (value != null)
                {
                    this._path = value;
                }
            }
        }

        private List<string> _path;
        /// <summary>
        /// Gets or sets the angle of the shape defined in clockwise direction.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]   
        public double? angle
        {
            get
            {
                return this._angle;
            }

            set
            {
                double? current = this._angle;
                if (!(current == value))
                {
                    this._angle = value;
                }
            }
        }

        private double? _angle;
        /// <summary>
        /// Gets or sets the height of the shape.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_NumberConverter), true, 0)]   
        public double height
        {
            get
            {
                return this._height;
            }

            set
            {
                if (this._height != value)
                {
                    this._height = value;
                }
            }
        }

        private double _height;
        /// <summary>
        /// Gets or sets the width of the shape.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_NumberConverter), true, 0)]   
        public double width
        {
            get
            {
                return this._width;
            }

            set
            {
                if (this._width != value)
                {
                    this._width = value;
                }
            }
        }

        private double _width;
        public _PathAnnotationOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode) 
        {
            this.__type = "path";
            this._width = 0;
            this._height = 0;
            this._angle = null;
            this._path = new List<string>();
            this._fillType = PathFillType.Nonzero;
            this._join = null;
            this._lineCap = LineCap.Butt;
            this._lineJoin = LineJoin.Miter;
            if (option != null)
            {
                _FromJson.deserialize<_PathAnnotationOption>(this, option.Value, strictMode);
            }
        }
    }

    /// <summary>
    /// Represents the option of a path with style. This typically applies to a map series.
    /// </summary>
    public class _PathWithStyleOption : _Option, IPathWithStyleOption, IOption
    {
        /// <summary>
        /// Gets or sets the style of the path.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_OptionConverter), true, "_StyleOption", false, false, ErrorCode.StyleRequired)]   
        [Validator(typeof(_PathWithStyleOptionStyleValidator), true)]   
        public IStyleOption style
        {
            get
            {
                return this._style;
            }

            set
            {
                value = new _PathWithStyleOptionStyleValidator(true).validate(value, "style", this);
                if (this._style != value)
                {
                    this._style = value;
                }
            }
        }

        private IStyleOption _style;
        /// <summary>
        /// Gets or sets the content of the path that will be used to draw its shape.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_StringConverter), false)]   
        [Validator(typeof(_PathWithStyleOptionContentValidator), false)]   
        public string content
        {
            get
            {
                return this._content;
            }

            set
            {
                value = new _PathWithStyleOptionContentValidator(false).validate(value, "content", this);
                if (this._content != value)
                {
                    this._content = value;
                }
            }
        }

        private string _content;
        public _PathWithStyleOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode) 
        {
            this._content = "M256.50987,227.12944 L256.50987,284.07611 C256.50987,292.90511 249.33887,300.07434 240.50987,300.07434 L183.56424,300.07434 C183.5858,293.3266 186.29857,287.21393 190.69509,282.76899 L190.67208,282.74761 L209.55242,263.87399 L185.06034,239.38011 L227.68467,196.75515 L252.17675,221.24765 L271.05441,202.36974 L271.07742,202.39112 C275.5231,197.99441 281.63492,195.28243 288.38284,195.26043 L288.38284,252.20711 C288.38284,261.03636 281.21183,268.20533 272.38284,268.20533 L244.90463,268.20533 L221.08306,292.02667 L259.09661,330.04022 L301.69454,287.43102 L325.73665,311.47313 L306.85898,330.35102 L306.88012,330.37216 C302.32982,334.9217 296.05145,337.7002 289.09661,337.7002 L254.15783,337.7002 L231.5216,360.33644 L271.72275,400.5376 L314.35096,357.90022 L340.36918,383.91813 L321.4915,402.79578 L321.51263,402.81693 C316.95913,407.37036 310.67905,410.19781 303.72275,410.19781 L254.14816,410.19781 L223.23177,441.11422 L265.31972,483.19321 L295.51033,453.00263 L320.99355,478.48579 L302.11588,497.36344 L302.13702,497.38455 C297.58359,501.9381 291.30349,504.76557 284.3472,504.76557 L230.3781,504.76557 L199.58925,535.6385 C190.75958,544.49079 173.10037,537.49079 166.00149,529.84298 C165.32669,529.11732 164.69951,528.42723 164.12003,527.77415 C163.64538,527.49731 163.17657,527.1942 162.71634,526.85822 L65.52399,433.429 C57.05185,424.95636 64.05216,407.29716 72.62905,400.13064 L103.5048,369.26553 L103.5048,315.29694 C103.5048,301.13651 114.38838,300.0745 121.09113,300.0745 L169.05559,300.0745 L209.79196,259.34616 L163.67825,213.22547 C164.08571,207.30278 166.34558,201.59857 170.48037,196.96538 C171.29192,196.05586 172.16916,195.1706 173.11019,194.31147 C178.33342,189.53603 184.89178,187.27463 191.40153,187.0914 L191.40153,216.86399 L209.68689,235.14942 L258.12233,186.71394 C266.68912,178.14719 272.39331,177.34333 276.38529,177.34333 L315.88984,177.34333 L355.66069,217.12422 L132.30807,440.48581 L127.87265,436.0504 L131.87218,432.05087 L108.08538,408.26407 L104.51844,411.82248 L95.0154,402.31944 L124.80135,372.53349 L121.04161,368.77246 L130.15081,359.66329 L147.99781,377.51026 L159.34037,366.16774 L167.92172,374.74906 L121.3676,421.30332 L146.9228,446.85755 L178.47351,415.29762 L342.76001,251.01109 L320.04431,228.29486 L296.58424,251.75487 L278.71627,233.88693 L252.17675,260.42682 L242.91668,251.16678 L212.17615,281.90728 L309.36842,379.09955 L339.55907,348.90897 L367.29235,376.64233 L179.8829,564.05121 z M387.5595,333.86304 L421.78809,333.86304 L421.78809,551.4128 L387.5595,551.4128 z M387.5595,115.03174 L421.78809,115.03174 L421.78809,299.8687 L387.5595,299.8687 z M541.63507,11.97946 L628.59076,11.97946 L628.59076,49.70267 L655.38657,49.70267 L586.11322,180.16272 L516.83942,49.70267 L541.63507,49.70267 z"
                + ArrayExtension.join<string>(DictionaryExtension.get<string, List<string>>(_ExcelNamedPatternList.defaultExcelPattern.pattern, "default"), ",");
            this._style = null;
            if (option != null)
            {
                _FromJson.deserialize<_PathWithStyleOption>(this, option.Value, strictMode);
            }
        }
    }

    /// <summary>
    /// Represents the gray scale pattern option of a path.
    /// </summary>
    public class _PatternOption : _Option, IPatternOption, IColorOption, IOption
    {
        /// <summary>
        /// An option filled from the JSON object given, if any.
        /// </summary>
        public _PatternOption(System.Text.Json.JsonElement? option = null, bool? strictMode = null) : base(option, strictMode)
        {
        }

        /// <summary>
        /// Gets the type of the color option, which is always a pattern.
        /// </summary>
        public ColorOptionType type
        {
            get
            {
                return ColorOptionType.Pattern;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the color of the path.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_ColorOptionConverter), true)]
        public IColorOption color
        {
            get
            {
                return this._color;
            }

            set
            {
                if (this._color == null || this._color != value)
                {
                    if (value == null)
                    {
                        this._color = _ColorOptionFactory._buildCssColorOptionFromCss("black");
                    }
                    else
                    {
                        this._color = value;
                    }
                }

                if (this._color is _PatternOption)
                {
                    throw new OptionError(ErrorCode.InvalidOption, new object[] { value });
                }
            }
        }

        private IColorOption _color;
        /// <summary>
        /// Gets or sets the styled paths that make up the pattern.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), true, "_PathWithStyleOption")]
        public List<IPathWithStyleOption> pattern
        {
            get
            {
                return this._pattern;
            }

            set
            {
                if (value == null || value.Count == 0)
                {
                    this._pattern = new List<IPathWithStyleOption>();
                    this._pattern.Add(new _PathWithStyleOption(null, null));
                    return;
                }

                if (this._pattern != value)
                {
                    this._pattern = value;
                }
            }
        }

        private List<IPathWithStyleOption> _pattern;
    }
}
