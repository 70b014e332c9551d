/*
 * Builds outgoing EDI documents from a DataTable of order detail rows, and each document is itself
 * a list of OrderItem. The constructor stores the header values and resolves the accounting,
 * database and type-parser services from the global Autofac container. Derived classes implement
 * Init: OrderInvoice and PurchaseOrderAcknowledgement call SetBaseFields to read the header fields
 * from the first row, then call BuildOrderItem for every row. ParseConsumerUnit splits a consumer
 * unit text such as "12/1.5KG" into two decimals that BuildOrderItem stores on the item.
 */
using Valtatia.PcsServicePlugins.OpenText.Config;
using Valtatia.PcsServicePlugins.OpenText.Dto;
using Valtatia.PcsServicePlugins.OpenText.Services;
using Valtatia.PcsServicePlugins.OpenText.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Valtatia.PcsServicePlugins.OpenText.DataStructures
{
    /// <summary>
    /// Inheriting List&lt;OrderItem&gt; lets subclasses Add, Sort, Clear and enumerate items
    /// directly; Sort uses OrderItem.CompareTo, which puts higher OrderDetailsID values first.
    /// </summary>
    public abstract class EdiWithOrderDetailsBase : List<OrderItem>, IEdiResponse
    {
        protected readonly DataTable DataTable;
        protected readonly string SenderEdiAddress;
        protected readonly string ReceiverEdiAddress;
        protected readonly long OrderId;
        protected readonly string SenderAbn;
        protected readonly OpenTextConfig OpenTextConfig;
        protected readonly long InterchangeReference;
        protected readonly IAccountingService AccountingService;
        protected readonly IDatabaseService DatabaseService;

        protected string ShipTo;
        protected string SupplierVendorNumber;
        protected string ReceiverAbn;
        protected string OrderBuyerCode ;
        protected string SupplierCode;
        protected string DeliveryDate;
        protected string PurchaseOrderNumber;
        protected ITypeParserService TypeParserService;

        /// <summary>
        /// The message number reported through IEdiResponse is the order id.
        /// </summary>
        public long MessageNumber => OrderId;

        /// <summary>
        /// Derived constructors call this after the base constructor has run, so the stored fields
        /// and services are already set when it runs.
        /// </summary>
        protected abstract void Init();

        /// <summary>
        /// The services do not come in as parameters, so the Autofac container behind
        /// AutofacProviderService must be built before any document is constructed.
        /// </summary>
        protected EdiWithOrderDetailsBase(DataTable dataTable, string senderEdiAddress, string receiverEdiAddress, long orderId, string senderAbn, OpenTextConfig lantetiaConfig, long interchangeReference)
        {
            DataTable = dataTable;
            SenderEdiAddress = senderEdiAddress;
            ReceiverEdiAddress = receiverEdiAddress;
            OrderId = orderId;
            SenderAbn = senderAbn;
            OpenTextConfig = lantetiaConfig;
            InterchangeReference = interchangeReference;
            AccountingService = AutofacProviderService.Instance.ResolveRequiredDependency<IAccountingService>();
            DatabaseService = AutofacProviderService.Instance.ResolveRequiredDependency<IDatabaseService>();
            TypeParserService = AutofacProviderService.Instance.ResolveRequiredDependency<ITypeParserService>();
        }

        protected void SetBaseFields()
        {
            // With no rows, every header field stays null and string concatenation in the derived
            // ToString methods writes nothing in its place.
            if (DataTable.Rows.Count <= 0)
            {
                return;
            }

            var dataRow = DataTable.Rows[0];

            // Only the first row is read, so header values are taken to be the same on every row
            // of the order.
            PurchaseOrderNumber = dataRow["OrderNo"].ToString();

            var dateTime = dataRow["OrderCheckoutDate"].ToString();

            // DateTime.TryParse uses the current culture, and a value it cannot read stops
            // construction with an ArgumentException.
            if (!DateTime.TryParse(dateTime, out var deliveryDate))
            {
                throw new ArgumentException($"Order checkout date for order no. {PurchaseOrderNumber} OrderID {OrderId} could not be parsed value {dateTime}");
            }

            // The format gives twelve digits: four for the year, then two each for month, day,
            // hour and minute.
            DeliveryDate = deliveryDate.ToString("yyyyMMddHHmm");
            SupplierCode = dataRow["OrderSupplierCode"].ToString();
            OrderBuyerCode = dataRow["OrderBuyerCode"].ToString();
            ReceiverAbn = dataRow["CompanyABN"].ToString();

            if (DatabaseService != null)
            {
                // Running the async call on the thread pool and then blocking on Wait makes this
                // synchronous; the default of string.Empty is passed for a missing EDIVendorNo
                // setting.
                var task = System.Threading.Tasks.Task.Run(() => DatabaseService.GetConfigValueAsync("EDIVendorNo", string.Empty));
                task.Wait();
                SupplierVendorNumber = task.Result;
            }

            // Optional column: when it is absent, ShipTo stays null.
            if (dataRow.Table.Columns.Contains("OrderShipToDCCode"))
            {
                ShipTo = dataRow["OrderShipToDCCode"].ToString();
            }
        }

        /// <summary>
        /// Numeric fields that fail TryParse become 0 without an error. The optional columns
        /// ProductTax, ProductDescription and OrdersDetailItemVendorRefNo default to false or
        /// empty, and every other column is indexed directly.
        /// </summary>
        protected OrderItem BuildOrderItem(DataRow row)
        {
            var isTaxable = false;
            var description	 = string.Empty;
            var consumerUnitUom = string.Empty;

            int.TryParse(row["OrderDetailsID"] .ToString(), out var orderDetailId);
            decimal.TryParse(row["ItemQuantity"].ToString(), out var itemQuantity);
            decimal.TryParse(row["ItemQuantityOriginal"].ToString(), out var itemQuantityOriginal);
            decimal.TryParse(row["OrderItemQuantity"].ToString(), out var orderItemQuantity);
            decimal.TryParse(row["ItemUnitPrice"].ToString(), out var unitPrice);
            decimal.TryParse(row["OrderItemWeight"].ToString(), out var orderItemWeight);
            var isWeightBased = TypeParserService.ParseBoolean(row["OrderItemWeightBased"].ToString());
            // bool.TryParse accepts only "True" or "False" in any case, unlike the ParseBoolean
            // used for OrderItemWeightBased.
            if (row.Table.Columns.Contains("ProductTax")) bool.TryParse(row["ProductTax"].ToString(), out isTaxable);
            var ordersDetailEanCode = row["OrdersDetailEANCode"].ToString();

            if (row.Table.Columns.Contains("ProductDescription"))
            {
                description = row["ProductDescription"].ToString();
            }

            var consumerUnit = row["OrdersDetailConsumerUnit"].ToString();

            if (row.Table.Columns.Contains("OrdersDetailItemVendorRefNo"))
            {
				consumerUnitUom = row["OrdersDetailItemVendorRefNo"].ToString();
            }

            var externalOrderLineId = row["ExternalOrderLineID"].ToString();

            var (consumerUnitUnits, basicUnitPrice)  = ParseConsumerUnit(consumerUnit);

            var orderItem = new OrderItem
            {
                OrderDetailsID = orderDetailId,
                ItemQuantity = itemQuantity,
                OrderItemQuantity = orderItemQuantity,
                ItemQuantityOriginal = itemQuantityOriginal,
                OrdersDetailEanCode = ordersDetailEanCode,
                UnitPrice = unitPrice,
                ConsumerUnits = consumerUnitUnits,
                BasicUnitPrice = basicUnitPrice,
                OrderItemWeight = orderItemWeight,
                IsWeightBased = isWeightBased,
                IsTaxable = isTaxable,
                Description = description,
				VendorReferenceNumber = consumerUnitUom,
                ExternalOrderLineID = externalOrderLineId
            };

            return orderItem;
            
        }

        /// <summary>
        /// An empty or blank value gives (0, 0). Text before the first '/' becomes the units, and
        /// text after it, with unit letters removed, becomes the second value. For example,
        /// "12/1.5KG" splits into "12" and "1.5KG", and the second part becomes "1.5". Without a
        /// '/', the second value stays 0.
        /// </summary>
        private (decimal, decimal) ParseConsumerUnit(string consumerUnit)
        {
            if (string.IsNullOrWhiteSpace(consumerUnit))
            {
                return (0, 0);
            }

            var parts = consumerUnit.Split('/');

            var consumerUnitUnits = TypeParserService.ParseDecimal(parts[0], -1, 1);

            decimal basicUnitPrice = 0;

            if (parts.Length >= 2)
            {
                // KGM is removed before KG so that "KGM" does not leave a stray "M" behind.
                var parsedClaim = parts[1]
                    .Replace("EA", string.Empty)
                    .Replace("KGM", string.Empty)
                    .Replace("KG", string.Empty);

                basicUnitPrice = TypeParserService.ParseDecimal(parsedClaim, -1, 1.0M);
            }

            return (consumerUnitUnits, basicUnitPrice);
        }
    }
}
