using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.SMSOrders.Data;

namespace Valtatia.SMSOrders
{
    /// <summary>
    /// Turns incoming SMSOrder data into the SMS table rows and saves an order with its lines and
    /// delivery in the caller's transaction.
    /// </summary>
    internal static class Database
    {
        public static DbSmsOrder CreateOrder(SMSOrder soOrder, int intEmployeeID, int intLocationID)
        {
            var dsoOrder = new DbSmsOrder
            {
                EmployeeID = intEmployeeID,
                OrdersLocationID = soOrder.OrderLocationID ?? intLocationID,
                OrderNo = soOrder.InvoiceNumber
            };
            UpdateOrder(soOrder, dsoOrder);
            return dsoOrder;
        }

        public static void UpdateOrder(SMSOrder soOrder, DbSmsOrder dsoOrder)
        {
            dsoOrder.EmployeeID = soOrder.EmployeeID > 0 ? soOrder.EmployeeID : dsoOrder.EmployeeID;
            dsoOrder.CompanyID = soOrder.CustomerID;
            dsoOrder.SalesRepID = soOrder.SalesRepID;
            dsoOrder.OrderedDate = soOrder.OrderDate;
            dsoOrder.OrderCheckoutDate = soOrder.DespatchDate;
            dsoOrder.OrderPurchaseOrderNo = soOrder.OrderNumber;
            dsoOrder.OrderNote = soOrder.OrderNote;
            dsoOrder.OrderInstructions = soOrder.DeliveryInstructions;
            dsoOrder.OrderSource = soOrder.OrderSource;
            dsoOrder.OrderCreatedSource = soOrder.OrderCreationSource;
            dsoOrder.OrderInactive = !soOrder.Active;
            dsoOrder.OrderPickup = soOrder.IsPickup;
            dsoOrder.OrderDelivery = soOrder.DeliveryDetails != null;
            dsoOrder.FreightCompanyID = soOrder.FreightCompanyID;
            dsoOrder.ExternalOrderID = soOrder.ExternalOrderID;
            dsoOrder.PickUpLocation = soOrder.PickUpLocation;
            dsoOrder.OrderPOReceiveConfirmed = soOrder.OrderPOReceiveConfirmed;
            dsoOrder.OrderUpdatedDate = DateTime.Now;
            if (soOrder.OrderLocationID.HasValue)
                dsoOrder.OrdersLocationID = soOrder.OrderLocationID;
        }

        public static DbSmsOrderDelivery CreateOrderDelivery(SMSOrderDelivery sodDelivery)
        {
            var dodDelivery = new DbSmsOrderDelivery();
            dodDelivery.SetFrom(sodDelivery);
            return dodDelivery;
        }

        public static void UpdateOrderDelivery(DbSmsOrderDelivery dodDelivery, SMSOrderDelivery sodDelivery)
        {
            dodDelivery.SetFrom(sodDelivery);
        }

        public static DbSmsOrderDetail CreateOrderItem(SMSOrderItem soiItem, string strUom, bool blnWeightBased, decimal decCost)
        {
            var dodDetail = new DbSmsOrderDetail
            {
                ProductID = soiItem.ProductID,
                OrderItemWeightBased = soiItem.WeightBased ?? blnWeightBased,
                OrderItemCost = decCost,
                ItemQuantityOriginal = soiItem.Qty,
                OrderDetailsID = soiItem.OrderDetailsID
            };
            SetItem(soiItem, strUom, dodDetail);
            return dodDetail;
        }

        /// <summary>
        /// Updates the stored line of the item's product; false when the order has no such line.
        /// </summary>
        public static bool UpdateOrderItem(SMSOrderItem soiItem, List<DbSmsOrderDetail> lstDetails)
        {
            DbSmsOrderDetail dodDetail = lstDetails.FirstOrDefault(d => d.ProductID == soiItem.ProductID);
            if (dodDetail == null)
                return false;
            SetItem(soiItem, soiItem.ItemType ?? dodDetail.OrderItemType, dodDetail);
            return true;
        }

        private static void SetItem(SMSOrderItem soiItem, string strUom, DbSmsOrderDetail dodDetail)
        {
            dodDetail.OrderItemType = strUom;
            dodDetail.ItemQuantity = soiItem.Qty;
            dodDetail.ItemUnitPrice = soiItem.PriceExTax;
            dodDetail.OrderItemNote = soiItem.ItemNotes;
            dodDetail.PriceChangeReason = soiItem.PriceChangeReason;
            dodDetail.OrdersDetailProductTax = soiItem.Taxable;
            dodDetail.ExternalOrderLineID = soiItem.ExternalOrderLineID;
            dodDetail.OrdersDetailOnlineLineID = long.TryParse(soiItem.OrdersDetailOnlineLineID, out long lngLineID) ? lngLineID : (long?)null;
            dodDetail.OrdersDetailMetaData = soiItem.MetaData?.ToString();
        }

        /// <summary>
        /// Saves the order first so that it has its ID, numbers a new order from the invoice prefix
        /// when it came without a number, then saves its lines and delivery under that ID.
        /// </summary>
        public static void SaveOrder(DbSmsOrder dsoOrder, List<DbSmsOrderDetail> lstDetails, DbSmsOrderDelivery dodDelivery, string strInvoiceNoPrefix, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            dsoOrder.Save(scConnection, stTransaction);
            if (string.IsNullOrEmpty(dsoOrder.OrderNo))
            {
                dsoOrder.OrderNo = strInvoiceNoPrefix + dsoOrder.OrderID;
                dsoOrder.Save(scConnection, stTransaction);
            }
            foreach (DbSmsOrderDetail dodDetail in lstDetails)
            {
                dodDetail.OrderID = dsoOrder.OrderID;
                dodDetail.Save(scConnection, stTransaction);
            }
            if (dodDelivery != null)
            {
                dodDelivery.OrderID = dsoOrder.OrderID;
                dodDelivery.Save(scConnection, stTransaction);
            }
        }

        public static async Task SaveOrderAsync(DbSmsOrder dsoOrder, List<DbSmsOrderDetail> lstDetails, DbSmsOrderDelivery dodDelivery, string strInvoiceNoPrefix, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            await dsoOrder.SaveAsync(scConnection, stTransaction);
            if (string.IsNullOrEmpty(dsoOrder.OrderNo))
            {
                dsoOrder.OrderNo = strInvoiceNoPrefix + dsoOrder.OrderID;
                await dsoOrder.SaveAsync(scConnection, stTransaction);
            }
            foreach (DbSmsOrderDetail dodDetail in lstDetails)
            {
                dodDetail.OrderID = dsoOrder.OrderID;
                await dodDetail.SaveAsync(scConnection, stTransaction);
            }
            if (dodDelivery != null)
            {
                dodDelivery.OrderID = dsoOrder.OrderID;
                await dodDelivery.SaveAsync(scConnection, stTransaction);
            }
        }
    }
}
