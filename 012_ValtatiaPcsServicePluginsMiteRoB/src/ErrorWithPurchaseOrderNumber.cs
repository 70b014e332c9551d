/*
 * Extends a FluentResults error so its message also carries the related purchase order number,
 * which the constructor sets and the property exposes.
 */
namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{

    public class ErrorWithPurchaseOrderNumber : FluentResults.Error
    {
        private string _PurchaseOrderNumber;

        public ErrorWithPurchaseOrderNumber(string strErrorMessage, string strPurchaseOrder)
        {
            // The base parameterless constructor runs first, so the inherited Message is assigned
            // here instead.
            this.Message = strErrorMessage;
            this.PurchaseOrderNumber = strPurchaseOrder;
        }

        public string PurchaseOrderNumber
        {
            get { return _PurchaseOrderNumber; }
            set { _PurchaseOrderNumber = value; }
        }
    }
}
