/*
 * Copies completed but not yet exported point-of-sale sales from the PCS database into Exo invoice
 * header and line tables, then marks each one as exported back in PCS. RunTaskAsync opens one
 * connection to each database and loads the candidate sales. It exports each sale in its own Exo
 * transaction through ExportSaleAsync. That method prices every line with the helpers below, which
 * use the tax rate and discount flags read in the constructor. A failure on one sale is logged and
 * counted, and the loop moves on to the next sale.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport
{
    /// <summary>
    /// Each ScheduledTask2Param name must match a nameof() key read in TaskParams, since the
    /// dictionary passed to RunTaskAsync is looked up by those names.
    /// </summary>
    [ScheduledTask2(
        "Export POS Sales to Exo Tables",
        "Exports POS sales to an Exo Tables accounting package interface.",
        true)]
    [ScheduledTask2Param(
        "Task Parameters",
        "SaleStartDateTime",
        typeof(DateTime),
        false,
        "The starting date/time to limit sale queries to.")]
    [ScheduledTask2Param(
        "Task Parameters",
        "ExoBranchNo",
        typeof(int),
        true,
        "The BRANCHNO value to upload sales under.")]
    [ScheduledTask2Param(
        "Task Parameters",
        "ExoDebtorCodeType",
        typeof(ExoDebtorCodeType),
        true,
        "How to search for Exo debtors; by account number or by account code.")]
    [ScheduledTask2Param(
        "Task Parameters",
        "DryRun",
        typeof(bool),
        false,
        "When True, the process will run but no changes will be saved. Defaults to False.")]
    [ScheduledTask2Param(
        "Task Parameters",
        "SaleIDs",
        typeof(List<long>),
        false,
        "When set, only the SaleIDs in this list will be exported. Used for testing/debugging only.")]
    [ScheduledTask2Param(
        "Task Parameters",
        "InvoiceNoPrefix",
        typeof(string),
        false,
        "When set, prefixes the \"invoice no\" field in Exo with this value.")]
    public class PosExoSaleExportTask : IScheduledTask2
    {
        /// <summary>
        /// Key of the SMS config value holding the Exo database connection string; the constructor
        /// refuses to build the task without it.
        /// </summary>
        private const string EXO_CONNECTION_STRING_CONFIG = "MYOBEXOConnectionString";

        private readonly IPluginLoggerService m_plsLogger;
        private readonly IPluginDatabaseService m_pdsDatabase;
        private readonly IPluginConfigService m_pcsConfig;
        private readonly IPluginParamsService m_ppsParams;
        private readonly string m_strExoConnectionString;
        /// <summary>
        /// Sales tax as a fraction, e.g. 0.15; prices split with it as 1 + rate, and Exo's TAXRATE
        /// gets it times 100 (15).
        /// </summary>
        private readonly decimal m_decTaxRate;
        /// <summary>
        /// These three flags each enable one exclusion in IsDiscountable; they stay false when the
        /// config value is missing or not a valid boolean.
        /// </summary>
        private readonly bool m_blnNoDiscountOnMarkdowns;
        private readonly bool m_blnNoDiscountOnPriceBreak;
        private readonly bool m_blnNoDiscountOnKits;
        /// <summary>
        /// Product code whose sale lines never get a discount; empty when the config value is
        /// unset.
        /// </summary>
        private readonly string m_strDefaultSaleAccountProduct;

        //----------------------------------------------------------------------

        public PosExoSaleExportTask(IPluginLoggerService plsLogger, IPluginDatabaseService pdsDatabase, IPluginConfigService pcsConfig, IPluginParamsService ppsParams)
        {
            m_plsLogger = plsLogger;
            m_pdsDatabase = pdsDatabase;
            m_pcsConfig = pcsConfig;
            m_ppsParams = ppsParams;

            // Missing settings fail here, at construction, rather than partway through an export
            // run.
            m_strExoConnectionString = m_pcsConfig.get_SmsConfigValue(EXO_CONNECTION_STRING_CONFIG);

            if (String.IsNullOrEmpty(m_strExoConnectionString))
                throw new Exception($"SMS config value \"{EXO_CONNECTION_STRING_CONFIG}\" is not set");

            if (!(Decimal.TryParse(m_pcsConfig.get_PcsConfigValue("DefaultSaleTax"), out decimal decTaxRate)))
                throw new Exception("PCS config value \"DefaultSaleTax\" is not set or is not a valid decimal value");

            m_decTaxRate = decTaxRate;

            // TryParse && value means "missing", "garbage" and "False" all give false, so these
            // exclusions are opt-in.
            m_blnNoDiscountOnMarkdowns = Boolean.TryParse(m_pcsConfig.get_PcsConfigValue("POSNoDiscountOnMarkdowns"), out bool blnNoDiscountOnMarkdowns) && blnNoDiscountOnMarkdowns;
            m_blnNoDiscountOnPriceBreak = Boolean.TryParse(m_pcsConfig.get_PcsConfigValue("POSNoDiscountOnPriceBreak"), out bool blnNoDiscountOnPriceBreak) && blnNoDiscountOnPriceBreak;
            m_blnNoDiscountOnKits = Boolean.TryParse(m_pcsConfig.get_PcsConfigValue("POSNoDiscountOnKits"), out bool blnNoDiscountOnKits) && blnNoDiscountOnKits;
            // The fallback to an empty string keeps the CompareString call in IsDiscountable
            // working on a non-null value.
            m_strDefaultSaleAccountProduct = m_pcsConfig.get_PcsConfigValue("DefaultSaleAccountProduct") ?? String.Empty;
        }

        /// <summary>
        /// Entry point called by the scheduler: loads the sales, exports each inside its own Exo
        /// transaction and logs a summary; per-sale failures are logged rather than thrown.
        /// </summary>
        public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> dicParameters, IPluginServiceProvider pspServiceProvider)
        {
            // Parameters are parsed once per run into a read-only snapshot used by every sale.
            TaskParams tpParams = new TaskParams(dicParameters, m_ppsParams);

            int intExportedCount = 0;
            int intFailCount = 0;

            // Use using blocks instead of fields in the class as the class is
            // not disposable

            using (SqlConnection scPcsConnction = new SqlConnection(m_pdsDatabase.PcsConnectionString))
            {
                await scPcsConnction.OpenAsync();

                using (SqlConnection scExoConnection = new SqlConnection(m_strExoConnectionString))
                {
                    await scExoConnection.OpenAsync();

                    // Passes the optional start date, no end date and false; with a null start
                    // date the query gets no lower bound from this code.
                    List<DbPcsSale> cSales = await DbPcsSale.LoadAllByDateExportedCompleteAsync(tpParams.SaleStartDateTime, default(DateTime?), false, scPcsConnction);

                    // An empty or absent SaleIDs list means no filtering, so every loaded sale is
                    // exported.
                    if (tpParams.SaleIDs != null && tpParams.SaleIDs.Count > 0)
                    {
                        // Filter sales with list of SaleIDs for testing
                        cSales.RemoveAll(x => !tpParams.SaleIDs.Contains(x.fldSaleID));
                    }

                    if (cSales.Count > 0)
                    {
                        m_plsLogger?.LogInfo($"Exporting {cSales.Count} sales...");

                        if (tpParams.DryRun)
                            m_plsLogger?.LogInfo("Note: This is a \"dry run\". Nothing will be saved.");

                        foreach (DbPcsSale sSale in cSales)
                        {
                            m_plsLogger?.LogDebug($"Exporting PCS SaleID {sSale.fldSaleID}...");

                            try
                            {
                                // One transaction per sale: an exception inside disposes the
                                // uncommitted transaction, which rolls back that sale's Exo rows
                                // only, leaving earlier committed sales intact.
                                using (SqlTransaction stExoTransaction = scExoConnection.BeginTransaction())
                                {
                                    int intInvoiceNo = await ExportSaleAsync(sSale, tpParams, scPcsConnction, scExoConnection, stExoTransaction);

                                    // A dry run still writes the rows inside the transaction and
                                    // then undoes them, so the same validation and pricing errors
                                    // surface as in a real run.
                                    if (tpParams.DryRun)
                                    {
                                        stExoTransaction.Rollback();

                                        m_plsLogger?.LogInfo($"Exported PCS SaleID {sSale.fldSaleID} as Exo InvoiceID {intInvoiceNo}, but changes were rolled back due to dry run setting.");
                                    }
                                    else
                                    {
                                        // The PCS record is updated only after the Exo commit
                                        // succeeds, so a sale is never marked exported while its
                                        // Exo rows are rolled back.
                                        stExoTransaction.Commit();

                                        // ExternalSaleID stores the value ExportSaleAsync returns,
                                        // the Exo header's SEQNO, as text.
                                        sSale.ExternalSaleID = Convert.ToString(intInvoiceNo);
                                        sSale.fldSaleExported = true;

                                        await sSale.SaveAsync(scPcsConnction);

                                        m_plsLogger?.LogInfo($"Exported PCS SaleID {sSale.fldSaleID} as Exo InvoiceID {intInvoiceNo}.");
                                    }

                                    // Dry-run sales are counted as exported too, so the summary
                                    // reports what would have been sent.
                                    intExportedCount++;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any exception type lands here, including validation errors
                                // thrown by ExportSaleAsync and overflow from its checked casts;
                                // the loop goes on with the next sale.
                                m_plsLogger?.LogWarning($"Failed to export PCS SaleID {sSale.fldSaleID}: {ex.GetType().Name}: {ex.Message}");

                                intFailCount++;
                            }
                        }
                    }

                    scExoConnection.Close();
                }

                scPcsConnction.Close();
            }

            // The summary is skipped when nothing was attempted, e.g. no sales matched or the
            // SaleIDs filter removed them all.
            if (intExportedCount > 0 || intFailCount > 0)
            {
                List<String> cCounts = new List<string>();

                if (intExportedCount > 0)
                    cCounts.Add($"{intExportedCount} sales exported");

                if (intFailCount > 0)
                    cCounts.Add($"{intFailCount} sales failed");

                m_plsLogger?.LogInfo($"Export complete. {String.Join(", ", cCounts)}.");
            }
        }

        /// <summary>
        /// Validates the customer, debtor and discount type, prices every line twice (once for the
        /// header totals, once for the line rows), writes the header and then its lines, and
        /// returns the header SEQNO; any problem is thrown for RunTaskAsync to roll back.
        /// </summary>
        private async Task<int> ExportSaleAsync(DbPcsSale sSale, TaskParams tpParams, SqlConnection scPcsConnction, SqlConnection scExoConnection, SqlTransaction stExoTransaction)
        {
            // Retrieve info for sale before exporting, as this is what other
            // processes will depend on and it will be invalid if the sale
            // alters its customer/discount type after it has been exported.

            DbPcsCustomer pCustomer = await DbPcsCustomer.LoadByIDAsync(sSale.fldCustomerID, scPcsConnction);

            // A missing customer or empty accounting code stops this sale before anything is
            // written to Exo.
            if (pCustomer == null)
                throw new Exception($"CustomerID {sSale.fldCustomerID} was not found in PCS database");

            if (String.IsNullOrEmpty(pCustomer.CustomerAccountingCode))
                throw new Exception($"CustomerID {sSale.fldCustomerID}'s CustomerAccountingCode is not set");

            // Address lines are split on carriage returns into at most six delivery fields; a null
            // address becomes one empty part, giving an empty DELIVADDR1.
            string[] cCustAddress = (pCustomer.fldCustomerAddress ?? String.Empty).Split('\r');

            DbExoDebtor pCustDebtor = null;

            switch (tpParams.ExoDebtorCodeType)
            {
                case ExoDebtorCodeType.AccountNo:
                    // With AccountNo a non-numeric code leaves pCustDebtor null, which is reported
                    // below as not found.
                    if (Int32.TryParse(pCustomer.CustomerAccountingCode, out int intAccountNo))
                        pCustDebtor = await DbExoDebtor.LoadByIDAsync(Conversions.ToInteger(pCustomer.CustomerAccountingCode), scExoConnection, stExoTransaction);
                    break;
                case ExoDebtorCodeType.AlphaCode:
                    pCustDebtor = await DbExoDebtor.LoadByCodeAsync(pCustomer.CustomerAccountingCode, scExoConnection, stExoTransaction);
                    break;
            }

            // Debtor lookups run on the Exo transaction, so they see this sale's own uncommitted
            // work on that connection.
            if (pCustDebtor == null)
                throw new Exception($"CustomerID {sSale.fldCustomerID}'s CustomerAccountingCode \"{pCustomer.CustomerAccountingCode}\" was not found in Exo when using {tpParams.ExoDebtorCodeType} to find record");

            DbPcsDiscountType pDiscountType = null;

            if (sSale.fldDiscountTypeID != null)
            {
                pDiscountType = await DbPcsDiscountType.LoadByIDAsync((long)sSale.fldDiscountTypeID, scPcsConnction);

                if (pDiscountType == null)
                    throw new Exception($"DiscountTypeID {sSale.fldDiscountTypeID} was not found in PCS database");
            }
            else
            {
                // If sale doesn't have a discount type, use a default discount
                // type with a 0% discount.

                pDiscountType = new DbPcsDiscountType();
            }

            //------------------------------------------------------------------

            List<DbPcsSalesProduct> cSaleLines = await DbPcsSalesProduct.LoadListBySaleIDAsync(sSale.fldSaleID, scPcsConnction);
            // First pass: sums rounded line totals for the header so SUBTOTAL and TAXTOTAL equal
            // the sum of the line rows written later, which repeat the same steps.
            Price totalPrice = new Price();

            foreach (DbPcsSalesProduct spLine in cSaleLines)
            {
                // Unlike the second pass, this pass runs before the null checks on the line
                // fields.
                Price unitPrice = GetSaleLineUnitPrice(spLine);

                if (IsDiscountable(spLine))
                    unitPrice *= pDiscountType;

                Price linePrice = GetSaleLineTotalPrice(spLine, unitPrice);

                // Round line totals before totalling up

                linePrice = linePrice.Rounded();

                totalPrice += linePrice;
            }

            //------------------------------------------------------------------

            DbExoInvoice dexInvoice = new DbExoInvoice()
            {
                POSTTIME = DateTime.Now,
                TRANSDATE = sSale.fldSaleDateTime.Date,
                ACCNO = pCustDebtor.ACCNO,
                TRANSTYPE = 1,
                INVNO = modGlobals.Limit($"{tpParams.InvoiceNoPrefix}{sSale.fldSaleID}", 20),
                REF1 = modGlobals.Limit(sSale.fldSaleComputerName, 20),
                REF2 = String.Empty,
                NAME = modGlobals.Limit(pCustomer.fldCustomerName, 70),
                SUBTOTAL = Convert.ToDouble(totalPrice.ExTax),
                TAXTOTAL = Convert.ToDouble(totalPrice.Tax),
                TAXINC = "N",
                DUEDATE = sSale.fldSaleDateTime.Date,
                DELIVADDR1 = cCustAddress.Length > 0 ? modGlobals.Limit(cCustAddress[0], 30) : String.Empty,
                DELIVADDR2 = cCustAddress.Length > 1 ? modGlobals.Limit(cCustAddress[1], 30) : String.Empty,
                DELIVADDR3 = cCustAddress.Length > 2 ? modGlobals.Limit(cCustAddress[2], 30) : String.Empty,
                DELIVADDR4 = cCustAddress.Length > 3 ? modGlobals.Limit(cCustAddress[3], 30) : String.Empty,
                DELIVADDR5 = cCustAddress.Length > 4 ? modGlobals.Limit(cCustAddress[4], 30) : String.Empty,
                DELIVADDR6 = cCustAddress.Length > 5 ? modGlobals.Limit(cCustAddress[5], 30) : String.Empty,
                BRANCHNO = tpParams.ExoBranchNo,
                ORD_REF = String.Empty,
                CUSTORDERNO = String.Empty,
                X_VALTATIA_HDR_ID = checked((int)sSale.fldSaleID),
                ORDERLINE_NO = cSaleLines.Count,
                XX_Imported = null
            };

            // The header is saved before any line because each line's HDR_SEQNO reads
            // dexInvoice.SEQNO after this Save.
            dexInvoice.Save(scExoConnection, stExoTransaction);

            foreach (DbPcsSalesProduct spLine in cSaleLines)
            {
                // These fields are read with .Value by the pricing helpers, so they are checked
                // here to give a message naming the product PLU.
                if (spLine.fldSaleProductWeightBased == null)
                    throw new Exception($"Field \"fldSaleProductWeightBased\" in sale line for product PLU \"{spLine.ProductPLU}\" is null");

                if (spLine.fldSaleProductPricePerUnit == null)
                    throw new Exception($"Field \"fldSaleProductPricePerUnit\" in sale line for product PLU \"{spLine.ProductPLU}\" is null");

                if (spLine.Taxable == null)
                    throw new Exception($"Field \"Taxable\" in sale line for product PLU \"{spLine.ProductPLU}\" is null");

                if (spLine.IsDiscountable == null)
                    throw new Exception($"Field \"IsDiscountable\" in sale line for product PLU \"{spLine.ProductPLU}\" is null");

                // For weight-based lines this is |weight| × quantity, the same figure placed in
                // QUANTITY below.
                decimal decLineQuantity = GetSaleLineQuantity(spLine);

                Price unitPrice = GetSaleLineUnitPrice(spLine);

                if (IsDiscountable(spLine))
                    unitPrice *= pDiscountType;

                Price linePrice = GetSaleLineTotalPrice(spLine, unitPrice);

                linePrice = linePrice.Rounded(); // Pre-round so totals are accurate

                // The unit price is rebuilt from the rounded line total so unit × quantity matches
                // the line total: 10.00 over 3 gives 3.333. A zero quantity makes the division
                // throw DivideByZeroException, which fails the sale.
                unitPrice = (linePrice / decLineQuantity).Rounded(3); // Recalculate with 3 dp

                DbExoInvoiceLine dexLine = new DbExoInvoiceLine()
                {
                    ACCNO = pCustDebtor.ACCNO,
                    INVNO = modGlobals.Limit($"{tpParams.InvoiceNoPrefix}{sSale.fldSaleID}", 20),
                    HDR_SEQNO = dexInvoice.SEQNO,
                    STOCKCODE = modGlobals.Limit(spLine.ProductPLU, 23),
                    DESCRIPTION = modGlobals.Limit(spLine.fldSaleProductDescription, 40),
                    QUANTITY = Convert.ToDouble(spLine.fldSaleProductWeightBased == true ? decimal.Multiply(Math.Abs(spLine.fldSaleProductWeight), spLine.fldSaleProductQuantity) : spLine.fldSaleProductQuantity),
                    UNITPRICE = Convert.ToDouble(unitPrice.ExTax),
                    UNITPRICE_INCTAX = Convert.ToDouble(unitPrice.IncTax),
                    BRANCHNO = tpParams.ExoBranchNo,
                    TAXRATE = Convert.ToDouble(spLine.Taxable == true ? decimal.Multiply(m_decTaxRate, 100m) : 0m),
                    LINETOTAL_TAX = Convert.ToDouble(linePrice.Tax),
                    LINETOTAL_INCTAX = Convert.ToDouble(linePrice.IncTax),
                    TRANSDATE = dexInvoice.TRANSDATE,
                    X_VALTATIA_HDR_ID = checked((int?)sSale.fldSaleID),
                    X_VALTATIA_LINE_ID = null
                };

                dexLine.Save(scExoConnection, stExoTransaction);
            }

            // This SEQNO becomes the sale's ExternalSaleID and appears in the log as the Exo
            // InvoiceID.
            return dexInvoice.SEQNO;
        }

        /// <summary>
        /// Splits the tax-inclusive per-unit price into ex-tax and tax parts. With a price of 11.50
        /// and a rate of 0.15: ex-tax 11.50 / 1.15 = 10.00, tax 10.00 × 0.15 = 1.50, inc-tax 11.50.
        /// Non-taxable lines keep the full price as ex-tax with zero tax.
        /// </summary>
        private Price GetSaleLineUnitPrice(DbPcsSalesProduct spLine)
        {
            // fldSaleProductPrice isn't used for calculating the price, as the
            // price is dependent on quantity/weight, which may have changed by
            // the time a sale is exported.

            decimal decExTax;
            decimal decTax;
            decimal decIncTax;

            // Both branches compute the same figures; for weight-based lines the per-unit price is
            // per unit of weight, and the scaling by weight happens in GetSaleLineQuantity.
            if (spLine.fldSaleProductWeightBased.Value)
            {
                if (spLine.Taxable.Value)
                {
                    decExTax = decimal.Divide(spLine.fldSaleProductPricePerUnit.Value, decimal.Add(1m, m_decTaxRate));
                    decTax = decimal.Multiply(decimal.Divide(spLine.fldSaleProductPricePerUnit.Value, decimal.Add(1m, m_decTaxRate)), m_decTaxRate);
                }
                else
                {
                    decExTax = spLine.fldSaleProductPricePerUnit.Value;
                    decTax = 0m;
                }

                decIncTax = spLine.fldSaleProductPricePerUnit.Value;
            }
            else
            {
                if (spLine.Taxable.Value)
                {
                    decExTax = decimal.Divide(spLine.fldSaleProductPricePerUnit.Value, decimal.Add(1m, m_decTaxRate));
                    decTax = decimal.Multiply(decimal.Divide(spLine.fldSaleProductPricePerUnit.Value, decimal.Add(1m, m_decTaxRate)), m_decTaxRate);
                }
                else
                {
                    decExTax = spLine.fldSaleProductPricePerUnit.Value;
                    decTax = 0m;
                }

                decIncTax = spLine.fldSaleProductPricePerUnit.Value;
            }

            return new Price(decExTax, decTax, decIncTax);
        }

        /// <summary>
        /// Weight-based lines use |weight| × quantity, e.g. weight 1.25 and quantity 2 give 2.5;
        /// Math.Abs makes a negative weight count as positive. Other lines use the quantity as is.
        /// </summary>
        private decimal GetSaleLineQuantity(DbPcsSalesProduct spLine)
        {
            decimal decQuantity;

            if (spLine.fldSaleProductWeightBased.Value)
            {
                decQuantity = decimal.Multiply(Math.Abs(spLine.fldSaleProductWeight), spLine.fldSaleProductQuantity);
            }
            else
            {
                decQuantity = spLine.fldSaleProductQuantity;
            }

            return decQuantity;
        }

        /// <summary>
        /// Multiplies each component by the line quantity without rounding; callers round the
        /// result.
        /// </summary>
        private Price GetSaleLineTotalPrice(DbPcsSalesProduct spLine, Price pUnitPrice)
        {
            decimal decQuantity = GetSaleLineQuantity(spLine);

            decimal decExTax = decimal.Multiply(pUnitPrice.ExTax, decQuantity);
            decimal decTax = decimal.Multiply(pUnitPrice.Tax, decQuantity);
            decimal decIncTax = decimal.Multiply(pUnitPrice.IncTax, decQuantity);

            return new Price(decExTax, decTax, decIncTax);
        }
        
        /// <summary>
        /// Determines if the provided sale line is a discountable item (based
        /// on a few criteria).
        /// </summary>
        private bool IsDiscountable(DbPcsSalesProduct spLine)
        {
            if (!(
                (m_blnNoDiscountOnMarkdowns == true && IsMarkedDown(spLine) == true) ||
                (m_blnNoDiscountOnPriceBreak == true && spLine.IsPriceBreak == true) ||
                (m_blnNoDiscountOnKits == true && IsKit(spLine) == true) ||
                (Operators.CompareString(spLine.fldSaleProductCode ?? String.Empty, m_strDefaultSaleAccountProduct, false) == 0) || // Yes, it's an odd check, but it is in the PCS code...
                spLine.IsSurchargeRow.Value == true
                ))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if the provided sale line's unit price has been marked
        /// up/down from the original retail/product sell price.
        /// </summary>
        private bool IsMarkedDown(DbPcsSalesProduct spLine)
        {
            decimal decProductSalePriceUnit;
            decimal decLinePriceUnit;

            if (spLine.fldSaleProductWeightBased.GetValueOrDefault() == true)
            {
                // A weight under 0.0001 would make the division blow up or give a meaningless
                // figure, so the original unit price is treated as 0.
                if (Convert.ToDouble(Math.Abs(spLine.fldSaleProductWeight)) < .0001)
                {
                    decProductSalePriceUnit = 0;
                }
                else
                {
                    decProductSalePriceUnit = decimal.Divide(spLine.fldSaleProductPriceOrg.GetValueOrDefault(), spLine.fldSaleProductWeight);
                }

                // Example: an original price of 10.00 with a 0.15 rate gives 10.00 + 1.50 = 11.50.
                if (spLine.Taxable.GetValueOrDefault() == true)
                    decProductSalePriceUnit = decimal.Add(decProductSalePriceUnit, decimal.Multiply(decProductSalePriceUnit, m_decTaxRate));
            }
            else
            {
                decProductSalePriceUnit = spLine.fldSaleProductPriceOrg.GetValueOrDefault();

                if (spLine.Taxable.GetValueOrDefault() == true)
                    decProductSalePriceUnit = decimal.Add(decProductSalePriceUnit, decimal.Multiply(decProductSalePriceUnit, m_decTaxRate));
            }

            // The stored per-unit price is preferred. Otherwise the line price is divided by the
            // quantity, and then by |weight| for weight-based lines. A zero quantity gives 0.
            if (spLine.fldSaleProductPricePerUnit != null)
            {
                decLinePriceUnit = spLine.fldSaleProductPricePerUnit.Value;
            }
            else if (spLine.fldSaleProductQuantity != 0)
            {
                if (spLine.fldSaleProductWeightBased.GetValueOrDefault() == true)
                {
                    if (spLine.fldSaleProductQuantity == 0 || Convert.ToDouble(Math.Abs(spLine.fldSaleProductWeight)) < .0001)
                    {
                        decLinePriceUnit = 0;
                    }
                    else
                    {
                        decLinePriceUnit = decimal.Divide(decimal.Divide(spLine.fldSaleProductPrice, spLine.fldSaleProductQuantity), Math.Abs(spLine.fldSaleProductWeight));
                    }

                    if (spLine.Taxable.GetValueOrDefault() == true)
                        decProductSalePriceUnit = decimal.Add(decProductSalePriceUnit, decimal.Multiply(decProductSalePriceUnit, m_decTaxRate));
                }
                else
                {
                    if (spLine.fldSaleProductQuantity == 0)
                    {
                        decLinePriceUnit = 0;
                    }
                    else
                    {
                        // Example: a line price of 9.00 over a quantity of 3 gives 3.00 per unit.
                        decLinePriceUnit = decimal.Divide(spLine.fldSaleProductPrice, spLine.fldSaleProductQuantity);
                    }

                    if (spLine.Taxable.GetValueOrDefault() == true)
                        decProductSalePriceUnit = decimal.Add(decProductSalePriceUnit, decimal.Multiply(decProductSalePriceUnit, m_decTaxRate));
                }
            }
            else
            {
                decLinePriceUnit = 0;
            }

            // With an original unit price of 11.50: a line unit price of 11.50 gives a difference
            // of 0 and returns false, while 11.00 gives 0.50 and returns true.
            return Convert.ToDouble(Math.Abs(decimal.Subtract(decProductSalePriceUnit, decLinePriceUnit))) >= 0.005;
        }

        /// <summary>
        /// Determines if the provided sale line is associated with a POS Kit.
        /// </summary>
        private bool IsKit(DbPcsSalesProduct spLine)
        {
            // A line counts as part of a kit if it references a kit directly or hangs off a parent
            // sale line.
            return spLine.PosKitID != null || spLine.ParentSaleProductID != null;
        }

        //----------------------------------------------------------------------

        private struct Price
        {
            public decimal ExTax;
            public decimal Tax;
            public decimal IncTax;

            public Price(decimal decExTax, decimal decTax, decimal decIncTax)
            {
                ExTax = decExTax;
                Tax = decTax;
                IncTax = decIncTax;
            }

            /// <summary>
            /// Returns this object rounded to 2 decimal places using
            /// MidpointRounding.ToEven.
            /// </summary>
            public Price Rounded(int intDecimalPlaces = 2, MidpointRounding mrMidpointRounding = MidpointRounding.ToEven)
            {
                // Each component is rounded on its own, so the rounded ExTax plus the rounded Tax
                // may not equal the rounded IncTax. With ToEven, 2.345 becomes 2.34 and 2.355
                // becomes 2.36; the 3 dp call in ExportSaleAsync overrides the default of 2.
                return new Price(Math.Round(ExTax, intDecimalPlaces, mrMidpointRounding), Math.Round(Tax, intDecimalPlaces, mrMidpointRounding), Math.Round(IncTax, intDecimalPlaces, mrMidpointRounding));
            }

            public static Price operator +(Price pLeft, Price pRight)
            {
                return new Price(decimal.Add(pLeft.ExTax, pRight.ExTax), decimal.Add(pLeft.Tax, pRight.Tax), decimal.Add(pLeft.IncTax, pRight.IncTax));
            }
            public static Price operator -(Price pLeft, Price pRight)
            {
                return new Price(decimal.Subtract(pLeft.ExTax, pRight.ExTax), decimal.Subtract(pLeft.Tax, pRight.Tax), decimal.Subtract(pLeft.IncTax, pRight.IncTax));
            }

            public static Price operator *(Price pLeft, DbPcsDiscountType dtRight)
            {
                // Takes the percentage as a fraction off each component: 0.10 turns 11.50 into
                // 10.35. A null percentage counts as 0 and leaves the price unchanged, which is
                // how the default discount type has no effect.
                return new Price(decimal.Subtract(pLeft.ExTax, decimal.Multiply(pLeft.ExTax, dtRight.fldDiscountTypePercentage.GetValueOrDefault())), decimal.Subtract(pLeft.Tax, decimal.Multiply(pLeft.Tax, dtRight.fldDiscountTypePercentage.GetValueOrDefault())), decimal.Subtract(pLeft.IncTax, decimal.Multiply(pLeft.IncTax, dtRight.fldDiscountTypePercentage.GetValueOrDefault())));
            }

            public static Price operator *(Price pLeft, decimal decRight)
            {
                return new Price(decimal.Multiply(pLeft.ExTax, decRight), decimal.Multiply(pLeft.Tax, decRight), decimal.Multiply(pLeft.IncTax, decRight));
            }

            public static Price operator /(Price pLeft, decimal decRight)
            {
                // A zero divisor throws DivideByZeroException from decimal.Divide.
                return new Price(decimal.Divide(pLeft.ExTax, decRight), decimal.Divide(pLeft.Tax, decRight), decimal.Divide(pLeft.IncTax, decRight));
            }

            public override string ToString()
            {
                // The C2 format uses the current culture's currency symbol and separators.
                return $"({ExTax:C2} + {Tax:C2}) = {IncTax:C2}";
            }
        }

        /// <summary>
        /// Immutable snapshot of the task parameters, built once per run from the scheduler's
        /// dictionary.
        /// </summary>
        private class TaskParams
        {
            private DateTime? _SaleStartDateTime;
            private int _ExoBranchNo;
            private ExoDebtorCodeType _ExoDebtorCodeType;
            private bool _DryRun;
            private List<long> _SaleIDs;
            private string _InvoiceNoPrefix;

            public DateTime? SaleStartDateTime
            {
                get { return _SaleStartDateTime; }
            }

            public int ExoBranchNo
            {
                get { return _ExoBranchNo; }
            }

            public ExoDebtorCodeType ExoDebtorCodeType
            {
                get { return _ExoDebtorCodeType; }
            }

            public bool DryRun
            {
                get { return _DryRun; }
            }

            public List<long> SaleIDs
            {
                get { return _SaleIDs; }
            }

            public string InvoiceNoPrefix
            {
                get { return _InvoiceNoPrefix; }
            }

            public TaskParams(Dictionary<string, string> dicParameters, IPluginParamsService ppsParams)
            {
                // The third argument to each GetParam call is the value used in the code's own
                // setup when the key is not supplied: no start date, branch 0, AccountNo lookup,
                // not a dry run, no SaleIDs filter and no invoice prefix.
                _SaleStartDateTime = ppsParams.GetParam(dicParameters, nameof(SaleStartDateTime), default(DateTime?));
                _ExoBranchNo = ppsParams.GetParam(dicParameters, nameof(ExoBranchNo), 0);
                _ExoDebtorCodeType = ppsParams.GetParam(dicParameters, nameof(ExoDebtorCodeType), ExoDebtorCodeType.AccountNo);
                _DryRun = ppsParams.GetParam(dicParameters, nameof(DryRun), false);
                _SaleIDs = ppsParams.GetParam(dicParameters, nameof(SaleIDs), default(List<long>));
                _InvoiceNoPrefix = ppsParams.GetParam(dicParameters, nameof(InvoiceNoPrefix), String.Empty);
            }
        }
    }
}
