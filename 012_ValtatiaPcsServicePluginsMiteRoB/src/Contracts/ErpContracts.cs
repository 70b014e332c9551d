namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    public class PurchaseOrders { }
    public class PurchaseOrder { }
    public class PurchaseOrderLinesRoot { }
    public class PurchaseOrderLine { }
    public class RetailReceivingLine { }
    public class PatchRetailReceivingLine { }
    public class CreateRetailReceivingLineOverReceipt { }
    public class RetailReceivingResponse { }
    public class RetailReceivingLineResponse { }
}
