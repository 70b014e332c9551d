/*
 * Plain data carriers that let the layout, axis, legend, scrolling, trellis and rendering code
 * pass several related values around as one object. Nearly every class is a set of public
 * auto-properties with no validation, defaults or behavior. Callers must therefore fill every
 * field they later read: unset reference fields stay null and numbers stay zero. tRectangleF is
 * the exception: it takes its four values in its constructor and computes its right and bottom
 * edges. tStyle, tTextSize and tPositionSize are the ones the text and style renderers in this
 * program build and read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization
{
    /// <summary>
    /// tLayout用于保存布局计算结果的数据结构
    /// 用于记录layout时指定plot占位的水平、垂直方向参数等数据
    /// 包含字段:layoutOption,plotOptions
    /// </summary>
    class tLayoutPlotOption
    {
        public _LayoutEncodingOption layoutOption { get; set; }
        public List<_PlotOption> plotOptions { get; set; }
    }

    /// <summary>
    /// Pairs a number with a GridUnitType; nothing here converts the value or checks it against its
    /// unit.
    /// </summary>
    class tGridValueUnit
    {
        public double value { get; set; }
        public GridUnitType unit { get; set; }
    }


    /// <summary>
    /// 表示保留小数位数及转换系数参数
    /// </summary>
    class tDecimalsSymbolPattern
    {
        public int decimals { get; set; }
        public String symbol { get; set; }
        public String[] pattern { get; set; }
    }

    /// <summary>
    /// 空数据填充文本占位符
    /// 角标Pattern（'%'替换为数值，'#'保留指定小数位数，'.'小数点占位符）
    /// </summary>
    class tPatternEmpty
    {
        public string[] pattern { get; set; }
        public string empty { get; set; }
    }
    /// <summary>
    /// tValueIndex代表数据和数据的索引，主要用于开发中，多个值进行配置时传值
    /// </summary>
    class tValueIndex
    {
        /// <summary>
        /// The value is wrapped in MultiType, so it may hold any runtime type and has to be read
        /// through MultiType's type checks or GetValue.
        /// </summary>
        public MultiType value { get; set; }
        public int index { get; set; }
    }


    class tTextDecoration
    {
        /// <summary>
        /// Each flag is independent, so overline, line-through and underline can be set in any
        /// combination.
        /// </summary>
        public bool overline { get; set; }
        public bool lineThrough { get; set; }
        public bool underline { get; set; }
    }

    /// <summary>
    /// A 类型数据集合  B 类型数据集合 
    /// </summary>
    class tXsYs
    {
        /// <summary>
        /// Nothing here keeps xs and ys the same length, so readers must pair them by index
        /// themselves.
        /// </summary>
        public List<double> xs { get; set; }
        public List<double> ys { get; set; }
    }
    /// <summary>
    /// One measured line of text. _StringRender adds one per wrapped line, with text the exact
    /// substring that is drawn and size the engine's measurement of that substring.
    /// </summary>
    class tTextSize
    {
        public string text { get; set; }
        public SizeF size { get; set; }
    }

    /// <summary>
    /// tPositionSize，记录位置(一个整型位置)和尺寸(一个宽高)的数据结构
    /// </summary>
    class tPositionSize
    {
        /// <summary>
        /// In _StringRender._measureFirstLine this counts the leading characters that fit the
        /// width. It is returned as at least 1, and size is the measurement of that prefix.
        /// </summary>
        public int position { get; set; }
        public SizeF size { get; set; }
    }
    /// <summary>
    /// Snapshot of every drawing setting of an IRender: _TransformRender.begin copies the engine's
    /// current values in, and restore writes them all back. fill is object and fontWeight is
    /// dynamic, so whatever type the engine holds is kept without conversion.
    /// </summary>
    class tStyle
    {
        public double opacity { get; set; }
        public object fill { get; set; }
        public string stroke { get; set; }
        public double strokeWidth { get; set; }
        public string strokeDasharray { get; set; }
        public string textFill { get; set; }
        public string fontSize { get; set; }
        public string fontFamily { get; set; }
        public dynamic fontWeight { get; set; }
        public FontStyle fontStyle { get; set; }
        public ITextDecorationOption textDecoration { get; set; }
    }
    /// <summary>
    /// 包含值索引的数据结构
    /// value值，index索引，leftindex左边值的索引,rightindex右边值的索引
    /// </summary>
    class tValueIndexLeftindexRightindex
    {
        /// <summary>
        /// value is dynamic, so member access on it is bound at run time. leftindex and rightindex
        /// are nullable and can be left unset.
        /// </summary>
        public dynamic value { get; set; }
        public int index { get; set; }
        public int? leftindex { get; set; }
        public int? rightindex { get; set; }
    }

    /// <summary>
    /// 记录「左」、「右」两个方向性的布尔值
    /// </summary>
    class tIsLeftIsRight
    {
        public bool left { get; set; }
        public bool right { get; set; }
    }


    /// <summary>
    /// 布局值
    /// </summary>
    class tStartEnd
    {
        /// <summary>
        /// 开始坐标
        /// </summary>
        public double start { get; set; }
        /// <summary>
        /// 结束坐标
        /// </summary>
        public double end { get; set; }
    }

    class tRectangleModelPlot
    {
        /// <summary>
        /// plot占位的矩形坐标尺寸
        /// </summary>
        public RectangleF rectangle { get; set; }
        /// <summary>
        /// plot参数包含类型source和值value
        /// </summary>
        public IModel model { get; set; }
        /// <summary>
        /// Plot视图
        /// </summary>
        public _PlotView plot { get; set; }
    }

    class tValTextPosCls
    {
        /// <summary>
        /// 数值，
        /// </summary>
        public double val { get; set; }
        /// <summary>
        /// 文本格式化后的文本内容，用于显示
        /// </summary>
        public string text { get; set; }
        /// <summary>
        /// 文本显示的位置点 x和y坐标
        /// </summary>
        public PointF pos { get; set; }
        /// <summary>
        /// 类名class，可以用于css选择器指定显示的样式
        /// </summary>
        public string cls { get; set; }
    }
    class tPlotoptionAxisoptions
    {
        public _PlotOption plotOption { get; set; }
        public List<_AxisOption> axisOptions { get; set; }
    }
    class tWidthRadialwidth
    {
        public double width { get; set; }
        public double radialwidth { get; set; }
    }
    /// <summary>
    /// 极坐标布局参数，包含属性：内圆半径innerRadius,起始角度startAngle,半径radius，扇形角度sweep
    /// 用于获取极坐标的坐标尺寸参数
    /// </summary>
    class tInnerRadiusStartangleRadiusSweep
    {
        /// <summary>
        /// 内圆半径
        /// </summary>
        public double innerRadius { get; set; }
        /// <summary>
        /// 起始角度
        /// </summary>
        public double startAngle { get; set; }
        /// <summary>
        /// 半径
        /// </summary>
        public double radius { get; set; }
        /// <summary>
        /// 扇形角度
        /// </summary>
        public double sweep { get; set; }
    }

    class tMaxxMinxMaxyMiny
    {
        /// <summary>
        /// Nothing enforces minx &lt;= maxx or miny &lt;= maxy; the fields hold whatever the caller
        /// assigns.
        /// </summary>
        public double maxx { get; set; }
        public double minx { get; set; }
        public double maxy { get; set; }
        public double miny { get; set; }
    }
    /// <summary>
    /// Groups an axis option with its angle, degree, label slope, formatter and location. angle and
    /// degree are separate fields, and nothing here derives one from the other.
    /// </summary>
    class tAxisoptionAngleDegreeLabelslopeStringformattingLocation
    {
        public _AxisOption option { get; set; }
        public double angle { get; set; }
        public double degree { get; set; }
        public SizeF labelSlope { get; set; }
        public IStringFormatting stringFormatting { get; set; }
        public PointF location { get; set; }
    }

    class tPoint_StartEnd
    {
        public PointF start { get; set; }
        public PointF end { get; set; }
    }
    class tLocationCenterDegree
    {
        public PointF location { get; set; }
        public PointF center { get; set; }
        public double degree { get; set; }
    }

    class tGroupLevelNodes
    {
        public _TrellisGroup group { get; set; }
        public double level { get; set; }
        public List<_TrellisNode> nodes { get; set; }
    }

    class tPlotviewAxisOptions
    {
        public _PlotView plotView { get; set; }
        public List<_AxisOption> axisOptions { get; set; }
    }
    /// <summary>
    /// 极坐标的起始角度，终止角度，半径
    /// </summary>
    class tStartangleEndangleRadius
    {
        /// <summary>
        /// 起始角度
        /// </summary>
        public double startangle { get; set; }
        /// <summary>
        /// 终止角度
        /// </summary>
        public double endangle { get; set; }
        /// <summary>
        /// 半径
        /// </summary>
        public double radius { get; set; }
    }

    class tContainerrectContentsizeTrackxoffset
    {
        public RectangleF containerRect { get; set; }
        public SizeF contentSize { get; set; }
        public double trackXOffset { get; set; }
    }
    /// <summary>
    /// Two scroll-view records. This one keeps separate lists for x-only, y-only and both-direction
    /// views. The next one keeps only the both-direction list, plus the scroll rectangle and the
    /// element being rendered.
    /// </summary>
    class tHostOptionXscrollviewsYscrollviewsXYscrollviews
    {
        public string host { get; set; }
        public dynamic option { get; set; }
        public List<_ScrollableView> xScrollViews { get; set; }
        public List<_ScrollableView> yScrollViews { get; set; }
        public List<_ScrollableView> xyScrollViews { get; set; }
    }
    class tHostOptionXYscrollviewsScrollrectRenderelement
    {
        public string host { get; set; }
        public dynamic option { get; set; }
        public List<_ScrollableView> xyScrollViews { get; set; }
        public RectangleF scrollRect { get; set; }
        public Element renderElement { get; set; }
    }
    class tXY
    {
        /// <summary>
        /// A double-precision pair, unlike PointF, which stores floats.
        /// </summary>
        public double X { get; set; }
        public double Y { get; set; }
    }
    class tDimensionItems
    {
        public _Dimension dimension { get; set; }
        public List<dynamic> items { get; set; }
    }

    /// <summary>
    /// 包含fill，stoke，strokeWidth属性
    /// </summary>
    class tFillStrokeStrokewidth
    {
        public dynamic fill { get; set; }
        public dynamic stroke { get; set; }
        public double strokeWidth { get; set; }
    }

    /// <summary>
    /// 包含stroke ,strokeWidth ,strokeDasharray属性
    /// </summary>
    class tStrokeStrokewidthStrokedasharray
    {
        public dynamic stroke { get; set; }
        public double strokeWidth { get; set; }
        public string strokeDasharray { get; set; }
    }

    class tAxisviewSize
    {
        public _LineParallelAxisView axisView { get; set; }
        public double size { get; set; }
    }

    class tLegenditemviewRectangle
    {
        public _LegendItemView legendItemView { get; set; }
        /// <summary>
        /// Uses tRectangleF rather than System.Drawing.RectangleF, so Right and Bottom come from
        /// its computed properties.
        /// </summary>
        public tRectangleF rectangle { get; set; }
    }

    /// <summary>
    /// Float rectangle stored as left, top, width and height. Right and Bottom are computed on
    /// every read, so changing Left or Width moves Right: (10, 20, 30, 40) gives Right 40 and
    /// Bottom 60. The only constructor takes all four values, and negative sizes are accepted.
    /// </summary>
    class tRectangleF
    {
        public tRectangleF(float l,float t,float w,float h)
        {
            this.Left = l;
            this.Top = t;
            this.Width = w;
            this.Height = h;
        }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public float Right => this.Left + this.Width;
        public float Bottom => this.Top + this.Height;
    }

    class tRectangleItems
    {
        public tRectangleF rectangle { get; set; }
        /// <summary>
        /// The enclosing rectangle, plus each legend item view paired with its own rectangle.
        /// </summary>
        public List<tLegenditemviewRectangle> items { get; set; }
    }
    class tValuedefinitionDetaildefinitionSerieslist
    {
        public IValueDefinition valueDefinition { get; set; }
        public _FieldDetailDefinition detailDefinition { get; set; }
        public List<_CartesianSeries> seriesList { get; set; }
    }
}
