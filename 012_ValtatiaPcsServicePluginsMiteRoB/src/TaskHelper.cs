/*
 * For each purchase order in the header collection, builds a pair of the order number and a
 * request URI. The URI's path joins the task's environment with a company-specific lines template,
 * and its query filters on that order's number and on the literal 'Order'. An empty order list
 * yields an empty list.
 */
using System;
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    public class TaskHelper
    {
        public TaskHelper()
        {
        }

        public static List<(string Key, Uri Value)> GetPurchaseOrderLineGetUris(string strPurchaseOrderLinesTemplate, string strPurchaseOrderLineQuery, TaskData tdTaskData, PurchaseOrders bcpoPurchaseOrderHeader)
        {
            List<(string, Uri)> list = new List<(string, Uri)>();
            foreach (PurchaseOrder purchaseOrder in bcpoPurchaseOrderHeader.PurchaseOrderList)
            {
                // The whole filter text, quotes included, is escaped before it enters the query
                // template, while the second filter value is inserted unescaped.
                string dataString = Uri.EscapeDataString(string.Format("eq '{0}'", purchaseOrder.PurchaseOrderNumber));
                string text = "eq 'Order'";
                // The task data's port overrides any port carried by BaseUri. Environment and the
                // filled template are joined with a backslash, and the escaped company id fills
                // the template.
                list.Add(ValueTuple.Create(purchaseOrder.PurchaseOrderNumber, new UriBuilder(tdTaskData.BaseUri)
                {
                    Port = tdTaskData.Port,
                    Path = string.Format("{0}\\{1}", tdTaskData.Environment, string.Format(strPurchaseOrderLinesTemplate, Uri.EscapeDataString(tdTaskData.CompanyId))),
                    Query = string.Format(strPurchaseOrderLineQuery, dataString, text)
                }.Uri));
            }
            return list;
        }
    }
}
