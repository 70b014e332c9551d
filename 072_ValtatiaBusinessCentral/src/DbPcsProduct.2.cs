/*
 * Persists product rows to SQL Server one at a time or in bulk. The m_blnIsNew and m_blnIsDirty
 * flags decide whether a record is inserted, updated or left alone. Bulk work follows a fixed
 * order on one connection: create the session temp table #Source, bulk-copy a DataTable built by
 * CreateBulkMergeTable or CreateBulkDeleteTable into it, run the command from CreateBulkMerge or
 * CreateBulkDelete against it, then drop it. Merge results are counted from the action names the
 * merge command returns, and after a successful merge every record passed in is marked clean. Most
 * operations come in synchronous and asynchronous pairs that follow the same steps.
 */
using BulkDbEditor.Common.DataSetTableAdapters;
using FluentResults;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using PlantControlSystem.Development.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Valtatia.BusinessCentral;

public partial class DbPcsProduct : INotifyPropertyChanged
{
    /// <summary>
    /// Builds an empty instance and lets LoadByIDQueryAsync fill it from the row whose
    /// fldProductCode key is passed. This method itself never returns null: rec is returned once
    /// the query completes without throwing.
    /// </summary>
    public static async Task<DbPcsProduct> LoadByIDAsync(string strfldProductCode, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        DbPcsProduct rec = new();
        await rec.LoadByIDQueryAsync(strfldProductCode: strfldProductCode, scConnection: scConnection, stTransaction: stTransaction);
        return rec;
    }
    
    #region Save

