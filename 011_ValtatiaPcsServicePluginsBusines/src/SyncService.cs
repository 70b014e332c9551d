/*
 * Reconciles customer, supplier and product records between the local SMS and PCS SQL databases
 * and incoming integration-system lists, and turns local orders into invoice requests. Customer
 * and supplier sync match incoming records to local rows by integration ID, create or update each
 * one, then mark local rows missing from the incoming list inactive. Per-record failures become
 * errors in a FluentResults Result, while address warnings travel as successes. Product sync only
 * compares records and builds create and patch request lists for the caller to send; it writes
 * nothing to either database. Each sync method opens and disposes its own connection, so no state
 * is shared between calls.
 */
using Valtatia.BusinessCentral.Api.FluentResults;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;
using FluentResults;
using Microsoft.VisualBasic;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    /// <summary>
    /// Has no fields: every method works only on its arguments and on the connections it opens, so
    /// one instance can serve repeated sync runs.
    /// </summary>
    public class SyncService : ISyncService
    {
        /// <summary>
        /// Upserts each incoming customer into the SMS database and deactivates local companies
        /// that the incoming list no longer contains. The result fails if any customer produced an
        /// error, but it still carries the successes gathered, including address warnings from
        /// MapCustomer, so callers must read both lists.
        /// </summary>
        public async Task<Result> SyncCustomers(List<DbSmsCompany> clrCustomersResponse, IPluginDatabaseService pdsDatabase, CustomerConfig ccCustomerConfig)
        {
            List<IError> clsErrors = new List<IError>();
            List<ISuccess> clsSuccesses = new List<ISuccess>();
            // Keyed by integration ID. ToDictionary throws on a duplicate or null ID, and because
            // that happens before the connection opens and outside the try blocks, one such record
            // ends the whole sync before any row is written.
            var dicClrCustomers = clrCustomersResponse.ToDictionary(x => x.IntegrationSystemCompanyID);
            using (var db = new SqlConnection(pdsDatabase.SmsConnectionString))
            {
                await db.OpenAsync();

                // Existing companies keyed by integration ID; this dictionary drives both the
                // create-or-update choice and the later deactivation pass. The suburb and state
                // lookups are loaded once here and reused for every customer in MapCustomer.
                var dicCustomers = await DbSmsCompany.LoadByIntegrationSystemCompanyIDAsync(db, null);
                var dicSuburbsByPostcode = await DbSmsSuburb.LoadSuburbByPostcodeAsync(db);
                var dicStates = await DbSmsState.LoadStateByNameAsync(db);

                foreach (var customer in dicClrCustomers)
                {
                    try
                    {
                        // A blank name rejects the record with an error and skips it. The record
                        // is still in dicClrCustomers, so a matching local company is not
                        // deactivated later either.
                        if (string.IsNullOrWhiteSpace(customer.Value.CompanyName))
                        {
                            clsErrors.Add(new Error($"The Name for the Customer BC id {customer.Value.IntegrationSystemCompanyID} was null or empty. The Customer could not be imported."));
                            continue;
                        }
                        DbSmsCompany dbCompany;
                        if (!dicCustomers.ContainsKey(customer.Value.IntegrationSystemCompanyID))
                        {
                            // A new company uses the integration ID as both its link and its
                            // company code, takes its type from config and starts active. Suburb,
                            // state and street address are left for MapCustomer to fill in before
                            // the save.
                            dbCompany = new DbSmsCompany
                            {
                                IntegrationSystemCompanyID = customer.Value.IntegrationSystemCompanyID,
                                CompanyName = customer.Value.CompanyName,
                                CompanyEmailAddress = customer.Value.CompanyEmailAddress,
                                CompanyFax = customer.Value.CompanyFax,
                                CompanyTel = GetPhoneNumber(customer.Value),
                                CompanyContact = customer.Value.CompanyContact,
                                CompanyABN = customer.Value.CompanyABN,
                                CompanyCreditDays = customer.Value.CompanyCreditDays,
                                CompanyWebsite = string.IsNullOrWhiteSpace(customer.Value.CompanyWebsite) ? string.Empty : customer.Value.CompanyWebsite,
                                CompanyCode = customer.Value.IntegrationSystemCompanyID,
                                CompanyExcludeReport = false,
                                CompanyTypeID = Convert.ToInt16(ccCustomerConfig.DefaultCustomerType),
                                CompanyInactive = false,
                                CompanyStatus = (Int16)CompanyStatus.Active
                            };

                            // MapCustomer always returns Ok; its successes are address warnings,
                            // collected so the caller sees which customers got a default suburb,
                            // state or address.
                            Result MappedCustomer = MapCustomer(dbCompany, customer.Value, dicSuburbsByPostcode, dicStates, ccCustomerConfig);
                            if (MappedCustomer.Successes.Count > 0)
                            {
                                clsSuccesses.AddRange(MappedCustomer.Successes);
                            }

                            // The save comes after mapping so that the suburb, state and address
                            // values are part of the row written.
                            await dbCompany.SaveAsync(db);
                            continue;
                        }

                        if (dicCustomers.ContainsKey(customer.Value.IntegrationSystemCompanyID))
                        {
                            if (string.IsNullOrWhiteSpace(customer.Value.CompanyName))
                            {
                                clsErrors.Add(new Error($"The Name for the Customer BC id {customer.Value.IntegrationSystemCompanyID} was null or empty. The Customer could not be updated."));
                                continue;
                            }
                            // The cached row is edited in place and saved. Company code, type and
                            // status set at creation are kept, while CompanyInactive is reset so
                            // that a customer that reappears is reactivated.
                            dbCompany = dicCustomers[customer.Value.IntegrationSystemCompanyID];
                            dbCompany.CompanyName = customer.Value.CompanyName;
                            dbCompany.CompanyEmailAddress = customer.Value.CompanyEmailAddress;
                            dbCompany.CompanyFax = customer.Value.CompanyFax;
                            dbCompany.CompanyTel = GetPhoneNumber(customer.Value);
                            dbCompany.CompanyContact = customer.Value.CompanyContact;
                            dbCompany.CompanyABN = customer.Value.CompanyABN;
                            dbCompany.CompanyCreditDays = customer.Value.CompanyCreditDays;
                            dbCompany.CompanyWebsite = string.IsNullOrWhiteSpace(customer.Value.CompanyWebsite) ? string.Empty : customer.Value.CompanyWebsite;
                            dbCompany.CompanyInactive = false;

                            Result MappedCustomer = MapCustomer(dbCompany, customer.Value, dicSuburbsByPostcode, dicStates, ccCustomerConfig);
                            if (MappedCustomer.Successes.Count > 0)
                            {
                                clsSuccesses.AddRange(MappedCustomer.Successes);
                            }

                            await dbCompany.SaveAsync(db);
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in lookup, mapping or save is recorded with its exception
                        // and the loop moves on, so one bad customer does not stop the others. The
                        // row may already have been changed in memory but not saved.
                        clsErrors.Add(new ErrorWithException($"An Exception occurred creating/updating Customer. Customer No. {customer.Value.IntegrationSystemCompanyID} Customer Name: {customer.Value.CompanyName}", ex));
                        continue;
                    }
                }

                // Deactivation pass: any local company whose ID is absent from the incoming list
                // is marked inactive and saved. An empty incoming list deactivates every local
                // company, and exceptions here are not caught, so they end the method.
                foreach (var customer in dicCustomers)
                {
                    if (dicClrCustomers.ContainsKey(customer.Key))
                    {
                        continue;
                    }

                    customer.Value.CompanyInactive = true;

                    await customer.Value.SaveAsync(db);
                }
            }

            // One error is enough to make the whole result failed, though the successes are still
            // attached.
            if (clsErrors.Count > 0)
            {
                return Result.Fail(clsErrors).WithSuccesses(clsSuccesses);
            }
            else
            {
                return Result.Ok().WithSuccesses(clsSuccesses);
            }
        }

        /// <summary>
        /// Builds the stored phone value from mobile and landline. Both present gives "mobile,
        /// tel", so "M" and "T" become "M, T"; one present gives that one alone; neither gives an
        /// empty string. Whitespace-only values count as missing.
        /// </summary>
        private string GetPhoneNumber(DbSmsCompany cCustomerResponse)
        {
            if (!string.IsNullOrWhiteSpace(cCustomerResponse.MobilePhoneNo) && !string.IsNullOrWhiteSpace(cCustomerResponse.CompanyTel))
            {
                return string.Format("{0}, {1}", cCustomerResponse.MobilePhoneNo, cCustomerResponse.CompanyTel);
            }
            else if (string.IsNullOrWhiteSpace(cCustomerResponse.MobilePhoneNo) && !string.IsNullOrWhiteSpace(cCustomerResponse.CompanyTel))
            {
                return cCustomerResponse.CompanyTel;
            }
            else if (!string.IsNullOrWhiteSpace(cCustomerResponse.MobilePhoneNo) && string.IsNullOrWhiteSpace(cCustomerResponse.CompanyTel))
            {
                return cCustomerResponse.MobilePhoneNo;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Resolves suburb, state and street address for dbCompany from the incoming record,
        /// falling back to configured defaults or a placeholder. Each fallback adds a
        /// CustomerHasInvalidAddress entry as a success rather than an error, so a bad address
        /// never fails the sync.
        /// </summary>
        private Result MapCustomer(DbSmsCompany dbCompany, DbSmsCompany crCustomerResponseResponse, SuburbDictionary<DbSmsSuburb> dicSuburbsByPostcode, Dictionary<string, DbSmsState> dicStates, CustomerConfig ccCustomerConfig)
        {
            List<ISuccess> lstWarnings = new List<ISuccess>();
            var intDefaultSuburbID = ccCustomerConfig.DefaultSuburbID;
            var intDefaultStateID = ccCustomerConfig.DefaultStateID;

            // The lookup key needs both postcode and suburb; if either is blank, the default
            // suburb is used without a lookup.
            if (string.IsNullOrWhiteSpace(crCustomerResponseResponse.CompanyPostcode) || string.IsNullOrWhiteSpace(crCustomerResponseResponse.Suburb))
            {
                dbCompany.SuburbID = intDefaultSuburbID;
                lstWarnings.Add(new CustomerHasInvalidAddress($"The Postcode for the Company {crCustomerResponseResponse.CompanyName} BC id {crCustomerResponseResponse.IntegrationSystemCompanyID} was null or empty. " +
                    $"Please review the address information for the customer in the SMS. Suburb: {crCustomerResponseResponse.Suburb} Postcode: {crCustomerResponseResponse.CompanyPostcode} State: {crCustomerResponseResponse.State}"));
            }
            else
            {
                DbSmsSuburb ddSMSSuburbs;
                // The key pairs the suburb name with the postcode, so a valid postcode paired with
                // a suburb name not stored for it still falls back to the default.
                var subrubKey = new SuburbKey(crCustomerResponseResponse.Suburb, crCustomerResponseResponse.CompanyPostcode);

                if (dicSuburbsByPostcode.TryGetValue(subrubKey, out ddSMSSuburbs))
                {
                    dbCompany.SuburbID = ddSMSSuburbs.SuburbID;
                }
                else
                {
                    dbCompany.SuburbID = intDefaultSuburbID;
                    lstWarnings.Add(new CustomerHasInvalidAddress($"The Postcode Or Suburb for the Company {crCustomerResponseResponse.CompanyName} BC id {crCustomerResponseResponse.IntegrationSystemCompanyID} was not valid. " +
                        $"Please review the address information for the customer in the SMS. Suburb: {crCustomerResponseResponse.Suburb} Postcode: {crCustomerResponseResponse.CompanyPostcode} State: {crCustomerResponseResponse.State}"));
                }
            }

            // State is resolved separately from suburb, so a customer can get a matched suburb and
            // a default state, or the reverse.
            if (string.IsNullOrWhiteSpace(crCustomerResponseResponse.State))
            {
                dbCompany.StateID = intDefaultStateID;
                lstWarnings.Add(new CustomerHasInvalidAddress($"The State for the Company {crCustomerResponseResponse.CompanyName} BC id {crCustomerResponseResponse.IntegrationSystemCompanyID} was null or empty." +
                    $"Please review the address information for the customer in the SMS. Suburb: {crCustomerResponseResponse.Suburb} Postcode: {crCustomerResponseResponse.CompanyPostcode} State: {crCustomerResponseResponse.State}"));
            }
            else if (dicStates.ContainsKey(crCustomerResponseResponse.State))
            {
                dbCompany.StateID = dicStates[crCustomerResponseResponse.State].StateID;
            }
            else
            {
                dbCompany.StateID = intDefaultStateID;
                lstWarnings.Add(new CustomerHasInvalidAddress($"The State for the Company {crCustomerResponseResponse.CompanyName} BC id {crCustomerResponseResponse.IntegrationSystemCompanyID} was not valid. " +
                    $"Please review the address information for the customer in the SMS. Suburb: {crCustomerResponseResponse.Suburb} Postcode: {crCustomerResponseResponse.CompanyPostcode} State: {crCustomerResponseResponse.State}"));
            }

            if (!string.IsNullOrWhiteSpace(crCustomerResponseResponse.CompanyAddress))
            {
                dbCompany.CompanyAddress = crCustomerResponseResponse.CompanyAddress;
            }
            else
            {
                // A blank street address is stored as the literal "NOT SET" rather than left
                // empty.
                dbCompany.CompanyAddress = "NOT SET";
                lstWarnings.Add(new CustomerHasInvalidAddress($"The Street Address for the Company {crCustomerResponseResponse.CompanyName} BC id {crCustomerResponseResponse.IntegrationSystemCompanyID} was null or empty." +
                   $"Please review the address information for the customer in the SMS. Suburb: {crCustomerResponseResponse.Suburb} Postcode: {crCustomerResponseResponse.CompanyPostcode} State: {crCustomerResponseResponse.State}"));
            }

            // Both branches return Ok; warnings are attached only when there are any.
            if (lstWarnings.Count > 0)
            {
                return Result.Ok().WithSuccesses(lstWarnings);
            }
            else
            {
                return Result.Ok();
            }
        }

        /// <summary>
        /// Compares every local SMS product with the incoming remote products and returns the
        /// requests needed to bring the remote side into line. Matched products that differ get
        /// patches, and active local products the remote side lacks get creates. Nothing is sent or
        /// saved here, and remote products with no local match are ignored.
        /// </summary>
        public async Task<Result<SyncProductResult>> SyncProducts(IPluginDatabaseService pdsDatabase, List<DbSmsProduct> prProductResponse, TaskConfigBase taskConfig)
        {
            using (var db = new SqlConnection(pdsDatabase.SmsConnectionString))
            using (var dbPCS = new SqlConnection(pdsDatabase.PcsConnectionString))
            {
                await db.OpenAsync();
                await dbPCS.OpenAsync();

                // The config must be a SyncProductsConfig; any other TaskConfigBase throws
                // InvalidCastException here.
                SyncProductsConfig cfgTaskConfig = (SyncProductsConfig)taskConfig;
                List<PatchProductRequest> lstProductsToUpdate = new List<PatchProductRequest>();
                List<(CreateProductRequest, DbSmsProduct)> lstProductsToCreate = new List<(CreateProductRequest, DbSmsProduct)>();

                List<DbSmsProduct> lstSMSProducts = prProductResponse;
                // Remote products are keyed by trimmed, lower-case ID, and those with a blank ID
                // are dropped. Two IDs that differ only in case or surrounding spaces collide, and
                // ToDictionary throws. A match below needs the local dictionary keys to be in the
                // same form.
                var dicURBProductsById = lstSMSProducts.Where(x => !string.IsNullOrWhiteSpace(x.IntegrationSystemProductID)).ToDictionary(x => x.IntegrationSystemProductID.Trim().ToLower());
                var dicSMSProductsByPLUClean = await DbSmsProduct.LoadAllAsDictionaryAsync(db, null);

                foreach (var product in dicSMSProductsByPLUClean)
                {
                    DbSmsProduct smsProduct = product.Value;

                    // With no configured posting group, the PCS product is loaded, one query per
                    // local product, so its accounting code can serve as the posting group. With a
                    // configured group, PcsProduct is not loaded here and the configured group is
                    // used instead.
                    if (string.IsNullOrWhiteSpace(cfgTaskConfig.GenProdPostingGroup))
                    {
                        smsProduct.PcsProduct = DbPcsProduct.LoadByID(smsProduct.ProductPLUCode, dbPCS, null);
                    }

                    if (dicURBProductsById.ContainsKey(product.Key))
                    {
                        bool blnIsProductModified = false;
                        // dbSMSProduct is the incoming remote record and smsProduct is the local
                        // row. Each differing field is copied from the local row onto the remote
                        // object and flags the product as modified.
                        DbSmsProduct dbSMSProduct = dicURBProductsById[product.Key];
                        string strProdTypeOrder = MapUom(smsProduct.ProductTypeOrder);

                        if (dbSMSProduct.ProductDescription != smsProduct.ProductDescription)
                        {
                            dbSMSProduct.ProductDescription = smsProduct.ProductDescription;
                            blnIsProductModified = true;
                        }

                        // Cost is compared only when the local cost has a value, so a missing
                        // local cost never clears the remote one.
                        if (smsProduct.ProductCost.HasValue && dbSMSProduct.ProductCost != smsProduct.ProductCost)
                        {
                            dbSMSProduct.ProductCost = smsProduct.ProductCost;
                            blnIsProductModified = true;
                        }

                        if (dbSMSProduct.ProductEANBarcode != smsProduct.ProductEANBarcode)
                        {
                            dbSMSProduct.ProductEANBarcode = smsProduct.ProductEANBarcode;
                            blnIsProductModified = true;
                        }

                        if (dbSMSProduct.ProductInactive != smsProduct.ProductInactive)
                        {
                            dbSMSProduct.ProductInactive = smsProduct.ProductInactive;
                            blnIsProductModified = true;
                        }

                        // The local unit of measure is compared after MapUom, so a local "KILO"
                        // is sent as "KG".
                        if (dbSMSProduct.ProductTypeOrder != strProdTypeOrder)
                        {
                            dbSMSProduct.ProductTypeOrder = strProdTypeOrder;
                            blnIsProductModified = true;
                        }

                        if (dbSMSProduct.ProductPrice != smsProduct.ProductPrice)
                        {
                            dbSMSProduct.ProductPrice = smsProduct.ProductPrice;
                            blnIsProductModified = true;
                        }

                        // A configured posting group always wins. Otherwise the PCS accounting
                        // code is used, but only when a PCS product was found, so a missing PCS
                        // product leaves the remote group unchanged.
                        if(!string.IsNullOrWhiteSpace(cfgTaskConfig.GenProdPostingGroup) && dbSMSProduct.GeneralProductPostingGroup != cfgTaskConfig.GenProdPostingGroup) 
                        {
                            dbSMSProduct.GeneralProductPostingGroup = cfgTaskConfig.GenProdPostingGroup;
                            blnIsProductModified = true;
                        }
                        else if(string.IsNullOrWhiteSpace(cfgTaskConfig.GenProdPostingGroup) && smsProduct.PcsProduct != null && dbSMSProduct.GeneralProductPostingGroup != smsProduct.PcsProduct.fldProductAccountingCode)
                        {
                            dbSMSProduct.GeneralProductPostingGroup = smsProduct.PcsProduct.fldProductAccountingCode;
                            blnIsProductModified = true;
                        }

                        if (blnIsProductModified)
                        {
                            // The patch carries the full merged state of the remote object, not
                            // just the changed fields, and is addressed by the local PLU code.
                            lstProductsToUpdate.Add(new PatchProductRequest
                            {
                                No = smsProduct.ProductPLUCode,
                                Description = dbSMSProduct.ProductDescription,
                                UnitCost = dbSMSProduct.ProductCost.Value,
                                GTIN = dbSMSProduct.ProductEANBarcode.ToString(),
                                Blocked = dbSMSProduct.ProductInactive,
                                BaseUnitOfMeasure = strProdTypeOrder,
                                UnitPrice = dbSMSProduct.ProductPrice,
                                GeneralProductPostingGroup = dbSMSProduct.GeneralProductPostingGroup
                            });

                            blnIsProductModified = false;
                        }
                        continue;
                    }
                    else
                    {
                        // Inactive local products that are missing remotely are not created, so
                        // deactivated items are never pushed as new.
                        if (smsProduct.ProductInactive == true)
                        {
                            continue;
                        }
                        string strProdTypeOrder = MapUom(smsProduct.ProductTypeOrder);
                        // Each create request is paired with its local row so the caller can
                        // relate the remote result back to it. A null cost is sent as zero and
                        // Blocked is always false. The posting group is the configured one, else
                        // the PCS accounting code, else null when PcsProduct is null.
                        lstProductsToCreate.Add((new CreateProductRequest
                        {
                            No = smsProduct.ProductPLUCode,
                            BaseUnitOfMeasure = strProdTypeOrder,
                            Blocked = false,
                            Type = cfgTaskConfig.ProductType,
                            Description = smsProduct.ProductDescription,
                            GTIN = smsProduct.ProductEANBarcode.ToString(),
                            UnitCost = smsProduct.ProductCost.GetValueOrDefault(),
                            UnitPrice = smsProduct.ProductPrice,
                            GenProdPostingGroup = !string.IsNullOrWhiteSpace(cfgTaskConfig.GenProdPostingGroup) ? cfgTaskConfig.GenProdPostingGroup : smsProduct.PcsProduct?.fldProductAccountingCode
                        }, smsProduct));
                    }
                }
                return Result.Ok(new SyncProductResult { RemoteProductsToCreate = lstProductsToCreate, RemoteProductsToUpdate = lstProductsToUpdate });
            }
        }

        /// <summary>
        /// Projects each order into a sales invoice request without touching the database, keeping
        /// the source order alongside for the caller. The checkout date supplies both document and
        /// posting date as yyyy-MM-dd, and the local order ID goes in YourReference. Customer must
        /// be loaded, since its integration ID is the sell-to customer number.
        /// </summary>
        public List<SyncSalesInvoiceResult> SyncSalesOrder(List<DbSmsOrders> lstOrders)
        {
            return lstOrders.Select(order => new SyncSalesInvoiceResult()
            {
                SalesInvoiceCreateRequest = new CreateSalesInvoiceRequest
                {
                    InvoiceNumber = order.OrderAccountID,
                    OrderNumber = order.OrderNo,
                    SellToCustomerNo = order.Customer.IntegrationSystemCompanyID,
                    YourReference = Convert.ToString(order.OrderID),
                    DocumentDate = order.OrderCheckoutDate.ToString("yyyy-MM-dd"),
                    PostingDate = order.OrderCheckoutDate.ToString("yyyy-MM-dd"),
                    SalesInvoiceLines = CreateInvoiceLines(order.OrderLines)
                },
                OrderRow = order

            }).ToList();
        }

        /// <summary>
        /// Builds item lines in list order, numbering them from the zero-based index as 10000,
        /// 20000, 30000 and so on; the third line (index 2) gets 30000. Weight-based lines send the
        /// weight as the quantity and the others send the item count; each line keeps its source
        /// detail row.
        /// </summary>
        private List<SyncSalesInvoiceLineResult> CreateInvoiceLines(List<DbSmsOrdersDetails> lstOrderLines)
        {
            return lstOrderLines.Select((orderLine, intIndex) => new SyncSalesInvoiceLineResult
            {
                SalesInvoiceCreateRequest = new CreateSalesInvoiceLineRequest
                {
                    No = orderLine.Product.ProductPLUCode,
                    Type = "Item",
                    LineNo = (int)((intIndex + 1) * 10000),
                    Quantity = (decimal)((!orderLine.OrderItemWeightBased) ? orderLine.OrderItemQuantity : orderLine.OrderItemWeight),
                    UnitPrice = Convert.ToDouble(orderLine.ItemUnitPrice)
                },
                OrderDetailsRow = orderLine
            }).ToList();
        }

        /// <summary>
        /// Projects each PCS order into a purchase invoice request. The order number serves as both
        /// the invoice number and the vendor invoice number, and the supplier's integration ID
        /// identifies the vendor.
        /// </summary>
        public List<SyncPurchaseInvoiceResult> SyncPurchaseInvoices(List<DbPcsOrder> lstOrders)
        {
            return lstOrders.Select(order => new SyncPurchaseInvoiceResult()
            {
                PurchaseInvoiceRequest = new CreatePurchaseInvoiceRequest
                {
                    InvoiceNumber = order.OrderNumber,
                    BuyFromVendorNo = order.Supplier.fldIntegrationSystemSupplierID,
                    PurchaseInvoiceLines = CreatePurchaseInvoiceLines(order.OrderLines),
                    VendorInvoiceNo = order.OrderNumber,
                    DocumentType = "Invoice"
                },
                OrderRow = order

            }).ToList();
        }

        /// <summary>
        /// Uses the same 10000-step line numbering as sales lines. A null weight-base flag counts
        /// as not weight-based, so the received quantity is used. The unit price must be set,
        /// because reading Value on a null price throws.
        /// </summary>
        private List<SyncPurchaseInvoiceLineResult> CreatePurchaseInvoiceLines(List<DbPcsOrderDetail> lstOrderLines)
        {
            return lstOrderLines.Select((orderLine, intIndex) => new SyncPurchaseInvoiceLineResult
            {
                PurchaseInvoiceLineCreateRequest = new CreatePurchaseInvoiceLineRequest
                {
                    No = orderLine.Product.fldProductCode,
                    Type = "Item",
                    LineNo = (int)((intIndex + 1) * 10000),
                    Quantity = (decimal)(orderLine.OrderDetailsItemWeightBase.GetValueOrDefault() ? orderLine.OrderDetailsQTYWeightReceived : orderLine.OrderDetailsQTYReceived),
                    UnitPrice = Convert.ToDouble(orderLine.OrderDetailsUnitPrice.Value),
                },
                OrderDetailsRow = orderLine
            }).ToList();
        }

        /// <summary>
        /// Maps the local unit of measure to the remote code: only "KILO", in any letter case,
        /// becomes "KG", and every other value, including an empty string, passes through
        /// unchanged. A null argument throws at the Equals call.
        /// </summary>
        public string MapUom(string strOrderDetailsItemType)
        {
            var strResult = strOrderDetailsItemType;
            if (strOrderDetailsItemType.Equals("KILO", StringComparison.CurrentCultureIgnoreCase))
            {
                strResult = "KG";
            }
            return strResult;
        }

        /// <summary>
        /// Upserts incoming suppliers into the PCS database and deactivates local suppliers missing
        /// from the incoming list, with the same pattern and result rules as SyncCustomers. Unlike
        /// customers, a success is recorded for each created supplier and none for updates.
        /// </summary>
        public async Task<Result> SyncSuppliers(List<DbPcsSupplier> srSuppliersResponse, IPluginDatabaseService pdsDatabase)
        {
            List<IError> clsErrors = new List<IError>();
            List<ISuccess> clsSuccesses = new List<ISuccess>();
            // Same ToDictionary rule as for customers: a duplicate or null supplier ID throws
            // before the connection opens.
            var dicSrSuppliers = srSuppliersResponse.ToDictionary(x => x.fldIntegrationSystemSupplierID);
            using (var db = new SqlConnection(pdsDatabase.PcsConnectionString))
            {
                await db.OpenAsync();

                // Local suppliers are looked up by the incoming integration ID, so this
                // dictionary's keys must be those IDs for both matching and the deactivation pass
                // to work.
                var dicPcsSuppliers = await DbPcsSupplier.LoadSupplierByClientIDAsync(db);
                foreach (var supplier in dicSrSuppliers)
                {
                    try
                    {
                        if (string.IsNullOrWhiteSpace(supplier.Value.fldSupplierName))
                        {
                            clsErrors.Add(new Error($"The Name for the Supplier BC id {supplier.Value.fldIntegrationSystemSupplierID} was null or empty. The Supplier could not be imported."));
                            continue;
                        }

                        if (!dicPcsSuppliers.ContainsKey(supplier.Value.fldIntegrationSystemSupplierID))
                        {
                            // A new supplier takes the integration ID as its supplier code and
                            // starts active and credited. Blank fax, ABN, web and first contact
                            // become a single space, and the second contact is always a single
                            // space.
                            DbPcsSupplier dbSupFacility = new DbPcsSupplier
                            {
                                fldSupplierCode = supplier.Value.fldIntegrationSystemSupplierID,
                                fldSupplierName = supplier.Value.fldSupplierName,
                                fldSupplierAddress = supplier.Value.fldSupplierAddress,
                                fldSupplierCity = supplier.Value.fldSupplierCity,
                                fldSupplierPostCode = supplier.Value.fldSupplierPostCode,
                                fldSupplierTel = GetPhoneNumber(supplier.Value),
                                fldSupplierFax = string.IsNullOrWhiteSpace(supplier.Value.fldSupplierFax) ? " " : supplier.Value.fldSupplierFax,
                                fldSupplierEmail = supplier.Value.fldSupplierEmail,
                                fldSupplierABN = string.IsNullOrWhiteSpace(supplier.Value.fldSupplierABN) ? " " : supplier.Value.fldSupplierABN,
                                fldSupplierActive = true,
                                fldSupplierState = supplier.Value.fldSupplierState,
                                fldIntegrationSystemSupplierID = supplier.Value.fldIntegrationSystemSupplierID,
                                fldSupplierWeb = supplier.Value.fldSupplierWeb ?? " ",
                                fldSupplierTerms = supplier.Value.fldSupplierTerms,
                                fldSupplierContact1 = supplier.Value.fldSupplierContact1 ?? " ",
                                fldSupplierContact2 = " ",
                                fldSupplierCredited = true
                            };

                            await dbSupFacility.SaveAsync(db);

                            clsSuccesses.Add(new Success($"Created Supplier with Supplier Code {supplier.Value.fldIntegrationSystemSupplierID} in the PCS database"));
                        }
                        else if (dicPcsSuppliers.ContainsKey(supplier.Value.fldIntegrationSystemSupplierID))
                        {

                            if (string.IsNullOrWhiteSpace(supplier.Value.fldSupplierName))
                            {
                                clsErrors.Add(new Error($"The Name for the Supplier BC id {supplier.Value.fldIntegrationSystemSupplierID} was null or empty. The Supplier could not be updated."));
                                continue;
                            }

                            var dbSupplier = dicPcsSuppliers[supplier.Value.fldIntegrationSystemSupplierID];
                            dbSupplier.fldSupplierName = supplier.Value.fldSupplierName;
                            dbSupplier.fldSupplierAddress = supplier.Value.fldSupplierAddress;
                            dbSupplier.fldSupplierCity = supplier.Value.fldSupplierCity;
                            dbSupplier.fldSupplierPostCode = supplier.Value.fldSupplierPostCode;
                            dbSupplier.fldSupplierTel = GetPhoneNumber(supplier.Value);
                            // On update, only a null fax or ABN becomes a space, so an empty or
                            // whitespace value is written as it is, while a blank email is
                            // replaced by a space. Fields set only at creation, such as supplier
                            // code and the credited flag, are kept.
                            dbSupplier.fldSupplierFax = supplier.Value.fldSupplierFax ?? " ";
                            dbSupplier.fldSupplierABN = supplier.Value.fldSupplierABN ?? " ";
                            dbSupplier.fldSupplierEmail = string.IsNullOrWhiteSpace(supplier.Value.fldSupplierEmail) ? " " : supplier.Value.fldSupplierEmail;
                            dbSupplier.fldSupplierState = supplier.Value.fldSupplierState;
                            dbSupplier.fldSupplierTerms = supplier.Value.fldSupplierTerms;
                            dbSupplier.fldSupplierWeb = supplier.Value.fldSupplierWeb ?? " ";
                            dbSupplier.fldSupplierContact1 = supplier.Value.fldSupplierContact1 ?? " ";
                            dbSupplier.fldSupplierActive = true;

                            await dbSupplier.SaveAsync(db);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure for one supplier is recorded with its exception and the loop
                        // continues with the next.
                        clsErrors.Add(new ErrorWithException($"An Exception occurred creating/updating Supplier. Supplier No. {supplier.Value.fldIntegrationSystemSupplierID} Supplier Name: {supplier.Value.fldSupplierName}", ex));
                        continue;
                    }
                }

                // Any local supplier absent from the incoming list is set inactive and saved. An
                // empty list deactivates all of them, and exceptions here are not caught.
                foreach (var supplier in dicPcsSuppliers)
                {
                    if (dicSrSuppliers.ContainsKey(supplier.Key))
                    {
                        continue;
                    }

                    supplier.Value.fldSupplierActive = false;

                    await supplier.Value.SaveAsync(db);
                }
            }

            if (clsErrors.Count > 0)
            {
                return Result.Fail(clsErrors).WithSuccesses(clsSuccesses);
            }
            else
            {
                return Result.Ok().WithSuccesses(clsSuccesses);
            }
        }

        /// <summary>
        /// Same combination rule as the customer overload, using the supplier's mobile and
        /// fldSupplierTel. Both present gives "mobile, tel", one present gives that one, and
        /// neither gives an empty string.
        /// </summary>
        private string GetPhoneNumber(DbPcsSupplier sSupplierResponse)
        {
            if (!string.IsNullOrWhiteSpace(sSupplierResponse.MobilePhoneNo) && !string.IsNullOrWhiteSpace(sSupplierResponse.fldSupplierTel))
            {
                return string.Format("{0}, {1}", sSupplierResponse.MobilePhoneNo, sSupplierResponse.fldSupplierTel);
            }
            else if (string.IsNullOrWhiteSpace(sSupplierResponse.MobilePhoneNo) && !string.IsNullOrWhiteSpace(sSupplierResponse.fldSupplierTel))
            {
                return sSupplierResponse.fldSupplierTel;
            }
            else if (!string.IsNullOrWhiteSpace(sSupplierResponse.MobilePhoneNo) && string.IsNullOrWhiteSpace(sSupplierResponse.fldSupplierTel))
            {
                return sSupplierResponse.MobilePhoneNo;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
