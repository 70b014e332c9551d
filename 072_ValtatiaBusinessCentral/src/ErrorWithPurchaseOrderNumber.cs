/*
 * FluentResults error that also carries a purchase order number, which the notification service
 * writes after the message as " PO <number>".
 */
using FluentResults;

namespace Valtatia.BusinessCentral
{
    public class ErrorWithPurchaseOrderNumber : Error
    {
        /// <summary>
        /// Starts as an empty string, so the property is not null before assignment.
        /// </summary>
        private string _PurchaseOrderNumber = "";

        public ErrorWithPurchaseOrderNumber(string strErrorMessage, string strPurchaseOrder)
        {
            Message = strErrorMessage;
            PurchaseOrderNumber = strPurchaseOrder;
        }

        public string PurchaseOrderNumber
        {
            get { return _PurchaseOrderNumber; }
            set { _PurchaseOrderNumber = value; }
        }
    }
}
