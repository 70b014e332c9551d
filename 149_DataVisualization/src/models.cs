/*
 * Small option models read and written with Newtonsoft.Json: a numeric range, a named token with a
 * default output format, and a title paired with a to value. Each has a public parameterless
 * constructor so the serializer can create it and then fill the properties.
 */
using DataVisualization.options;
using Newtonsoft.Json;

namespace DataVisualization
{
    public class NumberRange
    {

        /// <summary>
        /// No check keeps lower at or below upper.
        /// </summary>
        [JsonProperty("upper")]
        public double upper { get; set; }

        [JsonProperty("lower")]
        public double lower { get; set; }

        public NumberRange() { }

    }
    public class LiteralToken
    {
        /// <summary>
        /// 参数名称
        /// </summary>
        [JsonProperty("name")]
        public string name { get; set; }

        /// <summary>
        /// 默认输出格式,仅支持C/N/D以及0.00类型
        /// </summary>
        [JsonProperty("defaultFormat")]

        public string defaultFormat { get; set; }

        public LiteralToken() { }
    }

    public class TitleRangeInfo
    {
        /// <summary>
        /// 引导线上显示的文本内容，最多支持输出1行，若文本内容过长，将自动截取保留文本开始部分，以省略号结
        /// 尾的方式显示，为了保证效果及可读性， 推荐文本不要超过8个汉字。
        /// </summary>
        public string title { get; set; }

        [JsonProperty("to")]
        public double to { get; set; }

        public TitleRangeInfo() { }
    }
}
