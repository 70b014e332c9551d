/*
 * Produces an EDIFACT ORDRSP purchase order acknowledgement. Init fills the header through
 * SetBaseFields and builds one OrderItem per row. It marks each item Rejected when its quantity is
 * 0, Changed when the quantity differs from the original, and Accepted otherwise.
 * ValidateOrderItems then picks the overall acknowledgement type and empties the list unless some
 * line changed, so only a Changed response carries line detail. ToString writes the header,
 * including sales-rep contact details from OrderConfig, then the line segments and counts, and
 * finally a UNT count of fifteen fixed segments plus six per line.
 */
using System;
using System.Data;
using Valtatia.PcsServicePlugins.OpenText.Config;
using Valtatia.PcsServicePlugins.OpenText.Dto;
using System.Linq;
using System.Text;

namespace Valtatia.PcsServicePlugins.OpenText.DataStructures.Lantetia
{
    public sealed class PurchaseOrderAcknowledgement : EdiWithOrderDetailsBase
	{
        private readonly OrderConfig _orderConfig;

        public PurchaseOrderAckType PurchaseOrderAcknowledgementType { get; private set; }

        public PurchaseOrderAcknowledgement(DataTable dataTable, string senderEdiAddress, string receiverEdiAddress, long orderId, string senderAbn, OpenTextConfig openTextConfig, OrderConfig orderConfig, long interchangeReference) : base(dataTable, senderEdiAddress, receiverEdiAddress, orderId, senderAbn, openTextConfig, interchangeReference)
        {
            // _orderConfig has to be set before Init runs, because ToString reads it later.
            _orderConfig = orderConfig;
            Init();
        }

        protected override void Init()
        {
            SetBaseFields();

            foreach (DataRow orderRow in DataTable.Rows)
            {
                var orderItem = BuildOrderItem(orderRow);

				// The order of these checks matters: a zero quantity counts as Rejected even when
				// the original quantity was also zero.
				if (orderItem.ItemQuantity == 0)
				{
					orderItem.OrderItemAcknowledgementType = OrderItem.OrderItemAckType.Rejected;
				}
				else if (orderItem.ItemQuantity != orderItem.ItemQuantityOriginal)
                {
                    orderItem.OrderItemAcknowledgementType = OrderItem.OrderItemAckType.Changed;
                }
                else
                {
                    orderItem.OrderItemAcknowledgementType = OrderItem.OrderItemAckType.Accepted;
                }
                
                Add(orderItem);
            }

            // Validation needs every line classified, so it runs after the loop. The list is
            // sorted only after any clearing.
            ValidateOrderItems();

            Sort();
        }

        /// <summary>
        /// When every line is rejected, the type is NotAccepted and the list is cleared. This also
        /// happens with no rows, since 0 equals Count. Any Changed line gives Changed, and all
        /// lines are kept. Otherwise the type is Accepted and the lines are cleared.
        /// </summary>
        private void ValidateOrderItems()
        {
            var rejectsCount = this.Where(x => x.ItemQuantity == 0 || x.OrderItemAcknowledgementType == OrderItem.OrderItemAckType.Rejected).ToList().Count;

            if (rejectsCount == Count)
            {
                PurchaseOrderAcknowledgementType = PurchaseOrderAckType.NotAccepted;
                Clear();
                return;
            }

            var changed = this.Any(x => x.OrderItemAcknowledgementType == OrderItem.OrderItemAckType.Changed);

            if (changed)
            {
                PurchaseOrderAcknowledgementType = PurchaseOrderAckType.Changed;
                return;
            }

            PurchaseOrderAcknowledgementType = PurchaseOrderAckType.Accepted;
            Clear();
        }

