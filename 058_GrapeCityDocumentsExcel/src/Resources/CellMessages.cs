using GrapeCity.Documents.Excel.Resources;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GrapeCity.Documents.Excel.Resources
{
    /// <summary>
    /// Cell and formula error messages. Some Japanese and Korean entries hold the English text, so
    /// those cultures get English even though a translation slot exists.
    /// </summary>
    internal static class CellMessages
    {
        /// <summary>
        /// Keys must be unique within this table; a duplicate surfaces as an exception on first
        /// lookup.
        /// </summary>
        static ResourceTable sr = new ResourceTable(new RedorraViotry[]
        {
            new RedorraViotry
            (
                "Exception_FormulaInCellMustResultInANumber",
                new Dictionary<string, string>
                {
                    { LanguageCodes.English, "Formula in cell must result in a number." },
                    { LanguageCodes.Chinese, "单元格中的公式结果必须为数字。" },
                    { LanguageCodes.Japanese, "Formula in cell must result in a number." },
                    { LanguageCodes.Korean, "Formula in cell must result in a number." }
                }
            ),
            new RedorraViotry
            (
                "Exception_ChangingCellMustContainAValue",
                new Dictionary<string, string>
                {
                    { LanguageCodes.English, "Changing cell must contain a value." },
                    { LanguageCodes.Chinese, "变化的单元格必须包含一个值。" },
                    { LanguageCodes.Japanese, "Changing cell must contain a value." },
                    { LanguageCodes.Korean, "Changing cell must contain a value." }
                }
            ),
            new RedorraViotry
            (
                "Exception_CellMustContainAFormula",
                new Dictionary<string, string>
                {
                    { LanguageCodes.English, "Cell must contain a formula." },
                    { LanguageCodes.Chinese, "该单元格必须包含一个公式。" },
                    { LanguageCodes.Japanese, "Cell must contain a formula." },
                    { LanguageCodes.Korean, "Cell must contain a formula." }
                }
            ),
            new RedorraViotry
            (
                "Exception_MustBeASingleCell",
                new Dictionary<string, string>
                {
                    { LanguageCodes.English, "Must be a single cell." },
                    { LanguageCodes.Chinese, "必须为单个单元格。" },
                    { LanguageCodes.Japanese, "Must be a single cell." },
                    { LanguageCodes.Korean, "Must be a single cell." }
                }
            ),
            new RedorraViotry
            (
                "Exception_InvalidDefaultValueRange",
                new Dictionary<string, string>
                {
                    { LanguageCodes.English, "Setting a default value for an entire row/column is not supported." },
                    { LanguageCodes.Chinese, "不支持为整行/列设置默认值。" },
                    { LanguageCodes.Japanese, "行/列全体のデフォルト値の設定はサポートされていません。" },
                    { LanguageCodes.Korean, "전체 행/열에 대한 기본값 설정은 지원되지 않습니다." }
                }
            ),
            new RedorraViotry
            (
                "Exception_AsyncCustomFunction_CannotUseReference",
                new Dictionary<string, string>
                {
                    { LanguageCodes.English, "AsyncCustomFunction is not allowed to accept reference!" },
                    { LanguageCodes.Chinese, "异步函数的参数不允许使用单元格引用！" },
                    { LanguageCodes.Japanese, "AsyncCustomFunctionは参照を受け入れることができません。" },
                    { LanguageCodes.Korean, "AsyncCustomFunction은 참조를 허용할 수 없습니다!" }
                }
            ),

        });
        /******************************* MP层使用的Getter start ******************************/
        /// <summary>
        /// en: Formula in cell must result in a number.
        ///  zh-CN: 单元格中的公式结果必须为数字。
        ///  ja-JP: Formula in cell must result in a number.
        ///  ko-KR: Formula in cell must result in a number.
        /// </summary>
        public static string FormulaInCellMustResultInANumber => sr.GetString("Exception_FormulaInCellMustResultInANumber");


        /// <summary>
        /// en: Changing cell must contain a value.
        ///  zh-CN: 变化的单元格必须包含一个值。
        ///  ja-JP: Changing cell must contain a value.
        ///  ko-KR: Changing cell must contain a value.
        /// </summary>
        public static string ChangingCellMustContainAValue => sr.GetString("Exception_ChangingCellMustContainAValue");


        /// <summary>
        /// en: Cell must contain a formula.
        ///  zh-CN: 该单元格必须包含一个公式。
        ///  ja-JP: Cell must contain a formula.
        ///  ko-KR: Cell must contain a formula.
        /// </summary>
        public static string CellMustContainAFormula => sr.GetString("Exception_CellMustContainAFormula");


        /// <summary>
        /// en: Must be a single cell.
        ///  zh-CN: 必须为单个单元格。
        ///  ja-JP: Must be a single cell.
        ///  ko-KR: Must be a single cell.
        /// </summary>
        public static string MustBeASingleCell => sr.GetString("Exception_MustBeASingleCell");


        /// <summary>
        /// en: Setting a default value for an entire row/column is not supported.
        ///  zh-CN: 不支持为整行/列设置默认值。
        ///  ja-JP: 行/列全体のデフォルト値の設定はサポートされていません。
        ///  ko-KR: 전체 행/열에 대한 기본값 설정은 지원되지 않습니다.
        /// </summary>
        public static string InvalidDefaultValueRange => sr.GetString("Exception_InvalidDefaultValueRange");


        /// <summary>
        /// en: AsyncCustomFunction is not allowed to accept reference!
        ///  zh-CN: 异步函数的参数不允许使用单元格引用！
        ///  ja-JP: AsyncCustomFunctionは参照を受け入れることができません。
        ///  ko-KR: AsyncCustomFunction은 참조를 허용할 수 없습니다!
        /// </summary>
        public static string AsyncCustomFunctionCannotUseReference => sr.GetString("Exception_AsyncCustomFunction_CannotUseReference");
        /******************************* MP层使用的Getter End ******************************/
        /******************************* MP层使用的Culture方式Getter Start ******************************/
        /// <summary>
        /// en: Formula in cell must result in a number.
        ///  zh-CN: 单元格中的公式结果必须为数字。
        ///  ja-JP: Formula in cell must result in a number.
        ///  ko-KR: Formula in cell must result in a number.
        /// </summary>
        public static string FormulaInCellMustResultInANumberFor(CultureInfo culture) => sr.GetStringInCulture("Exception_FormulaInCellMustResultInANumber", culture);


        /// <summary>
        /// en: Changing cell must contain a value.
        ///  zh-CN: 变化的单元格必须包含一个值。
        ///  ja-JP: Changing cell must contain a value.
        ///  ko-KR: Changing cell must contain a value.
        /// </summary>
        public static string ChangingCellMustContainAValueFor(CultureInfo culture) => sr.GetStringInCulture("Exception_ChangingCellMustContainAValue", culture);


        /// <summary>
        /// en: Cell must contain a formula.
        ///  zh-CN: 该单元格必须包含一个公式。
        ///  ja-JP: Cell must contain a formula.
        ///  ko-KR: Cell must contain a formula.
        /// </summary>
        public static string CellMustContainAFormulaFor(CultureInfo culture) => sr.GetStringInCulture("Exception_CellMustContainAFormula", culture);


        /// <summary>
        /// en: Must be a single cell.
        ///  zh-CN: 必须为单个单元格。
        ///  ja-JP: Must be a single cell.
        ///  ko-KR: Must be a single cell.
        /// </summary>
        public static string MustBeASingleCellFor(CultureInfo culture) => sr.GetStringInCulture("Exception_MustBeASingleCell", culture);


        /// <summary>
        /// en: Setting a default value for an entire row/column is not supported.
        ///  zh-CN: 不支持为整行/列设置默认值。
        ///  ja-JP: 行/列全体のデフォルト値の設定はサポートされていません。
        ///  ko-KR: 전체 행/열에 대한 기본값 설정은 지원되지 않습니다.
        /// </summary>
        public static string InvalidDefaultValueRangeFor(CultureInfo culture) => sr.GetStringInCulture("Exception_InvalidDefaultValueRange", culture);


        /// <summary>
        /// en: AsyncCustomFunction is not allowed to accept reference!
        ///  zh-CN: 异步函数的参数不允许使用单元格引用！
        ///  ja-JP: AsyncCustomFunctionは参照を受け入れることができません。
        ///  ko-KR: AsyncCustomFunction은 참조를 허용할 수 없습니다!
        /// </summary>
        public static string AsyncCustomFunctionCannotUseReferenceFor(CultureInfo culture) => sr.GetStringInCulture("Exception_AsyncCustomFunction_CannotUseReference", culture);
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
