/*
 * Produces an EDIFACT INVOIC interchange for one order. Init takes the invoice number from the
 * first row, fills the header fields through SetBaseFields, adds one OrderItem per row and sorts
 * them. ToString writes the header segments, then calls BuildOrderLines, which asks the accounting
 * service for each line's ex-GST amount and GST. It then appends the line segments and the totals
 * summed across all lines. The UNT count is derived from the fixed segment count plus nine
 * segments per line.
 */
using Valtatia.PcsServicePlugins.OpenText.Config;
using Valtatia.PcsServicePlugins.OpenText.Dto;
using System;
using System.Data;
using System.Text;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.OpenText.DataStructures.Lantetia
{
    public sealed class OrderInvoice : EdiWithOrderDetailsBase
    {
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// Running totals filled by BuildOrderLines and read back by ToString for the summary MOA
        /// segments and the UNT count.
        /// </summary>
        struct OrderPriceTotals
        {
            public decimal OrderTotalExGst { get; set; }
            public decimal OrderTotalIncGst { get; set; }
            public decimal OrderTotalGst { get; set; }
            public int TotalLineSegments { get; set; }
        }

        public OrderInvoice(DataTable dataTable, string senderEdiAddress, string receiverEdiAddress, long orderId, string senderAbn, OpenTextConfig lantetiaConfig, long interchangeReference) : base(dataTable, senderEdiAddress, receiverEdiAddress, orderId, senderAbn, lantetiaConfig, interchangeReference)
        {
            Init();
        }

        protected override void Init()
        {
            // This reads Rows[0] before SetBaseFields checks for rows, so an empty table throws
            // here.
            InvoiceNumber = DataTable.Rows[0]["OrderAccountID"].ToString();

            SetBaseFields();

            foreach (DataRow orderRow in DataTable.Rows)
            {
                var orderItem = BuildOrderItem(orderRow);
                Add(orderItem);
            }

            Sort();

        }

        public override string ToString()
        {
            var sb = new StringBuilder($@"UNA:+.? '");

            // This UNB date is written as ddMMyy, whereas FunctionalAcknowledgement uses yyMMdd.
            sb.Append($"UNB+UNOC:3+{SenderEdiAddress}:ZZ+{ReceiverEdiAddress}:ZZ+{DateTime.Now:ddMMyy}+{DateTime.Now:HHmm}+{InterchangeReference}");

            // In test mode, the test indicator 1 is placed in the last UNB element; otherwise the
            // elements stay empty.
            sb.Append(OpenTextConfig.IsTest ? "++++1'" : "+++++'");

            sb.Append($"UNH+{InterchangeReference}+INVOIC:D:01B:UN:EAN010'");

            sb.Append("BGM+388:::TAX INVOICE+" + InvoiceNumber + "+9'");

            sb.Append($"DTM+137:{DateTime.Now:yyyyMMddHHmm}:203'");

            sb.Append("RFF+ON:" + PurchaseOrderNumber + "'");

            sb.Append("NAD+BY+" + ReceiverEdiAddress + ":ZZZ:9'");
            sb.Append("RFF+XA:" + ReceiverAbn + "'");
            sb.Append("NAD+SU+" + SupplierVendorNumber + ":92'");
            sb.Append("RFF+XA:" + SenderAbn + "'");
            sb.Append("NAD+ST+" + ShipTo + "::9'");

            // The async line builder is run on the thread pool and blocked on, because ToString
            // cannot be async.
            var task = Task.Run(BuildOrderLines);
            task.Wait();
            var (orderLines, orderTotals) = task.Result;

            sb.Append(orderLines);

            sb.Append("UNS+S'");
            // CNT+2 reports the number of lines, which is the list Count.
            sb.Append($"CNT+2:{Count}'");
            sb.Append($"MOA+39:{orderTotals.OrderTotalIncGst:F4}'");
            sb.Append($"MOA+128:{orderTotals.OrderTotalExGst:F4}'");
            sb.Append($"MOA+369:{orderTotals.OrderTotalGst:F4}'");
            // 15 counts the fixed segments from UNH through the last MOA together with UNT; every
            // line adds 9.
            sb.Append($"UNT+{orderTotals.TotalLineSegments + 15}+{InterchangeReference}'");
            sb.Append($"UNZ+1+{InterchangeReference}'");

            return sb.ToString();
        }

        /// <summary>
        /// Each line awaits its accounting call in turn, in the sorted list order. Line amounts are
        /// appended with default decimal formatting, while the summary totals use F4.
        /// </summary>
        private async Task<(string, OrderPriceTotals)> BuildOrderLines()
        {
            var orderTotals = new OrderPriceTotals();
            var sb = new StringBuilder();

            foreach (var orderItem in this)
            {
                // The final argument 2 is passed to the accounting service with the price, weight,
                // quantity and the weight-based and taxable flags.
                var (orderExGst, gst) = await AccountingService.CalculateOrderLineTotals(orderItem.UnitPrice,
                    orderItem.OrderItemWeight, orderItem.OrderItemQuantity, orderItem.IsWeightBased, orderItem.IsTaxable, 2);

                var orderInclGst = orderExGst + gst;

                sb.Append("LIN+" + orderItem.ExternalOrderLineID +
                                "+" + orderItem.OrdersDetailEanCode + ":SRV'");

                sb.Append("PIA+1++:::" + orderItem.VendorReferenceNumber + ":SA'");
                sb.Append("IMD+F+" + orderItem.Description + "'");
                sb.Append("QTY+47:" + GetOrderLineQuantity(orderItem));
                sb.Append($"QTY+59:{orderItem.ConsumerUnits:F0}'");
                sb.Append($"MOA+128:{orderExGst}'");
                sb.Append($"MOA+203:{orderInclGst}'");
                sb.Append($"MOA+369:{gst}'");
                sb.Append(GetPriSegment(orderItem));

                orderTotals.OrderTotalExGst += orderExGst;
                orderTotals.OrderTotalIncGst += orderInclGst;
                orderTotals.OrderTotalGst += gst;
                // For example, two lines give 18 line segments, so UNT reports 18 + 15 = 33.
                orderTotals.TotalLineSegments += 9;
            }

            return (sb.ToString(), orderTotals);
        }

        /// <summary>
        /// A weight-based item is priced at UnitPrice times BasicUnitPrice with unit KGM, so 4.50
        /// and 2 give "9.0000"; other items keep UnitPrice with unit EA. BasicUnitPrice is rounded
        /// to a whole number by F0.
        /// </summary>
        private string GetPriSegment(OrderItem orderItem)
        {
            return orderItem.IsWeightBased
                ? $"PRI+1E:{orderItem.UnitPrice * orderItem.BasicUnitPrice:F4}:::{orderItem.BasicUnitPrice:F0}:KGM'"
                : $"PRI+1E:{orderItem.UnitPrice:F4}:::{orderItem.BasicUnitPrice:F0}:EA'";
        }

        /// <summary>
        /// This returns the segment terminator itself, because the caller does not add one.
        /// Weight-based lines send the weight to three decimals, so 1.25 becomes "1.250'", and
        /// other lines send the quantity as a whole number.
        /// </summary>
        private string GetOrderLineQuantity(OrderItem orderItem)
        {
            return orderItem.IsWeightBased
                ? $"{orderItem.OrderItemWeight:F3}'"
                : $"{orderItem.OrderItemQuantity:F0}'";
        }
    }
}
