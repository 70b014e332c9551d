/*
 * Builds and runs SQL Server commands against the [Product] table and turns result rows into
 * DbPcsProduct objects. CreateSelect and CreateCount assemble query text from optional WHERE
 * fragments, sort terms and a row limit. They attach caller-made parameters, typically built with
 * CreateParam, and the class's SQLTIMEOUT. CreateInsert prepares an INSERT whose parameters are
 * typed but have no values yet. The LoadFrom methods then execute such a command, in sync or async
 * form, and return a scalar, the first row or all rows, handing each row read to the DbPcsProduct
 * reader constructor. Commands are bound to the caller's connection and optional transaction,
 * which the caller opens and owns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Threading.Tasks;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;

namespace Valtatia.SMSOrders
{
    internal partial class DbPcsProduct : INotifyPropertyChanged
    {
        /// <summary>
        /// Declared to satisfy INotifyPropertyChanged; listeners subscribe here to hear of property
        /// changes on a product.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Runs the command and returns the first column of the first row, as ADO.NET's
        /// ExecuteScalar does. That is null when the query yields no rows and DBNull.Value when
        /// that cell is SQL NULL, so callers test for both before converting. A CreateCount command
        /// fits here, its COUNT(*) coming back as a boxed int.
        /// </summary>
        protected async static Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            // ConfigureAwait(false) lets the await resume on a pool thread rather than the
            // caller's context; the boxed value is passed through unconverted.
            return await scCommand.ExecuteScalarAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Executes a query and materialises at most one product: the first row read, or null when
        /// the result set is empty. Any further rows are ignored, so which row is "first" depends
        /// on the WHERE fragments, ORDER BY terms or a limit of 1 given to CreateSelect. Runs
        /// synchronously and blocks the calling thread; the command's connection must already be
        /// open.
        /// </summary>
        protected static DbPcsProduct LoadFromCommand(SqlCommand scCommand)
        {
            DbPcsProduct result = null;
            // The reader is opened here and owned by this method. It is closed in the finally
            // block and disposed by the using, so it never outlives the call, even if building the
            // object throws.
            using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
            {
                try
                {
                    // Read advances to the first row and returns false on an empty result, leaving
                    // result null.
                    if (sqlDataReader.Read())
                    {
                        // The constructor receives the reader positioned on the current row and
                        // builds the object from it.
                        result = new DbPcsProduct(sqlDataReader);
                    }
                }
                finally
                {
                    sqlDataReader.Close();
                }
            }
            // Null rather than an exception signals that no row matched.
            return result;
        }

        /// <summary>
        /// Async twin of LoadFromCommand with the same contract: the first row as a DbPcsProduct,
        /// or null when no row comes back. Both ExecuteReaderAsync and ReadAsync are awaited with
        /// ConfigureAwait(false), so the rest of the method does not resume on a caller's UI
        /// context. This also keeps a caller that blocks on the returned task from waiting on its
        /// own context here. The row constructor runs synchronously on whatever thread the await
        /// resumed on.
        /// </summary>
        protected async static Task<DbPcsProduct> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbPcsProduct result = null;
            using (SqlDataReader sdrReader = await scCommand.ExecuteReaderAsync().ConfigureAwait(false))
            {
                try
                {
                    // ReadAsync yields false on an empty result, leaving result null; only one row
                    // is ever read.
                    if (await sdrReader.ReadAsync().ConfigureAwait(false))
                    {
                        result = new DbPcsProduct(sdrReader);
                    }
                }
                finally
                {
                    // Close runs even when ReadAsync or the constructor throws. Without multiple
                    // active result sets, an open reader blocks other commands on the connection,
                    // so freeing it here before the exception propagates matters.
                    sdrReader.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Executes a query and builds one DbPcsProduct per row, in the order the server returns
        /// them. That order is only defined when the command carries an ORDER BY from
        /// CreateSelect's astrSort. An empty result gives an empty list, never null, so callers can
        /// enumerate without a check. The whole result is held in memory at once; WHERE fragments
        /// or intLimit bound its size.
        /// </summary>
        protected static List<DbPcsProduct> LoadFromCommandList(SqlCommand scCommand)
        {
            List<DbPcsProduct> list = new List<DbPcsProduct>();
            using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
            {
                try
                {
                    while (sqlDataReader.Read())
                    {
                        // Each iteration reuses the same reader, now on the next row; anything
                        // kept from the reader has to be copied before the next Read moves it on.
                        list.Add(new DbPcsProduct(sqlDataReader));
                    }
                }
                finally
                {
                    sqlDataReader.Close();
                }
            }
            return list;
        }

        /// <summary>
        /// Async form of LoadFromCommandList with the same row order and the same empty-list result
        /// for no rows. Each ReadAsync is awaited, so the calling thread is not blocked while rows
        /// stream in. No cancellation token reaches ExecuteReaderAsync or ReadAsync, so a running
        /// read cannot be cancelled through this method.
        /// </summary>
        protected async static Task<List<DbPcsProduct>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            List<DbPcsProduct> list = new List<DbPcsProduct>();
            using (SqlDataReader sdrReader = await scCommand.ExecuteReaderAsync().ConfigureAwait(false))
            {
                try
                {
                    while (await sdrReader.ReadAsync().ConfigureAwait(false))
                    {
                        list.Add(new DbPcsProduct(sdrReader));
                    }
                }
                finally
                {
                    // Closing in finally also covers a failure partway through the rows; the
                    // partly filled list is dropped because the exception leaves before the
                    // return.
                    sdrReader.Close();
                }
            }
            return list;
        }

        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            return new SqlParameter(strName, sdtType)
            {
                Value = objValue
            };
        }

        /// <summary>
        /// Builds a COUNT(*) query over [Product] with the same WHERE rules as CreateSelect, for
        /// use with LoadFromScalarAsync. The command is returned unexecuted: the caller runs and
        /// disposes it, and its connection must be open by then.
        /// </summary>
        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string cmdText = "SELECT COUNT(*)\r\nFROM [Product]";
            // Null and empty arrays both mean no filter, so every row is counted.
            if (astrWhere != null && astrWhere.Length > 0)
            {
                // Each fragment is wrapped in its own parentheses and joined with AND, so an OR
                // inside one fragment cannot bind to its neighbours. Example: {"[fldProductActive]
                // = 1", "[fldProductCode] = @a OR [fldProductCode] = @b"} gives WHERE
                // ([fldProductActive] = 1) AND ([fldProductCode] = @a OR [fldProductCode] = @b).
                // Fragments go into the SQL text verbatim; values reach the server only through
                // aspParams.
                cmdText = cmdText + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }
            // A transaction passed here has to belong to scConnection. SqlClient rejects a command
            // run on a connection that has an open local transaction when the command's
            // Transaction is not set.
            SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
            // CommandTimeout is in seconds; the class-wide SQLTIMEOUT applies to every command
            // built in this class.
            sqlCommand.CommandTimeout = SQLTIMEOUT;
            if (aspParams != null && aspParams.Length > 0)
            {
                // A SqlParameter can sit in only one command's collection at a time, and AddRange
                // throws if one is still held by another command. So one parameter array cannot
                // back a count and a select simultaneously; each command needs fresh parameter
                // objects.
                sqlCommand.Parameters.AddRange(aspParams);
            }
            return sqlCommand;
        }

        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Convenience overload: -1 as intLimit means no TOP clause, so every matching row is
            // returned.
            return DbPcsProduct.CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        /// <summary>
        /// Assembles, in this order: SELECT with an optional TOP, the fixed column list, FROM
        /// [Product], the WHERE fragments and the ORDER BY terms. Example: intLimit 10, astrWhere
        /// {"[fldProductActive] = 1"} and astrSort {"[fldProductDescription]"} give SELECT TOP (10)
        /// [fldProductCode], ... FROM [Product] WHERE ([fldProductActive] = 1) ORDER BY
        /// [fldProductDescription]. The command's results are what the LoadFrom methods hand to the
        /// row constructor.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string text;
            // Any negative limit drops TOP; 0 is not special and yields TOP (0), which returns no
            // rows.
            if (intLimit < 0)
            {
                // Plain SELECT with no limit; the trailing space separates it from the first
                // column name.
                text = "SELECT ";
            }
            else
            {
                // The limit is written into the text rather than passed as a parameter; as a
                // non-negative int it contributes only digits, e.g. 25 gives "SELECT TOP (25) ".
                text = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
            }
            // The column list names the same columns, in the same order, as the INSERT in
            // CreateInsert, so the two lists and the insert's parameters have to be kept in step
            // when a column is added.
            text += "[fldProductCode], [fldProductEANBarcode], [fldProductGeneralStatement], [fldProductDescription], [fldProductFixWeight], [fldProductMinWeight], [fldProductMaxWeight], [fldProductMSAGrade], [fldProductHungStyle], [fldMSAGrillGradeID], [fldMSACornGradeID], [fldMSARoastGradeID], [fldMSAStirFryGradeID], [fldMSASlowCookGradeID], [fldMSAThinSliceGradeID], [fldProductActive], [fldProductEnterPieces], [fldProductPrice], [fldProductUseExpiry], [fldProductTareWeight], [fldProductTypeID], [fldProductTax], [fldProductWeightBase], [fldSpecieCode], [fldProductPackage], [fldProductGrade], [fldProductAccountingCode], [fldProductMinLevel], [fldProductValue], [fldProductLevel], [fldProductPieces], [fldProductMinLevel2], [fldProductMaxLevel], [fldProductLevelDays], [fldProductLevelDays2], [fldProductLastPrint], [fldProductTriger], [fldProductLastWarning], [fldProductMaxLevel2], [fldProductLevelWeight], [fldProductCounter], [fldProductShelfSize], [fldProductPicked], [fldProductLocationID], [fldProductCustCode], [fldProductNonInventory], [fldProductPackets], [fldProductPacked], [fldProductPackedWeight], [fldProductNutritionAllergens], [fldProductNutritionIngredients], [fldProductNutritionPotassium], [fldProductNutritionSodium], [fldProductNutritionSugars], [fldProductNutritionCarbTotal], [fldProductNutritionFat], [fldProductNutritionFatTotal], [fldProductNutritionProtein], [fldProductNutritionEnergy], [fldProductNutritionSize], [fldProductNutritionServes], [fldProductCategoryID], [fldProductCustom1], [fldProductCustom2], [fldProductCustom3], [fldProductCustomText1], [fldProductCustomText2], [fldProductRetailReadyPackage], [fldPriceRetailCost], [fldPriceRetailPrice1], [fldPriceRetailPrice2], [fldPriceRetailPrice3], [fldPriceRetailPrice4], [fldPriceRetailPrice5], [fldPriceRetailPrice6], [fldProductRetailReadyDescription], [fldProductPickedTarget], [fldProductPickedTargetWeight], [fldProductRetailReadyFixWeight], [fldProductPiecesDependent], [fldPriceRetailPrice7], [fldPriceRetailPrice8], [fldPriceRetailPrice9], [fldPriceRetailPrice10], [fldProductHideReplenishment], [fldProductWarningDays], [fldMSAShabuShabuGradeID], [fldMSAYakinikuGradeID], [fldProductFrozen], [fldProductExport], [fldProductCustom4], [fldProductCustom5], [ProductIsSynch], [ProductLabel], [ProductPrice2], [ProductPosForeColor], [ProductPosBackColor], [ProductPosSortOrder], [ProductMinPrice], [PosAllowDiscount], [IgnoreVariableMeasure], [ProductGLCode], [fldMSARoastCombiOvenGradeID], [fldMSASousVideDicedGradeID], [fldMSARoastCold2GradeID], [fldMSARoastCold10GradeID], [fldModifiedDate]" + "\r\nFROM [Product]";
            if (astrWhere != null && astrWhere.Length > 0)
            {
                // Same AND-joined, parenthesised form as CreateCount, so a count and a select
                // built from one astrWhere array match the same rows.
                text = text + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }
            if (astrSort != null && astrSort.Length > 0)
            {
                // Terms are joined with commas and may carry ASC or DESC, e.g.
                // {"[fldProductDescription]", "[fldProductCode] DESC"}. Without sort terms, SQL
                // Server returns rows, and picks the TOP rows, in no guaranteed order.
                text = text + "\r\nORDER BY " + string.Join(", ", astrSort);
            }
            SqlCommand sqlCommand = new SqlCommand(text, scConnection, stTransaction);
            sqlCommand.CommandTimeout = SQLTIMEOUT;
            if (aspParams != null && aspParams.Length > 0)
            {
                sqlCommand.Parameters.AddRange(aspParams);
            }
            return sqlCommand;
        }

        /// <summary>
        /// Prepares the INSERT for one [Product] row: every column gets a named parameter with its
        /// SQL type but no value. The caller fills each Value, using DBNull.Value for NULL, before
        /// executing; one left unset is reported by SqlClient as not supplied. Binding is by name,
        /// so each placeholder pairs with the parameter of the same name whatever its position. The
        /// command can be executed again for further rows after resetting the values, on the same
        /// connection and transaction.
        /// </summary>
        private static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The column list and the VALUES placeholders line up one-to-one, each placeholder
            // being the column name prefixed with @.
            string cmdText = "INSERT INTO [Product] ([fldProductCode], [fldProductEANBarcode], [fldProductGeneralStatement], [fldProductDescription], [fldProductFixWeight], [fldProductMinWeight], [fldProductMaxWeight], [fldProductMSAGrade], [fldProductHungStyle], [fldMSAGrillGradeID], [fldMSACornGradeID], [fldMSARoastGradeID], [fldMSAStirFryGradeID], [fldMSASlowCookGradeID], [fldMSAThinSliceGradeID], [fldProductActive], [fldProductEnterPieces], [fldProductPrice], [fldProductUseExpiry], [fldProductTareWeight], [fldProductTypeID], [fldProductTax], [fldProductWeightBase], [fldSpecieCode], [fldProductPackage], [fldProductGrade], [fldProductAccountingCode], [fldProductMinLevel], [fldProductValue], [fldProductLevel], [fldProductPieces], [fldProductMinLevel2], [fldProductMaxLevel], [fldProductLevelDays], [fldProductLevelDays2], [fldProductLastPrint], [fldProductTriger], [fldProductLastWarning], [fldProductMaxLevel2], [fldProductLevelWeight], [fldProductCounter], [fldProductShelfSize], [fldProductPicked], [fldProductLocationID], [fldProductCustCode], [fldProductNonInventory], [fldProductPackets], [fldProductPacked], [fldProductPackedWeight], [fldProductNutritionAllergens], [fldProductNutritionIngredients], [fldProductNutritionPotassium], [fldProductNutritionSodium], [fldProductNutritionSugars], [fldProductNutritionCarbTotal], [fldProductNutritionFat], [fldProductNutritionFatTotal], [fldProductNutritionProtein], [fldProductNutritionEnergy], [fldProductNutritionSize], [fldProductNutritionServes], [fldProductCategoryID], [fldProductCustom1], [fldProductCustom2], [fldProductCustom3], [fldProductCustomText1], [fldProductCustomText2], [fldProductRetailReadyPackage], [fldPriceRetailCost], [fldPriceRetailPrice1], [fldPriceRetailPrice2], [fldPriceRetailPrice3], [fldPriceRetailPrice4], [fldPriceRetailPrice5], [fldPriceRetailPrice6], [fldProductRetailReadyDescription], [fldProductPickedTarget], [fldProductPickedTargetWeight], [fldProductRetailReadyFixWeight], [fldProductPiecesDependent], [fldPriceRetailPrice7], [fldPriceRetailPrice8], [fldPriceRetailPrice9], [fldPriceRetailPrice10], [fldProductHideReplenishment], [fldProductWarningDays], [fldMSAShabuShabuGradeID], [fldMSAYakinikuGradeID], [fldProductFrozen], [fldProductExport], [fldProductCustom4], [fldProductCustom5], [ProductIsSynch], [ProductLabel], [ProductPrice2], [ProductPosForeColor], [ProductPosBackColor], [ProductPosSortOrder], [ProductMinPrice], [PosAllowDiscount], [IgnoreVariableMeasure], [ProductGLCode], [fldMSARoastCombiOvenGradeID], [fldMSASousVideDicedGradeID], [fldMSARoastCold2GradeID], [fldMSARoastCold10GradeID], [fldModifiedDate])\r\nVALUES (@fldProductCode, @fldProductEANBarcode, @fldProductGeneralStatement, @fldProductDescription, @fldProductFixWeight, @fldProductMinWeight, @fldProductMaxWeight, @fldProductMSAGrade, @fldProductHungStyle, @fldMSAGrillGradeID, @fldMSACornGradeID, @fldMSARoastGradeID, @fldMSAStirFryGradeID, @fldMSASlowCookGradeID, @fldMSAThinSliceGradeID, @fldProductActive, @fldProductEnterPieces, @fldProductPrice, @fldProductUseExpiry, @fldProductTareWeight, @fldProductTypeID, @fldProductTax, @fldProductWeightBase, @fldSpecieCode, @fldProductPackage, @fldProductGrade, @fldProductAccountingCode, @fldProductMinLevel, @fldProductValue, @fldProductLevel, @fldProductPieces, @fldProductMinLevel2, @fldProductMaxLevel, @fldProductLevelDays, @fldProductLevelDays2, @fldProductLastPrint, @fldProductTriger, @fldProductLastWarning, @fldProductMaxLevel2, @fldProductLevelWeight, @fldProductCounter, @fldProductShelfSize, @fldProductPicked, @fldProductLocationID, @fldProductCustCode, @fldProductNonInventory, @fldProductPackets, @fldProductPacked, @fldProductPackedWeight, @fldProductNutritionAllergens, @fldProductNutritionIngredients, @fldProductNutritionPotassium, @fldProductNutritionSodium, @fldProductNutritionSugars, @fldProductNutritionCarbTotal, @fldProductNutritionFat, @fldProductNutritionFatTotal, @fldProductNutritionProtein, @fldProductNutritionEnergy, @fldProductNutritionSize, @fldProductNutritionServes, @fldProductCategoryID, @fldProductCustom1, @fldProductCustom2, @fldProductCustom3, @fldProductCustomText1, @fldProductCustomText2, @fldProductRetailReadyPackage, @fldPriceRetailCost, @fldPriceRetailPrice1, @fldPriceRetailPrice2, @fldPriceRetailPrice3, @fldPriceRetailPrice4, @fldPriceRetailPrice5, @fldPriceRetailPrice6, @fldProductRetailReadyDescription, @fldProductPickedTarget, @fldProductPickedTargetWeight, @fldProductRetailReadyFixWeight, @fldProductPiecesDependent, @fldPriceRetailPrice7, @fldPriceRetailPrice8, @fldPriceRetailPrice9, @fldPriceRetailPrice10, @fldProductHideReplenishment, @fldProductWarningDays, @fldMSAShabuShabuGradeID, @fldMSAYakinikuGradeID, @fldProductFrozen, @fldProductExport, @fldProductCustom4, @fldProductCustom5, @ProductIsSynch, @ProductLabel, @ProductPrice2, @ProductPosForeColor, @ProductPosBackColor, @ProductPosSortOrder, @ProductMinPrice, @PosAllowDiscount, @IgnoreVariableMeasure, @ProductGLCode, @fldMSARoastCombiOvenGradeID, @fldMSASousVideDicedGradeID, @fldMSARoastCold2GradeID, @fldMSARoastCold10GradeID, @fldModifiedDate)";
            // The collection initializer calls Parameters.Add(name, type) for each pair. No Size
            // is given, so NVarChar and Char lengths come from the values assigned before
            // execution.
            return new SqlCommand(cmdText, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters = {
                    {
                        "@fldProductCode",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldProductEANBarcode",
                        SqlDbType.BigInt
                    },
                    {
                        "@fldProductGeneralStatement",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldProductDescription",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldProductFixWeight",
                        SqlDbType.Money
                    },
                    {
                        "@fldProductMinWeight",
                        SqlDbType.Money
                    },
                    {
                        "@fldProductMaxWeight",
                        SqlDbType.Money
                    },
                    {
                        "@fldProductMSAGrade",
                        SqlDbType.SmallInt
                    },
                    {
                        "@fldProductHungStyle",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldMSAGrillGradeID",
                        SqlDbType.BigInt
                    },
                    {
                        "@fldMSACornGradeID",
                        SqlDbType.BigInt
                    },
                    {
                        "@fldMSARoastGradeID",
                        SqlDbType.BigInt
                    },
                    {
                        "@fldMSAStirFryGradeID",
                        SqlDbType.BigInt
                    },
                    {
                        "@fldMSASlowCookGradeID",
                        SqlDbType.BigInt
                    },
                    {
                        "@fldMSAThinSliceGradeID",
                        SqlDbType.BigInt
                    },
                    {
                        "@fldProductActive",
                        SqlDbType.Bit
                    },
                    {
                        "@fldProductEnterPieces",
                        SqlDbType.Bit
                    },
                    {
                        "@fldProductPrice",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductUseExpiry",
                        SqlDbType.Bit
                    },
                    {
                        "@fldProductTareWeight",
                        SqlDbType.Money
                    },
                    {
                        "@fldProductTypeID",
                        SqlDbType.Int
                    },
                    {
                        "@fldProductTax",
                        SqlDbType.Bit
                    },
                    {
                        "@fldProductWeightBase",
                        SqlDbType.Bit
                    },
                    {
                        "@fldSpecieCode",
                        SqlDbType.SmallInt
                    },
                    {
                        "@fldProductPackage",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldProductGrade",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldProductAccountingCode",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldProductMinLevel",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductValue",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductLevel",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductPieces",
                        SqlDbType.Int
                    },
                    {
                        "@fldProductMinLevel2",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductMaxLevel",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductLevelDays",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldProductLevelDays2",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldProductLastPrint",
                        SqlDbType.DateTime
                    },
                    {
                        "@fldProductTriger",
                        SqlDbType.Bit
                    },
                    {
                        "@fldProductLastWarning",
                        SqlDbType.DateTime
                    },
                    {
                        "@fldProductMaxLevel2",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductLevelWeight",
                        SqlDbType.Money
                    },
                    {
                        "@fldProductCounter",
                        SqlDbType.Bit
                    },
                    {
                        "@fldProductShelfSize",
                        SqlDbType.Int
                    },
                    {
                        "@fldProductPicked",
                        SqlDbType.Int
                    },
                    {
                        "@fldProductLocationID",
                        SqlDbType.BigInt
                    },
                    {
                        "@fldProductCustCode",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldProductNonInventory",
                        SqlDbType.Bit
                    },
                    {
                        "@fldProductPackets",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductPacked",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductPackedWeight",
                        SqlDbType.Money
                    },
                    {
                        "@fldProductNutritionAllergens",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldProductNutritionIngredients",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldProductNutritionPotassium",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductNutritionSodium",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductNutritionSugars",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductNutritionCarbTotal",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductNutritionFat",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductNutritionFatTotal",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductNutritionProtein",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductNutritionEnergy",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductNutritionSize",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductNutritionServes",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductCategoryID",
                        SqlDbType.BigInt
                    },
                    {
                        "@fldProductCustom1",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldProductCustom2",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldProductCustom3",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldProductCustomText1",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldProductCustomText2",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldProductRetailReadyPackage",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldPriceRetailCost",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldPriceRetailPrice1",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldPriceRetailPrice2",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldPriceRetailPrice3",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldPriceRetailPrice4",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldPriceRetailPrice5",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldPriceRetailPrice6",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductRetailReadyDescription",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldProductPickedTarget",
                        SqlDbType.Int
                    },
                    {
                        "@fldProductPickedTargetWeight",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductRetailReadyFixWeight",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductPiecesDependent",
                        SqlDbType.Bit
                    },
                    {
                        "@fldPriceRetailPrice7",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldPriceRetailPrice8",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldPriceRetailPrice9",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldPriceRetailPrice10",
                        SqlDbType.SmallMoney
                    },
                    {
                        "@fldProductHideReplenishment",
                        SqlDbType.Bit
                    },
                    {
                        "@fldProductWarningDays",
                        SqlDbType.Int
                    },
                    {
                        "@fldMSAShabuShabuGradeID",
                        SqlDbType.BigInt
                    },
                    {
                        "@fldMSAYakinikuGradeID",
                        SqlDbType.BigInt
                    },
                    {
                        "@fldProductFrozen",
                        SqlDbType.Bit
                    },
                    {
                        "@fldProductExport",
                        SqlDbType.Bit
                    },
                    {
                        "@fldProductCustom4",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldProductCustom5",
                        SqlDbType.NVarChar
                    },
                    {
                        "@ProductIsSynch",
                        SqlDbType.Bit
                    },
                    {
                        "@ProductLabel",
                        SqlDbType.NVarChar
                    },
                    {
                        "@ProductPrice2",
                        SqlDbType.Decimal
                    },
                    {
                        "@ProductPosForeColor",
                        SqlDbType.Char
                    },
                    {
                        "@ProductPosBackColor",
                        SqlDbType.Char
                    },
                    {
                        "@ProductPosSortOrder",
                        SqlDbType.Int
                    },
                    {
                        "@ProductMinPrice",
                        SqlDbType.Decimal
                    },
                    {
                        "@PosAllowDiscount",
                        SqlDbType.Bit
                    },
                    {
                        "@IgnoreVariableMeasure",
                        SqlDbType.Bit
                    },
                    {
                        "@ProductGLCode",
                        SqlDbType.NVarChar
                    },
                    {
                        "@fldMSARoastCombiOvenGradeID",
                        SqlDbType.Int
                    },
                    {
                        "@fldMSASousVideDicedGradeID",
                        SqlDbType.Int
                    },
                    {
                        "@fldMSARoastCold2GradeID",
                        SqlDbType.Int
                    },
                    {
                        "@fldMSARoastCold10GradeID",
                        SqlDbType.Int
                    },
                    {
                        "@fldModifiedDate",
                        SqlDbType.DateTime
                    }
                }
            };
        }
    }
}
