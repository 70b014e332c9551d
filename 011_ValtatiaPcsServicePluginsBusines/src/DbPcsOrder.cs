/*
 * Holds one order record as a set of nullable fields, one per column in EscapedSelectFields and in
 * the same order, along with the column lengths and precisions kept at matching indexes in
 * FieldLengths and FieldPrecisions. Each property setter compares the incoming value with the
 * stored one. Only when they differ does it store the value, mark the object dirty and raise a
 * change notification; the OrderID setter does not mark it dirty. Handlers subscribe to
 * PropertyChanged through accessors that swap the backing delegate atomically, so threads can add
 * and remove handlers at the same time. The constructor gives each new instance a fresh identifier
 * and flags it as new.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbPcsOrder : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for PropertyChanged. It is null while no handler is attached. The add
        /// and remove accessors never change it in place; they build a new delegate and swap it in,
        /// since delegates are immutable.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedEvent;

        public const int SQLTIMEOUT = 30000;

        /// <summary>
        /// None of the 35 names in EscapedSelectFields matches this value, so it cannot be mistaken
        /// for a real order column.
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

        /// <summary>
        /// The 35 column names, each wrapped in square brackets as SQL Server quotes identifiers.
        /// Index i here matches index i in FieldLengths and FieldPrecisions. A column added or
        /// removed here must be added or removed at the same position in both arrays, or every
        /// later entry shifts onto the wrong column.
        /// </summary>
        public static readonly string[] EscapedSelectFields = {
            "[OrderID]",
            "[OrderDate]",
            "[OrderRequiredDate]",
            "[OrderReceivedDate]",
            "[OperatorCode]",
            "[OrderIsCompleted]",
            "[OrderNote]",
            "[OrderIsExported]",
            "[OrderIsLocked]",
            "[OrderLockDatetime]",
            "[OrderIsInactive]",
            "[SupplierCode]",
            "[OrderNumber]",
            "[OrderInvoiceNumber]",
            "[OrderBillTo]",
            "[OrderShipTo]",
            "[OrderShippingCost]",
            "[OrderOtherCost]",
            "[OrderInternalNote]",
            "[OrderShipTo1]",
            "[OrderShipTo2]",
            "[OrderShipTo3]",
            "[OrderIsCollect]",
            "[OrderTemperature]",
            "[OrderIsCredit]",
            "[OrderParentID]",
            "[OrderIsHalal]",
            "[OrderBatchDescription]",
            "[OrderBatchComment]",
            "[OrderCondition]",
            "[OrderIsSent]",
            "[OrderLocation]",
            "[ExternalOrderID]",
            "[OrderExportedBC]",
            "[OrderExportedBCDate]",
        };

        /// <summary>
        /// Five entries per row, 35 in all, aligned by index with EscapedSelectFields. Null means
        /// no length is recorded for that column. For example, index 4 is OperatorCode, so it reads
        /// 18, while index 0 (OrderID) is null.
        /// </summary>
        public static readonly int?[] FieldLengths = {
            null, null, null, null, 18 /*OperatorCode*/,
            null, 500 /*OrderNote*/, null, null, null,
            null, 50 /*SupplierCode*/, 50 /*OrderNumber*/, 50 /*OrderInvoiceNumber*/, 500 /*OrderBillTo*/,
            500 /*OrderShipTo*/, 18 /*OrderShippingCost*/, 18 /*OrderOtherCost*/, 500 /*OrderInternalNote*/, 500 /*OrderShipTo1*/,
            500 /*OrderShipTo2*/, 500 /*OrderShipTo3*/, null, 18 /*OrderTemperature*/, null,
            null, null, 50 /*OrderBatchDescription*/, 50 /*OrderBatchComment*/, null,
            null, null, 20 /*ExternalOrderID*/, null, 7 /*OrderExportedBCDate*/,
        };

        /// <summary>
        /// Same index alignment as FieldLengths. Only four entries are non-null: OperatorCode at 0,
        /// and OrderShippingCost, OrderOtherCost and OrderTemperature at 4.
        /// </summary>
        public static readonly int?[] FieldPrecisions = {
            null, null, null, null, 0 /*OperatorCode*/,
            null, null, null, null, null,
            null, null, null, null, null,
            null, 4 /*OrderShippingCost*/, 4 /*OrderOtherCost*/, null, null,
            null, null, null, 4 /*OrderTemperature*/, null,
            null, null, null, null, null,
            null, null, null, null, null,
        };

        /// <summary>
        /// These named values are separate copies of the matching array entries. Changing a length
        /// or precision means updating both the array slot and the named field, because nothing
        /// links them.
        /// </summary>
        public static readonly int FieldLength_OperatorCode = 18;
        public static readonly int FieldPrecision_OperatorCode = 0;
        public static readonly int FieldLength_OrderNote = 500;
        public static readonly int FieldLength_SupplierCode = 50;
        public static readonly int FieldLength_OrderNumber = 50;
        public static readonly int FieldLength_OrderInvoiceNumber = 50;
        public static readonly int FieldLength_OrderBillTo = 500;
        public static readonly int FieldLength_OrderShipTo = 500;
        public static readonly int FieldLength_OrderShippingCost = 18;
        public static readonly int FieldPrecision_OrderShippingCost = 4;
        public static readonly int FieldLength_OrderOtherCost = 18;
        public static readonly int FieldPrecision_OrderOtherCost = 4;
        public static readonly int FieldLength_OrderInternalNote = 500;
        public static readonly int FieldLength_OrderShipTo1 = 500;
        public static readonly int FieldLength_OrderShipTo2 = 500;
        public static readonly int FieldLength_OrderShipTo3 = 500;
        public static readonly int FieldLength_OrderTemperature = 18;
        public static readonly int FieldPrecision_OrderTemperature = 4;
        public static readonly int FieldLength_OrderBatchDescription = 50;
        public static readonly int FieldLength_OrderBatchComment = 50;
        public static readonly int FieldLength_ExternalOrderID = 20;
        public static readonly int FieldLength_OrderExportedBCDate = 7;

        /// <summary>
        /// This is the only column field that cannot be null. It always holds a Guid, because the
        /// constructor assigns one.
        /// </summary>
        private Guid m_gOrderID;
        private DateTime? m_dOrderDate;
        private DateTime? m_dOrderRequiredDate;
        private DateTime? m_dOrderReceivedDate;
        private decimal? m_decOperatorCode;
        private bool? m_blnOrderIsCompleted;
        private string m_strOrderNote;
        private bool? m_blnOrderIsExported;
        private bool? m_blnOrderIsLocked;
        private DateTime? m_dOrderLockDatetime;
        private bool? m_blnOrderIsInactive;
        private string m_strSupplierCode;
        private string m_strOrderNumber;
        private string m_strOrderInvoiceNumber;
        private string m_strOrderBillTo;
        private string m_strOrderShipTo;
        private decimal? m_decOrderShippingCost;
        private decimal? m_decOrderOtherCost;
        private string m_strOrderInternalNote;
        private string m_strOrderShipTo1;
        private string m_strOrderShipTo2;
        private string m_strOrderShipTo3;
        private bool? m_blnOrderIsCollect;
        private decimal? m_decOrderTemperature;
        private bool? m_blnOrderIsCredit;
        private Guid? m_gOrderParentID;
        private bool? m_blnOrderIsHalal;
        private string m_strOrderBatchDescription;
        private string m_strOrderBatchComment;
        private bool? m_blnOrderCondition;
        private bool? m_blnOrderIsSent;
        private long? m_lngOrderLocation;
        private string m_strExternalOrderID;
        private bool? m_blnOrderExportedBC;
        private DateTime? m_dOrderExportedBCDate;
        /// <summary>
        /// Set to true by the constructor; no setter here changes it.
        /// </summary>
        private bool m_blnIsNew;
        /// <summary>
        /// False after construction. Each setter except OrderID's sets it to true when the value
        /// actually changes, and no setter here ever sets it back to false.
        /// </summary>
        private bool m_blnIsDirty;

        /// <summary>
        /// Neither this list nor _Supplier is created by the constructor, so both are null until
        /// something assigns them.
        /// </summary>
        private List<DbPcsOrderDetail> _OrderLines;
        private DbPcsSupplier _Supplier;

        /// <summary>
        /// The accessors use a lock-free compare-and-swap loop instead of a lock, so concurrent
        /// subscribe and unsubscribe calls cannot lose each other's handlers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Takes a snapshot of the current delegate; the loop then tries to replace exactly
                // this snapshot.
                PropertyChangedEventHandler current = this.PropertyChangedEvent;
                PropertyChangedEventHandler previous;
                // If another thread swapped the field after the snapshot was taken,
                // CompareExchange returns that newer delegate and the loop retries from it. The
                // cast to object makes the exit test a reference check rather than the delegate's
                // value equality.
                do
                {
                    previous = current;
                    // When previous is null (no handlers yet), Combine returns value itself. So
                    // the first subscriber becomes the whole invocation list.
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                    // Writes combined only if the field still holds previous, and always returns
                    // what the field held before the call. A match means the swap succeeded.
                    current = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedEvent, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                // Same snapshot-and-retry pattern as add, but it builds a smaller list instead of
                // a larger one.
                PropertyChangedEventHandler current = this.PropertyChangedEvent;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    // Remove drops the last occurrence of value's invocation list. If value was
                    // never subscribed, it returns previous unchanged and the swap is a no-op.
                    // Removing the only handler yields null.
                    PropertyChangedEventHandler remaining = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedEvent, remaining, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// Unlike every other setter in the class, this one raises the notification without setting
        /// m_blnIsDirty, so changing only the ID leaves the dirty flag as it was.
        /// </summary>
        public Guid OrderID
        {
            get { return this.m_gOrderID; }
            set
            {
                // object.Equals boxes both Guids and compares them by value, so assigning an equal
                // Guid from another source raises nothing.
                if (!object.Equals(this.m_gOrderID, value))
                {
                    this.m_gOrderID = value;
                    this.RaisePropertyChanged("OrderID");
                }
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only and ignores Kind. Assigning the same instant with
        /// a different Kind counts as no change, so the stored Kind is kept and nothing is raised.
        /// Two nulls are also equal, so assigning null over null does nothing.
        /// </summary>
        public DateTime? OrderDate
        {
            get { return this.m_dOrderDate; }
            set
            {
                if (!object.Equals(this.m_dOrderDate, value))
                {
                    this.m_dOrderDate = value;
                    // The flag is set inside the inequality check, so re-assigning the current
                    // value never dirties the object. Field and flag are both written before
                    // RaisePropertyChanged runs, so anything that call reads already sees the new
                    // state.
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderDate");
                }
            }
        }

        public DateTime? OrderRequiredDate
        {
            get { return this.m_dOrderRequiredDate; }
            set
            {
                if (!object.Equals(this.m_dOrderRequiredDate, value))
                {
                    this.m_dOrderRequiredDate = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderRequiredDate");
                }
            }
        }

        public DateTime? OrderReceivedDate
        {
            get { return this.m_dOrderReceivedDate; }
            set
            {
                if (!object.Equals(this.m_dOrderReceivedDate, value))
                {
                    this.m_dOrderReceivedDate = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderReceivedDate");
                }
            }
        }

        /// <summary>
        /// Decimal equality is numeric and ignores scale. With 5m stored, assigning 5.00m is
        /// treated as equal: the field keeps 5m and the object stays clean. The setter does not
        /// check the value against FieldLength_OperatorCode or FieldPrecision_OperatorCode.
        /// </summary>
        public decimal? OperatorCode
        {
            get { return this.m_decOperatorCode; }
            set
            {
                if (!object.Equals(this.m_decOperatorCode, value))
                {
                    this.m_decOperatorCode = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OperatorCode");
                }
            }
        }

        /// <summary>
        /// Null, false and true are three distinct states. Going from null to false counts as a
        /// change and dirties the object, while null to null does not.
        /// </summary>
        public bool? OrderIsCompleted
        {
            get { return this.m_blnOrderIsCompleted; }
            set
            {
                if (!object.Equals(this.m_blnOrderIsCompleted, value))
                {
                    this.m_blnOrderIsCompleted = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderIsCompleted");
                }
            }
        }

        /// <summary>
        /// String comparison here is ordinal and by content, so an equal string from another
        /// instance is not a change. Null and the empty string differ, so assigning "" over null
        /// dirties the object. The setter stores a string of any length; FieldLength_OrderNote is
        /// not applied.
        /// </summary>
        public string OrderNote
        {
            get { return this.m_strOrderNote; }
            set
            {
                if (!object.Equals(this.m_strOrderNote, value))
                {
                    this.m_strOrderNote = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderNote");
                }
            }
        }

        public bool? OrderIsExported
        {
            get { return this.m_blnOrderIsExported; }
            set
            {
                if (!object.Equals(this.m_blnOrderIsExported, value))
                {
                    this.m_blnOrderIsExported = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderIsExported");
                }
            }
        }

        public bool? OrderIsLocked
        {
            get { return this.m_blnOrderIsLocked; }
            set
            {
                if (!object.Equals(this.m_blnOrderIsLocked, value))
                {
                    this.m_blnOrderIsLocked = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderIsLocked");
                }
            }
        }

        public DateTime? OrderLockDatetime
        {
            get { return this.m_dOrderLockDatetime; }
            set
            {
                if (!object.Equals(this.m_dOrderLockDatetime, value))
                {
                    this.m_dOrderLockDatetime = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderLockDatetime");
                }
            }
        }

        public bool? OrderIsInactive
        {
            get { return this.m_blnOrderIsInactive; }
            set
            {
                if (!object.Equals(this.m_blnOrderIsInactive, value))
                {
                    this.m_blnOrderIsInactive = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderIsInactive");
                }
            }
        }

        /// <summary>
        /// Comparison is case-sensitive, so changing "abc" to "ABC" counts as a change and marks
        /// the object dirty.
        /// </summary>
        public string SupplierCode
        {
            get { return this.m_strSupplierCode; }
            set
            {
                if (!object.Equals(this.m_strSupplierCode, value))
                {
                    this.m_strSupplierCode = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("SupplierCode");
                }
            }
        }

        public string OrderNumber
        {
            get { return this.m_strOrderNumber; }
            set
            {
                if (!object.Equals(this.m_strOrderNumber, value))
                {
                    this.m_strOrderNumber = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderNumber");
                }
            }
        }

        public string OrderInvoiceNumber
        {
            get { return this.m_strOrderInvoiceNumber; }
            set
            {
                if (!object.Equals(this.m_strOrderInvoiceNumber, value))
                {
                    this.m_strOrderInvoiceNumber = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderInvoiceNumber");
                }
            }
        }

        public string OrderBillTo
        {
            get { return this.m_strOrderBillTo; }
            set
            {
                if (!object.Equals(this.m_strOrderBillTo, value))
                {
                    this.m_strOrderBillTo = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderBillTo");
                }
            }
        }

        public string OrderShipTo
        {
            get { return this.m_strOrderShipTo; }
            set
            {
                if (!object.Equals(this.m_strOrderShipTo, value))
                {
                    this.m_strOrderShipTo = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderShipTo");
                }
            }
        }

        /// <summary>
        /// The value is stored exactly as given, with no rounding to
        /// FieldPrecision_OrderShippingCost. For example, 1.23456m keeps all five decimals in the
        /// field.
        /// </summary>
        public decimal? OrderShippingCost
        {
            get { return this.m_decOrderShippingCost; }
            set
            {
                if (!object.Equals(this.m_decOrderShippingCost, value))
                {
                    this.m_decOrderShippingCost = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderShippingCost");
                }
            }
        }

        /// <summary>
        /// Works like OrderShippingCost: numeric equality, no rounding, no length check.
        /// </summary>
        public decimal? OrderOtherCost
        {
            get { return this.m_decOrderOtherCost; }
            set
            {
                if (!object.Equals(this.m_decOrderOtherCost, value))
                {
                    this.m_decOrderOtherCost = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderOtherCost");
                }
            }
        }

        public string OrderInternalNote
        {
            get { return this.m_strOrderInternalNote; }
            set
            {
                if (!object.Equals(this.m_strOrderInternalNote, value))
                {
                    this.m_strOrderInternalNote = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderInternalNote");
                }
            }
        }

        public string OrderShipTo1
        {
            get { return this.m_strOrderShipTo1; }
            set
            {
                if (!object.Equals(this.m_strOrderShipTo1, value))
                {
                    this.m_strOrderShipTo1 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderShipTo1");
                }
            }
        }

        public string OrderShipTo2
        {
            get { return this.m_strOrderShipTo2; }
            set
            {
                if (!object.Equals(this.m_strOrderShipTo2, value))
                {
                    this.m_strOrderShipTo2 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderShipTo2");
                }
            }
        }

        public string OrderShipTo3
        {
            get { return this.m_strOrderShipTo3; }
            set
            {
                if (!object.Equals(this.m_strOrderShipTo3, value))
                {
                    this.m_strOrderShipTo3 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderShipTo3");
                }
            }
        }

        public bool? OrderIsCollect
        {
            get { return this.m_blnOrderIsCollect; }
            set
            {
                if (!object.Equals(this.m_blnOrderIsCollect, value))
                {
                    this.m_blnOrderIsCollect = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderIsCollect");
                }
            }
        }

        /// <summary>
        /// Same numeric, scale-ignoring comparison as the other decimal properties. Its 18 and 4 in
        /// the field arrays are not applied here.
        /// </summary>
        public decimal? OrderTemperature
        {
            get { return this.m_decOrderTemperature; }
            set
            {
                if (!object.Equals(this.m_decOrderTemperature, value))
                {
                    this.m_decOrderTemperature = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderTemperature");
                }
            }
        }

        public bool? OrderIsCredit
        {
            get { return this.m_blnOrderIsCredit; }
            set
            {
                if (!object.Equals(this.m_blnOrderIsCredit, value))
                {
                    this.m_blnOrderIsCredit = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderIsCredit");
                }
            }
        }

        /// <summary>
        /// Null and Guid.Empty are different values here, so switching between them marks the
        /// object dirty.
        /// </summary>
        public Guid? OrderParentID
        {
            get { return this.m_gOrderParentID; }
            set
            {
                if (!object.Equals(this.m_gOrderParentID, value))
                {
                    this.m_gOrderParentID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderParentID");
                }
            }
        }

        public bool? OrderIsHalal
        {
            get { return this.m_blnOrderIsHalal; }
            set
            {
                if (!object.Equals(this.m_blnOrderIsHalal, value))
                {
                    this.m_blnOrderIsHalal = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderIsHalal");
                }
            }
        }

        public string OrderBatchDescription
        {
            get { return this.m_strOrderBatchDescription; }
            set
            {
                if (!object.Equals(this.m_strOrderBatchDescription, value))
                {
                    this.m_strOrderBatchDescription = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderBatchDescription");
                }
            }
        }

        public string OrderBatchComment
        {
            get { return this.m_strOrderBatchComment; }
            set
            {
                if (!object.Equals(this.m_strOrderBatchComment, value))
                {
                    this.m_strOrderBatchComment = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderBatchComment");
                }
            }
        }

        public bool? OrderCondition
        {
            get { return this.m_blnOrderCondition; }
            set
            {
                if (!object.Equals(this.m_blnOrderCondition, value))
                {
                    this.m_blnOrderCondition = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderCondition");
                }
            }
        }

        public bool? OrderIsSent
        {
            get { return this.m_blnOrderIsSent; }
            set
            {
                if (!object.Equals(this.m_blnOrderIsSent, value))
                {
                    this.m_blnOrderIsSent = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderIsSent");
                }
            }
        }

        /// <summary>
        /// A boxed long compares by value, so only an actual numeric change, or a switch to or from
        /// null, raises the notification.
        /// </summary>
        public long? OrderLocation
        {
            get { return this.m_lngOrderLocation; }
            set
            {
                if (!object.Equals(this.m_lngOrderLocation, value))
                {
                    this.m_lngOrderLocation = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderLocation");
                }
            }
        }

        /// <summary>
        /// Stored at any length; the limit in FieldLength_ExternalOrderID (20) is not checked by
        /// the setter.
        /// </summary>
        public string ExternalOrderID
        {
            get { return this.m_strExternalOrderID; }
            set
            {
                if (!object.Equals(this.m_strExternalOrderID, value))
                {
                    this.m_strExternalOrderID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ExternalOrderID");
                }
            }
        }

        /// <summary>
        /// Follows the same tri-state rule as the other bool? properties: null and false are
        /// distinct values.
        /// </summary>
        public bool? OrderExportedBC
        {
            get { return this.m_blnOrderExportedBC; }
            set
            {
                if (!object.Equals(this.m_blnOrderExportedBC, value))
                {
                    this.m_blnOrderExportedBC = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderExportedBC");
                }
            }
        }

        /// <summary>
        /// Like OrderDate, equality ignores DateTime.Kind. FieldLength_OrderExportedBCDate is not
        /// used by the setter.
        /// </summary>
        public DateTime? OrderExportedBCDate
        {
            get { return this.m_dOrderExportedBCDate; }
            set
            {
                if (!object.Equals(this.m_dOrderExportedBCDate, value))
                {
                    this.m_dOrderExportedBCDate = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderExportedBCDate");
                }
            }
        }

        /// <summary>
        /// Every column except OrderID starts at null, m_blnIsNew is true and m_blnIsDirty stays
        /// false.
        /// </summary>
        public DbPcsOrder()
        {
            // Written straight to the field rather than through the OrderID property, so
            // construction raises no notification. Each new instance gets its own identifier.
            this.m_gOrderID = Guid.NewGuid();
            this.m_blnIsNew = true;
        }
    }
}
