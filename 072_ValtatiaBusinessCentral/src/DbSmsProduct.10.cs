/*
 * Reads, writes and deletes DbSmsProduct rows asynchronously, passing the optional connection and
 * transaction to every command it builds. LoadAsync and LoadAllAsync build a select and hand it to
 * the shared loaders. SaveAsync and DeleteAsync act on one object according to its new and dirty
 * flags. The bulk merge fills a temp source table, runs a merge command over it and then drops it.
 * The bulk delete copies only the keys with SqlBulkCopy before running its delete command. Both
 * bulk paths clear the flags of every object passed once their commands succeed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

using System.Data.SqlClient;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

using Microsoft.VisualBasic.CompilerServices;

using Valtatia.Lib;

using PlantControlSystem.Service.DataContracts;
using PlantControlSystem.Service.DataContracts.ObjectContracts;


namespace Valtatia.BusinessCentral
{
    public partial class DbSmsProduct : INotifyPropertyChanged
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502")]
        public static async Task<List<DbSmsProduct>> LoadAllAsync( System.Data.SqlClient.SqlConnection oSQLConnection = null, System.Data.SqlClient.SqlTransaction oSQLTransaction = null)
        {
            // Unlike LoadAsync, no condition string or parameter is passed, so the select is not
            // narrowed to any ProductID.
            using (var oCommand = CreateSelect(null, null, null, oSQLConnection, oSQLTransaction))
            {
                return await LoadFromCommandListAsync(oCommand);
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502")]
        public static async Task<DbSmsProduct> LoadAsync( System.Int32 ProductID, System.Data.SqlClient.SqlConnection oSQLConnection = null, System.Data.SqlClient.SqlTransaction oSQLTransaction = null)
        {
            // The one condition and its parameter match by name, and the int parameter carries the
            // key. LoadFromCommandAsync turns the command's result into a single object.
            using (var oCommand = CreateSelect(new string[] { "[ProductID] = @ProductID" }, new SqlParameter[] { CreateParam("@ProductID", System.Data.SqlDbType.Int, ProductID) }, null, oSQLConnection, oSQLTransaction))
            {
                return await LoadFromCommandAsync(oCommand);
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502")]
        public async Task SaveAsync(System.Data.SqlClient.SqlConnection oSQLConnection = null, System.Data.SqlClient.SqlTransaction oSQLTransaction = null)
        {
            // A new object is inserted, and an existing object is updated only when dirty. A clean
            // existing object causes no database call at all.
            if (m_blnIsNew)
            {
                using (var oCommand = CreateInsert(oSQLConnection, oSQLTransaction))
                {
                    SetParamsInsert(oCommand);
                    using (SqlDataReader reader = await oCommand.ExecuteReaderAsync())
                    {
                        try
                        {
                            // The insert's first column of its first row is taken as the generated
                            // key. If no row comes back, ProductID keeps its current value.
                            if (await reader.ReadAsync())
                            {

                                ProductID = Conversions.ToInteger(reader[0]);

                            }
                        }
                        finally
                        {
                            reader.Close();
                        }
                    }
                    // The flags are cleared only after the reader completes. If the insert throws,
                    // the object stays new, so the next SaveAsync inserts again.
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                    return;
                }
            }
            else if (m_blnIsDirty)
            {
                using (var oCommand = CreateUpdate(oSQLConnection, oSQLTransaction))
                {
                    SetParamsUpdate(oCommand);
                    await oCommand.ExecuteNonQueryAsync();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502")]
        public async Task DeleteAsync(System.Data.SqlClient.SqlConnection oSQLConnection = null, System.Data.SqlClient.SqlTransaction oSQLTransaction = null)
        {
            // A never-saved object has no row, so nothing is sent. The flags are left unchanged
            // after a delete.
            if (!m_blnIsNew)
            {
                using (var oCommand = CreateDelete(oSQLConnection, oSQLTransaction))
                {
                    SetParamsDelete(oCommand);
                    await oCommand.ExecuteNonQueryAsync();
                }
            }
        }

        public static async Task<Changes> BulkMergeChangedAsync(List<DbSmsProduct> objs, System.Data.SqlClient.SqlConnection oSQLConnection = null, System.Data.SqlClient.SqlTransaction oSQLTransaction = null)
        {
            // Only new or dirty objects go to the merge. BulkMergeAsync(List) passes every object
            // and turns all three merge actions on.
            var changedObjs = new LinkedList<DbSmsProduct>();
            foreach (var o in objs)
                if (o.m_blnIsNew || o.m_blnIsDirty)
                    changedObjs.AddLast(o);

            return await BulkMergeAsync(changedObjs.ToArray(), true, true, false, oSQLConnection, oSQLTransaction);
        }
        public static async Task<Changes> BulkMergeAsync(List<DbSmsProduct> objs, System.Data.SqlClient.SqlConnection oSQLConnection = null, System.Data.SqlClient.SqlTransaction oSQLTransaction = null)
        {
            return await BulkMergeAsync(objs.ToArray(), true, true, true, oSQLConnection, oSQLTransaction);
        }

        public static async Task<int> BulkDeleteAsync(List<DbSmsProduct> objs, System.Data.SqlClient.SqlConnection oSQLConnection = null, System.Data.SqlClient.SqlTransaction oSQLTransaction = null)
        {
            return await BulkDeleteAsync(objs.ToArray(), oSQLConnection, oSQLTransaction);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502")]
        public static async Task<Changes> BulkMergeAsync(DbSmsProduct[] objs, bool blnDoDelete, bool blnDoInsert, bool blnDoUpdate, System.Data.SqlClient.SqlConnection oSQLConnection = null, System.Data.SqlClient.SqlTransaction oSQLTransaction = null)
        {
            // The exception is held rather than left to propagate, so the finally block can choose
            // whether to drop the temp table before it is rethrown.
            Exception ex = null;
            Changes returnees = null;

            await CreateMergeSourceTempTableAsync(oSQLConnection, oSQLTransaction);

            try
            {
                await UploadMergeRecordsToTempAsync(objs, oSQLConnection, oSQLTransaction);

                using (var oCommand = CreateBulkMerge(blnDoDelete, blnDoInsert, blnDoUpdate, null, oSQLConnection, oSQLTransaction))
                {
                    returnees = await ProcessMergeAsync(objs, oCommand, oSQLConnection, oSQLTransaction);
                }
            }
            catch (Exception _ex)
            {
                ex = _ex;
            }
            finally
            {
                // The temp table is dropped on success, or on failure when no transaction was
                // given. On a failure inside a caller's transaction, no drop command is issued
                // here.
                if (ex == null || oSQLTransaction == null)
                    DropSourceTempTable(oSQLConnection, oSQLTransaction);
            }

            if (ex != null)
                throw ex;

            // This runs only after a successful merge and resets every object passed, including
            // ones the merge did not change.
            foreach (var o in objs)
            {
                o.m_blnIsNew = false;
                o.m_blnIsDirty = false;
            }

            return returnees;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502")]
        public static async Task<int> BulkDeleteAsync(DbSmsProduct[] objs, System.Data.SqlClient.SqlConnection oSQLConnection = null, System.Data.SqlClient.SqlTransaction oSQLTransaction = null)
        {
            // The bulk copy and the delete command share the caller's connection and transaction,
            // so the delete runs where the copied keys were written.
            using (var oBulkCopy = new SqlBulkCopy(oSQLConnection, SqlBulkCopyOptions.Default, oSQLTransaction))
            using (var oDataTable = new DataTable())
            using (var oCommand = CreateBulkDelete(oSQLConnection, oSQLTransaction))
            {

                // Only the key column is uploaded, because deletion needs nothing else from the
                // objects.
                oDataTable.Columns.Add(new DataColumn("ProductID", typeof(int)));

                var list = objs.GetEnumerator();
                while (list.MoveNext())
                {
                    var oLocalObject = (DbSmsProduct)list.Current;
                    var dataRow = oDataTable.NewRow();
                    dataRow["ProductID"] = oLocalObject.ProductID;
                    oDataTable.Rows.Add(dataRow);
                }


                {
                    var withBlock = oBulkCopy;
                    {
                        // Rows are sent in batches of at most 10000, so 25,000 objects travel in
                        // three batches.
                        withBlock.BatchSize = 10000;
                        withBlock.DestinationTableName = "[dbo].[_SMS_Product]";
                    }
                }

                await oBulkCopy.WriteToServerAsync(oDataTable);
                // The delete runs only after WriteToServerAsync has finished, and its affected-row
                // count is returned.
                var rowsAffected = await oCommand.ExecuteNonQueryAsync();

                // Once the rows are deleted, each object is neither new nor dirty, so a later
                // SaveAsync on it sends nothing.
                foreach (var o in objs)
                {
                    o.m_blnIsDirty = false;
                    o.m_blnIsNew = false;
                }
                return rowsAffected;
            }
        }
    }
}
