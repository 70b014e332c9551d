/*
 * Holds a line style of opacity, color, width and dash pattern. The numbers start at NaN and the
 * strings at the empty string.
 */
using System;

namespace DataVisualization.options {
    public class _LineStyleOption : ___Option, ILineStyleOption {
        private double ___opacity;
        /// <summary>
        /// 不透明度，取值0～1
        /// </summary>
        public double opacity {
            get { return ___opacity; }
            set
            {
                // Stores value when the field holds NaN or differs from it. Unlike the padding
                // options, a NaN value is kept here, not turned into 0.
                if (Double.IsNaN(___opacity) || ___opacity != value) { ___opacity = value; }
            }
        }
        private string ___stroke;
        /// <summary>
        /// 边线颜色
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
                // Same rule as opacity: the width is stored as given, with no range check, and NaN
                // is kept.
                if (Double.IsNaN(___strokeWidth) || ___strokeWidth != value) { ___strokeWidth = value; }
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
        public _LineStyleOption()
        {
            this.opacity = Double.NaN;
            this.stroke = string.Empty;
            this.strokeWidth = Double.NaN;
            this.strokeDasharray = string.Empty;
        }
    }
}
