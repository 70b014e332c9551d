/*
 * Holds the style of a data point and of its symbol marker: opacity, fill, stroke, stroke width
 * and dash pattern for each, plus the marker shape. Numbers use NaN and strings use the empty
 * string as their unset value, and the parameterless constructor writes these into every property.
 * The internal constructor copies all eleven properties from any IDataPointStyleOption, which
 * turns an interface view into a separate instance of this class.
 */
namespace DataVisualization.options {
    /// <summary>
    /// 数据点（线上的拐角点）样式
    /// </summary>
    public class _DataPointStyleOption : ___Option, IDataPointStyleOption {
        private double ___opacity;
        /// <summary>
        /// 数据点不透明度，取值0～1
        /// </summary>
        public double opacity {
            get { return ___opacity; }
            set
            {
                // With a NaN value the comparison is always true, because NaN equals nothing, so
                // NaN is stored. The other double setters here behave the same way.
                if (___opacity != value) { ___opacity = value; }
            }
        }
        private string ___fill;
        /// <summary>
        /// 数据点颜色
        /// </summary>
        public string fill {
            get { return ___fill; }
            set
            {
                if (___fill != value) { ___fill = value; }
            }
        }
        private string ___stroke;
        /// <summary>
        /// 数据点仅前景色
        /// </summary>
        public string stroke {
            get { return ___stroke; }
            set
            {
                if (___stroke != value) { ___stroke = value; }
            }
        }
        private double ___strokeWidth;
        /// <summary>
        /// 边线宽度
        /// </summary>
        public double strokeWidth {
            get { return ___strokeWidth; }
            set
            {
                if (___strokeWidth != value) { ___strokeWidth = value; }
            }
        }
        private string ___strokeDasharray;
        /// <summary>
        /// 边线虚线样式
        /// </summary>
        public string strokeDasharray {
            get { return ___strokeDasharray; }
            set
            {
                if (___strokeDasharray != value) { ___strokeDasharray = value; }
            }
        }
        /// <summary>
        /// Held as free text. The setter accepts any string, including names outside the listed
        /// shapes and the empty string set by the constructor.
        /// </summary>
        private string ___symbolShape;
        /// <summary>
        /// 拐角标记形状，可选值：circle（圆）、square（矩形）、triangle（三角形）、none（隐藏拐角标记）
        /// </summary>
        public string symbolShape {
            get { return ___symbolShape; }
            set
            {
                if (___symbolShape != value) { ___symbolShape = value; }
            }
        }
        /// <summary>
        /// Stored apart from opacity, so setting one does not change the other.
        /// </summary>
        private double ___symbolOpacity;
        /// <summary>
        /// 拐角标记不透明度，取值0～1
        /// </summary>
        public double symbolOpacity {
            get { return ___symbolOpacity; }
            set
            {
                if (___symbolOpacity != value) { ___symbolOpacity = value; }
            }
        }
        private string ___symbolFill;
        /// <summary>
        /// 拐角标记颜色
        /// </summary>
        public string symbolFill {
            get { return ___symbolFill; }
            set
            {
                if (___symbolFill != value) { ___symbolFill = value; }
            }
        }
        private string ___symbolStroke;
        /// <summary>
        /// 拐角标记前景色
        /// </summary>
        public string symbolStroke {
            get { return ___symbolStroke; }
            set
            {
                if (___symbolStroke != value) { ___symbolStroke = value; }
            }
        }
        private double ___symbolStrokeWidth;
        /// <summary>
        /// 拐角标记边线宽度
        /// </summary>
        public double symbolStrokeWidth {
            get { return ___symbolStrokeWidth; }
            set
            {
                if (___symbolStrokeWidth != value) { ___symbolStrokeWidth = value; }
            }
        }
        
        private string ___symbolStrokeDasharray;
        /// <summary>
        /// 拐角标记边线虚线样式
        /// </summary>
        public string symbolStrokeDasharray {
            get { return ___symbolStrokeDasharray; }
            set
            {
                if (___symbolStrokeDasharray != value) { ___symbolStrokeDasharray = value; }
            }
        }
        /// <summary>
        /// Sets every property to its unset value: NaN for the four numbers and the empty string
        /// for the seven strings.
        /// </summary>
        public _DataPointStyleOption()
        {
            this.opacity = double.NaN;
            this.fill = string.Empty;
            this.stroke = string.Empty;
            this.strokeWidth = double.NaN;
            this.strokeDasharray = string.Empty;
            this.symbolShape = string.Empty;
            this.symbolOpacity = double.NaN;
            this.symbolFill = string.Empty;
            this.symbolStroke = string.Empty;
            this.symbolStrokeWidth = double.NaN;
            this.symbolStrokeDasharray = string.Empty;
        }
        /// <summary>
        /// option must not be null, because each line reads a member of it. Every property is a
        /// double or a string, so the copy holds no changeable object in common with option, and
        /// later changes to either side do not affect the other.
        /// </summary>
        internal _DataPointStyleOption(IDataPointStyleOption option)
        {
            this.opacity = option.opacity;
            this.fill = option.fill;
            this.stroke = option.stroke;
            this.strokeWidth = option.strokeWidth;
            this.strokeDasharray = option.strokeDasharray;
            this.symbolShape = option.symbolShape;
            this.symbolOpacity = option.symbolOpacity;
            this.symbolFill = option.symbolFill;
            this.symbolStroke = option.symbolStroke;
            this.symbolStrokeWidth = option.symbolStrokeWidth;
            this.symbolStrokeDasharray = option.symbolStrokeDasharray;
        }
    }
}
