/*
 * Imports a list of Model.Product records into the PCS product tables. The constructor keeps a PCS
 * and an SMS connection string. InsertPCSProducts opens one PCS connection and loads the existing
 * Product and ProductAdditional rows into memory. It then resolves shared defaults once, and for
 * each product derives prices, barcode and flags before inserting or updating Product,
 * ProductAdditional and ProductExpiry rows. Rows it inserts are appended to the in-memory tables,
 * so a code repeated in the list takes the update path. Two static helpers run a SELECT on a
 * caller's open connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class PCSDBHelpers
    {
        /// <summary>
        /// Used for every read and write in InsertPCSProducts.
        /// </summary>
        private string m_strConnectionString_PCS;
        /// <summary>
        /// Used only to read the abbreviation table that maps order-type codes to full names.
        /// </summary>
        private string m_strConnectionString_SMS;

        public PCSDBHelpers(string strPCSConnection, string strSMSConnection)
        {
            m_strConnectionString_PCS = "";
            m_strConnectionString_SMS = "";
            m_strConnectionString_PCS = strPCSConnection;
            m_strConnectionString_SMS = strSMSConnection;
        }
        #region InsertPCSProducts

        /// <summary>
        /// The default strings are lookup keys resolved against PCS once before the loop. Specie
        /// and category are then looked up again per product from the department names. The
        /// connection is opened and closed inside this method.
        /// </summary>
        public void InsertPCSProducts(List<Model.Product> lstProducts, string strDefaultSpecieCode = "N/A", string strDefaultGradeCode = "N/A", string strDefaultGradeDesc = "N/A", string strDefaultPackageDesc = "Bulk Pack", string strDefaultProductType = "Retail", string strDefaultProductCategory = "N/A")
        {
            //Process PLU file and update PCS
            string strProductCode = "";
            // Locals that are never reassigned in the loop pass their initial values to
            // DBPCSProduct.Insert as defaults for every new product. Those that vary per product
            // are reassigned on every pass, so no value carries over from the previous product.
            long lngProductEANBarcode = 0;
            string strProductGeneralStatement = "";
            string strProductDescription = "";
            decimal decProductMultiUnitBuyOrder = 0;
            decimal decProductMultiUnitBuyBase = 0;
            decimal decProductDefaultTareWeight = 0;
            short intProductPrintingLabelsSize = 0;
            string strProductSupplierCode = "";
            long lngProductLastGoodsReceivedGRNID = 0;
            long lngProductLastGoodsReceivedGRNLineID = 0;
            long lngProductLastGoodsIssuedGINID = 0;
            long lngProductLastGoodsIssuedGINLineID = 0;
            long lngProductLastGoodsReceivedCreditID = 0;
            long lngProductLastGoodsIssuedCreditID = 0;
            bool blnProductActive = true;
            bool blnProductReprint = false;
            decimal decProductPrice = 0;
            bool blnProductNoEmail = true;
            decimal decProductTareWeight = 0;
            int? intProductTypeID = null;
            bool blnProductSaleable = false;
            bool blnProductWeightBase = false;
            short intProductSpecieID = 0;
            string strProductPackageID = "N/A";
            string strProductGradeID = "N/A";
            string strProductAccountingCode = "";
            decimal decProductMarkup = 0;
            decimal decProductValue = 0;
            decimal decProductStock = 0;
            int intProductProductionDaysOffset = 0;
            decimal decProductCasePack = 0;
            decimal decProductUnderWeight = 0;
            // Both timestamps are taken once when the method starts, so every product inserted in
            // this call gets the same time.
            DateTime dtAvailDate = DateTime.Now;
            bool blnProductIsInPromotion = false;
            DateTime dtProductLastModified = DateTime.Now;
            string strProductCustom1 = "";
            string strProductCustom2 = "";
            decimal decProductCustom3 = 0;
            decimal decProductTargetStock = 0;
            bool blnProductCustom4 = false;
            int intProductCustom5 = 0;
            int intProductSize = 0;

            long lngProductLocationID = 0;
            string strProductCustCode = "";

            bool blnProductScaleRequired = false;
            decimal decProductDefaultWeight = 0;
            decimal decProductMaxDefaultWeight = 0;

            string strProductLongDescription1 = "";
            string strProductLongDescription2 = "";

            decimal decProductDefaultTemperatureMin = 0;
            decimal decProductDefaultTemperatureMax = 0;
            decimal decProductAvgLabourUnitsPerHour = 0;
            decimal decProductMaxLabourUnitsPerHour = 0;
            decimal decProductPreboneLabourCost = 0;
            decimal decProductBoneInLabourCost = 0;
            decimal decProductTrimPercentage = 0;
            decimal decProductCostPerKgExcChr = 0;
            decimal decProductChr = 0;
            decimal decProductProcessedPrice = 0;

            long lngProductCategoryID = 0;
            decimal decProductByProductPercentage = 0;
            long lngProductClientID = 0;
            long lngProductColourScoreRangeID = 0;
            bool blnProductFrozen = false;
            bool blnProductHasRTO = false;
            int intProductAssembly = 0;
            bool blnProductIsRTO = false;

            decimal decProductWeightAccountabilityFactor = 0;
            decimal decProductResultAccountabilityWeight = 0;
            decimal decProductResultAccountabilityWeightVariance = 0;
            decimal decProductLabourCostPerSecond = 0;
            bool blnProductSystemOnly = false;
            decimal decProductAvgTimePerUnitInSeconds = 0;
            decimal decProductMaxTimePerUnitInSeconds = 0;
            int intProductCustom8 = 0;
            string strProductBusinessModel = "";
            string strProductGovernment = "";

            decimal decProductAvgDrawHubPressureBar = 0;
            decimal decProductAvgDrawHubPressureBarVariance = 0;
            decimal decProductAvgClearanceForSleevePressureMm = 0;
            decimal decProductMaxDrawHubPressureBar = 0;
            decimal decProductMaxClearanceForSleevePressureMm = 0;
            decimal decProductMachineCostPerSecond = 0;
            decimal decProductAssemblyTimeInSeconds = 0;

            bool blnProductHeaterTrace = false;
            // This initial value is always overwritten with false inside the loop before use.
            bool blnProductTraceable = true;
            bool blnProductPurchaseWB = false;
            string strProductOrderType = "";
            string strOrderType = "";

            DataTable dtProductTable;
            DataSet dsProductAdditionalTable;
            DataRow[] rowsarrayProductAdditionalTableDataSetFilter;

            string strSPECIEDESC = "";
            DataTable tABBREVIATEDString;
            DataRow[] tABBREVIATEDString_rowsArrayFilter;

            // Replaced before the loop by the ID of the "Stock" pallet location.
            long lngOrderScheduleDefaultPalletLocationID = 1;
            int intProductExpiryWarningDays = 0;
            string strProductEANBarcode = "";
            using (SqlConnection cnn = new SqlConnection(m_strConnectionString_PCS))
            {
                cnn.Open();
                //Get Product Table
                dtProductTable = DBPCSProduct.GetProductDataTable(cnn);

                dsProductAdditionalTable = DBPCSProductAdditional.GetDataSet(cnn);

                // The product type is resolved once and applies to every product, both new and
                // updated.
                intProductTypeID = DBPCSProductType.GetID(cnn, strDefaultProductType, true);
                lngProductCategoryID = DBPCSProductCategory.GetID(cnn, strDefaultProductCategory, true);

                intProductSpecieID = (short)DBPCSSpecie.GetID(cnn, strDefaultSpecieCode, true);
                // An empty result means no grade has this description. In that case the default
                // grade code is inserted with the description, and that code is used.
                strProductGradeID = DBPCSGrade.GetGradeCode(cnn, strDefaultGradeDesc);
                if (strProductGradeID == "")
                {
                    strProductGradeID = strDefaultGradeCode;
                    DBPCSGrade.Insert(cnn
                        , strProductGradeID
                        , strDefaultGradeDesc
                        , true
                        , null
                        , null
                        , null
                        , null
                        , null
                        , null);
                }

                // Same pattern as the grade lookup. If the package description is not found, a
                // code is built with GeneralMethods.GetTextInitials and inserted together with the
                // description.
                strProductPackageID = DBPCSPackage.GetPackageCode(cnn, strDefaultPackageDesc);
                if (strProductPackageID == "")
                {
                    strProductPackageID = GeneralMethods.GetTextInitials(strDefaultPackageDesc);
                    DBPCSPackage.Insert(cnn
                        , strProductPackageID
                        , strDefaultPackageDesc
                        , true
                        , null
                        , null);
                }

                lngProductLocationID = DBPCSProductLocation.GetID(cnn, "N/A", true);
                lngOrderScheduleDefaultPalletLocationID = DBPCSPalletLocation.GetID(cnn, "Stock", true);

                DBPCSProductCategory.GetProductCategoryDataTable(cnn);
                DBPCSProductLocation.GetProductLocationDataTable(cnn);
                DBPCSPalletLocation.GetPalletLocationDataTable(cnn);
                // Read with the SMS connection string, in a separate connection from the PCS one
                // held open above.
                tABBREVIATEDString = DBSMSxAbbreviatedType.GetDataTable(m_strConnectionString_SMS);

                //For each product, insert it if it is not in the product table yet, otherwise update it.
                foreach (Model.Product product in lstProducts)
                {
                    try
                    {
                        // A product without a PLU is kept only when it has an APN and its
                        // department code is "49". The APN then serves as the product code. All
                        // other PLU-less products are skipped.
                        if (product.plu == null)
                        {
                            if (string.IsNullOrEmpty(product.apn)) continue;
                            if (product.deptCode == "49")
                                product.plu = product.apn;
                            else
                                continue;
                        }

                        strProductCode = product.plu.ToString().Trim();
                        // A product with a positive GST percentage gets accounting code "MG" and
                        // is marked saleable below. At zero or below it gets "M" and is not
                        // saleable.
                        strProductAccountingCode = Convert.ToString(Interaction.IIf(product.gstPercent > 0, "MG", "M"));

                        // Text1 is preferred when it holds more than whitespace; otherwise name is
                        // used. Either way, only the first 100 characters are kept.
                        if ((product.text1 ?? "").Trim().Length > 0)
                            strProductDescription = Strings.Mid(product.text1, 1, 100);/*Name*/
                        else
                            strProductDescription = Strings.Mid(product.name, 1, 100);/*Name*/


                        // The source amounts are scaled by fixed divisors. For example, tare 250
                        // becomes 0.25, price 1299 becomes 12.99, and cost 12345 becomes 1.2345.
                        decProductTareWeight = GeneralMethods.ParseDecimal((object)(product.tare / 1000.0), -1, 0.0M);
                        decProductPrice = GeneralMethods.ParseDecimal((object)(product.price / 100.0), -1, 0.0M);
                        decProductValue = GeneralMethods.ParseDecimal((object)(product.cost / 10000.0), -1, 0.0M);
                        blnProductSaleable = Convert.ToBoolean(Interaction.IIf(product.gstPercent > 0, true, false));
                        // A salesMode of 0 marks the product as weight based. The same flag is
                        // used as the purchase weight-based flag stored in ProductAdditional.
                        blnProductWeightBase = Convert.ToBoolean(Interaction.IIf(0 == product.salesMode, true, false));

                        blnProductPurchaseWB = blnProductWeightBase;
                        blnProductActive = true;
                        blnProductTraceable = false;

                        strProductCustCode = "";

                        strProductEANBarcode = (product.apn ?? "").Trim();
                        // A numeric APN of 12 or more digits keeps its first 12 digits, so
                        // "9300601123456" becomes 930060112345. A shorter numeric APN is stored as
                        // the customer code instead. The barcode is then synthesized from the PLU,
                        // or from the APN when the PLU is not numeric.
                        if (Versioned.IsNumeric(strProductEANBarcode))
                        {
                            if (strProductEANBarcode.Length >= 12)
                                lngProductEANBarcode = GeneralMethods.ParseLong(strProductEANBarcode.Substring(0, 12), 0L);
                            else
                            {
                                strProductCustCode = strProductEANBarcode;
                                // The offset keeps synthetic barcodes in a 12-digit range. PLU
                                // "123" gives 100000000123, while a non-numeric PLU with APN
                                // "4567" gives 110000004567.
                                if (Versioned.IsNumeric(strProductCode))
                                    lngProductEANBarcode = (long)(100000000000L + GeneralMethods.ParseLong(strProductCode, 0L));
                                else
                                    lngProductEANBarcode = (long)(110000000000L + GeneralMethods.ParseLong(strProductEANBarcode, 0L));
                            }
                        }
                        else
                        {
                            // When the APN is not numeric and the PLU is not numeric either, the
                            // barcode is set to 0.
                            if (Versioned.IsNumeric(strProductCode))
                                lngProductEANBarcode = (long)(100000000000L + GeneralMethods.ParseLong(strProductCode, 0L));
                            else
                                lngProductEANBarcode = 0;
                        }

                        // Every product is ordered as "EACH". The abbreviation table may replace
                        // strOrderType with its full form below, but strProductOrderType keeps the
                        // short code used for the lookup.
                        strProductOrderType = "EACH";
                        strOrderType = "EACH";

                        strProductLongDescription2 = product.text2 ?? "";
                        // "\r\n" is replaced first so that a Windows line break becomes one space
                        // rather than two.
                        strProductLongDescription2 = strProductLongDescription2.Replace("\r\n", " ");
                        strProductLongDescription2 = strProductLongDescription2.Replace("\r", " ");
                        strProductLongDescription2 = strProductLongDescription2.Replace("\n", " ");

                        intProductExpiryWarningDays = GeneralMethods.ParseInteger((object)product.expiry, -1);

                        strSPECIEDESC = Convert.ToString(product.deptName);

                        // These per-product lookups overwrite the category and specie resolved
                        // before the loop from the default names.
                        lngProductCategoryID = DBPCSProductCategory.GetID(cnn, strSPECIEDESC, true);

                        intProductSpecieID = (short)DBPCSSpecie.GetID(cnn, Convert.ToString(product.subDeptName), true);

                        blnProductFrozen = false;

                        if ((strProductOrderType.Length > 0) && (tABBREVIATEDString.Rows.Count > 0))
                        {
                            // If several abbreviation rows match, the first one is used. With no
                            // match, strOrderType stays "EACH".
                            tABBREVIATEDString_rowsArrayFilter = tABBREVIATEDString.Select("AbbreviatedString = '" + strProductOrderType + "'");
                            if (tABBREVIATEDString_rowsArrayFilter.Length > 0)
                            {
                                strOrderType = Convert.ToString(tABBREVIATEDString_rowsArrayFilter[0]["FullString"]);
                            }
                        }

                        // The product code is matched exactly against the in-memory snapshot,
                        // including rows added earlier in this same call.
                        if (dtProductTable.Select("fldProductCode = '" + strProductCode + "'").Length == 0)
                        {
                            //------ITEM DOESN'T ALREADY EXIST-----
                            DBPCSProduct.Insert(cnn
                                , strProductCode
                                , lngProductEANBarcode
                                , strProductGeneralStatement
                                , strProductDescription
                                , decProductMultiUnitBuyOrder
                                , decProductMultiUnitBuyBase
                                , decProductDefaultTareWeight
                                , intProductPrintingLabelsSize
                                , strProductSupplierCode
                                , lngProductLastGoodsReceivedGRNID
                                , lngProductLastGoodsReceivedGRNLineID
                                , lngProductLastGoodsIssuedGINID
                                , lngProductLastGoodsIssuedGINLineID
                                , lngProductLastGoodsReceivedCreditID
                                , lngProductLastGoodsIssuedCreditID
                                , blnProductActive
                                , blnProductReprint
                                , decProductPrice
                                , blnProductNoEmail
                                , decProductTareWeight
                                , intProductTypeID
                                , blnProductSaleable
                                , blnProductWeightBase
                                , intProductSpecieID
                                , strProductPackageID
                                , strProductGradeID
                                , strProductAccountingCode
                                , decProductMarkup
                                , decProductValue
                                , decProductStock
                                , intProductProductionDaysOffset
                                , decProductCasePack
                                , decProductUnderWeight
                                , dtAvailDate
                                , blnProductIsInPromotion
                                , dtProductLastModified
                                , strProductCustom1
                                , strProductCustom2
                                , decProductCustom3
                                , decProductTargetStock
                                , blnProductCustom4
                                , intProductCustom5
                                , intProductSize
                                , lngProductLocationID
                                , strProductCustCode
                                , blnProductScaleRequired
                                , decProductDefaultWeight
                                , decProductMaxDefaultWeight
                                , strProductLongDescription1
                                , strProductLongDescription2
                                , decProductDefaultTemperatureMin
                                , decProductDefaultTemperatureMax
                                , decProductAvgLabourUnitsPerHour
                                , decProductMaxLabourUnitsPerHour
                                , decProductPreboneLabourCost
                                , decProductBoneInLabourCost
                                , decProductTrimPercentage
                                , decProductCostPerKgExcChr
                                , decProductChr
                                , decProductProcessedPrice
                                , lngProductCategoryID
                                , decProductByProductPercentage
                                , lngProductClientID
                                , lngProductColourScoreRangeID
                                , blnProductFrozen
                                , blnProductHasRTO
                                , intProductAssembly
                                , blnProductIsRTO
                                , decProductWeightAccountabilityFactor
                                , decProductResultAccountabilityWeight
                                , decProductResultAccountabilityWeightVariance
                                , decProductLabourCostPerSecond
                                , blnProductSystemOnly
                                , decProductAvgTimePerUnitInSeconds
                                , decProductMaxTimePerUnitInSeconds
                                , intProductCustom8
                                , strProductBusinessModel
                                , strProductGovernment
                                , decProductAvgDrawHubPressureBar
                                , decProductAvgDrawHubPressureBarVariance
                                , decProductAvgClearanceForSleevePressureMm
                                , decProductMaxDrawHubPressureBar
                                , decProductMaxClearanceForSleevePressureMm
                                , decProductMachineCostPerSecond
                                , decProductAssemblyTimeInSeconds
                                , blnProductHeaterTrace);

                            //Add new row into the in-memory product table so the product is not inserted twice
                            DataRow drNewRow = dtProductTable.NewRow();
                            // Only the code column is filled. This is enough for the Select check
                            // above, which looks at nothing else.
                            drNewRow["fldProductCode"] = strProductCode;
                            dtProductTable.Rows.Add(drNewRow);
                        }
                        else
                        {

                            //------ITEM ALREADY EXIST-----

                            #region UPDATE ITEM PROPERTIES
                            //UPDATE THE ITEM PROPERTIES
                            List<SqlParameter> productParameters = new List<SqlParameter>();
                            // The update sends only these columns, so the insert-only defaults
                            // above are never reapplied to existing products. Custom4 and Custom5
                            // come from the supplier and master ID here, whereas the insert path
                            // passes the local defaults false and 0.
                            productParameters.Add(new SqlParameter("@fldProductGeneralStatement", strProductGeneralStatement));
                            productParameters.Add(new SqlParameter("@fldProductDescription", strProductDescription));
                            productParameters.Add(new SqlParameter("@fldProductActive", blnProductActive));
                            productParameters.Add(new SqlParameter("@fldProductTypeID", intProductTypeID));
                            productParameters.Add(new SqlParameter("@fldProductValue", decProductValue));
                            productParameters.Add(new SqlParameter("@fldProductPrice", decProductPrice));
                            productParameters.Add(new SqlParameter("@fldProductFrozen", blnProductFrozen));
                            productParameters.Add(new SqlParameter("@fldProductLocationID", lngProductLocationID));
                            productParameters.Add(new SqlParameter("@fldProductWeightBase", blnProductWeightBase));
                            productParameters.Add(new SqlParameter("@fldProductTareWeight", decProductTareWeight));
                            productParameters.Add(new SqlParameter("@fldProductAccountingCode", strProductAccountingCode));
                            productParameters.Add(new SqlParameter("@fldProductNutritionIngredients", strProductLongDescription2));
                            productParameters.Add(new SqlParameter("@fldProductEANBarcode", lngProductEANBarcode));
                            productParameters.Add(new SqlParameter("@fldProductCustCode", strProductCustCode));
                            productParameters.Add(new SqlParameter("@fldProductCustom4", product.preferredSupplier ?? ""));
                            productParameters.Add(new SqlParameter("@fldProductCustom5", (object)product.masterID));
                            // The category is changed only when the department name has at least
                            // two characters. Otherwise the existing category is kept.
                            if (strSPECIEDESC.Length > 1)
                            {
                                productParameters.Add(new SqlParameter("@fldProductCategoryID", lngProductCategoryID));
                            }
                            DBPCSProduct.Update(cnn, strProductCode, productParameters.ToArray());
                            #endregion UPDATE ITEM PROPERTIES
                        }

                        #region UPDATE ProductAdditional ITEM PROPERTIES
                        // The lookup uses the DataSet's first table, which is kept current by the
                        // rows added after each insert below.
                        rowsarrayProductAdditionalTableDataSetFilter = dsProductAdditionalTable.Tables[0].Select("ProductCode ='" + strProductCode + "'");

                        if (rowsarrayProductAdditionalTableDataSetFilter.Length == 0)
                        {
                            //------ITEM DOESN'T ALREADY EXIST-----
                            Guid strProductAdditionaliD = DBPCSProductAdditional.Insert(cnn, Microsoft.VisualBasic.DateAndTime.Now
                                , strProductCode
                                , 0M
                                , 0
                                , ""
                                , false
                                , ""
                                , ""
                                , Microsoft.VisualBasic.DateAndTime.Now
                                , 0M
                                , 0M
                                , ""
                                , blnProductPurchaseWB
                                , true
                                , strOrderType
                                , blnProductTraceable
                                , false
                                , false
                                , false
                                , Convert.ToInt32(lngOrderScheduleDefaultPalletLocationID)
                                );

                            //Add new row into the in-memory additional table so the row is not inserted twice
                            DataRow drNewRow = dsProductAdditionalTable.Tables[0].NewRow();
                            // The new row mirrors the values just written, and the Guid returned
                            // by the insert identifies it. A later duplicate in the list therefore
                            // takes the update branch and compares against these values.
                            drNewRow["ProductAdditionalID"] = strProductAdditionaliD;
                            drNewRow["ProductCode"] = strProductCode;
                            drNewRow["ProductTraceble"] = blnProductTraceable;
                            drNewRow["ProductPurchaseWB"] = blnProductPurchaseWB;
                            drNewRow["ProductOrderType"] = strOrderType;
                            drNewRow["ProductDefaultLocationID"] = lngOrderScheduleDefaultPalletLocationID;  //Stock
                            dsProductAdditionalTable.Tables[0].Rows.Add(drNewRow);
                        }
                        else
                        {
                            List<SqlParameter> parameters = new List<SqlParameter>();
                            // The purchase flag and order type are sent only when they differ from
                            // the cached row. The comparison concatenates with "" so a DBNull
                            // order type compares as an empty string.
                            if (GeneralMethods.ParseBoolean(rowsarrayProductAdditionalTableDataSetFilter[0]["ProductPurchaseWB"]) != blnProductPurchaseWB)
                            {
                                parameters.Add(new SqlParameter("@ProductPurchaseWB", blnProductPurchaseWB));
                            }
                            if (Operators.ConditionalCompareObjectNotEqual(Operators.ConcatenateObject(rowsarrayProductAdditionalTableDataSetFilter[0]["ProductOrderType"], ""), strOrderType, false))
                            {
                                parameters.Add(new SqlParameter("@ProductOrderType", strOrderType));
                            }
                            // The default location is always added, so the list is never empty and
                            // an update is issued for every existing ProductAdditional row.
                            parameters.Add(new SqlParameter("@ProductDefaultLocationID", lngOrderScheduleDefaultPalletLocationID));  //Stock

                            if (parameters.Count > 0)
                            {
                                object objGuid = rowsarrayProductAdditionalTableDataSetFilter[0]["ProductAdditionalID"];
                                Guid strProductAdditionaliD = (Guid)(objGuid ?? new Guid());
                                DBPCSProductAdditional.Update(cnn, strProductAdditionaliD, parameters.ToArray());
                            }
                        }
                        #endregion UPDATE ProductAdditional ITEM PROPERTIES



                        #region ProductExpiry
                        //ProductExpiry
                        if (DBPCSProductExpiry.GetProductExpiryDataTable(cnn, strProductCode, true, strProductPackageID).Rows.Count > 0)
                        {
                            // An existing product expiry row for this package is changed only when
                            // the parsed warning days are positive. New rows, by contrast, are
                            // inserted with whatever value was parsed.
                            if (intProductExpiryWarningDays > 0)
                            {
                                DBPCSProductExpiry.Update(cnn, strProductCode, true, strProductPackageID, intProductExpiryWarningDays);
                            }
                        }
                        else
                        {
                            DBPCSProductExpiry.Insert(cnn, strProductCode, true, strProductPackageID, intProductExpiryWarningDays);
                        }
                        #endregion ProductExpiry
                        #region CustomerExpiry
                        //CustomerExpiry
                        if (DBPCSProductExpiry.GetProductExpiryDataTable(cnn, strProductCode, false, strProductPackageID).Rows.Count <= 0)
                        {
                            // A customer expiry row is created with 365 days only when none exists
                            // for this product and package. Existing customer rows are never
                            // changed here.
                            DBPCSProductExpiry.Insert(cnn, strProductCode, false, strProductPackageID, 365);
                        }
                        #endregion CustomerExpiry


                    }
                    catch (Exception ex)
                    {
                        // An error on any product ends the loop, so the remaining products in the
                        // list are not processed. Products already handled keep their writes.
                        throw ex;
                    }
                }
                cnn.Close();
            }
        }

        #endregion InsertPCSProducts

        /// <summary>
        /// Runs any SQL text on a connection the caller has already opened and returns the result
        /// as a DataSet whose first table is named "tTable". Errors are wrapped in
        /// ApplicationException.
        /// </summary>
        internal static System.Data.DataSet ReturnSQLDatabaseTableDataset_PCS(SqlConnection sqlConn, string strSQL)
        {
            try
            {
                DataSet m_ds_TableData = default(DataSet);


                using (SqlCommand cm = new SqlCommand(strSQL, sqlConn))
                {
                    SqlDataAdapter da = new SqlDataAdapter(cm);
                    m_ds_TableData = new DataSet();

                    da.Fill(m_ds_TableData, "tTable");
                }

                return m_ds_TableData;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("clsPCSDB.ReturnSQLDatabaseTableDataset_PCS Error: " + ex.Message, ex);
            }
        }
        /// <summary>
        /// Builds "SELECT field FROM table WHERE criteria" by joining the three strings verbatim.
        /// For example, ("fldProductID","Product","fldProductCode='A1'") gives "SELECT fldProductID
        /// FROM Product WHERE fldProductCode='A1'". The criteria must be a complete SQL condition,
        /// including its own quoting.
        /// </summary>
        internal static object GetFieldFromTable_PCS(SqlConnection sqlConn, string strFieldName, string strTable, string strCriteria)
        {
            try
            {
                DataSet m_ds_TableData;
                string strSQL;
                strSQL = "SELECT " + strFieldName + " FROM " + strTable + " WHERE " + strCriteria;

                m_ds_TableData = ReturnSQLDatabaseTableDataset_PCS(sqlConn, strSQL);

                // Returns the first column of the first row, or null when nothing matches. A NULL
                // column value comes back as DBNull, not null.
                if (m_ds_TableData.Tables[0].Rows.Count > 0)
                    return m_ds_TableData.Tables[0].Rows[0][0];
                else
                    return null;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("clsPCSDB.GetFieldFromTable_PCS Error: " + ex.Message, ex);
            }
        }
    }
}
