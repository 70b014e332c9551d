/*
 * Runs as a scheduled task that moves point-of-sale sales and shift records for a range of past
 * days into Xero as invoices or credit notes with their payments. RunTaskAsync validates
 * configuration, loads the local records over SQL, connects to Xero and checks the payment
 * accounts, then hands the data to SalesAggregator, which turns it into upload batches.
 * PerformUploadAsync sends each batch and marks its source records exported or failed. Every
 * loaded record is then saved back and SendEmailAsync mails a report rendered through an XSLT
 * template. LoadAndValidateConfig must run first because it fills the _settings and _keyStore
 * fields that the later steps read.
 */
using Valtatia.EmailTemplate;
using Valtatia.OAuth2.Core;
using Valtatia.PcsServicePlugins.PosXeroSalesUpload.Internal;
using Valtatia.PcsServicePlugins.PosXeroSalesUpload.Internal.XeroConfigSettings;
using PlantControlSystem.Service.DataContracts;
using Valtatia.PcsServicePlugins.PosExoSaleExport;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xero.NetStandard.OAuth2.Api;
using Xero.NetStandard.OAuth2.Exceptions;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload
{
    /// <summary>
    /// The task's name, its description and its five optional parameters are declared through these
    /// attributes. The values supplied at run time arrive in the taskParams dictionary and are
    /// parsed by TaskData.Load.
    /// </summary>
    [ScheduledTask2("Upload POS Sales to Xero", "Uploads POS sales and shift data to Xero accounting software. Does not upload the current day, only prior days.", true)]
    [ScheduledTask2Param("Task Parameters", "TestMode", typeof(bool), false, "When true, the task will run in test mode and not actually upload data to Xero. Default is false.")]
    [ScheduledTask2Param("Task Parameters", "DaysPrior", typeof(int), false, "Number of days prior to current date to upload sales for. Default is 1.")]
    [ScheduledTask2Param("Task Parameters", "RetryFailed", typeof(bool), false, "When true, previously failed sales/shifts will attempt uploading again. WARNING: This may be dangerous. Defaults to false.")]
    [ScheduledTask2Param("Task Parameters", "SuccessEmails", typeof(string), false, "Semicolon-delimited list of email addresses to send an upload success email to. If not set, email will not be sent.")]
    [ScheduledTask2Param("Task Parameters", "FailureEmails", typeof(string), false, "Semicolon-delimited list of email addresses to send an email to when an upload fails. If not set, email will not be sent.")]
    public class UploadPosSales : IScheduledTask2
    {
        /// <summary>
        /// Every call through the logger uses the null-conditional operator, so the task still runs
        /// when no logger is supplied.
        /// </summary>
        private readonly IPluginLoggerService _logger;
        private readonly IPluginDatabaseService _database;
        private readonly IPluginConfigService _config;
        private readonly IPluginEmailService _email;
        private readonly IPluginParamsService _paramsService;

        /// <summary>
        /// Left unset until LoadAndValidateConfig succeeds, and reassigned on every run.
        /// RunTaskAsync, CreateAggregator and CreateXeroApiAsync all read it, so none of them may
        /// be called before validation passes.
        /// </summary>
        private XeroInvoiceGenerationSettings _settings;
        /// <summary>
        /// Holds the OAuth2 token used to open the Xero connection. It is created during validation
        /// and only kept when it has both a token and a refresh token.
        /// </summary>
        private XeroOAuth2KeyStore _keyStore;

        public UploadPosSales(IPluginLoggerService logger, 
                              IPluginDatabaseService database, 
                              IPluginConfigService config, 
                              IPluginEmailService email, 
                              IPluginParamsService paramsService)
        {
            _logger = logger;
            _database = database;
            _config = config;
            _email = email;
            _paramsService = paramsService;
        }

        /// <summary>
        /// Works through a fixed pipeline: validate, load, connect, check accounts, aggregate,
        /// upload, save, report. Each early return before the upload leaves the database unchanged
        /// and sends no email.
        /// </summary>
        public async Task RunTaskAsync(DateTime triggerTimestamp, Dictionary<string, string> taskParams, IPluginServiceProvider serviceProvider)
        {
            // Stops quietly after logging when any setting is missing or invalid. The reason has
            // already been logged inside LoadAndValidateConfig.
            if (!LoadAndValidateConfig())
                return;

            TaskData taskData = TaskData.Load(taskParams, _paramsService);

            // The window always ends at the day before the trigger, so the current day is never
            // included. For example, a trigger on day 10 with DaysPrior 3 gives a start of day 7
            // and an end of day 9. Both values are whole dates, with the time cut off.
            DateTime endDate = triggerTimestamp.Date.AddDays(-1);
            DateTime startDate = triggerTimestamp.Date.AddDays(-taskData.DaysPrior);

            _logger?.LogDebug("Loading sales data to upload...");
            UploadData uploadData;
            // The connection is closed before any Xero call, so no database connection is held
            // open during the network work. A second connection is opened later for the save.
            using (SqlConnection conn = new SqlConnection(_database.PcsConnectionString))
            {
                await conn.OpenAsync();
                // RetryFailed is passed to the loader, which decides whether records that
                // previously failed are picked up again.
                uploadData = await UploadData.LoadAsync(startDate, endDate, taskData.RetryFailed, conn);
                conn.Close();
            }

            // The task only goes on when at least one sale or one shift was loaded. Otherwise it
            // logs and ends without sending an email.
            if (uploadData.Sales.Count > 0 || uploadData.SaleShifts.Count > 0)
            {
                _logger?.LogInfo($"Uploading {uploadData.Sales.Count} sales and {uploadData.SaleShifts.Count} shifts to Xero");

                _logger?.LogInfo($"Connecting to Xero TenantID {_settings.OrganisationID}...");
                XeroApi api = await CreateXeroApiAsync();
                // CreateXeroApiAsync returns null when the connection attempt fails. In that case
                // nothing has been changed locally, so returning here is enough.
                if (api == null)
                {
                    _logger?.LogError("Failed to connect to Xero. Check configuration and credentials.");
                    return;
                }
                
                _logger?.LogInfo("Loading Xero lookup data...");
                // Fetches the accounts, contacts and tracking categories from the organisation.
                // The account check below and the aggregator both rely on this data.
                XeroData xeroData = await XeroData.LoadAsync(api);
                
                try
                {

                    // Each template payment line must name an account code that exists in Xero and
                    // that accepts payments. Payments posted to any other account would be
                    // rejected, so the whole run stops here before anything is aggregated or
                    // uploaded.
                    foreach (XeroInvoicePaymentLineDefinition paymentLine in _settings.TemplatePaymentLines)
                    {
                        Account account = xeroData.Accounts.FirstOrDefault(x => x.Code == paymentLine.AccountCode);
                        if (account == null)
                            throw new ApplicationException($"Xero account code \"{paymentLine.AccountCode}\", used in payment line \"{paymentLine.Description}\" was not found in Xero; upload will fail");
                        // A null EnablePaymentsToAccount counts as disabled.
                        if (!account.EnablePaymentsToAccount.GetValueOrDefault())
                            throw new ApplicationException($"Xero account code \"{paymentLine.AccountCode}\", used in payment line \"{paymentLine.Description}\" does not have \"Enable payments to this account\" enabled; upload will fail");
                    }
                
                }
                catch (ApplicationException x)
                {
                    _logger?.LogError(x.Message);
                    return;
                }

                _logger?.LogInfo("Initializing aggregator...");
                SalesAggregator aggregator = CreateAggregator(uploadData, xeroData);

                _logger?.LogInfo("Aggregating sale/shift data...");
                List<SalesAggregator.ResultInvoice> invoices = aggregator.GenerateInvoices();

                _logger?.LogInfo("Generating upload batches...");
                // POSDefaultSaleCustomerID is read here with a fallback of 1. GetSaleConfig reads
                // the same key with no fallback.
                List<UploadBatch> uploadBatches = aggregator.GenerateUploadBatches(invoices, _config.GetPcsTypedValue<long>("POSDefaultSaleCustomerID", 1));
                // Aggregation can drop every record, for example when nothing yields a valid
                // invoice. A null or empty batch list ends the task before any upload, save or
                // email.
                if (uploadBatches == null || uploadBatches.Count == 0)
                {
                    _logger?.LogInfo("No valid sales data to upload after aggregation. Ending task.");
                    return;
                }

                _logger?.LogInfo($"Uplaoding {uploadBatches.Count} batch(es)...");
                // result is false only when the token refresh failed and the upload loop was cut
                // short. Errors that belong to a single batch are recorded on that batch instead
                // and leave result true.
                bool result = await PerformUploadAsync(uploadBatches, api, taskData);

                _logger?.LogInfo("Saving any changed source sale/shift records...");
                // Saving runs even when the upload was aborted. This way the batches already
                // processed keep their exported flags and error text in the database. The full
                // loaded lists are passed in, including records that were in no batch.
                using (SqlConnection conn = new SqlConnection(_database.PcsConnectionString))
                {
                    await conn.OpenAsync();

                    await DbPcsSale.SaveAsync(uploadData.Sales, conn);
                    await DbPcsSaleShift.SaveAsync(uploadData.SaleShifts, conn);
                    await DbPcsSaleShiftPayment.SaveAsync(uploadData.SaleShiftPayments, conn);

                    conn.Close();
                }

                // Counts cover only records that ended up in a batch. Distinct stops a record
                // shared by several batches from being counted twice. A record in a batch the loop
                // never reached keeps whatever exported flag it was loaded with, so it still falls
                // into one of these counts.
                IEnumerable<DbPcsSale> salesBag = uploadBatches.SelectMany(x => x.Sales).Distinct();
                int saleSuccessCount = salesBag.Count(x => x.fldSaleExported.GetValueOrDefault() == true);
                int saleFailedCount = salesBag.Count(x => x.fldSaleExported.GetValueOrDefault() == false);

                IEnumerable<DbPcsSaleShift> shiftsBag = uploadBatches.SelectMany(x => x.SaleShifts).Distinct();
                int shiftSuccessCount = shiftsBag.Count(x => x.fldSalesShiftExported.GetValueOrDefault() == true);
                int shiftFailedCount = shiftsBag.Count(x => x.fldSalesShiftExported.GetValueOrDefault() == false);

                // A batch counts as failed when it has at least one error. That covers validation
                // messages from Xero as well as caught exceptions.
                int batchSuccessCount = uploadBatches.Count(x => x.Errors.Count == 0);
                int batchFailedCount = uploadBatches.Count(x => x.Errors.Count != 0);

                // Only the non-zero counts are joined into the summary. For example, 5 successful
                // sales and 1 failed batch give "5 sale(s) succeeded, 1 batch(es) failed".
                List<string> bits = new List<string>();
                if (saleSuccessCount > 0)
                    bits.Add($"{saleSuccessCount} sale(s) succeeded");
                if (saleFailedCount > 0)
                    bits.Add($"{saleFailedCount} sale(s) failed");
                if (shiftSuccessCount > 0)
                    bits.Add($"{shiftSuccessCount} shift(s) succeeded");
                if (shiftFailedCount > 0)
                    bits.Add($"{shiftFailedCount} shift(s) failed");
                if (batchSuccessCount > 0)
                    bits.Add($"{batchSuccessCount} batch(es) succeeded");
                if (batchFailedCount > 0)
                    bits.Add($"{batchFailedCount} batch(es) failed");

                if (result)
                {
                    // The log level depends on failed sales and shifts only. A failed batch with
                    // no records does not by itself raise a warning.
                    if (saleFailedCount > 0 ||
                        shiftFailedCount > 0)
                    {
                        _logger?.LogWarning($"Export complete with errors. {string.Join(", ", bits)}.");
                    }
                    else
                    {
                        _logger?.LogInfo($"Export completed. {string.Join(", ", bits)}.");
                    }
                }
                else
                {
                    if (saleFailedCount > 0 ||
                        shiftFailedCount > 0)
                    {
                        _logger?.LogWarning($"Export complete with errors. {string.Join(", ", bits)}. Upload was aborted due to a general error.");
                    }
                    else
                    {
                        _logger?.LogInfo($"Export completed. {string.Join(", ", bits)}. Upload was aborted due to a general error.");
                    }
                }

                // The email is sent on every path that reached the upload, whether or not it was
                // aborted.
                await SendEmailAsync(taskData, startDate, endDate, result, 
                    saleSuccessCount, saleFailedCount, 
                    shiftSuccessCount, shiftFailedCount, 
                    batchSuccessCount, batchFailedCount,
                    uploadData, uploadBatches);
            }
            else
            {
                _logger?.LogDebug("Nothing to export.");
                return;
            }
        }

        /// <summary>
        /// Builds an XML report of the run, renders it through an XSLT template embedded in the
        /// assembly, and mails it to one of two recipient lists. The whole body sits in one try
        /// block, so a rendering or sending failure is only logged as a warning. It never undoes
        /// the upload or the save that came before it.
        /// </summary>
        private async Task SendEmailAsync(
            TaskData taskData, 
            DateTime startDate, 
            DateTime endDate,
            bool result,
            int saleSuccessCount, int saleFailedCount,
            int shiftSuccessCount, int shiftFailedCount,
            int batchSuccessCount, int batchFailedCount,
            UploadData uploadData, List<UploadBatch> uploadBatches)
        {
            try
            {
                // The top-level Sales and Shifts elements list every loaded record, including
                // those that never reached a batch. The counts passed in cover batched records
                // only. Null values, such as an empty LastExportError, yield empty elements.
                XElement report = new XElement("Report",
                    new XElement("DateTime", DateTime.Now),
                    new XElement("StartDate", startDate),
                    new XElement("EndDate", endDate),
                    new XElement("WasFatal", !result),
                    new XElement("SaleSuccessCount", saleSuccessCount),
                    new XElement("SaleFailedCount", saleFailedCount),
                    new XElement("ShiftSuccessCount", shiftSuccessCount),
                    new XElement("ShiftFailedCount", shiftFailedCount),
                    new XElement("BatchSuccessCount", batchSuccessCount),
                    new XElement("BatchFailedCount", batchFailedCount),
                    new XElement("Sales",
                        uploadData.Sales.OrderBy(sale => sale.fldSaleDateTime).Select(sale =>
                            new XElement("Sale",
                                new XElement("ID", sale.fldSaleID),
                                new XElement("Date", sale.fldSaleDateTime),
                                new XElement("Success", sale.fldSaleExported.GetValueOrDefault()),
                                new XElement("UploadError", sale.LastExportError)
                            )
                        )
                    ),
                    new XElement("Shifts",
                        uploadData.SaleShifts.OrderBy(shift => shift.fldSalesShiftOpenDate).Select(shift =>
                            new XElement("Shift",
                                new XElement("ID", shift.fldSalesShiftID),
                                new XElement("OpenDate", shift.fldSalesShiftOpenDate),
                                new XElement("CloseDate", shift.fldSalesShiftCloseDate),
                                new XElement("Success", shift.fldSalesShiftExported.GetValueOrDefault()),
                                new XElement("UploadError", shift.LastExportError)
                            )
                        )
                    ),
                    new XElement("UploadBatches",
                        uploadBatches.Select(batch =>
                            new XElement("Batch",
                                new XElement("SaleSuccessCount", batch.Sales.Count(y => y.fldSaleExported.GetValueOrDefault() == true)),
                                new XElement("SaleFailedCount", batch.Sales.Count(y => y.fldSaleExported.GetValueOrDefault() == false)),
                                new XElement("ShiftSuccessCount", batch.SaleShifts.Count(y => y.fldSalesShiftExported.GetValueOrDefault() == true)),
                                new XElement("ShiftFailedCount", batch.SaleShifts.Count(y => y.fldSalesShiftExported.GetValueOrDefault() == false)),
                                new XElement("Name", batch.Invoice?.InvoiceNumber ?? batch.CreditNote?.CreditNoteNumber ?? string.Empty),
                                new XElement("Type", batch.CreditNote != null ? "CreditNote" : "Invoice"),
                                new XElement("Sales",
                                    batch.Sales.OrderBy(sale => sale.fldSaleDateTime).Select(sale =>
                                        new XElement("Sale",
                                            new XElement("ID", sale.fldSaleID),
                                            new XElement("Date", sale.fldSaleDateTime),
                                            new XElement("Success", sale.fldSaleExported.GetValueOrDefault()),
                                            new XElement("UploadError", sale.LastExportError)
                                        )
                                    )
                                ),
                                new XElement("SaleShifts",
                                    batch.SaleShifts.OrderBy(shift => shift.fldSalesShiftOpenDate).Select(shift =>
                                        new XElement("Shift",
                                            new XElement("ID", shift.fldSalesShiftID),
                                            new XElement("OpenDate", shift.fldSalesShiftOpenDate),
                                            new XElement("CloseDate", shift.fldSalesShiftCloseDate),
                                            new XElement("Success", shift.fldSalesShiftExported.GetValueOrDefault()),
                                            new XElement("UploadError", shift.LastExportError)
                                        )
                                    )
                                ),
                                new XElement("SaleShiftPayments",
                                    batch.SaleShiftPayments.Select(payment =>
                                        new XElement("ShiftPayment",
                                            new XElement("ShiftID", payment.fldSalesShiftID),
                                            new XElement("PaymentTypeID", payment.fldPaymentID),
                                            new XElement("Amount", payment.fldSalesShiftPaymentAmount),
                                            new XElement("Collected", payment.fldSalesShiftPaymentCollected),
                                            new XElement("Difference", payment.fldSalesShiftPaymentDiffrence)
                                        )
                                    )
                                ),
                                new XElement("Errors",
                                    batch.Errors.Select(error =>
                                        new XElement("Error", error)
                                    )
                                )
                            )
                        )
                    )
                );

                TemplateProcessor template;
                // The resource name must match the embedded template's full manifest name. An
                // error while loading or processing the template ends up in the catch below.
                using (var stream = typeof(UploadPosSales).Assembly.GetManifestResourceStream("Valtatia.PcsServicePlugins.PosXeroSalesUpload.EmailTemplates.EmailTemplate.xslt"))
                {
                    template = TemplateProcessor.FromStream(stream);
                }
                template.Process(new XDocument(report));

                // The success list is used only when the upload was not aborted and no sale, shift
                // or batch failed. Any failure at all sends the report to the failure list
                // instead.
                if (result &&
                    saleFailedCount == 0 &&
                    shiftFailedCount == 0 &&
                    batchFailedCount == 0)
                {
                    // An empty or whitespace recipient list means no email of that kind is sent.
                    if (!string.IsNullOrWhiteSpace(taskData.SuccessEmails))
                        await _email.Send(template.AsMailMessage("a@a.com", taskData.SuccessEmails));
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(taskData.FailureEmails))
                        await _email.Send(template.AsMailMessage("a@a.com", taskData.FailureEmails));
                }
            }
            catch (Exception x)
            {
                _logger?.LogWarning($"Failed to send Xero upload result email. {x.GetType().Name}: {x.Message}");
            }
        }

        /// <summary>
        /// Sends each batch's invoice or credit note and then its payments, collecting problems in
        /// batch.Errors rather than stopping. Afterwards it writes the outcome onto every sale,
        /// shift and shift payment of the batches that were processed. It returns false only when a
        /// token refresh fails, which stops the loop. Batches after that point are left out of
        /// completeBatches, so their records are not marked.
        /// </summary>
        private async Task<bool> PerformUploadAsync(List<UploadBatch> uploadBatches, XeroApi api, TaskData taskData)
        {
            bool result = true;
            List<UploadBatch> completeBatches = new List<UploadBatch>();

            foreach (UploadBatch batch in uploadBatches)
            {
                // Both keys come from the same batch key but carry different prefixes. This keeps
                // the document request and the payments request of one batch from sharing a key.
                // When the batch has no key, both stay null.
                string idempotencyKeyItems = batch.IdempotencyKey != null ? "I:" + batch.IdempotencyKey : null;
                string idempotencyKeyPayments = batch.IdempotencyKey != null ? "P:" + batch.IdempotencyKey : null;

                try
                {
                    // The token is checked before every batch, so a long run can renew it part-way
                    // through. Both a false return and a thrown exception abort all remaining
                    // batches.
                    if (!await api.CheckAndRenewTokenAsync())
                    {
                        result = false;
                        _logger?.LogWarning("Failed to refresh Xero API token. Upload aborted.");
                        break;
                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    _logger?.LogError("Failed to refresh Xero API token. Upload aborted.", ex);
                    break;
                }

                // In test mode the loop ends at the first batch, before it is added to
                // completeBatches. Nothing is sent to Xero, and no record's exported flag or error
                // text is changed by this method.
                if (taskData.TestMode)
                {
                    _logger?.LogInfo("Test mode enabled, skipping upload to Xero for batch \"" + (batch.Invoice?.InvoiceNumber ?? batch.CreditNote?.CreditNoteNumber ?? "unknown") + "\".");
                    break;
                }

                // A batch carries either an invoice or a credit note, and the invoice is checked
                // first. A batch with neither goes straight to the payments step.
                if (batch.Invoice != null)
                {
                    try
                    {
                        // The trimmed original number is the base for the renumbering below.
                        // Renamed attempts come from this base instead of building on the previous
                        // suffix.
                        string baseInvoiceNo = batch.Invoice.InvoiceNumber.Trim();
                        // The loop has no upper bound. It resends until Xero reports no validation
                        // message containing "unique". Each retry sets the number to the base plus
                        // a counter, so "INV-5" becomes "INV-5 #1", then "INV-5 #2".
                        for (int searchIndex = 0; ; searchIndex++)
                        {
                            var invoice = batch.Invoice;
                            var invoices = new Invoices()
                            {
                                _Invoices = new List<Invoice>() { invoice },
                            };
                            // The call is made with summarizeErrors false, so validation problems
                            // come back on the returned invoice instead of as one summary error.
                            invoices = await api.Run(() => 
                                api.AccountingApi.CreateInvoicesAsync(
                                    api.AccessToken, 
                                    api.TenantID, 
                                    invoices, 
                                    false, 
                                    idempotencyKey: idempotencyKeyItems)
                            );
                            invoice = invoices._Invoices.First();

                            if (invoice.ValidationErrors != null && invoice.ValidationErrors.Any(x => x.Message.Contains("unique")))
                            {
                                // The renaming is applied to batch.Invoice, the object sent again
                                // on the next pass. The returned copy is discarded.
                                batch.Invoice.InvoiceNumber = $"{baseInvoiceNo} #{searchIndex + 1}";
                                continue;
                            }
                            // The invoice returned by Xero replaces the local one, so its final
                            // number and any remaining validation errors are used from here on.
                            batch.Invoice = invoice;
                            break;
                        }

                        // Validation errors other than the uniqueness case are turned into batch
                        // errors. These mark the batch failed and stop its payments from being
                        // sent.
                        if (batch.Invoice.ValidationErrors != null && batch.Invoice.ValidationErrors.Count > 0)
                            batch.Errors.AddRange(batch.Invoice.ValidationErrors.Select(x => x.Message));
                    }
                    catch (Exception ex)
                    {
                        _logger?.LogError("Failed to upload invoice no '" + batch.Invoice.InvoiceNumber + "'. Upload aborted for this batch.", ex);
                        // An exception ends the attempt for this batch only. Its message becomes a
                        // batch error, and the loop moves on to the next batch.
                        batch.Errors.Add("Exception " + ex.GetType().Name + ": " + ex.Message);
                    }

                    // Payments are linked by number, so they take whatever number the invoice
                    // ended with, including a suffix added by the retry loop. This runs even after
                    // an exception, but such payments are never sent because the batch then has an
                    // error.
                    foreach (Payment payment in batch.Payments)
                        payment.InvoiceNumber = batch.Invoice.InvoiceNumber;
                }
                else if (batch.CreditNote != null)
                {
                    try
                    {
                        // Mirrors the invoice path for credit notes: same unbounded renumbering on
                        // a "unique" message, same use of the items idempotency key, and same
                        // handling of errors.
                        string baseInvoiceNo = batch.CreditNote.CreditNoteNumber.Trim();
                        for (int searchIndex = 0; ; searchIndex++)
                        {
                            var creditNote = batch.CreditNote;
                            var creditNotes = new CreditNotes()
                            {
                                _CreditNotes = new List<CreditNote>() { creditNote },
                            };
                            creditNotes = await api.Run(() => 
                                api.AccountingApi.CreateCreditNotesAsync(
                                    api.AccessToken, 
                                    api.TenantID, 
                                    creditNotes, 
                                    false, 
                                    idempotencyKey: idempotencyKeyItems)
                            );
                            creditNote = creditNotes._CreditNotes.First();

                            if (creditNote.ValidationErrors != null && creditNote.ValidationErrors.Any(x => x.Message.Contains("unique")))
                            {
                                batch.CreditNote.CreditNoteNumber = $"{baseInvoiceNo} #{searchIndex + 1}";
                                continue;
                            }
                            batch.CreditNote = creditNote;
                            break;
                        }

                        if (batch.CreditNote.ValidationErrors != null && batch.CreditNote.ValidationErrors.Count > 0)
                            batch.Errors.AddRange(batch.CreditNote.ValidationErrors.Select(x => x.Message));
                    }
                    catch (Exception ex)
                    {
                        _logger?.LogError("Failed to upload credit note no '" + batch.CreditNote.CreditNoteNumber + "'. Upload aborted for this batch.", ex);
                        batch.Errors.Add("Exception " + ex.GetType().Name + ": " + ex.Message);
                    }

                    // Links each payment to the credit note's final number instead of an invoice
                    // number.
                    foreach (Payment payment in batch.Payments)
                        payment.CreditNoteNumber = batch.CreditNote.CreditNoteNumber;
                }

                // Payments are sent only when the document step left no errors, so a payment is
                // never posted against a document that failed.
                if (batch.Payments.Count > 0 && batch.Errors.Count == 0)
                {
                    try
                    {
                        var payments = new Payments()
                        {
                            _Payments = batch.Payments,
                        };
                        payments = await api.Run(() => 
                            api.AccountingApi.CreatePaymentsAsync(
                                api.AccessToken, 
                                api.TenantID, 
                                payments, 
                                false, // Don't summarise errors
                                idempotencyKey: idempotencyKeyPayments)
                        );

                        // The payments returned by Xero replace the local list so that their
                        // validation errors can be read. Any payment error fails the whole batch.
                        batch.Payments.Clear();
                        batch.Payments.AddRange(payments._Payments);

                        foreach (Payment payment in batch.Payments)
                        {
                            if (payment.ValidationErrors != null && payment.ValidationErrors.Count > 0)
                                batch.Errors.AddRange(payment.ValidationErrors.Select(x => x.Message));
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger?.LogError("Failed to upload payments. Upload aborted for this batch.", ex);
                        batch.Errors.Add("Exception " + ex.GetType().Name + ": " + ex.Message);
                    }
                }

                // A batch is added here whether it succeeded or failed. Only a break above keeps a
                // batch out.
                completeBatches.Add(batch);
            }

            // Outcomes are written only after the loop, and only for batches it reached. Every
            // record in a batch gets the same success flag and the same error text, made of the
            // batch errors joined with newlines, or null when there were none.
            foreach (UploadBatch batch in completeBatches)
            {
                string error = batch.Errors.Count > 0 ? string.Join(Environment.NewLine, batch.Errors) : null;
                bool success = batch.Errors.Count == 0;

                foreach (DbPcsSale sale in batch.Sales)
                {
                    sale.LastExportError = error;
                    sale.fldSaleExported = success;
                }

                foreach (DbPcsSaleShift shift in batch.SaleShifts)
                {
                    shift.LastExportError = error;
                    shift.fldSalesShiftExported = success;
                }

                // Shift payments carry an exported flag but no error text.
                foreach (DbPcsSaleShiftPayment shiftPayment in batch.SaleShiftPayments)
                {
                    shiftPayment.SalesShiftPaymentExported = success;
                }
            }

            return result;
        }

        /// <summary>
        /// Wires the loaded database records, the sale configuration and the Xero lookup data into
        /// a new aggregator. It also sets up to two optional tracking assignments.
        /// </summary>
        private SalesAggregator CreateAggregator(UploadData uploadData, XeroData xeroData)
        {
            SalesAggregator aggregator = new SalesAggregator()
            {
                Settings = _settings,
                Config = GetSaleConfig(),
                Customers = uploadData.Customers,
                SaleShifts = uploadData.SaleShifts,
                SaleShiftPayments = uploadData.SaleShiftPayments,
                DiscountTypes = uploadData.DiscountTypes,
                PaymentTypes = uploadData.PaymentTypes,
                Sales = uploadData.Sales,
                SaleLines = uploadData.SaleLines,
                SalePayments = uploadData.SalePayments,
                XeroContacts = xeroData.Contacts,
                XeroAccounts = xeroData.Accounts,
            };

            // Tracking is applied only when both the category name and the option name are
            // configured. Names are matched exactly. When the category or the option is not found
            // in Xero, tracking is left unset without any message.
            if (!string.IsNullOrEmpty(_settings.TrackingCategory1) && !string.IsNullOrEmpty(_settings.TrackingOption1))
            {
                TrackingCategory category = xeroData.TrackingCategories.FirstOrDefault(x => x.Name == _settings.TrackingCategory1);
                TrackingOption option = category?.Options.FirstOrDefault(x => x.Name == _settings.TrackingOption1);
                if (option != null)
                {
                    aggregator.XeroTracking1 = new LineItemTracking
                    {
                        Name = category.Name,
                        TrackingCategoryID = category.TrackingCategoryID,
                        Option = option.Name,
                        TrackingOptionID = option.TrackingOptionID,
                    };
                }
            }

            if (!string.IsNullOrEmpty(_settings.TrackingCategory2) && !string.IsNullOrEmpty(_settings.TrackingOption2))
            {
                TrackingCategory category = xeroData.TrackingCategories.FirstOrDefault(x => x.Name == _settings.TrackingCategory2);
                TrackingOption option = category?.Options.FirstOrDefault(x => x.Name == _settings.TrackingOption2);
                if (option != null)
                {
                    aggregator.XeroTracking2 = new LineItemTracking
                    {
                        Name = category.Name,
                        TrackingCategoryID = category.TrackingCategoryID,
                        Option = option.Name,
                        TrackingOptionID = option.TrackingOptionID,
                    };
                }
            }

            return aggregator;
        }

        /// <summary>
        /// Reads the configuration values each time it is called, with no fallback values, unlike
        /// the read in RunTaskAsync.
        /// </summary>
        private SaleConfig GetSaleConfig()
        {
            return new SaleConfig()
            {
                DefaultCustomerID = _config.GetPcsTypedValue<long>("POSDefaultSaleCustomerID"),
                TaxRate = _config.GetPcsTypedValue<decimal>("DefaultSaleTax"),
                NoDiscountOnMarkdowns = _config.GetPcsTypedValue<bool>("POSNoDiscountOnMarkdowns"),
                NoDiscountOnPriceBreak = _config.GetPcsTypedValue<bool>("POSNoDiscountOnPriceBreak"),
                NoDiscountOnKits = _config.GetPcsTypedValue<bool>("POSNoDiscountOnKits"),
                DefaultSaleAccountProduct = _config.GetPcsTypedValue<string>("DefaultSaleAccountProduct"),
            };
        }

        /// <summary>
        /// Returns null instead of throwing when the connection fails, and RunTaskAsync checks for
        /// that.
        /// </summary>
        private async Task<XeroApi> CreateXeroApiAsync()
        {
            XeroApi api = new XeroApi(_settings.OrganisationID, _keyStore);
            if (!(await api.ConnectToXero()))
                return null;
            return api;
        }

        /// <summary>
        /// Runs the checks in order and stops at the first failure with a specific log message. The
        /// version must be exactly 2, and the raw settings must be present and parse. The settings
        /// must hold an organisation ID, and the key store must hold a token with a refresh token.
        /// On success _settings and _keyStore are ready for the rest of the run.
        /// </summary>
        private bool LoadAndValidateConfig()
        {
            int version = _config.GetPcsTypedValue<int>("POSXeroExportVersion");
            if (version != 2)
            {
                _logger?.LogError($"Unsupported export version {version}. Check the 'POSXeroExportVersion' configuration value. Aborting upload.");
                return false;
            }

            string rawSettings = _config["XeroInvoicingConfiguration"];
            if (string.IsNullOrEmpty(rawSettings))
            {
                _logger?.LogError("Xero invoicing configuration is not set. Please reconfigure Xero sales export feature in PCS Manager. Aborting upload.");
                return false;
            }

            try
            {
                // A parse failure of any type is caught, so bad stored settings are logged as a
                // configuration error and never crash the task.
                _settings = XeroInvoiceGenerationSettings.Load(rawSettings);
            }
            catch (Exception x)
            {
                _logger?.LogError("Xero invoicing configuration failed to load. Please reconfigure Xero sales export feature in PCS Manager. Aborting upload.", x);
                return false;
            }

            if (string.IsNullOrEmpty(_settings.OrganisationID))
            {
                _logger?.LogError("Xero invoicing configuration is not properly set. Check the 'XeroInvoicingConfiguration' configuration value. Aborting upload.");
                return false;
            }

            // The key store is built from the same configuration service. A token without a
            // refresh token is rejected, because later batches may need to renew it through
            // CheckAndRenewTokenAsync.
            _keyStore = new XeroOAuth2KeyStore(_config, _logger);
            if (_keyStore.Token == null)
            {
                _logger?.LogError($"Xero OAuth2 token not found. Please connect to Xero in PCS Manager to generate the necessary token. Aborting upload.");
                return false;
            }
            if (_keyStore.Token?.RefreshToken == null)
            {
                _logger?.LogError($"Xero OAuth2 token is not refreshable. Please connect to Xero in PCS Manager to generate a token that can be refreshed. Aborting upload.");
                return false;
            }

            return true;
        }
    }
}
