/*
 * Validates and completes the items of an SMSOrder against two product catalogues, SMS and PCS,
 * which the Create or CreateAsync factories load once into memory. Each item is matched in SMS
 * first: by ProductID when it is positive, falling back to ProductCode if the ID is unknown, and
 * otherwise by ProductCode alone. A match fills in the missing ID or code, the description and, if
 * empty, the item type. Items that pass SMS are then checked in PCS by their product code. Failing
 * items are collected with an error message instead of stopping the loop, so callers get one list
 * for the whole order.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Valtatia.SMSOrders.Data;

namespace Valtatia.SMSOrders
{
    /// <summary>
    /// Lookups are linear scans over the two cached lists, so results reflect the catalogues as
    /// they were when the instance was created.
    /// </summary>
    internal class ProductResolver
    {

        /// <summary>
        /// Private so that instances come from the factories, which fill both product lists; a bare
        /// instance would have null lists and every lookup would throw.
        /// </summary>
        private ProductResolver()
        {
        }

        /// <summary>
        /// Active matches win over inactive ones. The first pass takes the first active product
        /// whose code equals the PLU, ignoring case. Only when none exists and
        /// blnIgnoreInactiveProducts is false does a second pass return an inactive match. Example:
        /// with an inactive "ab1" and an active "AB1", searching "Ab1" returns the active one; with
        /// only the inactive one, it is returned when the flag is false and null is returned when
        /// it is true.
        /// </summary>
        internal DbPcsProduct GetPcsProduct(string strProductPLU, bool blnIgnoreInactiveProducts = false)
        {
            var pdrPcsProduct = m_lstPcsProducts
                .Where(pp => string.Equals(pp.fldProductCode, strProductPLU, StringComparison.OrdinalIgnoreCase) && pp.fldProductActive)
                .FirstOrDefault();

            if ((pdrPcsProduct is null) && !blnIgnoreInactiveProducts)
            {
                pdrPcsProduct = m_lstPcsProducts
                   .Where(pp => string.Equals(pp.fldProductCode, strProductPLU, StringComparison.OrdinalIgnoreCase) && !pp.fldProductActive)
                   .FirstOrDefault();
            }
            return pdrPcsProduct;
        }

        /// <summary>
        /// Same two-pass rule as GetPcsProduct, keyed on the numeric ProductID and using the SMS
        /// ProductInactive flag, whose sense is the opposite of the PCS active flag; passing true
        /// makes inactive products invisible and yields null.
        /// </summary>
        internal DbSmsProduct GetSmsProductByID(int intSmsProductID, bool blnIgnoreInactiveProducts = false)
        {
            var pdrSmsProduct = m_lstSmsProducts
                .Where(sp => (sp.ProductID == intSmsProductID) && !sp.ProductInactive).FirstOrDefault();

            if ((pdrSmsProduct is null) && !blnIgnoreInactiveProducts)
            {
                pdrSmsProduct = m_lstSmsProducts
                    .Where(sp => (sp.ProductID == intSmsProductID) && sp.ProductInactive).FirstOrDefault();
            }
            return pdrSmsProduct;
        }

        /// <summary>
        /// The code match ignores case; with duplicates of one code, the first active entry in list
        /// order is chosen before any inactive one.
        /// </summary>
        internal DbSmsProduct GetSmsProductByCode(string strSmsProductCode, bool blnIgnoreInactiveProducts = false)
        {
            var pdrSmsProduct = m_lstSmsProducts
                .Where(sp => string.Equals(sp.ProductPLUCode, strSmsProductCode, StringComparison.OrdinalIgnoreCase) && !sp.ProductInactive)
                .FirstOrDefault();

            if ((pdrSmsProduct is null) && !blnIgnoreInactiveProducts)
            {
                pdrSmsProduct = m_lstSmsProducts
                     .Where(sp => string.Equals(sp.ProductPLUCode, strSmsProductCode, StringComparison.OrdinalIgnoreCase) && sp.ProductInactive)
                     .FirstOrDefault();
            }
            return pdrSmsProduct;
        }

        /// <summary>
        /// Goes through all products in order and adds all failures to the result list.
        /// </summary>
        public List<SMSOrderFailedItem> ResolveProducts(SMSOrder soOrder, bool blnIgnoreInactiveProducts)
        {
            // One entry per failing item; an empty list means every item resolved, and an order
            // with no items also returns an empty list.
            List<SMSOrderFailedItem> lstResults = new List<SMSOrderFailedItem>();
            DbSmsProduct pdrSmsProduct = null;

            // Items are updated in place when a match is found, so resolved items keep their new
            // ID, code and description even if other items fail.
            foreach (var poiOrderItem in soOrder.OrderItems)
            {
                // Reset for each item so the ItemType defaulting below never uses the previous
                // item's product.
                pdrSmsProduct = null;
                string strError = null;
                // get the product ID from SMS
                if (poiOrderItem.ProductID > 0)
                {
                    // Lookups always pass false, so an inactive product is still returned and can
                    // be reported as inactive instead of as not found.
                    pdrSmsProduct = GetSmsProductByID(poiOrderItem.ProductID, false);
                    if (pdrSmsProduct == null)
                    {
                        // An unknown ID falls back to the code; on success the item's ID is
                        // replaced with the one found by code, while the supplied code is kept.
                        if (!string.IsNullOrEmpty(poiOrderItem.ProductCode))
                        {
                            pdrSmsProduct = GetSmsProductByCode(poiOrderItem.ProductCode, false);
                            if (pdrSmsProduct == null)
                            {
                                strError = "Neither ProductID " + poiOrderItem.ProductID.ToString() + " nor ProductCode \"" + poiOrderItem.ProductCode + "\" were found in SMS";
                            }
                            else
                            {
                                // With blnIgnoreInactiveProducts true, an inactive product is
                                // accepted and resolved like an active one.
                                if (!blnIgnoreInactiveProducts && pdrSmsProduct.ProductInactive)
                                {
                                    strError = "ProductID " + poiOrderItem.ProductID.ToString() + " was not found in SMS, but ProductCode \"" + poiOrderItem.ProductCode + "\" was found, but is marked inactive";
                                }
                                else
                                {
                                    poiOrderItem.ProductID = pdrSmsProduct.ProductID;
                                    poiOrderItem.SetProductDescription(pdrSmsProduct.ProductDescription);
                                }
                            }
                        }
                        else
                        {
                            strError = "Product ID " + poiOrderItem.ProductID.ToString() + " was not found in SMS";
                        }
                    }
                    else if (!blnIgnoreInactiveProducts && pdrSmsProduct.ProductInactive)
                    {
                        strError = "Product ID " + poiOrderItem.ProductID.ToString() + " was found in SMS, but is marked inactive";
                    }
                    else
                    {
                        // In the ID path the code is overwritten with the SMS PLU code, which is
                        // the code later checked in PCS.
                        poiOrderItem.ProductCode = pdrSmsProduct.ProductPLUCode;
                        poiOrderItem.SetProductDescription(pdrSmsProduct.ProductDescription);
                    }
                }
                else
                {
                    // determine the product ID from the product code
                    if (!string.IsNullOrEmpty(poiOrderItem.ProductCode))
                    {
                        pdrSmsProduct = GetSmsProductByCode(poiOrderItem.ProductCode, false);
                        if (pdrSmsProduct == null)
                        {
                            strError = "ProductCode \"" + poiOrderItem.ProductCode + "\" was not found in SMS";
                        }
                        else if (!blnIgnoreInactiveProducts && pdrSmsProduct.ProductInactive)
                        {
                            strError = "ProductCode \"" + poiOrderItem.ProductCode + "\" was found in SMS, but is marked inactive";
                        }
                        else
                        {
                            poiOrderItem.ProductID = pdrSmsProduct.ProductID;
                            poiOrderItem.SetProductDescription(pdrSmsProduct.ProductDescription);
                        }
                    }
                    else
                    {
                        strError = "Neither ProductID nor ProductCode were supplied";
                    }
                }

                // This runs even when strError is set, for example after an inactive match, so any
                // found product fills an empty ItemType whatever the outcome.
                if (string.IsNullOrEmpty(poiOrderItem.ItemType) && (pdrSmsProduct != null))
                {
                    poiOrderItem.ItemType = pdrSmsProduct.ProductTypeOrder;
                }

                // check the product in PCS
                if (strError == null)
                {
                    // PCS is consulted only for items that resolved cleanly in SMS, so each item
                    // gets at most one error message: the first failure found.
                    var pdrPcsProduct = GetPcsProduct(poiOrderItem.ProductCode, false);
                    if (pdrPcsProduct == null)
                    {
                        strError = "Product code \"" + poiOrderItem.ProductCode + "\" was not found in PCS";
                    }
                    else if (!blnIgnoreInactiveProducts && !pdrPcsProduct.fldProductActive)
                    {
                        strError = "Product code \"" + poiOrderItem.ProductCode + "\" was found in PCS, but is marked inactive";
                    }
                }

                if (strError != null)
                {
                    // The third argument is always false here, so this method does not separate
                    // inactive products from other failures.
                    lstResults.Add(new SMSOrderFailedItem(poiOrderItem, strError, false));
                }
            }
            return lstResults;
        }

        /// <summary>
        /// Goes through all products in order and adds all failures to the result list.
        /// </summary>
        public List<SMSOrderFailedItem> ResolveProductsIgnoreInactive(SMSOrder soOrder)
        {
            // Resolves like ResolveProducts with blnIgnoreInactiveProducts false, except that each
            // failure caused by an inactive product in SMS or PCS is flagged, letting callers tell
            // inactive items apart from missing ones.
            List<SMSOrderFailedItem> lstResults = new List<SMSOrderFailedItem>();
            DbSmsProduct pdrSmsProduct = null;

            foreach (var poiOrderItem in soOrder.OrderItems)
            {
                pdrSmsProduct = null;
                // Set only on the inactive branches; not-found and missing-input errors leave it
                // false.
                bool isInactive = false;
                string strError = null;
                // get the product ID from SMS
                if (poiOrderItem.ProductID > 0)
                {
                    pdrSmsProduct = GetSmsProductByID(poiOrderItem.ProductID, false);
                    if (pdrSmsProduct == null)
                    {
                        if (!string.IsNullOrEmpty(poiOrderItem.ProductCode))
                        {
                            pdrSmsProduct = GetSmsProductByCode(poiOrderItem.ProductCode, false);
                            if (pdrSmsProduct == null)
                            {
                                strError = "Neither ProductID " + poiOrderItem.ProductID.ToString() + " nor ProductCode \"" + poiOrderItem.ProductCode + "\" were found in SMS";
                            }
                            else
                            {
                                if (pdrSmsProduct.ProductInactive)
                                {
                                    strError = "ProductID " + poiOrderItem.ProductID.ToString() + " was not found in SMS, but ProductCode \"" + poiOrderItem.ProductCode + "\" was found, but is marked inactive";
                                    // A fallback from an unknown ID to an inactive code still
                                    // counts as inactive.
                                    isInactive = true;
                                }
                                else
                                {
                                    poiOrderItem.ProductID = pdrSmsProduct.ProductID;
                                    poiOrderItem.SetProductDescription(pdrSmsProduct.ProductDescription);
                                }
                            }
                        }
                        else
                        {
                            strError = "Product ID " + poiOrderItem.ProductID.ToString() + " was not found in SMS";
                        }
                    }
                    else if (pdrSmsProduct.ProductInactive)
                    {
                        strError = "Product ID " + poiOrderItem.ProductID.ToString() + " was found in SMS, but is marked inactive";
                        isInactive = true;
                    }
                    else
                    {
                        poiOrderItem.ProductCode = pdrSmsProduct.ProductPLUCode;
                        poiOrderItem.SetProductDescription(pdrSmsProduct.ProductDescription);
                    }
                }
                else
                {
                    // determine the product ID from the product code
                    if (!string.IsNullOrEmpty(poiOrderItem.ProductCode))
                    {
                        pdrSmsProduct = GetSmsProductByCode(poiOrderItem.ProductCode, false);
                        if (pdrSmsProduct == null)
                        {
                            strError = "ProductCode \"" + poiOrderItem.ProductCode + "\" was not found in SMS";
                        }
                        else if (pdrSmsProduct.ProductInactive)
                        {
                            strError = "ProductCode \"" + poiOrderItem.ProductCode + "\" was found in SMS, but is marked inactive";
                            isInactive = true;
                        }
                        else
                        {
                            poiOrderItem.ProductID = pdrSmsProduct.ProductID;
                            poiOrderItem.SetProductDescription(pdrSmsProduct.ProductDescription);
                        }
                    }
                    else
                    {
                        strError = "Neither ProductID nor ProductCode were supplied";
                    }
                }

                // As in ResolveProducts, an inactive SMS match still supplies an empty ItemType
                // even though the item is reported as failed.
                if (string.IsNullOrEmpty(poiOrderItem.ItemType) && (pdrSmsProduct != null))
                {
                    poiOrderItem.ItemType = pdrSmsProduct.ProductTypeOrder;
                }

                // check the product in PCS
                if (strError == null)
                {
                    var pdrPcsProduct = GetPcsProduct(poiOrderItem.ProductCode, false);
                    if (pdrPcsProduct == null)
                    {
                        strError = "Product code \"" + poiOrderItem.ProductCode + "\" was not found in PCS";
                    }
                    else if (!pdrPcsProduct.fldProductActive)
                    {
                        strError = "Product code \"" + poiOrderItem.ProductCode + "\" was found in PCS, but is marked inactive";
                        // An item that is active in SMS but inactive in PCS is also flagged as
                        // inactive.
                        isInactive = true;
                    }
                }

                if (strError != null)
                {
                    // isInactive is passed as the third argument, unlike the constant false in
                    // ResolveProducts.
                    lstResults.Add(new SMSOrderFailedItem(poiOrderItem, strError, isInactive));
                }
            }
            return lstResults;
        }

        /// <summary>
        /// Loads both catalogues without a transaction, PCS before SMS; an exception from either
        /// load propagates and no instance is returned.
        /// </summary>
        public static ProductResolver Create(SqlConnection scPcsConnection, SqlConnection scSmsConnection)
        {
            return new ProductResolver
            {
                m_lstPcsProducts = DbPcsProduct.LoadAll(scPcsConnection, null),
                m_lstSmsProducts = DbSmsProduct.LoadAll(scSmsConnection, null)
            };
        }

        /// <summary>
        /// The two loads are awaited one after the other, PCS first, rather than run in parallel.
        /// </summary>
        public static async System.Threading.Tasks.Task<ProductResolver> CreateAsync(SqlConnection scPcsConnection, SqlConnection scSmsConnection)
        {
            return new ProductResolver
            {
                m_lstPcsProducts = await DbPcsProduct.LoadAllAsync(scPcsConnection, null),
                m_lstSmsProducts = await DbSmsProduct.LoadAllAsync(scSmsConnection, null)
            };
        }

        /// <summary>
        /// Passes each transaction to the load for the connection beside it, so the catalogue reads
        /// can run inside transactions the caller already holds.
        /// </summary>
        public static ProductResolver Create(SqlConnection scPcsConnection, SqlTransaction stPcsTransaction,
            SqlConnection scSmsConnection, SqlTransaction stSmsTransaction)
        {
            return new ProductResolver
            {
                m_lstPcsProducts = DbPcsProduct.LoadAll(scPcsConnection, stPcsTransaction),
                m_lstSmsProducts = DbSmsProduct.LoadAll(scSmsConnection, stSmsTransaction)
            };
        }

        /// <summary>
        /// Async form of the transaction overload, again loading PCS before SMS.
        /// </summary>
        public static async System.Threading.Tasks.Task<ProductResolver> CreateAsync(SqlConnection scPcsConnection, SqlTransaction stPcsTransaction, SqlConnection scSmsConnection, SqlTransaction stSmsTransaction)
        {
            return new ProductResolver
            {
                m_lstPcsProducts = await DbPcsProduct.LoadAllAsync(scPcsConnection, stPcsTransaction),
                m_lstSmsProducts = await DbSmsProduct.LoadAllAsync(scSmsConnection, stSmsTransaction)
            };
        }

        #region list variables

        /// <summary>
        /// Filled once by a factory and only read afterwards; list order decides which of several
        /// equal matches a lookup returns.
        /// </summary>
        private List<DbSmsProduct> m_lstSmsProducts;
        /// <summary>
        /// PCS counterpart, searched by GetPcsProduct with the same first-match rule.
        /// </summary>
        private List<DbPcsProduct> m_lstPcsProducts;

        #endregion

    }
}
