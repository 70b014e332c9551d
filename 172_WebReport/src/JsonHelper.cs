/*
 * Wraps Newtonsoft.Json serialization; a null object gives "{}" instead of the text "null".
 */
using Newtonsoft.Json;
using System;
using System.Web;

namespace WebReport
{
    /// <summary>
    /// 利用Newtonsoft.Json 组件，实现C#对象直接转换为JSON的编码
    /// </summary>
    public class JsonHelper
    {
        /// <summary>
        /// 把一个对象编码为 Json字符串
        /// </summary>
        public static string Serialize(Object sender)
        {
            string ret = "{}";
            if (null != sender)
            {
                ret = JsonConvert.SerializeObject(sender);
            }
            return ret;
        }
    }
}