    /// <summary>
    /// Writes this record with one command: an INSERT while m_blnIsNew is set, otherwise an UPDATE
    /// only when m_blnIsDirty is set. A record that is neither new nor dirty sends nothing to the
    /// server. The using declaration disposes the command at the end of each branch.
    /// </summary>
    public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        if (m_blnIsNew)
        {
            using var scCommand = CreateInsert(scConnection: scConnection, stTransaction: stTransaction);
            SetParamsInsert(scCommand: scCommand);
            scCommand.ExecuteNonQuery();

            // Flags are cleared only after ExecuteNonQuery returns, so if the command throws, the
            // record stays new and a retry attempts the insert again.
            m_blnIsNew = false;
            m_blnIsDirty = false;
        }
        else if (m_blnIsDirty)
        {
            using var scCommand = CreateUpdate(scConnection: scConnection, stTransaction: stTransaction);
            SetParamsUpdate(scCommand: scCommand);
            scCommand.ExecuteNonQuery();

            // m_blnIsNew is already false on this branch. Both flags end false after any
            // successful write, so a second Save with no edits in between does nothing.
            m_blnIsNew = false;
            m_blnIsDirty = false;
        }
    }
    
    /// <summary>
    /// Makes the same choice between insert, update and no write as Save, with the command awaited.
    /// The flags change only once the awaited call completes without an exception.
    /// </summary>
    public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        if (m_blnIsNew)
        {
            var scCommand = CreateInsert(scConnection, stTransaction);
            SetParamsInsert(scCommand);
            await scCommand.ExecuteNonQueryAsync();

            m_blnIsNew = false;
            m_blnIsDirty = false;
        }
        else if (m_blnIsDirty)
        {
            var scCommand = CreateUpdate(scConnection, stTransaction);
            SetParamsUpdate(scCommand);
            await scCommand.ExecuteNonQueryAsync();

            m_blnIsNew = false;
            m_blnIsDirty = false;
        }
    }
    
    #endregion

    #region Delete

    /// <summary>
    /// Deletes this record's row by key. A record still marked new has not been inserted through
    /// Save, so no command is sent for it. The m_blnIsNew and m_blnIsDirty flags are not changed by
    /// a delete.
    /// </summary>
    public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        if (!m_blnIsNew)
        {
            using var scCommand = CreateDelete(scConnection, stTransaction);
            SetParamsDelete(scCommand);
            scCommand.ExecuteNonQuery();
        }
    }
    
    /// <summary>
    /// Asynchronous twin of Delete with the same rule: nothing is sent for a record that is still
    /// new.
    /// </summary>
    public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        if (!m_blnIsNew)
        {
            var scCommand = CreateDelete(scConnection, stTransaction);
            SetParamsDelete(scCommand);
            await scCommand.ExecuteNonQueryAsync();
        }
    }
    #endregion

    #region Sync

    /// <summary>
    /// Bulk-saves only the records that need writing. Rows flagged new or dirty go through
    /// BulkMerge with insert and update enabled and delete disabled, so clean records in the list
    /// are neither uploaded nor marked. An empty selection still creates #Source, copies zero rows,
    /// runs the merge and drops the table. Example: of five records where one is new and two are
    /// dirty, three rows are uploaded, and the returned Changes reports whatever actions the merge
    /// output for them.
    /// </summary>
    public static Changes Save(List<DbPcsProduct> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        // Get the records that are new or dirty
        var lstNewOrDirtyRecords = new LinkedList<DbPcsProduct>();
        // The selection is collected in list order and then copied into the array that BulkMerge
        // takes.
        foreach (var rec in lstRecords)
        {
             if (rec.m_blnIsNew || rec.m_blnIsDirty)
             {
                 lstNewOrDirtyRecords.AddLast(rec);
             }
        }

        var atRecords = lstNewOrDirtyRecords.ToArray();
        var ret = BulkMerge(atRecords: atRecords, blnInsert: true, blnUpdate: true, blnDelete: false, scConnection: scConnection, stTransaction: stTransaction);

        return ret;
    }
    
    /// <summary>
    /// Asynchronous twin of the list Save: same new-or-dirty filter and same merge options, awaited
    /// through BulkMergeAsync.
    /// </summary>
    public static async Task<Changes> SaveAsync(List<DbPcsProduct> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        // Get the records that are new or dirty
        var lstNewOrDirtyRecords = new LinkedList<DbPcsProduct>();
        foreach (var rec in lstRecords)
        {
             if (rec.m_blnIsNew || rec.m_blnIsDirty)
             {
                 lstNewOrDirtyRecords.AddLast(rec);
             }
        }

        var atRecords = lstNewOrDirtyRecords.ToArray();
        var ret = await BulkMergeAsync(atRecords: atRecords, blnInsert: true, blnUpdate: true, blnDelete: false, scConnection: scConnection, stTransaction: stTransaction);

        return ret;
    }
    
    /// <summary>
    /// Unlike the list Save, every record is uploaded, clean ones included, and delete is enabled
    /// on the merge command. Any delete rows that command outputs appear in the delete count of the
    /// returned Changes. After success every record in the list is marked clean.
    /// </summary>
    public static Changes Sync(List<DbPcsProduct> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        return BulkMerge(atRecords: lstRecords.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: true, scConnection: scConnection, stTransaction: stTransaction);
    }

    /// <summary>
    /// Asynchronous twin of Sync with the same full upload and delete option.
    /// </summary>
    public static async Task<Changes> SyncAsync(List<DbPcsProduct> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        return await BulkMergeAsync(atRecords: lstRecords.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: true, scConnection: scConnection, stTransaction: stTransaction);
    }
    
    #endregion

    #region Bulk Delete
    
    /// <summary>
    /// Removes the listed products with one bulk copy plus one delete command, keyed by
    /// fldProductCode only. The return value is the affected-row count reported by that command,
    /// and the flags on the records are not touched.
    /// </summary>
    public static int Delete(List<DbPcsProduct> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        return BulkDelete(atRecords: lstRecords.ToArray(), scConnection: scConnection, stTransaction: stTransaction);
    }
    
    /// <summary>
    /// Asynchronous twin of the list Delete, returning the same affected-row count.
    /// </summary>
    public static async Task<int> DeleteAsync(List<DbPcsProduct> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        return await BulkDeleteAsync(atRecords: lstRecords.ToArray(), scConnection: scConnection, stTransaction: stTransaction);
    }
    
    #endregion

    #region Static Merge functions
    
    /// <summary>
    /// Core of the bulk save and sync paths. The temp table is created before the try block, so if
    /// CREATE TABLE fails there is nothing to drop and its exception propagates directly. Inside
    /// the try, upload must precede the merge because the merge command reads from #Source. Any
    /// failure is captured, cleanup runs, and then the captured exception is rethrown. Records are
    /// marked clean only after the merge succeeded.
    /// </summary>
    protected static Changes BulkMerge(DbPcsProduct[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        Changes ret = default(Changes);
        Exception ex = null;
        CreateMergeSourceTempTable(scConnection, stTransaction);
        try
        {
            UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);

            // The booleans choose which merge actions the command may perform; the fourth argument
            // is passed as null.
            using var scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction);
            ret = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);

        }
        catch (Exception ex2)
        {
            // The ProjectData calls set and then clear the Visual Basic Err state. The exception
            // itself is kept in ex so it can be rethrown after the finally block.
            ProjectData.SetProjectError(ex2);
            ex = ex2;
            ProjectData.ClearProjectError();
        }
        finally
        {
            // #Source is dropped after success, or after a failure when no transaction is in use.
            // After a failure inside a transaction the drop is skipped, so the original exception
            // is what reaches the caller. Rolling that transaction back also undoes the CREATE
            // TABLE, which removes #Source. If the caller keeps the session going without a
            // rollback, #Source still exists and the next create of #Source on that connection
            // fails.
            if (ex == null || stTransaction == null)
            {
                DropSourceTempTable(scConnection, stTransaction);
            }
        }

        // The rethrow happens only after cleanup, so the temp table handling above always runs
        // first and the flag reset below never runs for a failed merge.
        if (ex != null)
        {
            throw ex;
        }

        // Every uploaded record becomes clean, including records for which the merge reported no
        // action.
        foreach (var rec in atRecords)
        {
            rec.m_blnIsNew = false;
            rec.m_blnIsDirty = false;
        }

        return ret;
    }
    
    /// <summary>
    /// Asynchronous twin of BulkMerge with the same order: create, upload, merge, conditional drop,
    /// rethrow. Each database step is awaited in turn on the one connection, because #Source exists
    /// only for that session.
    /// </summary>
    protected static async Task<Changes> BulkMergeAsync(DbPcsProduct[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        Changes ret = default(Changes);
        Exception ex = null;
        await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
        try
        {
            await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);

            var scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction);
            ret = await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction);

        }
        catch (Exception ex2)
        {
            ProjectData.SetProjectError(ex2);
            ex = ex2;
            ProjectData.ClearProjectError();
        }
        finally
        {
            // Same drop rule as the synchronous version: the drop is skipped only when a failure
            // happened inside a caller's transaction.
            if (ex == null || stTransaction == null)
            {
                await DropSourceTempTableAsync(scConnection, stTransaction);
            }
        }

        if (ex != null)
        {
            throw ex;
        }

        foreach (var rec in atRecords)
        {
            rec.m_blnIsNew = false;
            rec.m_blnIsDirty = false;
        }

        return ret;
    }
    
    /// <summary>
    /// Deletes by key in bulk. It creates a one-column #Source, fills it with one row per record
    /// from SetRowDelete, then runs the command from CreateBulkDelete against it and returns that
    /// command's ExecuteNonQuery count. Error capture, the conditional drop and the rethrow follow
    /// the same pattern as BulkMerge.
    /// </summary>
    protected static int BulkDelete(DbPcsProduct[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        int ret = default(int);
        Exception ex = null;
        CreateDeleteSourceTempTable(scConnection, stTransaction);
        try
        {
            // The DataTable holds only fldProductCode, matching the single column created by
            // CreateDeleteSourceTempTable.
            using (DataTable bulkDeleteTable = CreateBulkDeleteTable())
            {
                foreach (DbPcsProduct product in atRecords)
                {
                    DataRow drwOrder = bulkDeleteTable.NewRow();
                    product.SetRowDelete(drwOrder);
                    bulkDeleteTable.Rows.Add(drwOrder);
                }

                // Passing the caller's transaction enlists the bulk copy in it, so uploaded rows
                // disappear with a rollback; with a null transaction the copy stands on its own.
                // Default options mean no constraint checks and no trigger firing during the copy.
                using (SqlBulkCopy bulkMacWorkOrders = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    bulkMacWorkOrders.DestinationTableName = "#Source";
                    foreach (DataColumn col in bulkDeleteTable.Columns)
                    {
                        // Columns are mapped by name, not position, so each DataTable column name
                        // has to exist in #Source. A name missing there makes WriteToServer throw.
                        bulkMacWorkOrders.ColumnMappings.Add(new SqlBulkCopyColumnMapping(col.ColumnName, col.ColumnName));
                    }
                    bulkMacWorkOrders.WriteToServer(bulkDeleteTable);
                }
            }

            // Runs only after the copy has finished, since the delete command works from the rows
            // now in #Source.
            using (var scCommand = CreateBulkDelete(scConnection, stTransaction))
            {
                ret = scCommand.ExecuteNonQuery();
            }
        }
        catch (Exception ex2)
        {
            ProjectData.SetProjectError(ex2);
            ex = ex2;
            ProjectData.ClearProjectError();
        }
        finally
        {
            // Same conditional drop as BulkMerge: kept only when a failure happened inside a
            // caller's transaction.
            if (ex == null || stTransaction == null)
            {
                DropSourceTempTable(scConnection, stTransaction);
            }
        }

        if (ex != null)
        {
            throw ex;
        }

        return ret;
    }

    /// <summary>
    /// Asynchronous twin of BulkDelete. The DataTable is built synchronously; only the copy, the
    /// delete command and the temp table commands are awaited.
    /// </summary>
    protected static async Task<int> BulkDeleteAsync(DbPcsProduct[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        int ret = default(int);
        Exception ex = null;
        await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
        try
        {
            using (DataTable bulkDeleteTable = CreateBulkDeleteTable())
            {
                foreach (DbPcsProduct product in atRecords)
                {
                    DataRow drwOrder = bulkDeleteTable.NewRow();
                    product.SetRowDelete(drwOrder);
                    bulkDeleteTable.Rows.Add(drwOrder);
                }

                using (SqlBulkCopy bulkMacWorkOrders = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    bulkMacWorkOrders.DestinationTableName = "#Source";
                    foreach (DataColumn col in bulkDeleteTable.Columns)
                    {
                        bulkMacWorkOrders.ColumnMappings.Add(new SqlBulkCopyColumnMapping(col.ColumnName, col.ColumnName));
                    }
                    await bulkMacWorkOrders.WriteToServerAsync(bulkDeleteTable);
                }
            }

            using (var scCommand = CreateBulkDelete(scConnection, stTransaction))
            {
                ret = await scCommand.ExecuteNonQueryAsync();
            }
        }
        catch (Exception ex2)
        {
            ProjectData.SetProjectError(ex2);
            ex = ex2;
            ProjectData.ClearProjectError();
        }
        finally
        {
            if (ex == null || stTransaction == null)
            {
                await DropSourceTempTableAsync(scConnection, stTransaction);
            }
        }

        if (ex != null)
        {
            throw ex;
        }

        return ret;
    }
    
    /// <summary>
    /// Executes the merge command and tallies its output. Each returned row's first column is read
    /// as text, lower-cased, and counted as an insert, update or delete; any other value is
    /// ignored. Example: output rows INSERT, update, Insert give Changes(2, 1, 0). The counts come
    /// only from rows the command returns, not from the length of atRecords.
    /// </summary>
    protected static Changes ProcessMerge(DbPcsProduct[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        int intInsertRows = default(int);
        int intUpdateRows = default(int);
        int intDeleteRows = default(int);
        using (var drMerge = scMerge.ExecuteReader())
        {
            try
            {
                while (drMerge.Read())
                {
                    // Lower-casing makes upper-case or mixed-case action names such as INSERT
                    // match the case labels below.
                    string strAction = Conversions.ToString(drMerge[0]).ToLower();
                    switch (strAction)
                    {
                        case "insert":
                            intInsertRows++;
                            break;
                        case "update":
                            intUpdateRows++;
                            break;
                        case "delete":
                            intDeleteRows++;
                            break;
                    }
                }
            }
            finally
            {
                // The reader must be closed before this connection can run another command, such
                // as the DROP TABLE of #Source. The finally block ensures that even when reading
                // throws, and the using block disposes the reader as well.
                drMerge.Close();
            }
        }

        // Constructor order is inserts, updates, deletes.
        return new Changes(intInsertRows, intUpdateRows, intDeleteRows);
    }
    
    /// <summary>
    /// Asynchronous twin of ProcessMerge. The reader is opened with ExecuteReaderAsync, and the
    /// first column is converted with ToStringSafe before the same lower-case match.
    /// </summary>
    protected static async Task<Changes> ProcessMergeAsync(DbPcsProduct[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        int intInsertRows = default(int);
        int intUpdateRows = default(int);
        int intDeleteRows = default(int);
        using (var drMerge = await scMerge.ExecuteReaderAsync())
        {
            try
            {
                while (drMerge.Read())
                {
                    string strAction = drMerge[0].ToStringSafe().ToLower();
                    switch (strAction)
                    {
                        case "insert":
                            intInsertRows++;
                            break;
                        case "update":
                            intUpdateRows++;
                            break;
                        case "delete":
                            intDeleteRows++;
                            break;
                    }
                }
            }
            finally
            {
                drMerge.Close();
            }
        }

        return new Changes(intInsertRows, intUpdateRows, intDeleteRows);
    }

    /// <summary>
    /// Turns each record into one row of the merge DataTable through SetRowMerge and bulk-copies
    /// all rows into #Source in array order. #Source must already exist on this connection. No
    /// DataTable column maps to __RecordIndex__, so the server fills it from its IDENTITY(0, 1)
    /// definition: 0 for the first row stored, then 1, and so on.
    /// </summary>
    protected static void UploadMergeRecordsToTemp(DbPcsProduct[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        using (DataTable bulkMergeTable = CreateBulkMergeTable())
        {
            foreach (DbPcsProduct prod in atRecords)
            {
                DataRow drwOrder = bulkMergeTable.NewRow();
                prod.SetRowMerge(drwOrder);
                bulkMergeTable.Rows.Add(drwOrder);
            }

            // The copy joins stTransaction when one is given, so the temp rows follow the caller's
            // commit or rollback.
            using (SqlBulkCopy bulkMacWorkOrders = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
            {
                bulkMacWorkOrders.DestinationTableName = "#Source";
                foreach (DataColumn col in bulkMergeTable.Columns)
                {
                    // Name-based mapping means a DataTable column with no #Source counterpart
                    // makes the copy throw. __MODIFIED__ is declared NOT NULL, so a row reaching
                    // it with a null value also fails the copy.
                    bulkMacWorkOrders.ColumnMappings.Add(new SqlBulkCopyColumnMapping(col.ColumnName, col.ColumnName));
                }
                bulkMacWorkOrders.WriteToServer(bulkMergeTable);
            }
        }
    }

    /// <summary>
    /// Asynchronous twin of UploadMergeRecordsToTemp. Rows are built in memory the same way, and
    /// only WriteToServerAsync is awaited.
    /// </summary>
    protected static async Task UploadMergeRecordsToTempAsync(DbPcsProduct[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        using (DataTable bulkMergeTable = CreateBulkMergeTable())
        {
            foreach (DbPcsProduct prod in atRecords)
            {
                DataRow drwOrder = bulkMergeTable.NewRow();
                prod.SetRowMerge(drwOrder);
                bulkMergeTable.Rows.Add(drwOrder);
            }

            using (SqlBulkCopy bulkMacWorkOrders = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
            {
                bulkMacWorkOrders.DestinationTableName = "#Source";
                foreach (DataColumn col in bulkMergeTable.Columns)
                {
                    bulkMacWorkOrders.ColumnMappings.Add(new SqlBulkCopyColumnMapping(col.ColumnName, col.ColumnName));
                }
                await bulkMacWorkOrders.WriteToServerAsync(bulkMergeTable);
            }
        }
    }
    
    #endregion

    #region Temp Tables

    /// <summary>
    /// Creates the session-local #Source with one column per column of CreateBulkMergeTable, plus
    /// the server-numbered __RecordIndex__. Each SQL type must accept the CLR values put in the
    /// rows. SMALLMONEY holds only -214,748.3648 to 214,748.3647, so a larger decimal in a
    /// SMALLMONEY column makes the bulk copy fail, while MONEY and DECIMAL(29,9) allow wider
    /// values. If #Source already exists on the same connection, this CREATE fails.
    /// </summary>
    protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        // VARCHAR(MAX) columns store non-Unicode text, while the NVARCHAR(MAX) ones keep full
        // Unicode from the strings placed in the rows.
        string strCommand = "CREATE TABLE [#Source] ([fldProductCode] VARCHAR(MAX), [fldProductEANBarcode] BIGINT, [fldProductGeneralStatement] NVARCHAR(MAX), [fldProductDescription] NVARCHAR(MAX), [fldProductFixWeight] MONEY, [fldProductMinWeight] MONEY, [fldProductMaxWeight] MONEY, [fldProductMSAGrade] SMALLINT, [fldProductHungStyle] VARCHAR(MAX), [fldMSAGrillGradeID] BIGINT, [fldMSACornGradeID] BIGINT, [fldMSARoastGradeID] BIGINT, [fldMSAStirFryGradeID] BIGINT, [fldMSASlowCookGradeID] BIGINT, [fldMSAThinSliceGradeID] BIGINT, [fldProductActive] BIT, [fldProductEnterPieces] BIT, [fldProductPrice] SMALLMONEY, [fldProductUseExpiry] BIT, [fldProductTareWeight] MONEY, [fldProductTypeID] INT, [fldProductTax] BIT, [fldProductWeightBase] BIT, [fldSpecieCode] SMALLINT, [fldProductPackage] VARCHAR(MAX), [fldProductGrade] VARCHAR(MAX), [fldProductAccountingCode] VARCHAR(MAX), [fldProductMinLevel] SMALLMONEY, [fldProductValue] SMALLMONEY, [fldProductLevel] SMALLMONEY, [fldProductPieces] INT, [fldProductMinLevel2] SMALLMONEY, [fldProductMaxLevel] SMALLMONEY, [fldProductLevelDays] VARCHAR(MAX), [fldProductLevelDays2] VARCHAR(MAX), [fldProductLastPrint] DATETIME, [fldProductTriger] BIT, [fldProductLastWarning] DATETIME, [fldProductMaxLevel2] SMALLMONEY, [fldProductLevelWeight] MONEY, [fldProductCounter] BIT, [fldProductShelfSize] INT, [fldProductPicked] INT, [fldProductLocationID] BIGINT, [fldProductCustCode] VARCHAR(MAX), [fldProductNonInventory] BIT, [fldProductPackets] SMALLMONEY, [fldProductPacked] SMALLMONEY, [fldProductPackedWeight] MONEY, [fldProductNutritionAllergens] VARCHAR(MAX), [fldProductNutritionIngredients] VARCHAR(MAX), [fldProductNutritionPotassium] SMALLMONEY, [fldProductNutritionSodium] SMALLMONEY, [fldProductNutritionSugars] SMALLMONEY, [fldProductNutritionCarbTotal] SMALLMONEY, [fldProductNutritionFat] SMALLMONEY, [fldProductNutritionFatTotal] SMALLMONEY, [fldProductNutritionProtein] SMALLMONEY, [fldProductNutritionEnergy] SMALLMONEY, [fldProductNutritionSize] SMALLMONEY, [fldProductNutritionServes] SMALLMONEY, [fldProductCategoryID] BIGINT, [fldProductCustom1] VARCHAR(MAX), [fldProductCustom2] VARCHAR(MAX), [fldProductCustom3] VARCHAR(MAX), [fldProductCustomText1] VARCHAR(MAX), [fldProductCustomText2] VARCHAR(MAX), [fldProductRetailReadyPackage] VARCHAR(MAX), [fldPriceRetailCost] SMALLMONEY, [fldPriceRetailPrice1] SMALLMONEY, [fldPriceRetailPrice2] SMALLMONEY, [fldPriceRetailPrice3] SMALLMONEY, [fldPriceRetailPrice4] SMALLMONEY, [fldPriceRetailPrice5] SMALLMONEY, [fldPriceRetailPrice6] SMALLMONEY, [fldProductRetailReadyDescription] VARCHAR(MAX), [fldProductPickedTarget] INT, [fldProductPickedTargetWeight] SMALLMONEY, [fldProductRetailReadyFixWeight] SMALLMONEY, [fldProductPiecesDependent] BIT, [fldPriceRetailPrice7] SMALLMONEY, [fldPriceRetailPrice8] SMALLMONEY, [fldPriceRetailPrice9] SMALLMONEY, [fldPriceRetailPrice10] SMALLMONEY, [fldProductHideReplenishment] BIT, [fldProductWarningDays] INT, [fldMSAShabuShabuGradeID] BIGINT, [fldMSAYakinikuGradeID] BIGINT, [fldProductFrozen] BIT, [fldProductExport] BIT, [fldProductCustom4] VARCHAR(MAX), [fldProductCustom5] VARCHAR(MAX), [ProductIsSynch] BIT, [ProductLabel] NVARCHAR(MAX), [ProductPrice2] DECIMAL(29,9), [ProductPosForeColor] VARCHAR(MAX), [ProductPosBackColor] VARCHAR(MAX), [ProductPosSortOrder] INT, [ProductMinPrice] DECIMAL(29,9), [PosAllowDiscount] BIT, [IgnoreVariableMeasure] BIT, [ProductGLCode] NVARCHAR(MAX), [fldMSARoastCombiOvenGradeID] INT, [fldMSASousVideDicedGradeID] INT, [fldMSARoastCold2GradeID] INT, [fldMSARoastCold10GradeID] INT, [fldModifiedDate] DATETIME, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";

        // Create the temp table to hold the details
        using (var scCommand = new SqlCommand(strCommand, scConnection, stTransaction))
        {
            // CommandTimeout is measured in seconds and applies to this CREATE only.
            scCommand.CommandTimeout = SQLTIMEOUT;
            scCommand.ExecuteNonQuery();
        }
    }
    
    /// <summary>
    /// Asynchronous twin of CreateMergeSourceTempTable with the same column list. A column added to
    /// one of the two strings must also be added to the other and to CreateBulkMergeTable, or the
    /// copy mapping fails.
    /// </summary>
    protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        string strCommand = "CREATE TABLE [#Source] ([fldProductCode] VARCHAR(MAX), [fldProductEANBarcode] BIGINT, [fldProductGeneralStatement] NVARCHAR(MAX), [fldProductDescription] NVARCHAR(MAX), [fldProductFixWeight] MONEY, [fldProductMinWeight] MONEY, [fldProductMaxWeight] MONEY, [fldProductMSAGrade] SMALLINT, [fldProductHungStyle] VARCHAR(MAX), [fldMSAGrillGradeID] BIGINT, [fldMSACornGradeID] BIGINT, [fldMSARoastGradeID] BIGINT, [fldMSAStirFryGradeID] BIGINT, [fldMSASlowCookGradeID] BIGINT, [fldMSAThinSliceGradeID] BIGINT, [fldProductActive] BIT, [fldProductEnterPieces] BIT, [fldProductPrice] SMALLMONEY, [fldProductUseExpiry] BIT, [fldProductTareWeight] MONEY, [fldProductTypeID] INT, [fldProductTax] BIT, [fldProductWeightBase] BIT, [fldSpecieCode] SMALLINT, [fldProductPackage] VARCHAR(MAX), [fldProductGrade] VARCHAR(MAX), [fldProductAccountingCode] VARCHAR(MAX), [fldProductMinLevel] SMALLMONEY, [fldProductValue] SMALLMONEY, [fldProductLevel] SMALLMONEY, [fldProductPieces] INT, [fldProductMinLevel2] SMALLMONEY, [fldProductMaxLevel] SMALLMONEY, [fldProductLevelDays] VARCHAR(MAX), [fldProductLevelDays2] VARCHAR(MAX), [fldProductLastPrint] DATETIME, [fldProductTriger] BIT, [fldProductLastWarning] DATETIME, [fldProductMaxLevel2] SMALLMONEY, [fldProductLevelWeight] MONEY, [fldProductCounter] BIT, [fldProductShelfSize] INT, [fldProductPicked] INT, [fldProductLocationID] BIGINT, [fldProductCustCode] VARCHAR(MAX), [fldProductNonInventory] BIT, [fldProductPackets] SMALLMONEY, [fldProductPacked] SMALLMONEY, [fldProductPackedWeight] MONEY, [fldProductNutritionAllergens] VARCHAR(MAX), [fldProductNutritionIngredients] VARCHAR(MAX), [fldProductNutritionPotassium] SMALLMONEY, [fldProductNutritionSodium] SMALLMONEY, [fldProductNutritionSugars] SMALLMONEY, [fldProductNutritionCarbTotal] SMALLMONEY, [fldProductNutritionFat] SMALLMONEY, [fldProductNutritionFatTotal] SMALLMONEY, [fldProductNutritionProtein] SMALLMONEY, [fldProductNutritionEnergy] SMALLMONEY, [fldProductNutritionSize] SMALLMONEY, [fldProductNutritionServes] SMALLMONEY, [fldProductCategoryID] BIGINT, [fldProductCustom1] VARCHAR(MAX), [fldProductCustom2] VARCHAR(MAX), [fldProductCustom3] VARCHAR(MAX), [fldProductCustomText1] VARCHAR(MAX), [fldProductCustomText2] VARCHAR(MAX), [fldProductRetailReadyPackage] VARCHAR(MAX), [fldPriceRetailCost] SMALLMONEY, [fldPriceRetailPrice1] SMALLMONEY, [fldPriceRetailPrice2] SMALLMONEY, [fldPriceRetailPrice3] SMALLMONEY, [fldPriceRetailPrice4] SMALLMONEY, [fldPriceRetailPrice5] SMALLMONEY, [fldPriceRetailPrice6] SMALLMONEY, [fldProductRetailReadyDescription] VARCHAR(MAX), [fldProductPickedTarget] INT, [fldProductPickedTargetWeight] SMALLMONEY, [fldProductRetailReadyFixWeight] SMALLMONEY, [fldProductPiecesDependent] BIT, [fldPriceRetailPrice7] SMALLMONEY, [fldPriceRetailPrice8] SMALLMONEY, [fldPriceRetailPrice9] SMALLMONEY, [fldPriceRetailPrice10] SMALLMONEY, [fldProductHideReplenishment] BIT, [fldProductWarningDays] INT, [fldMSAShabuShabuGradeID] BIGINT, [fldMSAYakinikuGradeID] BIGINT, [fldProductFrozen] BIT, [fldProductExport] BIT, [fldProductCustom4] VARCHAR(MAX), [fldProductCustom5] VARCHAR(MAX), [ProductIsSynch] BIT, [ProductLabel] NVARCHAR(MAX), [ProductPrice2] DECIMAL(29,9), [ProductPosForeColor] VARCHAR(MAX), [ProductPosBackColor] VARCHAR(MAX), [ProductPosSortOrder] INT, [ProductMinPrice] DECIMAL(29,9), [PosAllowDiscount] BIT, [IgnoreVariableMeasure] BIT, [ProductGLCode] NVARCHAR(MAX), [fldMSARoastCombiOvenGradeID] INT, [fldMSASousVideDicedGradeID] INT, [fldMSARoastCold2GradeID] INT, [fldMSARoastCold10GradeID] INT, [fldModifiedDate] DATETIME, [__RecordIndex__] BIGINT IDENTITY(0,1), [__MODIFIED__] BIT NOT NULL)";

        // Create the temp table to hold the details
        using (var scCommand = new SqlCommand(strCommand, scConnection, stTransaction))
        {
            scCommand.CommandTimeout = SQLTIMEOUT;
            await scCommand.ExecuteNonQueryAsync();
        }
    }
    
    /// <summary>
    /// Creates #Source with just the key column used by the bulk delete. It shares the name with
    /// the merge table, so a merge and a delete cannot both hold #Source on one connection at the
    /// same time.
    /// </summary>
    protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        string strCommand = "CREATE TABLE [#Source] ([fldProductCode] VARCHAR(MAX))";

        // Create the temp table to hold the details
        using (var scCommand = new SqlCommand(strCommand, scConnection, stTransaction))
        {
            scCommand.CommandTimeout = SQLTIMEOUT;
            scCommand.ExecuteNonQuery();
        }
    }
    
    /// <summary>
    /// Asynchronous twin of CreateDeleteSourceTempTable with the same single key column.
    /// </summary>
    protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        string strCommand = "CREATE TABLE [#Source] ([fldProductCode] VARCHAR(MAX))";

        // Create the temp table to hold the details
        using (var scCommand = new SqlCommand(strCommand, scConnection, stTransaction))
        {
            scCommand.CommandTimeout = SQLTIMEOUT;
            await scCommand.ExecuteNonQueryAsync();
        }
    }
    
    /// <summary>
    /// Drops #Source whichever variant created it. Both bulk paths call this from their finally
    /// blocks, and the DROP fails if #Source does not exist on the connection.
    /// </summary>
    protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        // Remove the temp table
        string strCommand = "DROP TABLE [#Source]";
        using (var scCommand = new SqlCommand(strCommand, scConnection, stTransaction))
        {
            scCommand.CommandTimeout = SQLTIMEOUT;
            scCommand.ExecuteNonQuery();
        }
    }
    
    /// <summary>
    /// Asynchronous twin of DropSourceTempTable, used by the awaited bulk paths.
    /// </summary>
    protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        // Remove the temp table
        string strCommand = "DROP TABLE [#Source]";
        using (var scCommand = new SqlCommand(strCommand, scConnection, stTransaction))
        {
            scCommand.CommandTimeout = SQLTIMEOUT;
            await scCommand.ExecuteNonQueryAsync();
        }
    }

    /// <summary>
    /// Builds the in-memory shape of a merge row; each column name must match a #Source column of a
    /// compatible type because the copy maps by name. The CLR types mirror the SQL ones: string for
    /// VARCHAR and NVARCHAR, long for BIGINT, int for INT, short for SMALLINT, decimal for MONEY,
    /// SMALLMONEY and DECIMAL, bool for BIT, and DateTime for DATETIME.
    /// </summary>
    protected static DataTable CreateBulkMergeTable()
    {
        // The final column takes its name from BULK_MERGE_MODIFIED_FLAG_FIELD, so that constant
        // must name a #Source column for its values to be copied.
        return new DataTable("Product")
        {
            Columns =
            {
                    { "fldProductCode", typeof(string) },
                    { "fldProductEANBarcode", typeof(long) },
                    { "fldProductGeneralStatement", typeof(string) },
                    { "fldProductDescription", typeof(string) },
                    { "fldProductFixWeight", typeof(decimal) },
                    { "fldProductMinWeight", typeof(decimal) },
                    { "fldProductMaxWeight", typeof(decimal) },
                    { "fldProductMSAGrade", typeof(short) },
                    { "fldProductHungStyle", typeof(string) },
                    { "fldMSAGrillGradeID", typeof(long) },
                    { "fldMSACornGradeID", typeof(long) },
                    { "fldMSARoastGradeID", typeof(long) },
                    { "fldMSAStirFryGradeID", typeof(long) },
                    { "fldMSASlowCookGradeID", typeof(long) },
                    { "fldMSAThinSliceGradeID", typeof(long) },
                    { "fldProductActive", typeof(bool) },
                    { "fldProductEnterPieces", typeof(bool) },
                    { "fldProductPrice", typeof(decimal) },
                    { "fldProductUseExpiry", typeof(bool) },
                    { "fldProductTareWeight", typeof(decimal) },
                    { "fldProductTypeID", typeof(int) },
                    { "fldProductTax", typeof(bool) },
                    { "fldProductWeightBase", typeof(bool) },
                    { "fldSpecieCode", typeof(short) },
                    { "fldProductPackage", typeof(string) },
                    { "fldProductGrade", typeof(string) },
                    { "fldProductAccountingCode", typeof(string) },
                    { "fldProductMinLevel", typeof(decimal) },
                    { "fldProductValue", typeof(decimal) },
                    { "fldProductLevel", typeof(decimal) },
                    { "fldProductPieces", typeof(int) },
                    { "fldProductMinLevel2", typeof(decimal) },
                    { "fldProductMaxLevel", typeof(decimal) },
                    { "fldProductLevelDays", typeof(string) },
                    { "fldProductLevelDays2", typeof(string) },
                    { "fldProductLastPrint", typeof(DateTime) },
                    { "fldProductTriger", typeof(bool) },
                    { "fldProductLastWarning", typeof(DateTime) },
                    { "fldProductMaxLevel2", typeof(decimal) },
                    { "fldProductLevelWeight", typeof(decimal) },
                    { "fldProductCounter", typeof(bool) },
                    { "fldProductShelfSize", typeof(int) },
                    { "fldProductPicked", typeof(int) },
                    { "fldProductLocationID", typeof(long) },
                    { "fldProductCustCode", typeof(string) },
                    { "fldProductNonInventory", typeof(bool) },
                    { "fldProductPackets", typeof(decimal) },
                    { "fldProductPacked", typeof(decimal) },
                    { "fldProductPackedWeight", typeof(decimal) },
                    { "fldProductNutritionAllergens", typeof(string) },
                    { "fldProductNutritionIngredients", typeof(string) },
                    { "fldProductNutritionPotassium", typeof(decimal) },
                    { "fldProductNutritionSodium", typeof(decimal) },
                    { "fldProductNutritionSugars", typeof(decimal) },
                    { "fldProductNutritionCarbTotal", typeof(decimal) },
                    { "fldProductNutritionFat", typeof(decimal) },
                    { "fldProductNutritionFatTotal", typeof(decimal) },
                    { "fldProductNutritionProtein", typeof(decimal) },
                    { "fldProductNutritionEnergy", typeof(decimal) },
                    { "fldProductNutritionSize", typeof(decimal) },
                    { "fldProductNutritionServes", typeof(decimal) },
                    { "fldProductCategoryID", typeof(long) },
                    { "fldProductCustom1", typeof(string) },
                    { "fldProductCustom2", typeof(string) },
                    { "fldProductCustom3", typeof(string) },
                    { "fldProductCustomText1", typeof(string) },
                    { "fldProductCustomText2", typeof(string) },
                    { "fldProductRetailReadyPackage", typeof(string) },
                    { "fldPriceRetailCost", typeof(decimal) },
                    { "fldPriceRetailPrice1", typeof(decimal) },
                    { "fldPriceRetailPrice2", typeof(decimal) },
                    { "fldPriceRetailPrice3", typeof(decimal) },
                    { "fldPriceRetailPrice4", typeof(decimal) },
                    { "fldPriceRetailPrice5", typeof(decimal) },
                    { "fldPriceRetailPrice6", typeof(decimal) },
                    { "fldProductRetailReadyDescription", typeof(string) },
                    { "fldProductPickedTarget", typeof(int) },
                    { "fldProductPickedTargetWeight", typeof(decimal) },
                    { "fldProductRetailReadyFixWeight", typeof(decimal) },
                    { "fldProductPiecesDependent", typeof(bool) },
                    { "fldPriceRetailPrice7", typeof(decimal) },
                    { "fldPriceRetailPrice8", typeof(decimal) },
                    { "fldPriceRetailPrice9", typeof(decimal) },
                    { "fldPriceRetailPrice10", typeof(decimal) },
                    { "fldProductHideReplenishment", typeof(bool) },
                    { "fldProductWarningDays", typeof(int) },
                    { "fldMSAShabuShabuGradeID", typeof(long) },
                    { "fldMSAYakinikuGradeID", typeof(long) },
                    { "fldProductFrozen", typeof(bool) },
                    { "fldProductExport", typeof(bool) },
                    { "fldProductCustom4", typeof(string) },
                    { "fldProductCustom5", typeof(string) },
                    { "ProductIsSynch", typeof(bool) },
                    { "ProductLabel", typeof(string) },
                    { "ProductPrice2", typeof(decimal) },
                    { "ProductPosForeColor", typeof(string) },
                    { "ProductPosBackColor", typeof(string) },
                    { "ProductPosSortOrder", typeof(int) },
                    { "ProductMinPrice", typeof(decimal) },
                    { "PosAllowDiscount", typeof(bool) },
                    { "IgnoreVariableMeasure", typeof(bool) },
                    { "ProductGLCode", typeof(string) },
                    { "fldMSARoastCombiOvenGradeID", typeof(int) },
                    { "fldMSASousVideDicedGradeID", typeof(int) },
                    { "fldMSARoastCold2GradeID", typeof(int) },
                    { "fldMSARoastCold10GradeID", typeof(int) },
                    { "fldModifiedDate", typeof(DateTime) },
                    { BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool)}
                }
        };
    }

    /// <summary>
    /// Shape of a delete row: only fldProductCode, the single column that
    /// CreateDeleteSourceTempTable creates.
    /// </summary>
    protected static DataTable CreateBulkDeleteTable()
    {
        return new DataTable("Product")
        {
            Columns =
            {
                    { "fldProductCode", typeof(string) }
                }
        };
    }

    #endregion
    
    /// <summary>
    /// Returns the first column of the first row the command yields. Under ADO.NET rules that is
    /// null when no row comes back and DBNull.Value when the value is SQL NULL, so callers need to
    /// test for both.
    /// </summary>
    protected static object LoadFromScalar(SqlCommand scCommand)
    {
        var ret = scCommand.ExecuteScalar();
        return ret;
    }
}
