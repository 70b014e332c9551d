/*
 * Links a series to a data field by name, with an optional legend label.
 */
namespace DataVisualization.options {
    /// <summary>
    /// 序列编码设置
    /// </summary>
    public class _EncodingOption : ___Option, IEncodingOption {
        private string ___field;
        /// <summary>
        /// 字段名称
        /// </summary>
        public string field {
            get { return ___field; }
            set { if (___field != value) { ___field = value; } }
        }
        private string __label;
        /// <summary>
        /// 图例标签名称
        /// </summary>
        public string label {
            get { return __label; }
            set { if (__label != value) { __label = value; } }
        }
        public _EncodingOption() {
            this.field = string.Empty;
            // label starts as null, while field starts as the empty string.
            this.label = null;
        }
    }
}
