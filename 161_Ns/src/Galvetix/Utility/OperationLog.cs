/*
 * Writes rows to the 操作ログ table, recording what a user did in a program. Callers build an
 * OperationLogModel with CreateTemplateOperationLog. That method fills in the current user and
 * customer from UserInfo and copies only the optional values that were passed. The caller then
 * hands the model to Insert, which maps it onto the parameters of one INSERT statement and runs it
 * on a connection of its own. Database errors in Insert are logged as warnings and do not reach
 * the caller.
 */
using Ns.Common;
using Ns.Common.OperationLog;

namespace Galvetix.Utility
{
    public class OperationLog
    {
        /// <summary>
        /// 操作ログのタイプ
        /// </summary>
        public enum OperationLogType
        {
            /// <summary>
            /// The numeric values are what gets stored: Insert writes them as two-digit text, so
            /// View becomes "02" and Export becomes "10".
            /// </summary>
            Login = 0,
            Start = 1,
            View = 2,
            Insert = 3,
            Update = 4,
            Delete = 5,
            Export = 10,
            Import = 11,
            Print = 12,
            Execute = 90,
            Other = 99
        }

        /// <summary>
        /// Each call creates, opens and disposes its own DatabaseHelper.
        /// </summary>
        public static async Task Insert(OperationLogModel model)
        {
            var sql = @"
                INSERT INTO 操作ログ
                (
                    操作ログ日時
                    ,操作ログタイプ
                    ,操作ログ説明
                    ,プログラムID
                    ,ユーザーID
                    ,CustomerId
                    ,事業所SEQ
                    ,個人SEQ
                    ,家族SEQ
                    ,対象年月日
                    ,その他SEQ_01
                    ,その他SEQ_02
                    ,その他SEQ_03
                    ,その他SEQ_04
                    ,その他SEQ_05
                    ,その他キー_01
                    ,その他キー_02
                    ,その他キー_03
                    ,その他キー_04
                    ,その他キー_05
                ) VALUES (
                    @操作ログ日時
                    ,@操作ログタイプ
                    ,@操作ログ説明
                    ,@プログラムID
                    ,@ユーザーID
                    ,@CustomerId
                    ,@事業所SEQ
                    ,@個人SEQ
                    ,@家族SEQ
                    ,@対象年月日
                    ,@その他SEQ_01
                    ,@その他SEQ_02
                    ,@その他SEQ_03
                    ,@その他SEQ_04
                    ,@その他SEQ_05
                    ,@その他キー_01
                    ,@その他キー_02
                    ,@その他キー_03
                    ,@その他キー_04
                    ,@その他キー_05
                ) ";

            var parameters = new Dictionary<string, object>();
            // The timestamp comes from the local clock when Insert runs, not from the model.
            parameters["@操作ログ日時"] = DateTime.Now;
            // ToString("00") pads single-digit types, so Delete = 5 is written as "05", and Other
            // = 99 as "99".
            parameters["@操作ログタイプ"] = NsConvert.toInt(model.操作ログタイプ).ToString("00");
            parameters["@操作ログ説明"] = NsConvert.ToDBString(model.操作ログ説明);
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@ユーザーID"] = NsConvert.ToDBString(model.ユーザーID);
            parameters["@CustomerId"] = NsConvert.ToDBString(model.CustomerId);
            parameters["@事業所SEQ"] = NsConvert.ToDBInteger(model.事業所SEQ);
            parameters["@個人SEQ"] = NsConvert.ToDBInteger(model.個人SEQ);
            parameters["@家族SEQ"] = NsConvert.ToDBInteger(model.家族SEQ);
            parameters["@対象年月日"] = NsConvert.ToDBString(model.対象年月日);
            parameters["@その他SEQ_01"] = NsConvert.ToDBInteger(model.その他SEQ_01);
            parameters["@その他SEQ_02"] = NsConvert.ToDBInteger(model.その他SEQ_02);
            parameters["@その他SEQ_03"] = NsConvert.ToDBInteger(model.その他SEQ_03);
            parameters["@その他SEQ_04"] = NsConvert.ToDBInteger(model.その他SEQ_04);
            parameters["@その他SEQ_05"] = NsConvert.ToDBInteger(model.その他SEQ_05);
            parameters["@その他キー_01"] = NsConvert.ToDBString(model.その他キー_01);
            parameters["@その他キー_02"] = NsConvert.ToDBString(model.その他キー_02);
            parameters["@その他キー_03"] = NsConvert.ToDBString(model.その他キー_03);
            parameters["@その他キー_04"] = NsConvert.ToDBString(model.その他キー_04);
            parameters["@その他キー_05"] = NsConvert.ToDBString(model.その他キー_05);

            try
            {
                // Creating, opening and executing all sit inside the try, so a connection failure
                // is handled the same way as a failed insert.
                using var dbHelper = new DatabaseHelper("");
                await dbHelper.OpenConnectionAsync();
                await dbHelper.ExecuteAsync(sql, parameters);
            }
            catch (Exception ex)
            {
                // The exception is swallowed after logging, and the caller gets no signal that the
                // row was not written.
                NsLog.NsLogger.Warn(ex, "OperationLog.Insert failed");
            }
        }

