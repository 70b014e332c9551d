/*
 * Runs as a scheduled task that downloads purchase order headers from a Business Central OData
 * endpoint, downloads and validates each order's lines, and imports the surviving orders into the
 * SMS database. RunTaskAsync drives the whole sequence. It only does so when the local time of day
 * falls inside a configured window or the run is manual. The header list is one shared, mutable
 * object. CheckIfOrderPreviouslyImported removes already imported orders from it before line URIs
 * are built, and MapPurchaseOrders removes invalid orders from it before CommitOrders imports what
 * remains. Each stage returns a FluentResults result, and HandleFinalResults merges them all into
 * one logged and emailed notification.
 */
#pragma warning disable IDE1006
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Valtatia.BusinessCentral.Api.Contracts.Api.Responses;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.Services.Api;
using Valtatia.PcsService.Common;
using Valtatia.SMSOrders;
using FluentResults;
using Microsoft.Extensions.DependencyInjection;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    // Registers the class as a scheduled task with a display name and help text describing its
    // parameters.
    [ScheduledTask2Attribute("Business Central Purchase Order Downloads",
                            "Downloads Purchase Orders From Business Central for the MiteRo\r\n" +
                            "Task Parameters:\r\n" +
                            "   BaseUri (string, required): This is the base Uri for the Business Central API.\r\n" +
                            "   Port (integer, required): The port to use for the Business Central API.\r\n" +
                            "   Pass (string, required): Password for the Business Central API.\r\n" +
                            "   User (string, required): The Username for the Business Central API.\r\n" +
                            "   MaxDownloadIterations (integer, required): The maximum number of times the task can call the Purchase Order Lines endpoint. Prevents infinite looping.\r\n" +
                            "   MaxThreadsPerBatch (integer, required): The maximum number of concurrent calls to the Purchase Order Lines endpoint.\r\n" +
                            "   Environment (string, required): Current MiteRo Business Central Environment e.g. UAT.\r\n" +
                            "   CompanyId (string, required): Company ID to be used when call Business Central endpoints.\r\n" +
                            "   Status (string, required): The status that Purchase Orders need to be in when downloaded.\r\n" +
                            "   EmployeeCode (integer, optional): The code of the employee to be used when orders are imported into SMS.\r\n" +
                            "   SalesRepCode (integer, optional): The code of the employee/sales rep to be used when orders are imported into SMS.\r\n" +
                            "   OrderSource (string, required): The name of the order source to be used when orders are imported into Business Central.\r\n" +
                            "   SendTo (string, required): The email address of the user alert emails should be sent to.\r\n" +
                            "   EnableEmail (boolean, required): Send Email on failure alert.\r\n" +
                            "   PurchaseOrderDownloadCutOff (integer, required): The cutoff in days for downloading Purchase Orders e.g. Date.Now.AddDays(-10)",
                            false)]
    public class DownloadPurchaseOrders : IScheduledTask2
    {
        // Set only by the second constructor. When it is not null, RunTaskAsync reinitialises
        // AutofacProvider with it on every run. CommitOrders also uses it as the switch for
        // loading an order location ID from the database instead of using 0.
        private readonly Action<IServiceCollection> m_actionTestServices;
        // The {0} placeholder receives the escaped CompanyId. The result is appended to the
        // Environment segment in GetPurchaseOrdersUri.
        private const string m_strPurchaseOrderTemplate = "ODataV4/Company('{0}')/purchaseOrderValtatia";
        // Placeholders {0} and {1} take dates formatted as yyyy-MM-dd, {2} takes the configured
        // status and {3} the vendor number. The whole filter is escaped as data and placed after
        // $filter= in the query.
        private const string m_strPurchaseOrderFilter = "Due_Date ge {0} and Due_Date le {1} and Status eq '{2}' and Buy_from_Vendor_No eq '{3}'";
        private const string m_strPurchaseOrderLinesTemplate = "ODataV4/Company('{0}')/PurchaseOrderLinesValtatia";
        // Both placeholders receive ready-made "eq '...'" fragments from
        // GetPurchaseOrderLineGetUris. This string becomes the entire query of each line request.
        private const string m_strPurchaseOrderLineQuery = "$filter=Document_No {0}&Document_Type {1}";

        // Built once per run in RunTaskAsync, before any download. It is then read by the header
        // download and by every concurrent line download started with Task.Run.
        private AccessTokenRequest m_accessTokenRequest;
        // Resolved per run in RunTaskAsync. Both the header-failure path and HandleFinalResults
        // send their notification through it, so it must be set before either is reached.
        private INotificationService m_nsNotificationService;

        // With no test action, AutofacProvider is initialised only on the first run in which it is
        // not yet initialised.
        public DownloadPurchaseOrders()
        {
        }

        // Supplies service registrations that replace the defaults; every run then reinitialises
        // AutofacProvider with them.
        public DownloadPurchaseOrders(Action<IServiceCollection> spAction)
        {
            m_actionTestServices = spAction;
        }

        public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> dicParameters, IPluginServiceProvider pspServiceProvider)
        {
            // Declared outside the try so the catch blocks can log. They stay null until
            // GetService assigns them.
            IPluginLoggerService iplsLogger = null;
            IPluginDatabaseService pdsDatabase = null;
            IPluginConfigService pclConfigSettings = null;
            TaskData tdTaskData = null;
            IProductService psPurchaseOrderService = null;
            // Nothing in this method changes this result. It reaches HandleFinalResults as its
            // frUpdateProductNoResult argument, where it adds an empty success.
            Result frResult = Result.Ok();

            try
            {
                pdsDatabase = pspServiceProvider.GetService<IPluginDatabaseService>();
                pclConfigSettings = pspServiceProvider.GetService<IPluginConfigService>();
                iplsLogger = pspServiceProvider.GetService<IPluginLoggerService>();

                // This SMS connection stays open for the whole run. It is shared by TaskData.Load,
                // the duplicate check, the product and company loads, and the per-order
                // transactions in CommitOrders.
                using (SqlConnection scSmsConnection = new SqlConnection(pdsDatabase.SmsConnectionString))
                {
                    iplsLogger.LogDebug("Task Initialised......");
                    await scSmsConnection.OpenAsync();
                    iplsLogger.LogDebug("Connected to SMS DB......");
                    tdTaskData = await TaskData.Load(dicParameters, scSmsConnection, pclConfigSettings);

                    // Uses the machine's local clock time of day. For example, 14:05:30 becomes a
                    // TimeSpan of 14 hours, 5 minutes and 30 seconds.
                    TimeSpan dtNow = DateTime.Now.TimeOfDay;
                    TimeSpan tsDownloadPeriodStartTime;
                    bool bParsedTime;

                    TimeSpan tsDownloadPeriodEndTime;
                    // If either period time cannot be parsed, the exception below ends the run,
                    // and the outer catch logs its message.
                    bParsedTime = TimeSpan.TryParse(tdTaskData.DownloadPeriodStartTime, out tsDownloadPeriodStartTime);
                    if (!bParsedTime)
                    {
                        throw new ApplicationException(string.Format("Could not parse DownloadPeriodStartTime {0} format should be HH:mm:ss", tdTaskData.DownloadPeriodStartTime));
                    }

                    bParsedTime = TimeSpan.TryParse(tdTaskData.DownloadPeriodEndTime, out tsDownloadPeriodEndTime);
                    if (!bParsedTime)
                    {
                        throw new ApplicationException(string.Format("Could not parse DownloadPeriodEndTime {0} format should be HH:mm:ss", tdTaskData.DownloadPeriodEndTime));
                    }

                    iplsLogger.LogInfo(string.Format("Set download period start time at HH: {0} mm: {1} ss: {2}", tsDownloadPeriodStartTime.Hours, tsDownloadPeriodStartTime.Minutes, tsDownloadPeriodStartTime.Seconds));
                    iplsLogger.LogInfo(string.Format("Set download period end time at HH: {0} mm: {1} ss: {2}", tsDownloadPeriodEndTime.Hours, tsDownloadPeriodEndTime.Minutes, tsDownloadPeriodEndTime.Seconds));

                    // Both ends of the window are inclusive. With start 06:00 and end 18:00, a run
                    // at 18:00:00 proceeds and one at 18:00:01 is skipped. If start is later than
                    // end, the test can only pass when IsManualRun is set, because no time is both
                    // at or after the start and at or before the end. A manual run ignores the
                    // window entirely.
                    if ((dtNow >= tsDownloadPeriodStartTime && dtNow <= tsDownloadPeriodEndTime) || tdTaskData.IsManualRun)
                    {
                        // Initialises on the first run, or on every run when test registrations
                        // were supplied. LogPayloads from the task data is handed to the provider
                        // here.
                        if (!AutofacProvider.IsInitialised || m_actionTestServices != null)
                        {
                            AutofacProvider.Initialise(m_actionTestServices, tdTaskData.LogPayloads);
                        }

                        psPurchaseOrderService = AutofacProvider.ResolveDependency<IProductService>();
                        m_nsNotificationService = AutofacProvider.ResolveDependency<INotificationService>();

                        // The User and Pass task parameters become the client ID and client secret
                        // of the token request used for every Business Central call.
                        m_accessTokenRequest = new AccessTokenRequest
                        {
                            TokenRequestType = tdTaskData.AuthorisationType,
                            ClientID = tdTaskData.User,
                            ClientSecret = tdTaskData.Pass
                        };

                        iplsLogger.LogDebug("Loaded Config Data......");

                        IBusinessCentralApi bcApiService = AutofacProvider.ResolveDependency<IBusinessCentralApi>();
                        iplsLogger.LogDebug("Retrieving Purchase Order Headers From Business Central......");

                        // On a non-success HTTP status, this comes back as a failed result. An
                        // exception thrown while reading the response is not caught inside that
                        // method and lands in this method's outer catch.
                        Result<PurchaseOrders> frPurchaseOrderResult = await RetrievePurchaseOrderHeaders(tdTaskData, bcApiService);

                        // A failed header download sends its errors and stops; no line download or
                        // import happens in that case.
                        if (frPurchaseOrderResult.IsFailed)
                        {
                            await m_nsNotificationService.LogAndSendEmail(frPurchaseOrderResult.Errors, frPurchaseOrderResult.Successes, "Download Purchase Order Lines Results", pspServiceProvider);
                        }
                        else
                        {
                            PurchaseOrders bcpoPurchaseOrderHeaders = frPurchaseOrderResult.Value;

                            // An empty download ends the run with debug logs only, and no
                            // notification is sent.
                            if (bcpoPurchaseOrderHeaders == null || bcpoPurchaseOrderHeaders.PurchaseOrderList.Count == 0)
                            {
                                iplsLogger.LogDebug("No Purchase orders retrieved......");
                                iplsLogger.LogDebug("Task Complete......");
                            }
                            else
                            {
                                iplsLogger.LogDebug(string.Format("Retrieved {0} Purchase Order Headers From Business Central......", bcpoPurchaseOrderHeaders.PurchaseOrderList.Count));
                                iplsLogger.LogDebug("Checking if orders have previously been imported......");

                                // This call must run before RetrievePurchaseOrderLines. It removes
                                // already imported orders from PurchaseOrderList, so no line
                                // download is made for them.
                                Result frPreviouslyImportedResult = await CheckIfOrderPreviouslyImported(bcpoPurchaseOrderHeaders, scSmsConnection, tdTaskData);
                                // The product dictionary's keys are matched against each line's
                                // BusinessCentralID. The match is used during line validation,
                                // weight conversion and the product code fallback in CommitOrders.
                                Result<Dictionary<string, DbSmsProduct>> frProductsResult = await psPurchaseOrderService.LoadProductsDictionary(scSmsConnection);

                                // Await For All Purchase Orders Matching The Requested Statuses (Each Call will be in a Batch)
                                List<(string, PurchaseOrderLinesRoot)> lstPurchaseOrderLineTasks = RetrievePurchaseOrderLines(tdTaskData, bcApiService, bcpoPurchaseOrderHeaders, frProductsResult.Value);

                                // Keyed by Business Central location. MapPurchaseOrders matches
                                // each order's LocationCode against these keys to attach its SMS
                                // company.
                                Dictionary<string, DbSmsCompany> dicCompaniesByLocation = await DbSmsCompany.LoadByBusinessCentralLocationAsync(scSmsConnection, null);

                                // The tuple holds four lists. Item1 is the header list itself,
                                // with invalid orders removed. Item2 holds the invalid orders,
                                // Item3 the invalid lines that were stripped, and Item4 the
                                // duplicate lines that were merged away.
                                var tplMappedOrders = MapPurchaseOrders(bcpoPurchaseOrderHeaders.PurchaseOrderList, lstPurchaseOrderLineTasks, dicCompaniesByLocation);

                                iplsLogger.LogDebug("Attempting to Upload orders to SMS......");
                                // Only orders left in Item1 are imported. Orders without a matched
                                // company are reported as errors inside CommitOrders rather than
                                // filtered out here.
                                Result frUpdateProductNoResult = await CommitOrders(tplMappedOrders.Item1, tdTaskData, pdsDatabase, scSmsConnection, frProductsResult.Value);

                                // Arguments are positional. The commit result fills
                                // frCommitOrdersResult, the previously-imported warnings fill
                                // frAlreadyImportedResult, and frResult fills
                                // frUpdateProductNoResult.
                                await HandleFinalResults(
                                    frUpdateProductNoResult,
                                    frPreviouslyImportedResult,
                                    tplMappedOrders.Item2,
                                    tplMappedOrders.Item3,
                                    tplMappedOrders.Item4,
                                    pspServiceProvider,
                                    tdTaskData, frResult, frProductsResult);

                                iplsLogger.LogDebug("Task Complete......");
                            }
                        }
                    }
                    else
                    {
                        // Outside the window, the run only writes a debug message; nothing is
                        // downloaded or sent.
                        iplsLogger.LogDebug(string.Format("Now is not your time. Task Runs between {0} and {1} daily......Both start and end time are configurable.", tsDownloadPeriodStartTime, tsDownloadPeriodEndTime));
                    }
                }
            }
            catch (AggregateException afAggregateException)
            {
                // Task.WaitAll in RetrievePurchaseOrderLines raises this type when a download task
                // faults. Every inner exception's message and stack trace is written into one
                // logged error.
                iplsLogger.LogError(string.Format("AggregateException occurred in DownloadBusinessCentralPurchaseOrders.RunTaskAsync {0}", CreateErrorFromAggregateException(afAggregateException)));
            }
            catch (Exception exException)
            {
                // Any other exception, including parse failures, JSON errors and duplicate
                // dictionary keys, ends the run with a log entry and no notification.
                iplsLogger.LogError("Fatal Exception occurred in DownloadBusinessCentralPurchaseOrders.RunTaskAsync", exException);
            }
        }

        // Collects every result produced during the run into one list, merges them, and sends a
        // single notification carrying all errors and successes.
        private async Task HandleFinalResults(
            Result frCommitOrdersResult,
            Result frAlreadyImportedResult,
            List<PurchaseOrder> lstInvalidPurchaseOrders,
            List<PurchaseOrderLine> lstInvalidPurchaseOrderLines,
            List<PurchaseOrderLine> lstDuplicatePurchaseOrderLines,
            IPluginServiceProvider pspServiceProvider,
            TaskData tdTaskData,
            Result frUpdateProductNoResult,
            Result<Dictionary<string, DbSmsProduct>> frProductsResult)
        {
            // Each invalid order contributes the ValidationResult that RetrievePurchaseOrderLines
            // set on its lines root, such as a download failure or "all lines failed".
            List<Result> frResult = lstInvalidPurchaseOrders.Select(x => x.PurchaseOrderLinesRoot.ValidationResult).ToList();
            frResult.AddRange(lstInvalidPurchaseOrderLines.SelectMany(x => x.ValidationResults));
            // Duplicate results are successes, so merged-away lines appear as informational
            // messages rather than errors.
            frResult.AddRange(lstDuplicatePurchaseOrderLines.SelectMany(x => x.DuplicateResults));
            frResult.Add(frCommitOrdersResult);
            frResult.Add(frAlreadyImportedResult);
            frResult.Add(frUpdateProductNoResult);
            // Only the successes of the product load are copied in; its errors are not added to
            // the notification.
            frResult.Add(Result.Ok().WithSuccesses(frProductsResult.Successes));

            // FluentResults Merge joins the errors and successes of all results. The merged result
            // is failed if any one of them failed.
            Result frFinalResult = frResult.Merge();

            await m_nsNotificationService.LogAndSendEmail(frFinalResult.Errors, frFinalResult.Successes, "Download Purchase Order Lines Results", pspServiceProvider);
        }

        // Drops downloaded orders whose order number already exists in SMS for the same location
        // key. Each dropped order is reported as a warning. The returned result is always Ok, and
        // its warnings are carried as successes.
        private async Task<Result> CheckIfOrderPreviouslyImported(PurchaseOrders bcpoPurchaseOrderHeaders, SqlConnection scSmsConnection, TaskData tdTaskData)
        {
            List<Warning> lstWarnings = new List<Warning>();
            List<PurchaseOrder> lstItemsToRemove = new List<PurchaseOrder>();

            // Loads SMS orders dated from DuplicatePurchaseOrderStartDateCutOff days before today
            // up to five days after today, using whole dates. With a cutoff of 10, the range runs
            // from ten days back to five days ahead.
            Dictionary<string, List<DbSmsOrders>> dicPreviouslyImportedOrders = await DbSmsOrders.LoadByDateRangeAsync(scSmsConnection, DateTime.Now.AddDays(0 - tdTaskData.DuplicatePurchaseOrderStartDateCutOff).Date, DateTime.Now.AddDays(5).Date, null);
            // Groups the downloaded headers by LocationCode, so each SMS order is compared only
            // with orders from the same key of the loaded dictionary.
            Dictionary<string, List<PurchaseOrder>> dicPurchaseOrdersByCompany = new Dictionary<string, List<PurchaseOrder>>();

            foreach (PurchaseOrder poPurchaseOrder in bcpoPurchaseOrderHeaders.PurchaseOrderList)
            {
                if (dicPurchaseOrdersByCompany.ContainsKey(poPurchaseOrder.LocationCode))
                {
                    dicPurchaseOrdersByCompany[poPurchaseOrder.LocationCode].Add(poPurchaseOrder);
                }
                else
                {
                    dicPurchaseOrdersByCompany.Add(poPurchaseOrder.LocationCode, new List<PurchaseOrder> { poPurchaseOrder });
                }
            }

            foreach (KeyValuePair<string, List<DbSmsOrders>> kvpOrders in dicPreviouslyImportedOrders)
            {
                if (dicPurchaseOrdersByCompany.ContainsKey(kvpOrders.Key))
                {
                    List<PurchaseOrder> lstBcOrders = dicPurchaseOrdersByCompany[kvpOrders.Key];

                    foreach (PurchaseOrder poPurchaseOrder in lstBcOrders)
                    {
                        foreach (DbSmsOrders sOrderHeader in kvpOrders.Value)
                        {
                            // The comparison trims and lowercases both numbers, so " PO100 "
                            // matches "po100". A null on either side is compared as an empty
                            // string.
                            if ((sOrderHeader.OrderNo?.Trim().ToLower() ?? string.Empty) == (poPurchaseOrder.PurchaseOrderNumber?.Trim().ToLower() ?? string.Empty))
                            {
                                // If two SMS orders match one PO, it is warned about twice and
                                // listed twice for removal. The second Remove then finds nothing
                                // and changes nothing.
                                lstWarnings.Add(new Warning(string.Format("PO {0} has already been imported into the SMS database! The PO will not be re-imported.", poPurchaseOrder.PurchaseOrderNumber)));
                                lstItemsToRemove.Add(poPurchaseOrder);
                            }
                        }
                    }
                }
            }

            // Removal happens after the loops, because removing from PurchaseOrderList while
            // enumerating it would throw.
            foreach (PurchaseOrder poOrder in lstItemsToRemove)
            {
                bcpoPurchaseOrderHeaders.PurchaseOrderList.Remove(poOrder);
            }

            Result frResult = Result.Ok().WithSuccesses(lstWarnings);
            return frResult;
        }

        // Attaches each order's validated lines, strips invalid lines, merges duplicate lines, and
        // splits out invalid orders. It then assigns SMS companies to the orders that remain. The
        // input list is changed in place and returned as Item1.
        private (List<PurchaseOrder>, List<PurchaseOrder>, List<PurchaseOrderLine>, List<PurchaseOrderLine>) MapPurchaseOrders(
            List<PurchaseOrder> lstPurchaseOrders,
            List<(string, PurchaseOrderLinesRoot)> bcpoPurchaseOrderLines,
            Dictionary<string, DbSmsCompany> dicCompaniesByLocation)
        {
            // Keyed by purchase order number. Two downloaded entries with the same number, such as
            // two "UNKNOWN" failures, make ToDictionary throw, and the run ends in RunTaskAsync's
            // catch.
            Dictionary<string, (string, PurchaseOrderLinesRoot)> dicPurchaseOrderLines = bcpoPurchaseOrderLines.ToDictionary(x => x.Item1);
            List<PurchaseOrder> lstInvalidPurchaseOrders = new List<PurchaseOrder>();
            List<PurchaseOrderLine> lstDuplicatePurchaseOrderLinesToRemove = new List<PurchaseOrderLine>();
            List<PurchaseOrderLine> lstInvalidPurchaseOrderLines = new List<PurchaseOrderLine>();
            List<PurchaseOrderLine> lstDuplicatePurchaseOrderLines = new List<PurchaseOrderLine>();

            foreach (PurchaseOrder poPurchaseOrder in lstPurchaseOrders)
            {
                // An order with no downloaded lines entry, for example one past
                // MaxDownloadIterations, skips line processing. IsValid alone then decides whether
                // it is kept.
                if (dicPurchaseOrderLines.ContainsKey(poPurchaseOrder.PurchaseOrderNumber))
                {
                    PurchaseOrderLinesRoot polrOrderLines = dicPurchaseOrderLines[poPurchaseOrder.PurchaseOrderNumber].Item2;

                    foreach (PurchaseOrderLine polPurchaseOrderLine in polrOrderLines.PurchaseOrderLines)
                    {
                        // A line has ValidationResults entries when ValidatePurchaseOrderLines
                        // rejected it, for a missing product or a bad weight setup.
                        if (polPurchaseOrderLine.ValidationResults.Count > 0)
                        {
                            lstInvalidPurchaseOrderLines.Add(polPurchaseOrderLine);
                        }
                    }

                    // Invalid lines are removed after collection so the list being enumerated
                    // above is not modified mid-loop.
                    foreach (PurchaseOrderLine polPurchaseOrderLine in lstInvalidPurchaseOrderLines)
                    {
                        polrOrderLines.PurchaseOrderLines.Remove(polPurchaseOrderLine);
                    }

                    // Only lines that passed validation were flagged as duplicates, so every group
                    // here holds at least two valid lines with the same BusinessCentralID.
                    Dictionary<string, List<PurchaseOrderLine>> lstDups = polrOrderLines.PurchaseOrderLines.Where(x => x.DuplicateResults.Count > 0).GroupBy(x => x.BusinessCentralID).ToDictionary(x => x.Key, y => y.ToList());
                    List<PurchaseOrderLine> lstDupLinesToRemove = new List<PurchaseOrderLine>();

                    foreach (KeyValuePair<string, List<PurchaseOrderLine>> kvpDups in lstDups)
                    {
                        // Keeps the first line of each group in download order and adds the
                        // others' quantities to it. Lines of quantity 2, 3 and 5 become one line
                        // of 10, and the other two are reported as duplicates.
                        PurchaseOrderLine polOrderLineToKeep = kvpDups.Value.FirstOrDefault();
                        // This removes the kept line from the group's own list, which ToDictionary
                        // built as a separate list, not from the order's lines.
                        kvpDups.Value.Remove(polOrderLineToKeep);
                        foreach (PurchaseOrderLine polOrderLineToDrop in kvpDups.Value)
                        {
                            polOrderLineToKeep.Quantity += polOrderLineToDrop.Quantity;
                            lstDupLinesToRemove.Add(polOrderLineToDrop);
                            lstDuplicatePurchaseOrderLines.Add(polOrderLineToDrop);
                        }
                    }

                    foreach (PurchaseOrderLine polPurchaseOrderLine in lstDupLinesToRemove)
                    {
                        polrOrderLines.PurchaseOrderLines.Remove(polPurchaseOrderLine);
                    }

                    poPurchaseOrder.PurchaseOrderLinesRoot = polrOrderLines;
                    // Copies this order's invalid lines into the cross-order list returned as
                    // Item3. The per-order list is then cleared so the next order starts empty.
                    lstDuplicatePurchaseOrderLinesToRemove.AddRange(lstInvalidPurchaseOrderLines);
                    lstInvalidPurchaseOrderLines.Clear();
                }

                // Validity is decided by PurchaseOrder.IsValid, after invalid and duplicate lines
                // have been removed.
                if (!poPurchaseOrder.IsValid())
                {
                    lstInvalidPurchaseOrders.Add(poPurchaseOrder);
                }
            }

            // Invalid orders are removed from the caller's list after the loop. That list is the
            // same object as the downloaded header list.
            foreach (PurchaseOrder poInvalidPurchaseOrder in lstInvalidPurchaseOrders)
            {
                lstPurchaseOrders.Remove(poInvalidPurchaseOrder);
            }

            foreach (PurchaseOrder poPurchaseOrder in lstPurchaseOrders)
            {
                // An order whose LocationCode has no SMS company keeps a null Company, and
                // CommitOrders reports it as an error.
                if (dicCompaniesByLocation.ContainsKey(poPurchaseOrder.LocationCode))
                {
                    poPurchaseOrder.Company = dicCompaniesByLocation[poPurchaseOrder.LocationCode];
                }
            }

            return (lstPurchaseOrders, lstInvalidPurchaseOrders, lstDuplicatePurchaseOrderLinesToRemove, lstDuplicatePurchaseOrderLines);
        }

        // Imports each order inside two transactions, one on the SMS connection and one on a
        // second connection to the PCS database. It commits both when at least one item was
        // imported and rolls both back otherwise. The result is failed if any error was recorded,
        // but it still carries the successes.
        private async Task<Result> CommitOrders(
            List<PurchaseOrder> lstValidPurchaseOrders,
            TaskData tdTaskData,
            IPluginDatabaseService pdsDatabase,
            SqlConnection scSmsConnection,
            Dictionary<string, DbSmsProduct> dicProductsByIntegrationID)
        {
            List<Success> lstSuccess = new List<Success>();
            List<Error> lstErrors = new List<Error>();

            using (SqlConnection scSmsConnectionSMSImport = new SqlConnection(pdsDatabase.PcsConnectionString))
            {
                await scSmsConnectionSMSImport.OpenAsync();
                foreach (PurchaseOrder poPurchaseOrder in lstValidPurchaseOrders)
                {
                    // Both transactions are disposed at the end of each order. Disposing an
                    // uncommitted SqlTransaction rolls it back, which covers the continue below.
                    using (SqlTransaction tranSmsImport = scSmsConnectionSMSImport.BeginTransaction())
                    {
                        using (SqlTransaction tranOrderImport = scSmsConnection.BeginTransaction())
                        {
                            try
                            {
                                // Orders without a matched company are skipped with an error;
                                // nothing is written for them.
                                if (poPurchaseOrder.Company == null)
                                {
                                    lstErrors.Add(new Error(string.Format("Company for Purchase Order {0} was not found in the SMS database", poPurchaseOrder.PurchaseOrderNumber)));
                                    continue;
                                }

                                Valtatia.SMSOrders.Data.SMSOrder soOrders = new Valtatia.SMSOrders.Data.SMSOrder();
                                soOrders.EmployeeID = tdTaskData.SmsEmployee.EmployeeID;
                                soOrders.CustomerID = poPurchaseOrder.Company.CompanyID;
                                soOrders.SalesRepID = tdTaskData.SmsSalesRep.EmployeeID;
                                // A null CreatedOnDate makes .Value throw. The catch below then
                                // rolls back and records an error for that order.
                                soOrders.OrderDate = poPurchaseOrder.CreatedOnDate.Value;
                                soOrders.OrderNumber = poPurchaseOrder.PurchaseOrderNumber;
                                // Despatch is one day after delivery: a delivery on the 3rd gives
                                // a despatch date of the 4th. A missing delivery date becomes
                                // DateTime.MinValue.
                                soOrders.DespatchDate = poPurchaseOrder.DeliveryDate == null ? DateTime.MinValue : poPurchaseOrder.DeliveryDate.Value.AddDays(1);
                                soOrders.OrderSource = tdTaskData.OrderSource;
                                soOrders.OrderCreationSource = tdTaskData.OrderCreationSource;
                                soOrders.Active = true;

                                // With no test registrations, the location ID is 0. Otherwise it
                                // is read from the first orders-location row inside the order
                                // transaction.
                                int iOrderLocationID = m_actionTestServices == null ? 0 : (await DbSmsOrdersLocation.LoadTopRowAsync(scSmsConnection, tranOrderImport)).OrdersLocationID;
                                soOrders.OrderLocationID = iOrderLocationID;
                                soOrders.IsPickup = false;

                                Valtatia.SMSOrders.Data.SMSOrder soOrder = soOrders;

                                // Numbers items from 1 in the order they are added, which is
                                // sorted by BusinessCentralID.
                                int iCount = 1;

                                // Sorting uses the default string ordering of BusinessCentralID,
                                // so it is not numeric: "10" sorts before "9".
                                foreach (PurchaseOrderLine polPurchaseOrderLine in poPurchaseOrder.PurchaseOrderLinesRoot.PurchaseOrderLines.OrderBy(x => x.BusinessCentralID))
                                {
                                    Valtatia.SMSOrders.Data.SMSOrderItem soord = new Valtatia.SMSOrders.Data.SMSOrderItem()
                                    {
                                        Qty = ConvertWeightBasedItemsToEach(polPurchaseOrderLine, dicProductsByIntegrationID),
                                        ItemType = "EACH",
                                        HasBeenPicked = false,
                                        ItemNotes = "",
                                        AccuracyDigits = tdTaskData.AccuracyDigits,
                                        OrdersDetailOnlineLineID = polPurchaseOrderLine.LineNo.ToString(),
                                        OrderDetailsID = iCount
                                    };

                                    iCount += 1;

                                    // Uses the line's own product code first, then the PLU code of
                                    // the product found by BusinessCentralID. When neither exists,
                                    // ProductCode is left unset.
                                    if (!string.IsNullOrWhiteSpace(polPurchaseOrderLine.ProductCode))
                                    {
                                        soord.ProductCode = polPurchaseOrderLine.ProductCode;
                                    }
                                    else if (dicProductsByIntegrationID.TryGetValue(polPurchaseOrderLine.BusinessCentralID, out DbSmsProduct dbsProduct))
                                    {
                                        soord.ProductCode = dbsProduct.ProductPLUCode;
                                    }

                                    soOrder.OrderItems.Add(soord);
                                }

                                // The import writes through both connections and both
                                // transactions, so committing or rolling back the pair keeps the
                                // two databases in step.
                                var impImportRes = SMSImport.ImportIgnoreInactive(scSmsConnection, tranOrderImport, scSmsConnectionSMSImport, tranSmsImport, soOrder);

                                // Commits when at least one item was imported. Five items with two
                                // failures are committed; three of three failed are rolled back.
                                // An order with zero items (0 == 0) is also rolled back.
                                if (soOrder.OrderItems.Count != impImportRes.FailedItems.Count)
                                {
                                    tranOrderImport.Commit();
                                    tranSmsImport.Commit();
                                    lstSuccess.Add(new Success(string.Format("Purchase Order {0} For {1} Successfully imported!", poPurchaseOrder.PurchaseOrderNumber, poPurchaseOrder.Company.CompanyName)));
                                }
                                else
                                {
                                    tranOrderImport.Rollback();
                                    tranSmsImport.Rollback();
                                }

                                // Failed items are reported as errors even when the rest of the
                                // order was committed.
                                foreach (Valtatia.SMSOrders.Data.SMSOrderFailedItem fiFailedItem in impImportRes.FailedItems)
                                {
                                    lstErrors.Add(new Error(string.Format("Product {0} was not saved {1}", fiFailedItem.OrderLine.ProductCode, fiFailedItem.FailureReason)));
                                }
                            }
                            catch (Exception ex)
                            {
                                // Each rollback is attempted separately and its own exception is
                                // discarded, so a transaction that is already finished does not
                                // hide the original error.
                                try { tranOrderImport.Rollback(); } catch (Exception) { }
                                try { tranSmsImport.Rollback(); } catch (Exception) { }
                                lstErrors.Add(new Error(string.Format("Failed to import Order {0} For {1} Message: {2} \\n StackTrace: {3}", poPurchaseOrder.PurchaseOrderNumber, poPurchaseOrder.Company.CompanyName, ex.Message, ex.StackTrace)));
                            }
                        }
                    }
                }
            }

            // Errors make the result failed, while successes from other orders are still attached.
            Result frResult = lstErrors.Count > 0 ? Result.Fail(lstErrors).WithSuccesses(lstSuccess) : Result.Ok().WithSuccesses(lstSuccess);
            return frResult;
        }

        // Converts a kg quantity to a whole count by dividing by the product's average weight and
        // rounding up. For example, 12.5 kg with an average of 3 gives 4.1667, which becomes 5.
        // Any other case returns the quantity unchanged.
        private decimal ConvertWeightBasedItemsToEach(PurchaseOrderLine polPurchaseOrderLine, Dictionary<string, DbSmsProduct> dicProductsByIntegrationID)
        {
            DbSmsProduct dbsProduct;

            if (dicProductsByIntegrationID.TryGetValue(polPurchaseOrderLine.BusinessCentralID, out dbsProduct) && dbsProduct.ProductWeightBased)
            {
                // All three conditions must hold: average weight present, average weight above
                // zero, and UOM "kg" in any case. An average of zero passes validation but leaves
                // the quantity as downloaded.
                if (dbsProduct.ProductAveWeight.HasValue && dbsProduct.ProductAveWeight.Value > 0 && polPurchaseOrderLine.UnitOfMeasure?.ToLower() == "kg")
                {
                    return Math.Ceiling(polPurchaseOrderLine.Quantity / dbsProduct.ProductAveWeight.Value);
                }
            }

            return polPurchaseOrderLine.Quantity;
        }

        // Downloads headers whose due date falls from PurchaseOrderDownloadCutOff days before now
        // to PurchaseOrderDownloadCutOffEnd days after now. The request is filtered by status and
        // vendor.
        private async Task<Result<PurchaseOrders>> RetrievePurchaseOrderHeaders(TaskData tdTaskData, IBusinessCentralApi businessCentralApi)
        {
            Uri uriGetPurchaseOrders = GetPurchaseOrdersUri(m_strPurchaseOrderTemplate, m_strPurchaseOrderFilter, tdTaskData, DateTime.Now.AddDays(0 - tdTaskData.PurchaseOrderDownloadCutOff), DateTime.Now.AddDays(tdTaskData.PurchaseOrderDownloadCutOffEnd));
            HttpResponseMessage httpResponse = await businessCentralApi.GetAsync(uriGetPurchaseOrders, m_accessTokenRequest);

            if (!httpResponse.IsSuccessStatusCode)
            {
                // The error body is parsed as Business Central's JSON error shape. The
                // null-conditional accesses below leave code and message empty when parts are
                // absent.
                BusinessCentralErrorResponse errorResponse = await JsonSerializer.DeserializeAsync<BusinessCentralErrorResponse>(await httpResponse.Content.ReadAsStreamAsync());
                string strStatusErrorMessage = string.Format("An error occurred calling DownloadPurchaseOrderLines. Status Code: {0} Reason: {1} ", httpResponse.StatusCode.ToString(), httpResponse.ReasonPhrase) +
                    string.Format("Error Code: {0} Error Message: {1} Uri @ {2}", errorResponse?.Error?.Code, errorResponse?.Error?.Message, uriGetPurchaseOrders);
                return Result.Fail<PurchaseOrders>(new Error(strStatusErrorMessage));
            }
            else
            {
                PurchaseOrders purchaseOrders = await JsonSerializer.DeserializeAsync<PurchaseOrders>(await httpResponse.Content.ReadAsStreamAsync());
                // The success message records the exact request URI, which appears in the final
                // notification.
                return Result.Ok(purchaseOrders).WithSuccess(new Success(string.Format("PO Headers downloaded @ {0}", uriGetPurchaseOrders)));
            }
        }

        // Builds the header request URI from the base URI. Setting Path on UriBuilder replaces any
        // path in BaseUri with the Environment segment, a backslash and the OData path. The filter
        // is escaped once as a whole.
        private Uri GetPurchaseOrdersUri(string strUriTemplate, string strPurchaseOrderFilter, TaskData tdTaskData,
                                         DateTime dtStartDate, DateTime dtEndDate)
        {
            // Times are dropped and only dates are sent. A 10-day cutoff yields "Due_Date ge" ten
            // days back, and status Released with vendor V001 fills the two quoted values.
            string strFilter = string.Format(strPurchaseOrderFilter, dtStartDate.Date.ToString("yyyy-MM-dd"), dtEndDate.Date.ToString("yyyy-MM-dd"), tdTaskData.PurchaseOrderStatus, tdTaskData.VendorNumber);
            string strPathTemplate = string.Format("{0}\\{1}", tdTaskData.Environment, string.Format(strUriTemplate, Uri.EscapeDataString(tdTaskData.CompanyId)));

            UriBuilder uriGetPurchaseOrders = new UriBuilder(tdTaskData.BaseUri)
            {
                Path = strPathTemplate,
                Query = string.Format("$filter={0}", Uri.EscapeDataString(strFilter))
            };

            return uriGetPurchaseOrders.Uri;
        }

        // Downloads the lines of every order concurrently in batches and blocks until each batch
        // completes. Each entry is then validated, or turned into a failure entry, and returned
        // keyed by order number. MaxDownloadIterations caps how many URIs are started.
        private List<(string, PurchaseOrderLinesRoot)> RetrievePurchaseOrderLines(TaskData tdTaskData, IBusinessCentralApi businessCentralApi, PurchaseOrders bcpoPurchaseOrderHeaders, Dictionary<string, DbSmsProduct> dicProductsByIntegrationID)
        {
            int iCount = 0;
            int iBatch = 1;
            List<Task<Result<(string, PurchaseOrderLinesRoot)>>> lstPurchaseOrderLineTasks = new List<Task<Result<(string, PurchaseOrderLinesRoot)>>>();
            List<(string, PurchaseOrderLinesRoot)> lstFinalResults = new List<(string, PurchaseOrderLinesRoot)>();

            List<(string, Uri)> lstUrisToRetrieve = GetPurchaseOrderLineGetUris(m_strPurchaseOrderLinesTemplate, m_strPurchaseOrderLineQuery, tdTaskData, bcpoPurchaseOrderHeaders);

            while (iCount < lstUrisToRetrieve.Count && iCount < tdTaskData.MaxDownloadIterations)
            {
                (string, Uri) tplCall = lstUrisToRetrieve[iCount];
                // iBatch is always iCount plus one, so remainingCalls reaches zero exactly at the
                // last URI in the list.
                int remainingCalls = lstUrisToRetrieve.Count - iBatch;
                Task<Result<(string, PurchaseOrderLinesRoot)>> tTask = Task.Run(async () =>
                {
                    Result<(string, PurchaseOrderLinesRoot)> result = await DownloadPurchaseOrderLines(businessCentralApi, tplCall);
                    return result;
                });

                lstPurchaseOrderLineTasks.Add(tTask);

                // Waits when the batch fills or the last URI has been started. With 7 URIs and a
                // batch size of 3, it waits after the 3rd, 6th and 7th. A batch size of 0 never
                // matches, so everything is collected at the last URI.
                if (lstPurchaseOrderLineTasks.Count == tdTaskData.MaxThreadsPerBatch || remainingCalls == 0)
                {
                    // This blocks the calling thread. A faulted task makes WaitAll throw
                    // AggregateException, which RunTaskAsync logs.
                    Task.WaitAll(lstPurchaseOrderLineTasks.ToArray());

                    foreach (Task<Result<(string, PurchaseOrderLinesRoot)>> lstLineResult in lstPurchaseOrderLineTasks)
                    {
                        Result<(string, PurchaseOrderLinesRoot)> frResult = lstLineResult.Result;

                        if (frResult.IsSuccess)
                        {
                            // Validation also marks individual lines through their
                            // ValidationResults and DuplicateResults. MapPurchaseOrders later
                            // reads those marks.
                            frResult.Value.Item2.ValidationResult = ValidatePurchaseOrderLines(frResult.Value, dicProductsByIntegrationID);
                            lstFinalResults.Add(frResult.Value);
                        }
                        else
                        {
                            // A failed download becomes an empty lines root carrying a failed
                            // ValidationResult, so its order is later treated as invalid.
                            lstFinalResults.Add(HandleOrderLineDownloadException(frResult));
                        }
                    }
                    // Clearing starts the next batch; results already collected remain in
                    // lstFinalResults.
                    lstPurchaseOrderLineTasks.Clear();
                }

                iCount += 1;
                iBatch += 1;
            }

            return lstFinalResults;
        }

        // Produces one line request per header, paired with its order number so results can be
        // matched back in MapPurchaseOrders.
        private List<(string, Uri)> GetPurchaseOrderLineGetUris(string strPurchaseOrderLinesTemplate, string strPurchaseOrderLineQuery, TaskData tdTaskData, PurchaseOrders bcpoPurchaseOrderHeader)
        {
            List<(string, Uri)> lstPurchaseOrderLineTriggerDetails = new List<(string, Uri)>();

            foreach (PurchaseOrder poPurchaseOrder in bcpoPurchaseOrderHeader.PurchaseOrderList)
            {
                // Only the document-number fragment is escaped; the document-type fragment is
                // inserted as written.
                string strDocNo = Uri.EscapeDataString(string.Format("eq '{0}'", poPurchaseOrder.PurchaseOrderNumber));
                string strDocType = "eq 'Order'";
                string strPathTemplate = string.Format("{0}\\{1}", tdTaskData.Environment, string.Format(strPurchaseOrderLinesTemplate, Uri.EscapeDataString(tdTaskData.CompanyId)));
                string strFilter = string.Format(strPurchaseOrderLineQuery, strDocNo, strDocType);

                UriBuilder uriGetPurchaseOrderLines = new UriBuilder(tdTaskData.BaseUri)
                {
                    Path = strPathTemplate,
                    Query = strFilter
                };

                lstPurchaseOrderLineTriggerDetails.Add((poPurchaseOrder.PurchaseOrderNumber, uriGetPurchaseOrderLines.Uri));
            }

            return lstPurchaseOrderLineTriggerDetails;
        }

        // Turns a failed line download into a placeholder entry with an empty lines root.
        // DownloadPurchaseOrderLines always fails with exactly one ErrorWithPurchaseOrderNumber,
        // which keeps the cast valid for its results.
        private (string, PurchaseOrderLinesRoot) HandleOrderLineDownloadException(Result<(string, PurchaseOrderLinesRoot)> frResult)
        {
            (string, PurchaseOrderLinesRoot) tplResult;

            if (frResult.Errors.Count == 1)
            {
                ErrorWithPurchaseOrderNumber errPurchaseOrderError = (ErrorWithPurchaseOrderNumber)frResult.Errors[0];
                tplResult = (errPurchaseOrderError.PurchaseOrderNumber, new PurchaseOrderLinesRoot());
                tplResult.Item2.ValidationResult = Result.Fail(frResult.Errors);
            }
            else
            {
                // Any other error count yields the key "UNKNOWN". A second such entry would
                // collide in MapPurchaseOrders' dictionary.
                tplResult = ("UNKNOWN", new PurchaseOrderLinesRoot());
                tplResult.Item2.ValidationResult = Result.Fail("UNKNOWN PO");
            }

            return tplResult;
        }

        // Flags each line with failures for a missing product or a kg line on a product without
        // weight settings. Remaining valid lines sharing a BusinessCentralID are marked as
        // duplicates. The returned result fails when no lines were retrieved or when every line
        // failed.
        private Result ValidatePurchaseOrderLines((string, PurchaseOrderLinesRoot) tplResult, Dictionary<string, DbSmsProduct> dicProductsByIntegrationID)
        {
            Result frResult;

            if (tplResult.Item2 == null || tplResult.Item2.PurchaseOrderLines == null || tplResult.Item2.PurchaseOrderLines.Count == 0)
            {
                frResult = Result.Fail(string.Format("No Purchase Order Lines Retreived from Business Central for the following Purchase Order {0}", tplResult.Item1));
            }
            else
            {
                foreach (PurchaseOrderLine polOrderLine in tplResult.Item2.PurchaseOrderLines)
                {
                    if (!dicProductsByIntegrationID.ContainsKey(polOrderLine.BusinessCentralID))
                    {
                        polOrderLine.ValidationResults.Add(Result.Fail(string.Format("Product Not Found OR is inactive for Item {0} Line Number {1} Purchase Order Number {2}", polOrderLine.BusinessCentralID, polOrderLine.LineNo, tplResult.Item1)));
                    }
                    else
                    {
                        // Only kg lines are checked for weight settings; lines in other units pass
                        // once the product exists.
                        if (polOrderLine.UnitOfMeasure?.ToLower() == "kg")
                        {
                            DbSmsProduct dbsProduct;

                            // This lookup always succeeds, because ContainsKey was checked just
                            // above.
                            if (dicProductsByIntegrationID.TryGetValue(polOrderLine.BusinessCentralID, out dbsProduct))
                            {
                                if (!dbsProduct.ProductWeightBased)
                                {
                                    polOrderLine.ValidationResults.Add(Result.Fail(string.Format("Product is NOT set as weight based in telteRio but the order line has {0} set for UOM for Item {1} Line Number {2} Purchase Order Number {3}", polOrderLine.UnitOfMeasure, polOrderLine.BusinessCentralID, polOrderLine.LineNo, tplResult.Item1)));
                                }
                                else if (!dbsProduct.ProductAveWeight.HasValue)
                                {
                                    polOrderLine.ValidationResults.Add(Result.Fail(string.Format("Product is weight based but does not have average weight set for Item {0} Line Number {1} Purchase Order Number {2}", polOrderLine.BusinessCentralID, polOrderLine.LineNo, tplResult.Item1)));
                                }
                            }
                        }
                    }
                }

                // Only lines with no validation failures are grouped. Every member of a group of
                // two or more is marked, including the line MapPurchaseOrders will keep.
                IEnumerable<IGrouping<string, PurchaseOrderLine>> duplicateOrderLines = tplResult.Item2.PurchaseOrderLines.Where(x => x.ValidationResults.Count == 0).GroupBy(x => x.BusinessCentralID).Where(x => x.Count() > 1).Select(x => x);

                foreach (IGrouping<string, PurchaseOrderLine> grpDuplicates in duplicateOrderLines)
                {
                    foreach (PurchaseOrderLine gdDuplicate in grpDuplicates)
                    {
                        gdDuplicate.DuplicateResults.Add(Result.Ok().WithSuccess(string.Format("Duplicate Item {0} Found for Purchase Order Number {1} Line Number {2}", gdDuplicate.BusinessCentralID, tplResult.Item1, gdDuplicate.LineNo)));
                    }
                }

                // Fails only when every line failed. Four lines with four failures make the order
                // unimportable, while three failures out of four return Ok and the remaining line
                // goes on.
                frResult = tplResult.Item2.PurchaseOrderLines.Where(x => x.ValidationResults.Count > 0).Count() == tplResult.Item2.PurchaseOrderLines.Count
                    ? Result.Fail(string.Format("All purchase order lines failed validation for Purchase Order Number {0} the Purchase Order could NOT be imported.", tplResult.Item1))
                    : Result.Ok();
            }

            return frResult;
        }

        // Runs on a thread-pool task started by RetrievePurchaseOrderLines. Every failure,
        // including an exception while reading an error body, is returned as a single
        // ErrorWithPurchaseOrderNumber rather than thrown.
        private async Task<Result<(string, PurchaseOrderLinesRoot)>> DownloadPurchaseOrderLines(IBusinessCentralApi businessCentralApi, (string, Uri) tplRetrieveDetails)
        {
            try
            {
                HttpResponseMessage httpResponse = await businessCentralApi.GetAsync(tplRetrieveDetails.Item2, m_accessTokenRequest);

                if (!httpResponse.IsSuccessStatusCode)
                {
                    BusinessCentralErrorResponse errorResponse = await JsonSerializer.DeserializeAsync<BusinessCentralErrorResponse>(await httpResponse.Content.ReadAsStreamAsync());
                    string strStatusErrorMessage = string.Format("An error occurred calling DownloadPurchaseOrderLines. Status Code: {0} Reason: {1} ", httpResponse.StatusCode.ToString(), httpResponse.ReasonPhrase) +
                        string.Format("Error Code: {0} Error Message: {1}", errorResponse?.Error?.Code, errorResponse?.Error?.Message);
                    return Result.Fail<(string, PurchaseOrderLinesRoot)>(new ErrorWithPurchaseOrderNumber(strStatusErrorMessage, tplRetrieveDetails.Item1));
                }
                else
                {
                    string strPoWithOrderLine = tplRetrieveDetails.Item1;
                    PurchaseOrderLinesRoot purchaseOrderLines = await JsonSerializer.DeserializeAsync<PurchaseOrderLinesRoot>(await httpResponse.Content.ReadAsStreamAsync());
                    // A successful response is paired with the order number it was requested for,
                    // because the line payload itself is not used for matching.
                    return Result.Ok<(string, PurchaseOrderLinesRoot)>((strPoWithOrderLine, purchaseOrderLines));
                }
            }
            catch (Exception ex)
            {
                Result<(string, PurchaseOrderLinesRoot)> frFailResult = Result.Fail<(string, PurchaseOrderLinesRoot)>(new ErrorWithPurchaseOrderNumber(string.Format("Exception Caught Downloading Purchase Order Lines for {0} Message {1}", tplRetrieveDetails.Item1, ex.Message), tplRetrieveDetails.Item1));
                return frFailResult;
            }
        }

        // Builds one error whose text has a line for each inner exception's message and stack
        // trace. A null argument gives a fixed message.
        private Error CreateErrorFromAggregateException(AggregateException aggregateException)
        {
            if (aggregateException == null) return new Error("Aggregate Exception was nothing");

            StringBuilder sbAggregateException = new StringBuilder();
            foreach (Exception inEx in aggregateException.InnerExceptions)
            {
                sbAggregateException.AppendLine(string.Format("Message: {0}, Stacktrace: {1}", inEx.Message, inEx.StackTrace));
            }
            return new Error(sbAggregateException.ToString());
        }
    }
}
#pragma warning restore IDE1006
