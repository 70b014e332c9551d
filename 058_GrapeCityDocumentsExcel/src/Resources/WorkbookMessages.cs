using GrapeCity.Documents.Excel.Resources;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GrapeCity.Documents.Excel.Resources
{
    /// <summary>
    /// Workbook messages for password limits and for insert or delete operations blocked by tables,
    /// pivot tables, merged cells, formula ranges or filters.
    /// </summary>
    internal static class WorkbookMessages
    {
        /// <summary>
        /// Most entries have no Korean text, so Korean cultures fall back to English. Keys must be
        /// unique within this table.
        /// </summary>
        static ResourceTable sr = new ResourceTable(new RedorraViotry[]
        {
            new RedorraViotry
            (
                "WorkBook_Password_Limitation_Exception",
                new Dictionary<string, string>
                {
                    {LanguageCodes.English, "The maximum password length is 255 characters."},
                    {LanguageCodes.Chinese, "密码最大长度为255个字符。" },
                    {LanguageCodes.Japanese, "最大のパスワード長は255文字です。" },
                    {LanguageCodes.Korean, "최대 비밀번호 길이는 255자입니다." }
                }
            ),
            new RedorraViotry
            (
                "DeleteCellsInTableException",
                new Dictionary<string, string> {
                    {LanguageCodes.English, "This is an illegal operation because it would delete cells in a table." },
                    {LanguageCodes.Chinese ,  "该操作不合法因为该操作会删除表格中的单元格。" },
                    {LanguageCodes.Japanese ,  "これはテーブル内のセルを削除しようとする不正な操作です。" }
                }
            ),
            new RedorraViotry
            (
                "DeleteCellsInPivotTableException",
                new Dictionary<string, string>{
                    {LanguageCodes.English ,  "This is an illegal operation because it would delete cells in a pivot table." },
                    {LanguageCodes.Chinese ,  "该操作不合法因为该操作会删除数据透视表中的单元格。" },
                    {LanguageCodes.Japanese ,  "これはピボットテーブル内のセルを削除しようとする不正な操作です。" }
                }
            ),
            new RedorraViotry
            (
                "DeleteCellsInMergeCellOrFormulaRangeException",
                new Dictionary<string, string> {
                    {
                        LanguageCodes.English ,
                        "This is an illegal operation because it would delete cells within merged cells or a formula range."
                    },
                    {
                        LanguageCodes.Chinese ,
                        "该操作不合法因为该操作会删除合并单元格或公式区域中的部分单元格。"
                    },
                    {
                        LanguageCodes.Japanese ,
                        "これは結合されたセルや数式の範囲を含むセルを削除しようとする不正な操作です。"
                    }
                }
            ),
            new RedorraViotry
            (
                "DeleteCellsInFilterRangeException",
                new Dictionary<string, string> {
                    {
                        LanguageCodes.English ,
                        "This is an illegal operation because it would delete cells in a filter range."
                    },
                    {
                        LanguageCodes.Chinese ,
                        "该操作不合法因为该操作会删除中的筛选器区域的单元格。"
                    },
                    {
                        LanguageCodes.Japanese ,
                        "これはフィルタの範囲内のセルを削除しようとする不正な操作です。"
                    }
                }
            ),
            new RedorraViotry
            (
                "InsertCellsInTableException",
                new Dictionary<string, string> {
                    {LanguageCodes.English ,  "This is an illegal operation because it would insert cells in a table." },
                    {LanguageCodes.Chinese ,  "该操作不合法因为该操作会在表格中插入单元格。" },
                    {LanguageCodes.Japanese ,  "これはテーブルにセルを挿入しようとする不正な操作です。" }
                }
            ),
            new RedorraViotry
            (
                "InsertCellsInPivotTableException",
                new Dictionary<string, string> {
                    {LanguageCodes.English ,  "This is an illegal operation because it would insert cells in a pivot table." },
                    {LanguageCodes.Chinese ,  "该操作不合法因为该操作会在数据透视表中插入单元格。" },
                    {LanguageCodes.Japanese ,  "これはピボットテーブルにセルを挿入しようとする不正な操作です。" }
                }
            ),
            new RedorraViotry
            (
                "InsertCellsInMergeCellOrFormulaRangeException",
                new Dictionary<string, string> {
                    {
                        LanguageCodes.English ,
                        "This is an illegal operation because it would insert cells within merged cells or a formula range."
                    },
                    {
                        LanguageCodes.Chinese ,
                        "该操作不合法因为该操作会在合并单元格或公式区域中插入单元格。"
                    },
                    {
                        LanguageCodes.Japanese ,
                        "これは結合されたセル内や数式の範囲内にセルを挿入しようとする不正な操作です。"
                    }
                }
            ),
            new RedorraViotry
            (
                "InsertCellsInFilterRangeException",
                new Dictionary<string, string> {
                    {
                        LanguageCodes.English ,
                        "This is an illegal operation because it would insert cells in a filter range."
                    },
                    {
                        LanguageCodes.Chinese ,
                        "该操作不合法因为该操作会在筛选器区域插入单元格。"
                    },
                    {
                        LanguageCodes.Japanese ,
                        "これはフィルタの範囲内にセルを挿入しようとする不正な操作です。"
                    }
                }
            ),
        });


        /// <summary>
        /// The maximum password length is 255 characters.
        /// </summary>
        public static string WorkbookPasswordLimitationException => sr.GetString("WorkBook_Password_Limitation_Exception");

        /// <summary>
        /// This is an illegal operation because it would delete cells in a table.
        /// </summary>
        public static string DeleteCellsInTableException => sr.GetString("DeleteCellsInTableException");

        /// <summary>
        /// This is an illegal operation because it would delete cells in a pivot table.
        /// </summary>
        public static string DeleteCellsInPivotTableException => sr.GetString("DeleteCellsInPivotTableException");

        /// <summary>
        /// This is an illegal operation because it would delete cells within merged
        ///  cells or a formula range.
        /// </summary>
        public static string DeleteCellsInMergeCellOrFormulaRangeException =>
            sr.GetString("DeleteCellsInMergeCellOrFormulaRangeException");

        /// <summary>
        /// This is an illegal operation because it would delete cells in a filter range.
        /// </summary>
        public static string DeleteCellsInFilterRangeException => sr.GetString("DeleteCellsInFilterRangeException");

        /// <summary>
        /// This is an illegal operation because it would insert cells in a table
        /// </summary>
        public static string InsertCellsInTableException => sr.GetString("InsertCellsInTableException");

        /// <summary>
        /// This is an illegal operation because it would insert cells in a pivot table.
        /// </summary>
        public static string InsertCellsInPivotTableException => sr.GetString("InsertCellsInPivotTableException");

        /// <summary>
        /// This is an illegal operation because it would insert cells within merged cells
        ///  or a formula range.
        /// </summary>
        public static string InsertCellsInMergeCellOrFormulaRangeException => sr.GetString("InsertCellsInMergeCellOrFormulaRangeException");

        /// <summary>
        /// This is an illegal operation because it would insert cells in a filter range.
        /// </summary>
        public static string InsertCellsInFilterRangeException => sr.GetString("InsertCellsInFilterRangeException");

        /// <summary>
        /// The maximum password length is 255 characters.
        /// </summary>
        public static string WorkbookPasswordLimitationExceptionFor(CultureInfo culture) => sr.GetStringInCulture("WorkBook_Password_Limitation_Exception", culture);

        /// <summary>
        /// This is an illegal operation because it would delete cells in a table.
        /// </summary>
        public static string DeleteCellsInTableExceptionFor(CultureInfo culture) => sr.GetStringInCulture("DeleteCellsInTableException", culture);

        /// <summary>
        /// This is an illegal operation because it would delete cells in a pivot table.
        /// </summary>
        public static string DeleteCellsInPivotTableExceptionFor(CultureInfo culture) => sr.GetStringInCulture("DeleteCellsInPivotTableException", culture);

        /// <summary>
        /// This is an illegal operation because it would delete cells within merged
        ///  cells or a formula range.
        /// </summary>
        public static string DeleteCellsInMergeCellOrFormulaRangeExceptionFor(CultureInfo culture) =>
            sr.GetStringInCulture("DeleteCellsInMergeCellOrFormulaRangeException", culture);

        /// <summary>
        /// This is an illegal operation because it would delete cells in a filter range.
        /// </summary>
        public static string DeleteCellsInFilterRangeExceptionFor(CultureInfo culture) => sr.GetStringInCulture("DeleteCellsInFilterRangeException", culture);

        /// <summary>
        /// This is an illegal operation because it would insert cells in a table
        /// </summary>
        public static string InsertCellsInTableExceptionFor(CultureInfo culture) => sr.GetStringInCulture("InsertCellsInTableException", culture);

        /// <summary>
        /// This is an illegal operation because it would insert cells in a pivot table.
        /// </summary>
        public static string InsertCellsInPivotTableExceptionFor(CultureInfo culture) => sr.GetStringInCulture("InsertCellsInPivotTableException", culture);

        /// <summary>
        /// This is an illegal operation because it would insert cells within merged cells
        ///  or a formula range.
        /// </summary>
        public static string InsertCellsInMergeCellOrFormulaRangeExceptionFor(CultureInfo culture) => sr.GetStringInCulture("InsertCellsInMergeCellOrFormulaRangeException", culture);

        /// <summary>
        /// This is an illegal operation because it would insert cells in a filter range.
        /// </summary>
        public static string InsertCellsInFilterRangeExceptionFor(CultureInfo culture) => sr.GetStringInCulture("InsertCellsInFilterRangeException", culture);

        /// <summary>
        /// Get string by key
        /// </summary>
        public static string GetText(string key) => sr.GetString(key);

        /// <summary>
        /// Get string by key and culture
        /// </summary>
        public static string GetTextFor(string key, CultureInfo culture) => sr.GetStringInCulture(key, culture);
    }

}
