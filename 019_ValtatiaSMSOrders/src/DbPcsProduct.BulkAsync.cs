/*
 * Bulk merges and deletes DbPcsProduct records in SQL Server. Each operation creates a #Source
 * temp table, copies the records into it with SqlBulkCopy, and then runs a generated merge or
 * delete command against it. A finally block drops the table again. Every step uses the same
 * connection and transaction, because the temp table exists only in that session. The merge path
 * returns per-action counts and clears the records' new and dirty flags. The delete path returns
 * the affected row count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;
using static Microsoft.VisualBasic.CompilerServices.Conversions;
using static Microsoft.VisualBasic.CompilerServices.Operators;
using static Microsoft.VisualBasic.CompilerServices.ProjectData;

namespace Valtatia.SMSOrders
{
    internal partial class DbPcsProduct : INotifyPropertyChanged
    {
        /// <summary>
        /// Sends only records flagged new or dirty. For example, a list of five with two edited
        /// records uploads two rows. The call passes delete and by-changed as true and output as
        /// false.
        /// </summary>
        public static async Task<Changes> BulkMergeAsync(List<DbPcsProduct> lst, SqlConnection defaultCon = null, SqlTransaction defaultTran = null)
        {
            LinkedList<DbPcsProduct> unprocessedTransferRecords;
            unprocessedTransferRecords = new LinkedList<DbPcsProduct>();
            foreach (DbPcsProduct mergeRec in lst)
            {
                // Clean records are skipped entirely, so an unchanged list still runs the merge,
                // but with zero source rows.
                if (mergeRec.m_blnIsNew || mergeRec.m_blnIsDirty)
                    unprocessedTransferRecords.AddLast(mergeRec);
            }
            return await BulkMergeAsync(unprocessedTransferRecords.ToArray(), true, true, false, defaultCon, defaultTran);
        }

        /// <summary>
        /// Sends every record regardless of its flags, with delete, by-changed and output all set
        /// to true.
        /// </summary>
        public static async Task<Changes> BulkMergeAllAsync(List<DbPcsProduct> lst, SqlConnection defaultCon = null, SqlTransaction defaultTran = null)
        {
            return await BulkMergeAsync(lst.ToArray(), true, true, true, defaultCon, defaultTran);
        }

        public static async Task<Changes> BulkMergeAsync(DbPcsProduct[] lst, bool blnWithDelete, bool blnIsByChanged, bool blnWithOutput, SqlConnection defaultCon = null, SqlTransaction defaultTran = null)
        {
            // The table is created before the try block, so if creation fails, the drop in finally
            // is not attempted.
            await CreateMergeSourceTempTableAsync(defaultCon, defaultTran);
            Changes changs;
            try
            {
                await UploadMergeRecordsToTempAsync(lst, defaultCon, defaultTran);
                // The command is built only after the upload finishes, so it runs against a fully
                // populated #Source table.
                using (var cmd = CreateBulkMerge(blnWithDelete, blnIsByChanged, blnWithOutput, null, defaultCon, defaultTran))
                {
                    changs = await ProcessMergeAsync(lst, cmd, defaultCon, defaultTran);
                }
            }
            finally
            {
                // Drops the temp table even when the upload or merge throws, so a later call on
                // the same session can create it again.
                DropSourceTempTable(defaultCon, defaultTran);
            }
            // The flags are cleared only if no exception escaped above. After a failure, records
            // keep their new or dirty state and can be merged again.
            foreach (DbPcsProduct srcRec in lst)
            {
                srcRec.m_blnIsNew = false;
                srcRec.m_blnIsDirty = false;
            }
            return changs;
        }


        public static async Task<int> BulkDeleteAsync(List<DbPcsProduct> lst, SqlConnection defaultCon = null, SqlTransaction defaultTran = null)
        {
            return await BulkDeleteAsync(lst.ToArray(), defaultCon, defaultTran);
        }

        public static async Task<int> BulkDeleteAsync(DbPcsProduct[] lst, SqlConnection defaultCon = null, SqlTransaction defaultTran = null)
        {
            // Follows the same create, upload, drop sequence as the merge, but fills #Source from
            // each record's delete row data.
            await CreateDeleteSourceTempTableAsync(defaultCon, defaultTran);
            try
            {
                using (var srcTbl = CreateBulkDeleteTable())
                {
                    foreach (DbPcsProduct srcRec in lst)
                    {
                        var trgRec = srcTbl.NewRow();
                        srcRec.SetRowDelete(trgRec);
                        srcTbl.Rows.Add(trgRec);
                    }
                    using (var btc = new SqlBulkCopy(defaultCon, SqlBulkCopyOptions.Default, defaultTran))
                    {
                        btc.DestinationTableName = "#Source";
                        // Mapping each column by name means the DataTable's column order does not
                        // have to match the temp table's column order.
                        foreach (DataColumn dc in srcTbl.Columns)
                            btc.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dc.ColumnName, dc.ColumnName));
                        btc.WriteToServer(srcTbl);
                    }
                }
                using (var cmd = CreateBulkDelete(defaultCon, defaultTran))
                    return await cmd.ExecuteNonQueryAsync();
            }
            finally
            {
                DropSourceTempTable(defaultCon, defaultTran);
            }
        }

        /// <summary>
        /// Counts the rows returned by the merge command according to the action text in their
        /// first column. The comparison ignores case, and any other value is ignored. For example,
        /// rows "INSERT", "update" and "INSERT" produce 2 inserted, 1 updated and 0 deleted.
        /// </summary>
        private static async Task<Changes> ProcessMergeAsync(DbPcsProduct[] lst, SqlCommand cmd, SqlConnection defaultCon, SqlTransaction defaultTran)
        {
            int intInserted = 0;
            int intUpdated = 0;
            int intDeleted = 0;
            using (var rdr = await cmd.ExecuteReaderAsync())
            {
                try
                {
                    while (await rdr.ReadAsync())
                    {
                        // ToLower lets "INSERT" and "insert" count the same.
                        switch (Conversions.ToString(rdr[0]).ToLower())
                        {
                            case "insert":
                                intInserted++;
                                break;
                            case "update":
                                intUpdated++;
                                break;
                            case "delete":
                                intDeleted++;
                                break;
                        }
                    }
                }
                finally
                {
                    rdr.Close();
                }
            }
            return new Changes(intInserted, intUpdated, intDeleted);
        }

        private static async Task UploadMergeRecordsToTempAsync(DbPcsProduct[] lst, SqlConnection defaultCon, SqlTransaction defaultTran)
        {
            using (var srcTbl = CreateBulkMergeTable())
            {
                foreach (DbPcsProduct srcRec in lst)
                {
                    var trgRec = srcTbl.NewRow();
                    srcRec.SetRowMerge(trgRec);
                    srcTbl.Rows.Add(trgRec);
                }
                using (var btc = new SqlBulkCopy(defaultCon, SqlBulkCopyOptions.Default, defaultTran))
                {
                    btc.DestinationTableName = "#Source";
                    foreach (DataColumn dc in srcTbl.Columns)
                        btc.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dc.ColumnName, dc.ColumnName));
                    await btc.WriteToServerAsync(srcTbl);
                }
            }
        }

        /// <summary>
        /// Holds the inserted, updated and deleted totals from one merge.
        /// </summary>
        public class Changes
        {
            public int Inserted;
            public int Updated;
            public int Deleted;

            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
        }
    }
}
