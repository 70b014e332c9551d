using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using FluentResults;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    // The ERP API's OData pages as the plug-in reads and writes them: lists come under "value" and
    // fields carry the page field names (Document_No, Line_No ...), as the plug-in's filters and
    // RetailReceivingHeader name them. What the plug-in works out itself (company, checks) is not
    // sent or read.

    /// <summary>
    /// The purchase orders page (purchaseOrderValtatia).
    /// </summary>
    public class PurchaseOrders
    {
        [JsonPropertyName("value")]
        public List<PurchaseOrder> PurchaseOrderList { get; set; } = new List<PurchaseOrder>();
    }

    public class PurchaseOrder
    {
        [JsonPropertyName("No")]
        public string PurchaseOrderNumber { get; set; }

        [JsonPropertyName("Location_Code")]
        public string LocationCode { get; set; }

        [JsonPropertyName("Order_Date")]
        public DateTime? CreatedOnDate { get; set; }

        [JsonPropertyName("Due_Date")]
        public DateTime? DeliveryDate { get; set; }

        [JsonIgnore]
        public DbSmsCompany Company { get; set; }

        [JsonIgnore]
        public PurchaseOrderLinesRoot PurchaseOrderLinesRoot { get; set; }

        /// <summary>
        /// False when its downloaded lines failed their checks as a whole.
        /// </summary>
        public bool IsValid() => PurchaseOrderLinesRoot?.ValidationResult?.IsFailed != true;
    }

    /// <summary>
    /// The purchase order lines page (PurchaseOrderLinesValtatia) for one order.
    /// </summary>
    public class PurchaseOrderLinesRoot
    {
        [JsonPropertyName("value")]
        public List<PurchaseOrderLine> PurchaseOrderLines { get; set; } = new List<PurchaseOrderLine>();

        [JsonIgnore]
        public Result ValidationResult { get; set; }
    }

    public class PurchaseOrderLine
    {
        /// <summary>
        /// The ERP item number (SMS products keep it as IntegrationSystemProductID).
        /// </summary>
        [JsonPropertyName("No")]
        public string BusinessCentralID { get; set; }

        [JsonPropertyName("Line_No")]
        public int LineNo { get; set; }

        [JsonPropertyName("Quantity")]
        public decimal Quantity { get; set; }

        [JsonPropertyName("Unit_of_Measure_Code")]
        public string UnitOfMeasure { get; set; }

        /// <summary>
        /// The SMS product code when the ERP line carries one.
        /// </summary>
        public string ProductCode { get; set; }

        [JsonIgnore]
        public List<Result> ValidationResults { get; } = new List<Result>();

        [JsonIgnore]
        public List<Result> DuplicateResults { get; } = new List<Result>();
    }

    /// <summary>
    /// The retail receiving headers page, looked up by the purchase order's reference.
    /// </summary>
    public class RetailReceivingResponse
    {
        [JsonPropertyName("value")]
        public List<RetailReceivingHeader> RetailReceivingDocuments { get; set; }
    }

    /// <summary>
    /// The retail receiving lines page for one receiving document.
    /// </summary>
    public class RetailReceivingLineResponse
    {
        [JsonPropertyName("value")]
        public List<RetailReceivingLine> RetailReceivingLines { get; set; }
    }

    public class RetailReceivingLine
    {
        [JsonPropertyName("Document_No")]
        public string DocumentNo { get; set; }

        [JsonPropertyName("Line_No")]
        public int LineNo { get; set; }

        [JsonPropertyName("No")]
        public string ItemNo { get; set; }

        [JsonPropertyName("Quantity")]
        public decimal OrderedQty { get; set; }

        /// <summary>
        /// The purchase order the receiving line answers.
        /// </summary>
        [JsonPropertyName("ASN_Purchase_Order_No")]
        public string AsnPurchaseOrderNo { get; set; }

        [JsonIgnore]
        public List<Result> DuplicateResults { get; } = new List<Result>();
    }

    /// <summary>
    /// A receiving line quantity to write back (PATCH to the line's Uri).
    /// </summary>
    public class PatchRetailReceivingLine : IRetailReceivingLine
    {
        [JsonPropertyName("Document_No")]
        public string DocumentNo { get; set; }

        [JsonPropertyName("Line_No")]
        public string LineNo { get; set; }

        [JsonPropertyName("No")]
        public string ItemNumber { get; set; }

        [JsonPropertyName("Quantity")]
        public decimal Quantity { get; set; }

        [JsonIgnore]
        public int OrderID { get; set; }

        [JsonIgnore]
        public Uri Uri { get; set; }
    }

    /// <summary>
    /// An over-receipt line to add (POST to the lines page).
    /// </summary>
    public class CreateRetailReceivingLineOverReceipt : IRetailReceivingLine
    {
        [JsonPropertyName("Document_No")]
        public string DocumentNo { get; set; }

        [JsonPropertyName("Line_No")]
        public string LineNo { get; set; }

        [JsonPropertyName("No")]
        public string ItemNumber { get; set; }

        [JsonPropertyName("Over_Receipt_Code")]
        public string OverReceiptCode { get; set; }

        [JsonPropertyName("Over_Receipt_Quantity")]
        public decimal OverReceiptQty { get; set; }

        [JsonIgnore]
        public int OrderID { get; set; }

        [JsonIgnore]
        public Uri Uri { get; set; }
    }
}
