/*
 * Turns POS till activity over a date range into invoice orders in another system, one per till
 * per day. RunTaskAsync reads the task parameters, queries the PCS database for daily amounts per
 * till and payment process, then builds an Order for each till and date and imports it with
 * clsSMSOrderImporting. It also builds a plain-text summary for each date, writes it to the
 * console and, if recipients are set, emails it. The private helpers parse the date parameters (a
 * literal date or a formula), read optional parameters, and collect distinct column values in
 * first-seen order.
 */
namespace Valtatia.PcsServicePlugins.POSTillSummaryInvoiceCreator
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Collections.Specialized;
    using global::System.Configuration;
    using global::System.Data;
    using global::System.Data.SqlClient;
    using global::System.Diagnostics;
    using global::System.Linq;
    using global::System.Net.Mail;
    using global::System.Runtime.CompilerServices;
    using global::System.Text;
    using global::System.Threading.Tasks;
    using global::Microsoft.VisualBasic;
    using global::Microsoft.VisualBasic.CompilerServices;
    using global::Valtatia.FormulaEval;
    using global::Valtatia.Plugins;
    using global::Valtatia.Plugins.SMSWinForm;
    using global::Valtatia.Plugins.SMSWinForm.Models;
    using global::Valtatia.PcsServicePlugins.ReportScheduler;
    using global::PlantControlSystem.Service.DataContracts;

    [ScheduledTask2Attribute("POS Till Summary Invoice Creator Task", "Creates SMS Invoices for POS daily till summaries", true)]
    [ScheduledTask2ParamAttribute("Task Parameters", "StartDateFormula", typeof(string), false, "The first day to export till summaries for. Can be either a date string, a date formula, or left blank which defaults to <today>")]
    [ScheduledTask2ParamAttribute("Task Parameters", "EndDateFormula", typeof(string), false, "The last day to export till summaries for. Can be either a date string, a date formula, or left blank which defaults to <today>")]
    [ScheduledTask2ParamAttribute("Task Parameters", "CompanyCode", typeof(string), true, "The company code that the invoice should be associated with")]
    [ScheduledTask2ParamAttribute("Task Parameters", "PaymentTypeProductCodes", typeof(string), true, "A semi-colon seperated list of <payment_type>=<product_code> pairs")]
    [ScheduledTask2ParamAttribute("Task Parameters", "SendTo", typeof(string), false, "Semi-colon separated list of recipients to send the resulting report to. If blank or absent no email will be sent")]
    [ScheduledTask2ParamAttribute("Task Parameters", "SkipEmptyReport", typeof(bool), false, "Skip sending the report if the report returns no data. [default: true]")]
    public class POSTillSummaryInvoiceCreatorTask : IScheduledTask2
    {
        public async Task RunTaskAsync(System.DateTime triggerTimestamp, Dictionary<string, string> parameters, IPluginServiceProvider pluginServiceProvider)
        {
            IPluginLoggerService logger = pluginServiceProvider.GetService<IPluginLoggerService>();
            IPluginEmailService emailService = pluginServiceProvider.GetService<IPluginEmailService>();
            // One evaluator serves both date parameters; each call sets its Formula before
            // evaluating, so the two calls do not affect each other.
            EquationEvaluator evaluator = new EquationEvaluator();
            EquationFunctions equationFunctions = new EquationFunctions(evaluator, triggerTimestamp);
            var startDate = InitialiseDateFormulaParameter(parameters, "StartDateFormula", evaluator, DateAndTime.Today);
            var endDate = InitialiseDateFormulaParameter(parameters, "EndDateFormula", evaluator, DateAndTime.Today);
            var sendTo = Conversions.ToString(InitialiseOptionalParameter(parameters, "SendTo", null));
            var skipEmptyReport = Conversions.ToBoolean(InitialiseOptionalParameter(parameters, "SkipEmptyReport", true));
            // A resolved date equal to DateTime.MinValue counts as unset and becomes today, the
            // same result as leaving the parameter blank.
            if (DateTime.Compare(startDate, DateTime.MinValue) == 0)
            {
                startDate = DateAndTime.Today;
            }
            if (DateTime.Compare(endDate, DateTime.MinValue) == 0)
            {
                endDate = DateAndTime.Today;
            }
            var productMappings = new Dictionary<string, string>();
            // Split on ';' keeps empty entries; an empty one, e.g. after a trailing ';', is skipped.
            var kvps = parameters["PaymentTypeProductCodes"].Split(';');
            // Builds the payment-process-to-item-code map used for each order line; every
            // PaymentProcess the query returns, including the literal OVERUNDER and SURCHARGE,
            // needs a key here.
            for (var i = 0; i <= kvps.Length - 1; i++)
            {
                if (string.IsNullOrWhiteSpace(kvps[i]))
                {
                    continue;
                }
                // The split is limited to two parts, so only the first '=' separates key from
                // value: "CASH = P=1" maps "CASH" to "P=1". An entry with no '=' yields one
                // element, and kvp[1] then throws.
                List<string> kvp = kvps[i].Split(new[] { '=' }, 2).Select(v => v.Trim()).ToList();
                // Dictionary.Add throws if the same payment type appears twice.
                productMappings.Add(kvp[0], kvp[1]);
            }
            logger.LogInfo("Starting POS Till Summary Invoice Creator Task");
            // Till data is read from the PCS database, while the auto-approve setting and the
            // orders go to the SMS database.
            string pcsConnnectionString = pluginServiceProvider.GetService<IPluginDatabaseService>().PcsConnectionString;
            string smsConnectionString = pluginServiceProvider.GetService<IPluginDatabaseService>().SmsConnectionString;
            // The three unioned parts give over/under differences from closed shifts, surcharges,
            // and per-payment-process totals with surcharges removed. The column names come from
            // the first SELECT, so the third part's total is still read as Amount. The end bound
            // adds one day to the date-only endDate, so the whole last day is included. UNION
            // removes rows that match in every column across the parts.
            string sql = @"SELECT CAST(SS.fldSalesShiftOpenDate AS DATE) AS [Date],
                                    SS.fldSalesShiftComputerName AS Till,
                                    'OVERUNDER' AS PaymentProcess,
                                    SUM(SSP.[fldSalesShiftPaymentDiffrence]) AS Amount
                                    FROM [SalesShiftPayments] SSP
                                    INNER JOIN [SalesShift] SS ON SS.[fldSalesShiftID] = SSP.[fldSalesShiftID]
                                    INNER JOIN [Payments] P ON P.[fldPaymentID] = SSP.[fldPaymentID]
                                    WHERE SS.[fldSalesShiftClosed] = 1
                                    AND SS.[fldSalesShiftOpenDate] >= @startDate
                                    AND SS.[fldSalesShiftOpenDate] < DATEADD(DAY, 1, @endDate)
                                    GROUP BY CAST(SS.[fldSalesShiftOpenDate] AS DATE), SS.[fldSalesShiftcomputerName]

                                    UNION

                                    -- sum all the surcharges
                                    SELECT CAST(S.[fldSaleDateTime] AS DATE) AS [Date],
                                    SS.[fldSalesShiftcomputerName] AS Till,
                                    'SURCHARGE' AS PaymentProcess,
                                    ISNULL(SUM(PPT.[TransactionSurcharge]), 0) AS Amount
                                    FROM [PosPaymentsTransaction] PPT
                                    INNER JOIN [Payments] P ON P.[fldPaymentID] = PPT.[TransactionPaymentID]
                                    INNER JOIN [Sales] S ON S.[fldSaleID] = PPT.[TransactionSaleID]
                                    INNER JOIN [SalesShift] SS ON SS.[fldSalesShiftID] = S.[fldSalesShiftID]
                                    WHERE S.[fldSaleComplete] = 1
                                    AND S.[fldSaleDateTime] >= @startDate
                                    AND S.[fldSaleDateTime] < DATEADD(DAY, 1, @endDate)
                                    GROUP BY CAST(S.[fldSaleDateTime] AS DATE), SS.[fldSalesShiftcomputerName]

                                    UNION 
                                    -- sum all other payment types
                                    SELECT CAST(S.[fldSaleDateTime] AS DATE) AS [Date],
                                    SS.[fldSalesShiftcomputerName] AS Till,
                                    P.[fldPaymentProcess] AS PaymentProcess,
                                    SUM(PPT.[TransactionAmountRounded] - ISNULL(PPT.[TransactionSurcharge], 0)) AS [PaymentTotal]
                                    FROM [PosPaymentsTransaction] PPT
                                    INNER JOIN [Payments] P ON P.[fldPaymentID] = PPT.[TransactionPaymentID]
                                    INNER JOIN [Sales] S ON S.[fldSaleID] = PPT.[TransactionSaleID]
                                    INNER JOIN [SalesShift] SS ON SS.[fldSalesShiftID] = S.[fldSalesShiftID]
                                    WHERE S.[fldSaleComplete] = 1
                                    AND S.[fldSaleDateTime] >= @startDate
                                    AND S.[fldSaleDateTime] < DATEADD(DAY, 1, @endDate)
                                    GROUP BY CAST(S.[fldSaleDateTime] AS DATE), SS.[fldSalesShiftcomputerName], P.[fldPaymentProcess]";
            // The whole result set is loaded into memory before any order is built, and the PCS
            // connection is closed before the SMS work starts.
            DataTable dt;
            using (var conn = new SqlConnection(pcsConnnectionString))
            using (var cmd = new SqlCommand(sql, conn))
            {
                cmd.Parameters.AddWithValue("@startDate", startDate);
                cmd.Parameters.AddWithValue("@endDate", endDate);
                using (var adapter = new SqlDataAdapter(cmd))
                {
                    dt = new DataTable();
                    adapter.Fill(dt);
                }
            }
            // The auto-approve flag is read once and passed to every import; if the setting is
            // missing, its default "FALSE" applies, and false is the fallback if it cannot be
            // parsed.
            var autoApproveEDIOrders = false;
            using (var con = new SqlConnection(smsConnectionString))
            {
                con.Open();
                autoApproveEDIOrders = clsGeneralMethods.ParseBoolean(clsSMSConfig.GetValue(con, "EDIAutoApproveOrder", "FALSE"), false);
                con.Close();
            }
            // Dates are processed in the order they first appear in the query result, since
            // GetDistinctValues keeps first-seen order.
            var dates = GetDistinctValues(dt, "Date");
            var orderImporter = new clsSMSOrderImporting(pcsConnnectionString, smsConnectionString);
            foreach (var d in dates)
            {
                var result = new StringBuilder();
                result.AppendLine($"Results of POS Till Summary Invoice Creator task at {DateTime.Now:dd-MMM-yyyy hh:mm}");
                result.AppendLine();
                logger.LogInfo($"Processing summaries for {d:dd-MMM-yyyy}");
                result.AppendLine($"Summaries for {d:dd-MMM-yyyy}");
                // Picks this date's rows with a DataTable filter expression built from the date's
                // string form.
                List<DataRow> rows = dt.Select($"Date = '{d}'").ToList();
                var tills = GetDistinctValues(rows, "Till");
                foreach (var t in tills)
                {
                    logger.LogInfo($"    Processing summaries for {t}");
                    result.AppendLine($"    {t}");
                    // The till comparison is case-sensitive, because text-compare is off.
                    List<DataRow> tillRows = rows.FindAll(r => Operators.ConditionalCompareObjectEqual(r["Till"], t, false));
                    Order order = new Order();
                    order.CompanyCode = parameters["CompanyCode"];
                    // A till named T1 gets an order number of "T1-" followed by the day as
                    // yyyyMMdd, so each till and day gets its own number.
                    order.OrderNumber = $"{t}-{d:yyyyMMdd}";
                    order.OrderDate = d.ToString();
                    order.OrderCheckoutDate = d.ToString();
                    order.OrderDeliveryDate = d.ToString();
                    order.OrderInstructions = "";
                    order.OrderNotes = "";
                    order.OrderInactive = true;
                    order.OrderLines = new List<OrderLine>();
                    // Each payment-process row becomes one order line with quantity 1, priced at
                    // that row's Amount excluding GST.
                    foreach (DataRow r in tillRows)
                    {
                        logger.LogInfo($"        {r["PaymentProcess"]}: {r["Amount"]}");
                        result.AppendLine($"        {r["PaymentProcess"]}: {r["Amount"]}");
                        OrderLine ol = new OrderLine();
                        // A PaymentProcess with no entry in productMappings throws
                        // KeyNotFoundException here, which stops the task after earlier tills'
                        // orders have already been imported.
                        ol.ItemCode = productMappings[Conversions.ToString(r["PaymentProcess"])];
                        ol.ItemDescription = Conversions.ToString(r["PaymentProcess"]);
                        ol.Quantity = 1;
                        ol.UOM = "EACH";
                        ol.Notes = "";
                        ol.PriceExGST = Conversions.ToDecimal(r["Amount"]);
                        order.OrderLines.Add(ol);
                    }
                    result.AppendLine();
                    // Each order is imported as soon as its lines are built, inside the till loop,
                    // not in one batch at the end.
                    orderImporter.ImportOrderEDI(order, "", false, true, false, true, autoApproveEDIOrders, false, false, 0, true, "TRUE", 1, false);
                }
                // The summary always goes to the console, whether or not an email follows.
                Console.Write(result.ToString());
                // && binds tighter than ||: no email if there are no recipients, or if
                // SkipEmptyReport is on and the date has no rows.
                if (string.IsNullOrWhiteSpace(sendTo) || skipEmptyReport && rows.Count <= 0)
                {
                    continue;
                }
                logger.LogDebug("Sending email");
                MailMessage message = new MailMessage();
                // MailAddressCollection.Add accepts a comma-separated list, so the
                // semicolon-separated SendTo is rewritten with commas.
                message.To.Add(sendTo.Replace(';', ','));
                message.Subject = $"Till Summaries for {d:dd-MMM-yyyy}";
                message.Body = result.ToString();
                message.IsBodyHtml = false;
                // One email is sent per date, awaited before the next date is processed.
                await emailService.Send(message);
            }
        }

        /// <summary>
        /// Starts from defaultValue. Only a present, non-empty value that DateTime.TryParse rejects
        /// is evaluated as a formula. A parsed value is kept as-is, and a missing or empty one
        /// keeps the default. The time part is always dropped from the result.
        /// </summary>
        private DateTime InitialiseDateFormulaParameter(Dictionary<string, string> parameters, string parameterName, EquationEvaluator evaluator, object defaultValue)
        {
            DateTime returnValue = Conversions.ToDate(defaultValue);
            if (parameters.Keys.Contains(parameterName) && (string.IsNullOrEmpty(parameters[parameterName]) == false) && !DateTime.TryParse(parameters[parameterName], out returnValue))
            {
                evaluator.Formula = parameters[parameterName];
                returnValue = Conversions.ToDate(evaluator.Evaluate());
            }
            return returnValue.Date;
        }

        /// <summary>
        /// Returns the raw string whenever the key exists, even if it is empty; the default is used
        /// only when the key is absent, and the caller does the type conversion.
        /// </summary>
        private object InitialiseOptionalParameter(Dictionary<string, string> parameters, string parameterName, object defaultValue)
        {
            object retVal;
            if (parameters.Keys.Contains(parameterName))
            {
                retVal = parameters[parameterName];
            }
            else
            {
                retVal = defaultValue;
            }
            return retVal;
        }

        /// <summary>
        /// Select() with no filter returns all rows, which are then passed to the list overload.
        /// </summary>
        private List<object> GetDistinctValues(DataTable table, string fieldName)
        {
            return GetDistinctValues(table.Select().ToList(), fieldName);
        }

        /// <summary>
        /// Values are compared with Equals, so boxed DateTimes or strings with equal values count
        /// once; order of first appearance is kept, and each check scans the list collected so far.
        /// </summary>
        private List<object> GetDistinctValues(List<DataRow> rows, string fieldName)
        {
            List<object> values = new List<object>();
            foreach (DataRow r in rows)
            {
                if (!values.Contains(RuntimeHelpers.GetObjectValue(r[fieldName])))
                {
                    values.Add(RuntimeHelpers.GetObjectValue(r[fieldName]));
                }
            }
            return values;
        }
    }
}