        /// <summary>
        /// 操作ログモデルを作成する
        /// </summary>
        /// <param name="id">プログラムID</param>
        /// <param name="type">操作ログタイプ</param>
        /// <param name="logExplanation">ログ説明</param>
        /// <param name="jgySeq">事業所SEQ</param>
        /// <param name="kjnSeq">個人SEQ</param>
        /// <param name="familySeq">家族SEQ</param>
        /// <param name="targetYMD">対象年月日</param>
        /// <param name="otherSeq1"></param>
        /// <param name="otherSeq2"></param>
        /// <param name="otherSeq3"></param>
        /// <param name="otherSeq4"></param>
        /// <param name="otherSeq5"></param>
        /// <param name="otherKey1"></param>
        /// <param name="otherKey2"></param>
        /// <param name="otherKey3"></param>
        /// <param name="otherKey4"></param>
        /// <param name="otherKey5"></param>
        /// <returns></returns>
        public static OperationLogModel CreateTemplateOperationLog(string id, OperationLogType type, string? logExplanation = null, int? jgySeq = null, int? kjnSeq = null, int? familySeq = null,
            string? targetYMD = null, int? otherSeq1 = null, int? otherSeq2 = null, int? otherSeq3 = null, int? otherSeq4 = null, int? otherSeq5 = null, string? otherKey1 = null,
            string? otherKey2 = null, string? otherKey3 = null, string? otherKey4 = null, string? otherKey5 = null)
        {
            // Arguments left out stay at whatever OperationLogModel starts with; a null argument
            // never overwrites a field.
            OperationLogModel result = new OperationLogModel();
            // The enum is stored as its int value, which Insert later formats as two digits.
            result.操作ログタイプ = (int)type;
            if (logExplanation != null)
                result.操作ログ説明 = logExplanation;
            result.プログラムID = id;

            // User and customer are read from the static UserInfo when the model is built, not
            // when Insert runs.
            result.ユーザーID = UserInfo.UserId;
            result.CustomerId = UserInfo.CustomerId;

            if (jgySeq != null)
                result.事業所SEQ = jgySeq.Value;
            if (kjnSeq != null)
                result.個人SEQ = kjnSeq.Value;
            if (familySeq != null)
                result.家族SEQ = familySeq.Value;
            if (targetYMD != null)
                result.対象年月日 = targetYMD;
            if (otherSeq1 != null)
                result.その他SEQ_01 = otherSeq1.Value;
            if (otherSeq2 != null)
                result.その他SEQ_02 = otherSeq2.Value;
            if (otherSeq3 != null)
                result.その他SEQ_03 = otherSeq3.Value;
            if (otherSeq4 != null)
                result.その他SEQ_04 = otherSeq4.Value;
            if (otherSeq5 != null)
                result.その他SEQ_05 = otherSeq5.Value;
            if (otherKey1 != null)
                result.その他キー_01 = otherKey1;
            if (otherKey2 != null)
                result.その他キー_02 = otherKey2;
            if (otherKey3 != null)
                result.その他キー_03 = otherKey3;
            if (otherKey4 != null)
                result.その他キー_04 = otherKey4;
            if (otherKey5 != null)
                result.その他キー_05 = otherKey5;

            return result;
        }
    }
}
