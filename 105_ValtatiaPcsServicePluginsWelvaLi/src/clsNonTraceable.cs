/*
 * Records and removes stock as rows in the TRANSACTION table, each paired with a
 * TransactionAdditional row that holds its pallet location, all through caller-supplied
 * SqlConnection and optional SqlTransaction objects. Increases insert new unsold rows, either one
 * per unit at the product's fixed weight or one row carrying a given weight. Decreases look up
 * unsold rows at a location and mark them sold through AssignTransaction, which builds a dynamic
 * UPDATE via UpdateTransaction. By weight, AdjustStockByWeight consumes whole rows until the
 * requested weight is covered and re-inserts any surplus as a new row. Every helper runs on the
 * same connection and transaction, so one caller transaction can commit or roll back the whole
 * sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    /// <summary>
    /// Stateless holder of nested types and static methods; every database call needs an open
    /// connection supplied by the caller, and a transaction when one is active on it.
    /// </summary>
    public class clsNonTraceable
    {
        /// <summary>
        /// Pairs a transaction ID with its net weight; lists of these are what the lookup, increase
        /// and decrease methods return to callers.
        /// </summary>
        public class Transaction
        {
            long _TransactionID;
            
            decimal _TransactionWeight;

            public long TransactionID { get => _TransactionID;  set => _TransactionID = value; }
            public decimal TransactionWeight { get => _TransactionWeight; set => _TransactionWeight = value; }

            /// <summary>
            /// Both values go through the properties, which simply store them; no range check is
            /// done, so zero or negative weights are kept as given.
            /// </summary>
            public Transaction(long lngTransactionID, decimal decWeight)
            {
                TransactionID = lngTransactionID;
                TransactionWeight = decWeight;
            }
        }

        /// <summary>
        /// Holds a pick count, picked weight and picked flag, set only through its properties.
        /// </summary>
        public class NonTraceableResult
        {
            int _PickedQty;

            float _PickedWeight;

            bool _IsPicked;

            /// <summary>
            /// A new result starts at zero quantity, zero weight and not picked.
            /// </summary>
            public NonTraceableResult()
            {
                PickedQty = 0;

                PickedWeight = 0;

                IsPicked = false;
            }

            public int PickedQty { get => _PickedQty; set => _PickedQty = value; }
            
            public float PickedWeight { get => _PickedWeight; set => _PickedWeight = value; }
            
            public bool IsPicked { get => _IsPicked; set => _IsPicked = value; }
        }

        /// <summary>
        /// Returns every unsold row of the product, joined to TransactionAdditional so that only
        /// rows with a location record are found. The default of -1 means no location filter; any
        /// value above -1, including 0, restricts to that location.
        /// </summary>
        public static List<Transaction> AllAvailableTransactions(SqlConnection scConnection, string strProductCode, long lngLocationID=-1, SqlTransaction stTransaction = null)
        {
            List<Transaction> lstAllTransactions = new List<Transaction>();
            string strQuery = @"SELECT t.[fldTransactionID], [fldTransactionNetWeight] FROM [TRANSACTION] t 
                        INNER JOIN [TransactionAdditional] ta ON ta.[fldTransactionID] = t.[fldTransactionID] 
                        WHERE t.[fldProductCode] = @ProductCode AND t.[fldTransactionSold] = 0";

            // The extra condition and its parameter are added under the same test, so the SQL text
            // and the parameter list always agree.
            if(lngLocationID > -1)
            {
                strQuery += " AND ta.[fldPalletLocationID] = @PalletLocationID";
            }
                    using (SqlCommand cmd = new SqlCommand(strQuery, scConnection, stTransaction))
                    {
                        cmd.Parameters.AddWithValue("@ProductCode", strProductCode);

                if(lngLocationID > -1)
                {
                    cmd.Parameters.AddWithValue("@PalletLocationID", lngLocationID);
                }

                   using (SqlDataReader sdrReader = cmd.ExecuteReader())
                   {
                       while (sdrReader.Read())
                       {
                           // Rows come back in whatever order the server returns them, since the
                           // query sets no ORDER BY; AdjustStockByWeight consumes them in this
                           // order.
                           lstAllTransactions.Add(new Transaction(Conversions.ToLong(sdrReader["fldTransactionID"]), Conversions.ToDecimal(sdrReader["fldTransactionNetWeight"])));
                       }
                   }

               }

            return lstAllTransactions;
        }

        public static List<Transaction> AvailableTransactions(SqlConnection scConnection, string strProductCode, long lngPalletLocationID, int intQty, SqlTransaction stTransaction = null)
        {
            List<Transaction> lstTransactions = new List<Transaction>();
            // Unlike AllAvailableTransactions, the location filter here is always applied, so a
            // location must be given.
            string strQuery = @"SELECT TOP(@Qty) t.[fldTransactionID], [fldTransactionNetWeight] FROM [TRANSACTION] t 
                        INNER JOIN [TransactionAdditional] ta ON ta.[fldTransactionID] = t.[fldTransactionID] 
                        WHERE t.[fldProductCode] = @ProductCode AND t.[fldTransactionSold] = 0 AND ta.[fldPalletLocationID] = @PalletLocationID;";
            try
            {
                using (SqlCommand cmd = new SqlCommand(strQuery, scConnection, stTransaction))
                {
                    cmd.Parameters.AddWithValue("@ProductCode", strProductCode);
                    cmd.Parameters.AddWithValue("@PalletLocationID", lngPalletLocationID);

                    cmd.Parameters.AddWithValue("@Qty", intQty);

                    using (SqlDataReader sdrReader = cmd.ExecuteReader())
                    {
                        while (sdrReader.Read())
                        {
                            lstTransactions.Add(new Transaction(Conversions.ToLong(sdrReader["fldTransactionID"]), Conversions.ToDecimal(sdrReader["fldTransactionNetWeight"])));
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            // The list is empty when intQty is 0, when no rows match, or when the query failed
            // before reading any row.
            return lstTransactions;
        }

        // Insert Transaction
        private static long InsertTransaction(SqlConnection scConnection, string strfldProductCode, string strfldGradeCode, bool blnfldTransactionFresh, string strfldPackageCode, System.DateTime dtfldTransactionDateTime, int intfldTransactionExpiryOffset, System.DateTime dtfldTransactionExpiryDate, int? intfldTransactionPieces, decimal decfldTransactionNetWeight, bool blnfldTransactionExport, short shtfldOperatorCode, bool blnfldTransactionCarton, long? lngfldProductEAN, long? lngfldTransactionStateID, bool? blnfldTransactionSold, string strfldTransactionPC, long? lngfldBatchID, bool? blnfldTrasnactionMark, string strfldTrasnactionNote, string strfldTransactionSupplier, decimal? decfldTransactionTareWeight, decimal? decfldTransactionPrice, string strfldTransactionCustomer, string strfldExternalSerial, SqlTransaction stTransaction = null)
        {
            // Get Transaction ID
            long lngRetval = default;
            // Arguments map one to one onto the columns below. Each nullable or string argument
            // that is null is sent as DBNull, so the column gets SQL NULL. An empty string is not
            // null and is stored as an empty string.
            string strSQL;

            strSQL = "INSERT INTO [TRANSACTION] ([fldProductCode], [fldGradeCode], [fldTransactionFresh], [fldPackageCode], [fldTransactionDateTime], [fldTransactionExpiryOffset], [fldTransactionExpiryDate], [fldTransactionPieces], [fldTransactionNetWeight], [fldTransactionExport], [fldOperatorCode], [fldTransactionCarton], [fldProductEAN], [fldTransactionStateID], [fldTransactionSold], [fldTransactionPC], [fldBatchID], [fldTrasnactionMark], [fldTrasnactionNote], [fldTransactionSupplier], [fldTransactionTareWeight], [fldTransactionPrice], [fldTransactionCustomer], [fldExternalSerial]) VALUES (@fldProductCode, @fldGradeCode, @fldTransactionFresh, @fldPackageCode, @fldTransactionDateTime, @fldTransactionExpiryOffset, @fldTransactionExpiryDate, @fldTransactionPieces, @fldTransactionNetWeight, @fldTransactionExport, @fldOperatorCode, @fldTransactionCarton, @fldProductEAN, @fldTransactionStateID, @fldTransactionSold, @fldTransactionPC, @fldBatchID, @fldTrasnactionMark, @fldTrasnactionNote, @fldTransactionSupplier, @fldTransactionTareWeight, @fldTransactionPrice, @fldTransactionCustomer, @fldExternalSerial)";

            using (SqlCommand cmd = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                // Thirty seconds, the same timeout used by the other insert and update helpers
                // here.
                cmd.CommandTimeout = 30;

                {
                    cmd.Parameters.Add("@fldProductCode", SqlDbType.NVarChar).Value = strfldProductCode;
                    cmd.Parameters.Add("@fldGradeCode", SqlDbType.NVarChar).Value = strfldGradeCode;
                    cmd.Parameters.Add("@fldTransactionFresh", SqlDbType.Bit).Value = blnfldTransactionFresh;
                    cmd.Parameters.Add("@fldPackageCode", SqlDbType.NVarChar).Value = strfldPackageCode;
                    cmd.Parameters.Add("@fldTransactionDateTime", SqlDbType.DateTime).Value = dtfldTransactionDateTime;
                    cmd.Parameters.Add("@fldTransactionExpiryOffset", SqlDbType.Int).Value = intfldTransactionExpiryOffset;
                    cmd.Parameters.Add("@fldTransactionExpiryDate", SqlDbType.DateTime).Value = dtfldTransactionExpiryDate;

                    // Every nullable argument below follows this pattern: HasValue false, or a
                    // null reference for strings, sends DBNull.Value, because a plain null
                    // parameter value is not sent as NULL by SqlClient.
                    if (!intfldTransactionPieces.HasValue)
                    {
                        cmd.Parameters.Add("@fldTransactionPieces", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldTransactionPieces", SqlDbType.Int).Value = intfldTransactionPieces;
                    }

                    // Sent as Money, so the weight is carried with the four decimal places that
                    // type keeps.
                    cmd.Parameters.Add("@fldTransactionNetWeight", SqlDbType.Money).Value = decfldTransactionNetWeight;
                    cmd.Parameters.Add("@fldTransactionExport", SqlDbType.Bit).Value = blnfldTransactionExport;
                    cmd.Parameters.Add("@fldOperatorCode", SqlDbType.SmallInt).Value = shtfldOperatorCode;
                    cmd.Parameters.Add("@fldTransactionCarton", SqlDbType.Bit).Value = blnfldTransactionCarton;

                    if (!lngfldProductEAN.HasValue)
                    {
                        cmd.Parameters.Add("@fldProductEAN", SqlDbType.BigInt).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldProductEAN", SqlDbType.BigInt).Value = lngfldProductEAN;
                    }

                    if (!lngfldTransactionStateID.HasValue)
                    {
                        cmd.Parameters.Add("@fldTransactionStateID", SqlDbType.BigInt).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldTransactionStateID", SqlDbType.BigInt).Value = lngfldTransactionStateID;
                    }

                    if (!blnfldTransactionSold.HasValue)
                    {
                        cmd.Parameters.Add("@fldTransactionSold", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldTransactionSold", SqlDbType.Bit).Value = blnfldTransactionSold;
                    }

                    if (strfldTransactionPC is null)
                    {
                        cmd.Parameters.Add("@fldTransactionPC", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldTransactionPC", SqlDbType.NVarChar).Value = strfldTransactionPC;
                    }

                    if (!lngfldBatchID.HasValue)
                    {
                        cmd.Parameters.Add("@fldBatchID", SqlDbType.BigInt).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldBatchID", SqlDbType.BigInt).Value = lngfldBatchID;
                    }

                    if (!blnfldTrasnactionMark.HasValue)
                    {
                        cmd.Parameters.Add("@fldTrasnactionMark", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldTrasnactionMark", SqlDbType.Bit).Value = blnfldTrasnactionMark;
                    }

                    if (strfldTrasnactionNote is null)
                    {
                        cmd.Parameters.Add("@fldTrasnactionNote", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldTrasnactionNote", SqlDbType.NVarChar).Value = strfldTrasnactionNote;
                    }

                    if (strfldTransactionSupplier is null)
                    {
                        cmd.Parameters.Add("@fldTransactionSupplier", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldTransactionSupplier", SqlDbType.NVarChar).Value = strfldTransactionSupplier;
                    }

                    if (!decfldTransactionTareWeight.HasValue)
                    {
                        cmd.Parameters.Add("@fldTransactionTareWeight", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldTransactionTareWeight", SqlDbType.Money).Value = decfldTransactionTareWeight;
                    }

                    if (!decfldTransactionPrice.HasValue)
                    {
                        cmd.Parameters.Add("@fldTransactionPrice", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldTransactionPrice", SqlDbType.Money).Value = decfldTransactionPrice;
                    }

                    if (strfldTransactionCustomer is null)
                    {
                        cmd.Parameters.Add("@fldTransactionCustomer", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldTransactionCustomer", SqlDbType.NVarChar).Value = strfldTransactionCustomer;
                    }

                    if (strfldExternalSerial is null)
                    {
                        cmd.Parameters.Add("@fldExternalSerial", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldExternalSerial", SqlDbType.NVarChar).Value = strfldExternalSerial;
                    }
                }

                cmd.ExecuteNonQuery();
            }

            // @@Identity gives the last identity value produced in this session, read here on the
            // same connection and transaction right after the insert; it becomes the new row's
            // transaction ID.
            using (SqlCommand cmd = new SqlCommand("SELECT @@Identity", scConnection, stTransaction))
            {
                cmd.CommandTimeout = 30;
                
                lngRetval = Conversions.ToLong(cmd.ExecuteScalar());
            }

            // The caller uses this ID as the key of the matching TransactionAdditional row.
            return lngRetval;
        }

        // Insert Transaction Additional
        private static void InsertTransactionAdditional(SqlConnection scConnection, System.Guid guidTransactionAdditionalID, decimal decfldTransactionID, decimal decfldPalletLocationID, System.DateTime dtCreatedDateTime, System.DateTime dtModifiedDateTime, SqlTransaction stTransaction = null)
        {
            string strSQL;


            // A location record is keyed by a new GUID and points back to the TRANSACTION row by
            // its ID; without it the row never appears in AllAvailableTransactions or
            // AvailableTransactions, which inner join on this table.
            strSQL = "INSERT INTO [TransactionAdditional] ([TransactionAdditionalID], [fldTransactionID], [fldPalletLocationID], [CreatedDateTime], [ModifiedDateTime]) VALUES (@TransactionAdditionalID, @fldTransactionID, @fldPalletLocationID, @CreatedDateTime, @ModifiedDateTime)";

            using (SqlCommand cmd = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                cmd.CommandTimeout = 30;

                {
                    cmd.Parameters.Add("@TransactionAdditionalID", SqlDbType.UniqueIdentifier).Value = guidTransactionAdditionalID;
                    // The transaction and location IDs arrive as decimals converted from longs by
                    // the callers and are sent as Decimal parameters.
                    cmd.Parameters.Add("@fldTransactionID", SqlDbType.Decimal).Value = decfldTransactionID;
                    cmd.Parameters.Add("@fldPalletLocationID", SqlDbType.Decimal).Value = decfldPalletLocationID;
                    cmd.Parameters.Add("@CreatedDateTime", SqlDbType.DateTime).Value = dtCreatedDateTime;
                    cmd.Parameters.Add("@ModifiedDateTime", SqlDbType.DateTime).Value = dtModifiedDateTime;
                }

                cmd.ExecuteNonQuery();
            }
        }

        // Get Transaction State
        private static int GetTransactionStateID(SqlConnection scConnection, string strStateDescription, SqlTransaction stTransaction = null)
        {
            string strSQL;
            // -1 marks "not found", because real identity values here are expected to be
            // non-negative.
            int intRetval = -1;
            // LIKE is used, so % or _ inside the description would act as wildcards. The callers
            // pass the fixed words "stock" and "sold".
            strSQL = "SELECT fldTransactionStateID FROM TRANSACTIONSTATE WHERE (fldTransactionStateDescription LIKE @Stock)";
            var cmd = new SqlCommand(strSQL, scConnection, stTransaction);
            cmd.Parameters.AddWithValue("@Stock", strStateDescription);
            var sdr = cmd.ExecuteReader();
            // When several states match, the last row read wins.
            while (sdr.Read())
            {
                intRetval = Conversions.ToInteger(sdr[0]);
            }

            // The reader must be closed before InsertTransactionState runs another command on the
            // same connection.
            sdr.Close();

            if (intRetval < 0)
            {
                // When no state matches, one is created as active and its new ID is used, so the
                // lookup never returns -1. The checked cast throws OverflowException if the
                // identity exceeds the int range.
                intRetval = checked((int)InsertTransactionState(scConnection, strStateDescription, true, stTransaction));
            }

            return intRetval;
        }

        // Insert Transaction Stat
        private static long InsertTransactionState(SqlConnection scConnection, string strfldTransactionStateDescription, bool blnfldTransactionStateActive, SqlTransaction stTransaction = null)
        {
            long lngRetval = default;

            string strSQL;

            // Same insert-then-@@Identity sequence as InsertTransaction, on the same connection
            // and transaction.
            strSQL = "INSERT INTO [TransactionState] ([fldTransactionStateDescription], [fldTransactionStateActive]) VALUES (@fldTransactionStateDescription, @fldTransactionStateActive)";

            using (SqlCommand cmd = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                cmd.CommandTimeout = 30;

                {
                    cmd.Parameters.Add("@fldTransactionStateDescription", SqlDbType.NVarChar).Value = strfldTransactionStateDescription;
                    cmd.Parameters.Add("@fldTransactionStateActive", SqlDbType.Bit).Value = blnfldTransactionStateActive;
                }

                cmd.ExecuteNonQuery();
            }


            using (SqlCommand cmd = new SqlCommand("SELECT @@Identity", scConnection, stTransaction))
            {
                cmd.CommandTimeout = 30;
                
                lngRetval = Conversions.ToLong(cmd.ExecuteScalar());
            }

            return lngRetval;
        }

        /// <summary>
        /// Builds an UPDATE of one TRANSACTION row from two parameter arrays and returns the
        /// affected row count, 1 when the ID exists and 0 when it does not. Each parameter name,
        /// minus its leading @, must be the column it targets.
        /// </summary>
        public static int UpdateTransaction(SqlConnection scConnection, long lngfldTransactionID, SqlTransaction stTransaction, SqlParameter[] aspSetParams, SqlParameter[] aspConcatParams)
        {
            int intRetval = 0;
            string strSQL;
            var aslFields = new System.Collections.Generic.List<string>();

            // Set parameters overwrite: "@fldTransactionSold" becomes "[fldTransactionSold] =
            // @fldTransactionSold".
            foreach (var par in aspSetParams)
            {
                if (!par.ParameterName.StartsWith("@"))
                {
                    // A name without the leading @ would yield a column name that no longer
                    // matches the bound parameter, so it is rejected before any SQL runs.
                    throw new System.ApplicationException("Parameter name missing leading '@'. Parameter: " + par.ParameterName);
                }

                aslFields.Add(string.Format("[{0}] = {1}", par.ParameterName.TrimStart(new[] { Conversions.ToChar(Conversions.ToString('@')) }), par.ParameterName));
            }

            // Concat parameters append: "@fldTrasnactionNote" becomes "[fldTrasnactionNote] =
            // CONCAT([fldTrasnactionNote], ' ', @fldTrasnactionNote)", adding the new text after a
            // space. CONCAT treats a NULL column as empty, so the first note starts with a space.
            foreach (var par in aspConcatParams)
            {
                if (!par.ParameterName.StartsWith("@"))
                {
                    throw new System.ApplicationException("Parameter name missing leading '@'. Parameter: " + par.ParameterName);
                }

                aslFields.Add(string.Format("[{0}] = CONCAT([{1}], ' ', {2})", par.ParameterName.TrimStart(new[] { Conversions.ToChar(Conversions.ToString('@')) }), par.ParameterName.TrimStart(new[] { Conversions.ToChar(Conversions.ToString('@')) }), par.ParameterName));
            }

            // The column names are inserted into the SQL text unescaped, so they must come from
            // code, as in AssignTransaction. If both arrays are empty, nothing follows SET and the
            // server rejects the statement.
            strSQL = "UPDATE [TRANSACTION] SET " + string.Join(", ", aslFields.ToArray()) + " WHERE [fldTransactionID] = @fldTransactionID";

            using (SqlCommand cmd = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                cmd.CommandTimeout = 30;

                {
                    cmd.Parameters.Add("@fldTransactionID", SqlDbType.BigInt).Value = lngfldTransactionID;

                    // The parameters are moved into this command's collection. An SqlParameter
                    // already held by another command's collection throws when added, so callers
                    // must build fresh parameter objects for each call.
                    if (aspSetParams.Count() > 0)
                    {
                        cmd.Parameters.AddRange(aspSetParams);
                    }

                    if (aspConcatParams.Count() > 0)
                    {
                        cmd.Parameters.AddRange(aspConcatParams);
                    }
                }

                intRetval = cmd.ExecuteNonQuery();
            }

            return intRetval;
        }

        // Get Product Data
        private static DataRow GetProductDataRow(SqlConnection scConnection, string strfldProductCode, SqlTransaction stTransaction = null)
        {
            // Stays null when no product matches, which callers check before inserting anything.
            DataRow datReturn = null;


            string strSQL;

            strSQL = "SELECT [fldProductCode], [fldProductEANBarcode], [fldProductGeneralStatement], [fldProductDescription], [fldProductFixWeight], [fldProductMinWeight], [fldProductMaxWeight], [fldProductMSAGrade], [fldProductHungStyle], [fldMSAGrillGradeID], [fldMSACornGradeID], [fldMSARoastGradeID], [fldMSAStirFryGradeID], [fldMSASlowCookGradeID], [fldMSAThinSliceGradeID], [fldProductActive], [fldProductEnterPieces], [fldProductPrice], [fldProductUseExpiry], [fldProductTareWeight], [fldProductTypeID], [fldProductTax], [fldProductWeightBase], [fldSpecieCode], [fldProductPackage], [fldProductGrade], [fldProductAccountingCode], [fldProductMinLevel], [fldProductValue], [fldProductLevel], [fldProductPieces], [fldProductLevelWeight], [fldProductMaxLevel2], [fldProductLastWarning], [fldProductTriger], [fldProductLastPrint], [fldProductLevelDays2], [fldProductLevelDays], [fldProductMaxLevel], [fldProductMinLevel2], [fldProductCounter], [fldProductShelfSize], [fldProductPicked], [fldProductLocationID], [fldProductCustCode], [fldProductNonInventory], [fldProductPackets], [fldProductPacked], [fldProductNutritionAllergens], [fldProductNutritionIngredients], [fldProductNutritionPotassium], [fldProductNutritionSodium], [fldProductNutritionSugars], [fldProductNutritionCarbTotal], [fldProductNutritionFat], [fldProductNutritionFatTotal], [fldProductNutritionProtein], [fldProductNutritionEnergy], [fldProductNutritionSize], [fldProductNutritionServes], [fldProductCategoryID], [fldProductPackedWeight], [fldMSAShabuShabuGradeID], [fldMSAYakinikuGradeID], [fldProductFrozen], [fldProductExport], [fldProductWarningDays], [fldProductHideReplenishment], [fldPriceRetailPrice10], [fldPriceRetailPrice9], [fldPriceRetailPrice8], [fldPriceRetailPrice7], [fldProductPiecesDependent], [fldProductRetailReadyFixWeight], [fldProductPickedTargetWeight], [fldProductPickedTarget], [fldProductRetailReadyPackage], [fldProductRetailReadyDescription], [fldPriceRetailPrice6], [fldPriceRetailPrice5], [fldPriceRetailPrice4], [fldPriceRetailPrice3], [fldPriceRetailPrice2], [fldPriceRetailPrice1], [fldPriceRetailCost], [ProductIsSynch] FROM [Product] WHERE [fldProductCode] = @fldProductCode";

            using (SqlCommand cmd = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                cmd.CommandTimeout = 30;

                {
                    cmd.Parameters.AddWithValue("@fldProductCode", strfldProductCode);
                }

                using (SqlDataAdapter sda = new SqlDataAdapter(cmd))
                {
                    using (DataTable dt = new DataTable())
                    {
                        // The adapter opens nothing itself here, because the connection is already
                        // open; Fill runs the query inside the given transaction.
                        sda.Fill(dt);

                        // Only the first row is kept. The row is still usable after the using
                        // block disposes its DataTable, because Dispose does not clear the table's
                        // rows.
                        if (dt.Rows.Count > 0)
                        {
                            datReturn = dt.Rows[0];
                        }
                    }
                }
            }

            return datReturn;
        }

        // Get Expiry Offset
        private static int GetProductExpiryOffset(SqlConnection scConnection, string strProductCode, string strPackageCode, bool blnIsFresh, SqlTransaction stTransaction = null)
        {
            string strSQL;
            // Defaults to 0 days, so a product with no expiry entry gets a best-before date of
            // now.
            int intRetval = 0;
            // All three conditions use LIKE with parameters, so wildcard characters in product or
            // package codes act as patterns. If several rows match, the last one read wins.
            strSQL = "SELECT fldProductBestBeforeOffset FROM PRODUCTEXPIRY WHERE (fldPackageCode LIKE @fldPackageCode) AND (fldProductCode LIKE @fldProductCode) AND (fldProductFresh LIKE @fldProductFresh)";
            var cmd = new SqlCommand(strSQL, scConnection, stTransaction);
            cmd.Parameters.AddWithValue("@fldProductCode", strProductCode);
            cmd.Parameters.AddWithValue("@fldPackageCode", strPackageCode);
            cmd.Parameters.AddWithValue("@fldProductFresh", blnIsFresh);
            var sdr = cmd.ExecuteReader();
            while (sdr.Read())
            {
                intRetval = Conversions.ToInteger(sdr[0]);
            }

            sdr.Close();

            return intRetval;
        }

        /// <summary>
        /// Inserts one unsold row of the given weight at the location, with state "stock", one
        /// piece, and product data copied from the Product row. If the product code is not found,
        /// nothing is inserted and the returned Transaction has ID 0 with the given weight.
        /// </summary>
        public static Transaction IncreaseStockByWeight(SqlConnection scConnection, string strProductCode, decimal decWeight, long lngLocationID, int intOperator, string strMachine, SqlTransaction stTransaction = null)
        {
            long lngTransactionID = default;
            var datProductData = GetProductDataRow(scConnection, strProductCode, stTransaction);
            if (datProductData is object)
            {
                long lngProductBarcode = Conversions.ToLong(datProductData["fldProductEANBarcode"]);
                string strProductGrade = Conversions.ToString(datProductData["fldProductGrade"]);
                // Fresh is the negation of the product's frozen flag, and it also selects which
                // expiry row applies.
                bool blnIsFresh = Conversions.ToBoolean(Operators.NotObject(datProductData["fldProductFrozen"]));
                string strPackageCode = Conversions.ToString(datProductData["fldProductPackage"]);
                int intExpiryOffset = GetProductExpiryOffset(scConnection, strProductCode, strPackageCode, blnIsFresh, stTransaction);
                // Best-before is today plus the offset in days; for example, an offset of 7 gives
                // a date one week from now.
                var dtBestBefore = DateAndTime.DateAdd(DateInterval.Day, intExpiryOffset, DateAndTime.Now);
                // The price comes from fldProductValue, passes through a float, and is then
                // converted to decimal for the Money column.
                float sngPrice = Conversions.ToSingle(datProductData["fldProductValue"]);
                long lngStateID = GetTransactionStateID(scConnection, "stock", stTransaction);
                // Fixed values: one piece, export false, carton true, sold false, batch 0, mark
                // false, tare 0. Note, supplier, customer and serial are empty strings rather than
                // NULL. The checked cast throws OverflowException for operator codes outside the
                // short range.
                lngTransactionID = InsertTransaction(scConnection, strProductCode, strProductGrade, blnIsFresh, strPackageCode, DateAndTime.Now, intExpiryOffset, dtBestBefore, 1, decWeight, false, checked((short)intOperator), true, lngProductBarcode, lngStateID, false, strMachine, 0L, false, "", "", 0m, Conversions.ToDecimal(sngPrice), "", "", stTransaction);
                // Written right after the TRANSACTION row and inside the same transaction, so both
                // rows commit or roll back together.
                InsertTransactionAdditional(scConnection, Guid.NewGuid(), Conversions.ToDecimal(lngTransactionID), Conversions.ToDecimal(lngLocationID), DateAndTime.Now, DateAndTime.Now, stTransaction);
            }

            return new Transaction(lngTransactionID, decWeight);
        }

        /// <summary>
        /// Records an outgoing weight in three steps. First AdjustStockByWeight marks enough unsold
        /// rows at the location as sold, re-inserting any surplus. Then one new row of exactly
        /// decWeight is inserted, and that row is assigned the caller's state, note, customer,
        /// order and sold flag. The returned Transaction is that new row.
        /// </summary>
        public static Transaction DecreaseStockByWeight(SqlConnection scConnection, string strProductCode, decimal decWeight, long lngLocationID, int intOperator, string strMachine, long lngStateID, SqlTransaction stTransaction = null, string strNote = null, string strCustomer = null, long? lngOrderID = null, bool? blnSubOp = null, bool blnSold = true)
        {
            // The list of consumed rows is discarded; only the new row built next is returned to
            // the caller.
            AdjustStockByWeight(scConnection, strProductCode, decWeight, lngLocationID, intOperator, strMachine, stTransaction);

            Transaction thTransaction = IncreaseStockByWeight(scConnection, strProductCode, decWeight, lngLocationID, intOperator, strMachine, stTransaction);

            if(thTransaction != null)
            {
                // The affected row count is discarded. A product code that is not found gives ID
                // 0, and the update then matches no row.
                _ = AssignTransaction(scConnection, thTransaction.TransactionID, lngStateID, stTransaction, strNote, strCustomer, lngOrderID, blnSubOp, blnSold);
            }

            return thTransaction;
        }

        /// <summary>
        /// Marks unsold rows at the location as sold until their summed weight reaches
        /// decDecreaseWeight, then puts any overshoot back as a new row. Example: rows of 4, 3 and
        /// 5 with a decrease of 6 sum to 4, then 7, so the first two are sold and a row of 1 is
        /// inserted. If the available total falls short, every row is sold and no new row is made.
        /// The rows marked sold are returned.
        /// </summary>
        public static List<Transaction> AdjustStockByWeight(SqlConnection scConnection, string strProductCode, decimal decDecreaseWeight, long lngLocationID, int intOperator, string strMachine, SqlTransaction stTransaction = null)
        {
            decimal decExtraWeightToInsert = default, decTransactionSum = default;
            int intRowsAffected = 0;

            // Looked up, or created, before any row is touched; every consumed row gets this
            // "sold" state.
            long lngStateID = GetTransactionStateID(scConnection, "sold", stTransaction);

            List<Transaction> lstAllAVailableTransactions = AllAvailableTransactions(scConnection, strProductCode, lngLocationID, stTransaction);
            List<Transaction> lstRelevantTransactions = new List<Transaction>();

            // Each row is taken whole. The loop stops at the first row whose running sum equals or
            // passes the target, so later rows stay untouched.
            foreach (Transaction transaction in lstAllAVailableTransactions)
            {
                decTransactionSum = decimal.Add(decTransactionSum, transaction.TransactionWeight);
                lstRelevantTransactions.Add(transaction);

                if(decimal.Compare(decTransactionSum, decDecreaseWeight) == 0)
                {
                    break;
                }
                else if (decimal.Compare(decTransactionSum, decDecreaseWeight) > 0)
                {
                    // The overshoot, running sum minus target, is the part of the last row that
                    // was not needed and must stay in stock.
                    decExtraWeightToInsert = decimal.Subtract(decTransactionSum, decDecreaseWeight);
                    break;
                }
            }

            foreach (Transaction transaction in lstRelevantTransactions)
            {
                // Each row is marked sold with a note appended. The note holds the current time,
                // formatted with the given pattern (a leading space, day/month/year, and hh for a
                // 12-hour hour), and the operator ID. No customer, order or sub-op is set.
                intRowsAffected += AssignTransaction(scConnection, transaction.TransactionID, lngStateID, stTransaction, string.Format("Stock Adjust - {0: dd/MM/yyyy hh:mm:ss} by Operator ID: {1}", DateAndTime.Now, intOperator), null, null, null, true);
            }

            // Only a positive overshoot creates a new row; an exact match leaves the remainder at
            // zero, and no row is added.
            if (decimal.Compare(decExtraWeightToInsert,decimal.Zero) > 0)
            {
                IncreaseStockByWeight(scConnection, strProductCode, decExtraWeightToInsert , lngLocationID, intOperator, strMachine, stTransaction);
            }

            return lstRelevantTransactions;
        }

        /// <summary>
        /// Marks one row with the given sold flag and state, and optionally appends a note and sets
        /// customer, order ID and sub-op. It returns the count from UpdateTransaction. New
        /// SqlParameter objects are built on each call, so they are never shared between commands.
        /// </summary>
        public static int AssignTransaction(SqlConnection scConnection, long lngTransactionID, long lngStateID, SqlTransaction stTransaction = null, string strNote = null, string strCustomer = null, long? lngOrderID = null, bool? blnSubOp = null, bool blnSold = true)
        {
            var aspSetParams = new List<SqlParameter>();
            var aspConcatParams = new List<SqlParameter>();

            // Sold and state are always written, so the SET clause is never empty and
            // UpdateTransaction always gets valid SQL.
            aspSetParams.Add(new SqlParameter("@fldTransactionSold", blnSold));
            aspSetParams.Add(new SqlParameter("@fldTransactionStateID", lngStateID));

            // A null, empty or whitespace-only note is skipped; any other note is appended to the
            // existing note rather than replacing it.
            if (!string.IsNullOrWhiteSpace(strNote))
            {
                aspConcatParams.Add(new SqlParameter("@fldTrasnactionNote", strNote));
            }

            // Customer, order ID and sub-op replace their column values, and each is written only
            // when supplied.
            if (!string.IsNullOrWhiteSpace(strCustomer))
            {
                aspSetParams.Add(new SqlParameter("@fldTransactionCustomer", strCustomer));
            }

            if (lngOrderID.HasValue)
            {
                aspSetParams.Add(new SqlParameter("@fldTransactionOrderID", lngOrderID));
            }

            if (blnSubOp.HasValue)
            {
                aspSetParams.Add(new SqlParameter("@fldTransactionSubOp", blnSubOp));
            }

            // Parameter names double as column names in UpdateTransaction, so the names above must
            // match the TRANSACTION columns exactly.
            return UpdateTransaction(scConnection, lngTransactionID, stTransaction, aspSetParams.ToArray(), aspConcatParams.ToArray());

        }

        /// <summary>
        /// Inserts intQty unsold rows, one per unit, each with its own TransactionAdditional
        /// location row, and returns them. A quantity of 0 or less, or an unknown product code,
        /// yields an empty list.
        /// </summary>
        public static List<Transaction> IncreaseStockByQty(SqlConnection scConnection, string strProductCode, int intQty, int intOperator, long lngLocationID, string strMachine, SqlTransaction stTransaction = null)
        {
            var lstTransactions = new List<Transaction>();
            long lngTransactionID;
            decimal decWeight;
            var datProductData = GetProductDataRow(scConnection, strProductCode, stTransaction);

            if (datProductData is object)
            {
                long lngProductBarcode = Conversions.ToLong(datProductData["fldProductEANBarcode"]);
                string strProductGrade = Conversions.ToString(datProductData["fldProductGrade"]);
                bool blnIsFresh = Conversions.ToBoolean(Operators.NotObject(datProductData["fldProductFrozen"]));
                string strPackageCode = Conversions.ToString(datProductData["fldProductPackage"]);
                int intExpiryOffset = GetProductExpiryOffset(scConnection, strProductCode, strPackageCode, blnIsFresh, stTransaction);
                var dtBestBefore = DateAndTime.DateAdd(DateInterval.Day, intExpiryOffset, DateAndTime.Now);
                float sngPrice = Conversions.ToSingle(datProductData["fldProductValue"]);
                long lngStateID = GetTransactionStateID(scConnection, "stock", stTransaction);
                // Each unit gets the product's fixed weight, or 0 when fldProductFixWeight is
                // NULL. IIf evaluates both branches before choosing, which is why the raw column
                // value is read even when it is NULL.
                decWeight = Conversions.ToDecimal(Interaction.IIf(datProductData.IsNull("fldProductFixWeight"), 0, RuntimeHelpers.GetObjectValue(datProductData["fldProductFixWeight"])));
                int loopTo = intQty;
                // The product lookup, expiry offset and state are computed once and reused for
                // every unit. Only the creation time, taken from DateAndTime.Now, is read again
                // for each row.
                for (int intCount = 1; intCount <= loopTo; intCount++)
                {
                    lngTransactionID = InsertTransaction(scConnection, strProductCode, strProductGrade, blnIsFresh, strPackageCode, DateAndTime.Now, intExpiryOffset, dtBestBefore, 1, decWeight, false, checked((short)intOperator), true, lngProductBarcode, lngStateID, false, strMachine, 0L, false, "", "", 0m, Conversions.ToDecimal(sngPrice), "", "", stTransaction);
                    InsertTransactionAdditional(scConnection, Guid.NewGuid(), Conversions.ToDecimal(lngTransactionID), Conversions.ToDecimal(lngLocationID), DateAndTime.Now, DateAndTime.Now, stTransaction);
                    // Every returned entry carries the same weight, the fixed weight found above.
                    lstTransactions.Add(new Transaction(lngTransactionID, decWeight));
                }
            }

            return lstTransactions;
        }

        /// <summary>
        /// Takes up to intQty unsold rows at the location through AvailableTransactions and marks
        /// each as sold, appending a stock-adjust note with the time and operator. Fewer rows than
        /// requested are handled silently, and the returned list shows which rows were marked.
        /// </summary>
        public static List<Transaction> DecreaseStockByQty(SqlConnection scConnection, string strProductCode, int intQty, int intOperator, long lngLocationID, SqlTransaction stTransaction = null)
        {
            List<Transaction> lstTransactions = AvailableTransactions(scConnection, strProductCode, lngLocationID, intQty, stTransaction);
            // The state written here is the one looked up as "stock", while the sold flag passed
            // below is true.
            long lngStateID = GetTransactionStateID(scConnection, "stock", stTransaction);
            // The affected row counts are not summed or checked; the returned list, not the update
            // results, tells the caller what was taken.
            foreach (var transaction in lstTransactions)
                AssignTransaction(scConnection, transaction.TransactionID, lngStateID, stTransaction, string.Format("Stock Adjust - {0: dd/MM/yyyy hh:mm:ss} by Operator ID: {1}", DateAndTime.Now, intOperator), null, null, null, true);

            return lstTransactions;
        }

    }

}
