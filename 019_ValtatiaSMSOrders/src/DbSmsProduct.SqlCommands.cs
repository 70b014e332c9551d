/*
 * Builds the SQL Server commands that insert, update and delete rows of the [Product] table. Each
 * factory takes an open connection and an optional transaction, returns a SqlCommand with typed
 * but empty parameters, and leaves execution to the caller. A caller fills every parameter's
 * Value, executes the command, and disposes it. The insert returns the key the server generated
 * for the new row. Update and delete find their row only through @ProductID, so all three commands
 * are meant to run against rows keyed the same way.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsProduct : INotifyPropertyChanged
    {
        /// <summary>
        /// Creates the insert command but does not execute it. [ProductID] is neither a column nor
        /// a parameter here, so its value comes from the server. The only way to learn it is the
        /// single-column result set the statement returns, for example by calling ExecuteScalar and
        /// casting the result to int. Because the command is bound to the given transaction, that
        /// transaction can still roll back the new row.
        /// </summary>
        protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // OUTPUT writes into the @Output table variable, and a final SELECT then reads it
            // back. This keeps the statement valid even if [Product] has enabled triggers, because
            // SQL Server rejects a bare OUTPUT clause on a table with triggers. The column list
            // and the VALUES list are matched by position, so adding or removing a column means
            // editing both lists, and the parameter collection below, in the same order.
            string strCommandText = @"DECLARE @Output TABLE([ProductID] INT);
INSERT INTO [Product] ([ProductPLUCode], [ProductTypeID], [ProductDescription], [ProductPackagingID], [ProductPrice], [PriceLvl1], [PriceLvl2], [PriceLvl3], [PriceLvl4], [PriceLvl5], [PriceLvl6], [PriceLvl7], [PriceLvl8], [PriceLvl9], [PriceLvl10], [PriceLvl11], [PriceLvl12], [PriceLvl13], [PriceLvl14], [PriceLvl15], [PriceLvl16], [PriceLvl17], [PriceLvl18], [PriceLvl19], [PriceLvl20], [ProductInactive], [ProductWeightBased], [ProductEANBarcode], [CyhperType], [CompanyTypeID], [ProductAccountingCode], [ProductTax], [ProductLocationID], [ProductWeight], [ProductTypeOrder], [SpecieCode], [ProductAreaID], [ProductGroupID], [ProductCost], [ProductOrderWarn], [ProductCustomText1], [ProductCustomText2], [ProductCustomerCode], [ProductIsSynch], [PackSizeID], [ProductLastSyncBL], [ProductLastSyncBN], [ProductLastSyncFS], [ProductBrandName], [UnitOfMeasureID], [ProductCurrentQTY], [ProductCurrentWeight], [PriceLvl21], [PriceLvl22], [PriceLvl23], [PriceLvl24], [PriceLvl25], [PriceLvl26], [PriceLvl27], [PriceLvl28], [PriceLvl29], [PriceLvl30], [ProductCustomText3], [ProductCustomText4], [ProductCustomText5], [ProductReplacementCode1], [ProductReplacementCode2], [ProductMinPrice], [ProductGLCode], [ProductCategoryID], [ProductFeightCost], [ProductExcludeOrderSearch], [ProductAveWeight], [IsEnableCarton], [ProductMarkProduction], [ProductOnCost], [ProductOnHold], [ProductMaxPrice], [IntegrationSystemProductID], [ProductWebDescription], [CUACategory], [CUASubCategory], [ProductExcludePriceReset], [IntegrationSystemProductSource], [ProductDefaultQuantity])
OUTPUT INSERTED.[ProductID] INTO @Output
VALUES (@ProductPLUCode, @ProductTypeID, @ProductDescription, @ProductPackagingID, @ProductPrice, @PriceLvl1, @PriceLvl2, @PriceLvl3, @PriceLvl4, @PriceLvl5, @PriceLvl6, @PriceLvl7, @PriceLvl8, @PriceLvl9, @PriceLvl10, @PriceLvl11, @PriceLvl12, @PriceLvl13, @PriceLvl14, @PriceLvl15, @PriceLvl16, @PriceLvl17, @PriceLvl18, @PriceLvl19, @PriceLvl20, @ProductInactive, @ProductWeightBased, @ProductEANBarcode, @CyhperType, @CompanyTypeID, @ProductAccountingCode, @ProductTax, @ProductLocationID, @ProductWeight, @ProductTypeOrder, @SpecieCode, @ProductAreaID, @ProductGroupID, @ProductCost, @ProductOrderWarn, @ProductCustomText1, @ProductCustomText2, @ProductCustomerCode, @ProductIsSynch, @PackSizeID, @ProductLastSyncBL, @ProductLastSyncBN, @ProductLastSyncFS, @ProductBrandName, @UnitOfMeasureID, @ProductCurrentQTY, @ProductCurrentWeight, @PriceLvl21, @PriceLvl22, @PriceLvl23, @PriceLvl24, @PriceLvl25, @PriceLvl26, @PriceLvl27, @PriceLvl28, @PriceLvl29, @PriceLvl30, @ProductCustomText3, @ProductCustomText4, @ProductCustomText5, @ProductReplacementCode1, @ProductReplacementCode2, @ProductMinPrice, @ProductGLCode, @ProductCategoryID, @ProductFeightCost, @ProductExcludeOrderSearch, @ProductAveWeight, @IsEnableCarton, @ProductMarkProduction, @ProductOnCost, @ProductOnHold, @ProductMaxPrice, @IntegrationSystemProductID, @ProductWebDescription, @CUACategory, @CUASubCategory, @ProductExcludePriceReset, @IntegrationSystemProductSource, @ProductDefaultQuantity);
SELECT * FROM @Output";
            // Passing stTransaction is needed whenever the connection has a pending local
            // transaction, since SqlClient refuses to execute a command that is not enlisted in
            // it. Parameters are matched by name, not position, yet the order here follows the
            // column list. Each parameter starts with a null Value. Any parameter left at null
            // instead of DBNull.Value is reported by the server as not supplied, and the whole
            // insert fails.
            SqlCommand scCommand = new SqlCommand(strCommandText, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters =
                {
                    { "@ProductPLUCode", SqlDbType.NVarChar },
                    { "@ProductTypeID", SqlDbType.Int },
                    { "@ProductDescription", SqlDbType.NVarChar },
                    { "@ProductPackagingID", SqlDbType.Int },
                    { "@ProductPrice", SqlDbType.SmallMoney },
                    { "@PriceLvl1", SqlDbType.SmallMoney },
                    { "@PriceLvl2", SqlDbType.SmallMoney },
                    { "@PriceLvl3", SqlDbType.SmallMoney },
                    { "@PriceLvl4", SqlDbType.SmallMoney },
                    { "@PriceLvl5", SqlDbType.SmallMoney },
                    { "@PriceLvl6", SqlDbType.SmallMoney },
                    { "@PriceLvl7", SqlDbType.SmallMoney },
                    { "@PriceLvl8", SqlDbType.SmallMoney },
                    { "@PriceLvl9", SqlDbType.SmallMoney },
                    { "@PriceLvl10", SqlDbType.SmallMoney },
                    { "@PriceLvl11", SqlDbType.SmallMoney },
                    { "@PriceLvl12", SqlDbType.SmallMoney },
                    { "@PriceLvl13", SqlDbType.SmallMoney },
                    { "@PriceLvl14", SqlDbType.SmallMoney },
                    { "@PriceLvl15", SqlDbType.SmallMoney },
                    { "@PriceLvl16", SqlDbType.SmallMoney },
                    { "@PriceLvl17", SqlDbType.SmallMoney },
                    { "@PriceLvl18", SqlDbType.SmallMoney },
                    { "@PriceLvl19", SqlDbType.SmallMoney },
                    { "@PriceLvl20", SqlDbType.SmallMoney },
                    { "@ProductInactive", SqlDbType.Bit },
                    { "@ProductWeightBased", SqlDbType.Bit },
                    { "@ProductEANBarcode", SqlDbType.BigInt },
                    { "@CyhperType", SqlDbType.NVarChar },
                    { "@CompanyTypeID", SqlDbType.SmallInt },
                    { "@ProductAccountingCode", SqlDbType.NVarChar },
                    { "@ProductTax", SqlDbType.Bit },
                    { "@ProductLocationID", SqlDbType.Int },
                    { "@ProductWeight", SqlDbType.SmallMoney },
                    { "@ProductTypeOrder", SqlDbType.NVarChar },
                    { "@SpecieCode", SqlDbType.SmallInt },
                    { "@ProductAreaID", SqlDbType.Int },
                    { "@ProductGroupID", SqlDbType.Int },
                    { "@ProductCost", SqlDbType.Decimal },
                    { "@ProductOrderWarn", SqlDbType.Bit },
                    { "@ProductCustomText1", SqlDbType.NVarChar },
                    { "@ProductCustomText2", SqlDbType.NVarChar },
                    { "@ProductCustomerCode", SqlDbType.NVarChar },
                    { "@ProductIsSynch", SqlDbType.Bit },
                    { "@PackSizeID", SqlDbType.Int },
                    { "@ProductLastSyncBL", SqlDbType.DateTime },
                    { "@ProductLastSyncBN", SqlDbType.DateTime },
                    { "@ProductLastSyncFS", SqlDbType.DateTime },
                    { "@ProductBrandName", SqlDbType.NVarChar },
                    { "@UnitOfMeasureID", SqlDbType.Int },
                    { "@ProductCurrentQTY", SqlDbType.SmallMoney },
                    { "@ProductCurrentWeight", SqlDbType.SmallMoney },
                    { "@PriceLvl21", SqlDbType.SmallMoney },
                    { "@PriceLvl22", SqlDbType.SmallMoney },
                    { "@PriceLvl23", SqlDbType.SmallMoney },
                    { "@PriceLvl24", SqlDbType.SmallMoney },
                    { "@PriceLvl25", SqlDbType.SmallMoney },
                    { "@PriceLvl26", SqlDbType.SmallMoney },
                    { "@PriceLvl27", SqlDbType.SmallMoney },
                    { "@PriceLvl28", SqlDbType.SmallMoney },
                    { "@PriceLvl29", SqlDbType.SmallMoney },
                    { "@PriceLvl30", SqlDbType.SmallMoney },
                    { "@ProductCustomText3", SqlDbType.NVarChar },
                    { "@ProductCustomText4", SqlDbType.NVarChar },
                    { "@ProductCustomText5", SqlDbType.NVarChar },
                    { "@ProductReplacementCode1", SqlDbType.NVarChar },
                    { "@ProductReplacementCode2", SqlDbType.NVarChar },
                    { "@ProductMinPrice", SqlDbType.Decimal },
                    { "@ProductGLCode", SqlDbType.NVarChar },
                    { "@ProductCategoryID", SqlDbType.UniqueIdentifier },
                    { "@ProductFeightCost", SqlDbType.Decimal },
                    { "@ProductExcludeOrderSearch", SqlDbType.Bit },
                    { "@ProductAveWeight", SqlDbType.SmallMoney },
                    { "@IsEnableCarton", SqlDbType.Bit },
                    { "@ProductMarkProduction", SqlDbType.Bit },
                    { "@ProductOnCost", SqlDbType.SmallMoney },
                    { "@ProductOnHold", SqlDbType.Bit },
                    { "@ProductMaxPrice", SqlDbType.SmallMoney },
                    { "@IntegrationSystemProductID", SqlDbType.NVarChar },
                    { "@ProductWebDescription", SqlDbType.NVarChar },
                    { "@CUACategory", SqlDbType.NVarChar },
                    { "@CUASubCategory", SqlDbType.NVarChar },
                    { "@ProductExcludePriceReset", SqlDbType.Bit },
                    { "@IntegrationSystemProductSource", SqlDbType.NVarChar },
                    { "@ProductDefaultQuantity", SqlDbType.Decimal }
                }
            };
            // The command carries no values yet. The SmallMoney columns only accept values from
            // -214,748.3648 to 214,748.3647, so a price of 250000 fails conversion on execution.
            // DateTime.MinValue is below the SQL datetime range and is rejected for the three sync
            // columns. @ProductCategoryID expects a Guid, and a 13-digit barcode fits easily
            // within BigInt.
            return scCommand;
        }

        protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The SET list must stay in step with the insert statement's column list, or a column
            // saved on insert would never change on update. If no row has the given [ProductID],
            // the statement affects zero rows and raises no error. ExecuteNonQuery then returns 0,
            // which is the only sign the product was missing. A matching row returns 1, because
            // the WHERE clause tests the key column for equality.
            string strCommandText = @"UPDATE [Product]
SET [ProductPLUCode] = @ProductPLUCode, [ProductTypeID] = @ProductTypeID, [ProductDescription] = @ProductDescription, [ProductPackagingID] = @ProductPackagingID, [ProductPrice] = @ProductPrice, [PriceLvl1] = @PriceLvl1, [PriceLvl2] = @PriceLvl2, [PriceLvl3] = @PriceLvl3, [PriceLvl4] = @PriceLvl4, [PriceLvl5] = @PriceLvl5, [PriceLvl6] = @PriceLvl6, [PriceLvl7] = @PriceLvl7, [PriceLvl8] = @PriceLvl8, [PriceLvl9] = @PriceLvl9, [PriceLvl10] = @PriceLvl10, [PriceLvl11] = @PriceLvl11, [PriceLvl12] = @PriceLvl12, [PriceLvl13] = @PriceLvl13, [PriceLvl14] = @PriceLvl14, [PriceLvl15] = @PriceLvl15, [PriceLvl16] = @PriceLvl16, [PriceLvl17] = @PriceLvl17, [PriceLvl18] = @PriceLvl18, [PriceLvl19] = @PriceLvl19, [PriceLvl20] = @PriceLvl20, [ProductInactive] = @ProductInactive, [ProductWeightBased] = @ProductWeightBased, [ProductEANBarcode] = @ProductEANBarcode, [CyhperType] = @CyhperType, [CompanyTypeID] = @CompanyTypeID, [ProductAccountingCode] = @ProductAccountingCode, [ProductTax] = @ProductTax, [ProductLocationID] = @ProductLocationID, [ProductWeight] = @ProductWeight, [ProductTypeOrder] = @ProductTypeOrder, [SpecieCode] = @SpecieCode, [ProductAreaID] = @ProductAreaID, [ProductGroupID] = @ProductGroupID, [ProductCost] = @ProductCost, [ProductOrderWarn] = @ProductOrderWarn, [ProductCustomText1] = @ProductCustomText1, [ProductCustomText2] = @ProductCustomText2, [ProductCustomerCode] = @ProductCustomerCode, [ProductIsSynch] = @ProductIsSynch, [PackSizeID] = @PackSizeID, [ProductLastSyncBL] = @ProductLastSyncBL, [ProductLastSyncBN] = @ProductLastSyncBN, [ProductLastSyncFS] = @ProductLastSyncFS, [ProductBrandName] = @ProductBrandName, [UnitOfMeasureID] = @UnitOfMeasureID, [ProductCurrentQTY] = @ProductCurrentQTY, [ProductCurrentWeight] = @ProductCurrentWeight, [PriceLvl21] = @PriceLvl21, [PriceLvl22] = @PriceLvl22, [PriceLvl23] = @PriceLvl23, [PriceLvl24] = @PriceLvl24, [PriceLvl25] = @PriceLvl25, [PriceLvl26] = @PriceLvl26, [PriceLvl27] = @PriceLvl27, [PriceLvl28] = @PriceLvl28, [PriceLvl29] = @PriceLvl29, [PriceLvl30] = @PriceLvl30, [ProductCustomText3] = @ProductCustomText3, [ProductCustomText4] = @ProductCustomText4, [ProductCustomText5] = @ProductCustomText5, [ProductReplacementCode1] = @ProductReplacementCode1, [ProductReplacementCode2] = @ProductReplacementCode2, [ProductMinPrice] = @ProductMinPrice, [ProductGLCode] = @ProductGLCode, [ProductCategoryID] = @ProductCategoryID, [ProductFeightCost] = @ProductFeightCost, [ProductExcludeOrderSearch] = @ProductExcludeOrderSearch, [ProductAveWeight] = @ProductAveWeight, [IsEnableCarton] = @IsEnableCarton, [ProductMarkProduction] = @ProductMarkProduction, [ProductOnCost] = @ProductOnCost, [ProductOnHold] = @ProductOnHold, [ProductMaxPrice] = @ProductMaxPrice, [IntegrationSystemProductID] = @IntegrationSystemProductID, [ProductWebDescription] = @ProductWebDescription, [CUACategory] = @CUACategory, [CUASubCategory] = @CUASubCategory, [ProductExcludePriceReset] = @ProductExcludePriceReset, [IntegrationSystemProductSource] = @IntegrationSystemProductSource, [ProductDefaultQuantity] = @ProductDefaultQuantity
WHERE ([ProductID] = @ProductID)";
            // @ProductID comes first here, while the SQL text uses it last. This works because
            // SqlClient binds text-command parameters by name. Every other parameter repeats the
            // insert command's names and SqlDbType values, so a type change on one column must be
            // made in both methods. NVarChar and Decimal parameters are declared without Size or
            // Precision, so those are inferred from each assigned value.
            SqlCommand scCommand = new SqlCommand(strCommandText, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters =
                {
                    { "@ProductID", SqlDbType.Int },
                    { "@ProductPLUCode", SqlDbType.NVarChar },
                    { "@ProductTypeID", SqlDbType.Int },
                    { "@ProductDescription", SqlDbType.NVarChar },
                    { "@ProductPackagingID", SqlDbType.Int },
                    { "@ProductPrice", SqlDbType.SmallMoney },
                    { "@PriceLvl1", SqlDbType.SmallMoney },
                    { "@PriceLvl2", SqlDbType.SmallMoney },
                    { "@PriceLvl3", SqlDbType.SmallMoney },
                    { "@PriceLvl4", SqlDbType.SmallMoney },
                    { "@PriceLvl5", SqlDbType.SmallMoney },
                    { "@PriceLvl6", SqlDbType.SmallMoney },
                    { "@PriceLvl7", SqlDbType.SmallMoney },
                    { "@PriceLvl8", SqlDbType.SmallMoney },
                    { "@PriceLvl9", SqlDbType.SmallMoney },
                    { "@PriceLvl10", SqlDbType.SmallMoney },
                    { "@PriceLvl11", SqlDbType.SmallMoney },
                    { "@PriceLvl12", SqlDbType.SmallMoney },
                    { "@PriceLvl13", SqlDbType.SmallMoney },
                    { "@PriceLvl14", SqlDbType.SmallMoney },
                    { "@PriceLvl15", SqlDbType.SmallMoney },
                    { "@PriceLvl16", SqlDbType.SmallMoney },
                    { "@PriceLvl17", SqlDbType.SmallMoney },
                    { "@PriceLvl18", SqlDbType.SmallMoney },
                    { "@PriceLvl19", SqlDbType.SmallMoney },
                    { "@PriceLvl20", SqlDbType.SmallMoney },
                    { "@ProductInactive", SqlDbType.Bit },
                    { "@ProductWeightBased", SqlDbType.Bit },
                    { "@ProductEANBarcode", SqlDbType.BigInt },
                    { "@CyhperType", SqlDbType.NVarChar },
                    { "@CompanyTypeID", SqlDbType.SmallInt },
                    { "@ProductAccountingCode", SqlDbType.NVarChar },
                    { "@ProductTax", SqlDbType.Bit },
                    { "@ProductLocationID", SqlDbType.Int },
                    { "@ProductWeight", SqlDbType.SmallMoney },
                    { "@ProductTypeOrder", SqlDbType.NVarChar },
                    { "@SpecieCode", SqlDbType.SmallInt },
                    { "@ProductAreaID", SqlDbType.Int },
                    { "@ProductGroupID", SqlDbType.Int },
                    { "@ProductCost", SqlDbType.Decimal },
                    { "@ProductOrderWarn", SqlDbType.Bit },
                    { "@ProductCustomText1", SqlDbType.NVarChar },
                    { "@ProductCustomText2", SqlDbType.NVarChar },
                    { "@ProductCustomerCode", SqlDbType.NVarChar },
                    { "@ProductIsSynch", SqlDbType.Bit },
                    { "@PackSizeID", SqlDbType.Int },
                    { "@ProductLastSyncBL", SqlDbType.DateTime },
                    { "@ProductLastSyncBN", SqlDbType.DateTime },
                    { "@ProductLastSyncFS", SqlDbType.DateTime },
                    { "@ProductBrandName", SqlDbType.NVarChar },
                    { "@UnitOfMeasureID", SqlDbType.Int },
                    { "@ProductCurrentQTY", SqlDbType.SmallMoney },
                    { "@ProductCurrentWeight", SqlDbType.SmallMoney },
                    { "@PriceLvl21", SqlDbType.SmallMoney },
                    { "@PriceLvl22", SqlDbType.SmallMoney },
                    { "@PriceLvl23", SqlDbType.SmallMoney },
                    { "@PriceLvl24", SqlDbType.SmallMoney },
                    { "@PriceLvl25", SqlDbType.SmallMoney },
                    { "@PriceLvl26", SqlDbType.SmallMoney },
                    { "@PriceLvl27", SqlDbType.SmallMoney },
                    { "@PriceLvl28", SqlDbType.SmallMoney },
                    { "@PriceLvl29", SqlDbType.SmallMoney },
                    { "@PriceLvl30", SqlDbType.SmallMoney },
                    { "@ProductCustomText3", SqlDbType.NVarChar },
                    { "@ProductCustomText4", SqlDbType.NVarChar },
                    { "@ProductCustomText5", SqlDbType.NVarChar },
                    { "@ProductReplacementCode1", SqlDbType.NVarChar },
                    { "@ProductReplacementCode2", SqlDbType.NVarChar },
                    { "@ProductMinPrice", SqlDbType.Decimal },
                    { "@ProductGLCode", SqlDbType.NVarChar },
                    { "@ProductCategoryID", SqlDbType.UniqueIdentifier },
                    { "@ProductFeightCost", SqlDbType.Decimal },
                    { "@ProductExcludeOrderSearch", SqlDbType.Bit },
                    { "@ProductAveWeight", SqlDbType.SmallMoney },
                    { "@IsEnableCarton", SqlDbType.Bit },
                    { "@ProductMarkProduction", SqlDbType.Bit },
                    { "@ProductOnCost", SqlDbType.SmallMoney },
                    { "@ProductOnHold", SqlDbType.Bit },
                    { "@ProductMaxPrice", SqlDbType.SmallMoney },
                    { "@IntegrationSystemProductID", SqlDbType.NVarChar },
                    { "@ProductWebDescription", SqlDbType.NVarChar },
                    { "@CUACategory", SqlDbType.NVarChar },
                    { "@CUASubCategory", SqlDbType.NVarChar },
                    { "@ProductExcludePriceReset", SqlDbType.Bit },
                    { "@IntegrationSystemProductSource", SqlDbType.NVarChar },
                    { "@ProductDefaultQuantity", SqlDbType.Decimal }
                }
            };
            // Returned with every Value still null. The caller must set all of them, including
            // @ProductID, before executing, because an unset parameter makes the server reject the
            // whole statement rather than skip that column.
            return scCommand;
        }

        /// <summary>
        /// Creates a command that removes one product row, chosen only by its key. It shares the
        /// connection, transaction and timeout handling of the other two factories. Running it
        /// inside the caller's transaction lets the delete be rolled back together with related
        /// changes made through the same transaction.
        /// </summary>
        protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The statement matches only on [ProductID]. A key that does not exist leaves the
            // table unchanged and returns 0 from ExecuteNonQuery rather than throwing. The caller
            // therefore has to check the affected-row count to tell a real delete apart from a
            // request for a product that was already gone.
            string strCommandText = @"DELETE FROM [Product]
WHERE [ProductID] = @ProductID";
            // Only @ProductID is declared, as Int, so the caller assigns the integer key that the
            // insert command returned or that was read from the table. SQLTIMEOUT sets how many
            // seconds the execution may run before SqlClient gives up with a timeout error, as for
            // the insert and update commands.
            SqlCommand scCommand = new SqlCommand(strCommandText, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters =
                {
                    { "@ProductID", SqlDbType.Int }
                }
            };
            // Returned unexecuted. @ProductID must be assigned before execution, since a null
            // Value is reported as a missing parameter and nothing is deleted.
            return scCommand;
        }
    }
}