        public override string ToString()
        {
            var sb = new StringBuilder(@"UNA:+.? '");
            sb.Append($"UNB+UNOC:3+{SenderEdiAddress}:ZZ+{ReceiverEdiAddress}:ZZ+{DateTime.Now:ddMMyy}+{DateTime.Now:HHmm}+{InterchangeReference}");

            sb.Append(OpenTextConfig.IsTest ? "++++1'" : "+++++'");
            sb.Append($"UNH+{OrderId}+ORDRSP:D:01B:UN:EAN007'");
            // The BGM function code is the enum's number: 4, 27 or 29.
            sb.Append($"BGM+231+{PurchaseOrderNumber}+{(int)PurchaseOrderAcknowledgementType}'");
            // Qualifier 102 means a date only, while the delivery DTM below uses 203 with the
            // twelve-digit value from SetBaseFields.
            sb.Append($"DTM+137:{DateTime.Now:yyyyMMdd}:102'");

            sb.Append("DTM+2:" + DeliveryDate + ":203'");

            sb.Append("RFF+ON:" + PurchaseOrderNumber + "'");

            sb.Append("NAD+BY+" + ReceiverEdiAddress + ":ZZZ:9'");
            sb.Append("NAD+SU+" + SupplierVendorNumber + ":92'");
            // SmsSalesRep must be non-null here, or building the message throws.
            sb.Append("CTA+OC+:" + _orderConfig.SmsSalesRep.EmployeeFirstName + " " + _orderConfig.SmsSalesRep.EmployeeLastName + "'");
            sb.Append("COM+" + _orderConfig.SmsSalesRep.EmployeePhone + ":TE'");
            sb.Append("COM+" + _orderConfig.SmsSalesRep.EmployeeEmailAddress + ":EM'");

            sb.Append("NAD+ST+" + ShipTo + "::9'");

            var (orderLines, totalLineSegments, unitTotalQuantity) = BuildOrderLines();

            sb.Append(orderLines);

            sb.Append("UNS+S'");
            sb.Append($"CNT+1:{unitTotalQuantity:F0}'");
            sb.Append($"CNT+2:{Count}'");

            // The 15 fixed segments are UNH, BGM, two DTM, RFF, three NAD, CTA, two COM, UNS, two
            // CNT and UNT. A cleared list therefore gives UNT+15 and CNT+2:0.
            sb.Append($"UNT+{totalLineSegments + 15}+{OrderId}'");
            sb.Append($"UNZ+1+{InterchangeReference}'");

            return sb.ToString();
        }

        private (string, int, decimal) BuildOrderLines()
        {
            var sb = new StringBuilder();
            var totalLineSegments = 0;
            decimal unitTotalQuantity = 0;
            foreach (var orderItem in this)
            {
                // The second LIN element is the line's acknowledgement code: 3 for Changed, 5 for
                // Accepted or 7 for Rejected.
                sb.Append($"LIN+{orderItem.ExternalOrderLineID}+{(int)orderItem.OrderItemAcknowledgementType}+{orderItem.OrdersDetailEanCode}:SRV'");
                sb.Append("PIA+1+" + orderItem.ExternalOrderLineID + ":LI'");
                sb.Append($"QTY+21:{orderItem.ItemQuantityOriginal:F0}'");
                sb.Append($"QTY+113:{orderItem.ItemQuantity:F0}'");
                sb.Append($"QTY+59:{orderItem.ConsumerUnits:F0}'");
                sb.Append($"PRI+1E:{orderItem.UnitPrice:F2}'");
                totalLineSegments += 6;
                // Each line adds its original quantity, current quantity and consumer units, so
                // 10, 8 and 12 add 30 to the CNT+1 total.
                unitTotalQuantity += orderItem.ItemQuantityOriginal + orderItem.ItemQuantity + orderItem.ConsumerUnits;
            }

            return (sb.ToString(), totalLineSegments, unitTotalQuantity);
        }

        /// <summary>
        /// These values are written as numbers into BGM, so changing them changes the message.
        /// </summary>
        public enum PurchaseOrderAckType
        {
            Changed = 4,
            NotAccepted = 27,
            Accepted = 29
        }
    }
}
