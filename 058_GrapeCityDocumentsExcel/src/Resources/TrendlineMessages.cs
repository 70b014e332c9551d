using GrapeCity.Documents.Excel.Resources;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GrapeCity.Documents.Excel.Resources
{
    /// <summary>
    /// Trendline error messages, looked up by key with the usual culture fallback.
    /// </summary>
    internal static class TrendlineMessages
    {
        /// <summary>
        /// Keys must be unique within this table; a duplicate surfaces as an exception on first
        /// lookup.
        /// </summary>
        static ResourceTable sr = new ResourceTable(new RedorraViotry[]
        {
            new RedorraViotry
            (
                "Exception_TrendLineDataLabel_NotSupported",
                new Dictionary<string, string>
                {
                    { LanguageCodes.English, "The trendline equation label does not support this property." },
                    { LanguageCodes.Chinese, "趋势线公式标签不支持该属性。" },
                    { LanguageCodes.Japanese, "近似曲線の数式ラベルはこのプロパティをサポートしていません。" },
                    { LanguageCodes.Korean, "추세선 균등화 레이블은 이 속성을 지원하지 않습니다." }
                }
            ),
            new RedorraViotry
            (
                "Exception_OutOfRange_TrendlineOrder",
                new Dictionary<string, string>
                {
                    { LanguageCodes.English, "The order must be between 2 and 6." },
                    { LanguageCodes.Chinese, "阶数必须在2到6之间。" },
                    { LanguageCodes.Japanese, "2から6の間でなければなりません。" },
                    { LanguageCodes.Korean, "order은 2에서 6 사이여야 합니다." }
                }
            ),
        });

        /******************************* MP层使用的Getter start ******************************/
        /// <summary>
        /// en: The trendline equation label does not support this property.
        ///  zh-CN: 趋势线公式标签不支持该属性。
        ///  ja-JP: 近似曲線の数式ラベルはこのプロパティをサポートしていません。
        ///  ko-KR: 추세선 균등화 레이블은 이 속성을 지원하지 않습니다.
        /// </summary>
        public static string TrendLineDataLabelNotSupported => sr.GetString("Exception_TrendLineDataLabel_NotSupported");


        /// <summary>
        /// en: The order must be between 2 and 6.
        ///  zh-CN: 阶数必须在2到6之间。
        ///  ja-JP: 2から6の間でなければなりません。
        ///  ko-KR: order은 2에서 6 사이여야 합니다.
        /// </summary>
        public static string TrendlineOrderOutOfRange => sr.GetString("Exception_OutOfRange_TrendlineOrder");
        /******************************* MP层使用的Getter End ******************************/
        /******************************* MP层使用的Culture方式Getter Start ******************************/
        /// <summary>
        /// en: The trendline equation label does not support this property.
        ///  zh-CN: 趋势线公式标签不支持该属性。
        ///  ja-JP: 近似曲線の数式ラベルはこのプロパティをサポートしていません。
        ///  ko-KR: 추세선 균등화 레이블은 이 속성을 지원하지 않습니다.
        /// </summary>
        public static string TrendLineDataLabelNotSupportedFor(CultureInfo culture) => sr.GetStringInCulture("Exception_TrendLineDataLabel_NotSupported", culture);


        /// <summary>
        /// en: The order must be between 2 and 6.
        ///  zh-CN: 阶数必须在2到6之间。
        ///  ja-JP: 2から6の間でなければなりません。
        ///  ko-KR: order은 2에서 6 사이여야 합니다.
        /// </summary>
        public static string TrendlineOrderOutOfRangeFor(CultureInfo culture) => sr.GetStringInCulture("Exception_OutOfRange_TrendlineOrder", culture);
        /******************************* MP层使用的Culture方式Getter End ******************************/
        /******************************* Base层使用的string方式Getter Start ******************************/
        /// <summary>
        /// Get string by key
        /// </summary>
        public static string GetText(string key) => sr.GetString(key);

        /// <summary>
        /// Get string by key and culture
        /// </summary>
        public static string GetTextFor(string key, CultureInfo culture) => sr.GetStringInCulture(key, culture);
        /******************************* Base层使用的string方式Getter End ******************************/
    }

}
