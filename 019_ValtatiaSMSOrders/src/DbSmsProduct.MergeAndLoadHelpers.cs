namespace Valtatia.SMSOrders {
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Threading.Tasks;
    using System.ServiceModel;
    using System.Data.SqlClient;
    using Microsoft.VisualBasic.CompilerServices;
    
    
    internal partial class DbSmsProduct : INotifyPropertyChanged {

        /// <summary>
        /// A method to bulk delete records.
        /// Uploads the keys of the records to a temporary table and deletes the matching rows in one command.
        /// </summary>
        protected static int BulkDelete(DbSmsProduct[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction) {
            int intResult = 0;
            global::System.Exception exException = default(global::System.Exception);
            
            CreateDeleteSourceTempTable(scConnection, stTransaction);
            try {
                using (DataTable dtTable = DbSmsProduct.CreateBulkDeleteTable()) {
                    foreach (DbSmsProduct dbRecord in atRecords) {
                        DataRow drRow = dtTable.NewRow();
                        dbRecord.SetRowDelete(drRow);
                        dtTable.Rows.Add(drRow);
                    }
                    
                    using (global::System.Data.SqlClient.SqlBulkCopy bcCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction)) {
                        bcCopy.DestinationTableName = "#Source";
                        foreach (DataColumn clmColumn in dtTable.Columns) {
                            bcCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(clmColumn.ColumnName, clmColumn.ColumnName));
                        }
                        bcCopy.WriteToServer(dtTable);
                    }
                }
                
                using (SqlCommand scBulkDelete = CreateBulkDelete(scConnection, stTransaction)) {
                    intResult = scBulkDelete.ExecuteNonQuery();
                }
            }
            
            catch (Exception exErr) {
                ProjectData.SetProjectError(exErr);
                exException = exErr;
                ProjectData.ClearProjectError();
            }
            finally {
                if ((exException == null) || (stTransaction == null)) {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }
            
            if ((exException != null)) {
                throw exException;
            }
            return intResult;
        }

        /// <summary>
        /// A non-blocking method to bulk delete records.
        /// Uploads the keys of the records to a temporary table and deletes the matching rows in one command.
        /// </summary>
        protected static async Task<int> BulkDeleteAsync(DbSmsProduct[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction) {
            int intResult;
            
            await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
            try {
                using (DataTable dtTable = DbSmsProduct.CreateBulkDeleteTable()) {
                    foreach (DbSmsProduct dbRecord in atRecords) {
                        DataRow drRow = dtTable.NewRow();
                        dbRecord.SetRowDelete(drRow);
                        dtTable.Rows.Add(drRow);
                    }
                    
                    using (global::System.Data.SqlClient.SqlBulkCopy bcCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction)) {
                        bcCopy.DestinationTableName = "#Source";
                        foreach (DataColumn clmColumn in dtTable.Columns) {
                            bcCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(clmColumn.ColumnName, clmColumn.ColumnName));
                        }
                        bcCopy.WriteToServer(dtTable);
                    }
                }
                
                using (SqlCommand scBulkDelete = CreateBulkDelete(scConnection, stTransaction)) {
                    intResult = await scBulkDelete.ExecuteNonQueryAsync();
                }
            }
            finally {
                await DropSourceTempTableAsync(scConnection, stTransaction);
            }
            
            return intResult;
        }

        /// <summary>
        /// Runs the merge command and counts the inserted, updated and deleted rows.
        /// Copies the generated keys back into the merged records.
        /// </summary>
        protected static DbSmsProduct.Changes ProcessMerge(DbSmsProduct[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction) {
            int intInserts = 0;
            int intUpdates = 0;
            int intDeletes = 0;
            using (SqlDataReader sdrResult = scMerge.ExecuteReader()) {
                try {
                    while (sdrResult.Read()) {
                        if (!(sdrResult.IsDBNull(2))) {
                            atRecords[Conversions.ToInteger(sdrResult[2])].ProductID = Conversions.ToInteger(sdrResult[0]);
                        }
                        
                        switch (Conversions.ToString(sdrResult[1]).ToLower()) {
                            case "insert":
                                intInserts = (intInserts + 1);
                                break;
                            case "update":
                                intUpdates = (intUpdates + 1);
                                break;
                            case "delete":
                                intDeletes = (intDeletes + 1);
                                break;
                        }
                    }
                }
                finally {
                    sdrResult.Close();
                }
            }
            
            return new DbSmsProduct.Changes(intInserts, intUpdates, intDeletes);
        }

        /// <summary>
        /// Runs the merge command without blocking and counts the inserted, updated and deleted rows.
        /// Copies the generated keys back into the merged records.
        /// </summary>
        protected static async Task<DbSmsProduct.Changes> ProcessMergeAsync(DbSmsProduct[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction) {
            int intInserts = 0;
            int intUpdates = 0;
            int intDeletes = 0;
            using (SqlDataReader sdrResult = await scMerge.ExecuteReaderAsync()) {
                try {
                    while (await sdrResult.ReadAsync()) {
                        if (!(await sdrResult.IsDBNullAsync(2))) {
                            atRecords[Conversions.ToInteger(sdrResult[2])].ProductID = Conversions.ToInteger(sdrResult[0]);
                        }
                        
                        switch (Conversions.ToString(sdrResult[1]).ToLower()) {
                            case "insert":
                                intInserts = (intInserts + 1);
                                break;
                            case "update":
                                intUpdates = (intUpdates + 1);
                                break;
                            case "delete":
                                intDeletes = (intDeletes + 1);
                                break;
                        }
                    }
                }
                finally {
                    sdrResult.Close();
                }
            }
            
            return new DbSmsProduct.Changes(intInserts, intUpdates, intDeletes);
        }

        /// <summary>
        /// Upload the records to be merged into the temporary source table.
        /// </summary>
        protected static void UploadMergeRecordsToTemp(DbSmsProduct[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction) {
            DataRow drTemp;
            using (DataTable dtTable = CreateBulkMergeTable()) {
                foreach (DbSmsProduct dbRecord in atRecords) {
                    drTemp = dtTable.NewRow();
                    dbRecord.SetRowMerge(drTemp);
                    dtTable.Rows.Add(drTemp);
                }
                using (global::System.Data.SqlClient.SqlBulkCopy bcCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction)) {
                    bcCopy.DestinationTableName = "#Source";
                    foreach (DataColumn clmColumn in dtTable.Columns) {
                        bcCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(clmColumn.ColumnName, clmColumn.ColumnName));
                    }
                    bcCopy.WriteToServer(dtTable);
                }
            }
        }

        /// <summary>
        /// Upload the records to be merged into the temporary source table without blocking.
        /// </summary>
        protected static async Task UploadMergeRecordsToTempAsync(DbSmsProduct[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction) {
            using (DataTable dtTable = CreateBulkMergeTable()) {
                foreach (DbSmsProduct dbRecord in atRecords) {
                    DataRow drRow = dtTable.NewRow();
                    dbRecord.SetRowMerge(drRow);
                    dtTable.Rows.Add(drRow);
                }
                using (global::System.Data.SqlClient.SqlBulkCopy bcCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction)) {
                    bcCopy.DestinationTableName = "#Source";
                    foreach (DataColumn clmColumn in dtTable.Columns) {
                        bcCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(clmColumn.ColumnName, clmColumn.ColumnName));
                    }
                    await bcCopy.WriteToServerAsync(dtTable);
                }
            }
        }

        /// <summary>
        /// Create a 'temporary' source table for bulk merges.
        /// </summary>
        protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction) {
            string strCommand = "CREATE TABLE [#Source] ([ProductID] INT, [ProductPLUCode] VARCHAR(MAX), [ProductTypeID] INT, [ProductDescription] NVARCHAR(MAX), [ProductPackagingID] INT, [ProductPrice] SMALLMONEY, [PriceLvl1] SMALLMONEY, [PriceLvl2] SMALLMONEY, [PriceLvl3] SMALLMONEY, [PriceLvl4] SMALLMONEY, [PriceLvl5] SMALLMONEY, [PriceLvl6] SMALLMONEY, [PriceLvl7] SMALLMONEY, [PriceLvl8] SMALLMONEY, [PriceLvl9] SMALLMONEY, [PriceLvl10] SMALLMONEY, [PriceLvl11] SMALLMONEY, [PriceLvl12] SMALLMONEY, [PriceLvl13] SMALLMONEY, [PriceLvl14] SMALLMONEY, [PriceLvl15] SMALLMONEY, [PriceLvl16] SMALLMONEY, [PriceLvl17] SMALLMONEY, [PriceLvl18] SMALLMONEY, [PriceLvl19] SMALLMONEY, [PriceLvl20] SMALLMONEY, [ProductInactive] BIT, [ProductWeightBased] BIT, [ProductEANBarcode] BIGINT, [CyhperType] VARCHAR(MAX), [CompanyTypeID] SMALLINT, [ProductAccountingCode] VARCHAR(MAX), [ProductTax] BIT, [ProductLocationID] INT, [ProductWeight] SMALLMONEY, [ProductTypeOrder] VARCHAR(MAX), [SpecieCode] SMALLINT, [ProductAreaID] INT, [ProductGroupID] INT, [ProductCost] DECIMAL(29,9), [ProductOrderWarn] BIT, [ProductCustomText1] NVARCHAR(MAX), [ProductCustomText2] NVARCHAR(MAX), [ProductCustomerCode] VARCHAR(MAX), [ProductIsSynch] BIT, [PackSizeID] INT, [ProductLastSyncBL] DATETIME, [ProductLastSyncBN] DATETIME, [ProductLastSyncFS] DATETIME, [ProductBrandName] VARCHAR(MAX), [UnitOfMeasureID] INT, [ProductCurrentQTY] SMALLMONEY, [ProductCurrentWeight] SMALLMONEY, [PriceLvl21] SMALLMONEY, [PriceLvl22] SMALLMONEY, [PriceLvl23] SMALLMONEY, [PriceLvl24] SMALLMONEY, [PriceLvl25] SMALLMONEY, [PriceLvl26] SMALLMONEY, [PriceLvl27] SMALLMONEY, [PriceLvl28] SMALLMONEY, [PriceLvl29] SMALLMONEY, [PriceLvl30] SMALLMONEY, [ProductCustomText3] NVARCHAR(MAX), [ProductCustomText4] NVARCHAR(MAX), [ProductCustomText5] NVARCHAR(MAX), [ProductReplacementCode1] VARCHAR(MAX), [ProductReplacementCode2] VARCHAR(MAX), [ProductMinPrice] DECIMAL(29,9), [ProductGLCode] NVARCHAR(MAX), [ProductCategoryID] UNIQUEIDENTIFIER, [ProductFeightCost] DECIMAL(29,9), [ProductExcludeOrderSearch] BIT, [ProductAveWeight] SMALLMONEY, [IsEnableCarton] BIT, [ProductMarkProduction] BIT, [ProductOnCost] SMALLMONEY, [ProductOnHold] BIT, [ProductMaxPrice] SMALLMONEY, [IntegrationSystemProductID] VARCHAR(MAX), [ProductWebDescription] NVARCHAR(MAX), [CUACategory] VARCHAR(MAX), [CUASubCategory] VARCHAR(MAX), [ProductExcludePriceReset] BIT, [IntegrationSystemProductSource] VARCHAR(MAX), [ProductDefaultQuantity] DECIMAL(29,9), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (SqlCommand scCommand = new SqlCommand(strCommand, scConnection, stTransaction)) {
                scCommand.CommandTimeout = SQLTIMEOUT;
                scCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Create a 'temporary' source table for bulk merges.
        /// </summary>
        protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction) {
            string strCommand = "CREATE TABLE [#Source] ([ProductID] INT, [ProductPLUCode] VARCHAR(MAX), [ProductTypeID] INT, [ProductDescription] NVARCHAR(MAX), [ProductPackagingID] INT, [ProductPrice] SMALLMONEY, [PriceLvl1] SMALLMONEY, [PriceLvl2] SMALLMONEY, [PriceLvl3] SMALLMONEY, [PriceLvl4] SMALLMONEY, [PriceLvl5] SMALLMONEY, [PriceLvl6] SMALLMONEY, [PriceLvl7] SMALLMONEY, [PriceLvl8] SMALLMONEY, [PriceLvl9] SMALLMONEY, [PriceLvl10] SMALLMONEY, [PriceLvl11] SMALLMONEY, [PriceLvl12] SMALLMONEY, [PriceLvl13] SMALLMONEY, [PriceLvl14] SMALLMONEY, [PriceLvl15] SMALLMONEY, [PriceLvl16] SMALLMONEY, [PriceLvl17] SMALLMONEY, [PriceLvl18] SMALLMONEY, [PriceLvl19] SMALLMONEY, [PriceLvl20] SMALLMONEY, [ProductInactive] BIT, [ProductWeightBased] BIT, [ProductEANBarcode] BIGINT, [CyhperType] VARCHAR(MAX), [CompanyTypeID] SMALLINT, [ProductAccountingCode] VARCHAR(MAX), [ProductTax] BIT, [ProductLocationID] INT, [ProductWeight] SMALLMONEY, [ProductTypeOrder] VARCHAR(MAX), [SpecieCode] SMALLINT, [ProductAreaID] INT, [ProductGroupID] INT, [ProductCost] DECIMAL(29,9), [ProductOrderWarn] BIT, [ProductCustomText1] NVARCHAR(MAX), [ProductCustomText2] NVARCHAR(MAX), [ProductCustomerCode] VARCHAR(MAX), [ProductIsSynch] BIT, [PackSizeID] INT, [ProductLastSyncBL] DATETIME, [ProductLastSyncBN] DATETIME, [ProductLastSyncFS] DATETIME, [ProductBrandName] VARCHAR(MAX), [UnitOfMeasureID] INT, [ProductCurrentQTY] SMALLMONEY, [ProductCurrentWeight] SMALLMONEY, [PriceLvl21] SMALLMONEY, [PriceLvl22] SMALLMONEY, [PriceLvl23] SMALLMONEY, [PriceLvl24] SMALLMONEY, [PriceLvl25] SMALLMONEY, [PriceLvl26] SMALLMONEY, [PriceLvl27] SMALLMONEY, [PriceLvl28] SMALLMONEY, [PriceLvl29] SMALLMONEY, [PriceLvl30] SMALLMONEY, [ProductCustomText3] NVARCHAR(MAX), [ProductCustomText4] NVARCHAR(MAX), [ProductCustomText5] NVARCHAR(MAX), [ProductReplacementCode1] VARCHAR(MAX), [ProductReplacementCode2] VARCHAR(MAX), [ProductMinPrice] DECIMAL(29,9), [ProductGLCode] NVARCHAR(MAX), [ProductCategoryID] UNIQUEIDENTIFIER, [ProductFeightCost] DECIMAL(29,9), [ProductExcludeOrderSearch] BIT, [ProductAveWeight] SMALLMONEY, [IsEnableCarton] BIT, [ProductMarkProduction] BIT, [ProductOnCost] SMALLMONEY, [ProductOnHold] BIT, [ProductMaxPrice] SMALLMONEY, [IntegrationSystemProductID] VARCHAR(MAX), [ProductWebDescription] NVARCHAR(MAX), [CUACategory] VARCHAR(MAX), [CUASubCategory] VARCHAR(MAX), [ProductExcludePriceReset] BIT, [IntegrationSystemProductSource] VARCHAR(MAX), [ProductDefaultQuantity] DECIMAL(29,9), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (SqlCommand scCommand = new SqlCommand(strCommand, scConnection, stTransaction)) {
                scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Create a 'temporary' source table for deletes.
        /// </summary>
        protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction) {
            string strCommand = "CREATE TABLE [#Source] ([ProductID] INT)";
            using (SqlCommand scCommand = new SqlCommand(strCommand, scConnection, stTransaction)) {
                scCommand.CommandTimeout = SQLTIMEOUT;
                scCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Create a 'temporary' source table for deletes.
        /// </summary>
        protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction) {
            string strCommand = "CREATE TABLE [#Source] ([ProductID] INT)";
            using (SqlCommand scCommand = new SqlCommand(strCommand, scConnection, stTransaction)) {
                scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Drop the 'temporary' source table.
        /// </summary>
        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction) {
            string strCommand = "DROP TABLE [#Source]";
            using (SqlCommand scCommand = new SqlCommand(strCommand, scConnection, stTransaction)) {
                scCommand.CommandTimeout = SQLTIMEOUT;
                scCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Drop the 'temporary' source table.
        /// </summary>
        protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction) {
            string strCommand = "DROP TABLE [#Source]";
            using (SqlCommand scCommand = new SqlCommand(strCommand, scConnection, stTransaction)) {
                scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        protected static DataTable CreateBulkMergeTable() {
            DataTable dtTable = new DataTable("Product");
            dtTable.Columns.Add("ProductID", typeof(int));
            dtTable.Columns.Add("ProductPLUCode", typeof(string));
            dtTable.Columns.Add("ProductTypeID", typeof(int));
            dtTable.Columns.Add("ProductDescription", typeof(string));
            dtTable.Columns.Add("ProductPackagingID", typeof(int));
            dtTable.Columns.Add("ProductPrice", typeof(decimal));
            dtTable.Columns.Add("PriceLvl1", typeof(decimal));
            dtTable.Columns.Add("PriceLvl2", typeof(decimal));
            dtTable.Columns.Add("PriceLvl3", typeof(decimal));
            dtTable.Columns.Add("PriceLvl4", typeof(decimal));
            dtTable.Columns.Add("PriceLvl5", typeof(decimal));
            dtTable.Columns.Add("PriceLvl6", typeof(decimal));
            dtTable.Columns.Add("PriceLvl7", typeof(decimal));
            dtTable.Columns.Add("PriceLvl8", typeof(decimal));
            dtTable.Columns.Add("PriceLvl9", typeof(decimal));
            dtTable.Columns.Add("PriceLvl10", typeof(decimal));
            dtTable.Columns.Add("PriceLvl11", typeof(decimal));
            dtTable.Columns.Add("PriceLvl12", typeof(decimal));
            dtTable.Columns.Add("PriceLvl13", typeof(decimal));
            dtTable.Columns.Add("PriceLvl14", typeof(decimal));
            dtTable.Columns.Add("PriceLvl15", typeof(decimal));
            dtTable.Columns.Add("PriceLvl16", typeof(decimal));
            dtTable.Columns.Add("PriceLvl17", typeof(decimal));
            dtTable.Columns.Add("PriceLvl18", typeof(decimal));
            dtTable.Columns.Add("PriceLvl19", typeof(decimal));
            dtTable.Columns.Add("PriceLvl20", typeof(decimal));
            dtTable.Columns.Add("ProductInactive", typeof(bool));
            dtTable.Columns.Add("ProductWeightBased", typeof(bool));
            dtTable.Columns.Add("ProductEANBarcode", typeof(long));
            dtTable.Columns.Add("CyhperType", typeof(string));
            dtTable.Columns.Add("CompanyTypeID", typeof(short));
            dtTable.Columns.Add("ProductAccountingCode", typeof(string));
            dtTable.Columns.Add("ProductTax", typeof(bool));
            dtTable.Columns.Add("ProductLocationID", typeof(int));
            dtTable.Columns.Add("ProductWeight", typeof(decimal));
            dtTable.Columns.Add("ProductTypeOrder", typeof(string));
            dtTable.Columns.Add("SpecieCode", typeof(short));
            dtTable.Columns.Add("ProductAreaID", typeof(int));
            dtTable.Columns.Add("ProductGroupID", typeof(int));
            dtTable.Columns.Add("ProductCost", typeof(decimal));
            dtTable.Columns.Add("ProductOrderWarn", typeof(bool));
            dtTable.Columns.Add("ProductCustomText1", typeof(string));
            dtTable.Columns.Add("ProductCustomText2", typeof(string));
            dtTable.Columns.Add("ProductCustomerCode", typeof(string));
            dtTable.Columns.Add("ProductIsSynch", typeof(bool));
            dtTable.Columns.Add("PackSizeID", typeof(int));
            dtTable.Columns.Add("ProductLastSyncBL", typeof(System.DateTime));
            dtTable.Columns.Add("ProductLastSyncBN", typeof(System.DateTime));
            dtTable.Columns.Add("ProductLastSyncFS", typeof(System.DateTime));
            dtTable.Columns.Add("ProductBrandName", typeof(string));
            dtTable.Columns.Add("UnitOfMeasureID", typeof(int));
            dtTable.Columns.Add("ProductCurrentQTY", typeof(decimal));
            dtTable.Columns.Add("ProductCurrentWeight", typeof(decimal));
            dtTable.Columns.Add("PriceLvl21", typeof(decimal));
            dtTable.Columns.Add("PriceLvl22", typeof(decimal));
            dtTable.Columns.Add("PriceLvl23", typeof(decimal));
            dtTable.Columns.Add("PriceLvl24", typeof(decimal));
            dtTable.Columns.Add("PriceLvl25", typeof(decimal));
            dtTable.Columns.Add("PriceLvl26", typeof(decimal));
            dtTable.Columns.Add("PriceLvl27", typeof(decimal));
            dtTable.Columns.Add("PriceLvl28", typeof(decimal));
            dtTable.Columns.Add("PriceLvl29", typeof(decimal));
            dtTable.Columns.Add("PriceLvl30", typeof(decimal));
            dtTable.Columns.Add("ProductCustomText3", typeof(string));
            dtTable.Columns.Add("ProductCustomText4", typeof(string));
            dtTable.Columns.Add("ProductCustomText5", typeof(string));
            dtTable.Columns.Add("ProductReplacementCode1", typeof(string));
            dtTable.Columns.Add("ProductReplacementCode2", typeof(string));
            dtTable.Columns.Add("ProductMinPrice", typeof(decimal));
            dtTable.Columns.Add("ProductGLCode", typeof(string));
            dtTable.Columns.Add("ProductCategoryID", typeof(System.Guid));
            dtTable.Columns.Add("ProductFeightCost", typeof(decimal));
            dtTable.Columns.Add("ProductExcludeOrderSearch", typeof(bool));
            dtTable.Columns.Add("ProductAveWeight", typeof(decimal));
            dtTable.Columns.Add("IsEnableCarton", typeof(bool));
            dtTable.Columns.Add("ProductMarkProduction", typeof(bool));
            dtTable.Columns.Add("ProductOnCost", typeof(decimal));
            dtTable.Columns.Add("ProductOnHold", typeof(bool));
            dtTable.Columns.Add("ProductMaxPrice", typeof(decimal));
            dtTable.Columns.Add("IntegrationSystemProductID", typeof(string));
            dtTable.Columns.Add("ProductWebDescription", typeof(string));
            dtTable.Columns.Add("CUACategory", typeof(string));
            dtTable.Columns.Add("CUASubCategory", typeof(string));
            dtTable.Columns.Add("ProductExcludePriceReset", typeof(bool));
            dtTable.Columns.Add("IntegrationSystemProductSource", typeof(string));
            dtTable.Columns.Add("ProductDefaultQuantity", typeof(decimal));
            dtTable.Columns.Add(BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool));
            return dtTable;
        }

        protected static DataTable CreateBulkDeleteTable() {
            DataTable dtTable = new DataTable("Product");
            dtTable.Columns.Add("ProductID", typeof(int));
            return dtTable;
        }

        protected static object LoadFromScalar(SqlCommand scCommand) {
            return scCommand.ExecuteScalar();
        }

        protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand) {
            return await scCommand.ExecuteScalarAsync();
        }

        protected static DbSmsProduct LoadFromCommand(SqlCommand scCommand) {
            DbSmsProduct dbRecord = null;
            using (SqlDataReader sdrReader = scCommand.ExecuteReader()) {
                try {
                    if (sdrReader.Read()) {
                        dbRecord = new DbSmsProduct(sdrReader);
                    }
                }
                finally {
                    sdrReader.Close();
                }
            }
            return dbRecord;
        }

        protected static async Task<DbSmsProduct> LoadFromCommandAsync(SqlCommand scCommand) {
            DbSmsProduct dbNew = null;
            using (SqlDataReader sdrReader = await scCommand.ExecuteReaderAsync()) {
                try {
                    if (await sdrReader.ReadAsync()) {
                        dbNew = new DbSmsProduct(sdrReader);
                    }
                }
                finally {
                    sdrReader.Close();
                }
            }
            return dbNew;
        }

        protected static List<DbSmsProduct> LoadFromCommandList(SqlCommand scCommand) {
            List<DbSmsProduct> dbRecords = new List<DbSmsProduct>();
            using (SqlDataReader sdrReader = scCommand.ExecuteReader()) {
                try {
                    while (sdrReader.Read()) {
                        dbRecords.Add(new DbSmsProduct(sdrReader));
                    }
                }
                finally {
                    sdrReader.Close();
                }
            }
            return dbRecords;
        }

        protected static async Task<List<DbSmsProduct>> LoadFromCommandListAsync(SqlCommand scCommand) {
            List<DbSmsProduct> dbRecords = new List<DbSmsProduct>();
            using (SqlDataReader sdrReader = await scCommand.ExecuteReaderAsync()) {
                try {
                    while (await sdrReader.ReadAsync()) {
                        dbRecords.Add(new DbSmsProduct(sdrReader));
                    }
                }
                finally {
                    sdrReader.Close();
                }
            }
            return dbRecords;
        }

        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue) {
            return new SqlParameter(strName, sdtType) { Value = objValue };
        }

        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction) {
            string strCommand = ("SELECT COUNT(*)\r\n"
                        + "FROM [Product]");
            if (((astrWhere != null) 
                        && (astrWhere.Length > 0))) {
                strCommand = (strCommand + ("\r\n"
                            + ("WHERE (" + (string.Join((")\r\n" + "AND ("), astrWhere) + ")"))));
            }
            SqlCommand scCommand = new SqlCommand(strCommand, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            if (((aspParams != null) 
                        && (aspParams.Length > 0))) {
                scCommand.Parameters.AddRange(aspParams);
            }
            return scCommand;
        }

        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction) {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction) {
            string strCommand;
            if ((intLimit < 0)) {
                strCommand = "SELECT ";
            }
            else {
                strCommand = ("SELECT TOP (" 
                            + (Conversions.ToString(intLimit) + ") "));
            }
            strCommand = (strCommand + ("[ProductID], [ProductPLUCode], [ProductTypeID], [ProductDescription], [ProductPackagingID], [ProductPrice], [PriceLvl1], [PriceLvl2], [PriceLvl3], [PriceLvl4], [PriceLvl5], [PriceLvl6], [PriceLvl7], [PriceLvl8], [PriceLvl9], [PriceLvl10], [PriceLvl11], [PriceLvl12], [PriceLvl13], [PriceLvl14], [PriceLvl15], [PriceLvl16], [PriceLvl17], [PriceLvl18], [PriceLvl19], [PriceLvl20], [ProductInactive], [ProductWeightBased], [ProductEANBarcode], [CyhperType], [CompanyTypeID], [ProductAccountingCode], [ProductTax], [ProductLocationID], [ProductWeight], [ProductTypeOrder], [SpecieCode], [ProductAreaID], [ProductGroupID], [ProductCost], [ProductOrderWarn], [ProductCustomText1], [ProductCustomText2], [ProductCustomerCode], [ProductIsSynch], [PackSizeID], [ProductLastSyncBL], [ProductLastSyncBN], [ProductLastSyncFS], [ProductBrandName], [UnitOfMeasureID], [ProductCurrentQTY], [ProductCurrentWeight], [PriceLvl21], [PriceLvl22], [PriceLvl23], [PriceLvl24], [PriceLvl25], [PriceLvl26], [PriceLvl27], [PriceLvl28], [PriceLvl29], [PriceLvl30], [ProductCustomText3], [ProductCustomText4], [ProductCustomText5], [ProductReplacementCode1], [ProductReplacementCode2], [ProductMinPrice], [ProductGLCode], [ProductCategoryID], [ProductFeightCost], [ProductExcludeOrderSearch], [ProductAveWeight], [IsEnableCarton], [ProductMarkProduction], [ProductOnCost], [ProductOnHold], [ProductMaxPrice], [IntegrationSystemProductID], [ProductWebDescription], [CUACategory], [CUASubCategory], [ProductExcludePriceReset], [IntegrationSystemProductSource], [ProductDefaultQuantity]\r\n"
                        + "FROM [Product]"));
            if (((astrWhere != null) 
                        && (astrWhere.Length > 0))) {
                strCommand = (strCommand + ("\r\n"
                            + ("WHERE (" + (string.Join((")\r\n" + "AND ("), astrWhere) + ")"))));
            }
            if (((astrSort != null) 
                        && (astrSort.Length > 0))) {
                strCommand = (strCommand + ("\r\n"
                            + ("ORDER BY " + string.Join(", ", astrSort))));
            }
            SqlCommand scCommand = new SqlCommand(strCommand, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            if (((aspParams != null) 
                        && (aspParams.Length > 0))) {
                scCommand.Parameters.AddRange(aspParams);
            }
            return scCommand;
        }
    }
}
