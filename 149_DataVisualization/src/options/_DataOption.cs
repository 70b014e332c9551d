/*
 * Describes one data field: a name, a list of raw values and a dateFormats setting. The
 * constructor starts these at an empty name, an empty list and a MultiType wrapping true.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DataVisualization.options {
    /// <summary>
    /// 字段定义
    /// </summary>
    public class _DataOption : ___Option, IDataOption {
        private string ___name;
        /// <summary>
        /// 字段名称
        /// </summary>
        public string name {
            get { return ___name; }
            set { if (___name != value) { ___name = value; } }
        }
        private List<object> ___values;
        /// <summary>
        /// 字段数据
        /// </summary>
        public List<object> values {
            get { return ___values; }
            set
            {
                // The object casts compare list references, so a different list object replaces
                // the old one and the same list object is left as is. Assigning null also passes
                // the test and is stored.
                if (___values == null || (___values as object) != (value as object)) { ___values = value; }
            }
        }
        private MultiType ___dateFormats;
        /// <summary>
        /// 是否用字符表示的日期
        /// </summary>
        [JsonConverter(typeof(MultiTypeAdaptiveConverter))]
        public MultiType dateFormats {
            get { return ___dateFormats; }
            set
            {
                if (___dateFormats == null || ___dateFormats != value) { ___dateFormats = value; }
            }
        }
        public _DataOption()
        {
            this.name = string.Empty;
            this.values = new List<object>();
            this.dateFormats = new MultiType(true);
        }
    }
}
