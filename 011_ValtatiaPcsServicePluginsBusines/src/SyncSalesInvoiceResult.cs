
/*
 * Holds small result pairs for the invoice and inventory syncs. Each class carries one outgoing
 * create request next to the local order or order detail row it was built from, so the caller can
 * tie a request back to its source row. None of them has a constructor, so both properties stay
 * null until a caller sets them. The sales types pair requests with the Sms order tables, and the
 * purchase types pair them with the Pcs order tables.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class SyncSalesInvoiceResult
    {
        public CreateSalesInvoiceRequest SalesInvoiceCreateRequest
        {
            get { return _SalesInvoiceCreateRequest; }
            set { _SalesInvoiceCreateRequest = value; }
        }
        public DbSmsOrders OrderRow
        {
            get { return _OrderRow; }
            set { _OrderRow = value; }
        }

        private CreateSalesInvoiceRequest _SalesInvoiceCreateRequest;
        private DbSmsOrders _OrderRow;
    }
    /// <summary>
    /// This is the line-level counterpart of SyncSalesInvoiceResult. Its property keeps the name
    /// SalesInvoiceCreateRequest, but it holds a line request.
    /// </summary>
    public class SyncSalesInvoiceLineResult
    {
        public CreateSalesInvoiceLineRequest SalesInvoiceCreateRequest
        {
            get { return _SalesInvoiceCreateRequest; }
            set { _SalesInvoiceCreateRequest = value; }
        }
        public DbSmsOrdersDetails OrderDetailsRow
        {
            get { return _OrderDetailsRow; }
            set { _OrderDetailsRow = value; }
        }
        private CreateSalesInvoiceLineRequest _SalesInvoiceCreateRequest;
        private DbSmsOrdersDetails _OrderDetailsRow;
    }
    public class SyncPurchaseInvoiceResult
    {
        public CreatePurchaseInvoiceRequest PurchaseInvoiceRequest
        {
            get { return _PurchaseInvoiceRequest; }
            set { _PurchaseInvoiceRequest = value; }
        }
        public DbPcsOrder OrderRow
        {
            get { return _OrderRow; }
            set { _OrderRow = value; }
        }
        private CreatePurchaseInvoiceRequest _PurchaseInvoiceRequest;
        private DbPcsOrder _OrderRow;
    }
    /// <summary>
    /// This is the line-level counterpart of SyncPurchaseInvoiceResult, holding one request per
    /// purchase order detail row.
    /// </summary>
    public class SyncPurchaseInvoiceLineResult
    {
        public CreatePurchaseInvoiceLineRequest PurchaseInvoiceLineCreateRequest
        {
            get { return _PurchaseInvoiceLineCreateRequest; }
            set { _PurchaseInvoiceLineCreateRequest = value; }
        }
        public DbPcsOrderDetail OrderDetailsRow
        {
            get { return _OrderDetailsRow; }
            set { _OrderDetailsRow = value; }
        }
        private CreatePurchaseInvoiceLineRequest _PurchaseInvoiceLineCreateRequest;
        private DbPcsOrderDetail _OrderDetailsRow;
    }
    /// <summary>
    /// Reuses the purchase invoice line request type, but pairs it with a sales order row rather
    /// than a purchase row.
    /// </summary>
    public class SyncInventoryUpdateResult
    {
        public CreatePurchaseInvoiceLineRequest PurchaseInventoryUpdateCreateRequest
        {
            get { return _PurchaseInventoryUpdateCreateRequest; }
            set { _PurchaseInventoryUpdateCreateRequest = value; }
        }
        public DbSmsOrders OrderRow
        {
            get { return _OrderRow; }
            set { _OrderRow = value; }
        }

        private CreatePurchaseInvoiceLineRequest _PurchaseInventoryUpdateCreateRequest;
        private DbSmsOrders _OrderRow;

    }
}
