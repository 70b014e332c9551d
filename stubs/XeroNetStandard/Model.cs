// Stand-in for the accounting API client's model (Xero.NetStandard.OAuth2.Model.Accounting): the
// documents, lines, payments and look-ups the POS sales upload sends and reads, with the API's JSON
// names (PascalCase, enumerations by name).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Xero.NetStandard.OAuth2.Model.Accounting
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum LineAmountTypes { Exclusive, Inclusive, NoTax }

    public class ValidationError
    {
        public string Message { get; set; }
    }

    public class Contact
    {
        public Guid? ContactID { get; set; }
        public string Name { get; set; }
        public string AccountNumber { get; set; }
    }

    public class Account
    {
        public Guid? AccountID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public bool? EnablePaymentsToAccount { get; set; }
    }

    public class TrackingOption
    {
        public Guid? TrackingOptionID { get; set; }
        public string Name { get; set; }
    }

    public class TrackingCategory
    {
        public Guid? TrackingCategoryID { get; set; }
        public string Name { get; set; }
        public List<TrackingOption> Options { get; set; }
    }

    public class LineItemTracking
    {
        public Guid? TrackingCategoryID { get; set; }
        public Guid? TrackingOptionID { get; set; }
        public string Name { get; set; }
        public string Option { get; set; }
    }

    public class LineItem
    {
        public string ItemCode { get; set; }
        public string Description { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? UnitAmount { get; set; }
        public string AccountCode { get; set; }
        public string TaxType { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? LineAmount { get; set; }
        public List<LineItemTracking> Tracking { get; set; }
    }

    public class Invoice
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TypeEnum { ACCPAY, ACCREC }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum StatusEnum { DRAFT, SUBMITTED, AUTHORISED, PAID, VOIDED, DELETED }

        public Guid? InvoiceID { get; set; }
        public TypeEnum? Type { get; set; }
        public Contact Contact { get; set; }
        public List<LineItem> LineItems { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? DueDate { get; set; }
        public LineAmountTypes? LineAmountTypes { get; set; }
        public string InvoiceNumber { get; set; }
        public StatusEnum? Status { get; set; }
        public List<ValidationError> ValidationErrors { get; set; }
    }

    public class CreditNote
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TypeEnum { ACCPAYCREDIT, ACCRECCREDIT }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum StatusEnum { DRAFT, SUBMITTED, AUTHORISED, PAID, VOIDED, DELETED }

        public Guid? CreditNoteID { get; set; }
        public TypeEnum? Type { get; set; }
        public Contact Contact { get; set; }
        public List<LineItem> LineItems { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? DueDate { get; set; }
        public LineAmountTypes? LineAmountTypes { get; set; }
        public string CreditNoteNumber { get; set; }
        public StatusEnum? Status { get; set; }
        public List<ValidationError> ValidationErrors { get; set; }
    }

    public class Payment
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum PaymentTypeEnum { ACCRECPAYMENT, ACCPAYPAYMENT, ARCREDITPAYMENT, APCREDITPAYMENT }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum StatusEnum { AUTHORISED, DELETED }

        public Guid? PaymentID { get; set; }
        public Invoice Invoice { get; set; }
        public CreditNote CreditNote { get; set; }
        public Account Account { get; set; }
        public string InvoiceNumber { get; set; }
        public string CreditNoteNumber { get; set; }
        public DateTime? Date { get; set; }
        public decimal? Amount { get; set; }
        public string Reference { get; set; }
        public StatusEnum? Status { get; set; }
        public PaymentTypeEnum? PaymentType { get; set; }
        public List<ValidationError> ValidationErrors { get; set; }
    }

    public class Invoices
    {
        [JsonProperty("Invoices")]
        public List<Invoice> _Invoices { get; set; }
    }

    public class CreditNotes
    {
        [JsonProperty("CreditNotes")]
        public List<CreditNote> _CreditNotes { get; set; }
    }

    public class Payments
    {
        [JsonProperty("Payments")]
        public List<Payment> _Payments { get; set; }
    }

    public class Contacts
    {
        [JsonProperty("Contacts")]
        public List<Contact> _Contacts { get; set; }
    }

    public class Accounts
    {
        [JsonProperty("Accounts")]
        public List<Account> _Accounts { get; set; }
    }

    public class TrackingCategories
    {
        [JsonProperty("TrackingCategories")]
        public List<TrackingCategory> _TrackingCategories { get; set; }
    }
}
