/*
 * Computes the price one SMS company pays for one SMS product, using data read once from two SQL
 * Server databases, PCS and SMS. Construction, through a constructor or a Create/CreateAsync
 * factory, loads the SMS config map and writes any missing key back with its default. It then
 * builds a ProductResolver and caches the active specials, active exceptions, companies and retail
 * rows in lists. Later calls read those lists and the resolver. PriceItem starts from the
 * company's price level, lets a special or exception override it, applies the company rebate, a
 * customization branch and optional retail-ready cost overrides, and finally falls back to the
 * list price when the result is zero.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.SMSOrders
{
    /// <summary>
    /// No connection or transaction is kept in a field of this class, so data loaded at
    /// construction is never refreshed; a new instance is needed to see later changes to specials,
    /// exceptions, companies or retail rows.
    /// </summary>
    public class SMSPricing
    {
        private ProductResolver m_prResolver;

        /// <summary>
        /// Active PCS specials, searched by GetPcsSpecial on company ID, product code and date
        /// window.
        /// </summary>
        private List<DbPcsProductRetailSpecial> m_lstPcsSpecials;
        /// <summary>
        /// Active SMS price exceptions, searched by GetSmsException on company ID, product ID and
        /// date window.
        /// </summary>
        private List<DbSmsProductException> m_lstSmsExceptions;
        /// <summary>
        /// All SMS companies; GetSmsCompany returns the first row with a matching ID, so any later
        /// duplicate is never used.
        /// </summary>
        private List<DbSmsCompany> m_lstSmsCompanies;
        /// <summary>
        /// PCS retail rows; GetPcsRetail picks the first one for a company, and only its retail
        /// level is read by PriceItem.
        /// </summary>
        private List<DbPcsProductRetail> m_lstPcsRetails;

        /// <summary>
        /// Key/value config read from SMS; the GetConfig helpers add each missing key here as well
        /// as saving it, so the map matches what was written back.
        /// </summary>
        private Dictionary<string, string> m_dicSmsConfig;
        /// <summary>
        /// PriceItem compares this only with "DBC"; any other value, including the empty default,
        /// skips that branch.
        /// </summary>
        private string m_strCustomization;
        /// <summary>
        /// True matches specials at the dNow passed to PriceItem; false matches them at the
        /// machine's current local time.
        /// </summary>
        private bool m_blnSpecialsCheckoutDate;
        /// <summary>
        /// Turns on the block in PriceItem that replaces the computed price with a cost value.
        /// </summary>
        private bool m_blnRetailReadyEnable;
        /// <summary>
        /// Inside the retail-ready block, true limits the override to the special cost and skips
        /// the retail-level cost.
        /// </summary>
        private bool m_blnRetailReadySpecialsOnly;
        /// <summary>
        /// Picks the date used for the special lookups inside the retail-ready block, independent
        /// of m_blnSpecialsCheckoutDate.
        /// </summary>
        private bool m_blnRetailReadySpecialsCheckoutDate;

        private string m_strInvoiceNoPrefix;
        private int m_intImportEmployeeID;
        private int m_intImportLocationID;

        /// <summary>
        /// Passed to the resolver's SMS product lookups and to the PCS lookup in PriceItem;
        /// PcsSmsProductIDExists passes false for its PCS lookup no matter what this holds.
        /// Changing it affects later calls only.
        /// </summary>
        private bool _IgnoreInactiveProducts = false;
        public bool IgnoreInactiveProducts
        {
            get => _IgnoreInactiveProducts;
            set => _IgnoreInactiveProducts = value;
        }

        public string InvoiceNoPrefix
        {
            get
            {
                return m_strInvoiceNoPrefix;
            }
        }

        public int ImportEmployeeID
        {
            get
            {
                return m_intImportEmployeeID;
            }
        }

        public int ImportLocationID
        {
            get
            {
                return m_intImportLocationID;
            }
        }

        /// <summary>
        /// Same work as the two-connection constructor, with no transactions passed to any query or
        /// save.
        /// </summary>
        public static SMSPricing Create(
            SqlConnection scPcsConnection,
            SqlConnection scSmsConnection
        )
        {
            var result = new SMSPricing();
            result.Initialize(
                scPcsConnection,
                null,
                scSmsConnection,
                null);
            return result;
        }

        /// <summary>
        /// Non-blocking counterpart of Create; the instance is returned only after every load has
        /// finished.
        /// </summary>
        public static async Task<SMSPricing> CreateAsync(
         SqlConnection scPcsConnection,
         SqlConnection scSmsConnection)
        {
            var result = new SMSPricing();
            await result.InitializeAsync(scPcsConnection, null, scSmsConnection, null);
            return result;
        }

        /// <summary>
        /// Passes each transaction with the query or save on its own connection, so config rows
        /// written for missing keys join the SMS transaction.
        /// </summary>
        public static SMSPricing Create(
           SqlConnection scPcsConnection,
           SqlTransaction stPcsTransaction,
           SqlConnection scSmsConnection,
           SqlTransaction stSmsTransaction
        )
        {
            var result = new SMSPricing();
            result.Initialize(
                scPcsConnection,
                stPcsTransaction,
                scSmsConnection,
                stSmsTransaction);
            return result;
        }

        public static async Task<SMSPricing> CreateAsync(
            SqlConnection scPcsConnection,
            SqlTransaction stPcsTransaction,
            SqlConnection scSmsConnection,
            SqlTransaction stSmsTransaction)
        {
            var result = new SMSPricing();
            await result.InitializeAsync(scPcsConnection, stPcsTransaction, scSmsConnection, stSmsTransaction);
            return result;
        }

        // for async result creation
        private SMSPricing()
        {
        }

        /// <summary>
        /// Runs the blocking Initialize; the CreateAsync factories are the way to build an instance
        /// without blocking on the loads.
        /// </summary>
        public SMSPricing(
            SqlConnection scPcsConnection,
            SqlConnection scSmsConnection
        )
        {
            Initialize(
                scPcsConnection,
                null,
                scSmsConnection,
                null);
        }

        public SMSPricing(
            SqlConnection scPcsConnection,
            SqlTransaction stPcsTransaction,
            SqlConnection scSmsConnection,
            SqlTransaction stSmsTransaction
        )
        {
            Initialize(
                scPcsConnection,
                stPcsTransaction,
                scSmsConnection,
                stSmsTransaction);
        }

        /// <summary>
        /// The config map must be loaded first because every GetConfig helper reads it and adds to
        /// it. The resolver and the cached lists come afterwards and do not depend on the config
        /// values.
        /// </summary>
        private void Initialize(
            SqlConnection scPcsConnection,
            SqlTransaction stPcsTransaction,
            SqlConnection scSmsConnection,
            SqlTransaction stSmsTransaction
        )
        {
            m_dicSmsConfig = DbSmsConfig.GetConfigDictionary(scSmsConnection, stSmsTransaction);
            m_strCustomization = GetConfigString("DefaultCustomerCustomization", "", scSmsConnection, stSmsTransaction);
            m_blnSpecialsCheckoutDate = GetConfigBoolean("DefaultSpecialsCheckoutDate", true, scSmsConnection, stSmsTransaction);
            m_blnRetailReadyEnable = GetConfigBoolean("DefaultRetailReadyEnable", false, scSmsConnection, stSmsTransaction);
            m_blnRetailReadySpecialsOnly = GetConfigBoolean("DefaultRetailReadySpecialsOnly", false, scSmsConnection, stSmsTransaction);
            m_blnRetailReadySpecialsCheckoutDate = GetConfigBoolean("DefaultRetailReadySpecialsCheckOutDate", false, scSmsConnection, stSmsTransaction);

            m_strInvoiceNoPrefix = GetConfigString("InvoiceNoPrefix", "", scSmsConnection, stSmsTransaction);
            // LoadFirst runs before GetConfigInteger is called, even when the key exists, because
            // the default is an argument. With no key and no employee row, 0 is stored and
            // returned.
            m_intImportEmployeeID = GetConfigInteger("DefaultOrderImportEmployeeID", DbSmsEmployee.LoadFirst(scSmsConnection, stSmsTransaction)?.EmployeeID ?? 0, scSmsConnection, stSmsTransaction);
            m_intImportLocationID = GetConfigInteger("DefaultOrderImportLocationID", DbSmsProductLocation.LoadFirst(scSmsConnection, stSmsTransaction)?.ProductLocationID ?? 0, scSmsConnection, stSmsTransaction);

            m_prResolver = ProductResolver.Create (scPcsConnection, stPcsTransaction, scSmsConnection, stSmsTransaction);

            m_lstPcsSpecials = DbPcsProductRetailSpecial.LoadAllActive(scPcsConnection, stPcsTransaction);
            m_lstSmsExceptions = DbSmsProductException.LoadAllActive(scSmsConnection, stSmsTransaction);
            m_lstSmsCompanies = DbSmsCompany.LoadAll(scSmsConnection, stSmsTransaction);
            m_lstPcsRetails = DbPcsProductRetail.LoadAll(scPcsConnection, stPcsTransaction);
        }

        /// <summary>
        /// Same steps and order as Initialize, awaited one after another on the given connections;
        /// the LoadFirst calls for the two fallback IDs are synchronous calls even here.
        /// </summary>
        private async Task InitializeAsync(
            SqlConnection scPcsConnection,
            SqlTransaction stPcsTransaction,
            SqlConnection scSmsConnection,
            SqlTransaction stSmsTransaction
        )
        {
            m_dicSmsConfig = await DbSmsConfig.GetConfigDictionaryAsync(scSmsConnection, stSmsTransaction);
            m_strCustomization = await GetConfigStringAsync("DefaultCustomerCustomization", "", scSmsConnection, stSmsTransaction);
            m_blnSpecialsCheckoutDate = await GetConfigBooleanAsync("DefaultSpecialsCheckoutDate", true, scSmsConnection, stSmsTransaction);
            m_blnRetailReadyEnable = await GetConfigBooleanAsync("DefaultRetailReadyEnable", false, scSmsConnection, stSmsTransaction);
            m_blnRetailReadySpecialsOnly = await GetConfigBooleanAsync("DefaultRetailReadySpecialsOnly", false, scSmsConnection, stSmsTransaction);
            m_blnRetailReadySpecialsCheckoutDate = await GetConfigBooleanAsync("DefaultRetailReadySpecialsCheckOutDate", false, scSmsConnection, stSmsTransaction);

            m_strInvoiceNoPrefix = await GetConfigStringAsync("InvoiceNoPrefix", "", scSmsConnection, stSmsTransaction);


            m_intImportEmployeeID =
                await GetConfigIntegerAsync("DefaultOrderImportEmployeeID", DbSmsEmployee.LoadFirst(scSmsConnection, stSmsTransaction)?.EmployeeID ?? 0, scSmsConnection, stSmsTransaction);

            m_intImportLocationID =
                await GetConfigIntegerAsync("DefaultOrderImportLocationID", DbSmsProductLocation.LoadFirst(scSmsConnection, stSmsTransaction)?.ProductLocationID ?? 0, scSmsConnection, stSmsTransaction);

            m_prResolver = await ProductResolver.CreateAsync(scPcsConnection, stPcsTransaction, scSmsConnection, stSmsTransaction);

            m_lstPcsSpecials = await DbPcsProductRetailSpecial.LoadAllActiveAsync(scPcsConnection, stPcsTransaction);
            m_lstSmsExceptions = await DbSmsProductException.LoadAllActiveAsync(scSmsConnection, stSmsTransaction);
            m_lstSmsCompanies = await DbSmsCompany.LoadAllAsync(scSmsConnection, stSmsTransaction);
            m_lstPcsRetails = await DbPcsProductRetail.LoadAllAsync(scPcsConnection, stPcsTransaction);
        }

        /// <summary>
        /// A present value goes through Boolean.Parse, which accepts "True" or "False" in any
        /// letter case, trims surrounding white space and throws FormatException for anything else.
        /// A missing key is stored as "True" or "False", both in the map and as a new SMS config
        /// row, so the next load parses it.
        /// </summary>
        private bool GetConfigBoolean(
            string strConfigName,
            bool blnDefault,
            SqlConnection scSmsConnection,
            SqlTransaction stSmsTransaction = null
        )
        {
            bool result;
            if (m_dicSmsConfig.ContainsKey(strConfigName))
            {
                result = Boolean.Parse(m_dicSmsConfig[strConfigName]);
            }
            else
            {
                result = blnDefault;
                m_dicSmsConfig.Add(strConfigName, blnDefault.ToString());
                new DbSmsConfig()
                {
                    fldConfigKey = strConfigName,
                    fldConfigValue = result.ToString()
                }.Save (scSmsConnection, stSmsTransaction);
            }
            return result;
        }
        private async Task<bool> GetConfigBooleanAsync(
            string strConfigName,
            bool blnDefault,
            SqlConnection scSmsConnection,
            SqlTransaction stSmsTransaction = null
        )
        {
            bool result;
            if (m_dicSmsConfig.ContainsKey(strConfigName))
            {
                result = Boolean.Parse(m_dicSmsConfig[strConfigName]);
            }
            else
            {
                result = blnDefault;
                m_dicSmsConfig.Add(strConfigName, blnDefault.ToString());
                await new DbSmsConfig()
                {
                    fldConfigKey = strConfigName,
                    fldConfigValue = result.ToString()
                }.SaveAsync(scSmsConnection, stSmsTransaction);
            }
            return result;
        }

        /// <summary>
        /// A present value goes through int.Parse with the current culture, so non-numeric text or
        /// a value outside the int range throws. A missing key saves the default, such as the first
        /// employee's ID or 0, in the same way as the boolean helper.
        /// </summary>
        private int GetConfigInteger(
            string strConfigName,
            int intDefault,
            SqlConnection scSmsConnection,
            SqlTransaction stSmsTransaction = null
        )
        {
            int result;
            if (m_dicSmsConfig.ContainsKey(strConfigName))
            {
                result = int.Parse(m_dicSmsConfig[strConfigName]);
            }
            else
            {
                result = intDefault;
                m_dicSmsConfig.Add(strConfigName, intDefault.ToString());
                new DbSmsConfig()
                {
                    fldConfigKey = strConfigName,
                    fldConfigValue = result.ToString()
                }.Save(scSmsConnection, stSmsTransaction);
            }
            return result;
        }

        private async Task<int> GetConfigIntegerAsync(
            string strConfigName,
            int intDefault,
            SqlConnection scSmsConnection,
            SqlTransaction stSmsTransaction = null
        )
        {
            int result;
            if (m_dicSmsConfig.ContainsKey(strConfigName))
            {
                result = int.Parse(m_dicSmsConfig[strConfigName]);
            }
            else
            {
                result = intDefault;
                m_dicSmsConfig.Add(strConfigName, intDefault.ToString());
                await new DbSmsConfig()
                {
                    fldConfigKey = strConfigName,
                    fldConfigValue = result.ToString()
                }.SaveAsync (scSmsConnection, stSmsTransaction);
            }
            return result;
        }

        /// <summary>
        /// A stored value is returned as it is, without trimming; a missing key saves and returns
        /// strDefault, which every caller here passes as an empty string.
        /// </summary>
        private string GetConfigString(
            string strConfigName,
            string strDefault,
            SqlConnection scSmsConnection,
            SqlTransaction stSmsTransaction = null
        )
        {
            string result;
            if (m_dicSmsConfig.ContainsKey(strConfigName))
            {
                result = m_dicSmsConfig[strConfigName];
            }
            else
            {
                result = strDefault;
                m_dicSmsConfig.Add(strConfigName, result);
                new DbSmsConfig()
                {
                    fldConfigKey = strConfigName,
                    fldConfigValue = result
                }.Save(scSmsConnection, stSmsTransaction);
            }
            return result;
        }

        private async Task<string> GetConfigStringAsync(
            string strConfigName,
            string strDefault,
            SqlConnection scSmsConnection,
            SqlTransaction stSmsTransaction = null)
        {
            string result;
            if (m_dicSmsConfig.ContainsKey(strConfigName))
            {
                result = m_dicSmsConfig[strConfigName];
            }
            else
            {
                result = strDefault;
                m_dicSmsConfig.Add(strConfigName, result);
                await new DbSmsConfig()
                {
                    fldConfigKey = strConfigName,
                    fldConfigValue = result
                }.SaveAsync(scSmsConnection, stSmsTransaction);
            }
            return result;
        }


        /// <summary>
        /// The PCS lookup runs only when the SMS product is found, so the second flag is false
        /// whenever the first one is. The PCS lookup is keyed by the SMS product's PLU code.
        /// </summary>
        public PcsSmsProductIDExistsResult PcsSmsProductIDExists(int intSmsProductID)
        {
            var sp = m_prResolver.GetSmsProductByID(intSmsProductID, IgnoreInactiveProducts);
            DbPcsProduct pp = null;
            if (sp != null)
            {
                pp = m_prResolver.GetPcsProduct(sp.ProductPLUCode, false);
            }
            return new PcsSmsProductIDExistsResult(sp != null, pp != null);
        }

        /// <summary>
        /// Checks only the cached company list, so a company added after construction reads as
        /// missing.
        /// </summary>
        public bool SmsCompanyExists(int intSmsCompanyID)
        {
            return GetSmsCompany(intSmsCompanyID) != null;
        }

        /// <summary>
        /// Delegates to the resolver with the current IgnoreInactiveProducts setting; what counts
        /// as a failed item is decided there.
        /// </summary>
        public List<Data.SMSOrderFailedItem> ResolveProducts(Data.SMSOrder soOrder)
        {
            return m_prResolver.ResolveProducts(soOrder, IgnoreInactiveProducts);
        }

        public List<Data.SMSOrderFailedItem> ResolveProductsIgnoreInactive(Data.SMSOrder soOrder)
        {
            return m_prResolver.ResolveProductsIgnoreInactive(soOrder);
        }

        /// <summary>
        /// Throws ArgumentException when the company, the SMS product or the PCS product for its
        /// PLU code is missing. Each later step may overwrite result, so the order of the steps
        /// sets their precedence: base level, then special or exception, rebate, DBC delivery fee,
        /// retail-ready cost, and the zero fallback.
        /// </summary>
        public decimal PriceItem(
            int intSmsCompanyID,
            int intSmsProductID,
            DateTime dNow)
        {
            var SmsCompany = GetSmsCompany(intSmsCompanyID);
            if (SmsCompany == null)
            {
                throw new ArgumentException("Company ID " + intSmsCompanyID.ToString() + " not found in SMS");
            }

            var SmsProduct = m_prResolver.GetSmsProductByID(intSmsProductID, IgnoreInactiveProducts);
            if (SmsProduct == null)
            {
                throw new ArgumentException("Product ID " + intSmsProductID.ToString() + " not found in SMS");
            }

            var PcsProduct = m_prResolver.GetPcsProduct(SmsProduct.ProductPLUCode, IgnoreInactiveProducts);
            if (PcsProduct == null)
            {
                throw new ArgumentException("Product code '" + SmsProduct.ProductPLUCode + "' not found in PCS");
            }

            decimal result;

            // Level 0 uses the SMS list price; any other level takes the Value of the price the
            // product's indexer returns for that level.
            if (SmsCompany.CompanyPricingLevel == 0)
            {
                result = SmsProduct.ProductPrice;
            }
            else
            {
                result = SmsProduct[SmsCompany.CompanyPricingLevel].Value;
            }

            // With a special price and an exception, the lower one wins. Example: special 8.00 and
            // exception 7.50 gives 7.50; an exception of 9.00 gives 8.00. A special without a
            // price, or no special, lets the exception price stand alone.
            var Exception = GetSmsException(intSmsCompanyID, intSmsProductID, dNow);
            DbPcsProductRetailSpecial Special;

            if (m_blnSpecialsCheckoutDate)
            {
                Special = GetPcsSpecial(intSmsCompanyID, SmsProduct.ProductPLUCode, dNow);
            }
            else
            {
                Special = GetPcsSpecial(intSmsCompanyID, SmsProduct.ProductPLUCode, DateTime.Now);
            }


            if (Special != null)
            {
                if (Special.ProductRetailSpecialPrice != null)
                {
                    if (Exception != null)
                    {
                        if (Exception.ExceptionPrice < Special.ProductRetailSpecialPrice)
                        {
                            result = Exception.ExceptionPrice;
                        }
                        else
                        {
                            result = Special.ProductRetailSpecialPrice.Value;
                        }
                    }
                    else
                    {
                        result = Special.ProductRetailSpecialPrice.Value;
                    }
                }
                else if (Exception != null)
                {
                    result = Exception.ExceptionPrice;
                }
            }
            else if (Exception != null)
            {
                result = Exception.ExceptionPrice;
            }

            // The DBC branch below starts again from this value, so the rebate change is not
            // applied twice.
            decimal priceBeforeRebate = result;

            // A positive rebate grosses the price up: rebate 10 multiplies by 100/90, so 9.00
            // becomes about 10.00. A negative rebate scales it down: -20 multiplies by 0.8, so
            // 10.00 becomes 8.00. A rebate of exactly 100 divides by zero and throws.
            if (SmsCompany.CompanyRebate != null)
            {
                if (SmsCompany.CompanyRebate > 0)
                {
                    result *= 100 / (100 - SmsCompany.CompanyRebate.Value);
                }
                else if (SmsCompany.CompanyRebate < 0)
                {
                    result *= (SmsCompany.CompanyRebate.Value / 100 + 1);
                }
            }

            // For group 20 under "DBC", a delivery fee parsed from ProductCustomText5 with the
            // current culture replaces the rebated price. Example: 9.00 + 1.00 with rebate 10
            // gives 10.00 / 0.9 ≈ 11.11. Text that does not parse leaves the rebated price
            // unchanged.
            if (m_strCustomization == "DBC")
            {
                if (SmsCompany.GroupID != null)
                {
                    if (SmsCompany.GroupID.Value == 20)
                    {
                        decimal deliveryFee;
                        if (!String.IsNullOrEmpty(SmsProduct.ProductCustomText5) && decimal.TryParse(SmsProduct.ProductCustomText5, out deliveryFee))
                        {
                            result = (priceBeforeRebate + deliveryFee) / (1 - SmsCompany.CompanyRebate.GetValueOrDefault(0) / 100);
                        }
                    }
                }
            }

            // Replaces the selling price with a cost value when enabled. Each override applies
            // only when its cost field holds a value; otherwise the price reached so far is kept.
            if (m_blnRetailReadyEnable)
            {
                if (m_blnRetailReadySpecialsOnly)
                {
                    // Uses the retail-ready date flag, so this lookup can match a different
                    // special than the one used above for the price.
                    if (m_blnRetailReadySpecialsCheckoutDate)
                    {
                        Special = GetPcsSpecial(intSmsCompanyID, SmsProduct.ProductPLUCode, dNow);
                    }
                    else
                    {
                        Special = GetPcsSpecial(intSmsCompanyID, SmsProduct.ProductPLUCode, DateTime.Now);
                    }


                    if (Special != null)
                    {
                        if (Special.fldProductRetailSpecialCost != null)
                        {
                            result = Special.fldProductRetailSpecialCost.Value;
                        }
                    }
                }
                else
                {
                    // Levels 1 to 10 and level 0 both take fldPriceRetailCost; any other level
                    // leaves the price unchanged at this step.
                    var PcsRetail = GetPcsRetail(intSmsCompanyID);
                    if (PcsRetail != null)
                    {
                        if (PcsRetail.fldProductRetailLevel >= 1 && PcsRetail.fldProductRetailLevel <= 10)
                        {
                            if (PcsProduct.fldPriceRetailCost != null)
                            {
                                // This test only checks that the PCS product holds a value at the
                                // company's retail level; the value assigned is
                                // fldPriceRetailCost, not that level's price.
                                if (PcsProduct[PcsRetail.fldProductRetailLevel] != null)
                                {
                                    result = PcsProduct.fldPriceRetailCost.Value;
                                }
                            }
                        }
                        else if (PcsRetail.fldProductRetailLevel == 0)
                        {
                            if (PcsProduct.fldPriceRetailCost != null)
                            {
                                result = PcsProduct.fldPriceRetailCost.Value;
                            }
                        }
                    }

                    // A special with a cost overrides the retail-level cost set just above,
                    // whatever the company's retail level is.
                    if (m_blnRetailReadySpecialsCheckoutDate)
                    {
                        Special = GetPcsSpecial(intSmsCompanyID, SmsProduct.ProductPLUCode, dNow);
                    }
                    else
                    {
                        Special = GetPcsSpecial(intSmsCompanyID, SmsProduct.ProductPLUCode, DateTime.Now);
                    }


                    if (Special != null)
                    {
                        if (Special.fldProductRetailSpecialCost != null)
                        {
                            result = Special.fldProductRetailSpecialCost.Value;
                        }
                    }
                }
            }

            // Only an exact zero is replaced, and only by a positive list price; negative results
            // are returned as they are.
            if (result == 0 && SmsProduct.ProductPrice > 0)
            {
                result = SmsProduct.ProductPrice;
            }

            return result;
        }

        internal DbSmsProduct GetSmsProduct(int intSmsProductID)
        {
            return m_prResolver.GetSmsProductByID(intSmsProductID, IgnoreInactiveProducts);
        }

        /// <summary>
        /// Returns the first match in load order. Product codes are compared ordinally, which is
        /// case-sensitive, and a null code on either side counts as "". A date-dependent special
        /// matches from its start date inclusive up to its end date exclusive, so dNow equal to the
        /// end date does not match. Specials that are not date-dependent match at any time.
        /// </summary>
        internal DbPcsProductRetailSpecial GetPcsSpecial(
            int intSmsCompanyID,
            string strProductPLU,
            DateTime dNow)
        {
            return
                (
                    from pprs in m_lstPcsSpecials
                    where
                        pprs.fldProductRetailSpecialCompanyID == intSmsCompanyID
                        && string.CompareOrdinal(pprs.fldProductCode ?? "", strProductPLU ?? "") == 0
                        && (
                            !pprs.fldProductRetailSpecialDateDependent
                            || (
                                DateTime.Compare(dNow, pprs.fldProductRetailSpecialStartDate) >= 0
                                && DateTime.Compare(dNow, pprs.fldProductRetailSpecialEndDate) < 0
                            )
                        )
                    select pprs
                ).FirstOrDefault();
        }

        /// <summary>
        /// Uses the same rules as GetPcsSpecial: first match in load order, start date inclusive,
        /// end date exclusive, and any date when no date range is required.
        /// </summary>
        internal DbSmsProductException GetSmsException(
            int intSmsCompanyID,
            int intSmsProductID,
            DateTime dNow)
        {
            return
                (
                    from dspe in m_lstSmsExceptions
                    where
                        dspe.CompanyID == intSmsCompanyID
                        && dspe.ProductID == intSmsProductID
                        && (
                            !dspe.ExceptionDateRequired ||
                            (DateTime.Compare(dNow, dspe.ExceptionStartDate) >= 0
                            && DateTime.Compare(dNow, dspe.ExceptionEndDate) < 0)
                        )
                    select dspe
                ).FirstOrDefault();
        }

        /// <summary>
        /// Linear search of the cached list; returns null when no company has that ID.
        /// </summary>
        internal DbSmsCompany GetSmsCompany(int intSmsCompanyID)
        {
            return (from sc in m_lstSmsCompanies
                    where
                        sc.CompanyID == intSmsCompanyID
                    select sc).FirstOrDefault();
        }

        /// <summary>
        /// Returns the first retail row for the company, or null; PriceItem then makes no
        /// retail-level change at all.
        /// </summary>
        internal DbPcsProductRetail GetPcsRetail(int intSmsCompanyID)
        {
            return
                (
                    from ppr in m_lstPcsRetails
                    where
                        ppr.fldProductRetailCompanyID == intSmsCompanyID
                    select ppr
                ).FirstOrDefault();
        }
    }
}
