/*
 * Holds bar-chart settings as numbers that start at NaN. The width setters clamp into 0 to 1, and
 * the overlap setter turns NaN into 0 and clamps into -1 to 1. width and topWidth share one
 * backing field, so either name reads and writes the same value. bottomWidth and neckHeight are
 * stored exactly as given.
 */
using System;

namespace DataVisualization.options {
    /// <summary>
    /// 条形图设置
    /// </summary>
    public class _BarOption : ___Option, IBarOption {
        /// <summary>
        /// Shared by width and topWidth. It starts at NaN, which both width setters keep as is
        /// because NaN is neither above 1 nor below 0.
        /// </summary>
        private double ___width = Double.NaN;
        /// <summary>
        /// 柱子宽度
        /// </summary>
        [System.ComponentModel.DefaultValue(Double.NaN)]
        public double width {
            get { return ___width; }
            set
            {
                if (___width != value)
                {
                    ___width = value;
                    // Clamps into 0..1, so 1.5 becomes 1 and -0.2 becomes 0. A NaN value fails
                    // both tests and stays NaN.
                    if (___width > 1) { ___width = 1; }
                    else if ( ___width < 0) { ___width = 0; }
                }
            }
        }
        private double ___bottomWidth;
        /// <summary>
        /// 柱体有效数据区域的底部宽度
        /// </summary>
        public double bottomWidth {
            get { return ___bottomWidth; }
            set
            {
                if (___bottomWidth != value)
                {
                    ___bottomWidth = value;
                }
            }
        }
        /// <summary>
        /// 柱体有效数据区域的顶部宽度
        /// </summary>
        public double topWidth {
            // Reads ___width, the same field as width, so topWidth and width always report the
            // same value.
            get { return ___width; }
            set
            {
                if (___width != value)
                {
                    ___width = value;
                    if (___width > 1) { ___width = 1; }
                    else if (___width < 0) { ___width = 0; }
                }
            }
        }
        private double ___neckHeight;
        /// <summary>
        /// 瓶口的高度
        /// </summary>
        public double neckHeight {
            get { return ___neckHeight; }
            set
            {
                if (___neckHeight != value)
                {
                    ___neckHeight = value;
                }
            }
        }
        private double ___barOverlap;
        /// <summary>
        /// 柱子重叠的程度
        /// </summary>
        public double overlap
        {
            get { return ___barOverlap; }
            set
            {
                // The NaN test forces an assignment while the field holds NaN. Because NaN is
                // replaced below, the field never holds NaN once this setter has run.
                if (Double.IsNaN(___barOverlap) || ___barOverlap != value)
                {
                    ___barOverlap = value;
                    if (Double.IsNaN(___barOverlap))
                    {
                        // NaN becomes 0, so the constructor's NaN leaves overlap at 0. Other
                        // values are clamped, so 2.5 becomes 1 and -3 becomes -1.
                        ___barOverlap = 0;
                    }
                    else if (___barOverlap > 1)
                    {
                        ___barOverlap = 1;
                    }
                    else if (___barOverlap < -1)
                    {
                        ___barOverlap = -1;
                    }
                }
            }
        }
        public _BarOption()
        {
            // topWidth and width both write ___width, so the second line sets the same field
            // again. Both leave it at NaN.
            this.topWidth = Double.NaN;
            this.width = Double.NaN;
            this.bottomWidth = Double.NaN;
            this.neckHeight = Double.NaN;
            this.overlap = Double.NaN;
        }
    }
}
