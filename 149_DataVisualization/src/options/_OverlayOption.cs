/*
 * Describes a decoration drawn with the chart: a type name, a label, a style object and an
 * OverlayPosition that defaults to Back.
 */
namespace DataVisualization.options {
    /// <summary>
    /// 图表装饰层
    /// </summary>
    public class _OverlayOption : ___Option, IOverlayOption {
        private string ___type;
        /// <summary>
        /// 覆盖图形类型
        /// </summary>
        public string type {
            get { return ___type; }
            set
            {
                // null is ignored, so once type is set it can only change to another non-null
                // string. label and style follow the same rule.
                if (value != null && value != ___type) { ___type = value; }
            }
        }
        private OverlayPosition ___position;
        /// <summary>
        /// 覆盖位置
        /// </summary>
        public OverlayPosition position {
            get { return ___position; }
            set
            {
                if (value != ___position) { ___position = value; }
            }
        }
        private string ___label;
        /// <summary>
        /// 标签
        /// </summary>
        public string label {
            get { return ___label; }
            set
            {
                if (value != null && value != ___label) { ___label = value; }
            }
        }
        private _StyleOption ___style;
        public _StyleOption style {
            get { return ___style; }
            set
            {
                if (value != null && ___style != value) { ___style = value; }
            }
        }
        public _OverlayOption()
        {
            // The string and style fields start as null, so these first non-null assignments pass
            // the null checks and take effect.
            this.position = OverlayPosition.Back;
            this.type = string.Empty;
            this.label = string.Empty;
            this.style = new _StyleOption();
        }
    }
}
