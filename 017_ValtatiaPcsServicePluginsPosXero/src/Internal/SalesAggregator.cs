/*
 * Turns point-of-sale sales, shift payments and till over/under figures into accounting invoices
 * or credit notes, each with its payments, for upload to Xero. GenerateInvoices runs a fixed
 * pipeline. It builds Sale objects from the raw records, splits each sale's lines across its
 * payments, and flattens those matches into aggregate rows with a cash-rounding row where needed.
 * It then adds a row for each shift whose payment differences do not net to zero, groups rows by a
 * settings-driven key, totals each group into template invoice lines and payment lines, and sorts
 * the results. GenerateUploadBatches then maps each result to a Xero document, resolving contacts
 * and accounts and throwing ApplicationException when one is missing. Every list property and the
 * settings must be assigned before either call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Valtatia.EmailTemplate;
using Valtatia.Data.Strings;
using PlantControlSystem.Service.DataContracts;
using Xero.NetStandard.OAuth2.Model.Accounting;
using Valtatia.PcsServicePlugins.PosExoSaleExport;
using DbPcsSaleProduct = Valtatia.PcsServicePlugins.PosExoSaleExport.DbPcsSalesProduct;
using DbPcsPosPaymentTransaction = Valtatia.PcsServicePlugins.PosExoSaleExport.DbPcsPosPaymentsTransaction;

namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload.Internal
{
  internal class SalesAggregator
  {
    #region Public Properties

    /// <summary>
    /// Drives grouping through Aggregate and AggregationFields, supplies the description templates,
    /// and holds the template invoice-line and payment-line definitions that GenerateInvoices fills
    /// in.
    /// </summary>
    public XeroConfigSettings.XeroInvoiceGenerationSettings Settings { get; set; }
    /// <summary>
    /// Supplies the tax rate used to split tax out of each distributed amount and the default
    /// customer ID given to over/under rows, and is passed through to Sale.Load.
    /// </summary>
    public SaleConfig Config { get; set; }
    /// <summary>
    /// Only GenerateUploadBatches reads this, to turn a non-default customer ID into the customer
    /// code that is matched against a Xero contact's AccountNumber.
    /// </summary>
    public List<DbPcsCustomer> Customers { get; set; }
    public List<DbPcsSaleShift> SaleShifts { get; set; }
    public List<DbPcsSaleShiftPayment> SaleShiftPayments { get; set; }
    public List<DbPcsDiscountType> DiscountTypes { get; set; }
    public List<DbPcsPayment> PaymentTypes { get; set; }
    /// <summary>
    /// The driving list: each entry becomes one Sale, and its lines and payments are joined to it
    /// by fldSaleID.
    /// </summary>
    public List<DbPcsSale> Sales { get; set; }
    public List<DbPcsSaleProduct> SaleLines { get; set; }
    public List<DbPcsPosPaymentTransaction> SalePayments { get; set; }
    /// <summary>
    /// Searched by ContactID for the default customer and by AccountNumber for every other
    /// customer; where duplicates exist, the first match in list order wins.
    /// </summary>
    public List<Contact> XeroContacts { get; set; }
    /// <summary>
    /// Searched by Code for each payment line's account code.
    /// </summary>
    public List<Account> XeroAccounts { get; set; }
    /// <summary>
    /// When set, these tracking instances are added to every line item that CreateXeroLine builds;
    /// the same objects are shared by all lines.
    /// </summary>
    public LineItemTracking XeroTracking1 { get; set; }
    public LineItemTracking XeroTracking2 { get; set; }

    #endregion

    #region Public Methods

    /// <summary>
    /// Each stage consumes the previous stage's output. Note that DistributePayments sorts each
    /// Sale's Payments and Lines in place, so the Sale objects are changed by this call.
    /// </summary>
    public List<ResultInvoice> GenerateInvoices()
    {
      // ToLookup is used instead of dictionaries so a missing key yields an empty sequence rather
      // than an exception, and duplicate keys are tolerated. Calling it on an unassigned list
      // property throws, so all of them must be set.
      var shiftsLookup = SaleShifts.ToLookup(x => x.fldSalesShiftID);
      var shiftPaymentsLookup = SaleShiftPayments.ToLookup(x => x.fldSalesShiftID);
      var paymentTypesLookup = PaymentTypes.ToLookup(x => x.fldPaymentID);
      var discountTypesLookup = DiscountTypes.ToLookup(x => x.fldDiscountTypeID);
      var linesLookup = SaleLines.ToLookup(x => x.fldSaleID);
      var paymentsLookup = SalePayments.ToLookup(x => x.TransactionSaleID);

      //  1) Initialize view data entries for the original records.
      var initializedSales = ConvertSourceDataToSales(paymentTypesLookup, discountTypesLookup, linesLookup, paymentsLookup);

      //  2) Simple payment distribution - these can split lines.
      var matchedSales = PerformDistribution(initializedSales, shiftsLookup, shiftPaymentsLookup);
      
      //  3) Flatten matched payment data.
      var flattened = FlattenData(matchedSales);

      //  4) Add Overs/Under lines.
      flattened.AddRange(CalculateOversUnders(Config.DefaultCustomerID));

      //  5) Group by invoice heading rule.
      var grouped = GroupInvoices(flattened);
      // The over/under rows were appended before grouping, so they fall into groups by the same
      // key rules as sale rows. The grouped rows become per-group running totals, then
      // ResultInvoices built from the templates, then a list sorted by the aggregation fields.
      var converted = ConvertGroupedInvoicesToDataSources(grouped);
      var invoices = GenerateInvoices(converted);
      return SortInvoices(invoices);
    }

    /// <summary>
    /// Produces exactly one UploadBatch per result invoice, in the same order. The
    /// defaultCustomerID should be the value that was used as Config.DefaultCustomerID, so that
    /// over/under invoices resolve to the configured default contact rather than to a PCS customer.
    /// </summary>
    public List<UploadBatch> GenerateUploadBatches(List<ResultInvoice> results, long defaultCustomerID)
    {
      var retBatches = new List<UploadBatch>();
      var customersLookup = Customers.ToLookup(x => x.fldCustomerID);
      // Contacts without a ContactID are left out, so every key in this lookup comes from a real
      // ID.
      var xeroContactLookup = XeroContacts.Where(x => x.ContactID != null).ToLookup(x => x.ContactID ?? Guid.Empty);
      // Contacts with a null or empty AccountNumber are left out, so customers are never matched
      // on a blank code.
      var xeroContactAccountNumberLookup = XeroContacts.Where(x => !String.IsNullOrEmpty(x.AccountNumber)).ToLookup(x => x.AccountNumber);
      var xeroAccountLookup = XeroAccounts.ToLookup(x => x.Code);

      foreach (var invoice in results)
      {
        //  Get the matching Contact in Xero by AccountNumber
        //  If it can't be found then Box: Error - this must be linked to a Xero contact

        Contact contact;

        // The default customer is sent to the contact chosen in the settings; every other customer
        // must exist in PCS and have a Xero contact whose AccountNumber equals its customer code.
        if (invoice.CustomerID == defaultCustomerID)
        {
          contact = xeroContactLookup[Settings.ContactID].FirstOrDefault() ?? throw new ApplicationException(
            "Xero default invoice contact was not found. Please reconfigure the Xero integration and choose a new default invoice contact");
        }
        else
        {
          var customer = customersLookup[invoice.CustomerID].FirstOrDefault() ?? throw new ApplicationException(
            $"POS customer ID {invoice.CustomerID} was not found in PCS. Please contact your software vendor");

          contact = xeroContactAccountNumberLookup[customer.fldCustomerCode].FirstOrDefault() ?? throw new ApplicationException(
            $"Xero contact code \"{customer.fldCustomerCode}\" was not found. Please add a new customer contact to Xero with the name \"{customer.fldCustomerName}\" and try again");
        }

        // The batch carries the source sales, shifts and shift payments alongside the document, so
        // whoever uploads it can tie the document back to those records.
        var newBatch = new UploadBatch();

        newBatch.Sales.AddRange(invoice.Sales);
        newBatch.SaleShifts.AddRange(invoice.Shifts);
        newBatch.SaleShiftPayments.AddRange(invoice.ShiftPayments);

        // The sign of the summed inclusive line totals picks the document type. For example, lines
        // of 50.00 and -60.00 sum to -10.00 and produce a credit note. A total of exactly zero
        // also takes the credit-note branch because the test is strictly greater than zero.
        var invoiceNetAmt = invoice.InvoiceLines.Sum(x => x.Total.IncTax);

        if (invoiceNetAmt > 0M)
        {
          // The due date is always 30 days after the invoice date, and line amounts are treated as
          // tax-inclusive, which matches the inclusive totals CreateXeroLine writes.
          newBatch.Invoice = new Invoice
          {
            InvoiceNumber = invoice.Description,
            Date = invoice.InvoiceDate,
            DueDate = invoice.InvoiceDate.AddDays(30),
            Type = Invoice.TypeEnum.ACCREC,
            Status = Invoice.StatusEnum.AUTHORISED,
            Contact = contact,
            LineAmountTypes = LineAmountTypes.Inclusive,
            LineItems = new List<LineItem>()
          };

          foreach (var line in invoice.InvoiceLines)
          {
            newBatch.Invoice.LineItems.Add(CreateXeroLine(line.Description, line.Total, line.AccountCode, line.TaxCode));
          }

          foreach (var payment in invoice.PaymentLines)
          {
            // Every payment line's account code must exist in XeroAccounts; otherwise the whole
            // batch generation stops with an exception and no batches are returned.
            var xeroAccount = xeroAccountLookup[payment.AccountCode].FirstOrDefault() ?? throw new System.ApplicationException(
              $"Xero account code \"{payment.AccountCode}\" was not found. Please check your Xero invoice generation settings, or create the missing account");

            // The amount is passed as an absolute value; the direction of the money comes from
            // linking the payment to an invoice rather than a credit note.
            newBatch.Payments.Add(CreateXeroPayment(Math.Abs(payment.Total), xeroAccount, payment.Description, invoice.InvoiceDate, newBatch.Invoice));
          }
        }
        else
        {
          newBatch.CreditNote = new CreditNote
          {
            CreditNoteNumber = invoice.Description,
            Date = invoice.InvoiceDate,
            DueDate = invoice.InvoiceDate.AddDays(30),
            Type = CreditNote.TypeEnum.ACCRECCREDIT,
            Status = CreditNote.StatusEnum.AUTHORISED,
            Contact = contact,
            LineAmountTypes = LineAmountTypes.Inclusive,
            LineItems = new List<LineItem>()
          };

          foreach (var line in invoice.InvoiceLines)
          {
            // Lines are negated so the credit note carries positive amounts. For example, a -60.00
            // line becomes a 60.00 credit-note line, and a 50.00 line in the same group becomes
            // -50.00.
            newBatch.CreditNote.LineItems.Add(CreateXeroLine(line.Description, -line.Total, line.AccountCode, line.TaxCode));
          }

          foreach (var payment in invoice.PaymentLines)
          {
            var xeroAccount = xeroAccountLookup[payment.AccountCode].FirstOrDefault() ?? throw new System.ApplicationException(
              $"Xero account code \"{payment.AccountCode}\" was not found. Please check your Xero invoice generation settings, or create the missing account");

            // Same account check as the invoice branch, but the payment is linked to the credit
            // note through the other CreateXeroPayment overload.
            newBatch.Payments.Add(CreateXeroPayment(Math.Abs(payment.Total), xeroAccount, payment.Description, invoice.InvoiceDate, newBatch.CreditNote));
          }
        }

        retBatches.Add(newBatch);
      }

      return retBatches;
    }

    #endregion

    #region Private Methods: Sales Processing

    /// <summary>
    /// Builds one Sale per entry in Sales, in list order. A sale with no lines or no payments
    /// receives empty sequences from the lookups rather than null.
    /// </summary>
    private List<Sale> ConvertSourceDataToSales(
      ILookup<long, DbPcsPayment> paymentTypesLookup,
      ILookup<long, DbPcsDiscountType> discountTypesLookup,
      ILookup<long, DbPcsSaleProduct> linesLookup,
      ILookup<long, DbPcsPosPaymentTransaction> paymentsLookup)
    {
      var sales = new List<Sale>();

      foreach (var sale in Sales)
      {
        var saleLines = linesLookup[sale.fldSaleID];
        var salePayments = paymentsLookup[sale.fldSaleID];

        sales.Add(Sale.Load(sale, saleLines, salePayments, discountTypesLookup, paymentTypesLookup, Config));
      }

      return sales;
    }

    /// <summary>
    /// Each sale's fldSalesShiftID must have a value, because .Value throws on null. A shift ID
    /// missing from SaleShifts gives a null shift, and one with no shift payments gives an empty
    /// list.
    /// </summary>
    private List<PaymentMatch> PerformDistribution(
      List<Sale> sales,
      ILookup<long, DbPcsSaleShift> shiftsLookup,
      ILookup<long, DbPcsSaleShiftPayment> shiftPaymentsLookup)
    {
      var results = new List<PaymentMatch>();

      foreach (var item in sales)
      {
        results.Add(DistributePayments(
          shiftsLookup[item.SaleRecord.fldSalesShiftID.Value].FirstOrDefault(),
          shiftPaymentsLookup[item.SaleRecord.fldSalesShiftID.Value].ToList(),
          item));
      }

      return results;
    }

    /// <summary>
    ///   Distribute all payments against all sale lines, creating a Money object for each payment distribution. If a rounding
    ///   amount applies, one will also be generated.
    /// </summary>
    /// <param name="shift">
    ///   <para> The POS shift that the sale was processed against.</para>
    /// </param>
    /// <param name="sale">
    ///   The Sale entity, containing Sale Record, Sale Lines and Sale Payments.
    /// </param>
    private PaymentMatch DistributePayments(DbPcsSaleShift shift, List<DbPcsSaleShiftPayment> shiftPayments, Sale sale)
    {
      //  -------------------------------------------------------------
      //  Sort the payments: 
      //    - Non-Cash types first
      //    - Cash types last
      //  -------------------------------------------------------------
      sale.Payments.Sort((l, r) => l.PaymentType.fldPaymentProcess.Equals("CASH", StringComparison.OrdinalIgnoreCase).CompareTo(
        r.PaymentType.fldPaymentProcess
          .Equals("CASH", StringComparison.OrdinalIgnoreCase)));

      // Negating the bool comparison puts refund lines ahead of normal lines. Because both lists
      // are consumed front to back, the payment sort above makes cash payments take whatever line
      // balance is left after the non-cash payments. List.Sort is not stable, so equal items may
      // change relative order.
      sale.Lines.Sort((l, r) => -l.IsRefund.CompareTo(r.IsRefund));

      // Each side keeps three values: an index into the list, the current item (null when none is
      // held), and the amount of that item not yet distributed.
      var saleLinesCount = 0;
      SaleLine saleLine = null;
      var saleLineTotal = Money.Zero;

      var salePaymentsCount = 0;
      SalePayment salePayment = null;
      var salePaymentTotal = 0M;
      // This accumulates TransactionAmount2 from each payment at the moment it is picked up,
      // treating null as zero; the trailing payment loop keeps adding to it, so it covers every
      // payment.
      var salePaymentTotalExchange2 = 0M;

      var retLines = new List<PaymentMatchLine>();
      // roundingTotalCounter collects sub-threshold line residues and rawExtraPaymentCounter
      // collects payment residues. rawRenaminingPaymentCounter goes down for line amounts left
      // unpaid and up for payment amounts left unused.
      var roundingTotalCounter = Money.Zero;
      var rawExtraPaymentCounter = 0M;
      var rawRenaminingPaymentCounter = 0M;

      // Each pass matches the smaller remaining amount of the current line and payment. For
      // example, with a 30.00 line and payments of card 20.00 then cash 15.00: pass one matches
      // 20.00 and the card is used up; pass two matches 10.00 and the line is used up, leaving
      // cash at 5.00. The 5.00 is then handled by the trailing payment loop.
      while (true)
      {
        //  Re-initialize saleLine if there are more lines to loop over.
        if (saleLine == null && saleLinesCount < sale.Lines.Count)
        {
          saleLine = sale.Lines[saleLinesCount];
          saleLineTotal = saleLine.LineTotalDiscounted;
        }

        //  Re-initialize salePayment if there are more payments to loop over.
        if (salePayment == null && salePaymentsCount < sale.Payments.Count)
        {
          salePayment = sale.Payments[salePaymentsCount];
          salePaymentTotal = salePayment.PaymentAmount;

          salePaymentTotalExchange2 += salePayment.PaymentTransaction.TransactionAmount2 ?? 0M;
        }

        //  Break loop when all lines have been processed.
        if (saleLine == null || salePayment == null)
          break;


        //  Next target amount for distribution.
        var target = Math.Abs(saleLineTotal.IncTax) < Math.Abs(salePaymentTotal) ? saleLineTotal.IncTax : salePaymentTotal;
        // The target keeps its sign and takes the line amount only when that amount is strictly
        // smaller in magnitude. When the magnitudes are equal, the payment amount is used.
        var resultAmountRoundedTarget = target;
        // For a taxable line the target is divided by 1 plus the tax rate and rounded half-to-even
        // to cents. With a rate of 0.15, a target of 23.00 gives 20.00 and the next line gives
        // 3.00; a target of 10.00 gives 8.70 and 1.30. A non-taxable line gives the whole target
        // and 0.00.
        var resultAmountRoundedTax = RoundMoneyToWholeCents(saleLine.Taxable ? resultAmountRoundedTarget / (Decimal.One + Config.TaxRate) : resultAmountRoundedTarget);
        var resultAmountRoundedRemainder = resultAmountRoundedTarget - resultAmountRoundedTax;
        var resultAmountRounded = new Money(resultAmountRoundedTax, resultAmountRoundedRemainder, resultAmountRoundedTarget);
        // The undiscounted figure divides by one minus the sale's discount-type percentage, read
        // as a fraction. With 0.10, a matched 9.00 becomes 10.00. No discount type means a divisor
        // of 1, and a zero amount or a zero undiscounted line skips the division.
        var resultAmountUnrounded = (saleLine.LineTotalUndiscounted.IsZero || resultAmountRounded.IsZero)
          ? resultAmountRounded 
          : resultAmountRounded / (Decimal.One - (sale.DiscountTypeRecord?.fldDiscountTypePercentage ?? Decimal.Zero));

        //  Create the resulting payment line.
        retLines.Add(new PaymentMatchLine(resultAmountUnrounded, resultAmountRounded, saleLine, salePayment));

        //  Reduce outstanding amounts.
        saleLineTotal -= resultAmountRounded;
        // The payment side is reduced by exactly the target's inclusive amount, so when the target
        // came from the payment, the remaining payment becomes zero.
        salePaymentTotal -= resultAmountRounded.IncTax;

        //  Perform core distribution rule.
        if (Math.Abs(saleLineTotal.IncTax) < 0.0005M)
        {
          // Once the line's remaining inclusive amount is below 0.0005, the line counts as
          // settled: any tiny leftover goes into the rounding counter, and the next pass picks up
          // the next line.
          roundingTotalCounter += saleLineTotal;
          saleLinesCount++;

          saleLine = null;
          saleLineTotal = Money.Zero;
        }

        //  Perform extra payments rule.
        if (Math.Abs(salePaymentTotal) < 0.0005M)
        {
          // The same rule applies on the payment side: a settled payment's sub-threshold leftover
          // goes into rawExtraPaymentCounter before the cursor moves on.
          rawExtraPaymentCounter += salePaymentTotal;
          salePaymentsCount++;

          salePayment = null;
          salePaymentTotal = 0M;
        }
      }

      // Runs when payments ran out first or the sale had no payments. The first line here may be
      // partly distributed, so its remainder is used. Each unpaid amount is folded into the last
      // match line; if there are no matches yet, a match with a null payment is created, and any
      // later lines are folded into it.
      while (saleLine != null)
      {
        // This uses the same discount reversal as the main loop, so the adjustment's undiscounted
        // part is consistent with the matched lines.
        var resultAmount = (saleLine.LineTotalUndiscounted.IsZero || saleLineTotal.IsZero)
          ? saleLineTotal
          : saleLineTotal / (Decimal.One - (sale.DiscountTypeRecord?.fldDiscountTypePercentage ?? Decimal.Zero));

        if (retLines.Count > 0)
          retLines[retLines.Count - 1].ApplyAdjustment(resultAmount, saleLineTotal);
        else
          retLines.Add(new PaymentMatchLine(resultAmount, saleLineTotal, saleLine, null));

        // Unpaid line amounts reduce the remaining-payment counter. For example, a 10.00 line with
        // no payments leaves it at -10.00.
        rawRenaminingPaymentCounter -= saleLineTotal.IncTax;
        saleLinesCount++;
        saleLine = null;
        saleLineTotal = Money.Zero;

        if (saleLine == null && saleLinesCount < sale.Lines.Count)
        {
          saleLine = sale.Lines[saleLinesCount];
          saleLineTotal = saleLine.LineTotalDiscounted;
        }
      }

      // Runs when lines ran out first or the sale had no lines. Each unused payment amount,
      // starting with the partly used current one, is added to the remaining-payment counter; in
      // the example above this adds cash 5.00.
      while (salePayment != null)
      {
        rawRenaminingPaymentCounter += salePaymentTotal;
        salePaymentsCount++;
        salePayment = null;
        salePaymentTotal = 0M;

        if (salePayment == null && salePaymentsCount < sale.Payments.Count)
        {
          salePayment = sale.Payments[salePaymentsCount];
          salePaymentTotal = salePayment.PaymentAmount;

          // TransactionAmount2 is still accumulated for payments never matched to a line, so the
          // total passed to PaymentMatch covers them too.
          salePaymentTotalExchange2 += salePayment.PaymentTransaction.TransactionAmount2 ?? 0M;
        }
      }

      return new PaymentMatch(shift, shiftPayments, sale, retLines, roundingTotalCounter, rawExtraPaymentCounter, salePaymentTotalExchange2, rawRenaminingPaymentCounter);
    }

    /// <summary>
    /// Produces one row per match line, each tagged with the payment process of its own payment. A
    /// sale whose Rounding exceeds 0.0005 in magnitude also gets one cash-rounding row.
    /// </summary>
    private List<AggregatedSaleLineData> FlattenData(List<PaymentMatch> matchedSales)
    {
      var flat = new List<AggregatedSaleLineData>();

      foreach (var item in matchedSales)
      {
        foreach (var line in item.Results)
        {
          flat.Add(new AggregatedSaleLineData(item, line, GetPaymentProcess(line)));
        }

        //  A payment process is used to defer between Cash/Card rounding, because sales
        //  calculation for a cash transaction should leave a remainder 0.00xx to round up
        //  when cash is the only payment type (otherwise it simply rounds to zero.)
        //
        //  That rounding amount needs to be all the same payment method, obviously.
        if (Math.Abs(item.Rounding) > 0.0005M)
          flat.Add(new AggregatedSaleLineData(item, item.Rounding));
      }

      return flat;
    }

    /// <summary>
    /// The join drops shifts that have no shift payments. Each remaining shift gets one row for the
    /// sum of its payment differences, unless that sum is within 0.0005 of zero. For example,
    /// differences of +2.00 and -2.50 give one -0.50 row flagged as a refund, while +1.00 and -1.00
    /// give no row.
    /// </summary>
    private List<AggregatedSaleLineData> CalculateOversUnders(long customerId)
    {
      var overUnderData = new List<AggregatedSaleLineData>();

      var items = SaleShifts.Join(
          SaleShiftPayments,
          Shift => Shift.fldSalesShiftID,
          pay => pay.fldSalesShiftID,
          (Shift, pay) => new { Shift, pay })
        .GroupBy(
          g => g.Shift,
          g => g.pay,
          (Shift, pay) => new { Shift, ShiftPayments = pay.ToList(), Difference = pay.Sum(x => x.fldSalesShiftPaymentDiffrence) });

      foreach (var item in items)
      {
        if (Math.Abs(item.Difference) >= 0.0005M)
          overUnderData.Add(new AggregatedSaleLineData(customerId, item.Shift, item.ShiftPayments, item.Difference));
      }

      return overUnderData;
    }

    /// <summary>
    /// Rows with equal AggKeys share a list. Dictionary lookups use the key's cached hash together
    /// with the struct's default field-by-field equality. Enumeration order is not relied on,
    /// because SortInvoices orders the results afterwards.
    /// </summary>
    private Dictionary<AggKey, List<AggregatedSaleLineData>> GroupInvoices(List<AggregatedSaleLineData> flattened)
    {
      var retData = new Dictionary<AggKey, List<AggregatedSaleLineData>>();

      //  Group by key values.
      foreach (var item in flattened)
      {
        var key = new AggKey(item, Settings);

        if (!retData.TryGetValue(key, out var list))
        {
          list = new List<AggregatedSaleLineData>();

          retData.Add(key, list);
        }

        list.Add(item);
      }

      return retData;
    }

    /// <summary>
    /// The invoice date is the earliest sale time in the group. A group with no sale records, such
    /// as one holding only over/under rows, falls back to the earliest shift open date. Groups that
    /// yield no date are left out.
    /// </summary>
    private Dictionary<AggKey, InvoiceDataSource> ConvertGroupedInvoicesToDataSources(Dictionary<AggKey, List<AggregatedSaleLineData>> grouped)
    {
      var retData = new Dictionary<AggKey, InvoiceDataSource>();

      foreach (var item in grouped)
      {
        InvoiceDataSource source = null;

        {
          // The braces only scope availableSales so that it does not clash with the shift fallback
          // below.
          var availableSales = item.Value.Where(x => x.Sale != null).Select(x => x.Sale).ToList();

          if (availableSales.Count > 0)
          {
            source = new InvoiceDataSource(availableSales.Min(x => x.fldSaleDateTime));
          }
        }

        if (source == null)
        {
          var availableShifts = item.Value.Select(x => x.Shift).ToList();

          if (availableShifts.Count > 0)
          {
            source = new InvoiceDataSource(availableShifts.Min(x => x.fldSalesShiftOpenDate));
          }
        }

        //  Combine lines (no choice).
        if (source != null)
        {
          // Every row in the group is added, so each row's amount reaches exactly one category
          // total and one payment-process total.
          foreach (var line in item.Value)
          {
            source.Add(line);
          }

          retData.Add(item.Key, source);
        }
      }

      return retData;
    }

    /// <summary>
    /// Builds one ResultInvoice per data source from the template definitions. Rounding is done per
    /// line, and the leftover sub-cent amounts are pushed onto the first invoice line and the first
    /// payment line.
    /// </summary>
    private Dictionary<AggKey, ResultInvoice> GenerateInvoices(Dictionary<AggKey, InvoiceDataSource> grouped)
    {
      var retInvoices = new Dictionary<AggKey, ResultInvoice>();

      foreach (var item in grouped)
      {
        //  Get the heading.
        var docHeading = CreateInvoice(item.Key, item.Value.InvoiceDate);

        //  Get the source batches.
        docHeading.Sales.AddRange(item.Value.Sales);

        //  Get the source batch (for creating batches).
        docHeading.Shifts.AddRange(item.Value.Shifts);
        // The source records come from the data source, which has already removed duplicates.
        docHeading.ShiftPayments.AddRange(item.Value.ShiftPayments);

        var roundingRemainder = Money.Zero;

        //  Populate heading lines.
        foreach (var line in Settings.TemplateItemLines)
        {
          // Each template line sums every data source it lists; Enum.GetValues returns the values
          // in ascending numeric order.
          var total = Money.Zero;

          foreach (var dataSource in Enum.GetValues(typeof(XeroConfigSettings.XeroInvoiceLineDataSource)))
          {
            if (line.Sources.Contains((XeroConfigSettings.XeroInvoiceLineDataSource)dataSource))
            {
              total += item.Value.TotalByDataSource((XeroConfigSettings.XeroInvoiceLineDataSource)dataSource);
              // Each source is zeroed once it has been used, so a source listed on two template
              // lines is counted only on the first of them. Sources that no template lists never
              // reach the invoice.
              item.Value.TotalByDataSource((XeroConfigSettings.XeroInvoiceLineDataSource)dataSource, Money.Zero);
            }
          }

          // Negate flips the sign of the whole line total after summing.
          if (line.Negate)
            total = -total;

          // Totals within 0.0005 of zero produce no line and contribute nothing to the remainder.
          if (Math.Abs(total.IncTax) > 0.0005M)
          {
            // Each line is rounded to cents and the difference is kept. For example, totals of
            // 10.004 and 5.003 become 10.00 and 5.00, leaving 0.007, which rounds to 0.01 and is
            // added below.
            var rounded = total.RoundToWholeCents();
            roundingRemainder += (total - rounded);

            docHeading.InvoiceLines.Add(CreateInvoiceItem(item.Key, line, rounded));
          }
        }

        if (Math.Abs(roundingRemainder.RoundToWholeCents().IncTax) >= 0.0005M)
        {
          // A non-zero remainder can only come from a line that was added, so InvoiceLines[0]
          // exists whenever this runs.
          docHeading.InvoiceLines[0].Total += roundingRemainder.RoundToWholeCents();
        }
        
        // The payment section keeps its own remainder, separate from the invoice lines.
        roundingRemainder = Money.Zero;
        
        //  Populate payment lines.
        foreach (var line in Settings.TemplatePaymentLines)
        {
          var total = Money.Zero;

          // Payment processes are claimed and zeroed in the same way as data sources, so a process
          // listed on two payment lines counts only on the first. Processes that no payment line
          // lists produce no payment.
          foreach (var dataSource in Enum.GetValues(typeof(XeroConfigSettings.XeroPaymentProcess)))
          {
            if (line.Sources.Contains((XeroConfigSettings.XeroPaymentProcess)dataSource))
            {
              total += item.Value.TotalByProcess((XeroConfigSettings.XeroPaymentProcess)dataSource);
              item.Value.TotalByProcess((XeroConfigSettings.XeroPaymentProcess)dataSource, Money.Zero);
            }
          }

          if (line.Negate)
            total = -total;

          if (Math.Abs(total.IncTax) > 0.0005M)
          {
            var rounded = total.RoundToWholeCents();
            roundingRemainder += (total - rounded);

            // Only the inclusive amount is kept for a payment.
            docHeading.PaymentLines.Add(CreateInvoicePayment(item.Key, line, rounded.IncTax));
          }
        }

        // The collected payment remainder, rounded, goes onto the first payment line.
        if (Math.Abs(roundingRemainder.RoundToWholeCents().IncTax) >= 0.0005M)
        {
          var firstPayment = docHeading.PaymentLines[0];
          // ResultInvoicePayment.Total cannot be set, so the first payment is replaced with a copy
          // that carries the rounded remainder. As with invoice lines, index 0 exists whenever the
          // remainder is non-zero.
          docHeading.PaymentLines[0] = new ResultInvoicePayment(firstPayment.Description, firstPayment.AccountCode, firstPayment.Total + roundingRemainder.RoundToWholeCents().IncTax);
        }

        // Groups whose totals were all within the threshold produce neither lines nor payments and
        // are dropped.
        if (docHeading.InvoiceLines.Count > 0 || docHeading.PaymentLines.Count > 0)
          retInvoices.Add(item.Key, docHeading);
      }

      return retInvoices;
    }

    /// <summary>
    /// Keys are compared field by field in the order of Settings.AggregationFields. A field that is
    /// null or empty on either side counts as equal, and the comparison moves to the next field.
    /// Keys that tie on every field end up in an unspecified order, because List.Sort is not
    /// stable.
    /// </summary>
    private List<ResultInvoice> SortInvoices(Dictionary<AggKey, ResultInvoice> invoices)
    {
      var sortedKeys = new List<AggKey>();
      var sorted = new List<ResultInvoice>();

      sortedKeys.AddRange(invoices.Keys);

      sortedKeys.Sort((l, r) =>
      {
        foreach (var item in Settings.AggregationFields)
        {
          var cmp = 0;
          
          switch (item)
          {
            case XeroConfigSettings.XeroAggregationKeyFields.SaleDate:
              if (l.SaleDate != null && r.SaleDate != null)
              {
                cmp = l.SaleDate.Value.CompareTo(r.SaleDate.Value);
              }
              break;
            
            case XeroConfigSettings.XeroAggregationKeyFields.RegisterName:
              if (!String.IsNullOrEmpty(l.RegisterName) && !String.IsNullOrEmpty(r.RegisterName))
              {
                cmp = l.RegisterName.CompareTo(r.RegisterName);
              }
              break;
            
            case XeroConfigSettings.XeroAggregationKeyFields.PaymentProcess:
              if (l.PaymentProcess != null && r.PaymentProcess != null)
              {
                // Payment processes compare by their enum's underlying numeric values.
                cmp = l.PaymentProcess.Value.CompareTo(r.PaymentProcess);
              }
              break;
          }
          
          
          if (cmp != 0)
            return cmp;
        }

        return 0;
      });

      foreach (var item in sortedKeys)
      {
        sorted.Add(invoices[item]);
      }

      return sorted;
    }

    #endregion

    #region Private Methods: Grouping/Invoice Generation

    /// <summary>
    /// Fills the settings description template with the key's tags; fields that are null on the key
    /// add no tags.
    /// </summary>
    private ResultInvoice CreateInvoice(AggKey key, DateTime invoiceDate)
    {
      var tagged = new TaggedString(Settings.Description);
      key.SetTaggedString(tagged);

      return new ResultInvoice(key.CustomerID, tagged.ResolveTags(), invoiceDate);
    }

    private ResultInvoiceItem CreateInvoiceItem(AggKey key, XeroConfigSettings.XeroInvoiceItemLineDefinition invoiceItem, Money total)
    {
      var tagged = new TaggedString(invoiceItem.Description);
      key.SetTaggedString(tagged);

      return new ResultInvoiceItem(tagged.ResolveTags(), invoiceItem.AccountCode, invoiceItem.TaxCode, total);
    }

    private ResultInvoicePayment CreateInvoicePayment(AggKey key, XeroConfigSettings.XeroInvoicePaymentLineDefinition invoicePayment, decimal total)
    {
      var tagged = new TaggedString(invoicePayment.Description);
      key.SetTaggedString(tagged);

      return new ResultInvoicePayment(tagged.ResolveTags(), invoicePayment.AccountCode, total);
    }

    /// <summary>
    /// Identifies one invoice. Without Aggregate, the key holds the sale ID, date, till, payment
    /// process and over/under flag, so one sale can still split across invoices by payment process.
    /// With Aggregate, it holds only the chosen fields plus the over/under flag and customer.
    /// Over/under rows therefore never share an invoice with sale rows.
    /// </summary>
    [DebuggerDisplay("{SaleID} / {SaleDate} / {RegisterName} / {PaymentProcess}")]
    private readonly struct AggKey
    {
      public readonly long? SaleID;
      public readonly DateTime? SaleDate;
      public readonly string RegisterName;
      public readonly XeroConfigSettings.XeroPaymentProcess? PaymentProcess;

      public readonly long CustomerID;
      public readonly bool? IsOverUnder;
      private readonly int _hashCode;

      public AggKey(AggregatedSaleLineData aggData, XeroConfigSettings.XeroInvoiceGenerationSettings settings)
      {
        if (settings.Aggregate)
        {
          //  Set timestamps for queries which require the day-by-day breakdown of transactions.
          SaleID = null;
          // Fields not chosen in AggregationFields stay null, so they neither split groups nor add
          // template tags.
          SaleDate = null;
          RegisterName = null;
          PaymentProcess = null;

          if (settings.AggregationFields.Contains(XeroConfigSettings.XeroAggregationKeyFields.SaleDate))
            SaleDate = aggData.SaleDateTime.Date;

          if (settings.AggregationFields.Contains(XeroConfigSettings.XeroAggregationKeyFields.RegisterName))
            RegisterName = aggData.SaleTillName;

          if (settings.AggregationFields.Contains(XeroConfigSettings.XeroAggregationKeyFields.PaymentProcess))
            PaymentProcess = aggData.PaymentProcess;

          // This is set whenever Aggregate is on, so over/under rows always form separate groups
          // even when no other field differs.
          IsOverUnder = aggData.IsOverUnder;
        }
        else
        {
          // Every field is filled, so rows from different sales never share a key.
          SaleID = aggData.SaleID;
          SaleDate = aggData.SaleDateTime.Date;
          RegisterName = aggData.SaleTillName;
          PaymentProcess = aggData.PaymentProcess;
          IsOverUnder = aggData.IsOverUnder;
        }

        CustomerID = aggData.CustomerID;

        // The hash is the XOR of the fields that are set, together with CustomerID, and is
        // computed once because every field is readonly.
        _hashCode = 0;

        if (SaleID != null)
          _hashCode = _hashCode ^ SaleID.GetHashCode();

        if (SaleDate != null)
          _hashCode = _hashCode ^ SaleDate.GetHashCode();

        if (RegisterName != null)
          _hashCode = _hashCode ^ RegisterName.GetHashCode();

        if (PaymentProcess != null)
          _hashCode = _hashCode ^ PaymentProcess.GetHashCode();

        if (IsOverUnder != null)
          _hashCode = _hashCode ^ IsOverUnder.GetHashCode();

        _hashCode = _hashCode ^ CustomerID.GetHashCode();
      }

      /// <summary>
      /// Adds a tag only for key fields that are set. The weekday and month names follow the
      /// current culture's date formatting.
      /// </summary>
      public void SetTaggedString(TaggedString tagged)
      {
        if (SaleID != null) tagged.Add("SaleID", $"{SaleID}");

        if (SaleDate != null)
        {
          tagged.Add("SaleDate", $"{SaleDate:yyyy-MM-dd}");
          tagged.Add("SaleWeekdayShort", $"{SaleDate:ddd}");
          tagged.Add("SaleWeekdayLong", $"{SaleDate:dddd}");
          tagged.Add("SaleDay", $"{SaleDate:dd}");
          tagged.Add("SaleMonth", $"{SaleDate:MM}");
          tagged.Add("SaleMonthShort", $"{SaleDate:MMM}");
          tagged.Add("SaleMonthLong", $"{SaleDate:MMMM}");
          tagged.Add("SaleYear", $"{SaleDate:yyyy}");
          tagged.Add("SaleYearShort", $"{SaleDate:yy}");
        }

        if (RegisterName != null) tagged.Add("RegisterName", $"{RegisterName}");
        if (PaymentProcess != null) tagged.Add("PaymentProcess", $"{PaymentProcess}");
        // The tag's value is the text for over/under rows and an empty string for normal rows, so
        // templates can include it unconditionally.
        if (IsOverUnder != null) tagged.Add("IsOverUnder", $"{((bool)IsOverUnder ? "Overs/Unders" : String.Empty)}");
      }

      public override int GetHashCode()
      {
        return _hashCode;
      }
    }

    /// <summary>
    /// Holds one group's running totals by line category and by payment process, along with the
    /// distinct sales, shifts and shift payments behind them. GenerateInvoices reads each total and
    /// then zeroes it through the paired overloads.
    /// </summary>
    private class InvoiceDataSource
    {
      /// <summary>
      /// Each process total is the sum of the discounted totals of the rows carrying that process,
      /// whatever category the rows fell into.
      /// </summary>
      private readonly Dictionary<XeroConfigSettings.XeroPaymentProcess, Money> _totalsByProcess = new Dictionary<XeroConfigSettings.XeroPaymentProcess, Money>();

      public InvoiceDataSource(DateTime invoiceDateValue)
      {
        InvoiceDate = invoiceDateValue;
      }

      public DateTime InvoiceDate { get; }
      public List<DbPcsSale> Sales { get; } = new List<DbPcsSale>();
      public List<DbPcsSaleShift> Shifts { get; } = new List<DbPcsSaleShift>();
      public List<DbPcsSaleShiftPayment> ShiftPayments { get; } = new List<DbPcsSaleShiftPayment>();
      public Money TaxableUndiscounted { get; set; }
      public Money TaxableDiscounted { get; set; }
      public Money TaxableDiscountAmount { get; set; }
      public Money NonTaxUndiscounted { get; set; }
      public Money NonTaxDiscounted { get; set; }
      public Money NonTaxDiscountAmount { get; set; }
      public Money CashRounding { get; set; }
      public Money OversUnders { get; set; }
      public Money GiftCardSellTotal { get; set; }
      public Money TaxableSurchargesTotal { get; set; }
      public Money NonTaxSurchargesTotal { get; set; }

      /// <summary>
      /// Sources without a case here read as zero.
      /// </summary>
      public Money TotalByDataSource(XeroConfigSettings.XeroInvoiceLineDataSource source)
      {
        switch (source)
        {
          case XeroConfigSettings.XeroInvoiceLineDataSource.TaxableUndiscounted: return TaxableUndiscounted;
          case XeroConfigSettings.XeroInvoiceLineDataSource.TaxableDiscounted: return TaxableDiscounted;
          case XeroConfigSettings.XeroInvoiceLineDataSource.TaxableDiscountAmount: return TaxableDiscountAmount;
          case XeroConfigSettings.XeroInvoiceLineDataSource.NonTaxUndiscounted: return NonTaxUndiscounted;
          case XeroConfigSettings.XeroInvoiceLineDataSource.NonTaxDiscounted: return NonTaxDiscounted;
          case XeroConfigSettings.XeroInvoiceLineDataSource.NonTaxDiscountAmount: return NonTaxDiscountAmount;
          case XeroConfigSettings.XeroInvoiceLineDataSource.CashRounding: return CashRounding;
          case XeroConfigSettings.XeroInvoiceLineDataSource.OversUnders: return OversUnders;
          case XeroConfigSettings.XeroInvoiceLineDataSource.GiftCardSellTotal: return GiftCardSellTotal;
          case XeroConfigSettings.XeroInvoiceLineDataSource.TaxableSurchargesTotal: return TaxableSurchargesTotal;
          case XeroConfigSettings.XeroInvoiceLineDataSource.NonTaxSurchargesTotal: return NonTaxSurchargesTotal;
        }

        return Money.Zero;
      }

      /// <summary>
      /// Sources without a case here are ignored, so they cannot be zeroed.
      /// </summary>
      public void TotalByDataSource(XeroConfigSettings.XeroInvoiceLineDataSource source, Money value)
      {
        switch (source)
        {
          case XeroConfigSettings.XeroInvoiceLineDataSource.TaxableUndiscounted:
            TaxableUndiscounted = value;
            break;
          case XeroConfigSettings.XeroInvoiceLineDataSource.TaxableDiscounted:
            TaxableDiscounted = value;
            break;
          case XeroConfigSettings.XeroInvoiceLineDataSource.TaxableDiscountAmount:
            TaxableDiscountAmount = value;
            break;
          case XeroConfigSettings.XeroInvoiceLineDataSource.NonTaxUndiscounted:
            NonTaxUndiscounted = value;
            break;
          case XeroConfigSettings.XeroInvoiceLineDataSource.NonTaxDiscounted:
            NonTaxDiscounted = value;
            break;
          case XeroConfigSettings.XeroInvoiceLineDataSource.NonTaxDiscountAmount:
            NonTaxDiscountAmount = value;
            break;
          case XeroConfigSettings.XeroInvoiceLineDataSource.CashRounding:
            CashRounding = value;
            break;
          case XeroConfigSettings.XeroInvoiceLineDataSource.OversUnders:
            OversUnders = value;
            break;
          case XeroConfigSettings.XeroInvoiceLineDataSource.GiftCardSellTotal:
            GiftCardSellTotal = value;
            break;
          case XeroConfigSettings.XeroInvoiceLineDataSource.TaxableSurchargesTotal:
            TaxableSurchargesTotal = value;
            break;
          case XeroConfigSettings.XeroInvoiceLineDataSource.NonTaxSurchargesTotal:
            NonTaxSurchargesTotal = value;
            break;
          default:
            return;
        }
      }

      /// <summary>
      /// A process that no row carried reads as zero.
      /// </summary>
      public Money TotalByProcess(XeroConfigSettings.XeroPaymentProcess process)
      {
        if (_totalsByProcess.TryGetValue(process, out var ret))
        {
          return ret;
        }

        return Money.Zero;
      }

      public void TotalByProcess(XeroConfigSettings.XeroPaymentProcess process, Money value)
      {
        _totalsByProcess[process] = value;
      }

      /// <summary>
      /// The else-if chain places each row in exactly one category, checked in this order:
      /// surcharge (split by taxability), gift card, cash rounding, over/under, and then taxable or
      /// non-taxable sale. A taxable surcharge therefore never reaches the taxable sale totals.
      /// </summary>
      public void Add(AggregatedSaleLineData aggData)
      {
        if (aggData.IsSurcharge && aggData.Taxable)
        {
          TaxableSurchargesTotal += aggData.DiscountedTotal;
        }
        else if (aggData.IsSurcharge && !aggData.Taxable)
        {
          NonTaxSurchargesTotal += aggData.DiscountedTotal;
        }
        else if (aggData.IsGiftCardSale)
        {
          GiftCardSellTotal += aggData.DiscountedTotal;
        }
        else if (aggData.IsCashRounding)
        {
          // Cash-rounding and over/under rows carry the same value in both totals, so which total
          // is used here makes no difference.
          CashRounding += aggData.UndiscountedTotal;
        }
        else if (aggData.IsOverUnder)
        {
          OversUnders += aggData.UndiscountedTotal;
        }
        else if (aggData.Taxable)
        {
          TaxableUndiscounted += aggData.UndiscountedTotal;
          TaxableDiscounted += aggData.DiscountedTotal;
          // The discount is the difference between the two totals. For example, 10.00 undiscounted
          // and 9.00 discounted add 1.00.
          TaxableDiscountAmount += (aggData.UndiscountedTotal - aggData.DiscountedTotal);
        }
        else
        {
          NonTaxUndiscounted += aggData.UndiscountedTotal;
          NonTaxDiscounted += aggData.DiscountedTotal;
          NonTaxDiscountAmount += (aggData.UndiscountedTotal - aggData.DiscountedTotal);
        }

        // Every row also adds to the total for its payment process; this feeds the payment lines.
        if (_totalsByProcess.TryGetValue(aggData.PaymentProcess, out var ret))
        {
          _totalsByProcess[aggData.PaymentProcess] = ret + aggData.DiscountedTotal;
        }
        else
        {
          _totalsByProcess.Add(aggData.PaymentProcess, aggData.DiscountedTotal);
        }

        // Sales are stored only once each, and over/under rows, which have no sale, are skipped.
        if (aggData.Sale != null && Sales.Contains(aggData.Sale) == false)
        {
          Sales.Add(aggData.Sale);
        }

        // A shift's payments are added only when the shift is first seen, because every row from
        // the same PaymentMatch carries the same shift-payment list.
        if (Shifts.Contains(aggData.Shift) == false)
        {
          Shifts.Add(aggData.Shift);

          foreach (var item in aggData.ShiftPayments)
          {
            if (ShiftPayments.Contains(item) == false)
            {
              ShiftPayments.Add(item);
            }
          }
        }
      }
    }

    /// <summary>
    /// A flattened row of the pipeline. The constructors build a matched sale line, a cash-rounding
    /// row and an over/under row; only the first copies product and line flags.
    /// </summary>
    public class AggregatedSaleLineData
    {
      public long CustomerID { get; }
      public long SaleID { get; }

      public string SaleTillName { get; }
      public DateTime SaleDateTime { get; }

      public XeroConfigSettings.XeroPaymentProcess PaymentProcess { get; }

      public string ProductPLU { get; }

      public bool IsRefund { get; }
      public bool Taxable { get; }
      public bool WeightBased { get; }
      public bool IsGiftCardSale { get; }
      public bool IsSurcharge { get; }
      public bool IsDiscountable { get; }
      public bool IsCashRounding { get; }
      public bool IsOverUnder { get; }

      public Money UndiscountedTotal { get; set; }
      public Money DiscountedTotal { get; set; }

      public DbPcsSaleShift Shift { get; }
      public List<DbPcsSaleShiftPayment> ShiftPayments { get; }

      public DbPcsSale Sale { get; }
      public DbPcsSaleProduct SaleLine { get; }
      public DbPcsPosPaymentTransaction Payment { get; }

      /// <summary>
      /// Payment is null when the match line has no payment, which happens when a sale's lines were
      /// left entirely unpaid.
      /// </summary>
      public AggregatedSaleLineData(PaymentMatch result, PaymentMatchLine resultLine, XeroConfigSettings.XeroPaymentProcess paymentProcessValue)
      {
        CustomerID = result.Sale.SaleRecord.fldCustomerID;
        SaleID = result.Sale.SaleID;

        SaleTillName = result.Sale.SaleRecord.fldSaleComputerName;
        SaleDateTime = result.Sale.SaleRecord.fldSaleDateTime;

        PaymentProcess = paymentProcessValue;

        ProductPLU = resultLine.SaleLine.ProductPLU;

        IsRefund = resultLine.SaleLine.IsRefund;
        Taxable = resultLine.SaleLine.Taxable;
        WeightBased = resultLine.SaleLine.WeightBased;
        IsGiftCardSale = resultLine.SaleLine.IsGiftCardSale;
        IsSurcharge = resultLine.SaleLine.IsSurcharge;
        IsDiscountable = resultLine.SaleLine.IsDiscountable;
        IsCashRounding = false;
        IsOverUnder = false;

        UndiscountedTotal = resultLine.UndiscountedTotal;
        DiscountedTotal = resultLine.DiscountedTotal;

        Shift = result.Shift;
        ShiftPayments = result.ShiftPayments;

        Sale = result.Sale.SaleRecord;
        SaleLine = resultLine.SaleLine.SaleProduct;
        Payment = resultLine.SalePayment?.PaymentTransaction;
      }

      /// <summary>
      /// A cash-rounding row is always attributed to the Cash process, is non-taxable, and uses the
      /// amount for both totals with a zero second component; a negative amount marks it as a
      /// refund.
      /// </summary>
      public AggregatedSaleLineData(PaymentMatch result, decimal amount)
      {
        CustomerID = result.Sale.SaleRecord.fldCustomerID;
        SaleID = result.Sale.SaleID;

        SaleTillName = result.Sale.SaleRecord.fldSaleComputerName;
        SaleDateTime = result.Sale.SaleRecord.fldSaleDateTime;

        PaymentProcess = XeroConfigSettings.XeroPaymentProcess.Cash;
        ProductPLU = String.Empty;

        IsRefund = amount < 0;
        Taxable = false;
        WeightBased = false;
        IsGiftCardSale = false;
        IsSurcharge = false;
        IsDiscountable = false;
        IsCashRounding = true;
        IsOverUnder = false;

        UndiscountedTotal = new Money(amount, 0M, amount);
        DiscountedTotal = new Money(amount, 0M, amount);

        Shift = result.Shift;
        ShiftPayments = result.ShiftPayments;

        Sale = result.Sale.SaleRecord;
        SaleLine = null;
        Payment = null;
      }

      /// <summary>
      /// An over/under row has no sale, so SaleID is -1. Its till name and date come from the shift
      /// and feed the grouping key, and its process is always OverUnder.
      /// </summary>
      public AggregatedSaleLineData(long customerIdValue, DbPcsSaleShift shiftValue, List<DbPcsSaleShiftPayment> shiftPaymentsValue, decimal amount)
      {
        CustomerID = customerIdValue;
        SaleID = -1;

        SaleTillName = shiftValue.fldSalesShiftComputerName;
        SaleDateTime = shiftValue.fldSalesShiftOpenDate;

        PaymentProcess = XeroConfigSettings.XeroPaymentProcess.OverUnder;
        ProductPLU = String.Empty;

        IsRefund = amount < 0;
        Taxable = false;
        WeightBased = false;
        IsGiftCardSale = false;
        IsSurcharge = false;
        IsDiscountable = false;
        IsCashRounding = false;
        IsOverUnder = true;

        UndiscountedTotal = new Money(amount, 0M, amount);
        DiscountedTotal = new Money(amount, 0M, amount);

        Shift = shiftValue;
        ShiftPayments = shiftPaymentsValue;

        Sale = null;
        SaleLine = null;
        Payment = null;
      }

      public override string ToString()
      {
        return $"Undisc={UndiscountedTotal}, Disc={DiscountedTotal}";
      }
    }

    /// <summary>
    /// One result document before conversion to Xero types; CustomerID picks the contact and the
    /// sign of InvoiceLines decides between invoice and credit note.
    /// </summary>
    public class ResultInvoice
    {
      public ResultInvoice(long customerIdValue, string descriptionValue, DateTime invoiceDateValue)
      {
        CustomerID = customerIdValue;
        Description = descriptionValue;
        InvoiceDate = invoiceDateValue;
      }

      public long CustomerID { get; }
      public string Description { get; }
      public DateTime InvoiceDate { get; }

      public List<ResultInvoiceItem> InvoiceLines { get; } = new List<ResultInvoiceItem>();
      public List<ResultInvoicePayment> PaymentLines { get; } = new List<ResultInvoicePayment>();

      public List<DbPcsSale> Sales { get; } = new List<DbPcsSale>();

      public List<DbPcsSaleShift> Shifts { get; } = new List<DbPcsSaleShift>();
      public List<DbPcsSaleShiftPayment> ShiftPayments { get; } = new List<DbPcsSaleShiftPayment>();

      public override string ToString()
      {
        return $"{Description}: {InvoiceLines.Count} lines, {PaymentLines.Count} payments: PaymentLines=({String.Join("),(", PaymentLines)})";
      }
    }

    public class ResultInvoiceItem
    {
      public ResultInvoiceItem(string descriptionValue, string accountCodeValue, string taxCodeValue, Money totalValue)
      {
        Description = descriptionValue;
        AccountCode = accountCodeValue;
        TaxCode = taxCodeValue;
        Total = totalValue;
      }

      public string Description { get; }
      public string AccountCode { get; }
      public string TaxCode { get; }
      /// <summary>
      /// Total can be set so GenerateInvoices can add the rounding remainder to the first line.
      /// </summary>
      public Money Total { get; set; }

      public override string ToString()
      {
        return $"{Description}: Acct={AccountCode}, Tax={TaxCode}, Total={Total:C2}";
      }
    }

    public class ResultInvoicePayment
    {
      public ResultInvoicePayment(string descriptionValue, string accountCodeValue, decimal totalValue)
      {
        Description = descriptionValue;
        AccountCode = accountCodeValue;
        Total = totalValue;
      }

      public string Description { get; }
      public string AccountCode { get; }
      /// <summary>
      /// Total is only read; GenerateInvoices replaces the whole object when it needs to change
      /// this amount.
      /// </summary>
      public decimal Total { get; }

      public override string ToString()
      {
        return $"{Description}: Acct={AccountCode}, Total={Total:C2}";
      }
    }

    #region Xero Property Helpers.

    /// <summary>
    /// Each line has quantity one and uses the inclusive amount for both line and unit amount,
    /// which fits the Inclusive line-amount type set on both document types. Tax is taken from the
    /// Money value's Tax component.
    /// </summary>
    private LineItem CreateXeroLine(string description, Money total, string accountCode, string taxType)
    {
      var xeroLine = new LineItem()
      {
        ItemCode = null,
        AccountCode = accountCode,
        TaxType = taxType,
        Description = description,
        Quantity = Decimal.One,
        LineAmount = total.IncTax,
        UnitAmount = total.IncTax,
        TaxAmount = total.Tax,
        Tracking = new List<LineItemTracking>()
      };

      if (XeroTracking1 != null) xeroLine.Tracking.Add(XeroTracking1);
      if (XeroTracking2 != null) xeroLine.Tracking.Add(XeroTracking2);

      return xeroLine;
    }

    /// <summary>
    /// This links the payment to an invoice; the overload below does the same for a credit note,
    /// and both use the receivable payment type with the amount already made positive.
    /// </summary>
    private Payment CreateXeroPayment(decimal amount, Account account, string reference, DateTime paymentDate, Invoice invoice)
    {
      return new Payment
      {
        PaymentType = Payment.PaymentTypeEnum.ACCRECPAYMENT,
        Account = account,
        Reference = reference,
        Status = Payment.StatusEnum.AUTHORISED,
        Date = paymentDate,
        Amount = amount,
        Invoice = invoice
      };
    }
    
    private Payment CreateXeroPayment(decimal amount, Account account, string reference, DateTime paymentDate, CreditNote creditNote)
    {
      return new Payment
      {
        PaymentType = Payment.PaymentTypeEnum.ACCRECPAYMENT,
        Account = account,
        Reference = reference,
        Status = Payment.StatusEnum.AUTHORISED,
        Date = paymentDate,
        Amount = amount,
        CreditNote = creditNote
      };
    }

    #endregion

    #region Helper methods for Sales Processing

    #region Double Safe Rounding

    //  https://en.wikipedia.org/wiki/Rounding#Rounding_half_to_even
    private static decimal RoundMoneyToWholeCents(decimal value)
    {
      // Half-to-even at two places: 0.125 becomes 0.12 and 0.135 becomes 0.14, so midpoint values
      // do not all round the same way.
      return Math.Round(value, 2, MidpointRounding.ToEven);
    }

    #endregion

    #region Get Data From Structures

    /// <summary>
    /// Maps a match line's payment to a process. A line with no payment gives Unknown, and process
    /// names are compared after upper-casing. EFT and EFT_MOTO split further by whether the receipt
    /// text contains either of two card-scheme markers and whether the line is a surcharge. Any
    /// unrecognised name maps to Cash.
    /// </summary>
    private static XeroConfigSettings.XeroPaymentProcess GetPaymentProcess(PaymentMatchLine resultLine)
    {
      if (resultLine.SalePayment != null)
      {
        var paymentReceipt = resultLine.SalePayment.PaymentTransaction.TransactonReceipt?.ToUpper();
        // The receipt is upper-cased before the marker search, so the match ignores case.
        var paymentIsAmex = resultLine.SalePayment.PaymentTransaction.TransactonReceipt != null
                            && (resultLine.SalePayment.PaymentTransaction.TransactonReceipt.ToUpper().Contains("AMEX")
                                || resultLine.SalePayment.PaymentTransaction.TransactonReceipt.ToUpper().Contains("AMERICAN EXPRESS"));

        switch (resultLine.SalePayment.PaymentType.fldPaymentProcess.ToUpper())
        {
          case "CASH":        
            return XeroConfigSettings.XeroPaymentProcess.Cash;
            
          case "EFT":
            if (paymentReceipt != null && paymentIsAmex)
            {
              return (resultLine.SaleLine.IsSurcharge)
                ? XeroConfigSettings.XeroPaymentProcess.EftAmexSurcharge
                : XeroConfigSettings.XeroPaymentProcess.EftAmex;
            }

            return (resultLine.SaleLine.IsSurcharge)
              ? XeroConfigSettings.XeroPaymentProcess.EftSurcharge
              : XeroConfigSettings.XeroPaymentProcess.Eft;
            
          case "EFT_MOTO":
            if (paymentReceipt != null && paymentIsAmex)
            {
              return (resultLine.SaleLine.IsSurcharge)
                ? XeroConfigSettings.XeroPaymentProcess.EftMotoAmexSurcharge
                : XeroConfigSettings.XeroPaymentProcess.EftMotoAmex;
            }

            return (resultLine.SaleLine.IsSurcharge)
              ? XeroConfigSettings.XeroPaymentProcess.EftMotoSurcharge
              : XeroConfigSettings.XeroPaymentProcess.EftMoto;
            
          case "CHEQUE":
            return XeroConfigSettings.XeroPaymentProcess.Cheque;
            
          case "ACCOUNT":
            return XeroConfigSettings.XeroPaymentProcess.Account;
            
          case "VOUCHER":
            return XeroConfigSettings.XeroPaymentProcess.Voucher;
            
          case "GIFT CARD":
            return XeroConfigSettings.XeroPaymentProcess.GiftCard;
            
          case "LOYALTY APP":
            return XeroConfigSettings.XeroPaymentProcess.LoyaltyApp;
            
          case "VALTATIA LOYALTY":
            return XeroConfigSettings.XeroPaymentProcess.ValtatiaLoyalty;
            
          default:
            return XeroConfigSettings.XeroPaymentProcess.Cash;
        }
      }

      return XeroConfigSettings.XeroPaymentProcess.Unknown;
    }

    #endregion

    #endregion

    #endregion
  }
}
