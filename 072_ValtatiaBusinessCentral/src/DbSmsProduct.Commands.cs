/*
 * Builds, but never runs, the three parameterized SqlCommand objects that write rows of the
 * Product table: an insert that reports the new ProductID, an update keyed by ProductID and a
 * delete keyed by ProductID. Each factory is static. It binds its command to the caller's
 * connection and transaction, applies the shared SQLTIMEOUT and declares each parameter's name and
 * SQL type without giving it a value. The caller must therefore fill every parameter's Value
 * before executing, then execute and dispose the command itself. The insert and update declare the
 * same columns with the same parameter types, so they stay consistent only if they are edited
 * together.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;

namespace Valtatia.BusinessCentral
{
    public partial class DbSmsProduct : INotifyPropertyChanged
    {
        // Begin Private + Protected Routines...

        protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Create a new SqlCommand object.
            string stSQLQuery = "DECLARE @Output TABLE([ProductID] INT);\r\nINSERT INTO [Product] ([ProductPLUCode], [ProductTypeID], [ProductDescription], [ProductPackagingID], [ProductPrice], [PriceLvl1], [PriceLvl2], [PriceLvl3], [PriceLvl4], [PriceLvl5], [PriceLvl6], [PriceLvl7], [PriceLvl8], [PriceLvl9], [PriceLvl10], [PriceLvl11], [PriceLvl12], [PriceLvl13], [PriceLvl14], [PriceLvl15], [PriceLvl16], [PriceLvl17], [PriceLvl18], [PriceLvl19], [PriceLvl20], [ProductInactive], [ProductWeightBased], [ProductEANBarcode], [CyhperType], [CompanyTypeID], [ProductAccountingCode], [ProductTax], [ProductLocationID], [ProductWeight], [ProductTypeOrder], [SpecieCode], [ProductAreaID], [ProductGroupID], [ProductCost], [ProductOrderWarn], [ProductCustomText1], [ProductCustomText2], [ProductCustomerCode], [ProductIsSynch], [PackSizeID], [ProductLastSyncBL], [ProductLastSyncBN], [ProductLastSyncFS], [ProductBrandName], [UnitOfMeasureID], [ProductCurrentQTY], [ProductCurrentWeight], [PriceLvl21], [PriceLvl22], [PriceLvl23], [PriceLvl24], [PriceLvl25], [PriceLvl26], [PriceLvl27], [PriceLvl28], [PriceLvl29], [PriceLvl30], [ProductCustomText3], [ProductCustomText4], [ProductCustomText5], [ProductReplacementCode1], [ProductReplacementCode2], [ProductMinPrice], [ProductGLCode], [ProductCategoryID], [ProductFeightCost], [ProductExcludeOrderSearch], [ProductAveWeight], [IsEnableCarton], [ProductMarkProduction], [ProductOnCost], [ProductOnHold], [ProductMaxPrice], [IntegrationSystemProductID], [ProductWebDescription])\r\nOUTPUT INSERTED.[ProductID] INTO @Output\r\nVALUES (@ProductPLUCode, @ProductTypeID, @ProductDescription, @ProductPackagingID, @ProductPrice, @PriceLvl1, @PriceLvl2, @PriceLvl3, @PriceLvl4, @PriceLvl5, @PriceLvl6, @PriceLvl7, @PriceLvl8, @PriceLvl9, @PriceLvl10, @PriceLvl11, @PriceLvl12, @PriceLvl13, @PriceLvl14, @PriceLvl15, @PriceLvl16, @PriceLvl17, @PriceLvl18, @PriceLvl19, @PriceLvl20, @ProductInactive, @ProductWeightBased, @ProductEANBarcode, @CyhperType, @CompanyTypeID, @ProductAccountingCode, @ProductTax, @ProductLocationID, @ProductWeight, @ProductTypeOrder, @SpecieCode, @ProductAreaID, @ProductGroupID, @ProductCost, @ProductOrderWarn, @ProductCustomText1, @ProductCustomText2, @ProductCustomerCode, @ProductIsSynch, @PackSizeID, @ProductLastSyncBL, @ProductLastSyncBN, @ProductLastSyncFS, @ProductBrandName, @UnitOfMeasureID, @ProductCurrentQTY, @ProductCurrentWeight, @PriceLvl21, @PriceLvl22, @PriceLvl23, @PriceLvl24, @PriceLvl25, @PriceLvl26, @PriceLvl27, @PriceLvl28, @PriceLvl29, @PriceLvl30, @ProductCustomText3, @ProductCustomText4, @ProductCustomText5, @ProductReplacementCode1, @ProductReplacementCode2, @ProductMinPrice, @ProductGLCode, @ProductCategoryID, @ProductFeightCost, @ProductExcludeOrderSearch, @ProductAveWeight, @IsEnableCarton, @ProductMarkProduction, @ProductOnCost, @ProductOnHold, @ProductMaxPrice, @IntegrationSystemProductID, @ProductWebDescription);\r\nSELECT * FROM @Output";
            // The batch leaves ProductID out of the column list and captures the stored value with
            // OUTPUT INTO the @Output table variable. A final SELECT then returns it as a one-row,
            // one-column result. Writing OUTPUT into a table variable instead of straight to the
            // client keeps the statement valid if triggers are enabled on Product, because SQL
            // Server rejects an OUTPUT clause without INTO on such a table. Columns and VALUES are
            // matched by position, so both lists must change together.
            SqlCommand scCommand = new SqlCommand(stSQLQuery, scConnection, stTransaction);
            // CommandTimeout is counted in seconds, and a value of zero means wait without limit.
            // All three commands in this file use the same SQLTIMEOUT, so changing it affects
            // insert, update and delete alike.
            scCommand.CommandTimeout = SQLTIMEOUT;

            // Create a new parameter for each one of the insert values
            scCommand.Parameters.Add("@ProductPLUCode", System.Data.SqlDbType.VarChar);
            // SqlClient matches parameters to the @ placeholders by name, not by the order they
            // are added. Every placeholder in the batch therefore needs a parameter spelled
            // identically, or execution fails with an error naming the missing one.
            scCommand.Parameters.Add("@ProductTypeID", System.Data.SqlDbType.Int);
            // No Size is given for the VarChar and NVarChar parameters, so SqlClient takes each
            // size from the value assigned at execution time. The column's own declared length
            // still limits what the server will store.
            scCommand.Parameters.Add("@ProductDescription", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductPackagingID", System.Data.SqlDbType.Int);
            // SmallMoney holds four decimal places between -214,748.3648 and 214,748.3647. A price
            // of 250000, for example, cannot be converted and makes the command fail when it runs.
            scCommand.Parameters.Add("@ProductPrice", System.Data.SqlDbType.SmallMoney);
            // The thirty price levels come in two runs, 1 to 20 here and 21 to 30 further down,
            // matching their positions in the column list. All of them have the same SmallMoney
            // range as the base price.
            scCommand.Parameters.Add("@PriceLvl1", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl2", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl3", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl4", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl5", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl6", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl7", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl8", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl9", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl10", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl11", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl12", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl13", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl14", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl15", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl16", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl17", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl18", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl19", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl20", System.Data.SqlDbType.SmallMoney);
            // Bit parameters take a bool, which is sent as 1 for true and 0 for false.
            scCommand.Parameters.Add("@ProductInactive", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@ProductWeightBased", System.Data.SqlDbType.Bit);
            // The EAN barcode travels as a 64-bit integer, so the caller must assign a numeric
            // value rather than text. A 13-digit code fits easily, because BigInt reaches about
            // 9.2 × 10^18.
            scCommand.Parameters.Add("@ProductEANBarcode", System.Data.SqlDbType.BigInt);
            scCommand.Parameters.Add("@CyhperType", System.Data.SqlDbType.VarChar);
            // SmallInt accepts only -32,768 to 32,767, so a CompanyTypeID above 32,767 fails at
            // execution. The same limit applies to SpecieCode.
            scCommand.Parameters.Add("@CompanyTypeID", System.Data.SqlDbType.SmallInt);
            scCommand.Parameters.Add("@ProductAccountingCode", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductTax", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@ProductLocationID", System.Data.SqlDbType.Int);
            // Weight is also declared as SmallMoney, so it shares the four-decimal precision and
            // the 214,748.3647 ceiling of the prices. The same is true of current quantity,
            // current weight, average weight and on-cost below.
            scCommand.Parameters.Add("@ProductWeight", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@ProductTypeOrder", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@SpecieCode", System.Data.SqlDbType.SmallInt);
            scCommand.Parameters.Add("@ProductAreaID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@ProductGroupID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@ProductCost", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@ProductOrderWarn", System.Data.SqlDbType.Bit);
            // To store NULL in any column, the parameter's Value must be DBNull.Value. A parameter
            // whose Value is left as C# null is treated as not supplied, and the whole batch
            // fails.
            scCommand.Parameters.Add("@ProductCustomText1", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductCustomText2", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductCustomerCode", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductIsSynch", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@PackSizeID", System.Data.SqlDbType.Int);
            // These map to SQL datetime, which cannot hold DateTime.MinValue or anything before
            // its own lower bound and rounds the time part to steps of about three milliseconds.
            // To leave a sync time empty, assign DBNull.Value, provided the column allows NULL.
            scCommand.Parameters.Add("@ProductLastSyncBL", System.Data.SqlDbType.DateTime);
            scCommand.Parameters.Add("@ProductLastSyncBN", System.Data.SqlDbType.DateTime);
            scCommand.Parameters.Add("@ProductLastSyncFS", System.Data.SqlDbType.DateTime);
            scCommand.Parameters.Add("@ProductBrandName", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@UnitOfMeasureID", System.Data.SqlDbType.Int);
            // Quantity uses SmallMoney rather than an integer type, so fractional quantities up to
            // four decimal places are accepted.
            scCommand.Parameters.Add("@ProductCurrentQTY", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@ProductCurrentWeight", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl21", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl22", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl23", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl24", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl25", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl26", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl27", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl28", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl29", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl30", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@ProductCustomText3", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductCustomText4", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductCustomText5", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductReplacementCode1", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductReplacementCode2", System.Data.SqlDbType.VarChar);
            // The Decimal parameters carry no Precision or Scale, so SqlClient derives both from
            // the assigned value. The column definition then decides how the server stores it.
            scCommand.Parameters.Add("@ProductMinPrice", System.Data.SqlDbType.Decimal);
            scCommand.Parameters.Add("@ProductGLCode", System.Data.SqlDbType.NVarChar);
            // This parameter expects a Guid value, unlike the integer ID parameters around it.
            scCommand.Parameters.Add("@ProductCategoryID", System.Data.SqlDbType.UniqueIdentifier);
            scCommand.Parameters.Add("@ProductFeightCost", System.Data.SqlDbType.Decimal);
            scCommand.Parameters.Add("@ProductExcludeOrderSearch", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@ProductAveWeight", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@IsEnableCarton", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@ProductMarkProduction", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@ProductOnCost", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@ProductOnHold", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@ProductMaxPrice", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@IntegrationSystemProductID", System.Data.SqlDbType.VarChar);
            // Only ProductGLCode and ProductWebDescription are declared as Unicode NVarChar. The
            // other text parameters are VarChar and pass through the server's non-Unicode code
            // page on the way in.
            scCommand.Parameters.Add("@ProductWebDescription", System.Data.SqlDbType.NVarChar);

            // Return the built command object.
            return scCommand;
        }

        /// <summary>
        /// Builds the full-row update for one product. Every column written by the insert is
        /// overwritten here, so the caller must set all parameters, including fields that did not
        /// change, or their stored values are replaced. When no row has the given ProductID, the
        /// statement changes nothing and raises no error; the affected-row count is then zero.
        /// </summary>
        protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Create a new SqlCommand object.
            string stSQLQuery = "UPDATE [Product]\r\nSET [ProductPLUCode] = @ProductPLUCode, [ProductTypeID] = @ProductTypeID, [ProductDescription] = @ProductDescription, [ProductPackagingID] = @ProductPackagingID, [ProductPrice] = @ProductPrice, [PriceLvl1] = @PriceLvl1, [PriceLvl2] = @PriceLvl2, [PriceLvl3] = @PriceLvl3, [PriceLvl4] = @PriceLvl4, [PriceLvl5] = @PriceLvl5, [PriceLvl6] = @PriceLvl6, [PriceLvl7] = @PriceLvl7, [PriceLvl8] = @PriceLvl8, [PriceLvl9] = @PriceLvl9, [PriceLvl10] = @PriceLvl10, [PriceLvl11] = @PriceLvl11, [PriceLvl12] = @PriceLvl12, [PriceLvl13] = @PriceLvl13, [PriceLvl14] = @PriceLvl14, [PriceLvl15] = @PriceLvl15, [PriceLvl16] = @PriceLvl16, [PriceLvl17] = @PriceLvl17, [PriceLvl18] = @PriceLvl18, [PriceLvl19] = @PriceLvl19, [PriceLvl20] = @PriceLvl20, [ProductInactive] = @ProductInactive, [ProductWeightBased] = @ProductWeightBased, [ProductEANBarcode] = @ProductEANBarcode, [CyhperType] = @CyhperType, [CompanyTypeID] = @CompanyTypeID, [ProductAccountingCode] = @ProductAccountingCode, [ProductTax] = @ProductTax, [ProductLocationID] = @ProductLocationID, [ProductWeight] = @ProductWeight, [ProductTypeOrder] = @ProductTypeOrder, [SpecieCode] = @SpecieCode, [ProductAreaID] = @ProductAreaID, [ProductGroupID] = @ProductGroupID, [ProductCost] = @ProductCost, [ProductOrderWarn] = @ProductOrderWarn, [ProductCustomText1] = @ProductCustomText1, [ProductCustomText2] = @ProductCustomText2, [ProductCustomerCode] = @ProductCustomerCode, [ProductIsSynch] = @ProductIsSynch, [PackSizeID] = @PackSizeID, [ProductLastSyncBL] = @ProductLastSyncBL, [ProductLastSyncBN] = @ProductLastSyncBN, [ProductLastSyncFS] = @ProductLastSyncFS, [ProductBrandName] = @ProductBrandName, [UnitOfMeasureID] = @UnitOfMeasureID, [ProductCurrentQTY] = @ProductCurrentQTY, [ProductCurrentWeight] = @ProductCurrentWeight, [PriceLvl21] = @PriceLvl21, [PriceLvl22] = @PriceLvl22, [PriceLvl23] = @PriceLvl23, [PriceLvl24] = @PriceLvl24, [PriceLvl25] = @PriceLvl25, [PriceLvl26] = @PriceLvl26, [PriceLvl27] = @PriceLvl27, [PriceLvl28] = @PriceLvl28, [PriceLvl29] = @PriceLvl29, [PriceLvl30] = @PriceLvl30, [ProductCustomText3] = @ProductCustomText3, [ProductCustomText4] = @ProductCustomText4, [ProductCustomText5] = @ProductCustomText5, [ProductReplacementCode1] = @ProductReplacementCode1, [ProductReplacementCode2] = @ProductReplacementCode2, [ProductMinPrice] = @ProductMinPrice, [ProductGLCode] = @ProductGLCode, [ProductCategoryID] = @ProductCategoryID, [ProductFeightCost] = @ProductFeightCost, [ProductExcludeOrderSearch] = @ProductExcludeOrderSearch, [ProductAveWeight] = @ProductAveWeight, [IsEnableCarton] = @IsEnableCarton, [ProductMarkProduction] = @ProductMarkProduction, [ProductOnCost] = @ProductOnCost, [ProductOnHold] = @ProductOnHold, [ProductMaxPrice] = @ProductMaxPrice, [IntegrationSystemProductID] = @IntegrationSystemProductID, [ProductWebDescription] = @ProductWebDescription\r\nWHERE ([ProductID] = @ProductID)";
            // The command uses the same connection and transaction binding as the insert. An
            // update run inside a transaction is therefore undone with the rest of the work if
            // that transaction rolls back.
            SqlCommand scCommand = new SqlCommand(stSQLQuery, scConnection, stTransaction);
            // Same timeout as the insert and delete commands.
            scCommand.CommandTimeout = SQLTIMEOUT;

            // Create a new parameter for each one of the update values
            scCommand.Parameters.Add("@ProductID", System.Data.SqlDbType.Int);
            // Although @ProductID is declared here, it appears only in the WHERE clause. It
            // selects the row and is never assigned to a column, so a product's key cannot be
            // changed through this command.
            scCommand.Parameters.Add("@ProductPLUCode", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductTypeID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@ProductDescription", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductPackagingID", System.Data.SqlDbType.Int);
            // Each parameter from here on repeats the insert's declaration type for type. Keeping
            // the two lists identical means an inserted row and an updated row go through the same
            // conversions.
            scCommand.Parameters.Add("@ProductPrice", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl1", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl2", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl3", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl4", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl5", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl6", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl7", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl8", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl9", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl10", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl11", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl12", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl13", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl14", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl15", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl16", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl17", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl18", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl19", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl20", System.Data.SqlDbType.SmallMoney);
            // As in the insert, these flags take bool values, and false is sent as 0 rather than
            // NULL.
            scCommand.Parameters.Add("@ProductInactive", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@ProductWeightBased", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@ProductEANBarcode", System.Data.SqlDbType.BigInt);
            scCommand.Parameters.Add("@CyhperType", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@CompanyTypeID", System.Data.SqlDbType.SmallInt);
            scCommand.Parameters.Add("@ProductAccountingCode", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductTax", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@ProductLocationID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@ProductWeight", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@ProductTypeOrder", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@SpecieCode", System.Data.SqlDbType.SmallInt);
            scCommand.Parameters.Add("@ProductAreaID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@ProductGroupID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@ProductCost", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@ProductOrderWarn", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@ProductCustomText1", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductCustomText2", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductCustomerCode", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductIsSynch", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@PackSizeID", System.Data.SqlDbType.Int);
            // Sync timestamps are overwritten on every update, so values already stored must be
            // read back and reassigned if they are meant to survive.
            scCommand.Parameters.Add("@ProductLastSyncBL", System.Data.SqlDbType.DateTime);
            scCommand.Parameters.Add("@ProductLastSyncBN", System.Data.SqlDbType.DateTime);
            scCommand.Parameters.Add("@ProductLastSyncFS", System.Data.SqlDbType.DateTime);
            scCommand.Parameters.Add("@ProductBrandName", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@UnitOfMeasureID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@ProductCurrentQTY", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@ProductCurrentWeight", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl21", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl22", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl23", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl24", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl25", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl26", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl27", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl28", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl29", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@PriceLvl30", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@ProductCustomText3", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductCustomText4", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductCustomText5", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductReplacementCode1", System.Data.SqlDbType.VarChar);
            scCommand.Parameters.Add("@ProductReplacementCode2", System.Data.SqlDbType.VarChar);
            // Precision and scale are inferred from the value here as well, so an update and an
            // insert sending the same decimal store it the same way.
            scCommand.Parameters.Add("@ProductMinPrice", System.Data.SqlDbType.Decimal);
            scCommand.Parameters.Add("@ProductGLCode", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@ProductCategoryID", System.Data.SqlDbType.UniqueIdentifier);
            scCommand.Parameters.Add("@ProductFeightCost", System.Data.SqlDbType.Decimal);
            scCommand.Parameters.Add("@ProductExcludeOrderSearch", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@ProductAveWeight", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@IsEnableCarton", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@ProductMarkProduction", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@ProductOnCost", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@ProductOnHold", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@ProductMaxPrice", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@IntegrationSystemProductID", System.Data.SqlDbType.VarChar);
            // This is the last SET parameter. Any column added to the SET list needs a matching
            // parameter added in this block.
            scCommand.Parameters.Add("@ProductWebDescription", System.Data.SqlDbType.NVarChar);

            // Return the built command object.
            return scCommand;
        }

        /// <summary>
        /// Builds a delete that removes every Product row whose ProductID equals the single
        /// parameter. An ID that matches no row deletes nothing and raises no error.
        /// </summary>
        protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Create a new SqlCommand object.
            string stSQLQuery = "DELETE FROM [Product]\r\nWHERE [ProductID] = @ProductID";
            // Binding to the caller's transaction lets the removal be rolled back along with any
            // related writes made in that same transaction.
            SqlCommand scCommand = new SqlCommand(stSQLQuery, scConnection, stTransaction);
            // Same timeout as the other two commands.
            scCommand.CommandTimeout = SQLTIMEOUT;

            // Create the key parameter
            scCommand.Parameters.Add("@ProductID", System.Data.SqlDbType.Int);

            // Return the built command object.
            return scCommand;
        }
    }
}
