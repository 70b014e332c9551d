/*
 * Exception types report SMS order imports that failed, and each one carries the order that
 * failed. The base type stores the order. Subclasses cover an unknown customer, products that
 * could not be resolved, and a payload that was already processed. The products exception builds
 * its message from one of two lists, either plain order items or failed items with their reasons,
 * and keeps only the list it was given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtatia.SMSOrders.Data;

namespace Valtatia.SMSOrders
{
    public class SMSImportException : Exception
    {
        private SMSOrder _Order;
        public SMSOrder Order
        {
            get { return _Order; }
        }

        public SMSImportException(String strMessage, SMSOrder soOrder) : base(strMessage)
        {
            _Order = soOrder;
        }

        public SMSImportException(String strMessage, SMSOrder soOrder, Exception innerException) : base(strMessage, innerException)
        {
            _Order = soOrder;
        }
    }
    public class SMSImportCustomerNotFoundException : SMSImportException
    {
        public SMSImportCustomerNotFoundException(SMSOrder soOrder) : base("Customer ID not found: " + soOrder.CustomerID, soOrder) 
        {
        }
    }
    public class SMSImportProductsNotFoundException : SMSImportException
    {
        private List<SMSOrderItem> m_lstItems ;
        private List<Data.SMSOrderFailedItem> m_lstFailedItems;
        
        public List<SMSOrderItem> OrderItems
        {
            get { return m_lstItems ; }
        }

        public List<Data.SMSOrderFailedItem> FailedItems
        {
            get { return m_lstFailedItems; }
        }

        /// <summary>
        /// Only OrderItems is set here, so FailedItems stays null. The other constructor does the
        /// reverse.
        /// </summary>
        public SMSImportProductsNotFoundException(SMSOrder soOrder, List<SMSOrderItem> lstItems) : base(CompileErrorString(lstItems), soOrder)  
        {
            m_lstItems = lstItems;
        }

        public SMSImportProductsNotFoundException(SMSOrder soOrder, List<Data.SMSOrderFailedItem> lstFailedItems) : base(CompileErrorString(lstFailedItems), soOrder)
        {
            m_lstFailedItems = lstFailedItems;
        }

        /// <summary>
        /// An empty ProductCode is replaced by the numeric id. For example, items with code "A" and
        /// with an empty code and ProductID 7 give "Products not found: A, ID:7".
        /// </summary>
        private static String CompileErrorString(List<SMSOrderItem> lstItems)
        {
            List<String> lstCodes = new List<string>();

            foreach (SMSOrderItem oItem in lstItems)
            {
                if (string.IsNullOrEmpty(oItem.ProductCode))
                {
                    lstCodes.Add("ID:" + oItem.ProductID);
                }
                else {
                    lstCodes.Add(oItem.ProductCode);
                }
            }

            // The plural heading is used only for two or more codes, so an empty list yields
            // "Product not found: " with nothing after it.
            if (lstCodes.Count > 1)
            {
                return "Products not found: " + String.Join(", ", lstCodes.ToArray());
            }
            else
            {
                return "Product not found: " + String.Join(", ", lstCodes.ToArray());
            }

        }

        private static string CompileErrorString(List<Data.SMSOrderFailedItem> lstItems)
        {
            List<string> lstFailedItems = new List<string>();

            // A ProductID of zero or less and an empty code each print as N/A. For example, a line
            // with only code "X" gives "(ID:N/A,Code:X): " followed by its reason.
            foreach (var failedItem in lstItems)
            {
                // Create identification string for the product
                string productIdentifier = "(ID:" +
                    (failedItem.OrderLine.ProductID > 0 ? failedItem.OrderLine.ProductID.ToString() : "N/A") +
                    ",Code:" +
                    (!string.IsNullOrEmpty(failedItem.OrderLine.ProductCode) ? failedItem.OrderLine.ProductCode : "N/A") +
                    ")";

                // Add the failed item with its failure reason on a new line
                lstFailedItems.Add($"{productIdentifier}: {failedItem.FailureReason}");
            }

            // Each entry goes on its own CRLF-separated line under the heading. Zero or one entry
            // takes the singular heading.
            if (lstFailedItems.Count > 1)
            {
                return "Products not found:\r\n" + String.Join("\r\n", lstFailedItems.ToArray());
            }
            else
            {
                return "Product not found:\r\n" + String.Join("\r\n", lstFailedItems.ToArray());
            }
        }

    }
    public class SMSImportPayloadAlreadyProcessedException : SMSImportException
    {
        public SMSImportPayloadAlreadyProcessedException(SMSOrder soOrder) : base("Payload already processed.", soOrder) { }
    }
}
