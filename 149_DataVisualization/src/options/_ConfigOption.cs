/*
 * Gathers the chart-wide settings, mostly as nested option objects and a few values, each kept in
 * a private field behind a property. The constructor fills every property with a fresh default, so
 * a new config has no null members. The plotAreas setter is the only one with extra logic: when a
 * new list is assigned, it fills in any missing row and column positions of its areas.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DataVisualization.options {
    /// <summary>
    /// 全局可视化配置
    /// </summary>
    public class _ConfigOption : ___Option, IConfigOption {
        private _BarOption ___bar;
        public _BarOption bar {
            get { return ___bar; }
            set
            {
                // Stores value whenever the field is null or differs from it, and that includes
                // storing null. The other object-valued setters here follow the same pattern, so
                // only the constructor supplies their non-null defaults.
                if (___bar == null || ___bar != value) { ___bar = value; }
            }
        }
        private _HeaderOption ___header;
        public _HeaderOption header {
            get { return ___header; }
            set
            {
                if (___header == null || ___header != value) { ___header = value; }
            }
        }
        private _FooterOption ___footer;
        public _FooterOption footer {
            get { return ___footer; }
            set
            {
                if (___footer == null || ___footer != value) { ___footer = value; }
            }
        }
        /// <summary>
        /// Set here and again in the constructor, and both give the Office palette.
        /// </summary>
        private MultiType ___palette = new MultiType(Palette.Office);
        /// <summary>
        /// 配色方案 Office表示跟随主题
        /// </summary>
        [JsonConverter(typeof(MultiTypeAdaptiveConverter))]
        public MultiType palette {
            get { return ___palette; }
            set
            {
                if (___palette == null || ___palette != value) { ___palette = value; }
            }
        }
        private List<_PlotAreaOption> ___plotAreas;
        /// <summary>
        /// 绘图区设置
        /// </summary>
        public List<_PlotAreaOption> plotAreas {
            get { return ___plotAreas; }
            set
            {
                // The casts to object make this a reference comparison. Only assigning a different
                // list object runs the fill-in loop below; assigning the same list again does
                // nothing.
                if (___plotAreas == null || (___plotAreas as object) != (value as object))
                {
                    ___plotAreas = value;
                    // value must not be null, because the loop reads its Count. An area whose
                    // column is NaN gets column 0, and an area whose row is NaN gets its list
                    // index, so three areas with no position end up in rows 0, 1 and 2 of column
                    // 0. The area objects are changed in place, so the caller's list sees the new
                    // values. Areas added to the list later through the getter are not filled in.
                    for(var i = 0; i < ___plotAreas.Count; ++i)
                    {
                        var area = ___plotAreas[i];
                        if (double.IsNaN(area.column))
                        {
                            area.column = 0;
                        }
                        if (double.IsNaN(area.row))
                        {
                            area.row = i;
                        }
                    }
                }
            }
        }
        private _PlotAreaLayoutOption ___plotAreaLayout;
        public _PlotAreaLayoutOption plotAreaLayout {
            get { return ___plotAreaLayout; }
            set
            {
                // Compares by reference through the object casts, like plotAreas, but does no
                // fill-in.
                if (___plotAreaLayout == null || (___plotAreaLayout as object) != (value as object)) { ___plotAreaLayout = value; }
            }
        }
        private _LineStyleOption ___borderStyle;
        /// <summary>
        /// 绘图区边框样式
        /// </summary>
        public _LineStyleOption borderStyle {
            get { return ___borderStyle; }
            set
            {
                if (___borderStyle == null || ___borderStyle != value) { ___borderStyle = value; }
            }
        }
        private MultiType ___backgroundColor;
        /// <summary>
        /// 绘图区背景色或渐变色
        /// </summary>
        [JsonConverter(typeof(MultiTypeAdaptiveConverter))]
        public MultiType backgroundColor {
            get { return ___backgroundColor; }
            set
            {
                if (___backgroundColor == null || ___backgroundColor != value) { ___backgroundColor = value; }
            }
        }
        private _GlobalLegendOption ___legend;
        public _GlobalLegendOption legend {
            get { return ___legend; }
            set
            {
                if (___legend == null || ___legend != value) { ___legend = value; }
            }
        }
        private SelectionMode ___selectionMode;
        /// <summary>
        /// 选择模式
        /// </summary>
        public SelectionMode selectionMode {
            get { return ___selectionMode; }
            set
            {
                if (___selectionMode != value) { ___selectionMode = value; }
            }
        }
        private _SelectionStyleOption ___selectedStyle;
        /// <summary>
        /// 被选中的图样式
        /// </summary>
        public _SelectionStyleOption selectedStyle {
            get { return ___selectedStyle; }
            set
            {
                if (___selectedStyle == null || ___selectedStyle != value) { ___selectedStyle = value; }
            }
        }
        private _SelectionStyleOption ___unSelectedStyle;
        /// <summary>
        /// 未被选中的图样式
        /// </summary>
        public _SelectionStyleOption unselectedStyle {
            get { return ___unSelectedStyle; }
            set
            {
                if (___unSelectedStyle == null || ___unSelectedStyle != value) { ___unSelectedStyle = value; }
            }
        }
        private _StyleOption ___style;
        /// <summary>
        /// 默认样式
        /// </summary>
        public _StyleOption style {
            get { return ___style; }
            set
            {
                if (___style == null || ___style != value) { ___style = value; }
            }
        }
        private _TextStyleOption ___textStyle;
        /// <summary>
        /// 默认字体样式
        /// </summary>
        public _TextStyleOption textStyle {
            get { return ___textStyle; }
            set
            {
                if (___textStyle == null || ___textStyle != value) { ___textStyle = value; }
            }
        }
        private _PaddingOption ___padding;
        /// <summary>
        /// 控件上图表的内容与边界的距离
        /// </summary>
        public _PaddingOption padding {
            get { return ___padding; }
            set
            {
                if (___padding == null || ___padding != value) { ___padding = value; }
            }
        }
        public _ConfigOption()
        {
            // Every config gets its own new nested objects, so changing one config's header,
            // legend or styles does not touch another config built the same way.
            this.header = new _HeaderOption();
            this.footer = new _FooterOption();
            this.palette = new MultiType(Palette.Office);
            // Assigning an empty list runs the plotAreas fill-in, which has nothing to fill.
            this.plotAreas = new List<_PlotAreaOption>();
            this.plotAreaLayout = new _PlotAreaLayoutOption();
            this.borderStyle = new _LineStyleOption();
            // A MultiType wrapping null rather than a null field, so backgroundColor holds an
            // object after construction.
            this.backgroundColor = new MultiType(null);
            this.legend = new _GlobalLegendOption();
            this.selectionMode = SelectionMode.None;
            this.selectedStyle = new _SelectionStyleOption();
            this.unselectedStyle = new _SelectionStyleOption();
            this.style = new _StyleOption();
            this.textStyle = new _TextStyleOption();
            this.bar = new _BarOption();
            this.padding = new _PaddingOption();
        }
    }
}
