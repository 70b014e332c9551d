/*
 * Loads orders, products and customers into the SMS database through helper classes such as
 * DBSMSOrders, DBSMSProduct and DBSMSCompany, using the SMS and PCS connection strings given to
 * the constructor. ImportOrderEDI takes a filled SMSOrder and resolves its company. It then
 * rejects or skips duplicates and writes the order header and lines inside one transaction,
 * reading PCS prices along the way. InsertOrders turns each GAPOrder into an SMSOrder and passes
 * it to ImportOrderEDI, so every order goes through that one method. InsertProducts and
 * InsertCustomers match each incoming record against existing rows and either insert it or
 * overwrite selected columns, logging a failed record and moving on to the next. GetFieldFromTable
 * reads one value with a query built by the caller, on a connection the caller has opened.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Valtatia.Logging;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    /// <summary>
    /// Each instance method opens its own connections from the two stored strings and closes them
    /// before returning, so no connection state is shared between calls.
    /// </summary>
    public class SMSDBHelpers
    {
        /// <summary>
        /// Carries one incoming order as ImportOrderEDI reads it. Dates stay as text here and are
        /// parsed only during import, where a blank date is replaced by a default.
        /// </summary>
        public class SMSOrder
        {
            public string OrderID;
            public string OrderNumber;
            public string OrderDate;
            public string OrderCheckoutDate;
            public string OrderDeliveryDate;
            public string OrderNotes;
            public string OrderInstructions;

            public string CompanyCode;
            public string CompanyName;
            public string VendorNo;
            public string VendorName;

            public string CustomerName;
            public string CustomerAddress;
            public string CustomerPhone;
            public string CustomerEmail;

            public string DeliveryAddress;
            public string OrderSource;
            public string OrderCreatedSource;

            public string CreditNote;
            /// <summary>
            /// When non-empty, it is looked up as an existing order's invoice number; when empty,
            /// the import builds one from the InvoiceNoPrefix setting and the new order ID.
            /// </summary>
            public string InvoiceNo;

            public long OrdersLocationID;

            public List<SMSOrderLine> OrderLines;

            public SMSOrderDelivery OrderDelivery;

            /// <summary>
            /// Every string starts as empty, not null, which the import relies on when it calls
            /// Trim on InvoiceNo without a null check. OrderLines and OrderDelivery stay null, so a
            /// caller must assign OrderLines before importing, because the import loop reads its
            /// Count.
            /// </summary>
            public SMSOrder()
            {
                OrderID = "";
                OrderNumber = "";
                OrderDate = "";
                OrderCheckoutDate = "";
                OrderDeliveryDate = "";
                OrderNotes = "";
                OrderInstructions = "";

                CompanyCode = "";
                CompanyName = "";
                VendorNo = "";
                VendorName = "";

                CustomerName = "";
                CustomerAddress = "";
                CustomerPhone = "";
                CustomerEmail = "";

                DeliveryAddress = "";
                OrderSource = "";
                OrderCreatedSource = "";

                CreditNote = "";
                InvoiceNo = "";

                OrdersLocationID = 0;
            }
        }

        /// <summary>
        /// One line of an incoming order. ItemCode or CustomerCodeCode must be non-empty for the
        /// line to be considered at all; ItemBarcode is only a fallback once one of those codes has
        /// failed to find a product.
        /// </summary>
        public class SMSOrderLine
        {
            /// <summary>
            /// Position stored for the line; null, zero or a negative value makes the import use
            /// the line's 1-based index in OrderLines instead.
            /// </summary>
            public int? Line;
            public string ItemID;
            public string ItemCode;
            public string ItemBarcode;
            public string ItemDescription;

            public string CustomerCodeCode;
            public decimal Quantity;
            public decimal PriceExGST;
            public string UOM;
            public string Notes;
            public string OrderCreatedSource;


            /// <summary>
            /// ItemBarcode starting as empty matters, because the import reads its Length without a
            /// null check.
            /// </summary>
            public SMSOrderLine()
            {
                Line = null;
                ItemID = "";
                ItemCode = "";
                ItemBarcode = "";
                ItemDescription = "";

                CustomerCodeCode = "";
                Quantity = 0;
                PriceExGST = 0;
                UOM = "";
                Notes = "";
                OrderCreatedSource = "";
            }
        }

        public class SMSOrderDelivery
        {
            public string OrderID;
            public string OrderDeliveryCompanyName;
            public string OrderDeliveryAddress1;
            public string OrderDeliveryAddress2;
            public string OrderDeliveryCity;
            public string OrderDeliveryState;
            public string OrderDeliveryPostcode;

            public SMSOrderDelivery()
            {
                OrderID = "";
                OrderDeliveryCompanyName = "";
                OrderDeliveryAddress1 = "";
                OrderDeliveryAddress2 = "";
                OrderDeliveryCity = "";
                OrderDeliveryState = "";
                OrderDeliveryPostcode = "";
            }
        }

        /// <summary>
        /// Connection string for the PCS database, which ImportOrderEDI opens only for price
        /// lookups.
        /// </summary>
        string m_strConnectionString_PCS = "";
        /// <summary>
        /// Connection string for the SMS database, which every instance method here reads and
        /// writes.
        /// </summary>
        string m_strConnectionString_SMS = "";
        public SMSDBHelpers(string strPCSConnection, string strSMSConnection)
        {
            m_strConnectionString_PCS = strPCSConnection;
            m_strConnectionString_SMS = strSMSConnection;
        }

        /// <summary>
        /// Writes one order and its lines to SMS. The flags decide what happens when data already
        /// exists: blnCheckOrderNoExisting looks the order number up within the company, and
        /// blnThrowOrderExistingMsg turns a found duplicate into an exception instead of a silent
        /// return. blnUpdateOrder reuses the order found by invoice number instead of inserting a
        /// header, and blnUpdateDuplicatedItem adds quantity to a product already on the order
        /// instead of reporting it. Line problems are thrown together only when
        /// blnThrowInvalidItemMsg is true; otherwise the good lines are committed.
        /// </summary>
        public void ImportOrderEDI(SMSOrder objOrder, string strDefaultSMSCompanyCode, bool blnCheckOrderNoExisting = true, bool blnThrowOrderExistingMsg = true, bool blnThrowInvalidItemMsg = true, bool blnAutoApproveOrder = false, bool blnUpdateDuplicatedItem = false, bool blnUpdateOrder = false, int intCurrentEmmployeeIDLogin = 1, int? intOrderLocationID = null)
        {
            // The first connection reads SMS outside the transaction, the second carries the
            // transaction and every write to the order, and the third reads PCS prices. The
            // duplicate-line check runs on the second connection with the transaction, so it sees
            // lines inserted earlier in this same import.
            using (SqlConnection sqlConn1 = new SqlConnection(m_strConnectionString_SMS))
            using (SqlConnection sqlConn2 = new SqlConnection(m_strConnectionString_SMS))
            using (SqlConnection sqlConn3 = new SqlConnection(m_strConnectionString_PCS))
            {
                // Declared outside the try so the finally block can dispose it. Disposing an
                // uncommitted SqlTransaction rolls it back, which undoes the header and any
                // inserted lines whenever an exception stops the method before the commit.
                SqlTransaction trans = null;
                try
                {
                    sqlConn1.Open();
                    sqlConn2.Open();
                    sqlConn3.Open();

                    // begin the transaction
                    trans = sqlConn2.BeginTransaction("UploadOrderTransaction");

                    // get the current Item picket status
                    string strOrderPicked = DBSMSConfig.GetValue(sqlConn1, "ImportOrderPicked");
                    DBSMSConfig.GetValue(sqlConn1, "DefaultCustomerCustomization");
                    // A missing ImportOrderPicked setting is created with FALSE. The insert runs
                    // on the non-transaction connection, so the setting stays in place even if
                    // this import later fails.
                    if (string.IsNullOrEmpty(strOrderPicked))
                    {
                        strOrderPicked = "FALSE";
                        DBSMSConfig.Insert(sqlConn1, "ImportOrderPicked", strOrderPicked);
                    }

                    // Null order fields are read as empty so the Length tests below are safe. The
                    // default company code applies only when both code and name are blank; vendor
                    // fields do not count. An order with only vendor fields is therefore matched
                    // by the default code first, and by vendor number only if that lookup fails.
                    string strCompanyName = objOrder.CompanyName ?? "";
                    string strCompanyCode = objOrder.CompanyCode ?? "";
                    string strVendorNo = objOrder.VendorNo ?? "";
                    string strVendorName = objOrder.VendorName ?? "";
                    if (strCompanyName.Trim().Length == 0 & strCompanyCode.Trim().Length == 0)
                        strCompanyCode = strDefaultSMSCompanyCode;

                    // Lookups run in a fixed order: code, vendor number, name, vendor name. Each
                    // one runs only while the ID is still zero or negative. For example, if code
                    // ABC is not found and vendor number V10 is found, the search stops there and
                    // name and vendor name are never tried.
                    long intCompanyID = 0;
                    if (strCompanyCode.Length > 0)
                        intCompanyID = DBSMSCompany.GetIDByCompanyCode(sqlConn1, strCompanyCode);

                    if (intCompanyID <= 0 & strVendorNo.Length > 0)
                        intCompanyID = DBSMSCompany.GetIDByVendorNo(sqlConn1, strVendorNo);

                    if (intCompanyID <= 0 & strCompanyName.Length > 0)
                        intCompanyID = DBSMSCompany.GetIDByName(sqlConn1, strCompanyName);

                    if (intCompanyID <= 0 & strVendorName.Length > 0)
                        intCompanyID = DBSMSCompany.GetIDByVendorName(sqlConn1, strVendorName);

                    // Choice of message: a given code or name produces the company wording;
                    // otherwise, given vendor fields produce the vendor wording. With nothing
                    // given, the company wording shows an empty code and name.
                    if (intCompanyID <= 0)
                    {
                        if (strCompanyCode.Length > 0 | strCompanyName.Length > 0)
                            throw new Exception("Company '" + strCompanyCode + "-" + strCompanyName + "' does not exist in the system. It must match either Company Code, Company Name, Vendor No or Vendor Name field in SMS.");
                        else if (strVendorNo.Length > 0 | strVendorName.Length > 0)
                            throw new Exception("Vendor/Venue/DC '" + strVendorNo + "-" + strVendorName + "' does not exist in the system. It must match either Company Code, Company Name, Vendor No or Vendor Name field in SMS.");
                        else
                            throw new Exception("Company '" + strCompanyCode + "-" + strCompanyName + "' does not exist in the system. It must match either Company Code, Company Name, Vendor No or Vendor Name field in SMS.");
                    }

                    // reset values
                    objOrder.CompanyName = DBSMSCompany.GetCompanyName(sqlConn1, intCompanyID);
                    // The caller's order object now holds the stored company name. A freight ID of
                    // -1 means none, so the object stays null and reaches the insert as a null
                    // int?. Any other ID is boxed here and unboxed back to int? in the insert
                    // call.
                    int intCompanyFreightID = DBSMSCompany.GetFreightCompanyID(sqlConn1, intCompanyID);

                    object lngOrderFreightCompanyID = null;
                    if (intCompanyFreightID != -1)
                        lngOrderFreightCompanyID = intCompanyFreightID;

                    // A blank order date becomes now, a blank checkout date becomes now plus one
                    // day, and a blank delivery date stays null. Only the order date is trimmed
                    // before parsing.
                    DateTime dtmOrderDate, dtmCheckoutDate;
                    DateTime? dtmDeliveryDate = null;
                    if (!string.IsNullOrEmpty(objOrder.OrderDate))
                        dtmOrderDate = GeneralMethods.ParseDateTime(objOrder.OrderDate.Trim());
                    else
                        dtmOrderDate = DateTime.Now;


                    if (!string.IsNullOrEmpty(objOrder.OrderCheckoutDate))
                        dtmCheckoutDate = GeneralMethods.ParseDateTime(objOrder.OrderCheckoutDate);
                    else
                        dtmCheckoutDate = DateTime.Now.AddDays(1);

                    if (!string.IsNullOrEmpty(objOrder.OrderDeliveryDate))
                        dtmDeliveryDate = GeneralMethods.ParseDateTime(objOrder.OrderDeliveryDate);

                    string strAdminNotes = objOrder.OrderNotes ?? "";
                    string strOrderInstructions = objOrder.OrderInstructions ?? "";
                    string strOrderNumber = objOrder.OrderNumber ?? "";
                    // -1 marks that no order is known yet. For a new order it changes only when
                    // InsertOrderEDI returns the new ID.
                    long lngOrderID = -1;
                    string strInvoiceNo = "";
                    // The invoice number is checked first. If it is found, an exception names the
                    // existing order when blnThrowOrderExistingMsg is set. Otherwise, with
                    // blnUpdateOrder, that order's ID is kept and no header is inserted. Failing
                    // both, the method returns before any write through the transaction.
                    if (objOrder.InvoiceNo.Trim().Length > 0)
                    {
                        bool blnDispatched = false;
                        decimal decPercentPicked = 0;
                        strInvoiceNo = objOrder.InvoiceNo;
                        long lngCheckByOrderAccountID = DBSMSOrders.CheckByOrderAccountID(sqlConn1, strInvoiceNo, ref blnDispatched, ref decPercentPicked);
                        if (lngCheckByOrderAccountID > 0)
                        {
                            if (blnThrowOrderExistingMsg)
                                throw new Exception("Invoice Number - '" + strInvoiceNo + "' already exists in the system (SMS Order ID: " + lngCheckByOrderAccountID.ToString() + ")");
                            else if (blnUpdateOrder)
                            {
                                lngOrderID = lngCheckByOrderAccountID;
                            }
                            else
                                return;
                        }
                    }

                    // The order-number check is scoped to the resolved company ID. A found order
                    // always leads to either an exception or a return, whatever blnUpdateOrder
                    // says.
                    if (blnCheckOrderNoExisting)
                    {
                        lngOrderID = DBSMSOrders.CheckByOrderNumber(sqlConn1, (int)intCompanyID, strOrderNumber);
                        if (lngOrderID > 0)
                        {
                            if (blnThrowOrderExistingMsg)
                                throw new Exception("Order Number - '" + strOrderNumber + "' already exists in the system (SMS Order ID: " + lngOrderID.ToString() + ")");
                            else
                                return;
                        }
                    }


                    // blnAutoApproveOrder only changes this source text, giving "EDI
                    // Importing_Approve"; the text is passed to InsertOrderEDI with the header.
                    string strUpdatedSource = "EDI Importing";
                    if (blnAutoApproveOrder)
                        strUpdatedSource += "_Approve";

                    // In update mode the header found by invoice number is left as it is, and the
                    // loop adds lines to it.
                    if (blnUpdateOrder == false)
                    {
                        // create the new order
                        lngOrderID = DBSMSOrders.InsertOrderEDI(
                          sqlConn2,
                          trans,
                          intCurrentEmmployeeIDLogin,
                          dtmOrderDate,
                          strOrderInstructions,
                          false,
                          false,
                          dtmCheckoutDate,
                          false,
                          strOrderNumber,
                          false,
                          (int)intCompanyID,
                          strAdminNotes,
                          false,
                          false,
                          false,
                          0,
                          0,
                          strInvoiceNo,
                          false,
                          DateAndTime.Now,
                          false,
                          intOrderLocationID,
                          false,
                          "",
                          "",
                          null,
                          null,
                          (int?)lngOrderFreightCompanyID,
                          0,
                          false,
                          null,
                          0,
                          0,
                          null,
                          null,
                          strUpdatedSource,
                          0,
                          null,
                          dtmDeliveryDate
                        );

                        // An order without an invoice number gets one built from the
                        // InvoiceNoPrefix setting and the new order ID; for example, prefix INV
                        // and ID 5012 give INV5012. It is written through the transaction, so it
                        // rolls back together with the order.
                        if (strInvoiceNo.Length == 0)
                        {
                            strInvoiceNo = DBSMSConfig.GetValue(sqlConn1, "InvoiceNoPrefix") + lngOrderID.ToString();
                            DBSMSOrders.Update(sqlConn2, trans, (int)lngOrderID, new SqlParameter("@OrderAccountID", strInvoiceNo));
                        }
                    }

                    // Line problems are appended here, each ending in CRLF, instead of stopping
                    // the loop, so one import can report every bad line at once.
                    string strErrorMsgItems = "";

                    // loop all orders line
                    for (int i = 0; i <= objOrder.OrderLines.Count - 1; i++)
                    {
                        SMSOrderLine objOrderLine = objOrder.OrderLines[i];

                        string strCustomerCode = objOrderLine.CustomerCodeCode;
                        string strItemCode = objOrderLine.ItemCode;
                        string strItemDescription = objOrderLine.ItemDescription;
                        string strProductNotes = "";
                        decimal decOrderedQty, decPrice;

                        // The UOM is trimmed and upper-cased so the mapping below matches whatever
                        // the case or spacing; for example, " kg" becomes KG.
                        string strUOM = objOrderLine.UOM ?? "";
                        string strProductTypeOrder = "";
                        strUOM = strUOM.Trim().ToUpper();

                        if (Information.IsNumeric(objOrderLine.Quantity))
                            decOrderedQty = objOrderLine.Quantity;
                        else
                            decOrderedQty = 1;

                        // A line with neither a PLU nor a customer code is reported and skipped
                        // here, so a barcode alone never identifies a product.
                        if (string.IsNullOrEmpty(strItemCode) & string.IsNullOrEmpty(strCustomerCode))
                        {
                            strErrorMsgItems += "Product Code is empty!" + "\r\n";
                            continue;
                        }

                        // search for the product ID. FIRST check for the PLU Code
                        int intProductID = -1;
                        // Search order is PLU, then the product's customer code, then the customer
                        // code table, then the barcode; each later step runs only while the ID is
                        // still -1.
                        if (strItemCode.Trim().Length > 0)
                            intProductID = (int)DBSMSProduct.GetIDByPLU(sqlConn1, strItemCode);

                        // check for the Customer Code
                        if (intProductID == -1 & strCustomerCode.Trim().Length > 0)
                        {
                            intProductID = (int)DBSMSProduct.GetIDByProductCustomerCode(sqlConn1, strCustomerCode);
                            if (intProductID == -1)
                            {
                                // The customer code table can hold several products for one code.
                                // A single row decides directly. For several rows, the order
                                // line's description picks the row whose description starts with
                                // it, and if that does not give exactly one row, the first row
                                // wins. In both cases strItemCode becomes the chosen product's
                                // PLU, which the later pricing and weight lookups use.
                                DataTable productCodeTable = DBSMSCustomerCode.GetCustomerCodeTable(sqlConn1, strCustomerCode);
                                if (productCodeTable.Rows.Count == 1)
                                {
                                    intProductID = Conversions.ToInteger(productCodeTable.Rows[0]["ProductID"]);
                                    strItemCode = DBSMSProduct.GetPLUCode(sqlConn1, intProductID);
                                }
                                else if (productCodeTable.Rows.Count > 1)
                                {
                                    // Single quotes are doubled so the description can sit inside
                                    // the quoted filter. A null description becomes empty, which
                                    // matches every row, so the first row is then used.
                                    DataRow[] drsProucts = productCodeTable.Select("CustomerCodeDescription LIKE '" + (strItemDescription ?? "").Replace("'", "''") + "%'");
                                    if (drsProucts.Length == 1)
                                    {
                                        intProductID = Conversions.ToInteger(drsProucts[0]["ProductID"]);
                                    }
                                    else
                                    {
                                        intProductID = Conversions.ToInteger(productCodeTable.Rows[0]["ProductID"]);
                                    }
                                    strItemCode = DBSMSProduct.GetPLUCode(sqlConn1, intProductID);
                                }
                            }
                        }

                        // only check for barcode if Plu Code Is not found
                        if (intProductID == -1 & objOrderLine.ItemBarcode.Length > 0)
                            intProductID = (int)DBSMSProduct.GetIDByBarcode(sqlConn1, objOrderLine.ItemBarcode.Trim());

                        // Each line has three possible outcomes. A product not found is reported.
                        // A product already on the order is either added to or reported, depending
                        // on blnUpdateDuplicatedItem. Otherwise a new detail row is inserted.
                        // Through the transaction, the existing-line check also catches a product
                        // listed twice in this same import.
                        if (intProductID == -1)
                            strErrorMsgItems += "Product - PLU '" + strItemCode + "' -  External Code '" + strCustomerCode + "' does not exist in the system." + "\r\n";
                        else if (DBSMSOrdersDetails.CheckOrderLineExisting(sqlConn2, trans, lngOrderID, intProductID) > 0)
                        {
                            // we don't throw the exception error, we just update the item to total qty
                            if (blnUpdateDuplicatedItem)
                                DBSMSOrdersDetails.AddMoreOrderQty(sqlConn2, trans, (int)lngOrderID, intProductID, decOrderedQty);
                            else
                                strErrorMsgItems += "Product - PLU '" + strItemCode + "' -  External Code '" + strCustomerCode + "' duplicated." + "\r\n";
                        }
                        else
                        {
                            // Known spellings collapse to KILO, EACH or CARTON, and any other text
                            // passes through unchanged; for example, KGM becomes KILO and BOX
                            // stays BOX. An empty UOM is filled from the product's own order type
                            // just after.
                            switch (strUOM)
                            {
                                case "KILO":
                                case "KG":
                                case "KGM":
                                case "KILOGRAM":
                                case "KILOGRAMS":
                                    strProductTypeOrder = "KILO";
                                    break;

                                case "EACH":
                                case "EA":
                                    strProductTypeOrder = "EACH";
                                    break;

                                case "CARTON":
                                case "CTN":
                                    strProductTypeOrder = "CARTON";
                                    break;

                                default:
                                    strProductTypeOrder = strUOM;
                                    break;
                            }

                            if (strProductTypeOrder.Trim().Length == 0)
                                strProductTypeOrder = DBSMSProduct.GetProductTypeOrder(sqlConn1, intProductID);

                            // combine both notes
                            strProductNotes = DBSMSCompanyProductNote.GetNoteByProductID(sqlConn1, intCompanyID, intProductID.ToString()) + " " + objOrderLine.Notes;
                            // The company-specific product note and the line note are joined with
                            // a space and trimmed, so when either one is empty no stray space is
                            // stored.
                            strProductNotes = strProductNotes.Trim();


                            // get the price
                            string strUsePCSPrice = GeneralMethods.ParseBoolean(DBSMSConfig.GetValue(sqlConn1, "DefaultUsePCSPrice", "FALSE")).ToString();
                            // Both settings are read for every line and turned into True/False
                            // text before conversion. When they are missing, DefaultUsePCSPrice
                            // defaults to false and ImportOrderUsePricingLogic to true, so without
                            // configuration the pricing-logic path is taken and PriceExGST on the
                            // order line is not used.
                            string strImportOrderPricingLogic = GeneralMethods.ParseBoolean(DBSMSConfig.GetValue(sqlConn1, "ImportOrderUsePricingLogic", "TRUE")).ToString();
                            if (Conversions.ToBoolean(strUsePCSPrice))
                            {
                                decPrice = AccountingFunctions.GetProductPrice(sqlConn3, intCompanyID, strItemCode);
                                // The PCS company price counts as missing below 0.009, so a price
                                // of 0.005 falls through to the general PCS product price.
                                if (Convert.ToDouble(decPrice) <= 0.009)
                                    decPrice = DBPCSProduct.GetPrice(sqlConn3, strItemCode);
                            }
                            else if (Conversions.ToBoolean(strImportOrderPricingLogic))
                            {
                                // The pricing logic receives both connections and the time of
                                // import, not the order date.
                                decPrice = DBSMSProduct.GetPricingLogic(sqlConn1, sqlConn3, intCompanyID, strItemCode, DateAndTime.Now);
                            }
                            else
                                decPrice = objOrderLine.PriceExGST;

                            // if the price still equal to zero, get it from Order item
                            if (decPrice <= 0)
                                decPrice = DBSMSProduct.GetPrice(sqlConn1, intProductID);

                            // A price that is still zero or less has already been replaced by the
                            // SMS product price. The weight-based check is keyed by strItemCode,
                            // which holds the PLU chosen through the customer code table, or the
                            // line's own code when the product was found by PLU or barcode.
                            bool blnProductTypeKilo = DBSMSProduct.IsWeightBased(sqlConn1, strItemCode);
                            // The item cost comes from the SMS product by ID and is stored on the
                            // detail row beside the price.
                            decimal decItemCost = DBSMSProduct.GetCost(sqlConn1, intProductID);

                            decimal decOrderKilos;
                            decimal decOrderCussLabels;
                            bool blnAutoAllocate;

                            // The picked setting is read once per import and compared without
                            // regard to case. When it is TRUE, the line is stored auto-allocated:
                            // a weight product takes the ordered quantity as kilos with
                            // decOrderCussLabels set to 1, and other products take it as
                            // decOrderCussLabels, so 12 ordered gives 12 and 0 kilos. Otherwise
                            // both values are zero and there is no auto-allocation.
                            if (Strings.UCase(strOrderPicked) == "TRUE")
                            {
                                if(blnProductTypeKilo)
                                {
                                    decOrderKilos = decOrderedQty;
                                    decOrderCussLabels = 1;
                                    blnAutoAllocate = true;
                                }
                                else
                                {
                                    decOrderKilos = 0;
                                    decOrderCussLabels = decOrderedQty;
                                    blnAutoAllocate = true;
                                }
                            }
                            else
                            {
                                decOrderKilos = 0;
                                decOrderCussLabels = 0;
                                blnAutoAllocate = false;
                            }

                            // A positive Line wins; otherwise the 1-based loop position is used.
                            // For the third line, a Line of null or 0 gives 3, and a Line of 7
                            // gives 7. Positions count skipped lines too, so the numbers can have
                            // gaps, and two lines with the same Line value get the same number.
                            int intOrdersDetailID = (i + 1);
                            if (objOrderLine.Line != null)
                            {
                                if (objOrderLine.Line > 0)
                                    intOrdersDetailID = (int)objOrderLine.Line;
                            }


                            // Inserted through the transaction, so the row becomes permanent only
                            // at the commit after the loop.
                            DBSMSOrdersDetails.Insert(
                              sqlConn2,
                              trans,
                              (int)lngOrderID,
                              intProductID,
                              strProductTypeOrder,
                              decPrice,
                              decOrderedQty,
                              decOrderKilos,
                              blnAutoAllocate,
                              "",
                              blnProductTypeKilo,
                              false,
                              strProductNotes,
                              decOrderCussLabels,
                              intOrdersDetailID,
                              null,
                              null,
                              null,
                              decItemCost
                            );
                        }
                    }


                    // When there are errors and blnThrowInvalidItemMsg is set, the collected text
                    // is thrown, and the dispose in the finally block rolls back the header and
                    // every inserted line. Without the flag, the error text is dropped and the
                    // good lines are committed, which is how InsertOrders imports partial orders.
                    if (strErrorMsgItems.Trim().Length > 0 & blnThrowInvalidItemMsg)
                        throw new Exception(strErrorMsgItems);
                    else
                    {
                        // commit the transaction
                        try
                        {
                            trans.Commit();
                        }
                        catch (Exception ex)
                        {
                            // If the commit fails, a rollback is attempted, and any error from
                            // that rollback is ignored.
                            try
                            {
                                trans.Rollback();
                            }
                            catch (Exception ex2)
                            {
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Runs on every exit, whether success, an early return or an exception. The
                    // transaction is disposed first, then all three connections are closed and
                    // disposed.
                    if (trans != null)
                        trans.Dispose();

                    sqlConn1.Close();
                    sqlConn2.Close();
                    sqlConn3.Close();

                    sqlConn1.Dispose();
                    sqlConn2.Dispose();
                    sqlConn3.Dispose();
                }
            }
        }

        /// <summary>
        /// Inserts or updates SMS products from a product list, keyed by PLU. It returns false only
        /// when the connection, the table load or the initial lookups fail. A failure on one
        /// product is logged and the loop goes on, so true does not mean every product was written.
        /// strDefaultProductPackaging sets the packaging of inserted products.
        /// strDefaultProductType is looked up once, but each item replaces it.
        /// </summary>
        internal bool InsertProducts(List<Model.Product> lstProducts, string strDefaultProductType = "N/A", string strDefaultProductPackaging = "N/A")
        {
            // These locals carry one product's values across iterations. Values assigned per item
            // are overwritten each time; the rest keep these initial defaults and are passed
            // unchanged to every insert.
            int intProductID;
            string strPLUCode = null;
            int intProductTypeID = 0;
            string strProductDesc = "";
            int intPackagingID = 0;
            decimal decPricing = 0;
            // Price levels 4 to 30 stay zero; only levels 1 to 3 are taken from the item.
            decimal priceLvl1 = 0, priceLvl2 = 0, priceLvl3 = 0, priceLvl4 = 0, priceLvl5 = 0, priceLvl6 = 0, priceLvl7 = 0, priceLvl8 = 0, priceLvl9 = 0, priceLvl10 = 0;
            decimal priceLvl11 = 0, priceLvl12 = 0, priceLvl13 = 0, priceLvl14 = 0, priceLvl15 = 0, priceLvl16 = 0, priceLvl17 = 0, priceLvl18 = 0, priceLvl19 = 0, priceLvl20 = 0;

            bool blnProductInactive = false;
            bool blnWeightBased = false;
            long lngBarcode = 0;
            string strCompanyTypeID = "N/A";
            short intCyphertype = 0;
            string strAccountingCode = "";
            int intLocationID = 0;
            bool blnProductTax = false;
            decimal decProductWeight = 0;
            string strProductTypeOrder = "EACH";
            short intSpeciesID = 0;
            int intAreaID = 0;
            int intProductGroupID = 1;
            decimal decCost = 0;
            string strproductCustomText2 = "";
            string strproductCustomText1 = "";
            string productCustomerCode = "";
            bool productOrderWarn = false;
            string strproductBrandName = "";

            int? intUnitOfMeasureID = null;
            decimal decproductCurrentQty = 0;
            decimal decproductCurrentWeight = 0;

            decimal decPriceLvl21 = 0, decPriceLvl22 = 0, decPriceLvl23 = 0, decPriceLvl24 = 0, decPriceLvl25 = 0;
            decimal decPriceLvl26 = 0, decPriceLvl27 = 0, decPriceLvl28 = 0, decPriceLvl29 = 0, decPriceLvl30 = 0;

            string strproductCustomText3 = "";
            string strproductCustomText4 = "";
            string strproductCustomText5 = "";
            int intPackSizeID = 0;
            string strproductReplacementCode1 = "";
            string strproductReplacementCode2 = "";

            bool productIsSynch = false;

            // The three sync dates are taken once, at the start of the method, so every product
            // inserted in one call shares them.
            DateTime datProductLastSyncBL = DateAndTime.Now;
            DateTime datProductLastSyncBN = DateAndTime.Now;
            DateTime datProductLastSyncFS = DateAndTime.Now;

            decimal decMinPrice = 0;
            string productGLCode = "";
            Guid productCategoryID = new Guid();
            decimal decProductFeightCost = 0;
            bool productExcludeOrderSearch = false;

            string strUOM = "";

            try
            {
                // One SMS connection serves the whole batch, and each insert or update runs
                // directly on it with no transaction, so products written before a later failure
                // stay written.
                using (SqlConnection sqlConn = new SqlConnection(m_strConnectionString_SMS))
                {
                    sqlConn.Open();

                    // The whole Product table is loaded into memory once, so each item's PLU is
                    // matched with DataTable.Select instead of one query per item.
                    string strSQL = "SELECT ProductID, " +
                                    "      ProductPLUCode," +
                                    "      ProductTypeID," +
                                    "      ProductDescription," +
                                    "      ProductPackagingID," +
                                    "      ProductPrice," +
                                    "      PriceLvl1," +
                                    "      PriceLvl2," +
                                    "      PriceLvl3," +
                                    "      PriceLvl4," +
                                    "      PriceLvl5," +
                                    "      PriceLvl6," +
                                    "      PriceLvl7," +
                                    "      PriceLvl8," +
                                    "      PriceLvl9," +
                                    "      PriceLvl10," +
                                    "      PriceLvl11," +
                                    "      PriceLvl12," +
                                    "      PriceLvl13," +
                                    "      PriceLvl14," +
                                    "      PriceLvl15," +
                                    "      PriceLvl16," +
                                    "      PriceLvl17," +
                                    "      PriceLvl18," +
                                    "      PriceLvl19," +
                                    "      PriceLvl20," +
                                    "      ProductInactive," +
                                    "      ProductWeightBased," +
                                    "      ProductEANBarcode," +
                                    "      CompanyTypeID," +
                                    "      CyhperType," +
                                    "      ProductAccountingCode," +
                                    "      ProductTax," +
                                    "      ProductLocationID," +
                                    "      ProductWeight," +
                                    "      ProductTypeOrder," +
                                    "      ProductAreaID," +
                                    "      SpecieCode," +
                                    "      ProductGroupID," +
                                    "      ProductCost," +
                                    "      ProductCustomText2," +
                                    "      ProductCustomText1," +
                                    "      ProductCustomerCode," +
                                    "      ProductOrderWarn," +
                                    "      ProductBrandName," +
                                    "      UnitOfMeasureID," +
                                    "      ProductCurrentQTY," +
                                    "      ProductCurrentWeight," +
                                    "      PriceLvl21," +
                                    "      PriceLvl22," +
                                    "      PriceLvl23," +
                                    "      PriceLvl24," +
                                    "      PriceLvl25," +
                                    "      PriceLvl26," +
                                    "      PriceLvl27," +
                                    "      PriceLvl28," +
                                    "      PriceLvl29," +
                                    "      PriceLvl30," +
                                    "      ProductCustomText3," +
                                    "      ProductCustomText4," +
                                    "      ProductCustomText5," +
                                    "      ProductReplacementCode1," +
                                    "      ProductReplacementCode2," +
                                    "      ProductIsSynch," +
                                    "      PackSizeID," +
                                    "      ProductLastSyncBL," +
                                    "      ProductLastSyncBN," +
                                    "      ProductLastSyncFS," +
                                    "      ProductMinPrice," +
                                    "      ProductGLCode," +
                                    "      ProductCategoryID," +
                                    "      ProductFeightCost," +
                                    "      ProductExcludeOrderSearch" +
                                    " FROM Product";

                    DataTable dtTable;
                    using (SqlCommand sqlCmd = new SqlCommand(strSQL, sqlConn))
                    {
                        SqlDataAdapter sqlAdapter = new SqlDataAdapter(sqlCmd);
                        dtTable = new DataTable("Product");
                        sqlAdapter.Fill(dtTable);
                    }

                    // The packaging, location, area and group IDs come from the named defaults;
                    // they apply to every inserted product, and location is also written on
                    // update. The type and species set here are replaced for each item by lookups
                    // of its department and sub-department names.
                    intProductTypeID = DBSMSProductType.GetID(sqlConn, strDefaultProductType);
                    intPackagingID = DBSMSProductPackaging.GetID(sqlConn, strDefaultProductPackaging);

                    intLocationID = DBSMSProductLocation.GetID(sqlConn, "N/A");
                    intAreaID = DBSMSProductArea.GetID(sqlConn, "N/A");
                    intProductGroupID = DBSMSProductGroup.GetID(sqlConn, "N/A");
                    intSpeciesID = (short)DBSMSSpecie.GetID(sqlConn, "N/A");
                    // Abbreviation table that turns a UOM abbreviation into the full name stored
                    // as ProductTypeOrder.
                    DataTable dtbl_unitOfMeasure = DBSMSxAbbreviatedType.GetDataTable(sqlConn);
                    DBSMSProductLocation.GetProductLocationDataTable(sqlConn);


                    foreach (Model.Product item in lstProducts)
                    {
                        // An item without a PLU is imported under its APN only when its department
                        // code is 49; any other such item is skipped without logging. The APN is
                        // written back into the item, so the caller's object changes.
                        if (item.plu == null)
                        {
                            if (!string.IsNullOrEmpty(item.apn) && item.deptCode == "49")
                                item.plu = item.apn;
                            else
                                continue;
                        }
                        // Each item has its own try, so one bad product is logged and the
                        // remaining items still load.
                        try
                        {
                            // generate the PLU Code
                            strPLUCode = item.plu.ToString().Trim();

                            // A gstPercent above zero gives accounting code MG and sets the tax
                            // flag; zero or less gives M and no tax.
                            strAccountingCode = Conversions.ToString(Interaction.IIf((item.gstPercent > 0), "MG", "M"));

                            // generate the Item Description
                            if ((item.text1 ?? "").Trim().Length > 0)
                                strProductDesc = Strings.Mid(item.text1, 1, 100);
                            else
                                strProductDesc = Strings.Mid(item.name, 1, 100);

                            blnProductTax = Conversions.ToBoolean(Interaction.IIf((item.gstPercent > 0), true, false));

                            // we need to return the price with GST Excluded
                            decPricing = GeneralMethods.ParseDecimal((double)item.price / 100);
                            // The price is divided by 100 and the cost by 10000 before storage, so
                            // a price of 1250 becomes 12.5 and a cost of 125000 becomes 12.5.
                            // Price levels 1 to 3 are taken without scaling.
                            decCost = GeneralMethods.ParseDecimal((double)item.cost / 10000);
                            priceLvl1 = GeneralMethods.ParseDecimal(item.price1);
                            priceLvl2 = GeneralMethods.ParseDecimal(item.price2);
                            priceLvl3 = GeneralMethods.ParseDecimal(item.price3);

                            // A salesMode of 0 marks the product as weight-based; any other value
                            // does not.
                            blnWeightBased = Conversions.ToBoolean(Interaction.IIf((item.salesMode == 0), true, false));

                            // Every imported product is written as active, on update as well, so
                            // importing a product again reactivates it if it was inactive.
                            blnProductInactive = false;

                            string strBarcode = (item.apn ?? "").Trim();
                            // The barcode comes from one of four cases. A numeric APN of 12 or
                            // more digits keeps its first 12, so 9300000123456 gives 930000012345.
                            // A shorter numeric APN with a numeric PLU gives 100000000000 plus the
                            // PLU, so PLU 123 gives 100000000123. A shorter numeric APN with a
                            // non-numeric PLU gives 110000000000 plus the APN. A non-numeric APN
                            // uses the PLU rule when the PLU is numeric, and 0 otherwise.
                            if (Information.IsNumeric(strBarcode))
                            {
                                if (strBarcode.Length >= 12)
                                    lngBarcode = GeneralMethods.ParseLong(strBarcode.Substring(0, 12));
                                else if (Information.IsNumeric(strPLUCode))
                                    lngBarcode = checked((100000000000) + GeneralMethods.ParseLong(strPLUCode));
                                else
                                    lngBarcode = checked((110000000000) + GeneralMethods.ParseLong(strBarcode));
                            }
                            else if (Information.IsNumeric(strPLUCode))
                                lngBarcode = checked((100000000000) + GeneralMethods.ParseLong(strPLUCode));
                            else
                                lngBarcode = 0;

                            // UOM is always EACH here, so ProductTypeOrder becomes the
                            // abbreviation table's full name for EACH when such a row exists, and
                            // stays EACH otherwise.
                            strUOM = "EACH";
                            strProductTypeOrder = "EACH";
                            intProductTypeID = DBSMSProductType.GetID(sqlConn, item.deptName);
                            intSpeciesID = (short)DBSMSSpecie.GetID(sqlConn, item.subDeptName);

                            if (strUOM.Length > 0 & dtbl_unitOfMeasure.Rows.Count > 0)
                            {
                                DataRow[] oUOMDrs = dtbl_unitOfMeasure.Select("AbbreviatedString = '" + strUOM + "'");
                                if (oUOMDrs.Length > 0)
                                    strProductTypeOrder = oUOMDrs[0]["FullString"].ToString();
                            }

                            // find the provuct in the table
                            DataRow[] drs = dtTable.Select("ProductPLUCode = '" + strPLUCode + "'");

                            // not exists
                            if (drs.Length == 0)
                            {
                                // New products get every column. Fields with no source in the item
                                // take the defaults declared at the top, including empty custom
                                // texts 4 and 5, which only the update path fills from the item.
                                intProductID = DBSMSProduct.Insert(
                                  sqlConn,
                                  strPLUCode, // ProductPLUCode
                                  intProductTypeID,  // ProductTypeID
                                  strProductDesc, // ProductDescription
                                  intPackagingID, // ProductPackagingID
                                  decPricing, // ProductPrice
                                  priceLvl1,
                                  priceLvl2,
                                  priceLvl3,
                                  priceLvl4,
                                  priceLvl5,
                                  priceLvl6,
                                  priceLvl7,
                                  priceLvl8,
                                  priceLvl9,
                                  priceLvl10,
                                  priceLvl11,
                                  priceLvl12,
                                  priceLvl13,
                                  priceLvl14,
                                  priceLvl15,
                                  priceLvl16,
                                  priceLvl17,
                                  priceLvl18,
                                  priceLvl19,
                                  priceLvl20,
                                  blnProductInactive,
                                  blnWeightBased,
                                  lngBarcode, // ProductEANBarcode,
                                  strCompanyTypeID, // CompanyTypeID
                                  intCyphertype, // CyhperType
                                  strAccountingCode, // ProductAccountingCode
                                  intLocationID, // ProductLocationID
                                  blnProductTax,
                                  decProductWeight, // ProductWeight
                                  strProductTypeOrder, // ProductTypeOrder
                                  intSpeciesID, // SpecieCode
                                  intAreaID, // ProductAreaID
                                  intProductGroupID, // ProductGroupID
                                  decCost, // ProductCost
                                  strproductCustomText2,
                                  strproductCustomText1,
                                  productCustomerCode,
                                  productOrderWarn, // ProductOrderWarn
                                  strproductBrandName, // ProductBrandName
                                  intUnitOfMeasureID,
                                  decproductCurrentQty,
                                  decproductCurrentWeight,
                                  decPriceLvl21,
                                  decPriceLvl22,
                                  decPriceLvl23,
                                  decPriceLvl24,
                                  decPriceLvl25,
                                  decPriceLvl26,
                                  decPriceLvl27,
                                  decPriceLvl28,
                                  decPriceLvl29,
                                  decPriceLvl30,
                                  strproductCustomText3,
                                  strproductCustomText4,
                                  strproductCustomText5,
                                  intPackSizeID,
                                  strproductReplacementCode1,
                                  strproductReplacementCode2,
                                  productIsSynch, // ProductIsSynch
                                  datProductLastSyncBL,
                                  datProductLastSyncBN,
                                  datProductLastSyncFS,
                                  decMinPrice,
                                  productGLCode,
                                  productCategoryID,
                                  decProductFeightCost,
                                  productExcludeOrderSearch
                                );

                                // add to the memory table
                                DataRow dr = dtTable.NewRow();
                                // The new row is added to the memory table, so a later item in
                                // this list with the same PLU updates this product instead of
                                // inserting a second one. Only the ID and PLU are filled, because
                                // those are all that the lookup reads.
                                dr["ProductID"] = intProductID;
                                dr["ProductPLUCode"] = strPLUCode;
                                dtTable.Rows.Add(dr);
                            }
                            // if the product exists, just update it
                            else
                            {
                                // get the current product ID
                                intProductID = Conversions.ToInteger(drs[0]["ProductID"]);

                                // update all specific fields only
                                List<SqlParameter> lstSqlParameters = new List<SqlParameter>();

                                // Existing products get only these columns; packaging, barcode,
                                // accounting code and the other insert-only fields keep their
                                // stored values.
                                lstSqlParameters.Add(new SqlParameter("@ProductDescription", strProductDesc));
                                lstSqlParameters.Add(new SqlParameter("@ProductPrice", decPricing));
                                lstSqlParameters.Add(new SqlParameter("@PriceLvl1", priceLvl1));
                                lstSqlParameters.Add(new SqlParameter("@PriceLvl2", priceLvl2));
                                lstSqlParameters.Add(new SqlParameter("@PriceLvl3", priceLvl3));
                                lstSqlParameters.Add(new SqlParameter("@ProductCost", decCost));
                                lstSqlParameters.Add(new SqlParameter("@ProductTax", blnProductTax));
                                lstSqlParameters.Add(new SqlParameter("@ProductInactive", blnProductInactive));
                                lstSqlParameters.Add(new SqlParameter("@ProductWeightBased", blnWeightBased));
                                lstSqlParameters.Add(new SqlParameter("@ProductLocationID", intLocationID));
                                lstSqlParameters.Add(new SqlParameter("@ProductTypeOrder", strProductTypeOrder));
                                lstSqlParameters.Add(new SqlParameter("@ProductCustomText4", item.preferredSupplier ?? ""));
                                lstSqlParameters.Add(new SqlParameter("@ProductCustomText5", item.masterID));
                                lstSqlParameters.Add(new SqlParameter("@ProductTypeID", intProductTypeID));
                                lstSqlParameters.Add(new SqlParameter("@SpecieCode", intSpeciesID));

                                DBSMSProduct.Update(sqlConn, intProductID, lstSqlParameters.ToArray());
                            }
                        }
                        catch (Exception ex)
                        {
                            // Logged with the PLU, and the loop goes on to the next item.
                            Log.LogError("clsSMSDBHelpers.InsertProducts Product Code: " + strPLUCode, ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only for failures outside the per-item handler, such as opening the
                // connection, loading the table or the default lookups.
                return false;
            }

            return true;
        }


        /// <summary>
        /// Inserts or updates SMS companies from a customer list. Each company is looked up by
        /// account code and, on a 0 result, by name. A final result of -1 leads to an insert that
        /// uses the default group, country and freight company; any other value is updated as an
        /// existing company ID. As with products, a failed customer is logged and skipped, and
        /// false only means the setup failed.
        /// </summary>
        internal bool InsertCustomers(List<Model.Customer> lstCustomers, string strDefaultCompanyGroup = "N/A", string strDefaultCountryName = "Australia")
        {
            bool isDone = true;
            int intCompanyID = 0;
            int intSuburbID = 0;
            string strCompanyName = "";
            string strCompanyCode = "";
            string strCompanyAddress = "";

            int intStateID = 0;
            int? intFreightCompanyID = null;
            bool blnCompanyInactive = false;
            string strCompanyCreditDays = "";
            string strCompanyEmailAddress = "";
            string strContactName = "";
            string strContactTel = "";
            int intCompanyTruckRunNo = 0;
            string strCompanyNote = "";
            int intCompanyStatus = 0;
            decimal decCompanySalesDiscount = 0M;
            int? intCompanyGroupID = null;
            Guid guidCountryID = new Guid();
            DateTime datCompanyModified = DateAndTime.Now;
            string strCompanyPostcode = "";
            string strCompanyPostalAddress = "";

            string strAbn = "";
            bool blnUseSortingPallet = false;

            // Looked up once and reused as the fallback suburb and state for any customer without
            // a town or state.
            int intDefaultSuburbID = 0;
            int intDefaultStateID = 0;


            try
            {
                // Each company is written straight away on this connection, with no transaction
                // across the batch.
                using (SqlConnection sqlConn = new SqlConnection(m_strConnectionString_SMS))
                {
                    sqlConn.Open();

                    // Group, country and freight company are resolved once per call and shared by
                    // every customer. Group and country are used only on insert, while the freight
                    // company is written on update as well.
                    intCompanyGroupID = DBSMSGroup.GetID(sqlConn, strDefaultCompanyGroup);
                    intDefaultSuburbID = DBSMSSuburb.GetID(sqlConn, "N/A");
                    intDefaultStateID = DBSMSState.GetID(sqlConn, "N/A");
                    guidCountryID = DBSMSCountry.GetID(sqlConn, strDefaultCountryName);
                    intFreightCompanyID = DBSMSFreightCompany.GetID(sqlConn, "N/A");

                    foreach (Model.Customer item in lstCustomers)
                    {
                        try
                        {                         
                            // Per-customer values are reset first, so a customer without a primary
                            // contact does not take over the previous customer's address, contact,
                            // postcode or suburb.
                            intSuburbID = intDefaultSuburbID;
                            intStateID = intDefaultStateID;
                            strContactName = "";
                            strContactTel = "";
                            strCompanyAddress = "";

                            strCompanyPostcode = "";

                            // Null account code, name, ABN or order email become empty strings.
                            // The ABN is written only on insert; the email is written on both
                            // paths.
                            strCompanyCode = item.accountCode ?? "";
                            strCompanyName = item.name ?? "";
                            strAbn = item.abn ?? "";
                            strCompanyEmailAddress = item.orderEmail ?? "";

                            if (item.primaryContact != null)
                            {
                                Model.CustomerPrimarycontact primaryContact = item.primaryContact;
                                // The contact name is the given names and family name joined by a
                                // space, so Ann and Lee give "Ann Lee". Town and state are looked
                                // up by name only when present; otherwise the defaults stay.
                                strContactName = primaryContact.givenNames + " " + primaryContact.familyName;
                                strContactTel = primaryContact.telephone;
                                strCompanyAddress = primaryContact.address1;
                                strCompanyPostcode = primaryContact.postalCode ?? "";

                                if (!string.IsNullOrEmpty(primaryContact.town))
                                    intSuburbID = DBSMSSuburb.GetID(sqlConn, primaryContact.town);

                                if (!string.IsNullOrEmpty(primaryContact.state))
                                    intStateID = DBSMSState.GetID(sqlConn, primaryContact.state);
                            }                           
                            
                            // The name lookup runs only when the account-code lookup returns 0.
                            // Only -1 from whichever lookup ran last leads to an insert.
                            intCompanyID = DBSMSCompany.GetIDByCompanyCode(sqlConn, strCompanyCode);
                            if (intCompanyID == 0)
                                intCompanyID = DBSMSCompany.GetIDByName(sqlConn, strCompanyName);

                            if (intCompanyID == -1)
                            {
                                // The insert uses the customer's name, code, address, suburb,
                                // state, postcode, contact, telephone, email and ABN. Status,
                                // truck run, discount and note take the zero or empty defaults,
                                // and the company is written as active.
                                intCompanyID = DBSMSCompany.Insert(
                                  sqlConn,
                                  intSuburbID,
                                  strCompanyName,
                                  strCompanyAddress,
                                  intStateID,
                                  0,
                                  blnCompanyInactive,
                                  "",
                                  intCompanyTruckRunNo,
                                  0,
                                  0,
                                  0,
                                  strCompanyCode,
                                  strCompanyPostalAddress,
                                  (short)intCompanyStatus,
                                  DateAndTime.Now,
                                  decCompanySalesDiscount,
                                  intCompanyGroupID,
                                  strCompanyCreditDays,
                                  false,
                                  strCompanyEmailAddress,
                                  "",
                                  strContactTel,
                                  "",
                                  "",
                                  "",
                                  "",
                                  "",
                                  datCompanyModified,
                                  "",
                                  null,
                                  strCompanyNote,
                                  0,
                                  "",
                                  "",
                                  "",
                                  0,
                                  "",
                                  strCompanyPostcode,
                                  strContactName,
                                  false,
                                  false,
                                  guidCountryID,
                                  false,
                                  true,
                                  false,
                                  DateAndTime.Now,
                                  false,
                                  0,
                                  "",
                                  "",
                                  "",
                                  null,
                                  strAbn,
                                  blnUseSortingPallet,
                                  intFreightCompanyID
                                );
                            }
                            else
                            {
                                // The update also writes the defaults for credit days, note,
                                // status, truck run and postal address. Whatever those columns
                                // held is replaced by empty or zero values on each import, and the
                                // company is set to active.
                                DBSMSCompany.Update(sqlConn, intCompanyID,
                                    new SqlParameter("@CompanyCode", strCompanyCode),
                                    new SqlParameter("@CompanyAddress", strCompanyAddress),
                                    new SqlParameter("@SuburbID", intSuburbID),
                                    new SqlParameter("@StateID", intStateID),
                                    new SqlParameter("@CompanyPostcode", strCompanyPostcode),
                                    new SqlParameter("@CompanyPostalAddress", strCompanyPostalAddress),
                                    new SqlParameter("@CompanyCreditDays", strCompanyCreditDays),
                                    new SqlParameter("@CompanyEmailAddress", strCompanyEmailAddress),
                                    new SqlParameter("@CompanyInactive", blnCompanyInactive),
                                    new SqlParameter("@CompanyNote", strCompanyNote),
                                    new SqlParameter("@CompanyTel", strContactTel),
                                    new SqlParameter("@CompanyStatus", intCompanyStatus),
                                    new SqlParameter("@CompanyModified", DateAndTime.Now),
                                    new SqlParameter("@CompanyName", strCompanyName),
                                    new SqlParameter("@CompanyTruckRunNo", intCompanyTruckRunNo),
                                    new SqlParameter("@FreightCompanyID", (object)intFreightCompanyID)
                                );
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.LogError("clsSMSDBHelpers.InsertCustomers Customer Code: " + strCompanyCode, ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only failures outside the per-customer handler, such as opening the connection
                // or the default lookups, make the method return false.
                isDone = false;
            }

            return isDone;
        }


        /// <summary>
        /// Converts each order into an SMSOrder and imports it with ImportOrderEDI, which opens its
        /// own connections and a transaction per order. The company is matched by supplier name
        /// only, because no code or vendor is set and the default code passed is empty. An
        /// exception for one order is swallowed, so the next order is still tried.
        /// </summary>
        internal bool InsertOrders(List<Model.GAPOrder> lstGAPOrders)
        {
            try
            {
                using (SqlConnection sqlConn = new SqlConnection(m_strConnectionString_SMS))
                {
                    sqlConn.Open();
                    foreach (Model.GAPOrder item in lstGAPOrders)
                    {
                        try
                        {
                            // OrderNumber is the order's ID as text, which is the value the
                            // duplicate check compares within the company. Dates are turned into
                            // text here and parsed back by ImportOrderEDI. InvoiceNo stays empty,
                            // so each new order gets a generated invoice number.
                            SMSOrder oOrder = new SMSOrder()
                            {
                                OrderNumber = item.orderID.ToString(),
                                CompanyName = item.supplierName,
                                OrderDate = Conversions.ToString(item.createdLocal),
                                OrderCheckoutDate = Conversions.ToString(item.dueDate),
                                OrderNotes = item.description,
                                OrderInstructions = item.notes,
                                OrderLines = new List<SMSOrderLine>()
                            };

                            // Line is set from the 1-based position in the order, counting lines
                            // that are later dropped, so kept lines keep their original positions.
                            // A line with neither a PLU nor an APN is left out.
                            for (int intCtr = 0; intCtr <= item.details.Count - 1; intCtr++)
                            {
                                Model.GAPOrderDetail poItem = item.details[intCtr];
                                SMSOrderLine objDetail = new SMSOrderLine()
                                {
                                    Line = intCtr + 1,
                                    ItemCode = poItem.plu ?? "",
                                    ItemBarcode = poItem.apn ?? "",
                                    ItemDescription = poItem.description,
                                    CustomerCodeCode = "",
                                };

                                // Weight-ordered lines use cartons directly as the quantity with
                                // UOM KILO. Other lines count single units, cartons times carton
                                // quantity plus loose units, so 3 cartons of 12 and 5 units give
                                // 41 EACH.
                                if (poItem.orderByWeight)
                                {
                                    objDetail.UOM = "KILO";
                                    objDetail.Quantity = poItem.cartons;
                                }
                                else
                                {
                                    int intOrderNoOfUnits = ((poItem.cartons * poItem.cartonQuantity) + poItem.units);
                                    objDetail.UOM = "EACH";
                                    objDetail.Quantity = intOrderNoOfUnits;
                                }

                                // add the detail line
                                if ((objDetail.ItemCode.Trim().Length > 0 | objDetail.ItemBarcode.Length > 0))
                                    oOrder.OrderLines.Add(objDetail);
                            }

                            // An existing order number returns without error, and bad lines do not
                            // block the commit of the good ones. The source text gets the approve
                            // suffix. blnUpdateOrder stays false, so a new header is inserted
                            // whenever the number is not found.
                            this.ImportOrderEDI(oOrder, "", blnCheckOrderNoExisting: true, blnThrowOrderExistingMsg: false, blnThrowInvalidItemMsg: false, blnAutoApproveOrder: true);
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Returns false only when the connection opened here fails; failures of individual
                // orders are swallowed inside the loop.
                return false;
            }

            return true;

        }


        /// <summary>
        /// Runs SELECT field FROM table WHERE criteria on a connection the caller has already
        /// opened, and returns one value. The three strings go into the query text unchanged, so
        /// the criteria must be a complete SQL condition with its own quoting.
        /// </summary>
        internal static object GetFieldFromTable(SqlConnection sqlConn, string strFieldName, string strTable, string strCriteria)
        {
            string strSQL;
            // The default result is a boxed integer 0. It is returned when no row matches, when
            // every value is NULL, or when the query fails, because the catch discards the error.
            object strResult = 0;
            try
            {
                strSQL = "SELECT " + strFieldName + " FROM " + strTable + " WHERE " + strCriteria;
                using (SqlCommand sqlCmd = new SqlCommand(strSQL, sqlConn))
                {
                    using (SqlDataReader oResults = sqlCmd.ExecuteReader())
                    {
                        // Every row is read, and each non-NULL value replaces the one before, so
                        // the last non-NULL value wins: rows 5, NULL, 7 give 7, and rows 5, NULL
                        // give 5.
                        while (oResults.Read())
                        {
                            if (oResults[0] != DBNull.Value)
                                strResult = oResults[0];
                        }
                        oResults.Close();
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return strResult;
        }
    }

}
