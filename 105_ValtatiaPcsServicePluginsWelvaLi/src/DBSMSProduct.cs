/*
 * Reads and writes rows of the Product table through a caller-supplied SqlConnection, and works
 * out a product's selling price for a customer. Insert and the row-based Update bind each column
 * as a typed parameter, and GetDataRow loads exactly the columns that Update(DataRow) writes back,
 * so the two are meant to be used as a pair. The params Update builds its SET list from the names
 * of the parameters it receives. The scalar lookups read with a SqlDataReader, keep the value from
 * the last row read, and fall back to a default when nothing matches. GetPricingLogic builds a
 * price step by step on one UnitPrice cell, using GetProductSpecial, GetRetailPricing,
 * GetPriceLevel, GetPrice and a second connection for the PCS tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    // ==================================================
    // DBSMSProduct Class: CRUD operations and businuess methods for the 
    // "Product" table. 
    // ==================================================
    public class DBSMSProduct
    {
        #region "    CRUD Operations    "
        // ***** INSERT RECORD *****
        // Insert record into SQL database. Return new unique ID.
        internal static int Insert(SqlConnection scConnection, string strProductPLUCode, int intProductTypeID, string strProductDescription, int intProductPackagingID, decimal decProductPrice, decimal decPriceLvl1, decimal decPriceLvl2, decimal decPriceLvl3, decimal decPriceLvl4, decimal decPriceLvl5, decimal decPriceLvl6, decimal decPriceLvl7, decimal decPriceLvl8, decimal decPriceLvl9, decimal decPriceLvl10, decimal decPriceLvl11, decimal decPriceLvl12, decimal decPriceLvl13, decimal decPriceLvl14, decimal decPriceLvl15, decimal decPriceLvl16, decimal decPriceLvl17, decimal decPriceLvl18, decimal decPriceLvl19, decimal decPriceLvl20, bool blnProductInactive, bool blnProductWeightBased, long lngProductEANBarcode, string strCyhperType, short? shtCompanyTypeID, string strProductAccountingCode, int? intProductLocationID, bool? blnProductTax, decimal? decProductWeight, string strProductTypeOrder, short? shtSpecieCode, int? intProductAreaID, int? intProductGroupID, decimal? decProductCost, string strProductCustomText2, string strProductCustomText1, string strProductCustomerCode, bool? blnProductOrderWarn, string strProductBrandName, int? intUnitOfMeasureID, decimal? decProductCurrentQTY, decimal? decProductCurrentWeight, decimal? decPriceLvl21, decimal? decPriceLvl22, decimal? decPriceLvl23, decimal? decPriceLvl24, decimal? decPriceLvl25, decimal? decPriceLvl26, decimal? decPriceLvl27, decimal? decPriceLvl28, decimal? decPriceLvl29, decimal? decPriceLvl30, string strProductCustomText3, string strProductCustomText4, string strProductCustomText5, int? intPackSizeID, string strProductReplacementCode1, string strProductReplacementCode2, bool? blnProductIsSynch, DateTime? dtProductLastSyncBL, DateTime? dtProductLastSyncBN, DateTime? dtProductLastSyncFS, decimal? decProductMinPrice, string strProductGLCode, Guid? guidProductCategoryID, decimal? decProductFeightCost, bool? blnProductExcludeOrderSearch)
        {
            // Holds the identity value read back after the insert. Every failure inside the try is
            // rethrown as an ApplicationException, so when this method returns, the value came
            // from the SELECT @@Identity below.
            int intReturnVal = default;
            try
            {
                // The column list and the VALUES list pair up by position, so a column added to
                // one list must be added at the same position in the other. Each placeholder also
                // needs a matching Parameters.Add below. Parameters bind by name, so the order of
                // the Add calls does not have to follow the column order.
                string strSQL = "INSERT INTO [Product] ([ProductPLUCode], [ProductTypeID], [ProductDescription], [ProductPackagingID], [ProductPrice], [PriceLvl1], [PriceLvl2], [PriceLvl3], [PriceLvl4], [PriceLvl5], [PriceLvl6], [PriceLvl7], [PriceLvl8], [PriceLvl9], [PriceLvl10], [PriceLvl11], [PriceLvl12], [PriceLvl13], [PriceLvl14], [PriceLvl15], [PriceLvl16], [PriceLvl17], [PriceLvl18], [PriceLvl19], [PriceLvl20], [ProductInactive], [ProductWeightBased], [ProductEANBarcode], [CyhperType], [CompanyTypeID], [ProductAccountingCode], [ProductLocationID], [ProductTax], [ProductWeight], [ProductTypeOrder], [SpecieCode], [ProductAreaID], [ProductGroupID], [ProductCost], [ProductCustomText2], [ProductCustomText1], [ProductCustomerCode], [ProductOrderWarn], [ProductBrandName], [UnitOfMeasureID], [ProductCurrentQTY], [ProductCurrentWeight], [PriceLvl21], [PriceLvl22], [PriceLvl23], [PriceLvl24], [PriceLvl25], [PriceLvl26], [PriceLvl27], [PriceLvl28], [PriceLvl29], [PriceLvl30], [ProductCustomText3], [ProductCustomText4], [ProductCustomText5], [PackSizeID], [ProductReplacementCode1], [ProductReplacementCode2], [ProductIsSynch], [ProductLastSyncBL], [ProductLastSyncBN], [ProductLastSyncFS], [ProductMinPrice], [ProductGLCode], [ProductCategoryID], [ProductFeightCost], [ProductExcludeOrderSearch]) VALUES (@ProductPLUCode, @ProductTypeID, @ProductDescription, @ProductPackagingID, @ProductPrice, @PriceLvl1, @PriceLvl2, @PriceLvl3, @PriceLvl4, @PriceLvl5, @PriceLvl6, @PriceLvl7, @PriceLvl8, @PriceLvl9, @PriceLvl10, @PriceLvl11, @PriceLvl12, @PriceLvl13, @PriceLvl14, @PriceLvl15, @PriceLvl16, @PriceLvl17, @PriceLvl18, @PriceLvl19, @PriceLvl20, @ProductInactive, @ProductWeightBased, @ProductEANBarcode, @CyhperType, @CompanyTypeID, @ProductAccountingCode, @ProductLocationID, @ProductTax, @ProductWeight, @ProductTypeOrder, @SpecieCode, @ProductAreaID, @ProductGroupID, @ProductCost, @ProductCustomText2, @ProductCustomText1, @ProductCustomerCode, @ProductOrderWarn, @ProductBrandName, @UnitOfMeasureID, @ProductCurrentQTY, @ProductCurrentWeight, @PriceLvl21, @PriceLvl22, @PriceLvl23, @PriceLvl24, @PriceLvl25, @PriceLvl26, @PriceLvl27, @PriceLvl28, @PriceLvl29, @PriceLvl30, @ProductCustomText3, @ProductCustomText4, @ProductCustomText5, @PackSizeID, @ProductReplacementCode1, @ProductReplacementCode2, @ProductIsSynch, @ProductLastSyncBL, @ProductLastSyncBN, @ProductLastSyncFS, @ProductMinPrice, @ProductGLCode, @ProductCategoryID, @ProductFeightCost, @ProductExcludeOrderSearch)";
                // Only the command is disposed at the end of this block. The code never opens or
                // closes the connection, so the caller must hand in one that is already open.
                using (SqlCommand scCmd = new SqlCommand(strSQL, scConnection))
                {
                    // The arguments bound directly, down to the accounting code, are value types
                    // or strings with no null check. For the strings among them, a null argument
                    // leaves the parameter Value null, which SqlClient treats as not supplied, so
                    // the insert fails with an error that the catch wraps. Callers must pass real
                    // strings for the PLU code, description, CyhperType and accounting code.
                    scCmd.Parameters.Add("@ProductPLUCode", SqlDbType.NVarChar).Value = strProductPLUCode;
                    scCmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = intProductTypeID;
                    scCmd.Parameters.Add("@ProductDescription", SqlDbType.NVarChar).Value = strProductDescription;
                    scCmd.Parameters.Add("@ProductPackagingID", SqlDbType.Int).Value = intProductPackagingID;
                    // ProductPrice and PriceLvl1 to PriceLvl20 come from non-nullable decimals and
                    // are sent as SqlDbType.Money, so these columns always receive a value, 0
                    // included, and never NULL.
                    scCmd.Parameters.Add("@ProductPrice", SqlDbType.Money).Value = decProductPrice;
                    scCmd.Parameters.Add("@PriceLvl1", SqlDbType.Money).Value = decPriceLvl1;
                    scCmd.Parameters.Add("@PriceLvl2", SqlDbType.Money).Value = decPriceLvl2;
                    scCmd.Parameters.Add("@PriceLvl3", SqlDbType.Money).Value = decPriceLvl3;
                    scCmd.Parameters.Add("@PriceLvl4", SqlDbType.Money).Value = decPriceLvl4;
                    scCmd.Parameters.Add("@PriceLvl5", SqlDbType.Money).Value = decPriceLvl5;
                    scCmd.Parameters.Add("@PriceLvl6", SqlDbType.Money).Value = decPriceLvl6;
                    scCmd.Parameters.Add("@PriceLvl7", SqlDbType.Money).Value = decPriceLvl7;
                    scCmd.Parameters.Add("@PriceLvl8", SqlDbType.Money).Value = decPriceLvl8;
                    scCmd.Parameters.Add("@PriceLvl9", SqlDbType.Money).Value = decPriceLvl9;
                    scCmd.Parameters.Add("@PriceLvl10", SqlDbType.Money).Value = decPriceLvl10;
                    scCmd.Parameters.Add("@PriceLvl11", SqlDbType.Money).Value = decPriceLvl11;
                    scCmd.Parameters.Add("@PriceLvl12", SqlDbType.Money).Value = decPriceLvl12;
                    scCmd.Parameters.Add("@PriceLvl13", SqlDbType.Money).Value = decPriceLvl13;
                    scCmd.Parameters.Add("@PriceLvl14", SqlDbType.Money).Value = decPriceLvl14;
                    scCmd.Parameters.Add("@PriceLvl15", SqlDbType.Money).Value = decPriceLvl15;
                    scCmd.Parameters.Add("@PriceLvl16", SqlDbType.Money).Value = decPriceLvl16;
                    scCmd.Parameters.Add("@PriceLvl17", SqlDbType.Money).Value = decPriceLvl17;
                    scCmd.Parameters.Add("@PriceLvl18", SqlDbType.Money).Value = decPriceLvl18;
                    scCmd.Parameters.Add("@PriceLvl19", SqlDbType.Money).Value = decPriceLvl19;
                    scCmd.Parameters.Add("@PriceLvl20", SqlDbType.Money).Value = decPriceLvl20;
                    // Both flags are required booleans. Passing false stores 0 rather than NULL,
                    // unlike the nullable flags further down such as ProductTax or
                    // ProductOrderWarn.
                    scCmd.Parameters.Add("@ProductInactive", SqlDbType.Bit).Value = blnProductInactive;
                    scCmd.Parameters.Add("@ProductWeightBased", SqlDbType.Bit).Value = blnProductWeightBased;
                    // The barcode travels as a long into a BigInt parameter. The stored value is
                    // the number itself, so leading zeros on a printed barcode are not kept; for
                    // example 0012345 is stored as 12345.
                    scCmd.Parameters.Add("@ProductEANBarcode", SqlDbType.BigInt).Value = lngProductEANBarcode;
                    scCmd.Parameters.Add("@CyhperType", SqlDbType.NVarChar).Value = strCyhperType;
                    // From here on, each optional argument is either a nullable value type or a
                    // string that gets a null check. When absent it is bound as DBNull.Value, so
                    // the column receives SQL NULL instead of the parameter being treated as
                    // missing. Example: shtCompanyTypeID = null binds DBNull, while
                    // shtCompanyTypeID = 3 binds 3 as SmallInt.
                    if (!shtCompanyTypeID.HasValue)
                    {
                        scCmd.Parameters.Add("@CompanyTypeID", SqlDbType.SmallInt).Value = DBNull.Value;
                    }
                    else
                    {
                        // This branch runs only when HasValue is true, so assigning the nullable
                        // boxes its underlying short rather than a null.
                        scCmd.Parameters.Add("@CompanyTypeID", SqlDbType.SmallInt).Value = shtCompanyTypeID;
                    }
                    // The accounting code sits between the optional fields but has no null check,
                    // so it follows the same rule as the required strings above.
                    scCmd.Parameters.Add("@ProductAccountingCode", SqlDbType.NVarChar).Value = strProductAccountingCode;
                    if (!intProductLocationID.HasValue)
                    {
                        scCmd.Parameters.Add("@ProductLocationID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductLocationID", SqlDbType.Int).Value = intProductLocationID;
                    }
                    if (!blnProductTax.HasValue)
                    {
                        scCmd.Parameters.Add("@ProductTax", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductTax", SqlDbType.Bit).Value = blnProductTax;
                    }
                    // Weight is sent with SqlDbType.Money like the prices, not as Decimal.
                    // ProductCurrentQTY and ProductCurrentWeight further down are bound the same
                    // way.
                    if (!decProductWeight.HasValue)
                    {
                        scCmd.Parameters.Add("@ProductWeight", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductWeight", SqlDbType.Money).Value = decProductWeight;
                    }
                    // For strings, absence means a null reference only. An empty string is not
                    // null, so it is stored as an empty value rather than as NULL.
                    if (strProductTypeOrder == null)
                    {
                        scCmd.Parameters.Add("@ProductTypeOrder", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductTypeOrder", SqlDbType.NVarChar).Value = strProductTypeOrder;
                    }
                    if (!shtSpecieCode.HasValue)
                    {
                        scCmd.Parameters.Add("@SpecieCode", SqlDbType.SmallInt).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@SpecieCode", SqlDbType.SmallInt).Value = shtSpecieCode;
                    }
                    if (!intProductAreaID.HasValue)
                    {
                        scCmd.Parameters.Add("@ProductAreaID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductAreaID", SqlDbType.Int).Value = intProductAreaID;
                    }
                    if (!intProductGroupID.HasValue)
                    {
                        scCmd.Parameters.Add("@ProductGroupID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductGroupID", SqlDbType.Int).Value = intProductGroupID;
                    }
                    if (!decProductCost.HasValue)
                    {
                        scCmd.Parameters.Add("@ProductCost", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductCost", SqlDbType.Money).Value = decProductCost;
                    }
                    if (strProductCustomText2 == null)
                    {
                        scCmd.Parameters.Add("@ProductCustomText2", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductCustomText2", SqlDbType.NVarChar).Value = strProductCustomText2;
                    }
                    if (strProductCustomText1 == null)
                    {
                        scCmd.Parameters.Add("@ProductCustomText1", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductCustomText1", SqlDbType.NVarChar).Value = strProductCustomText1;
                    }
                    if (strProductCustomerCode == null)
                    {
                        scCmd.Parameters.Add("@ProductCustomerCode", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductCustomerCode", SqlDbType.NVarChar).Value = strProductCustomerCode;
                    }
                    if (!blnProductOrderWarn.HasValue)
                    {
                        scCmd.Parameters.Add("@ProductOrderWarn", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductOrderWarn", SqlDbType.Bit).Value = blnProductOrderWarn;
                    }
                    if (strProductBrandName == null)
                    {
                        scCmd.Parameters.Add("@ProductBrandName", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductBrandName", SqlDbType.NVarChar).Value = strProductBrandName;
                    }
                    if (!intUnitOfMeasureID.HasValue)
                    {
                        scCmd.Parameters.Add("@UnitOfMeasureID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@UnitOfMeasureID", SqlDbType.Int).Value = intUnitOfMeasureID;
                    }
                    if (!decProductCurrentQTY.HasValue)
                    {
                        scCmd.Parameters.Add("@ProductCurrentQTY", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductCurrentQTY", SqlDbType.Money).Value = decProductCurrentQTY;
                    }
                    if (!decProductCurrentWeight.HasValue)
                    {
                        scCmd.Parameters.Add("@ProductCurrentWeight", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductCurrentWeight", SqlDbType.Money).Value = decProductCurrentWeight;
                    }
                    // Price levels 21 to 30 are optional, unlike levels 1 to 20, which are always
                    // bound from non-nullable decimals. A null here stores NULL for that level
                    // alone and leaves the other levels unaffected.
                    if (!decPriceLvl21.HasValue)
                    {
                        scCmd.Parameters.Add("@PriceLvl21", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@PriceLvl21", SqlDbType.Money).Value = decPriceLvl21;
                    }
                    if (!decPriceLvl22.HasValue)
                    {
                        scCmd.Parameters.Add("@PriceLvl22", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@PriceLvl22", SqlDbType.Money).Value = decPriceLvl22;
                    }
                    if (!decPriceLvl23.HasValue)
                    {
                        scCmd.Parameters.Add("@PriceLvl23", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@PriceLvl23", SqlDbType.Money).Value = decPriceLvl23;
                    }
                    if (!decPriceLvl24.HasValue)
                    {
                        scCmd.Parameters.Add("@PriceLvl24", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@PriceLvl24", SqlDbType.Money).Value = decPriceLvl24;
                    }
                    if (!decPriceLvl25.HasValue)
                    {
                        scCmd.Parameters.Add("@PriceLvl25", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@PriceLvl25", SqlDbType.Money).Value = decPriceLvl25;
                    }
                    if (!decPriceLvl26.HasValue)
                    {
                        scCmd.Parameters.Add("@PriceLvl26", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@PriceLvl26", SqlDbType.Money).Value = decPriceLvl26;
                    }
                    if (!decPriceLvl27.HasValue)
                    {
                        scCmd.Parameters.Add("@PriceLvl27", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@PriceLvl27", SqlDbType.Money).Value = decPriceLvl27;
                    }
                    if (!decPriceLvl28.HasValue)
                    {
                        scCmd.Parameters.Add("@PriceLvl28", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@PriceLvl28", SqlDbType.Money).Value = decPriceLvl28;
                    }
                    if (!decPriceLvl29.HasValue)
                    {
                        scCmd.Parameters.Add("@PriceLvl29", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@PriceLvl29", SqlDbType.Money).Value = decPriceLvl29;
                    }
                    if (!decPriceLvl30.HasValue)
                    {
                        scCmd.Parameters.Add("@PriceLvl30", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@PriceLvl30", SqlDbType.Money).Value = decPriceLvl30;
                    }
                    if (strProductCustomText3 == null)
                    {
                        scCmd.Parameters.Add("@ProductCustomText3", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductCustomText3", SqlDbType.NVarChar).Value = strProductCustomText3;
                    }
                    if (strProductCustomText4 == null)
                    {
                        scCmd.Parameters.Add("@ProductCustomText4", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductCustomText4", SqlDbType.NVarChar).Value = strProductCustomText4;
                    }
                    if (strProductCustomText5 == null)
                    {
                        scCmd.Parameters.Add("@ProductCustomText5", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductCustomText5", SqlDbType.NVarChar).Value = strProductCustomText5;
                    }
                    // PackSizeID appears near the end of the column list even though the
                    // parameters are bound by name. Its position in the SQL text is what must line
                    // up with the VALUES list.
                    if (!intPackSizeID.HasValue)
                    {
                        scCmd.Parameters.Add("@PackSizeID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@PackSizeID", SqlDbType.Int).Value = intPackSizeID;
                    }
                    if (strProductReplacementCode1 == null)
                    {
                        scCmd.Parameters.Add("@ProductReplacementCode1", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductReplacementCode1", SqlDbType.NVarChar).Value = strProductReplacementCode1;
                    }
                    if (strProductReplacementCode2 == null)
                    {
                        scCmd.Parameters.Add("@ProductReplacementCode2", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductReplacementCode2", SqlDbType.NVarChar).Value = strProductReplacementCode2;
                    }
                    // The sync flag and the three last-sync timestamps below are independent. Any
                    // one of them can be NULL while the others carry values.
                    if (!blnProductIsSynch.HasValue)
                    {
                        scCmd.Parameters.Add("@ProductIsSynch", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductIsSynch", SqlDbType.Bit).Value = blnProductIsSynch;
                    }
                    if (!dtProductLastSyncBL.HasValue)
                    {
                        scCmd.Parameters.Add("@ProductLastSyncBL", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductLastSyncBL", SqlDbType.DateTime).Value = dtProductLastSyncBL;
                    }
                    if (!dtProductLastSyncBN.HasValue)
                    {
                        scCmd.Parameters.Add("@ProductLastSyncBN", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductLastSyncBN", SqlDbType.DateTime).Value = dtProductLastSyncBN;
                    }
                    if (!dtProductLastSyncFS.HasValue)
                    {
                        scCmd.Parameters.Add("@ProductLastSyncFS", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductLastSyncFS", SqlDbType.DateTime).Value = dtProductLastSyncFS;
                    }
                    // ProductMinPrice and ProductFeightCost are bound as SqlDbType.Decimal without
                    // a precision or scale on the parameter. SqlClient therefore takes the
                    // precision and scale from the decimal value passed in.
                    if (!decProductMinPrice.HasValue)
                    {
                        scCmd.Parameters.Add("@ProductMinPrice", SqlDbType.Decimal).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductMinPrice", SqlDbType.Decimal).Value = decProductMinPrice;
                    }
                    if (strProductGLCode == null)
                    {
                        scCmd.Parameters.Add("@ProductGLCode", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductGLCode", SqlDbType.NVarChar).Value = strProductGLCode;
                    }
                    // Only a null Guid becomes NULL. Guid.Empty has a value and is stored as the
                    // all-zero identifier.
                    if (!guidProductCategoryID.HasValue)
                    {
                        scCmd.Parameters.Add("@ProductCategoryID", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductCategoryID", SqlDbType.UniqueIdentifier).Value = guidProductCategoryID;
                    }
                    if (!decProductFeightCost.HasValue)
                    {
                        scCmd.Parameters.Add("@ProductFeightCost", SqlDbType.Decimal).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductFeightCost", SqlDbType.Decimal).Value = decProductFeightCost;
                    }
                    if (!blnProductExcludeOrderSearch.HasValue)
                    {
                        scCmd.Parameters.Add("@ProductExcludeOrderSearch", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCmd.Parameters.Add("@ProductExcludeOrderSearch", SqlDbType.Bit).Value = blnProductExcludeOrderSearch;
                    }
                    // Runs the INSERT on the caller's connection. The identity is read by a
                    // separate command right afterwards on the same connection, because @@Identity
                    // reports the last identity value generated in that session.
                    scCmd.ExecuteNonQuery();
                }
                // The returned scalar goes through Conversions.ToInteger. An identity value beyond
                // the int range would make this conversion throw, and the catch would wrap the
                // error.
                using (SqlCommand scCmd = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    // Execute the statement. Return the new ID.
                    intReturnVal = Conversions.ToInteger(scCmd.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                // Return an error message.
                throw new ApplicationException("DBSMSProduct.Insert: Error inserting record to table \"Product\": " + ex.Message, ex);
            }

            // Reached only after both commands have succeeded, so the value is the identity
            // reported for this insert.
            return intReturnVal;
        }




        // ***** UPDATE RECORD - SINGLE *****
        // Update one or more fields in an existing record. aspParams parameter receives
        // a variable-length list of SQL Parameters: Add as many parameters as are in the SQL statement.
        // Example of call from calling procedure/function:
        //
        // Basic:
        // DBSMSProducts.Update( System.Data.SqlClient.SqlConnection scExisting, intProductID, _
        //                        New SqlParameter("@ProductIsSynch", SqlDbType.Bit) With {.Value = True} )
        //
        // Multiple:
        // DBSMSProducts.Update( System.Data.SqlClient.SqlConnection scExisting, intProductID, _
        //                        New SqlParameter("@ProductIsSynch", SqlDbType.Bit) With {.Value = True}, _
        //                        New SqlParameter("@Field2", SqlDbType.SmallInt) With {.Value = 64},  _
        //                        New SqlParameter("@Field3", SqlDbType.NVarChar) With {.Value = "This is a string"} )
        //
        // NOTE: For SQL database fields that hold NULL, between the {curly brackets } declare this way: Value = DBNull.Value
        // NOTE: For string-type fields you must EXPLICITLY declare .SqlDbType.nVarChar, otherwise wilkl toss out Sql exception syntax error
        // NOTE: For money, decimal, numeric-type fields you must EXPLICITLY declare  .SqlDbType.Money, otherwise wilkl toss out Sql exception syntax error
        //  e.g, For money field set value to NULL: New SqlParameter("@Field4", SqlDbType.Money) With {.Value = DBNull.Value}
        internal static void Update(SqlConnection scConnection, int intProductID, params SqlParameter[] aspParams)
        {
            // Any exception here, including the one thrown for a parameter name without '@', is
            // caught below and rethrown as an ApplicationException. Its message starts with the
            // method name, and the original is kept as the inner exception.
            try
            {
                // Collects one "[Column] = @Column" fragment per supplied parameter, in the order
                // the caller passed them.
                List<string> lstFields = new List<string>();

                // Column names are derived from the parameter names, so each name must match a
                // Product column exactly apart from the leading '@'. Only names chosen by the
                // calling code end up in the SET text; the values themselves are never
                // concatenated and always travel as parameters.
                foreach (var parm in aspParams)
                {
                    // A name without the leading '@' would produce a SET fragment that refers to
                    // no declared variable. It is rejected before any SQL is built.
                    if (!parm.ParameterName.StartsWith("@"))
                    {
                        throw new ApplicationException("Parameter name missing leading '@'. Parameter: " + parm.ParameterName);
                    }
                    // Example: a parameter named @ProductIsSynch becomes "[ProductIsSynch] =
                    // @ProductIsSynch".
                    lstFields.Add("[" + parm.ParameterName.TrimStart(new char[] { '@' }) + "] = " + parm.ParameterName);
                }
                // With @A and @B passed, the statement reads UPDATE [Product] SET [A] = @A, [B] =
                // @B WHERE [ProductID] = @ProductID. With an empty params array the SET list is
                // empty, so SQL Server rejects the statement, and the error comes back through the
                // catch as an ApplicationException.
                var strSQL = "UPDATE [Product] SET " + string.Join(", ", lstFields.ToArray()) + " WHERE [ProductID] = @ProductID";

                using (SqlCommand scCmd = new SqlCommand(strSQL, scConnection))
                {
                    // This method adds @ProductID itself, so callers must not pass a parameter
                    // with that name. If they do, the variable is declared twice and the command
                    // fails.
                    scCmd.Parameters.Add("@ProductID", SqlDbType.Int).Value = intProductID;
                    // AddRange attaches the caller's own SqlParameter instances. Their SqlDbType,
                    // size and value are sent exactly as the caller set them, which is why the
                    // header notes ask for explicit NVarChar and Money types.
                    scCmd.Parameters.AddRange(aspParams);
                    // The count of affected rows is ignored. An intProductID that matches no
                    // record completes without any error.
                    scCmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Return an error message.
                throw new ApplicationException("DBSMSProduct.Update: Error updating record in table \"Product\": " + ex.Message, ex);
            }
        }



        // ***** UPDATE RECORD - RECORDSET *****
        // Update all fields in a valid .GetDataRow that includes a primary key.
        // Use this instead of _Update_ when you are batch-updating many fields.
        // Example of call:
        //    DBSMSProducts.Update(connection, drv.Row)               
        internal static void Update(SqlConnection scConnection, DataRow drRow)
        {
            // Each value is read from drRow by column name. The row must therefore carry ProductID
            // and every column in the SET list; a missing column makes the DataRow indexer throw
            // an ArgumentException, which the catch wraps.
            try
            {
                // This SET list covers the columns GetDataRow selects. ProductIsSynch, the
                // last-sync timestamps, ProductMinPrice, ProductGLCode, ProductCategoryID,
                // ProductFeightCost and ProductExcludeOrderSearch are not written, so they keep
                // their stored values.
                string strSQL = "UPDATE [Product] SET [ProductPLUCode] = @ProductPLUCode, [ProductTypeID] = @ProductTypeID, [ProductDescription] = @ProductDescription, [ProductPackagingID] = @ProductPackagingID, [ProductPrice] = @ProductPrice, [PriceLvl1] = @PriceLvl1, [PriceLvl2] = @PriceLvl2, [PriceLvl3] = @PriceLvl3, [PriceLvl4] = @PriceLvl4, [PriceLvl5] = @PriceLvl5, [PriceLvl6] = @PriceLvl6, [PriceLvl7] = @PriceLvl7, [PriceLvl8] = @PriceLvl8, [PriceLvl9] = @PriceLvl9, [PriceLvl10] = @PriceLvl10, [PriceLvl11] = @PriceLvl11, [PriceLvl12] = @PriceLvl12, [PriceLvl13] = @PriceLvl13, [PriceLvl14] = @PriceLvl14, [PriceLvl15] = @PriceLvl15, [PriceLvl16] = @PriceLvl16, [PriceLvl17] = @PriceLvl17, [PriceLvl18] = @PriceLvl18, [PriceLvl19] = @PriceLvl19, [PriceLvl20] = @PriceLvl20, [ProductInactive] = @ProductInactive, [ProductWeightBased] = @ProductWeightBased, [ProductEANBarcode] = @ProductEANBarcode, [CyhperType] = @CyhperType, [CompanyTypeID] = @CompanyTypeID, [ProductAccountingCode] = @ProductAccountingCode, [ProductLocationID] = @ProductLocationID, [ProductTax] = @ProductTax, [ProductWeight] = @ProductWeight, [ProductTypeOrder] = @ProductTypeOrder, [SpecieCode] = @SpecieCode, [ProductAreaID] = @ProductAreaID, [ProductGroupID] = @ProductGroupID, [ProductCost] = @ProductCost, [ProductCustomText2] = @ProductCustomText2, [ProductCustomText1] = @ProductCustomText1, [ProductCustomerCode] = @ProductCustomerCode, [ProductOrderWarn] = @ProductOrderWarn, [PackSizeID] = @PackSizeID, [UnitOfMeasureID] = @UnitOfMeasureID, [ProductBrandName] = @ProductBrandName, [ProductCurrentQTY] = @ProductCurrentQTY, [ProductCurrentWeight] = @ProductCurrentWeight, [PriceLvl21] = @PriceLvl21, [PriceLvl22] = @PriceLvl22, [PriceLvl23] = @PriceLvl23, [PriceLvl24] = @PriceLvl24, [PriceLvl25] = @PriceLvl25, [PriceLvl26] = @PriceLvl26, [PriceLvl27] = @PriceLvl27, [PriceLvl28] = @PriceLvl28, [PriceLvl29] = @PriceLvl29, [PriceLvl30] = @PriceLvl30, [ProductCustomText3] = @ProductCustomText3, [ProductCustomText4] = @ProductCustomText4, [ProductCustomText5] = @ProductCustomText5, [ProductReplacementCode1] = @ProductReplacementCode1, [ProductReplacementCode2] = @ProductReplacementCode2 WHERE [ProductID] = @ProductID";
                using (SqlCommand scCmd = new SqlCommand(strSQL, scConnection))
                {
                    // ProductID comes from the row too, so changing it in the row before calling
                    // this method makes the UPDATE target a different record. Cells are passed as
                    // objects: a DBNull cell becomes SQL NULL, and a cell holding a value is
                    // converted to the declared SqlDbType when the command runs.
                    scCmd.Parameters.Add("@ProductID", SqlDbType.Int).Value = drRow["ProductID"];
                    scCmd.Parameters.Add("@ProductPLUCode", SqlDbType.NVarChar).Value = drRow["ProductPLUCode"];
                    scCmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = drRow["ProductTypeID"];
                    scCmd.Parameters.Add("@ProductDescription", SqlDbType.NVarChar).Value = drRow["ProductDescription"];
                    scCmd.Parameters.Add("@ProductPackagingID", SqlDbType.Int).Value = drRow["ProductPackagingID"];
                    scCmd.Parameters.Add("@ProductPrice", SqlDbType.Money).Value = drRow["ProductPrice"];
                    scCmd.Parameters.Add("@PriceLvl1", SqlDbType.Money).Value = drRow["PriceLvl1"];
                    scCmd.Parameters.Add("@PriceLvl2", SqlDbType.Money).Value = drRow["PriceLvl2"];
                    scCmd.Parameters.Add("@PriceLvl3", SqlDbType.Money).Value = drRow["PriceLvl3"];
                    scCmd.Parameters.Add("@PriceLvl4", SqlDbType.Money).Value = drRow["PriceLvl4"];
                    scCmd.Parameters.Add("@PriceLvl5", SqlDbType.Money).Value = drRow["PriceLvl5"];
                    scCmd.Parameters.Add("@PriceLvl6", SqlDbType.Money).Value = drRow["PriceLvl6"];
                    scCmd.Parameters.Add("@PriceLvl7", SqlDbType.Money).Value = drRow["PriceLvl7"];
                    scCmd.Parameters.Add("@PriceLvl8", SqlDbType.Money).Value = drRow["PriceLvl8"];
                    scCmd.Parameters.Add("@PriceLvl9", SqlDbType.Money).Value = drRow["PriceLvl9"];
                    scCmd.Parameters.Add("@PriceLvl10", SqlDbType.Money).Value = drRow["PriceLvl10"];
                    scCmd.Parameters.Add("@PriceLvl11", SqlDbType.Money).Value = drRow["PriceLvl11"];
                    scCmd.Parameters.Add("@PriceLvl12", SqlDbType.Money).Value = drRow["PriceLvl12"];
                    scCmd.Parameters.Add("@PriceLvl13", SqlDbType.Money).Value = drRow["PriceLvl13"];
                    scCmd.Parameters.Add("@PriceLvl14", SqlDbType.Money).Value = drRow["PriceLvl14"];
                    scCmd.Parameters.Add("@PriceLvl15", SqlDbType.Money).Value = drRow["PriceLvl15"];
                    scCmd.Parameters.Add("@PriceLvl16", SqlDbType.Money).Value = drRow["PriceLvl16"];
                    scCmd.Parameters.Add("@PriceLvl17", SqlDbType.Money).Value = drRow["PriceLvl17"];
                    scCmd.Parameters.Add("@PriceLvl18", SqlDbType.Money).Value = drRow["PriceLvl18"];
                    scCmd.Parameters.Add("@PriceLvl19", SqlDbType.Money).Value = drRow["PriceLvl19"];
                    scCmd.Parameters.Add("@PriceLvl20", SqlDbType.Money).Value = drRow["PriceLvl20"];
                    scCmd.Parameters.Add("@ProductInactive", SqlDbType.Bit).Value = drRow["ProductInactive"];
                    scCmd.Parameters.Add("@ProductWeightBased", SqlDbType.Bit).Value = drRow["ProductWeightBased"];
                    scCmd.Parameters.Add("@ProductEANBarcode", SqlDbType.BigInt).Value = drRow["ProductEANBarcode"];
                    scCmd.Parameters.Add("@CyhperType", SqlDbType.NVarChar).Value = drRow["CyhperType"];
                    scCmd.Parameters.Add("@CompanyTypeID", SqlDbType.SmallInt).Value = drRow["CompanyTypeID"];
                    scCmd.Parameters.Add("@ProductAccountingCode", SqlDbType.NVarChar).Value = drRow["ProductAccountingCode"];
                    scCmd.Parameters.Add("@ProductLocationID", SqlDbType.Int).Value = drRow["ProductLocationID"];
                    scCmd.Parameters.Add("@ProductTax", SqlDbType.Bit).Value = drRow["ProductTax"];
                    scCmd.Parameters.Add("@ProductWeight", SqlDbType.Money).Value = drRow["ProductWeight"];
                    scCmd.Parameters.Add("@ProductTypeOrder", SqlDbType.NVarChar).Value = drRow["ProductTypeOrder"];
                    scCmd.Parameters.Add("@SpecieCode", SqlDbType.SmallInt).Value = drRow["SpecieCode"];
                    scCmd.Parameters.Add("@ProductAreaID", SqlDbType.Int).Value = drRow["ProductAreaID"];
                    scCmd.Parameters.Add("@ProductGroupID", SqlDbType.Int).Value = drRow["ProductGroupID"];
                    scCmd.Parameters.Add("@ProductCost", SqlDbType.Money).Value = drRow["ProductCost"];
                    scCmd.Parameters.Add("@ProductCustomText2", SqlDbType.NVarChar).Value = drRow["ProductCustomText2"];
                    scCmd.Parameters.Add("@ProductCustomText1", SqlDbType.NVarChar).Value = drRow["ProductCustomText1"];
                    scCmd.Parameters.Add("@ProductCustomerCode", SqlDbType.NVarChar).Value = drRow["ProductCustomerCode"];
                    scCmd.Parameters.Add("@ProductOrderWarn", SqlDbType.Bit).Value = drRow["ProductOrderWarn"];
                    scCmd.Parameters.Add("@PackSizeID", SqlDbType.Int).Value = drRow["PackSizeID"];
                    scCmd.Parameters.Add("@UnitOfMeasureID", SqlDbType.Int).Value = drRow["UnitOfMeasureID"];
                    scCmd.Parameters.Add("@ProductBrandName", SqlDbType.NVarChar).Value = drRow["ProductBrandName"];
                    scCmd.Parameters.Add("@ProductCurrentQTY", SqlDbType.Money).Value = drRow["ProductCurrentQTY"];
                    scCmd.Parameters.Add("@ProductCurrentWeight", SqlDbType.Money).Value = drRow["ProductCurrentWeight"];
                    scCmd.Parameters.Add("@PriceLvl21", SqlDbType.Money).Value = drRow["PriceLvl21"];
                    scCmd.Parameters.Add("@PriceLvl22", SqlDbType.Money).Value = drRow["PriceLvl22"];
                    scCmd.Parameters.Add("@PriceLvl23", SqlDbType.Money).Value = drRow["PriceLvl23"];
                    scCmd.Parameters.Add("@PriceLvl24", SqlDbType.Money).Value = drRow["PriceLvl24"];
                    scCmd.Parameters.Add("@PriceLvl25", SqlDbType.Money).Value = drRow["PriceLvl25"];
                    scCmd.Parameters.Add("@PriceLvl26", SqlDbType.Money).Value = drRow["PriceLvl26"];
                    scCmd.Parameters.Add("@PriceLvl27", SqlDbType.Money).Value = drRow["PriceLvl27"];
                    scCmd.Parameters.Add("@PriceLvl28", SqlDbType.Money).Value = drRow["PriceLvl28"];
                    scCmd.Parameters.Add("@PriceLvl29", SqlDbType.Money).Value = drRow["PriceLvl29"];
                    scCmd.Parameters.Add("@PriceLvl30", SqlDbType.Money).Value = drRow["PriceLvl30"];
                    scCmd.Parameters.Add("@ProductCustomText3", SqlDbType.NVarChar).Value = drRow["ProductCustomText3"];
                    scCmd.Parameters.Add("@ProductCustomText4", SqlDbType.NVarChar).Value = drRow["ProductCustomText4"];
                    scCmd.Parameters.Add("@ProductCustomText5", SqlDbType.NVarChar).Value = drRow["ProductCustomText5"];
                    scCmd.Parameters.Add("@ProductReplacementCode1", SqlDbType.NVarChar).Value = drRow["ProductReplacementCode1"];
                    scCmd.Parameters.Add("@ProductReplacementCode2", SqlDbType.NVarChar).Value = drRow["ProductReplacementCode2"];
                    // Runs one UPDATE keyed on ProductID and ignores the affected row count. A row
                    // whose ProductID no longer exists updates nothing and raises no error. The
                    // DataRow's own row state is left unchanged.
                    scCmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Return an error message.
                throw new ApplicationException("DBSMSProduct.Update: Error updating record in table \"Product\": " + ex.Message, ex);
            }
        }

        #endregion





        #region  "    OTHER BUSINESS METHODS    "

        /// <summary>
        /// Returns the ProductWeightBased flag for a PLU code, or false when no row matches. The
        /// code is compared with LIKE, so any % or _ in strProductCode act as wildcards, and
        /// several products may match. There is no try block here, so SQL errors reach the caller
        /// unwrapped.
        /// </summary>
        internal static bool IsWeightBased(SqlConnection cnn, string strProductCode)
        {
            string strSQL = "SELECT ProductWeightBased FROM Product WHERE (ProductPLUCode LIKE @ProductPLUCode)";
            SqlCommand objDB = new SqlCommand(strSQL, cnn);
            // AddWithValue infers NVarChar from the string. A null strProductCode leaves the
            // parameter without a value, so callers must pass a string.
            objDB.Parameters.AddWithValue("@ProductPLUCode", strProductCode);
            bool tempIsWeightBased = default;

            using (SqlDataReader myReader = objDB.ExecuteReader())
            {
                while (myReader.Read())
                {
                    // Each row read overwrites the result. When LIKE matches several products, the
                    // flag of the last row returned decides.
                    tempIsWeightBased = Conversions.ToBoolean(myReader[0]);
                }
                myReader.Close();
            }

            return tempIsWeightBased;
        }

        /// <summary>
        /// Returns active products whose ProductCustomText5 holds text that converts to a
        /// uniqueidentifier. The result is a DataTable named Products with the ID, PLU code,
        /// description, weight flag and that text column.
        /// </summary>
        internal static DataTable GetGAPProductTable(SqlConnection scConnection)
        {
            try
            {
                // TRY_CAST returns NULL instead of raising an error when the text does not
                // convert. Example: a row whose ProductCustomText5 is a GUID string is kept, while
                // one holding '12' or NULL is dropped. ProductInactive = 0 also leaves out
                // inactive products.
                string strSQL = "SELECT [ProductID], [ProductPLUCode], [ProductDescription], [ProductWeightBased], [ProductCustomText5] FROM [Product] WHERE [ProductInactive]=0 AND TRY_CAST([ProductCustomText5] AS UNIQUEIDENTIFIER) IS NOT NULL";

                using (SqlCommand scCmd = new SqlCommand(strSQL, scConnection))
                {
                    using (var dataAdapter = new SqlDataAdapter(scCmd))
                    {
                        var localProducts = new DataTable("Products");
                        // Fill opens the connection itself if it is closed and closes it again
                        // afterwards; if the connection is already open, it stays open. This makes
                        // the table getters the only methods here that work with a closed
                        // connection.
                        dataAdapter.Fill(localProducts);
                        return localProducts;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("DBSMSProduct.GetProductTable: Error retrieving data from table \"Products\": " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns every active product with its IDs, codes, description, base price, weight flag,
        /// ProductMarkProduction and ProductCustomText5. ProductMarkProduction is read here, but
        /// neither Insert nor the Update methods write it.
        /// </summary>
        internal static DataTable GetProductTable(SqlConnection scConnection)
        {
            try
            {
                string strSQL = "SELECT [ProductID], [ProductPLUCode], [ProductEANBarcode], [ProductDescription], [ProductPrice], [ProductWeightBased], [ProductMarkProduction], [ProductCustomText5]";
                // Each appended piece begins with a space, so the three fragments join into one
                // valid statement.
                strSQL += " FROM [Product]";
                strSQL += " WHERE [ProductInactive]=0";

                using (SqlCommand scCmd = new SqlCommand(strSQL, scConnection))
                {
                    using (var dataAdapter = new SqlDataAdapter(scCmd))
                    {
                        var localProducts = new DataTable("Products");
                        dataAdapter.Fill(localProducts);
                        return localProducts;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("DBSMSProduct.GetProductTable: Error retrieving data from table \"Products\": " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns active products whose species description is in lstSpecieNames.
        /// strOtherSQLFilters is appended to the statement text as given, so it must be SQL that
        /// can follow the WHERE conditions, for example text starting with AND or ORDER BY.
        /// </summary>
        internal static DataTable GetProductTableBySpecies(SqlConnection scConnection, List<string> lstSpecieNames, string strOtherSQLFilters = "")
        {
            try
            {
                // The INNER JOIN keeps only products whose SpecieCode has a matching SPECIE row.
                // Products with a NULL SpecieCode never appear, whatever filter is given.
                string strSQL = "SELECT [Product].[ProductID], [Product].[ProductPLUCode], [Product].[ProductEANBarcode], [Product].[ProductDescription], [Product].[ProductPrice], [Product].[ProductWeightBased] FROM [Product] INNER JOIN [SPECIE] ON [Product].[SpecieCode] = [SPECIE].[SpecieCode]";
                strSQL += " WHERE [Product].[ProductInactive]=0 ";
                // An empty list is replaced by a single empty string, so the IN list always has at
                // least one item; an empty IN () would be a syntax error. The query then matches
                // only species whose description is the empty string. A null lstSpecieNames throws
                // at Count, and the catch wraps the error.
                List<string> lstSpecieValues = lstSpecieNames.Count > 0 ? lstSpecieNames : new List<string> { "" };
                List<string> lstSpecieParams = new List<string>();
                // Builds one numbered placeholder per species. Example: ["Beef", "Lamb"] gives
                // @Specie0 and @Specie1, and the filter reads IN (@Specie0, @Specie1).
                for (int intIndex = 0; intIndex < lstSpecieValues.Count; intIndex++)
                {
                    lstSpecieParams.Add("@Specie" + intIndex.ToString());
                }
                strSQL += " AND [SPECIE].SpecieDescription IN (" + string.Join(", ", lstSpecieParams.ToArray()) + ")";
                // With the default empty filter, the statement just ends in a trailing space.
                strSQL += " " + strOtherSQLFilters;

                using (SqlCommand scCmd = new SqlCommand(strSQL, scConnection))
                {
                    // Values are bound in the same index order as the placeholders, so @SpecieN
                    // always receives lstSpecieValues[N]. A null entry in the list is sent as an
                    // empty string.
                    for (int intIndex = 0; intIndex < lstSpecieValues.Count; intIndex++)
                    {
                        scCmd.Parameters.AddWithValue(lstSpecieParams[intIndex], (object)lstSpecieValues[intIndex] ?? "");
                    }
                    using (var dataAdapter = new SqlDataAdapter(scCmd))
                    {
                        var localProducts = new DataTable("Products");
                        dataAdapter.Fill(localProducts);
                        return localProducts;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("DBSMSProduct.GetProductTableBySpecie: Error retrieving data from table \"Products\": " + ex.Message, ex);
            }
        }

        // ***** GET ROW - USE THIS TO CREATE RECORDSETS AND USE FOR UPDATE METHOD WITH RECORDSET *****
        internal static DataRow GetDataRow(SqlConnection scConnection, int intProductID)
        {
            // Stays null when no product has this ID. Callers must check for null before passing
            // the result to Update(DataRow).
            DataRow drReturnRow = null;

            try
            {
                // Selects ProductID plus exactly the columns that Update(DataRow) writes. A row
                // loaded here can be edited and handed back to that method without a
                // missing-column error.
                string strSQL = "SELECT [ProductID], [ProductPLUCode], [ProductTypeID], [ProductDescription], [ProductPackagingID], [ProductPrice], [PriceLvl1], [PriceLvl2], [PriceLvl3], [PriceLvl4], [PriceLvl5], [PriceLvl6], [PriceLvl7], [PriceLvl8], [PriceLvl9], [PriceLvl10], [PriceLvl11], [PriceLvl12], [PriceLvl13], [PriceLvl14], [PriceLvl15], [PriceLvl16], [PriceLvl17], [PriceLvl18], [PriceLvl19], [PriceLvl20], [ProductInactive], [ProductWeightBased], [ProductEANBarcode], [CyhperType], [CompanyTypeID], [ProductAccountingCode], [ProductLocationID], [ProductTax], [ProductWeight], [ProductTypeOrder], [SpecieCode], [ProductAreaID], [ProductGroupID], [ProductCost], [ProductCustomText2], [ProductCustomText1], [ProductCustomerCode], [ProductOrderWarn], [PackSizeID], [UnitOfMeasureID], [ProductBrandName], [ProductCurrentQTY], [ProductCurrentWeight], [PriceLvl21], [PriceLvl22], [PriceLvl23], [PriceLvl24], [PriceLvl25], [PriceLvl26], [PriceLvl27], [PriceLvl28], [PriceLvl29], [PriceLvl30], [ProductCustomText3], [ProductCustomText4], [ProductCustomText5], [ProductReplacementCode1], [ProductReplacementCode2] FROM [Product] WHERE [ProductID] = @ProductID";

                using (SqlCommand scCmd = new SqlCommand(strSQL, scConnection))
                {
                    scCmd.Parameters.AddWithValue("@ProductID", intProductID);
                    using (var dataAdapter = new SqlDataAdapter(scCmd))
                    {
                        // Disposing a DataTable does not clear its rows. The returned row keeps
                        // its values and its Table reference after this block ends.
                        using (var dsResult = new DataTable())
                        {
                            dataAdapter.Fill(dsResult);
                            if (dsResult.Rows.Count > 0)
                            {
                                // Only the first row is kept. ProductID is filtered with equality,
                                // so at most one record is expected.
                                drReturnRow = dsResult.Rows[0];
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Return an error message.
                throw new ApplicationException("DBSMSProduct.GetDataRow: Error retrieving data from table \"Product\": " + ex.Message, ex);
            }

            return drReturnRow;
        }

        /// <summary>
        /// Returns the ProductID for an exact PLU match (= rather than LIKE), or 0 when there is no
        /// match. GetIDByPLU runs the same query but returns -1 when nothing is found, so callers
        /// must test against the right not-found value. Inactive products are found as well,
        /// because there is no ProductInactive filter.
        /// </summary>
        internal static int GetID(SqlConnection SqlConnection, string strProductCode)
        {
            int intReturnValue = 0;
            string strSQL = "SELECT ProductID FROM Product WHERE (ProductPLUCode = @ProductPLUCode)";
            using (SqlCommand scCmd = new SqlCommand(strSQL, SqlConnection))
            {
                scCmd.Parameters.AddWithValue("@ProductPLUCode", strProductCode);
                using (SqlDataReader myReader = scCmd.ExecuteReader())
                {
                    while (myReader.Read())
                    {
                        // A NULL ID is skipped, so the result stays 0. If several rows share the
                        // PLU code, the last non-NULL ID read wins.
                        if (myReader[0] != DBNull.Value)
                        {
                            intReturnValue = Conversions.ToInteger(myReader[0]);
                        }
                    }
                    myReader.Close();
                }
            }

            return intReturnValue;
        }

        /// <summary>
        /// Returns the PLU code for a product ID, or an empty string when no row matches. The long
        /// ID is bound by AddWithValue as BigInt.
        /// </summary>
        internal static string GetPLUCode(SqlConnection cnn, long lngProductID)
        {
            string strSQL = "";
            string tempGetPLUCode = "";
            strSQL = "SELECT ProductPLUCode FROM Product WHERE (ProductID = @ProductID)";
            SqlCommand objDB = new SqlCommand(strSQL, cnn);
            objDB.Parameters.AddWithValue("@ProductID", lngProductID);
            using (SqlDataReader myReader = objDB.ExecuteReader())
            {
                while (myReader.Read())
                {
                    tempGetPLUCode = Conversions.ToString(myReader[0]);
                }

                myReader.Close();
            }

            return tempGetPLUCode;
        }

        /// <summary>
        /// Same pattern as GetPLUCode, for the description: the last row read wins, and an empty
        /// string means no match.
        /// </summary>
        internal static string GetProductDescription(SqlConnection cnn, long lngProductID)
        {
            string strSQL = "";
            string tempGetProductDescription = "";
            strSQL = "SELECT ProductDescription FROM Product WHERE (ProductID = @ProductID)";
            SqlCommand objDB = new SqlCommand(strSQL, cnn);
            objDB.Parameters.AddWithValue("@ProductID", lngProductID);
            using (SqlDataReader myReader = objDB.ExecuteReader())
            {
                while (myReader.Read())
                {
                    tempGetProductDescription = Conversions.ToString(myReader[0]);
                }

                myReader.Close();
            }

            return tempGetProductDescription;
        }

        /// <summary>
        /// Returns the ProductID for an exact PLU match, or -1 when none exists. Inactive products
        /// are included.
        /// </summary>
        internal static long GetIDByPLU(SqlConnection sqlConn, string strPLUCode)
        {
            string strSQL = "";
            long lngReturnVal = -1L;
            strSQL = "SELECT ProductID FROM Product WHERE (ProductPLUCode = @ProductPLUCode)";
            using (SqlCommand scCmd = new SqlCommand(strSQL, sqlConn))
            {
                scCmd.Parameters.AddWithValue("@ProductPLUCode", strPLUCode);
                using (SqlDataReader myReader = scCmd.ExecuteReader())
                {
                    while (myReader.Read())
                    {
                        // With duplicate PLU codes, the ID from the last row read is returned.
                        lngReturnVal = Conversions.ToLong(myReader[0]);
                    }
                    myReader.Close();
                }
            }

            return lngReturnVal;
        }

        /// <summary>
        /// Returns the ProductID for a barcode, or -1 when none matches. Insert binds
        /// ProductEANBarcode as BigInt, while this lookup sends the barcode as text through
        /// AddWithValue, so SQL Server converts between the two for the comparison. Any error from
        /// that comparison reaches the caller unwrapped.
        /// </summary>
        internal static long GetIDByBarcode(SqlConnection sqlConn, string strBarcode)
        {
            string strSQL = "";
            long lngReturnVal = -1L;
            strSQL = "SELECT ProductID FROM Product WHERE (ProductEANBarcode = @ProductEANBarcode)";
            using (SqlCommand scCmd = new SqlCommand(strSQL, sqlConn))
            {
                scCmd.Parameters.AddWithValue("@ProductEANBarcode", strBarcode);
                using (SqlDataReader myReader = scCmd.ExecuteReader())
                {
                    while (myReader.Read())
                    {
                        lngReturnVal = Conversions.ToLong(myReader[0]);
                    }
                    myReader.Close();
                }
            }

            return lngReturnVal;
        }

        /// <summary>
        /// Returns the ProductID whose ProductCustomerCode equals the given code, or -1 when none
        /// matches. With duplicate codes, the last row read wins.
        /// </summary>
        internal static long GetIDByProductCustomerCode(SqlConnection sqlConn, string strCustomerCode)
        {
            string strSQL = "";
            long lngReturnVal = -1L;
            strSQL = "SELECT ProductID FROM Product WHERE (ProductCustomerCode = @ProductCustomerCode)";
            using (SqlCommand scCmd = new SqlCommand(strSQL, sqlConn))
            {
                scCmd.Parameters.AddWithValue("@ProductCustomerCode", strCustomerCode);
                using (SqlDataReader myReader = scCmd.ExecuteReader())
                {
                    while (myReader.Read())
                    {
                        lngReturnVal = Conversions.ToLong(myReader[0]);
                    }
                    myReader.Close();
                }
            }

            return lngReturnVal;
        }

        /// <summary>
        /// Returns ProductTypeOrder for a product ID. The result is an empty string both when the
        /// product is missing and when the column is NULL, so the two cases cannot be told apart.
        /// </summary>
        internal static string GetProductTypeOrder(SqlConnection sqlConn, long lngProductID)
        {
            string strSQL = "";
            string strReturnVal = "";
            strSQL = "SELECT ProductTypeOrder FROM Product WHERE (ProductID = @ProductID)";
            using (SqlCommand scCmd = new SqlCommand(strSQL, sqlConn))
            {
                scCmd.Parameters.AddWithValue("@ProductID", lngProductID);
                using (SqlDataReader myReader = scCmd.ExecuteReader())
                {
                    while (myReader.Read())
                    {
                        if (myReader[0] != DBNull.Value)
                        {
                            strReturnVal = Conversions.ToString(myReader[0]);
                        }
                    }
                    myReader.Close();
                }
            }

            return strReturnVal;
        }

        // Returns the Product Special price if available, or returns 0
        internal static float GetProductSpecial(SqlConnection sqlConn, long lngCompanyID, long lngProductID, DateTime dteDate)
        {
            // The lookup runs in two passes. First it looks for an active special flagged
            // SpecialAllLevels that covers the date and lists the product, regardless of company.
            // Only if none is found does it look for an active special linked to lngCompanyID
            // through SpecialsCompany.
            string strSQL;
            DataSet dstTable;
            float fltReturnVal = 0.0f;
            try
            {
                // The date is formatted as yyyy-MM-dd and compared at midnight using style 102, so
                // dteDate's time of day is dropped. A special whose start is stored at midnight on
                // that day is included, but one starting later that same day is not. An end stored
                // at midnight on that day still includes it.
                strSQL = "SELECT Specials.*, SpecialsProducts.ProductID, SpecialsProducts.SpecialPrice FROM Specials INNER JOIN SpecialsProducts ON Specials.SpecialID = SpecialsProducts.SpecialID WHERE (Specials.SpecialStartDate <= CONVERT(DATETIME, '" + Strings.Format(dteDate, "yyyy-MM-dd") + " 00:00:00', 102)) AND (Specials.SpecialEndDate >= CONVERT(DATETIME, '" + Strings.Format(dteDate, "yyyy-MM-dd") + " 00:00:00', 102)) AND (SpecialsProducts.ProductID = " + Conversions.ToString(lngProductID) + ") AND (Specials.SpecialAllLevels = 1) AND (Specials.SpecialActive = 1)";
                using (SqlCommand myCommand = new SqlCommand(strSQL, sqlConn))
                {
                    // The adapter fills a table named tTable. The DataSet is new, so Tables[0] is
                    // that table.
                    var myDataAdapter = new System.Data.SqlClient.SqlDataAdapter(myCommand);
                    dstTable = new DataSet();
                    myDataAdapter.Fill(dstTable, "tTable");
                }
                // With several matching specials, the first row returned supplies the price. The
                // query has no ORDER BY, so SQL Server decides which row that is.
                if (dstTable.Tables[0].Rows.Count > 0)
                {
                    // SpecialPrice is converted to float, so the result carries about seven
                    // significant digits. For example, 12.34 comes back as the nearest float
                    // value, not exactly 12.34.
                    fltReturnVal = Conversions.ToSingle(dstTable.Tables[0].Rows[0]["SpecialPrice"]);
                }
                else
                {
                    // The company-specific pass adds a join to SpecialsCompany and drops the
                    // SpecialAllLevels condition. This is the only place lngCompanyID is used.
                    strSQL = "SELECT Specials.*, SpecialsProducts.ProductID, SpecialsProducts.SpecialPrice FROM Specials INNER JOIN SpecialsCompany ON Specials.SpecialID = SpecialsCompany.SpecialID INNER JOIN SpecialsProducts ON Specials.SpecialID = SpecialsProducts.SpecialID WHERE (Specials.SpecialStartDate <= CONVERT(DATETIME, '" + Strings.Format(dteDate, "yyyy-MM-dd") + " 00:00:00', 102)) AND (Specials.SpecialEndDate >= CONVERT(DATETIME, '" + Strings.Format(dteDate, "yyyy-MM-dd") + " 00:00:00', 102)) AND (SpecialsCompany.CompanyID = " + Conversions.ToString(lngCompanyID) + ") AND (SpecialsProducts.ProductID = " + Conversions.ToString(lngProductID) + ") AND (Specials.SpecialActive = 1)";
                    using (SqlCommand myCommand = new SqlCommand(strSQL, sqlConn))
                    {
                        var myDataAdapter = new System.Data.SqlClient.SqlDataAdapter(myCommand);
                        dstTable = new DataSet();
                        myDataAdapter.Fill(dstTable, "tTable");
                    }
                    if (dstTable.Tables[0].Rows.Count > 0)
                    {
                        fltReturnVal = Conversions.ToSingle(dstTable.Tables[0].Rows[0]["SpecialPrice"]);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("DBSMSProduct.GetProductSpecial Error: " + ex.Message, ex);
            }

            // 0 means that no special was found. A special whose price is stored as 0 cannot be
            // told apart from having none.
            return fltReturnVal;
        }

        /// <summary>
        /// Returns ProductCost for the ID, or 0 when the product is missing or its cost is NULL.
        /// With duplicate rows, the last non-NULL cost wins.
        /// </summary>
        internal static decimal GetCost(SqlConnection sqlConn, long lngProductID)
        {
            string strSQL;
            decimal tempGetCost;
            tempGetCost = 0.0m;
            strSQL = "SELECT ProductCost FROM Product WHERE (ProductID = @ProductID)";
            using (SqlCommand objDB = new SqlCommand(strSQL, sqlConn))
            {
                objDB.Parameters.AddWithValue("@ProductID", lngProductID);
                using (SqlDataReader myReader = objDB.ExecuteReader())
                {
                    while (myReader.Read())
                    {
                        if (myReader[0] != DBNull.Value)
                        {
                            tempGetCost = Conversions.ToDecimal(myReader[0]);
                        }
                    }
                    myReader.Close();
                }
            }

            return tempGetCost;
        }

        /// <summary>
        /// Returns ProductPrice for the ID, or 0 when the product is missing or the price is NULL.
        /// Inactive products are included. GetPricingLogic uses this as the level price when the
        /// customer has no price level.
        /// </summary>
        internal static decimal GetPrice(SqlConnection sqlConn, long lngProductID)
        {
            string strSQL;
            var tempGetPrice = default(decimal);
            strSQL = "SELECT ProductPrice FROM Product WHERE (ProductID = @ProductID)";
            var objDB = new SqlCommand(strSQL, sqlConn);
            objDB.Parameters.AddWithValue("@ProductID", lngProductID);
            var myReader = objDB.ExecuteReader();
            while (myReader.Read())
            {
                if (myReader[0] != DBNull.Value)
                {
                    tempGetPrice = Conversions.ToDecimal(myReader[0]);
                }
            }

            // The reader has to be closed before another command runs on the same connection,
            // unless that connection allows multiple active result sets. This Close call releases
            // it for the next query.
            myReader.Close();
            return tempGetPrice;
        }

        // Returns the Pricing Logic based on Weight Based, Specials, Customer (Group/Contract) Pricing and Product Pricing
        internal static decimal GetPricingLogic(SqlConnection sqlConn, SqlConnection sqlConn_PCS, long lngCustomerID, string strProductCode, DateTime dtmCheckoutDateTime)
        {
            // Stays 0 when the PLU code does not resolve to exactly one active product with all of
            // its joined lookup rows. A return of 0 therefore also means the product was not
            // found.
            decimal decReturnVal = default;
            DataSet dstTable;
            string strSQL, strCustomization;
            int intRowCount, intPriceLevel;
            DateTime dteCheckoutDate;
            string strZeroPricingOccurred;
            // Despite its name, this holds the column expression that becomes the UnitPrice column
            // of the query, not an error text.
            string strOutputError = "";
            // The price is built on the UnitPrice cell of the single result row, in this order:
            // level price, customization reset, customer exception, specials, the
            // OrderPricePriority steps, then the customization or price-level comparison, and
            // finally the zero-price fallback. Each step sees what the earlier steps wrote and may
            // overwrite it.
            try
            {
                // Only the date part is used for the checkout-date specials check. The time of day
                // is dropped here.
                dteCheckoutDate = dtmCheckoutDateTime.Date;
                // Holds the OrderAllowZeroPrice setting, which defaults to FALSE. Only the final
                // zero-price check reads it.
                strZeroPricingOccurred = DBSMSConfig.GetValue(sqlConn, "OrderAllowZeroPrice", "FALSE");
                // Read once and used by both customization checks. The rebate step reads the same
                // setting again on its own.
                strCustomization = DBSMSConfig.GetValue(sqlConn, "DefaultCustomerCustomization");
                // First determine if a customer is on a price level - if not assume it is the standard price - Pricelvl0
                intPriceLevel = DBSMSCompany.GetPriceLevel(sqlConn, lngCustomerID);
                // Level 0 selects the base ProductPrice column, and any other level N selects
                // PriceLvlN. Example: level 7 yields "Product.PriceLvl7 as UnitPrice". The level
                // must name an existing column; Insert writes PriceLvl1 to PriceLvl30.
                if (intPriceLevel == 0)
                {
                    strOutputError = "Product.ProductPrice";
                }
                else
                {
                    strOutputError = "Product.PriceLvl" + intPriceLevel.ToString();
                }
                // Default select SQL - will return Weight Based and Price Level fields that are applicable
                // Checks to see if Product is inactive in Company Types (Withdrawn/expired) - if it is an error is returned
                strSQL = "SELECT Product.ProductID, Product.ProductPLUCode, Product.ProductEANBarcode, Product.ProductDescription, " + strOutputError + " as UnitPrice, Product.ProductWeightBased, ProductType.ProductType, Product.ProductTypeOrder, ProductPackaging.ProductPackaging, Product.CyhperType, CompanyType.CompanyTypeDesc, ProductCustomText1, ProductCustomText2, Product.ProductCost FROM Product INNER JOIN Cypher ON Product.CyhperType = Cypher.CyhperType INNER JOIN CompanyType ON Product.CompanyTypeID = CompanyType.CompanyTypeID INNER JOIN ProductPackaging ON Product.ProductPackagingID = ProductPackaging.ProductPackagingID INNER JOIN ProductType ON Product.ProductTypeID = ProductType.ProductTypeID WHERE (Product.ProductPLUCode = @ProductPLUCode) AND (ProductInactive = 0)";
                using (SqlCommand myCommand = new SqlCommand(strSQL, sqlConn))
                {
                    // A null product code is sent as an empty string, so it can match only a
                    // product whose PLU code is empty.
                    myCommand.Parameters.AddWithValue("@ProductPLUCode", (object)strProductCode ?? "");
                    var myDataAdapter = new System.Data.SqlClient.SqlDataAdapter(myCommand);
                    dstTable = new DataSet();
                    myDataAdapter.Fill(dstTable, "tTransactions");
                }
                intRowCount = dstTable.Tables[0].Rows.Count;
                // Exactly one row is required. If there are no rows, or several rows share the PLU
                // code, all pricing is skipped and the method returns 0.
                if (intRowCount == 1)
                {
                    long intProductID = Conversions.ToLong(dstTable.Tables[0].Rows[0]["ProductID"]);
                    // For customizations priced from the PCS all Unit Prices start at 0 - the PCS pricing is applied further down
                    if (Operators.CompareString(Strings.LCase(strCustomization), Strings.LCase("Seasons"), false) == 0 | Operators.CompareString(Strings.LCase(strCustomization), Strings.LCase("Avon Valley Beef"), false) == 0)
                    {
                        dstTable.Tables[0].Rows[0]["UnitPrice"] = 0;
                    }

                    // Check for Special Pricing for Customers
                    decimal decCheckCost = DBSMSCompany.GetCompanyProductException(sqlConn, lngCustomerID, intProductID);
                    // A positive customer exception price replaces the level price outright, even
                    // when it is higher. Example: level price 10 and exception 12 give 12. A value
                    // of 0 or less means there is no exception.
                    if (decimal.Compare(decCheckCost, 0.0m) > 0)
                    {
                        dstTable.Tables[0].Rows[0]["UnitPrice"] = decCheckCost;
                    }
                    // Holds the special price found for this customer and product, or 0 when there
                    // is none. Both the specials comparison and the retail step read it.
                    float fltSpecials;
                    // With DefaultSpecialsCheckoutDate set to TRUE (the default, compared in upper
                    // case), specials are matched on the checkout date. Any other value matches
                    // them on the current time.
                    if (Operators.CompareString(Strings.UCase(DBSMSConfig.GetValue(sqlConn, "DefaultSpecialsCheckoutDate", "TRUE")), "TRUE", false) == 0)
                    {
                        fltSpecials = GetProductSpecial(sqlConn, lngCustomerID, intProductID, dteCheckoutDate);
                    }
                    else
                    {
                        fltSpecials = GetProductSpecial(sqlConn, lngCustomerID, intProductID, DateTime.Now);
                    }

                    // A positive special competes with the customer exception, and the lower of
                    // the two wins when both exist. Example: exception 9.50 and special 8.75 give
                    // 8.75; exception 8.00 and special 8.75 give 8.00. With no exception, the
                    // special replaces the level price even when it is higher.
                    if (fltSpecials > 0.0f)
                    {
                        if (decimal.Compare(decCheckCost, 0.0m) > 0)
                        {
                            // The exception is converted to float for this comparison. Whichever
                            // value wins is written to the cell in its own type.
                            if (fltSpecials < Conversions.ToSingle(decCheckCost))
                            {
                                dstTable.Tables[0].Rows[0]["UnitPrice"] = fltSpecials;
                            }
                            else
                            {
                                dstTable.Tables[0].Rows[0]["UnitPrice"] = decCheckCost;
                            }
                        }
                        else
                        {
                            dstTable.Tables[0].Rows[0]["UnitPrice"] = fltSpecials;
                        }
                    }

                    // Check Pricing Logic Workflow - i.e. Rebate/Retail etc
                    var localSplit = Strings.Split(DBSMSConfig.GetValue(sqlConn, "OrderPricePriority", "Rebate,Retail"), ",");
                    float fltPriceLevel;
                    // UBound gives the last index of the split array, and the loop bound is
                    // inclusive, so every entry is visited once.
                    int loopTo = Information.UBound(localSplit);
                    for (int intCounter = 0; intCounter <= loopTo; intCounter++)
                    {
                        // Lower-casing lets "Retail", "RETAIL" and "retail" select the same case.
                        string switchExpr = Strings.LCase(localSplit[intCounter]);

                        switch (switchExpr)
                        {
                            case "retail":
                                {
                                    // Retail Section - only executed if those options have been switched in the ConfigTable
                                    if (Operators.CompareString(Strings.UCase(DBSMSConfig.GetValue(sqlConn, "DefaultRetailReadyEnable")), "TRUE", false) == 0 & fltSpecials <= 0.0f & decimal.Compare(decCheckCost, 0.0m) <= 0)
                                    {
                                        DataSet dstPCS;
                                        // With DefaultRetailReadySpecialsOnly set to TRUE, only
                                        // PCS retail specials are considered. Otherwise the
                                        // customer's PCS retail level is applied first, and then
                                        // PCS retail specials are checked as well.
                                        if (Operators.CompareString(Strings.UCase(DBSMSConfig.GetValue(sqlConn, "DefaultRetailReadySpecialsOnly")), "TRUE", false) == 0)
                                        {
                                            // Check PCS for PCS Specials
                                            dstPCS = DBPCSProductRetailSpecial.GetPricingDataset(sqlConn_PCS, lngCustomerID, strProductCode, dteCheckoutDate);
                                            // Requires at least one row with a non-NULL first
                                            // column, and only the first row is consulted.
                                            if (dstPCS.Tables[0].Rows.Count > 0 && !Information.IsDBNull(RuntimeHelpers.GetObjectValue(dstPCS.Tables[0].Rows[0][0])))
                                            {
                                                // Date-dependent specials apply only inside their
                                                // start and end dates. Specials that are not
                                                // date-dependent always apply.
                                                if (Conversions.ToBoolean(dstPCS.Tables[0].Rows[0]["fldProductRetailSpecialDateDependent"]))
                                                {
                                                    // Check Date Based - uses the dteCheckoutDate from PCS
                                                    if (Operators.CompareString(Strings.UCase(DBSMSConfig.GetValue(sqlConn, "DefaultRetailReadySpecialsCheckOutDate")), "TRUE", false) == 0)
                                                    {
                                                        // Both bounds are inclusive. The checkout date sits
                                                        // at midnight, so an end date stored later on the
                                                        // same day still covers it, while a start stored
                                                        // later on that same day does not.
                                                        if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreaterEqual(dteCheckoutDate, dstPCS.Tables[0].Rows[0]["fldProductRetailSpecialStartDate"], false), Operators.CompareObjectLessEqual(dteCheckoutDate, dstPCS.Tables[0].Rows[0]["fldProductRetailSpecialEndDate"], false))))
                                                        {
                                                            dstTable.Tables[0].Rows[0]["UnitPrice"] = RuntimeHelpers.GetObjectValue(dstPCS.Tables[0].Rows[0]["fldProductRetailSpecialCost"]);
                                                        }
                                                    }
                                                    else if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreaterEqual(DateTime.Now, dstPCS.Tables[0].Rows[0]["fldProductRetailSpecialStartDate"], false), Operators.CompareObjectLessEqual(DateTime.Now, dstPCS.Tables[0].Rows[0]["fldProductRetailSpecialEndDate"], false))))
                                                    {
                                                        dstTable.Tables[0].Rows[0]["UnitPrice"] = RuntimeHelpers.GetObjectValue(dstPCS.Tables[0].Rows[0]["fldProductRetailSpecialCost"]);
                                                    }
                                                }
                                                else
                                                {
                                                    // PCS Retail Price regardless of Date
                                                    dstTable.Tables[0].Rows[0]["UnitPrice"] = RuntimeHelpers.GetObjectValue(dstPCS.Tables[0].Rows[0]["fldProductRetailSpecialCost"]);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Single quotes are doubled because the product code
                                            // is embedded as a literal in the SQL text sent to the
                                            // PCS database below. Example: O'BRIEN becomes
                                            // O''BRIEN.
                                            string strSafeProductCode = (strProductCode ?? "").Replace("'", "''");
                                            // Check PCS - regular PCS Product Retail (not specials), otherwise value is 0
                                            strSQL = "SELECT fldProductRetailCompanyID, fldProductRetailLevel, ProductRetailMargin, ProductRetailGroup FROM ProductRetail WHERE (fldProductRetailCompanyID = " + Conversions.ToString(lngCustomerID) + ")";
                                            dstPCS = PCSDBHelpers.ReturnSQLDatabaseTableDataset_PCS(sqlConn_PCS, strSQL);
                                            // A NULL or non-numeric level skips the level-pricing
                                            // part entirely and goes straight to the retail
                                            // specials check.
                                            if (dstPCS.Tables[0].Rows.Count > 0 && dstPCS.Tables[0].Rows[0]["fldProductRetailLevel"] != DBNull.Value && Versioned.IsNumeric(RuntimeHelpers.GetObjectValue(dstPCS.Tables[0].Rows[0]["fldProductRetailLevel"])))
                                            {
                                                // This reuses intPriceLevel, so the later
                                                // customization branch sees the PCS retail level
                                                // when it starts.
                                                intPriceLevel = Conversions.ToInteger(dstPCS.Tables[0].Rows[0]["fldProductRetailLevel"]);
                                                if (intPriceLevel >= 1 & intPriceLevel <= 10)
                                                {
                                                    // Levels 1 to 10 add fldPriceRetailPriceN, aliased
                                                    // as fldPriceRetailPrice; other levels select only
                                                    // the cost. Example: level 4 adds
                                                    // fldPriceRetailPrice4.
                                                    strSQL = "SELECT fldProductCode, fldProductDescription, fldPriceRetailCost, fldPriceRetailPrice" + Conversions.ToString(intPriceLevel) + " AS fldPriceRetailPrice From PRODUCT WHERE (fldProductCode = '" + strSafeProductCode + "')";
                                                }
                                                else
                                                {
                                                    strSQL = "SELECT fldProductCode, fldProductDescription, fldPriceRetailCost From PRODUCT WHERE (fldProductCode = '" + strSafeProductCode + "')";
                                                }

                                                var dstLiveRetailPrice = PCSDBHelpers.ReturnSQLDatabaseTableDataset_PCS(sqlConn_PCS, strSQL);
                                                if (intPriceLevel >= 1 & intPriceLevel <= 10)
                                                {
                                                    // UnitPrice takes fldPriceRetailCost from the first
                                                    // PCS PRODUCT row, and the aliased
                                                    // fldPriceRetailPrice column is not read. If PCS has
                                                    // no PRODUCT row for the code, Rows[0] throws and
                                                    // the catch turns the whole price lookup into an
                                                    // error.
                                                    dstTable.Tables[0].Rows[0]["UnitPrice"] = RuntimeHelpers.GetObjectValue(dstLiveRetailPrice.Tables[0].Rows[0]["fldPriceRetailCost"]);
                                                }
                                                // Add 0 value to use fldProductRetailLevel and ignore all specials/ pricing - basically use the fldPriceRetailCost directly
                                                else if (Operators.ConditionalCompareObjectEqual(dstPCS.Tables[0].Rows[0]["fldProductRetailLevel"], 0, false))
                                                {
                                                    dstTable.Tables[0].Rows[0]["UnitPrice"] = RuntimeHelpers.GetObjectValue(dstLiveRetailPrice.Tables[0].Rows[0]["fldPriceRetailCost"]);
                                                }
                                            }

                                            // Check PCS - product special - uses fldProductRetailSpecialCost as price
                                            strSQL = "SELECT * FROM ProductRetailSpecial WHERE (fldProductCode = '" + strSafeProductCode + "') AND (fldProductRetailSpecialCompanyID = " + Conversions.ToString(lngCustomerID) + ")";
                                            dstPCS = PCSDBHelpers.ReturnSQLDatabaseTableDataset_PCS(sqlConn_PCS, strSQL);
                                            if (dstPCS.Tables[0].Rows.Count > 0 && !Information.IsDBNull(RuntimeHelpers.GetObjectValue(dstPCS.Tables[0].Rows[0][0])))
                                            {
                                                if (Conversions.ToBoolean(dstPCS.Tables[0].Rows[0]["fldProductRetailSpecialDateDependent"]))
                                                {
                                                    // Date Based - uses DateTime.now
                                                    if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreaterEqual(DateTime.Now, dstPCS.Tables[0].Rows[0]["fldProductRetailSpecialStartDate"], false), Operators.CompareObjectLessEqual(DateTime.Now, dstPCS.Tables[0].Rows[0]["fldProductRetailSpecialEndDate"], false))))
                                                    {
                                                        dstTable.Tables[0].Rows[0]["UnitPrice"] = RuntimeHelpers.GetObjectValue(dstPCS.Tables[0].Rows[0]["fldProductRetailSpecialCost"]);
                                                    }
                                                }
                                                else
                                                {
                                                    // PCS Retail Price regardless of Date
                                                    dstTable.Tables[0].Rows[0]["UnitPrice"] = RuntimeHelpers.GetObjectValue(dstPCS.Tables[0].Rows[0]["fldProductRetailSpecialCost"]);
                                                }
                                            }
                                        }
                                    }

                                    break;
                                }

                            case "rebate":
                                {
                                    // Rebate
                                    // Add Temp Rebate to Selling Price
                                    float fltRebate = DBSMSCompany.GetCompanyRebate(sqlConn, lngCustomerID);
                                    // Captures the price before the rebate. The group-based branch
                                    // below starts from this value rather than from the rebated
                                    // one.
                                    float fltOld = Conversions.ToSingle(dstTable.Tables[0].Rows[0]["UnitPrice"]);
                                    if (fltRebate != 0.0f)
                                    {
                                        if (fltRebate > 0.0f)
                                        {
                                            // The multiplication works on the boxed cell value, so
                                            // the result keeps the numeric type that
                                            // Operators.MultiplyObject produces.
                                            dstTable.Tables[0].Rows[0]["UnitPrice"] = Operators.MultiplyObject(dstTable.Tables[0].Rows[0]["UnitPrice"], 100.0f / (100.0f - fltRebate));
                                        }

                                        if (fltRebate < 0.0f)
                                        {
                                            dstTable.Tables[0].Rows[0]["UnitPrice"] = Operators.DivideObject(Operators.MultiplyObject(dstTable.Tables[0].Rows[0]["UnitPrice"], 100.0f + fltRebate), 100);
                                        }
                                    }
                                    // Enable group based pricing for this customization
                                    if (Operators.CompareString(Strings.UCase(DBSMSConfig.GetValue(sqlConn, "DefaultCustomerCustomization")), "DBC", false) == 0)
                                    {
                                        // Applies only to customers whose Company.GroupID is 20
                                        // under the customization checked above. A NULL GroupID
                                        // skips the branch.
                                        var dbcResult = SMSDBHelpers.GetFieldFromTable(sqlConn, "GroupID", "Company", "CompanyID = " + Conversions.ToString(lngCustomerID));
                                        if (!Information.IsDBNull(RuntimeHelpers.GetObjectValue(dbcResult)) && Conversions.ToInteger(dbcResult) == 20)
                                        {
                                            dbcResult = SMSDBHelpers.GetFieldFromTable(sqlConn, "ProductCustomText5", "Product", "ProductID = " + Conversions.ToString(intProductID));
                                            // If ProductCustomText5 is numeric, it is added to the
                                            // pre-rebate price, and the sum is divided by (100 -
                                            // r) / 100. This replaces what the rebate step wrote.
                                            // Example: price 10, text 2 and r = 20 give (10 + 2) /
                                            // 0.8 = 15; at r = -20 the same inputs give 12 / 1.2 =
                                            // 10.
                                            if (!Information.IsDBNull(RuntimeHelpers.GetObjectValue(dbcResult)) && Versioned.IsNumeric(RuntimeHelpers.GetObjectValue(dbcResult)))
                                            {
                                                dstTable.Tables[0].Rows[0]["UnitPrice"] = (fltOld + Conversions.ToSingle(dbcResult)) / ((100.0f - fltRebate) / 100f);
                                            }
                                        }
                                    }

                                    break;
                                }

                            // Unknown step names in OrderPricePriority are ignored.
                            default:
                                {
                                    break;
                                }
                        }
                    }

                    // For the two named customizations, a PCS retail price and then an SMS retail
                    // pricing row compete with the working price. Any other customization goes
                    // instead to the optional price-level comparison below.
                    if (Operators.CompareString(Strings.LCase(strCustomization), Strings.LCase("Seasons"), false) == 0 | Operators.CompareString(Strings.LCase(strCustomization), Strings.LCase("Avon Valley Beef"), false) == 0)
                    {

                        // Get Pricing From PCS
                        intPriceLevel = DBPCSProductRetail.GetCompanyLevel(sqlConn_PCS, lngCustomerID);
                        var decLocalPrice = DBPCSProduct.GetRetailPrice(sqlConn_PCS, strProductCode, intPriceLevel);
                        // A positive PCS price wins when it is lower than the working price, or
                        // when the working price is 0. Example: working price 0 (from the reset at
                        // the start) and PCS 11.20 give 11.20; working price 10 and PCS 11.20
                        // leave 10.
                        if (decimal.Compare(decLocalPrice, 0.0m) > 0 && Conversions.ToBoolean(Operators.OrObject(Operators.CompareObjectLess(decLocalPrice, dstTable.Tables[0].Rows[0]["UnitPrice"], false), Operators.CompareObjectEqual(dstTable.Tables[0].Rows[0]["UnitPrice"], 0, false))))
                        {
                            dstTable.Tables[0].Rows[0]["UnitPrice"] = decLocalPrice;
                        }

                        // Get Pricing From SMS
                        if (intPriceLevel <= 0)
                        {
                            intPriceLevel = DBSMSCompany.GetPriceLevel(sqlConn, lngCustomerID);
                        }

                        if (intPriceLevel > 0)
                        {
                            // GetRetailPricing returns 0 on any failure, so a failed lookup leaves
                            // the price unchanged.
                            decimal decLocalPricing = GetRetailPricing(sqlConn, strProductCode, intPriceLevel);
                            decimal decLocalPriceToCheck = decLocalPricing;
                            // The candidate is compared with decLocalPrice, the PCS price, not
                            // with the working price. Example: PCS 10.00 and SMS 9.00 give 9.00.
                            // When the PCS price was 0, no positive SMS price passes the less-than
                            // test.
                            if (decimal.Compare(decLocalPriceToCheck, 0.0m) > 0 && decimal.Compare(decLocalPriceToCheck, decLocalPrice) < 0)
                            {
                                fltPriceLevel = Conversions.ToSingle(decLocalPriceToCheck);
                                decLocalPrice = decLocalPriceToCheck;
                                dstTable.Tables[0].Rows[0]["UnitPrice"] = fltPriceLevel;
                            }
                        }
                    }
                    // General Use default logic
                    else if (Operators.CompareString(Strings.UCase(DBSMSConfig.GetValue(sqlConn, "IncludePriceLevelInSpecial", "FALSE")), "TRUE", false) == 0)
                    {
                        // Price Level Specific Specials
                        intPriceLevel = DBSMSCompany.GetPriceLevel(sqlConn, lngCustomerID);
                        decimal decPriceLevel;
                        if (intPriceLevel > 0)
                        {
                            // GetPriceLevel matches the PLU code with LIKE, while GetPrice below
                            // works from the product ID already resolved.
                            decPriceLevel = GetPriceLevel(sqlConn, strProductCode, intPriceLevel);
                        }
                        else
                        {
                            // Product Price
                            decPriceLevel = GetPrice(sqlConn, intProductID);
                        }

                        decimal decpricelevelChk = decPriceLevel;
                        // Example: working price 12 and level price 10 give 10; working price 0
                        // and level price 10 give 10; a level price of 0 never replaces anything.
                        if (decimal.Compare(decpricelevelChk, 0.0m) > 0 && Conversions.ToBoolean(Operators.OrObject(Operators.CompareObjectLess(decpricelevelChk, dstTable.Tables[0].Rows[0]["UnitPrice"], false), Operators.CompareObjectEqual(dstTable.Tables[0].Rows[0]["UnitPrice"], 0, false))))
                        {
                            dstTable.Tables[0].Rows[0]["UnitPrice"] = decpricelevelChk;
                        }
                    }

                    // If the working price parses to 0 and OrderAllowZeroPrice is FALSE (any
                    // case), the product's base ProductPrice is used when it is positive. Any
                    // other setting value keeps the zero price.
                    if (decimal.Compare(GeneralMethods.ParseDecimal(RuntimeHelpers.GetObjectValue(dstTable.Tables[0].Rows[0]["UnitPrice"]), -1, 0.0m), 0.0m) == 0 && Operators.CompareString(Strings.UCase(strZeroPricingOccurred), "FALSE", false) == 0)
                    {
                        // Check a price exists in the Product Table
                        float fltProductPriceExists = Conversions.ToSingle(GeneralMethods.ConvertNullToZero(RuntimeHelpers.GetObjectValue(SMSDBHelpers.GetFieldFromTable(sqlConn, "ProductPrice", "Product", "ProductPLUCode = '" + Conversions.ToString(dstTable.Tables[0].Rows[0]["ProductPLUCode"]).Replace("'", "''") + "'"))));
                        if (fltProductPriceExists > 0.0f)
                        {
                            dstTable.Tables[0].Rows[0]["UnitPrice"] = fltProductPriceExists;
                        }
                    }

                    // Converts the final cell to decimal. Values written as floats by the specials
                    // or rebate steps carry their float rounding into the result.
                    decReturnVal = Conversions.ToDecimal(dstTable.Tables[0].Rows[0]["UnitPrice"]);
                }
            }
            catch (Exception ex)
            {
                // Every failure is rethrown with the method name and the original exception as
                // inner exception. This includes failures from the config reads and the PCS
                // queries.
                throw new ApplicationException("DBSMSProduct.GetPricingLogic Error: " + ex.Message, ex);
            }

            return decReturnVal;
        }

        // Gets the Retail Price based on company retailer level which replaces price level
        internal static decimal GetRetailPricing(SqlConnection sqlConn, string strProductCode, int intLevel)
        {
            // Returns 0 when no active row matches the code and level, when the cost is NULL, or
            // when any error occurs.
            string strSQL = default;
            decimal decPricing = default;
            try
            {
                // The concatenation puts ORDER BY right after the closing parenthesis with no
                // space, which T-SQL accepts. The ordering only groups equal code and level, so
                // among several active rows the last one read decides.
                strSQL = "SELECT ProductRetailPricingCost FROM ProductRetailPricing WHERE (fldProductCode = @fldProductCode) And (ProductRetailPricingLevel = @ProductRetailPricingLevel) AND (ProductRetailPricingActive = @ProductRetailPricingActive)" + "ORDER BY fldProductCode, ProductRetailPricingLevel";
                using (var objDB = new SqlCommand(strSQL, sqlConn))
                {
                    objDB.Parameters.AddWithValue("@fldProductCode", strProductCode);
                    objDB.Parameters.AddWithValue("@ProductRetailPricingLevel", intLevel);
                    // true is sent as a bit parameter, so only rows flagged active (1) match.
                    objDB.Parameters.AddWithValue("@ProductRetailPricingActive", true);
                    using (SqlDataReader myReader = objDB.ExecuteReader())
                    {
                        while (myReader.Read())
                        {
                            if (myReader[0] != DBNull.Value)
                            {
                                decPricing = Conversions.ToDecimal(myReader[0]);
                            }
                        }

                        myReader.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing table or a failed query, is recorded in the VB
                // project error state, cleared again and dropped. Callers get 0, or a value read
                // before the failure, instead of an error.
                ProjectData.SetProjectError(ex);
                Exception err = ex;
                ProjectData.ClearProjectError();
            }

            return decPricing;
        }

        // Gets price level pricing for product and company
        internal static decimal GetPriceLevel(SqlConnection sqlConn, string strSPLUCode, int intLevel)
        {
            string strSQL;
            var tempGetPriceLevel = default(decimal);
            // intLevel is pasted into the column name. Example: 5 reads PriceLvl5, while 0 names
            // PriceLvl0 rather than ProductPrice, which is why GetPricingLogic calls GetPrice for
            // level 0 instead.
            strSQL = "SELECT PriceLvl" + Conversions.ToString(intLevel) + " FROM Product WHERE (ProductPLUCode LIKE @ProductPLUCode)";
            using (SqlCommand scCmd = new SqlCommand(strSQL, sqlConn))
            {
                // The PLU code is compared with LIKE, so any % or _ in it act as wildcards.
                scCmd.Parameters.AddWithValue("@ProductPLUCode", strSPLUCode);
                using (SqlDataReader myReader = scCmd.ExecuteReader())
                {
                    while (myReader.Read())
                    {
                        if (myReader[0] != DBNull.Value)
                        {
                            tempGetPriceLevel = Conversions.ToDecimal(myReader[0]);
                        }
                    }
                    myReader.Close();
                }
            }

            return tempGetPriceLevel;
        }

        #endregion
    }

}
