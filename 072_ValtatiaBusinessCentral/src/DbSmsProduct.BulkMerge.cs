/*
 * Moves DbSmsProduct records between memory and the [Product] table. Bulk merge and delete helpers
 * stage rows in a session-scoped temp table named #Source, and the load and select helpers build
 * and run plain commands. The merge helpers fit together in this order, all on one connection and
 * transaction because #Source lives only in that session: CreateMergeSourceTempTable,
 * UploadMergeRecordsToTemp, a merge command read by ProcessMerge, then DropSourceTempTable.
 * BulkDeleteAsync runs the delete form of that sequence itself. Most database steps come as a
 * synchronous and an async twin that do the same work.
 */
using System;

namespace Valtatia.BusinessCentral;

public partial class DbSmsProduct : System.ComponentModel.INotifyPropertyChanged {

  /// <summary>
  /// Deletes every [Product] row whose ProductID appears in atRecords and returns the row count SQL
  /// Server reports. The steps must run in this order on the same connection and transaction:
  /// create #Source, upload the IDs, run the join delete, drop #Source. Duplicate IDs add duplicate
  /// #Source rows, but a join delete removes each target row only once, so {5, 5, 9} with both
  /// products present returns 2. An empty array returns 0.
  /// </summary>
  protected static async System.Threading.Tasks.Task<int> BulkDeleteAsync(
    DbSmsProduct[] atRecords,
    System.Data.SqlClient.SqlConnection scConnection,
    System.Data.SqlClient.SqlTransaction stTransaction
  ) {

    var intDeletes = 0;

    // #Source must not already exist in this session, or CREATE TABLE fails.
    await CreateDeleteSourceTempTableAsync(scConnection, stTransaction).ConfigureAwait(false);

    await UploadDeleteRecordsToTempAsync(atRecords, scConnection, stTransaction).ConfigureAwait(false);

    using (
      var scDelete = new System.Data.SqlClient.SqlCommand(@"
DELETE A
FROM [Product] A
INNER JOIN [#Source] B
    ON A.[ProductID] = B.[ProductID]", scConnection, stTransaction)
    ) {
      // CommandTimeout is in seconds, and every command in this file uses the same SQLTIMEOUT
      // value.
      scDelete.CommandTimeout = SQLTIMEOUT;
      // ExecuteNonQuery returns the number of [Product] rows the DELETE removed.
      intDeletes = intDeletes + scDelete.ExecuteNonQuery();
    }

    // Dropping #Source frees the name so the next bulk operation in this session can create it
    // again. This line runs only when every earlier step succeeded.
    await DropSourceTempTableAsync(scConnection, stTransaction).ConfigureAwait(false);

    return intDeletes;
  }

  /// <summary>
  /// Reads the result rows of a merge command and returns the insert, update and delete counts.
  /// Each row is read by position: column 0 holds a ProductID, column 1 an action name, and column
  /// 2 an index into atRecords or NULL. For example, the row (42, "INSERT", 3) sets
  /// atRecords[3].ProductID to 42 and adds 1 to the insert count. An index outside the array throws
  /// IndexOutOfRangeException.
  /// </summary>
  protected static Changes ProcessMerge(
    DbSmsProduct[] atRecords,
    System.Data.SqlClient.SqlCommand scMerge,
    System.Data.SqlClient.SqlConnection scConnection,
    System.Data.SqlClient.SqlTransaction stTransaction
  ) {
    int intInserts = 0, intUpdates = 0, intDeletes = 0;

    using (var drMerge = scMerge.ExecuteReader()) {
      try {
        while (drMerge.Read()) {
          // A NULL index means the row is not tied to an input record, so only the count changes
          // and no ProductID is written back.
          if (!drMerge.IsDBNull(2)) {
            atRecords[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drMerge[2])].ProductID = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drMerge[0]);
          }
          // ToLower lets "INSERT", "Insert" and "insert" count the same. Any other action text
          // falls through the switch and is not counted.
          switch (Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drMerge[1]).ToLower()) {
            case "insert": {
              // checked makes the counter throw OverflowException past int.MaxValue instead of
              // wrapping to a negative number.
              intInserts = checked(intInserts + 1);
              break;
              }
            case "update": {
              intUpdates = checked(intUpdates + 1);
              break;
              }
            case "delete": {
              intDeletes = checked(intDeletes + 1);
              break;
              }
          }
        }
      }
      finally {
        // The reader is closed before the counts are returned, even when a conversion or index
        // throws partway through the rows.
        drMerge.Close();
      }
    }

