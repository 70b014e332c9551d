/*
 * Holds footer settings: a title, a height, nested style, text-style and padding objects, and
 * horizontal and vertical alignment. The constructor gives each instance its own nested objects
 * and starts the height at NaN, the unset value used for numbers across these options.
 */
using System;

namespace DataVisualization.options {
    /// <summary>
    /// 图表下文档配置
    /// </summary>
    public class _FooterOption : ___Option, IFooterOption {
        private string ___title;
        public string title {
            get { return ___title; }
            set
            {
                if (___title != value) { ___title = value; }
            }
        }
        private double ___height;
        public double height {
            get { return ___height; }
            set
            {
                if (___height != value) { ___height = value; }
            }
        }
        private _StyleOption ___style;
        public _StyleOption style {
            get { return ___style; }
            set
            {
                // Stores any value that differs from the current one, including null. The
                // constructor is what first makes style non-null.
                if (___style == null || ___style != value) { ___style = value; }
            }
        }
        private _TextStyleOption ___textStyle;
        public _TextStyleOption textStyle {
            get { return ___textStyle; }
            set
            {
                if (___textStyle == null || ___textStyle != value) { ___textStyle = value; }
            }
        }
        private _PaddingOption ___padding;
        public _PaddingOption padding {
            get { return ___padding; }
            set
            {
                if (___padding == null || ___padding != value) { ___padding = value; }
            }
        }
        /// <summary>
        /// Set to Center here and again in the constructor, so both give the same default.
        /// </summary>
        private HAlign ___hAlign = HAlign.Center;
        /// <summary>
        /// 水平对齐方式
        /// </summary>
        public HAlign hAlign {
            get { return ___hAlign; }
            set
            {
                if (___hAlign != value) { ___hAlign = value; }
            }
        }
        private VAlign ___vAlign = VAlign.Middle;
        /// <summary>
        /// 垂直对齐方式
        /// </summary>
        public VAlign vAlign {
            get { return ___vAlign; }
            set
            {
                if (___vAlign != value) { ___vAlign = value; }
            }
        }
        public _FooterOption()
        {
            this.title = string.Empty;
            this.style = new _StyleOption();
            this.textStyle = new _TextStyleOption();
            // NaN is stored as given, because NaN compares unequal to every value, including the
            // field's starting 0.
            this.height = Double.NaN;
            this.padding = new _PaddingOption();
            this.hAlign = HAlign.Center;
            this.vAlign = VAlign.Middle;
        }
    }
}
