/*
 * Hands out sequential numbers for each customer and 番号区分 from the 番号管理 table. Inside one
 * transaction, ExecuteAsync reads the last number under a lock and reserves the next plus numbers
 * by inserting or updating the row. It then commits and returns the first number of the reserved
 * block.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ns.Common;

namespace Galvetix.Utility
{
    public static class Numbering
    {

        /// <summary>
        /// plus is the block size, so the caller may use StartNo through StartNo + plus - 1.
        /// </summary>
        public static async Task<int> ExecuteAsync(string customerId, string numberId, int plus = 1)
        {
            using DatabaseHelper dbHelper = new DatabaseHelper("");
            try
            {
                await dbHelper.OpenConnectionAsync();

                dbHelper.BeginTrans();

                int StartNo;
                // XLOCK with HOLDLOCK and ROWLOCK holds the row, or the key range where it would be, until commit,
                // so concurrent callers for the same customer and 番号区分 are serialized and cannot be given overlapping ranges.
                var dtData = await dbHelper.GetDataAsync(
                    "SELECT 最終番号 FROM 番号管理 WITH (XLOCK, HOLDLOCK, ROWLOCK) WHERE CustomerId = @CustomerId AND 番号区分 = @番号区分",
                    new Dictionary<string, object>
                    {
                        ["@CustomerId"] = NsConvert.ToDBString(customerId),
                        ["@番号区分"] = NsConvert.ToDBString(numberId)
                    }
                );
                // A null result is treated as a failed query and goes through the rollback path
                // below.
                if (dtData == null)
                {
                    throw new Exception("選択SQL文の実行に失敗しました。");
                }

                if (dtData.Rows.Count == 0)
                {
                    // With no row yet, numbering starts at 10000001. With plus = 3, the row is
                    // created with 最終番号 10000003 and 10000001 is returned.
                    StartNo = 10000001;
                    int LastNo = StartNo + plus - 1;
                    await InsertAsync(dbHelper, customerId, numberId, LastNo);
                }
                else
                {
                    // Otherwise the block starts one past the stored value: a stored 10000003 with
                    // plus = 2 gives StartNo 10000004 and stores 10000005.
                    StartNo = NsConvert.toInt(dtData.Rows[0]["最終番号"]) + 1;
                    int LastNo = StartNo + plus - 1;
                    await UpdateAsync(dbHelper, customerId, numberId, LastNo);
                }

                // The written row and the lock are released together at commit, and the number is
                // returned only after the commit succeeds.
                dbHelper.CommitTrans();

                return StartNo;
            }
            catch
            {
                // Any failure, including one in the commit, rolls back so the stored 最終番号 stays
                // unchanged, and the exception is rethrown to the caller.
                dbHelper.RollbackTrans();
                throw;
            }
        }

        /// <summary>
        /// Both write helpers run on the caller's open connection and transaction, and take 更新日時
        /// from the database server's clock.
        /// </summary>
        private static async Task InsertAsync(DatabaseHelper dbHelper, string customerId, string numberId, int lastNo)
        {
            var strSQL = @"
        INSERT INTO 番号管理 (
            CustomerId,番号区分,最終番号,更新日時
        ) VALUES (
            @CustomerId,@番号区分,@最終番号,GETDATE()
        )";

            var parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = NsConvert.ToDBString(customerId);
            parameters["@番号区分"] = NsConvert.ToDBString(numberId);
            parameters["@最終番号"] = NsConvert.ToDBInteger(lastNo);

            await dbHelper.ExecuteAsync(strSQL, parameters);
        }

        private static async Task UpdateAsync(DatabaseHelper dbHelper, string customerId, string numberId, int lastNo)
        {
            var strSQL = @"
        UPDATE 番号管理 SET
            最終番号 = @最終番号,
            更新日時 = GETDATE()
        WHERE
        CustomerId = @CustomerId AND 番号区分 = @番号区分";

            var parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = NsConvert.ToDBString(customerId);
            parameters["@番号区分"] = NsConvert.ToDBString(numberId);
            parameters["@最終番号"] = NsConvert.ToDBInteger(lastNo);

            await dbHelper.ExecuteAsync(strSQL, parameters);
        }
    }
}
