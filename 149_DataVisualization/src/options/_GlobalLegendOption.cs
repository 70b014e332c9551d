/*
 * Holds legend settings that apply to the whole chart: orientation, position, wrapping,
 * visibility, size, two paddings and five style objects. Nullable orientation, position and hidden
 * start at null, and width and height start at NaN, so each can stay unset. The constructor
 * creates fresh style and padding objects for every instance.
 */
namespace DataVisualization.options {
    public class _GlobalLegendOption : ___Option, IGlobalLegendOption {
        private Orientation? ___orientation;
        /// <summary>
        /// 图例方向
        /// </summary>
        public Orientation? orientation {
            get { return ___orientation; }
            set
            {
                // A nullable comparison, so changing between null and a set orientation counts as
                // a difference and is stored.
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
        private bool ___wrapping;
        /// <summary>
        /// 图例项自动换行
        /// </summary>
        public bool wrapping {
            get { return ___wrapping; }
            set
            {
                // While position is null the value is assigned without comparing; otherwise only a
                // different value is assigned. In both cases wrapping ends up equal to value.
                if (___position == null || ___wrapping != value) { ___wrapping = value; }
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
        private bool? ___hidden;
        /// <summary>
        /// 是否隐藏图例
        /// </summary>
        public bool? hidden {
            get { return ___hidden; }
            set
            {
                // null is kept as a third state alongside true and false, and the constructor
                // starts here.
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
        private double ___width;
        public double width {
            get { return ___width; }
            set
            {
                // NaN, the constructor's default, is stored as given. Any other number is stored
                // without a range check.
                if (___width != value) { ___width = value; }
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
        /// Every nested object here is new, so two freshly built legend options share no style or
        /// padding instance.
        /// </summary>
        public _GlobalLegendOption() {
            this.orientation = null;
            this.position = null;
            this.wrapping = false;
            this.style = new _StyleOption();
            this.textStyle = new _TextStyleOption();
            this.titleStyle = new _TextStyleOption();
            this.hoverStyle = new _TextStyleOption();
            this.filteredOutStyle = new _TextStyleOption();
            this.hidden = null;
            this.width = double.NaN;
            this.height = double.NaN;
            this.padding = new _PaddingOption();
            this.itemPadding = new _PaddingOption();
        }
    }
}
