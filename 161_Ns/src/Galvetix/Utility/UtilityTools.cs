/*
 * Provides static helpers for yyyyMMdd date strings, for splitting text into chunks by Shift_JIS
 * byte width, and for reading the general-purpose master table from the common database.
 * LoadGenericMaster relies on IsYmdValid to fall back to today's date when no usable target date
 * is given.
 */
using Ns.Common.NsLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace Galvetix.Utility
{
    public static class UtilityTools
    {
        #region 汎用
        /// <summary>
        /// 日付書式チェック(yyyymmdd)
        /// </summary>
        public static bool IsYmdValid(string? yyyymmdd)
        {
            // Null, empty, or any string that is not exactly eight digits forming a real calendar
            // date fails. The current culture serves as the format provider.
            if (DateTime.TryParseExact(yyyymmdd, "yyyyMMdd", null, DateTimeStyles.None, out _))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 日付変換(yyyymmdd)
        /// </summary>
        public static DateTime? YmdToDate(string? yyyymmdd)
        {
            if (IsYmdValid(yyyymmdd))
            { 
                // The null-forgiving operator holds because IsYmdValid returns false for null.
                return DateTime.ParseExact(yyyymmdd!, "yyyyMMdd", null);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// バイト単位で文字列を分割する
        /// </summary>
        /// <param name="text">分割対象文字列</param>
        /// <param name="byteLength">バイト最大長</param>
        public static List<string> SplitByByteLength(string text, int byteLength)
        {
            var result = new List<string>();
            var currentLine = new StringBuilder();
            int currentByteCount = 0;

            foreach (char c in text)
            {
                // A character counts as two bytes when Shift_JIS encodes it in more than one byte,
                // and as one byte otherwise.
                int charByteLength = IsFullWidth(c) ? 2 : 1;

                // A character that would push the chunk past the limit starts a new chunk. Example
                // with limit 4: for "aあbc" the counts run 1, 3, 4, then c would make 5, so the
                // result is "aあb" and "c". With a limit below 2, a leading two-byte character
                // first flushes an empty chunk.
                if (currentByteCount + charByteLength > byteLength)
                {
                    result.Add(currentLine.ToString());
                    currentLine.Clear();
                    currentByteCount = 0;
                }

                currentLine.Append(c);
                currentByteCount += charByteLength;
            }

            // Empty input returns an empty list.
            if (currentLine.Length > 0)
            {
                result.Add(currentLine.ToString());
            }

            return result;
        }

        /// <summary>
        /// 文字が全角かどうかを判定
        /// </summary>
        private static bool IsFullWidth(char c)
        {
            return Encoding.GetEncoding("shift_jis").GetByteCount(new char[] { c }) > 1;
        }

        /// <summary>
        /// 汎用マスタ取得
        /// </summary>
        public static async Task<DataTable> LoadGenericMaster(string code, string? targetYmd = null)
        {
            var target = targetYmd;
            // A null, empty or malformed targetYmd falls back to today as yyyyMMdd.
            if (!IsYmdValid(target))
                target = DateTime.Today.ToString("yyyyMMdd");
            try
            {
                var dbHealper = new DatabaseHelper("", false); // マスタは共通DBから
                await dbHealper.OpenConnectionAsync();

                var sql = new StringBuilder();
                // The target date is bound once and compared as a string against both bounds. Rows
                // whose end date is NULL do not match.
                sql.AppendLine("SELECT 区分")
                    .AppendLine(", 区分名称")
                    .AppendLine("FROM 汎用マスタ")
                    .AppendLine("WHERE コード=@param1")
                    .AppendLine("  AND 適用開始日<=@param2")
                    .AppendLine("  AND 適用終了日>=@param2");
                var parameters = new Dictionary<string, object>
                {
                    { "@param1", code },
                    { "@param2", target },
                };
                DataTable? result = await dbHealper.GetDataAsync(sql.ToString(), parameters);
                dbHealper.Dispose();
                // The table from GetDataAsync is returned as is, and it may also be null.
                return result;
            }
            catch (Exception ex) 
            {
                NsLogger.Error(ex, "未知のエラーが発生しました。");
                // On an exception the method logs and returns null despite the non-nullable return
                // type, so callers must check for null.
                return null!;
            }
        }
        #endregion
    }
}
