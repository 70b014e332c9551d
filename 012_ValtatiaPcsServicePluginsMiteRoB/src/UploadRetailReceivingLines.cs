/*
 * Uploads recently dated SMS purchase orders to Business Central as retail receiving line changes.
 * RunTaskAsync drives the stages: look up one receiving header per order by OData filter, download
 * that header's lines, validate them against the SMS product dictionary, split off duplicate
 * items, then let the sync service choose patches and over-receipt posts. Each download stage
 * returns a pair of results: an error Result and a success Result carrying the data. The next
 * stage runs only when the previous one produced successes. m_accessTokenRequest is built once per
 * run and reused by every HTTP call, and all messages end in a single notification.
 */
using Autofac;
using Valtatia.BusinessCentral.Api.Contracts.Api.Responses;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.FluentResults;
using Valtatia.BusinessCentral.Api.Services.Api;
using Valtatia.Logging;
using Valtatia.PcsService.Common;
using FluentResults;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.VisualBasic.CompilerServices;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral;

/// <summary>
/// The parameters described here arrive in dicParameters and are turned into a TaskData by
/// TaskData.Load at the start of RunTaskAsync.
/// </summary>
[ScheduledTask2("Business Central Purchase Order Uploads",
    "Uploads Purchase Orders To Business Central for the MiteRo\r\n" +
    "Task Parameters:\r\n" +
    "   BaseUri (string, required): This is the base Uri for the Business Central API.\r\n" +
    "   Port (integer, required): The port to use for the Business Central API.\r\n" +
    "   Pass (string, required): Password for the Business Central API.'s \r\n" +
    "   User (string, required): The Username for the Business Central API.  \r\n" +
    "   Environment (string, required): Current MiteRo Business Central Environment e.g. UAT.\r\n" +
    "   CompanyId (string, required): Company ID to be used when call Business Central endpoints.  \r\n" +
    "   OrderSource (string, required): The name of the order source to be used when orders are imported into Business Central.\r\n" +
    "   SendTo (string, required): The email address of the user alert emails should be sent to.\r\n" +
    "   EnableEmail (boolean, required): Send Email on failure alert.\r\n" +
    "   PurchaseOrderUploadCutOff (integer, required): The cutoff in days for uploading Purchase Orders e.g. Date.Now.AddDays(-10)"
    , false)]
public class UploadRetailReceivingLines : IScheduledTask2
{
    #region Fields
    /// <summary>
    /// Only used by the static Log.LogDebug call after config loads; every other message goes
    /// through the plugin logger service.
    /// </summary>
    private const string LOG_TAG = "UploadBusinessCentralPurchaseOrderLines";
    /// <summary>
    /// Stays null when the parameterless constructor is used, in which case RunTaskAsync resolves
    /// the API from the Autofac container instead.
    /// </summary>
    private readonly IBusinessCentralApi m_businessCentralApi;
    /// <summary>
    /// Shared per-run state, assigned in RunTaskAsync before any helper runs and passed to every
    /// GET, PATCH and POST; the helpers depend on it already being set.
    /// </summary>
    private AccessTokenRequest m_accessTokenRequest;
    /// <summary>
    /// When non-null, forces the Autofac container to be re-initialised on every run so these
    /// registrations apply.
    /// </summary>
    private Action<IServiceCollection> m_actionTestServices;

    /// <summary>
    /// Chooses the HTTP verb in UpdateOrCreateReceivingLines; any value other than Patch falls to
    /// the default branch and is sent as a POST.
    /// </summary>
    enum ApiOperation
    {
        Patch,
        Post
    }
    #endregion

    #region RunTaskAsync
    /// <summary>
    /// Leaves both the API and the service callback null, so the API and all services come from the
    /// container.
    /// </summary>
    public UploadRetailReceivingLines()
    {
    }
    /// <summary>
    /// With spAction left null, the container is initialised only the first time a run finds it
    /// uninitialised.
    /// </summary>
    public UploadRetailReceivingLines(IBusinessCentralApi businessCentralApi,
        Action<IServiceCollection> spAction = null)
    {
        m_businessCentralApi = businessCentralApi;
        m_actionTestServices = spAction;
    }

