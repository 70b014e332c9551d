/*
 * Holds per-legend settings: a legend type, orientation, position, title, styles, value ranges,
 * visibility and padding. Optional values (orientation, position, title, hidden) start at null.
 * The constructor creates new style objects, an empty range list and two padding objects for each
 * instance. It has the same style and padding members as the global legend options, plus type,
 * title and ranges, and it has no width, height or wrapping.
 */
using System;
using System.Collections.Generic;

namespace DataVisualization.options {
    /// <summary>
    /// 图例样式
    /// </summary>
    public class _LegendOption : ___Option, ILegendOption {
        private LegendType ___type;
        /// <summary>
        /// 图例类型
        /// </summary>
        public LegendType type {
            get { return ___type; }
            set
            {
                // An enum compared by value. The constructor starts it at Color.
                if (___type != value) { ___type = value; }
            }
        }
        private Orientation? ___orientation;
        /// <summary>
        /// 图例方向
        /// </summary>
        public Orientation? orientation {
            get { return ___orientation; }
            set
            {
                if (___orientation != value) { ___orientation = value; }
            }
        }
        private Position? ___position;
        /// <summary>
        /// 图例位置
        /// </summary>
        public Position? position {
            get { return ___position; }
            set
            {
                if (___position != value) { ___position = value; }
            }
        }
        private string ___title;
        /// <summary>
        /// 图例标题
        /// </summary>
        public string title {
            get { return ___title; }
            set
            {
                // A null title is stored as null. The constructor starts it there, rather than at
                // the empty string used for header and footer titles.
                if (___title != value) { ___title = value; }
            }
        }
        private _StyleOption ___style;
        public _StyleOption style {
            get { return ___style; }
            set
            {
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
        private _TextStyleOption ___titleStyle;
        public _TextStyleOption titleStyle {
            get { return ___titleStyle; }
            set
            {
                if (___titleStyle == null || ___titleStyle != value) { ___titleStyle = value; }
            }
        }
        private _TextStyleOption ___hoverStyle;
        public _TextStyleOption hoverStyle {
            get { return ___hoverStyle; }
            set
            {
                if (___hoverStyle == null || ___hoverStyle != value) { ___hoverStyle = value; }
            }
        }
        private _TextStyleOption ___filteredOutStyle;
        public _TextStyleOption filteredOutStyle {
            get { return ___filteredOutStyle; }
            set
            {
                if (___filteredOutStyle == null || ___filteredOutStyle != value) { ___filteredOutStyle = value; }
            }
        }
        private List<TitleRangeInfo> ___ranges;
        /// <summary>
        /// 值域范围，仅当type 为'Range'时有效
        /// </summary>
        public List<TitleRangeInfo> ranges {
            get { return ___ranges; }
            set
            {
                // List<T> defines no != operator, so this is a reference comparison: a different
                // list object replaces the old one, and the same list object is left alone.
                if (___ranges == null || ___ranges != value) { ___ranges = value; }
            }
        }
        private bool? ___hidden;
        /// <summary>
        /// 是否隐藏图例
        /// </summary>
        public bool? hidden {
            get { return ___hidden; }
            set
            {
                if (___hidden != value) { ___hidden = value; }
            }
        }
        private _PaddingOption ___padding;
        /// <summary>
        /// 图例距离控件边界的距离
        /// </summary>
        public _PaddingOption padding {
            get { return ___padding; }
            set
            {
                if (___padding == null || ___padding != value) { ___padding = value; }
            }
        }
        private _PaddingOption ___itemPadding;
        /// <summary>
        /// 图例项之间的间距
        /// </summary>
        public _PaddingOption itemPadding {
            get { return ___itemPadding; }
            set
            {
                if (___itemPadding == null || ___itemPadding != value) { ___itemPadding = value; }
            }
        }
        
        /// <summary>
        /// None of the setters reads another field, so the order of these assignments does not
        /// change the result.
        /// </summary>
        public _LegendOption() {
            this.type = LegendType.Color;
            this.orientation = null;
            this.position = null;
            this.title = null;
            this.style = new _StyleOption();
            this.textStyle = new _TextStyleOption();
            this.titleStyle = new _TextStyleOption();
            this.hoverStyle = new _TextStyleOption();
            this.filteredOutStyle = new _TextStyleOption();
            // Starts as an empty list, so ranges is not null even for the default Color type.
            this.ranges = new List<TitleRangeInfo>();
            this.hidden = null;
            this.padding = new _PaddingOption();
            this.itemPadding = new _PaddingOption();
        }
    }
}