    return new Changes(intInserts, intUpdates, intDeletes);
  }

  /// <summary>
  /// Async twin of ProcessMerge with the same column layout, write-back rule and counting.
  /// </summary>
  protected static async System.Threading.Tasks.Task<Changes> ProcessMergeAsync(
    DbSmsProduct[] atRecords,
    System.Data.SqlClient.SqlCommand scMerge,
    System.Data.SqlClient.SqlConnection scConnection,
    System.Data.SqlClient.SqlTransaction stTransaction
  ) {
    int intInserts = 0, intUpdates = 0, intDeletes = 0;

    using (var drMerge = await scMerge.ExecuteReaderAsync().ConfigureAwait(false)) {
      try {
        while (await drMerge.ReadAsync().ConfigureAwait(false)) {
          // Only the null check is awaited. drMerge[2] and drMerge[0] then read synchronously from
          // the row that ReadAsync has already loaded.
          if (!await drMerge.IsDBNullAsync(2).ConfigureAwait(false)) {
            atRecords[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drMerge[2])].ProductID = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drMerge[0]);
          }
          switch (Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drMerge[1]).ToLower()) {
            case "insert": {
              intInserts = checked(intInserts + 1);
              break;
              }
            case "update": {
              intUpdates = checked(intUpdates + 1);
              break;
              }
            case "delete": {
              intDeletes = checked(intDeletes + 1);
              break;
              }
          }
        }
      }
      finally {
        drMerge.Close();
      }
    }

    return new Changes(intInserts, intUpdates, intDeletes);
  }

  /// <summary>
  /// Copies atRecords into #Source, which CreateMergeSourceTempTable must already have created on
  /// this same connection and transaction. One DataTable row is built per record, in array order,
  /// before everything is sent in a single bulk copy.
  /// </summary>
  protected static void UploadMergeRecordsToTemp(
    DbSmsProduct[] atRecords,
    System.Data.SqlClient.SqlConnection scConnection,
    System.Data.SqlClient.SqlTransaction stTransaction
  ) {
  #pragma warning disable 0168, 0219

    // The DataTable's column names decide the mapping below, so they must match #Source.
    using (var dt = CreateBulkMergeTable()) {
      System.Data.DataRow dr;
      
      foreach (var hcRecord in atRecords) {
        dr = dt.NewRow();
        // Each row must end up with a value in the modified-flag column, because #Source declares
        // that column NOT NULL and a null there makes WriteToServer fail.
        hcRecord.SetRowMerge(dr);
        dt.Rows.Add(dr);
      }
      
      // With Default options the server generates identity values, so __RecordIndex__ is filled by
      // #Source and not taken from the DataTable. Passing stTransaction enlists the copy, so a
      // rollback also removes the uploaded rows.
      using (var cmBulk = new System.Data.SqlClient.SqlBulkCopy(scConnection, System.Data.SqlClient.SqlBulkCopyOptions.Default, stTransaction)) {
        cmBulk.DestinationTableName = "#Source";

        // Mapping by name is required because the DataTable has no __RecordIndex__ column. Mapped
        // by ordinal, the flag column, last in the DataTable, would land on __RecordIndex__, which
        // sits just before the flag in #Source.
        foreach (System.Data.DataColumn dc in dt.Columns) {
          cmBulk.ColumnMappings.Add(
          new System.Data.SqlClient.SqlBulkCopyColumnMapping(
          dc.ColumnName,
          dc.ColumnName));
        }

        // Every decimal must fit the SMALLMONEY range (about ±214,748.3647) where #Source uses
        // SMALLMONEY, and every DateTime must fall in the SQL DATETIME range, so DateTime.MinValue
        // is rejected. Any such value fails the whole copy.
        cmBulk.WriteToServer(dt);
      }
    }

  #pragma warning restore 0168, 0219
  }

  /// <summary>
  /// Async twin of UploadMergeRecordsToTemp. Only the server write is awaited; the DataTable is
  /// filled synchronously first.
  /// </summary>
  protected static async System.Threading.Tasks.Task UploadMergeRecordsToTempAsync(
    DbSmsProduct[] atRecords,
    System.Data.SqlClient.SqlConnection scConnection,
    System.Data.SqlClient.SqlTransaction stTransaction
  ) {
  #pragma warning disable 0168, 0219

    using (var dt = CreateBulkMergeTable()) {
      System.Data.DataRow dr;
      
      foreach (var hcRecord in atRecords) {
        dr = dt.NewRow();
        hcRecord.SetRowMerge(dr);
        dt.Rows.Add(dr);
      }
      
      using (var cmBulk = new System.Data.SqlClient.SqlBulkCopy(scConnection, System.Data.SqlClient.SqlBulkCopyOptions.Default, stTransaction)) {
        cmBulk.DestinationTableName = "#Source";

        foreach (System.Data.DataColumn dc in dt.Columns) {
          cmBulk.ColumnMappings.Add(
          new System.Data.SqlClient.SqlBulkCopyColumnMapping(
          dc.ColumnName,
          dc.ColumnName));
        }

        await cmBulk.WriteToServerAsync(dt).ConfigureAwait(false);
      }
    }

  #pragma warning restore 0168, 0219
  }

  /// <summary>
  /// Creates the merge #Source. Its data columns follow the same names and order as CreateSelect's
  /// column list, followed by two helper columns: __RecordIndex__, an IDENTITY(0, 1) that numbers
  /// uploaded rows from 0, and a NOT NULL bit whose name comes from BULK_MERGE_MODIFIED_FLAG_FIELD.
  /// </summary>
  protected static void CreateMergeSourceTempTable(
    System.Data.SqlClient.SqlConnection scConnection,
    System.Data.SqlClient.SqlTransaction stTransaction
  ) {
    // These SQL types must line up with CreateBulkMergeTable's column types. Adding a field means
    // editing this list, its async copy, CreateBulkMergeTable and CreateSelect together.
    // VARCHAR(MAX) stores non-Unicode text; only ProductGLCode and ProductWebDescription are
    // NVARCHAR.
    var strCreate = @"CREATE TABLE [#Source] ([ProductID] INT, [ProductPLUCode] VARCHAR(MAX), [ProductTypeID] INT, [ProductDescription] VARCHAR(MAX), [ProductPackagingID] INT, [ProductPrice] SMALLMONEY, [PriceLvl1] SMALLMONEY, [PriceLvl2] SMALLMONEY, [PriceLvl3] SMALLMONEY, [PriceLvl4] SMALLMONEY, [PriceLvl5] SMALLMONEY, [PriceLvl6] SMALLMONEY, [PriceLvl7] SMALLMONEY, [PriceLvl8] SMALLMONEY, [PriceLvl9] SMALLMONEY, [PriceLvl10] SMALLMONEY, [PriceLvl11] SMALLMONEY, [PriceLvl12] SMALLMONEY, [PriceLvl13] SMALLMONEY, [PriceLvl14] SMALLMONEY, [PriceLvl15] SMALLMONEY, [PriceLvl16] SMALLMONEY, [PriceLvl17] SMALLMONEY, [PriceLvl18] SMALLMONEY, [PriceLvl19] SMALLMONEY, [PriceLvl20] SMALLMONEY, [ProductInactive] BIT, [ProductWeightBased] BIT, [ProductEANBarcode] BIGINT, [CyhperType] VARCHAR(MAX), [CompanyTypeID] SMALLINT, [ProductAccountingCode] VARCHAR(MAX), [ProductTax] BIT, [ProductLocationID] INT, [ProductWeight] SMALLMONEY, [ProductTypeOrder] VARCHAR(MAX), [SpecieCode] SMALLINT, [ProductAreaID] INT, [ProductGroupID] INT, [ProductCost] SMALLMONEY, [ProductOrderWarn] BIT, [ProductCustomText1] VARCHAR(MAX), [ProductCustomText2] VARCHAR(MAX), [ProductCustomerCode] VARCHAR(MAX), [ProductIsSynch] BIT, [PackSizeID] INT, [ProductLastSyncBL] DATETIME, [ProductLastSyncBN] DATETIME, [ProductLastSyncFS] DATETIME, [ProductBrandName] VARCHAR(MAX), [UnitOfMeasureID] INT, [ProductCurrentQTY] SMALLMONEY, [ProductCurrentWeight] SMALLMONEY, [PriceLvl21] SMALLMONEY, [PriceLvl22] SMALLMONEY, [PriceLvl23] SMALLMONEY, [PriceLvl24] SMALLMONEY, [PriceLvl25] SMALLMONEY, [PriceLvl26] SMALLMONEY, [PriceLvl27] SMALLMONEY, [PriceLvl28] SMALLMONEY, [PriceLvl29] SMALLMONEY, [PriceLvl30] SMALLMONEY, [ProductCustomText3] VARCHAR(MAX), [ProductCustomText4] VARCHAR(MAX), [ProductCustomText5] VARCHAR(MAX), [ProductReplacementCode1] VARCHAR(MAX), [ProductReplacementCode2] VARCHAR(MAX), [ProductMinPrice] DECIMAL(29,9), [ProductGLCode] NVARCHAR(MAX), [ProductCategoryID] UNIQUEIDENTIFIER, [ProductFeightCost] DECIMAL(29,9), [ProductExcludeOrderSearch] BIT, [ProductAveWeight] SMALLMONEY, [IsEnableCarton] BIT, [ProductMarkProduction] BIT, [ProductOnCost] SMALLMONEY, [ProductOnHold] BIT, [ProductMaxPrice] SMALLMONEY, [IntegrationSystemProductID] VARCHAR(MAX), [ProductWebDescription] NVARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [" + BULK_MERGE_MODIFIED_FLAG_FIELD + "] BIT NOT NULL)";

    using (
      var scCreate = new System.Data.SqlClient.SqlCommand(strCreate, scConnection, stTransaction)
    ) {
      scCreate.CommandTimeout = SQLTIMEOUT;
      scCreate.ExecuteNonQuery();
    }
  }

  /// <summary>
  /// Async twin of CreateMergeSourceTempTable, using the same table definition.
  /// </summary>
  protected static async System.Threading.Tasks.Task CreateMergeSourceTempTableAsync(
    System.Data.SqlClient.SqlConnection scConnection,
    System.Data.SqlClient.SqlTransaction stTransaction
  ) {
    var strCreate = @"CREATE TABLE [#Source] ([ProductID] INT, [ProductPLUCode] VARCHAR(MAX), [ProductTypeID] INT, [ProductDescription] VARCHAR(MAX), [ProductPackagingID] INT, [ProductPrice] SMALLMONEY, [PriceLvl1] SMALLMONEY, [PriceLvl2] SMALLMONEY, [PriceLvl3] SMALLMONEY, [PriceLvl4] SMALLMONEY, [PriceLvl5] SMALLMONEY, [PriceLvl6] SMALLMONEY, [PriceLvl7] SMALLMONEY, [PriceLvl8] SMALLMONEY, [PriceLvl9] SMALLMONEY, [PriceLvl10] SMALLMONEY, [PriceLvl11] SMALLMONEY, [PriceLvl12] SMALLMONEY, [PriceLvl13] SMALLMONEY, [PriceLvl14] SMALLMONEY, [PriceLvl15] SMALLMONEY, [PriceLvl16] SMALLMONEY, [PriceLvl17] SMALLMONEY, [PriceLvl18] SMALLMONEY, [PriceLvl19] SMALLMONEY, [PriceLvl20] SMALLMONEY, [ProductInactive] BIT, [ProductWeightBased] BIT, [ProductEANBarcode] BIGINT, [CyhperType] VARCHAR(MAX), [CompanyTypeID] SMALLINT, [ProductAccountingCode] VARCHAR(MAX), [ProductTax] BIT, [ProductLocationID] INT, [ProductWeight] SMALLMONEY, [ProductTypeOrder] VARCHAR(MAX), [SpecieCode] SMALLINT, [ProductAreaID] INT, [ProductGroupID] INT, [ProductCost] SMALLMONEY, [ProductOrderWarn] BIT, [ProductCustomText1] VARCHAR(MAX), [ProductCustomText2] VARCHAR(MAX), [ProductCustomerCode] VARCHAR(MAX), [ProductIsSynch] BIT, [PackSizeID] INT, [ProductLastSyncBL] DATETIME, [ProductLastSyncBN] DATETIME, [ProductLastSyncFS] DATETIME, [ProductBrandName] VARCHAR(MAX), [UnitOfMeasureID] INT, [ProductCurrentQTY] SMALLMONEY, [ProductCurrentWeight] SMALLMONEY, [PriceLvl21] SMALLMONEY, [PriceLvl22] SMALLMONEY, [PriceLvl23] SMALLMONEY, [PriceLvl24] SMALLMONEY, [PriceLvl25] SMALLMONEY, [PriceLvl26] SMALLMONEY, [PriceLvl27] SMALLMONEY, [PriceLvl28] SMALLMONEY, [PriceLvl29] SMALLMONEY, [PriceLvl30] SMALLMONEY, [ProductCustomText3] VARCHAR(MAX), [ProductCustomText4] VARCHAR(MAX), [ProductCustomText5] VARCHAR(MAX), [ProductReplacementCode1] VARCHAR(MAX), [ProductReplacementCode2] VARCHAR(MAX), [ProductMinPrice] DECIMAL(29,9), [ProductGLCode] NVARCHAR(MAX), [ProductCategoryID] UNIQUEIDENTIFIER, [ProductFeightCost] DECIMAL(29,9), [ProductExcludeOrderSearch] BIT, [ProductAveWeight] SMALLMONEY, [IsEnableCarton] BIT, [ProductMarkProduction] BIT, [ProductOnCost] SMALLMONEY, [ProductOnHold] BIT, [ProductMaxPrice] SMALLMONEY, [IntegrationSystemProductID] VARCHAR(MAX), [ProductWebDescription] NVARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [" + BULK_MERGE_MODIFIED_FLAG_FIELD + "] BIT NOT NULL)";

    using (
      var scCreate = new System.Data.SqlClient.SqlCommand(strCreate, scConnection, stTransaction)
    ) {
      scCreate.CommandTimeout = SQLTIMEOUT;
      await scCreate.ExecuteNonQueryAsync().ConfigureAwait(false);
    }
  }

  /// <summary>
  /// Creates the delete form of #Source, which holds only ProductID. It shares the name #Source
  /// with the merge form, so only one of the two can exist in a session at a time, and
  /// DropSourceTempTable removes either one.
  /// </summary>
  protected static void CreateDeleteSourceTempTable(
    System.Data.SqlClient.SqlConnection scConnection,
    System.Data.SqlClient.SqlTransaction stTransaction
  ) {
    var strCreate = @"CREATE TABLE [#Source] ([ProductID] INT)";

    using (
      var scCreate = new System.Data.SqlClient.SqlCommand(strCreate, scConnection, stTransaction)
    ) {
      scCreate.CommandTimeout = SQLTIMEOUT;
      scCreate.ExecuteNonQuery();
    }
  }

  /// <summary>
  /// Async twin of CreateDeleteSourceTempTable.
  /// </summary>
  protected static async System.Threading.Tasks.Task CreateDeleteSourceTempTableAsync(
    System.Data.SqlClient.SqlConnection scConnection,
    System.Data.SqlClient.SqlTransaction stTransaction
  ) {
    var strCreate = @"CREATE TABLE [#Source] ([ProductID] INT)";

    using (
      var scCreate = new System.Data.SqlClient.SqlCommand(strCreate, scConnection, stTransaction)
    ) {
      scCreate.CommandTimeout = SQLTIMEOUT;
      await scCreate.ExecuteNonQueryAsync().ConfigureAwait(false);
    }
  }

  /// <summary>
  /// Drops whichever form of #Source exists. The DROP fails if the table is not there, for example
  /// when it is called twice.
  /// </summary>
  protected static void DropSourceTempTable(
    System.Data.SqlClient.SqlConnection scConnection,
    System.Data.SqlClient.SqlTransaction stTransaction
  ) {
    var strDrop = @"DROP TABLE [#Source]";

    using (
      var scDrop = new System.Data.SqlClient.SqlCommand(strDrop, scConnection, stTransaction)
    ) {
      scDrop.CommandTimeout = SQLTIMEOUT;
      scDrop.ExecuteNonQuery();
    }
  }

  /// <summary>
  /// Async twin of DropSourceTempTable.
  /// </summary>
  protected static async System.Threading.Tasks.Task DropSourceTempTableAsync(
    System.Data.SqlClient.SqlConnection scConnection,
    System.Data.SqlClient.SqlTransaction stTransaction
  ) {
    var strDrop = @"DROP TABLE [#Source]";

    using (
      var scDrop = new System.Data.SqlClient.SqlCommand(strDrop, scConnection, stTransaction)
    ) {
      scDrop.CommandTimeout = SQLTIMEOUT;
      await scDrop.ExecuteNonQueryAsync().ConfigureAwait(false);
    }
  }

  /// <summary>
  /// Builds the empty in-memory table that UploadMergeRecordsToTemp fills. Column names must equal
  /// those in #Source, since the bulk copy maps by name. The CLR types line up with the SQL ones:
  /// decimal for SMALLMONEY and DECIMAL, long for BIGINT, short for SMALLINT, Guid for
  /// UNIQUEIDENTIFIER. __RecordIndex__ is left out because the server generates it. The caller owns
  /// and disposes the table.
  /// </summary>
  protected static System.Data.DataTable CreateBulkMergeTable() {
  #pragma warning disable 0168, 0219

    var dt = new System.Data.DataTable("Product");

    dt.Columns.Add("ProductID", typeof(int));
    dt.Columns.Add("ProductPLUCode", typeof(string));
    dt.Columns.Add("ProductTypeID", typeof(int));
    dt.Columns.Add("ProductDescription", typeof(string));
    dt.Columns.Add("ProductPackagingID", typeof(int));
    dt.Columns.Add("ProductPrice", typeof(decimal));
    dt.Columns.Add("PriceLvl1", typeof(decimal));
    dt.Columns.Add("PriceLvl2", typeof(decimal));
    dt.Columns.Add("PriceLvl3", typeof(decimal));
    dt.Columns.Add("PriceLvl4", typeof(decimal));
    dt.Columns.Add("PriceLvl5", typeof(decimal));
    dt.Columns.Add("PriceLvl6", typeof(decimal));
    dt.Columns.Add("PriceLvl7", typeof(decimal));
    dt.Columns.Add("PriceLvl8", typeof(decimal));
    dt.Columns.Add("PriceLvl9", typeof(decimal));
    dt.Columns.Add("PriceLvl10", typeof(decimal));
    dt.Columns.Add("PriceLvl11", typeof(decimal));
    dt.Columns.Add("PriceLvl12", typeof(decimal));
    dt.Columns.Add("PriceLvl13", typeof(decimal));
    dt.Columns.Add("PriceLvl14", typeof(decimal));
    dt.Columns.Add("PriceLvl15", typeof(decimal));
    dt.Columns.Add("PriceLvl16", typeof(decimal));
    dt.Columns.Add("PriceLvl17", typeof(decimal));
    dt.Columns.Add("PriceLvl18", typeof(decimal));
    dt.Columns.Add("PriceLvl19", typeof(decimal));
    dt.Columns.Add("PriceLvl20", typeof(decimal));
    dt.Columns.Add("ProductInactive", typeof(bool));
    dt.Columns.Add("ProductWeightBased", typeof(bool));
    dt.Columns.Add("ProductEANBarcode", typeof(long));
    dt.Columns.Add("CyhperType", typeof(string));
    dt.Columns.Add("CompanyTypeID", typeof(short));
    dt.Columns.Add("ProductAccountingCode", typeof(string));
    dt.Columns.Add("ProductTax", typeof(bool));
    dt.Columns.Add("ProductLocationID", typeof(int));
    dt.Columns.Add("ProductWeight", typeof(decimal));
    dt.Columns.Add("ProductTypeOrder", typeof(string));
    dt.Columns.Add("SpecieCode", typeof(short));
    dt.Columns.Add("ProductAreaID", typeof(int));
    dt.Columns.Add("ProductGroupID", typeof(int));
    dt.Columns.Add("ProductCost", typeof(decimal));
    dt.Columns.Add("ProductOrderWarn", typeof(bool));
    dt.Columns.Add("ProductCustomText1", typeof(string));
    dt.Columns.Add("ProductCustomText2", typeof(string));
    dt.Columns.Add("ProductCustomerCode", typeof(string));
    dt.Columns.Add("ProductIsSynch", typeof(bool));
    dt.Columns.Add("PackSizeID", typeof(int));
    dt.Columns.Add("ProductLastSyncBL", typeof(DateTime));
    dt.Columns.Add("ProductLastSyncBN", typeof(DateTime));
    dt.Columns.Add("ProductLastSyncFS", typeof(DateTime));
    dt.Columns.Add("ProductBrandName", typeof(string));
    dt.Columns.Add("UnitOfMeasureID", typeof(int));
    dt.Columns.Add("ProductCurrentQTY", typeof(decimal));
    dt.Columns.Add("ProductCurrentWeight", typeof(decimal));
    dt.Columns.Add("PriceLvl21", typeof(decimal));
    dt.Columns.Add("PriceLvl22", typeof(decimal));
    dt.Columns.Add("PriceLvl23", typeof(decimal));
    dt.Columns.Add("PriceLvl24", typeof(decimal));
    dt.Columns.Add("PriceLvl25", typeof(decimal));
    dt.Columns.Add("PriceLvl26", typeof(decimal));
    dt.Columns.Add("PriceLvl27", typeof(decimal));
    dt.Columns.Add("PriceLvl28", typeof(decimal));
    dt.Columns.Add("PriceLvl29", typeof(decimal));
    dt.Columns.Add("PriceLvl30", typeof(decimal));
    dt.Columns.Add("ProductCustomText3", typeof(string));
    dt.Columns.Add("ProductCustomText4", typeof(string));
    dt.Columns.Add("ProductCustomText5", typeof(string));
    dt.Columns.Add("ProductReplacementCode1", typeof(string));
    dt.Columns.Add("ProductReplacementCode2", typeof(string));
    dt.Columns.Add("ProductMinPrice", typeof(decimal));
    dt.Columns.Add("ProductGLCode", typeof(string));
    dt.Columns.Add("ProductCategoryID", typeof(Guid));
    dt.Columns.Add("ProductFeightCost", typeof(decimal));
    dt.Columns.Add("ProductExcludeOrderSearch", typeof(bool));
    dt.Columns.Add("ProductAveWeight", typeof(decimal));
    dt.Columns.Add("IsEnableCarton", typeof(bool));
    dt.Columns.Add("ProductMarkProduction", typeof(bool));
    dt.Columns.Add("ProductOnCost", typeof(decimal));
    dt.Columns.Add("ProductOnHold", typeof(bool));
    dt.Columns.Add("ProductMaxPrice", typeof(decimal));
    dt.Columns.Add("IntegrationSystemProductID", typeof(string));
    dt.Columns.Add("ProductWebDescription", typeof(string));
    // The modified flag is the last column, matching its place after __RecordIndex__ in #Source.
    dt.Columns.Add(BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool));

    return dt;

  #pragma warning restore 0168, 0219
  }

  /// <summary>
  /// Builds a one-column table matching the delete form of #Source. The table name "Product" is not
  /// used by the bulk copies above, which set DestinationTableName to "#Source" themselves.
  /// </summary>
  protected static System.Data.DataTable CreateBulkDeleteTable() {
  #pragma warning disable 0168, 0219

    var dt = new System.Data.DataTable("Product");

    dt.Columns.Add("ProductID", typeof(int));

    return dt;

  #pragma warning restore 0168, 0219
  }

  /// <summary>
  /// ExecuteScalar returns the first column of the first row. It returns null when there are no
  /// rows and DBNull.Value when the value is SQL NULL, so callers must handle both before casting.
  /// A CreateCount command always yields one int row.
  /// </summary>
  protected static object LoadFromScalar(System.Data.SqlClient.SqlCommand scCommand) {
    return scCommand.ExecuteScalar();
  }

  protected static async System.Threading.Tasks.Task<object> LoadFromScalarAsync(
    System.Data.SqlClient.SqlCommand scCommand
  ) {
    return await scCommand.ExecuteScalarAsync().ConfigureAwait(false);
  }

  /// <summary>
  /// Returns a record built from the first row only, or null when the query returns no rows. Any
  /// further rows are discarded when the reader closes. DbSmsProduct's reader constructor reads the
  /// current row, so it needs a column shape like CreateSelect's.
  /// </summary>
  protected static DbSmsProduct LoadFromCommand(System.Data.SqlClient.SqlCommand scCommand) {
    DbSmsProduct hcRecord = null;

    using (var drSelect = scCommand.ExecuteReader()) {
      try {
        if (drSelect.Read()) {
          hcRecord = new DbSmsProduct(drSelect);
        }
      }
      finally {
        drSelect.Close();
      }
    }

    return hcRecord;
  }

  /// <summary>
  /// Async twin of LoadFromCommand: same first-row-only result and null when there are no rows.
  /// </summary>
  protected static async System.Threading.Tasks.Task<DbSmsProduct> LoadFromCommandAsync(
    System.Data.SqlClient.SqlCommand scCommand
  ) {
    DbSmsProduct hcRecord = null;

    using (var drSelect = await scCommand.ExecuteReaderAsync().ConfigureAwait(false)) {
      try {
        if (await drSelect.ReadAsync().ConfigureAwait(false)) {
          hcRecord = new DbSmsProduct(drSelect);
        }
      }
      finally {
        drSelect.Close();
      }
    }

    return hcRecord;
  }

  /// <summary>
  /// Returns one record per row, in the order the query returns them. When there are no rows the
  /// result is an empty list, never null.
  /// </summary>
  protected static System.Collections.Generic.List<DbSmsProduct>
  LoadFromCommandList(System.Data.SqlClient.SqlCommand scCommand) {
    var hcRecords = new System.Collections.Generic.List<DbSmsProduct>();

    using (var drSelect = scCommand.ExecuteReader()) {
      try {
        while (drSelect.Read()) {
          hcRecords.Add(new DbSmsProduct(drSelect));
        }
      }
      finally {
        drSelect.Close();
      }
    }

    return hcRecords;
  }

  /// <summary>
  /// Async twin of LoadFromCommandList, with each row read awaited.
  /// </summary>
  protected static async System.Threading.Tasks.Task<System.Collections.Generic.List<DbSmsProduct>>
  LoadFromCommandListAsync(System.Data.SqlClient.SqlCommand scCommand) {
    var hcRecords = new System.Collections.Generic.List<DbSmsProduct>();

    using (var drSelect = await scCommand.ExecuteReaderAsync().ConfigureAwait(false)) {
      try {
        while (await drSelect.ReadAsync().ConfigureAwait(false)) {
          hcRecords.Add(new DbSmsProduct(drSelect));
        }
      }
      finally {
        drSelect.Close();
      }
    }

    return hcRecords;
  }

  /// <summary>
  /// Sets SqlDbType explicitly instead of letting SqlClient infer it from the value. A C# null
  /// Value makes SqlClient treat the parameter as not supplied, so pass DBNull.Value to send SQL
  /// NULL.
  /// </summary>
  protected static System.Data.SqlClient.SqlParameter CreateParam(
    string strName,
    System.Data.SqlDbType sdtType,
    object objValue
  ) {
    return new System.Data.SqlClient.SqlParameter(strName, sdtType) { Value = objValue };
  }

  protected static System.Data.SqlClient.SqlCommand CreateCount(
    string[] astrWhere,
    System.Data.SqlClient.SqlParameter[] aspParams,
    System.Data.SqlClient.SqlConnection scConnection,
    System.Data.SqlClient.SqlTransaction stTransaction
  ) {
    var strSql = @"SELECT COUNT(*)
FROM [Product]";

    // A null or empty filter array leaves out WHERE, so every row is counted.
    if (astrWhere != null && astrWhere.Length > 0) {
      strSql = strSql + @"
WHERE (" + string.Join(@")
AND (", astrWhere) + ")";
    }

    var scSelect = new System.Data.SqlClient.SqlCommand(strSql, scConnection, stTransaction);
    scSelect.CommandTimeout = SQLTIMEOUT;

    if (aspParams != null && aspParams.Length > 0) {
      // A SqlParameter can belong to only one command's collection at a time, so the same
      // parameter objects cannot be added to a second command until they are removed from this
      // one.
      scSelect.Parameters.AddRange(aspParams);
    }

    return scSelect;
  }

  /// <summary>
  /// Overload with no row limit; passing -1 selects every matching row.
  /// </summary>
  protected static System.Data.SqlClient.SqlCommand CreateSelect(
    string[] astrWhere,
    System.Data.SqlClient.SqlParameter[] aspParams,
    string[] astrSort,
    System.Data.SqlClient.SqlConnection scConnection,
    System.Data.SqlClient.SqlTransaction stTransaction
  ) {
    return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
  }

  /// <summary>
  /// Builds an unexecuted SELECT over [Product] with optional TOP, filter and sort. The filters and
  /// parameters behave as in CreateCount, and the caller runs and disposes the command.
  /// </summary>
  protected static System.Data.SqlClient.SqlCommand CreateSelect(
    string[] astrWhere,
    System.Data.SqlClient.SqlParameter[] aspParams,
    string[] astrSort,
    int intLimit,
    System.Data.SqlClient.SqlConnection scConnection,
    System.Data.SqlClient.SqlTransaction stTransaction
  ) {
    // A negative limit leaves out TOP, 0 gives TOP (0) and returns no rows, and 10 gives "SELECT
    // TOP (10) ".
    var strSelect =
      intLimit < 0
        ? @"SELECT "
        : @"SELECT TOP (" + Microsoft.VisualBasic.CompilerServices.Conversions.ToString(intLimit) + @") ";
    // The same columns in the same order as the data columns of the merge #Source. These are the
    // rows LoadFromCommand and LoadFromCommandList hand to DbSmsProduct's reader constructor.
    strSelect = strSelect + @"[ProductID], [ProductPLUCode], [ProductTypeID], [ProductDescription], [ProductPackagingID], [ProductPrice], [PriceLvl1], [PriceLvl2], [PriceLvl3], [PriceLvl4], [PriceLvl5], [PriceLvl6], [PriceLvl7], [PriceLvl8], [PriceLvl9], [PriceLvl10], [PriceLvl11], [PriceLvl12], [PriceLvl13], [PriceLvl14], [PriceLvl15], [PriceLvl16], [PriceLvl17], [PriceLvl18], [PriceLvl19], [PriceLvl20], [ProductInactive], [ProductWeightBased], [ProductEANBarcode], [CyhperType], [CompanyTypeID], [ProductAccountingCode], [ProductTax], [ProductLocationID], [ProductWeight], [ProductTypeOrder], [SpecieCode], [ProductAreaID], [ProductGroupID], [ProductCost], [ProductOrderWarn], [ProductCustomText1], [ProductCustomText2], [ProductCustomerCode], [ProductIsSynch], [PackSizeID], [ProductLastSyncBL], [ProductLastSyncBN], [ProductLastSyncFS], [ProductBrandName], [UnitOfMeasureID], [ProductCurrentQTY], [ProductCurrentWeight], [PriceLvl21], [PriceLvl22], [PriceLvl23], [PriceLvl24], [PriceLvl25], [PriceLvl26], [PriceLvl27], [PriceLvl28], [PriceLvl29], [PriceLvl30], [ProductCustomText3], [ProductCustomText4], [ProductCustomText5], [ProductReplacementCode1], [ProductReplacementCode2], [ProductMinPrice], [ProductGLCode], [ProductCategoryID], [ProductFeightCost], [ProductExcludeOrderSearch], [ProductAveWeight], [IsEnableCarton], [ProductMarkProduction], [ProductOnCost], [ProductOnHold], [ProductMaxPrice], [IntegrationSystemProductID], [ProductWebDescription]
FROM [Product]";

    if (astrWhere != null && astrWhere.Length > 0) {
      strSelect = strSelect + @"
WHERE (" + string.Join(@")
AND (", astrWhere) + ")";
    }

    // Each sort entry is inserted as raw SQL, so {"[ProductPrice] DESC", "[ProductID]"} gives
    // ORDER BY [ProductPrice] DESC, [ProductID]. Without a sort, SQL Server defines neither the
    // row order nor which rows TOP keeps.
    if (astrSort != null && astrSort.Length > 0) {
      strSelect = strSelect + @"
ORDER BY " + string.Join(@", ", astrSort);
    }

    var scSelect = new System.Data.SqlClient.SqlCommand(strSelect, scConnection, stTransaction);
    scSelect.CommandTimeout = SQLTIMEOUT;

    if (aspParams != null && aspParams.Length > 0) {
      scSelect.Parameters.AddRange(aspParams);
    }

    return scSelect;
  }
}
