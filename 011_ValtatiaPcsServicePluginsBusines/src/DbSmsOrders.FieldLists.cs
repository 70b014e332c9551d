/*
 * Holds column metadata and change-notifying properties for an order record, as one part of the
 * partial DbSmsOrders class. EscapedSelectFields lists 99 bracket-quoted column names. The static
 * constructor fills FieldLengths and FieldPrecisions with arrays of the same length and order, so
 * a single index gives a column's name, length and precision together. The named FieldLength_ and
 * FieldPrecision_ constants repeat the non-null entries so they can be used directly. Each
 * property shown stores a new value and calls RaisePropertyChanged with its own name only when the
 * value actually differs from the stored one.
 */
using Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsOrders : global::System.ComponentModel.INotifyPropertyChanged
    {

        #region Class Constructor


        /// <summary>
        /// Runs once, before the type is first used. FieldLengths and FieldPrecisions have no
        /// initializer, so this body is the only place they get their arrays. Each array must keep
        /// exactly 99 entries, in EscapedSelectFields order.
        /// </summary>
        static DbSmsOrders()
        {
            // Entry i is the length for EscapedSelectFields[i]. For example, index 3 is 500 for
            // [OrderInstructions] and index 8 is 50 for [OrderNo], matching
            // FieldLength_OrderInstructions and FieldLength_OrderNo. Adding, removing or
            // reordering a column means editing this array, EscapedSelectFields and
            // FieldPrecisions at the same position; otherwise every later lookup shifts onto the
            // wrong column.
            FieldLengths = new int?[] {
                null,
                null,
                null,
                500,
                null,
                null,
                null,
                null,
                50,
                null,
                null,
                500,
                null,
                50,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                18,
                18,
                18,
                20,
                500,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                50,
                18,
                18,
                null,
                null,
                null,
                null,
                200,
                null,
                null,
                null,
                null,
                null,
                null,
                50,
                null,
                50,
                null,
                null,
                null,
                18,
                50,
                50,
                null,
                null,
                null,
                null,
                20,
                18,
                null,
                50,
                null,
                null,
                null,
                null,
                null,
                50,
                null,
                null,
                null,
                null,
                20,
                20,
                20,
                20,
                null,
                50,
                50,
                null,
                50,
                null,
                null,
                null,
                null,
                null,
                20,
                null,
                null,
                null,
                null,
                18,
                null,
                null,
                500
            };
            // Only eight positions carry a precision, all of them 4, and each of those positions
            // also has length 18 in FieldLengths. For example, index 23 ([OrderItemsOrdered]) has
            // length 18 and precision 4, matching FieldLength_OrderItemsOrdered and
            // FieldPrecision_OrderItemsOrdered. The same holds at index 63 ([OrderExchangeRate])
            // and index 95 ([OrderManualDiscount]).
            FieldPrecisions = new int?[] {
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                4,
                4,
                4,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                4,
                4,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                4,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                4,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                4,
                null,
                null,
                null
            };

        }
        #endregion // Class Constructor

        #region "Event Handles"
        //Property change events
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Unlike EmployeeID and OrderedDate, a change here stores the value and raises the
        /// notification but does not set m_blnIsDirty.
        /// </summary>
        public int OrderID
        {
            get
            {
                return m_intOrderID;
            }
            set
            {
                // object.Equals on the two boxed ints compares their values, so assigning the
                // current value again leaves the field alone and raises no notification.
                if (!object.Equals(m_intOrderID, value))
                {
                    m_intOrderID = value;
                    // The name passed is a string literal, so renaming the property without also
                    // editing this string would keep reporting the old name.
                    RaisePropertyChanged("OrderID");
                }
            }

        }



        public int EmployeeID
        {
            get
            {
                return m_intEmployeeID;
            }
            set
            {
                // Same guard as OrderID: an unchanged value skips the dirty flag and the
                // notification alike.
                if (!object.Equals(m_intEmployeeID, value))
                {
                    m_intEmployeeID = value;
                    // Set before RaisePropertyChanged is called, so the flag is already true by
                    // the time that call runs.
                    m_blnIsDirty = true;
                    RaisePropertyChanged("EmployeeID");
                }
            }

        }



        public System.DateTime OrderedDate
        {
            get
            {
                return m_dOrderedDate;
            }
            set
            {
                // DateTime equality compares ticks only, so a new value that differs from the
                // stored one only in Kind counts as equal and raises no notification.
                if (!object.Equals(m_dOrderedDate, value))
                {
                    m_dOrderedDate = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("OrderedDate");
                }
            }

        }



        #region Const Field Lists and Common Functions
        /// <summary>
        /// Bracket-quoted column identifiers in column order. The position of a name here is the
        /// index used in FieldLengths and FieldPrecisions, so this array defines the layout of the
        /// other two.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[] {
        "[OrderID]",
        "[EmployeeID]",
        "[OrderedDate]",
        "[OrderInstructions]",
        "[OrderPackaged]",
        "[OrderPickup]",
        "[OrderCheckoutDate]",
        "[OrderInactive]",
        "[OrderNo]",
        "[OrderHalfPackaged]",
        "[CompanyID]",
        "[OrderNote]",
        "[OrderDelivery]",
        "[OrderAccountID]",
        "[OrderReady]",
        "[OrderExported]",
        "[OrderHookCount]",
        "[OrderCartonCount]",
        "[OrderSlip]",
        "[OrderLockDateTime]",
        "[OrderLocked]",
        "[OrderUploaded]",
        "[OrderUpdatePackedDate]",
        "[OrderItemsOrdered]",
        "[OrderItemsPicked]",
        "[OrderTotal]",
        "[CreditInvoiceNum]",
        "[CreditNote]",
        "[CreditReasonID]",
        "[SalesRepID]",
        "[FreightCompanyID]",
        "[OrderDiscount]",
        "[OrdersLocationID]",
        "[OrderPrinted]",
        "[OrderExportedDate]",
        "[OrderSource]",
        "[OrderTotalInc]",
        "[OrderCreditID]",
        "[OrderFreshCarton]",
        "[OrderFrozenCarton]",
        "[OrderPalletCount]",
        "[OrderIsFromStore]",
        "[OrderCreatedSource]",
        "[OrderIsSync]",
        "[OrderExportedProDoc]",
        "[OrderExportedDateProDoc]",
        "[OrderExportedSalesForce]",
        "[OrderExportedDateSalesForce]",
        "[OrderFirstPrintedDateTime]",
        "[SalesForceOrderSFID]",
        "[IsGroupInvoicing]",
        "[OrderMYOBInv]",
        "[OrderRemoteID]",
        "[OrderCompanyDiscount]",
        "[OrderPrintedDate]",
        "[OrderWeightPicked]",
        "[OrderPurchaseOrderNo]",
        "[OrderConNoteNo]",
        "[OrderPOAUploaded]",
        "[OrderASNUploaded]",
        "[OrderEmailedDate]",
        "[OrderUpdatedDate]",
        "[OrderCurrencyCode]",
        "[OrderExchangeRate]",
        "[OrderExchangeRateDate]",
        "[OrderExchangeRateDealNumber]",
        "[OrderExchangeRateLocked]",
        "[OrderPOReceiveConfirmed]",
        "[OrderProcessed]",
        "[OrderProcessedDate]",
        "[OrderEmailed]",
        "[OrderASNNumber]",
        "[IncotermID]",
        "[OrderEmailNotified]",
        "[OrderEmailNotifiedDate]",
        "[OrderApplyFreight]",
        "[OrderBuyerCode]",
        "[OrderSupplierCode]",
        "[OrderShipToDCCode]",
        "[OrderVersionNo]",
        "[OrderDeliveryDate]",
        "[OrderLockMachine]",
        "[OrderLockBy]",
        "[PaymentTermID]",
        "[OrderCreditDays]",
        "[OrderPickSlipPrinted]",
        "[OrderPickSlipPrintedDate]",
        "[OrderExcludeReport]",
        "[OrderPriceReset]",
        "[OrderPriceResetDate]",
        "[ExternalOrderID]",
        "[OrderConfirmationSMS]",
        "[OrderConfirmationSMSDate]",
        "[OrderExportedBC]",
        "[OrderExportedBCDate]",
        "[OrderManualDiscount]",
        "[OrderTypeID]",
        "[LinkedOrderID]",
        "[PickUpLocation]"};

        /// <summary>
        /// Public array sized and ordered like EscapedSelectFields. A null entry means no length is
        /// stored for that column, not a length of zero, so callers reading it must check for a
        /// value before using it.
        /// </summary>
        public static readonly int?[] FieldLengths;
        //Field Lengths 
        internal static readonly int FieldLength_OrderInstructions = 500;
        /// <summary>
        /// These constants duplicate entries of FieldLengths. For example, OrderNo is 50 here and
        /// at index 8 there, so changing a column's length means changing both places.
        /// </summary>
        internal static readonly int FieldLength_OrderNo = 50;
        internal static readonly int FieldLength_OrderNote = 500;
        internal static readonly int FieldLength_OrderAccountID = 50;
        internal static readonly int FieldLength_OrderItemsOrdered = 18;
        /// <summary>
        /// Length and precision constants come in pairs for the eight columns that have a
        /// precision; here the pair is 18 and 4, the same values stored at index 23 of the two
        /// arrays.
        /// </summary>
        internal static readonly int FieldPrecision_OrderItemsOrdered = 4;
        internal static readonly int FieldLength_OrderItemsPicked = 18;
        internal static readonly int FieldPrecision_OrderItemsPicked = 4;
        internal static readonly int FieldLength_OrderTotal = 18;
        internal static readonly int FieldPrecision_OrderTotal = 4;
        /// <summary>
        /// CreditInvoiceNum is the only column at index 26, with length 20 and a null precision, so
        /// it has a length constant but no precision constant.
        /// </summary>
        internal static readonly int FieldLength_CreditInvoiceNum = 20;
        internal static readonly int FieldLength_CreditNote = 500;
        internal static readonly int FieldLength_OrderSource = 50;
        internal static readonly int FieldLength_OrderTotalInc = 18;
        internal static readonly int FieldPrecision_OrderTotalInc = 4;
        internal static readonly int FieldLength_OrderCreditID = 18;
        internal static readonly int FieldPrecision_OrderCreditID = 4;
        /// <summary>
        /// OrderCreatedSource is the only column with length 200, at index 42 of FieldLengths.
        /// </summary>
        internal static readonly int FieldLength_OrderCreatedSource = 200;
        internal static readonly int FieldLength_SalesForceOrderSFID = 50;
        internal static readonly int FieldLength_OrderMYOBInv = 50;
        internal static readonly int FieldLength_OrderWeightPicked = 18;
        internal static readonly int FieldPrecision_OrderWeightPicked = 4;
        internal static readonly int FieldLength_OrderPurchaseOrderNo = 50;
        internal static readonly int FieldLength_OrderConNoteNo = 50;
        /// <summary>
        /// OrderCurrencyCode and the next column, OrderExchangeRate, sit at indexes 62 and 63. Only
        /// the second one has a precision entry, which is why a FieldPrecision_ constant follows
        /// just that one.
        /// </summary>
        internal static readonly int FieldLength_OrderCurrencyCode = 20;
        internal static readonly int FieldLength_OrderExchangeRate = 18;
        internal static readonly int FieldPrecision_OrderExchangeRate = 4;
        internal static readonly int FieldLength_OrderExchangeRateDealNumber = 50;
        internal static readonly int FieldLength_OrderASNNumber = 50;
        internal static readonly int FieldLength_OrderBuyerCode = 20;
        internal static readonly int FieldLength_OrderSupplierCode = 20;
        internal static readonly int FieldLength_OrderShipToDCCode = 20;
        internal static readonly int FieldLength_OrderVersionNo = 20;
        internal static readonly int FieldLength_OrderLockMachine = 50;
        internal static readonly int FieldLength_OrderLockBy = 50;
        /// <summary>
        /// OrderCreditDays is stored with length 50, at index 84 of FieldLengths, next to
        /// PaymentTermID at index 83, which has no length.
        /// </summary>
        internal static readonly int FieldLength_OrderCreditDays = 50;
        internal static readonly int FieldLength_ExternalOrderID = 20;
        internal static readonly int FieldLength_OrderManualDiscount = 18;
        internal static readonly int FieldPrecision_OrderManualDiscount = 4;
        /// <summary>
        /// PickUpLocation is the last column, index 98, and its 500 is the final FieldLengths
        /// entry; its FieldPrecisions entry is null.
        /// </summary>
        internal static readonly int FieldLength_PickUpLocation = 500;
        /// <summary>
        /// Same shape and order as FieldLengths, with null wherever no precision is stored. It is
        /// declared without a value here and filled in by the static constructor.
        /// </summary>
        public static readonly int?[] FieldPrecisions;
        #endregion
    }
}