    /// <summary>
    /// Any exception is caught and logged rather than rethrown, so a failed run ends without
    /// propagating; the SQL connection is disposed in every case, including the early return.
    /// </summary>
    public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> dicParameters, IPluginServiceProvider pspServiceProvider)
    {
        IPluginLoggerService plsLoggerService = pspServiceProvider.GetService<IPluginLoggerService>();
        SqlConnection scSmsConnection = null;

        try
        {
            var plsDatabaseService = pspServiceProvider.GetService<IPluginDatabaseService>();
            var plsConfigService = pspServiceProvider.GetService<IPluginConfigService>();

            plsLoggerService.LogDebug("Task Initialised......");
            // This one open connection is shared by TaskData.Load, the order and product loads,
            // and every SaveAsync in the helpers.
            scSmsConnection = new SqlConnection(plsDatabaseService.SmsConnectionString);
            await scSmsConnection.OpenAsync();
            plsLoggerService.LogDebug("Connected to SMS DB......");

            var taskData = await TaskData.Load(dicParameters, scSmsConnection, plsConfigService);
            Log.LogDebug(LOG_TAG, "Loaded Config Data......");

            // A supplied service callback rebuilds the container on each run; otherwise it is
            // built once, using the task's LogPayloads setting.
            if (!AutofacProvider.IsInitialised || m_actionTestServices != null)
                AutofacProvider.Initialise(m_actionTestServices, taskData.LogPayloads);

            var prdService = AutofacProvider.ResolveDependency<IProductService>();

            // A constructor-supplied API takes priority over the container's registration.
            var businessCentralApi = m_businessCentralApi == null ? AutofacProvider.ResolveDependency<IBusinessCentralApi>() : m_businessCentralApi;

            // The task's User and Pass become the client ID and secret of the token request used
            // by every Business Central call.
            m_accessTokenRequest = new AccessTokenRequest()
            {
                TokenRequestType = taskData.AuthorisationType,
                ClientID = taskData.User,
                ClientSecret = taskData.Pass
            };

            plsLoggerService.LogDebug("Retrieving Purchase Order Lines from SMS DB......");
            var dicOrders = await DbSmsOrders.LoadBCOrdersByDateRangeAsync(scSmsConnection, DateTime.Now.AddMinutes(-1 * taskData.PurchaseOrderUploadCutOffInMins).Date, DateTime.Now);
            // With no orders the run returns before any API call, so no notification is sent
            // either.
            if (dicOrders == null || dicOrders.Count == 0)
            {
                plsLoggerService.LogInfo("No Orders/Order Lines for upload......");
                plsLoggerService.LogInfo("Upload Purchase Orders Task Finished......");
                return;
            }
            plsLoggerService.LogDebug($"Retrieved {dicOrders.Count} Purchase Order Lines From SMS DB......");

            // These collect messages from every stage and are handed to the notification service
            // at the end.
            var successResults = new List<ISuccess>();
            var errorResults = new List<IError>();
            // These start as empty successful Results, so the AddRange calls after the sync add
            // nothing when patching and posting are skipped.
            var retResult = new Result();
            var updNewResult = new Result();

            // Item1 carries only the errors and Item2 carries the header dictionary plus success
            // messages; the caller reads Errors and Successes directly rather than IsFailed.
            var tupleResultsOne = await DownloadRetailReceivingHeaders(businessCentralApi, dicOrders, taskData);

            successResults.AddRange(tupleResultsOne.Item2.Successes);
            errorResults.AddRange(tupleResultsOne.Item1.Errors);

            // Products and lines are loaded only when at least one header was found.
            if (tupleResultsOne.Item2.Successes.Count > 0)
            {
                // Call Retreive Products
                var rrsProducts = await prdService.LoadProductsDictionary(scSmsConnection);
                successResults.AddRange(rrsProducts.Successes);

                // The products dictionary is keyed by integration ID, which
                // ValidateRetailReceivingLines matches against each line's ItemNo.
                var tupleResults = await DownloadRetailReceivingLines(businessCentralApi, tupleResultsOne.Item2.Value, taskData, rrsProducts.Value);

                if (tupleResults.Item2.Successes.Count > 0)
                {
                    successResults.AddRange(tupleResults.Item2.Successes);

                    // This must follow DownloadRetailReceivingLines, because validation is what
                    // flags the duplicate lines. When splitting is enabled it also removes them
                    // from tupleResults.Item2.Value in place, so the sync sees the remaining lines
                    // and the duplicates separately.
                    var dicRetailReceivingLines = MapDuplicates(tupleResults.Item2.Value, taskData);

                    var syncService = AutofacProvider.ResolveDependency<ISyncService>();
                    // The sync result follows the same pair shape; its value supplies the Patches
                    // and OverReceipts request dictionaries.
                    var tupleResult = syncService.SyncOrders(dicOrders, tupleResults.Item2.Value, dicRetailReceivingLines, taskData, plsLoggerService);

                    if (tupleResult.Item2.Successes.Count > 0)
                    {
                        // Kick off Patch Orders
                        plsLoggerService.LogDebug("Patch Order Lines in Business Central......");
                        // Patches complete before any over-receipt posts begin, and both run line
                        // by line rather than concurrently.
                        retResult = await UpdateOrCreateReceivingLines<PatchRetailReceivingLine>(businessCentralApi, scSmsConnection, tupleResult.Item2.Value.Patches, ApiOperation.Patch);

                        // Kick off Create Orders
                        plsLoggerService.LogDebug("Create Retail Receiving Lines in Business Central......");
                        updNewResult = await UpdateOrCreateReceivingLines<CreateRetailReceivingLineOverReceipt>(businessCentralApi, scSmsConnection, tupleResult.Item2.Value.OverReceipts, ApiOperation.Post);

                        // Set Order Exported Flag for each Order with a downloaded Retail Receiving Header
                        foreach (var item in tupleResultsOne.Item2.Value)
                        {
                            if (dicOrders.TryGetValue(item.Key.PurchaseOrderNumber, out var dbSmsOrders))
                            {
                                dbSmsOrders.OrderExportedBC = true;
                                // This flag date is UTC, while ExternalOrderLineID in
                                // UpdateOrCreateReceivingLines stamps local time.
                                dbSmsOrders.OrderExportedBCDate = DateTime.UtcNow;
                                await dbSmsOrders.SaveAsync(scSmsConnection);
                            }
                        }
                    }

                    successResults.AddRange(tupleResult.Item2.Successes);
                    errorResults.AddRange(tupleResult.Item1.Errors);

                    successResults.AddRange(retResult.Successes);
                    errorResults.AddRange(retResult.Errors);

                    successResults.AddRange(updNewResult.Successes);
                    errorResults.AddRange(updNewResult.Errors);
                }
                else
                {
                    // Without any downloaded lines, only the line-stage errors are reported; no
                    // sync or patch is attempted.
                    errorResults.AddRange(tupleResults.Item1.Errors);
                }
            }

            var notificationService = AutofacProvider.ResolveDependency<INotificationService>();

            // This runs whenever orders were loaded, even if no header was found, so header errors
            // still get reported.
            await notificationService.LogAndSendEmail(errorResults, successResults, "Upload Retail Receiving Lines Results", pspServiceProvider);

            plsLoggerService.LogDebug("Task Complete......");
        }
        catch (Exception ex)
        {
            plsLoggerService.LogError("Fatal Exception occurred in PatchPurchaseOrders.RunTaskAsync", ex);
        }
        finally
        {
            // The null check covers a failure before the connection was constructed.
            scSmsConnection?.Dispose();
        }
    }
    #endregion

    #region MapDuplicates
    private ReceivingLinesDictionary<ReceivingLineList> MapDuplicates(ReceivingLinesDictionary<ReceivingLineList> dicRetailReceivingLines, TaskData tdTaskData)
    {
        // The flagged lines are snapshotted into a list first, so removing them from the source
        // lists does not alter a collection being enumerated.
        var lstAll = dicRetailReceivingLines.Values.SelectMany(x => x).ToList();
        var lstRetailReceivingLines = lstAll.Where(x => x.DuplicateResults.Count > 0).ToList(); 

        ReceivingLinesDictionary<ReceivingLineList> dicClonedReceivingLines;

        if (!tdTaskData.SplitDuplicateReceivalLines)
        {
            // Return empty dictionary when duplicate splitting is disabled
            dicClonedReceivingLines = new ReceivingLinesDictionary<ReceivingLineList>();
        }
        else
        {
            // Remove the duplicate lines from the source dictionary
            foreach (var rrrlLine in lstRetailReceivingLines)
            {
                // Removal relies on the line's AsnPurchaseOrderNo and DocumentNo forming the same
                // key used when the lines were downloaded; a line with no matching key is left
                // untouched.
                var ndxKey = new ReceivingLinesKey(rrrlLine.AsnPurchaseOrderNo, rrrlLine.DocumentNo);
                if (dicRetailReceivingLines.TryGetValue(ndxKey, out var rrrlList))
                {
                    rrrlList.Remove(rrrlLine);
                }
            }

            // Now create and populate a new dictionary with the duplicate lines
            dicClonedReceivingLines = new ReceivingLinesDictionary<ReceivingLineList>();

            foreach (var rrrlLine in lstRetailReceivingLines)
            {
                var ndxKey = new ReceivingLinesKey(rrrlLine.AsnPurchaseOrderNo, rrrlLine.DocumentNo);
                // Duplicates sharing an order and document are grouped under one key, in their
                // original order.
                if (dicClonedReceivingLines.ContainsKey(ndxKey))
                {
                    dicClonedReceivingLines[ndxKey].Add(rrrlLine);
                }
                else
                {
                    dicClonedReceivingLines.Add(ndxKey, new ReceivingLineList { rrrlLine });
                }
            }
        }

        return dicClonedReceivingLines;
    }
    #endregion

    #region DownloadRetailReceivingHeaders
    /// <summary>
    /// Issues one GET per SMS order, in sequence. A failure for one order is recorded and the loop
    /// moves on, so one bad order never blocks the rest.
    /// </summary>
    private async Task<(Result, Result<ReceivingLinesDictionary<RetailReceivingResponse>>)> DownloadRetailReceivingHeaders(IBusinessCentralApi businessCentralApi,
        Dictionary<string, DbSmsOrders> dicDbOrdersByPurchaseOrderNumber, TaskData tdTaskData)
    {
        var lstErrorResults = new List<IError>();
        var dicOutput = new ReceivingLinesDictionary<RetailReceivingResponse>();
        var lstSuccesses = new List<Success>();

        foreach (KeyValuePair<string, DbSmsOrders> dbOrder in dicDbOrdersByPurchaseOrderNumber)
        {
            try
            {
                var ubdLookupUri = new UriBuilder($"{tdTaskData.BaseUri}/{tdTaskData.Environment}/ODataV4/Company('{tdTaskData.CompanyId}')/RetailReceivingValtatia");

                // Single quotes are doubled to keep the order number inside the OData string
                // literal; for example, AB'12 becomes 'AB''12'.
                ubdLookupUri.Query = $"$filter=Reference_No eq '{dbOrder.Key?.Replace("'", "''")}'";

                var httpResponseMessage = await businessCentralApi.GetAsync(ubdLookupUri.Uri, m_accessTokenRequest);

                if (!httpResponseMessage.IsSuccessStatusCode)
                {
                    // There was a HTTP Error
                    var stmResponseBody = await httpResponseMessage.Content.ReadAsStreamAsync();
                    // If the error body is not valid JSON, deserialising throws, and the catch
                    // below records it as an exception for this order.
                    var errorResponse = await JsonSerializer.DeserializeAsync<BusinessCentralErrorResponse>(stmResponseBody);

                    lstErrorResults.Add(new Error($"An error occurred calling DownloadRetailReceivingHeaders. " +
                        $"Status Code: {httpResponseMessage.StatusCode.ToString()} Reason: {httpResponseMessage.ReasonPhrase} " +
                        $"Error Code: {errorResponse?.Error?.Code} Error Message: {errorResponse?.Error?.Message}"));
                    continue;
                }

                var stmContent = await httpResponseMessage.Content.ReadAsStreamAsync();
                var retreivingLineResponse = await JsonSerializer.DeserializeAsync<RetailReceivingResponse>(stmContent);

                // Exactly one matching document is required; zero or several matches are both
                // reported as header not found.
                if(retreivingLineResponse != null && retreivingLineResponse.RetailReceivingDocuments != null && retreivingLineResponse.RetailReceivingDocuments.Count == 1)
                {
                    var retailReceivingHeader = retreivingLineResponse.RetailReceivingDocuments[0];
                    // The key pairs the SMS purchase order number with the Business Central header
                    // number, and later stages look up orders and lines by these parts.
                    ReceivingLinesKey ndxKey = new ReceivingLinesKey(dbOrder.Key , retailReceivingHeader.No);

                    if (!dicOutput.ContainsKey(ndxKey))
                    {
                        dicOutput.Add(ndxKey, retreivingLineResponse);
                        lstSuccesses.Add(new Success($"SUCCESS retail receiving header downloaded for the following Order {dbOrder.Key} @" +
                                                     $" the following URI {ubdLookupUri.Uri.AbsoluteUri}"));
                    }
                }
                else
                {
                    lstErrorResults.Add(new Error($"FAILED Downloading Retail Receiving Header for {dbOrder.Value.OrderNo} the header could not be found on the server"));
                }
            }
            catch (Exception ex)
            {
                lstErrorResults.Add(new ErrorWithException($"Exception Caught Downloading Retail Receiving Headers for {dbOrder.Value.OrderNo}",
                    ex, null, null));
            }
        }

        // Result.Fail is built even from an empty error list; the caller only reads its Errors.
        return (Result.Fail(lstErrorResults), Result.Ok(dicOutput).WithSuccesses(lstSuccesses));
    }
    #endregion

    #region DownloadRetailReceivingLines
    /// <summary>
    /// For each downloaded header key, fetches the lines whose Document_No equals the header
    /// number. It validates them and keeps them only if every line passes. Requests run in
    /// sequence, and each key's failure is recorded without stopping the loop.
    /// </summary>
    private async Task<(Result, Result<ReceivingLinesDictionary<ReceivingLineList>>)> DownloadRetailReceivingLines(IBusinessCentralApi businessCentralApi,
        ReceivingLinesDictionary<RetailReceivingResponse> dicReceivingHeadersByRlNumber,
        TaskData tdTaskData, Dictionary<string, DbSmsProduct> dicProductsByIntegrationID)
    {
        var lstErrorResults = new List<IError>();
        var dicOutput = new ReceivingLinesDictionary<ReceivingLineList>();
        var lstSuccesses = new List<Success>();

        foreach (KeyValuePair<ReceivingLinesKey, RetailReceivingResponse> item in dicReceivingHeadersByRlNumber)
        {
            try
            {
                var ubdLookupUri = new UriBuilder($"{tdTaskData.BaseUri}/{tdTaskData.Environment}/ODataV4/Company('{tdTaskData.CompanyId}')/RetailReceivingLinesValtatia");

                // The same quote-doubling as the header filter applies to the receiving number.
                ubdLookupUri.Query = $"$filter=Document_No eq '{item.Key.RetailReceivingNumber?.Replace("'", "''")}'";

                var httpResponseMessage = await businessCentralApi.GetAsync(ubdLookupUri.Uri, m_accessTokenRequest);

                if (!httpResponseMessage.IsSuccessStatusCode)
                {
                    // There was a HTTP Error
                    var stmResponseBody = await httpResponseMessage.Content.ReadAsStreamAsync();
                    var errorResponse = await JsonSerializer.DeserializeAsync<BusinessCentralErrorResponse>(stmResponseBody);

                    lstErrorResults.Add(new Error($"An error occurred calling DownloadRetailReceivingLines for {item.Key.PurchaseOrderNumber}. " +
                        $"Status Code: {httpResponseMessage.StatusCode.ToString()} Reason: {httpResponseMessage.ReasonPhrase} " +
                        $"Error Code: {errorResponse?.Error?.Code} Error Message: {errorResponse?.Error?.Message}"));
                    continue;
                }

                var stmContent = await httpResponseMessage.Content.ReadAsStreamAsync();
                var retreivingLineResponse = await JsonSerializer.DeserializeAsync<RetailReceivingLineResponse>(stmContent);

                // Besides returning errors, validation also marks duplicate-item lines on this
                // response, and those marks travel with the lines into dicOutput.
                var validateReceivingResult = ValidateRetailReceivingLines(item.Key.PurchaseOrderNumber, retreivingLineResponse, dicProductsByIntegrationID);

                // One invalid line rejects the whole document, so none of its lines are kept. An
                // extra error tagged with the purchase order number is added on top of the
                // per-line errors.
                if(validateReceivingResult.IsFailed)
                {
                    lstErrorResults.AddRange(validateReceivingResult.Errors);
                    lstErrorResults.Add(new ErrorWithPurchaseOrderNumber($"FAILED Downloading Retail Receiving Lines for BC RC {item.Key.RetailReceivingNumber}",
                                                                            item.Key.PurchaseOrderNumber));
                    continue;
                }

                if (!dicOutput.ContainsKey(item.Key))
                {
                    ReceivingLineList lstObject = new ReceivingLineList();
                    lstObject.AddRange(retreivingLineResponse.RetailReceivingLines);

                    // Validation has already guaranteed at least one line, so Max cannot throw on
                    // an empty sequence; for line numbers 10000 and 20000 it stores 20000.
                    lstObject.MaxLineNumber = retreivingLineResponse.RetailReceivingLines.Max(x => x.LineNo);

                    dicOutput.Add(item.Key, lstObject);

                    lstSuccesses.Add(new Success($"SUCCESS retail receiving lines downloaded for the following Retail Receiving Header {item.Key.RetailReceivingNumber} @" +
                                                 $" the following URI {ubdLookupUri.Uri.AbsoluteUri}"));
                }
            }
            catch (Exception ex)
            {
                lstErrorResults.Add(new ErrorWithException($"Exception Caught Downloading Retail Receiving Lines for {item.Key.PurchaseOrderNumber}",
                    ex, null, null));
            }
        }

        return (Result.Fail(lstErrorResults), Result.Ok(dicOutput).WithSuccesses(lstSuccesses));
    }
    #endregion

    /// <summary>
    /// Fails at once when the response has no lines. Otherwise it collects one error per bad line,
    /// checking blank ItemNo, unknown product and inactive product in that order. It then marks
    /// duplicate items whatever the errors were.
    /// </summary>
    private FluentResults.Result ValidateRetailReceivingLines(string strPurchaseOrderNumber, RetailReceivingLineResponse rrrRetailReceivingResponse, 
        Dictionary<string, DbSmsProduct> dicProductsByIntegrationID)
    {
        // A null response object is not checked here; the resulting exception is caught and
        // recorded by DownloadRetailReceivingLines.
        if(rrrRetailReceivingResponse.RetailReceivingLines == null || rrrRetailReceivingResponse.RetailReceivingLines.Count == 0)
        {
            return Result.Fail($"No Retail Receiving Documents Retreived from Business Central for the following Purchase Order {strPurchaseOrderNumber}");
        }

        var lstErrorResults = new List<IError>();

        foreach(var rrrlLine in rrrRetailReceivingResponse.RetailReceivingLines)
        {
            if(string.IsNullOrWhiteSpace(rrrlLine.ItemNo))
            {
                lstErrorResults.Add(new Error($"VendorItemNo was Empty Line Number {rrrlLine.LineNo} for Retail Receiving {rrrlLine.DocumentNo} Purchase Order Number {strPurchaseOrderNumber}"));
                continue;
            }

            if(!dicProductsByIntegrationID.ContainsKey(rrrlLine.ItemNo))
            {
                lstErrorResults.Add(new Error($"Product Not Found for Item {rrrlLine.ItemNo} Line Number {rrrlLine.LineNo} for Retail Receiving {rrrlLine.DocumentNo} Purchase Order Number {strPurchaseOrderNumber}"));
                continue;
            }

            // ContainsKey has already succeeded, so TryGetValue always finds the product here, and
            // only the inactive flag decides this case.
            if(dicProductsByIntegrationID.TryGetValue(rrrlLine.ItemNo, out var dbProducts) && dbProducts.ProductInactive)
            {
                lstErrorResults.Add(new Error($"Product was found for Item {rrrlLine.ItemNo} but is Inactive Line Number {rrrlLine.LineNo} Purchase Order Number {strPurchaseOrderNumber}"));
                continue;
            }
        }

        // Lines with a blank ItemNo are excluded from grouping. Every member of a repeated group
        // is flagged, not just the later ones: items A, B, A flag both A lines and leave B
        // unflagged.
        var dupItemsMap = rrrRetailReceivingResponse.RetailReceivingLines.Where(x => !string.IsNullOrWhiteSpace(x.ItemNo)).GroupBy(x => x.ItemNo).Where(x => x.Count() > 1).Select(x => x);

        foreach (var grpDupItems in dupItemsMap)
        {
            foreach (var dupItem in grpDupItems)
            {
                dupItem.DuplicateResults.Add(Result.Ok().WithSuccess($"Duplicate Item {dupItem.ItemNo} Found for Line Number {dupItem.LineNo} RC {dupItem.DocumentNo} Purchase Order Number {strPurchaseOrderNumber}"));
            }
        }

        // A single bad line turns the whole result into a failure carrying every collected line
        // error.
        return lstErrorResults.Count > 0 ? Result.Fail(lstErrorResults) : Result.Ok();
    }

    #region UpdateOrCreateReceivingLines
    /// <summary>
    /// Sends each request line individually and in sequence, as a PATCH or POST depending on
    /// eApiOperation. After each success it stamps the matching SMS order line with
    /// ExternalOrderLineID and saves it. A failed line is recorded and the loop continues with the
    /// rest.
    /// </summary>
    private async Task<Result> UpdateOrCreateReceivingLines<T>(IBusinessCentralApi businessCentralApi,
        SqlConnection scSmsConnection,
        RequestDictionary<List<T>> dicLinesToProcess,
        ApiOperation eApiOperation) where T : class, IRetailReceivingLine
    {
        var lstErrorResults = new List<Error>();
        var lstSuccesses = new List<Success>();

        foreach (var item in dicLinesToProcess)
        {
            foreach (var retailReceivingLine in item.Value)
            {
                try
                {
                    // PATCH or POST each receiving line
                    HttpResponseMessage rmrResult;

                    switch (eApiOperation)
                    {
                        case ApiOperation.Patch:
                            // The line object itself is passed as the request body to its own Uri.
                            rmrResult = await businessCentralApi.PatchAsync(retailReceivingLine.Uri, m_accessTokenRequest, retailReceivingLine);
                            break;
                        default:
                            rmrResult = await businessCentralApi.PostAsync(retailReceivingLine.Uri, m_accessTokenRequest, retailReceivingLine);
                            break;
                    }

                    if (!rmrResult.IsSuccessStatusCode)
                    {
                        // There was a HTTP Error
                        var stmResponseBody = await rmrResult.Content.ReadAsStreamAsync();
                        var errorResponse = await JsonSerializer.DeserializeAsync<BusinessCentralErrorResponse>(stmResponseBody);

                        // Each HTTP failure adds two errors: one with the API's error details and
                        // one naming the order and URI.
                        lstErrorResults.Add(new Error($"An error occurred calling UpdateOrCreateReceivingLines. " +
                                                      $"Operation: {eApiOperation.ToString()} Status Code: {rmrResult.StatusCode.ToString()} Reason: {rmrResult.ReasonPhrase} " +
                                                      $"Error Code: {errorResponse?.Error?.Code} Error Message: {errorResponse?.Error?.Message} " +
                                                      $"RC {retailReceivingLine.DocumentNo} Line No {retailReceivingLine.LineNo} Item No {retailReceivingLine.ItemNumber}"));

                        lstErrorResults.Add(new Error($"FAILED  {eApiOperation.ToString()} receiving line for the following RC {retailReceivingLine.DocumentNo} " +
                            $"Order ID: {retailReceivingLine.OrderID} @ the following URI {retailReceivingLine.Uri.AbsoluteUri}"));

                        continue;
                    }

                    // The SMS order line is matched on OrderID and an ordinal, case-sensitive
                    // comparison of the product integration ID with ItemNumber. If none matches,
                    // FirstOrDefault returns null and the next line throws. The catch then records
                    // a failure even though the API call already succeeded.
                    var dbSmsOrdersDetails = item.Key.SmsOrder.OrderLines.FirstOrDefault(x => x.OrderID == retailReceivingLine.OrderID 
                                                                                         && string.CompareOrdinal(x.Product.IntegrationSystemProductID, retailReceivingLine.ItemNumber) == 0);

                    // The stored value has the form DocumentNo|LineNo|timestamp, such as RC1|10000
                    // followed by local DateTime.Now in the current culture's format.
                    dbSmsOrdersDetails.ExternalOrderLineID = $"{retailReceivingLine.DocumentNo}|{retailReceivingLine.LineNo}|{DateTime.Now}";

                    await dbSmsOrdersDetails.SaveAsync(scSmsConnection);

                    lstSuccesses.Add(new Success($"SUCCESS {eApiOperation.ToString()} receiving line for the following RC {retailReceivingLine.DocumentNo} " +
                                                 $"Line No {retailReceivingLine.LineNo} Item No {retailReceivingLine.ItemNumber} @ " +
                                                 $"the following URI {retailReceivingLine.Uri.AbsoluteUri} " +
                                                 $"Order ID: {retailReceivingLine.OrderID}"));
                }
                catch (Exception ex)
                {
                    lstErrorResults.Add(new ErrorWithException($"FAILED {eApiOperation.ToString()} receiving line for the following RC {retailReceivingLine.DocumentNo} " +
                                                               $"Order ID: {retailReceivingLine.OrderID} @ the following URI {retailReceivingLine.Uri.AbsoluteUri}",
                                                               ex, null, null));
                }
            }
        }

        // return Success if all lines were processed without error
        if (lstErrorResults.Count > 0)
        {
            // A partly failed run still carries the successes, so the caller reports both.
            return Result.Fail(lstErrorResults).WithSuccesses(lstSuccesses);
        }

        return Result.Ok().WithSuccesses(lstSuccesses);
    }
    #endregion
}
