/*
 * Exposes each column of an order record as a property backed by a private field, for a class that
 * implements INotifyPropertyChanged. Each getter returns its field as stored, and each setter
 * first compares the incoming value with that field through object.Equals. Only a real difference
 * gets past the test: the setter stores the value, sets the shared m_blnIsDirty flag to true and
 * passes the property's own name to RaisePropertyChanged, in that order. OrderID is the one setter
 * that skips the dirty flag. Assigning an equal value, which includes null over null for the
 * nullable types, does nothing at all.
 */
namespace Valtatia.SMSOrders {
    using System;
    using System.ComponentModel;
    using Microsoft.VisualBasic;
    
    
    internal partial class DbSmsOrder : INotifyPropertyChanged {
        
        #region Properties
        /// <summary>
        /// OrderID.
        /// </summary>
        public int OrderID {
            // Hands back the field untouched. No getter here computes, converts or supplies a
            // default; each one returns exactly what the last accepted assignment stored.
            get {
            return this.m_intOrderID;
            }
            set {
                // object.Equals boxes both ints and compares their values. Assigning 42 while 42
                // is stored exits at once, with no notification.
                if ((object.Equals(this.m_intOrderID, value) == false)) {
                    // Unlike every other setter in the class, this one never touches m_blnIsDirty.
                    // Writing the key, say from 0 to 1057, raises a change notice but does not by
                    // itself make the record count as edited.
                    this.m_intOrderID = value;
                    // The name is a string literal and must match the property name exactly. If
                    // the property is renamed and this literal is not, RaisePropertyChanged is
                    // given a name that matches no property.
                    this.RaisePropertyChanged("OrderID");
                }
            }
        }

        /// <summary>
        /// EmployeeID.
        /// </summary>
        public int EmployeeID {
            get {
            return this.m_intEmployeeID;
            }
            set {
                // A plain int has no null state. Changing 0 to 7 runs the body; assigning 7 over 7
                // does not.
                if ((object.Equals(this.m_intEmployeeID, value) == false)) {
                    this.m_intEmployeeID = value;
                    // The flag is set before the notification, so anything reacting to the change
                    // already sees the record flagged. The setters only ever set it to true and
                    // never clear it.
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("EmployeeID");
                }
            }
        }

        /// <summary>
        /// OrderedDate.
        /// </summary>
        public System.DateTime OrderedDate {
            get {
            return this.m_dOrderedDate;
            }
            set {
                // DateTime.Equals compares ticks only and ignores Kind. A value with the same
                // ticks but Utc instead of Local counts as equal, so it is not stored and the
                // field keeps its old Kind.
                if ((object.Equals(this.m_dOrderedDate, value) == false)) {
                    this.m_dOrderedDate = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderedDate");
                }
            }
        }

        /// <summary>
        /// OrderInstructions.
        /// </summary>
        public string OrderInstructions {
            get {
            return this.m_strOrderInstructions;
            }
            set {
                // For strings object.Equals compares ordinally and is case-sensitive. Changing
                // "abc" to "ABC" marks the record dirty, and null and an empty string also count
                // as different values.
                if ((object.Equals(this.m_strOrderInstructions, value) == false)) {
                    this.m_strOrderInstructions = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderInstructions");
                }
            }
        }

        /// <summary>
        /// OrderPackaged.
        /// </summary>
        public bool OrderPackaged {
            get {
            return this.m_blnOrderPackaged;
            }
            set {
                // A non-nullable flag, so only a real flip from false to true, or back, gets past
                // this test and raises the "OrderPackaged" notice.
                if ((object.Equals(this.m_blnOrderPackaged, value) == false)) {
                    this.m_blnOrderPackaged = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderPackaged");
                }
            }
        }

        /// <summary>
        /// OrderPickup.
        /// </summary>
        public bool OrderPickup {
            get {
            return this.m_blnOrderPickup;
            }
            set {
                // Same gate as the other bool flags. Setting true while true is already stored
                // leaves both the dirty flag and the listeners untouched.
                if ((object.Equals(this.m_blnOrderPickup, value) == false)) {
                    this.m_blnOrderPickup = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderPickup");
                }
            }
        }

        /// <summary>
        /// OrderCheckoutDate.
        /// </summary>
        public System.DateTime OrderCheckoutDate {
            get {
            return this.m_dOrderCheckoutDate;
            }
            set {
                // Another non-nullable DateTime, so null can never be assigned. One tick is 100
                // ns, so 12:00:00.0000001 differs from 12:00:00 and is stored.
                if ((object.Equals(this.m_dOrderCheckoutDate, value) == false)) {
                    this.m_dOrderCheckoutDate = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderCheckoutDate");
                }
            }
        }

        /// <summary>
        /// OrderInactive.
        /// </summary>
        public bool OrderInactive {
            get {
            return this.m_blnOrderInactive;
            }
            set {
                // Plain bool compared by value. Nothing in this setter touches any other flag, so
                // marking the order inactive changes only this field and the dirty flag.
                if ((object.Equals(this.m_blnOrderInactive, value) == false)) {
                    this.m_blnOrderInactive = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderInactive");
                }
            }
        }

        /// <summary>
        /// OrderNo.
        /// </summary>
        public string OrderNo {
            get {
            return this.m_strOrderNo;
            }
            set {
                // Text is compared as given, without trimming. "A12 " assigned over "A12" counts
                // as a change and is stored with its trailing space.
                if ((object.Equals(this.m_strOrderNo, value) == false)) {
                    this.m_strOrderNo = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderNo");
                }
            }
        }

        /// <summary>
        /// OrderHalfPackaged.
        /// </summary>
        public bool OrderHalfPackaged {
            get {
            return this.m_blnOrderHalfPackaged;
            }
            set {
                // Independent of OrderPackaged. Neither setter reads or adjusts the other, so both
                // flags can be true at once.
                if ((object.Equals(this.m_blnOrderHalfPackaged, value) == false)) {
                    this.m_blnOrderHalfPackaged = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderHalfPackaged");
                }
            }
        }

        /// <summary>
        /// CompanyID.
        /// </summary>
        public System.Nullable<int> CompanyID {
            get {
            return this.m_intCompanyID;
            }
            set {
                // A Nullable<int> with no value boxes to null. object.Equals treats null to null
                // as unchanged, but null to 0 as a change that marks the record dirty.
                if ((object.Equals(this.m_intCompanyID, value) == false)) {
                    this.m_intCompanyID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("CompanyID");
                }
            }
        }

        /// <summary>
        /// OrderNote.
        /// </summary>
        public string OrderNote {
            get {
            return this.m_strOrderNote;
            }
            set {
                // Ordinal text comparison again. Any single-character edit, including a change of
                // case or whitespace, passes the test and triggers the "OrderNote" notice.
                if ((object.Equals(this.m_strOrderNote, value) == false)) {
                    this.m_strOrderNote = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderNote");
                }
            }
        }

        /// <summary>
        /// OrderDelivery.
        /// </summary>
        public bool OrderDelivery {
            get {
            return this.m_blnOrderDelivery;
            }
            set {
                // Non-nullable flag stored independently of OrderPickup. Neither setter clears the
                // other, so both can hold true together.
                if ((object.Equals(this.m_blnOrderDelivery, value) == false)) {
                    this.m_blnOrderDelivery = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderDelivery");
                }
            }
        }

        /// <summary>
        /// OrderAccountID.
        /// </summary>
        public string OrderAccountID {
            get {
            return this.m_strOrderAccountID;
            }
            set {
                // Despite its name this is a string, so the comparison is textual. "007" and "7"
                // differ and assigning one over the other marks the record dirty.
                if ((object.Equals(this.m_strOrderAccountID, value) == false)) {
                    this.m_strOrderAccountID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderAccountID");
                }
            }
        }

        /// <summary>
        /// OrderReady.
        /// </summary>
        public System.Nullable<bool> OrderReady {
            get {
            return this.m_blnOrderReady;
            }
            set {
                // A Nullable<bool> has three states. A move from null to false is a change just
                // like false to true, so it stores the value and notifies.
                if ((object.Equals(this.m_blnOrderReady, value) == false)) {
                    this.m_blnOrderReady = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderReady");
                }
            }
        }

        /// <summary>
        /// OrderExported.
        /// </summary>
        public System.Nullable<bool> OrderExported {
            get {
            return this.m_blnOrderExported;
            }
            set {
                // Null, false and true are three distinct values here. Only assigning the same one
                // of them that is already stored is skipped.
                if ((object.Equals(this.m_blnOrderExported, value) == false)) {
                    this.m_blnOrderExported = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderExported");
                }
            }
        }

        /// <summary>
        /// OrderHookCount.
        /// </summary>
        public System.Nullable<int> OrderHookCount {
            get {
            return this.m_intOrderHookCount;
            }
            set {
                // No range check is made, so a negative count such as -3 is stored exactly as
                // given. Null and 0 remain distinct values.
                if ((object.Equals(this.m_intOrderHookCount, value) == false)) {
                    this.m_intOrderHookCount = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderHookCount");
                }
            }
        }

        /// <summary>
        /// OrderCartonCount.
        /// </summary>
        public System.Nullable<int> OrderCartonCount {
            get {
            return this.m_intOrderCartonCount;
            }
            set {
                // Stored without any link to OrderHookCount or the carton fields further down.
                // None of those setters recalculates this one.
                if ((object.Equals(this.m_intOrderCartonCount, value) == false)) {
                    this.m_intOrderCartonCount = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderCartonCount");
                }
            }
        }

        /// <summary>
        /// OrderSlip.
        /// </summary>
        public System.Nullable<bool> OrderSlip {
            get {
            return this.m_blnOrderSlip;
            }
            set {
                // Three-state flag. Clearing it back to null after it held true counts as a change
                // and marks the record dirty.
                if ((object.Equals(this.m_blnOrderSlip, value) == false)) {
                    this.m_blnOrderSlip = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderSlip");
                }
            }
        }

        /// <summary>
        /// OrderLockDateTime.
        /// </summary>
        public System.Nullable<System.DateTime> OrderLockDateTime {
            get {
            return this.m_dOrderLockDateTime;
            }
            set {
                // Null versus any date is a change. Between two dates only the ticks are compared,
                // the same as for the non-nullable dates above.
                if ((object.Equals(this.m_dOrderLockDateTime, value) == false)) {
                    this.m_dOrderLockDateTime = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderLockDateTime");
                }
            }
        }

        /// <summary>
        /// OrderLocked.
        /// </summary>
        public System.Nullable<bool> OrderLocked {
            get {
            return this.m_blnOrderLocked;
            }
            set {
                // Nothing here ties this flag to OrderLockDateTime, OrderLockMachine or
                // OrderLockBy. Setting it leaves those fields as they were.
                if ((object.Equals(this.m_blnOrderLocked, value) == false)) {
                    this.m_blnOrderLocked = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderLocked");
                }
            }
        }

        /// <summary>
        /// OrderUploaded.
        /// </summary>
        public System.Nullable<bool> OrderUploaded {
            get {
            return this.m_blnOrderUploaded;
            }
            set {
                // Nullable flag with the usual gate. Assigning null when null is stored does
                // nothing, because object.Equals(null, null) is true.
                if ((object.Equals(this.m_blnOrderUploaded, value) == false)) {
                    this.m_blnOrderUploaded = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderUploaded");
                }
            }
        }

        /// <summary>
        /// OrderUpdatePackedDate.
        /// </summary>
        public System.Nullable<System.DateTime> OrderUpdatePackedDate {
            get {
            return this.m_dOrderUpdatePackedDate;
            }
            set {
                // Nullable date, independent of OrderPackaged. Setting the flag does not fill in
                // this date, and setting this date does not set the flag.
                if ((object.Equals(this.m_dOrderUpdatePackedDate, value) == false)) {
                    this.m_dOrderUpdatePackedDate = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderUpdatePackedDate");
                }
            }
        }

        /// <summary>
        /// OrderItemsOrdered.
        /// </summary>
        public System.Nullable<decimal> OrderItemsOrdered {
            get {
            return this.m_decOrderItemsOrdered;
            }
            set {
                // Decimal equality ignores scale. With 2.5 stored, assigning 2.50 is judged equal,
                // so the field keeps 2.5 and nothing is raised.
                if ((object.Equals(this.m_decOrderItemsOrdered, value) == false)) {
                    this.m_decOrderItemsOrdered = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderItemsOrdered");
                }
            }
        }

        /// <summary>
        /// OrderItemsPicked.
        /// </summary>
        public System.Nullable<decimal> OrderItemsPicked {
            get {
            return this.m_decOrderItemsPicked;
            }
            set {
                // No relation to OrderItemsOrdered is checked, so a picked quantity larger than
                // the ordered one is accepted and stored.
                if ((object.Equals(this.m_decOrderItemsPicked, value) == false)) {
                    this.m_decOrderItemsPicked = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderItemsPicked");
                }
            }
        }

        /// <summary>
        /// OrderTotal.
        /// </summary>
        public System.Nullable<decimal> OrderTotal {
            get {
            return this.m_decOrderTotal;
            }
            set {
                // The total is stored as given and never derived here. Changing OrderDiscount or
                // any line-related field does not update it.
                if ((object.Equals(this.m_decOrderTotal, value) == false)) {
                    this.m_decOrderTotal = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderTotal");
                }
            }
        }

        /// <summary>
        /// CreditInvoiceNum.
        /// </summary>
        public string CreditInvoiceNum {
            get {
            return this.m_strCreditInvoiceNum;
            }
            set {
                // String compared ordinally. Assigning null over an existing invoice number is a
                // change, so it clears the text and marks the record dirty.
                if ((object.Equals(this.m_strCreditInvoiceNum, value) == false)) {
                    this.m_strCreditInvoiceNum = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("CreditInvoiceNum");
                }
            }
        }

        /// <summary>
        /// CreditNote.
        /// </summary>
        public string CreditNote {
            get {
            return this.m_strCreditNote;
            }
            set {
                // Free text with the same exact, case-sensitive comparison as the other string
                // properties.
                if ((object.Equals(this.m_strCreditNote, value) == false)) {
                    this.m_strCreditNote = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("CreditNote");
                }
            }
        }

        /// <summary>
        /// CreditReasonID.
        /// </summary>
        public System.Nullable<int> CreditReasonID {
            get {
            return this.m_intCreditReasonID;
            }
            set {
                // Nullable int. Clearing it to null from, say, 4 stores null and notifies under
                // "CreditReasonID".
                if ((object.Equals(this.m_intCreditReasonID, value) == false)) {
                    this.m_intCreditReasonID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("CreditReasonID");
                }
            }
        }

        /// <summary>
        /// SalesRepID.
        /// </summary>
        public System.Nullable<int> SalesRepID {
            get {
            return this.m_intSalesRepID;
            }
            set {
                // Nullable int with value comparison. Reassigning the same representative ID, e.g.
                // 12 over 12, is a no-op.
                if ((object.Equals(this.m_intSalesRepID, value) == false)) {
                    this.m_intSalesRepID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("SalesRepID");
                }
            }
        }

        /// <summary>
        /// FreightCompanyID.
        /// </summary>
        public System.Nullable<int> FreightCompanyID {
            get {
            return this.m_intFreightCompanyID;
            }
            set {
                // Nullable int. Nothing here checks that the ID is positive or exists anywhere, so
                // any int is accepted.
                if ((object.Equals(this.m_intFreightCompanyID, value) == false)) {
                    this.m_intFreightCompanyID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("FreightCompanyID");
                }
            }
        }

        /// <summary>
        /// OrderDiscount.
        /// </summary>
        public System.Nullable<decimal> OrderDiscount {
            get {
            return this.m_decOrderDiscount;
            }
            set {
                // Decimal compared by value, not scale. 10 and 10.00 are equal, so that assignment
                // is skipped; 10 to 10.01 is stored.
                if ((object.Equals(this.m_decOrderDiscount, value) == false)) {
                    this.m_decOrderDiscount = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderDiscount");
                }
            }
        }

        /// <summary>
        /// OrdersLocationID.
        /// </summary>
        public System.Nullable<int> OrdersLocationID {
            get {
            return this.m_intOrdersLocationID;
            }
            set {
                // Nullable int stored as given. Null and 0 stay distinct, as for every nullable
                // int here.
                if ((object.Equals(this.m_intOrdersLocationID, value) == false)) {
                    this.m_intOrdersLocationID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersLocationID");
                }
            }
        }

        /// <summary>
        /// OrderPrinted.
        /// </summary>
        public System.Nullable<bool> OrderPrinted {
            get {
            return this.m_blnOrderPrinted;
            }
            set {
                // Stored independently of OrderPrintedDate and OrderFirstPrintedDateTime. None of
                // these setters updates the others.
                if ((object.Equals(this.m_blnOrderPrinted, value) == false)) {
                    this.m_blnOrderPrinted = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderPrinted");
                }
            }
        }

        /// <summary>
        /// OrderExportedDate.
        /// </summary>
        public System.Nullable<System.DateTime> OrderExportedDate {
            get {
            return this.m_dOrderExportedDate;
            }
            set {
                // The date does not follow OrderExported. Setting that flag to true leaves this
                // field null unless it is assigned separately.
                if ((object.Equals(this.m_dOrderExportedDate, value) == false)) {
                    this.m_dOrderExportedDate = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderExportedDate");
                }
            }
        }

        /// <summary>
        /// OrderSource.
        /// </summary>
        public string OrderSource {
            get {
            return this.m_strOrderSource;
            }
            set {
                // String compared ordinally, and separate from OrderCreatedSource. Each one is
                // stored only through its own setter.
                if ((object.Equals(this.m_strOrderSource, value) == false)) {
                    this.m_strOrderSource = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderSource");
                }
            }
        }

        /// <summary>
        /// OrderTotalInc.
        /// </summary>
        public System.Nullable<decimal> OrderTotalInc {
            get {
            return this.m_decOrderTotalInc;
            }
            set {
                // Not computed from OrderTotal. The two decimals are stored independently, so
                // keeping them consistent is up to whoever assigns them.
                if ((object.Equals(this.m_decOrderTotalInc, value) == false)) {
                    this.m_decOrderTotalInc = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderTotalInc");
                }
            }
        }

        /// <summary>
        /// OrderCreditID.
        /// </summary>
        public System.Nullable<decimal> OrderCreditID {
            get {
            return this.m_decOrderCreditID;
            }
            set {
                // Declared as Nullable<decimal> even though its name ends in ID. Scale is ignored,
                // so 12 and 12.0 compare equal.
                if ((object.Equals(this.m_decOrderCreditID, value) == false)) {
                    this.m_decOrderCreditID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderCreditID");
                }
            }
        }

        /// <summary>
        /// OrderFreshCarton.
        /// </summary>
        public System.Nullable<int> OrderFreshCarton {
            get {
            return this.m_intOrderFreshCarton;
            }
            set {
                // Nullable int count, not summed into OrderCartonCount. Each count field changes
                // only through its own setter.
                if ((object.Equals(this.m_intOrderFreshCarton, value) == false)) {
                    this.m_intOrderFreshCarton = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderFreshCarton");
                }
            }
        }

        /// <summary>
        /// OrderFrozenCarton.
        /// </summary>
        public System.Nullable<int> OrderFrozenCarton {
            get {
            return this.m_intOrderFrozenCarton;
            }
            set {
                // Handled the same way as OrderFreshCarton. A change from 2 to 3 stores 3, sets
                // the dirty flag and notifies "OrderFrozenCarton".
                if ((object.Equals(this.m_intOrderFrozenCarton, value) == false)) {
                    this.m_intOrderFrozenCarton = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderFrozenCarton");
                }
            }
        }

        /// <summary>
        /// OrderPalletCount.
        /// </summary>
        public System.Nullable<int> OrderPalletCount {
            get {
            return this.m_intOrderPalletCount;
            }
            set {
                // Nullable int with no bounds check. Zero and negative values are stored as they
                // come.
                if ((object.Equals(this.m_intOrderPalletCount, value) == false)) {
                    this.m_intOrderPalletCount = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderPalletCount");
                }
            }
        }

        /// <summary>
        /// OrderIsFromStore.
        /// </summary>
        public System.Nullable<bool> OrderIsFromStore {
            get {
            return this.m_blnOrderIsFromStore;
            }
            set {
                // Three-state flag. Null is kept distinct from false, so a caller can leave the
                // value unset.
                if ((object.Equals(this.m_blnOrderIsFromStore, value) == false)) {
                    this.m_blnOrderIsFromStore = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderIsFromStore");
                }
            }
        }

        /// <summary>
        /// OrderCreatedSource.
        /// </summary>
        public string OrderCreatedSource {
            get {
            return this.m_strOrderCreatedSource;
            }
            set {
                // Ordinal string comparison. "Web" and "web" are different values here and would
                // each mark the record dirty.
                if ((object.Equals(this.m_strOrderCreatedSource, value) == false)) {
                    this.m_strOrderCreatedSource = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderCreatedSource");
                }
            }
        }

        /// <summary>
        /// OrderIsSync.
        /// </summary>
        public System.Nullable<bool> OrderIsSync {
            get {
            return this.m_blnOrderIsSync;
            }
            set {
                // Nullable flag, gated like the rest. Assigning false over null counts as a
                // change.
                if ((object.Equals(this.m_blnOrderIsSync, value) == false)) {
                    this.m_blnOrderIsSync = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderIsSync");
                }
            }
        }

        /// <summary>
        /// OrderExportedProDoc.
        /// </summary>
        public System.Nullable<bool> OrderExportedProDoc {
            get {
            return this.m_blnOrderExportedProDoc;
            }
            set {
                // Export flag stored apart from OrderExported. Neither setter reads the other's
                // field.
                if ((object.Equals(this.m_blnOrderExportedProDoc, value) == false)) {
                    this.m_blnOrderExportedProDoc = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderExportedProDoc");
                }
            }
        }

        /// <summary>
        /// OrderExportedDateProDoc.
        /// </summary>
        public System.Nullable<System.DateTime> OrderExportedDateProDoc {
            get {
            return this.m_dOrderExportedDateProDoc;
            }
            set {
                // Nullable date whose equality ignores Kind. Assigning null clears it and counts
                // as a change when a date was stored.
                if ((object.Equals(this.m_dOrderExportedDateProDoc, value) == false)) {
                    this.m_dOrderExportedDateProDoc = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderExportedDateProDoc");
                }
            }
        }

        /// <summary>
        /// OrderExportedSalesForce.
        /// </summary>
        public System.Nullable<bool> OrderExportedSalesForce {
            get {
            return this.m_blnOrderExportedSalesForce;
            }
            set {
                // Three-state flag handled like the other export flags. A repeat assignment of the
                // stored value is a no-op.
                if ((object.Equals(this.m_blnOrderExportedSalesForce, value) == false)) {
                    this.m_blnOrderExportedSalesForce = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderExportedSalesForce");
                }
            }
        }

        /// <summary>
        /// OrderExportedDateSalesForce.
        /// </summary>
        public System.Nullable<System.DateTime> OrderExportedDateSalesForce {
            get {
            return this.m_dOrderExportedDateSalesForce;
            }
            set {
                // Not kept in step with OrderExportedSalesForce. Setting the flag leaves this date
                // as it was.
                if ((object.Equals(this.m_dOrderExportedDateSalesForce, value) == false)) {
                    this.m_dOrderExportedDateSalesForce = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderExportedDateSalesForce");
                }
            }
        }

        /// <summary>
        /// OrderFirstPrintedDateTime.
        /// </summary>
        public System.Nullable<System.DateTime> OrderFirstPrintedDateTime {
            get {
            return this.m_dOrderFirstPrintedDateTime;
            }
            set {
                // Stored as given. Nothing in this setter stops a later assignment from
                // overwriting an earlier first-print time.
                if ((object.Equals(this.m_dOrderFirstPrintedDateTime, value) == false)) {
                    this.m_dOrderFirstPrintedDateTime = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderFirstPrintedDateTime");
                }
            }
        }

        /// <summary>
        /// SalesForceOrderSFID.
        /// </summary>
        public string SalesForceOrderSFID {
            get {
            return this.m_strSalesForceOrderSFID;
            }
            set {
                // Identifier stored as text and compared ordinally, so a value differing only in
                // letter case counts as a change.
                if ((object.Equals(this.m_strSalesForceOrderSFID, value) == false)) {
                    this.m_strSalesForceOrderSFID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("SalesForceOrderSFID");
                }
            }
        }

        /// <summary>
        /// IsGroupInvoicing.
        /// </summary>
        public System.Nullable<bool> IsGroupInvoicing {
            get {
            return this.m_blnIsGroupInvoicing;
            }
            set {
                // Nullable flag. The Is prefix does not change handling: null, false and true are
                // all distinct.
                if ((object.Equals(this.m_blnIsGroupInvoicing, value) == false)) {
                    this.m_blnIsGroupInvoicing = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("IsGroupInvoicing");
                }
            }
        }

        /// <summary>
        /// OrderMYOBInv.
        /// </summary>
        public string OrderMYOBInv {
            get {
            return this.m_strOrderMYOBInv;
            }
            set {
                // String compared exactly. Assigning an empty value over existing text is a change
                // and marks the record dirty.
                if ((object.Equals(this.m_strOrderMYOBInv, value) == false)) {
                    this.m_strOrderMYOBInv = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderMYOBInv");
                }
            }
        }

        /// <summary>
        /// OrderRemoteID.
        /// </summary>
        public System.Nullable<System.Guid> OrderRemoteID {
            get {
            return this.m_gOrderRemoteID;
            }
            set {
                // Nullable Guid compared by value across all of its bytes. Null to any Guid is a
                // change; the same Guid reassigned is skipped.
                if ((object.Equals(this.m_gOrderRemoteID, value) == false)) {
                    this.m_gOrderRemoteID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderRemoteID");
                }
            }
        }

        /// <summary>
        /// OrderCompanyDiscount.
        /// </summary>
        public System.Nullable<decimal> OrderCompanyDiscount {
            get {
            return this.m_decOrderCompanyDiscount;
            }
            set {
                // Separate from OrderDiscount and not combined with it anywhere in this class.
                // Scale-only changes such as 5 to 5.0 are ignored.
                if ((object.Equals(this.m_decOrderCompanyDiscount, value) == false)) {
                    this.m_decOrderCompanyDiscount = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderCompanyDiscount");
                }
            }
        }

        /// <summary>
        /// OrderPrintedDate.
        /// </summary>
        public System.Nullable<System.DateTime> OrderPrintedDate {
            get {
            return this.m_dOrderPrintedDate;
            }
            set {
                // Independent of OrderPrinted. The flag and this date are each set only through
                // their own setter.
                if ((object.Equals(this.m_dOrderPrintedDate, value) == false)) {
                    this.m_dOrderPrintedDate = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderPrintedDate");
                }
            }
        }

        /// <summary>
        /// OrderWeightPicked.
        /// </summary>
        public System.Nullable<decimal> OrderWeightPicked {
            get {
            return this.m_decOrderWeightPicked;
            }
            set {
                // Decimal weight with no range check. 1.250 over 1.25 is treated as equal, so the
                // stored scale stays at 1.25.
                if ((object.Equals(this.m_decOrderWeightPicked, value) == false)) {
                    this.m_decOrderWeightPicked = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderWeightPicked");
                }
            }
        }

        /// <summary>
        /// OrderPurchaseOrderNo.
        /// </summary>
        public string OrderPurchaseOrderNo {
            get {
            return this.m_strOrderPurchaseOrderNo;
            }
            set {
                // Ordinal comparison, no trimming. Leading zeros and spaces make values differ.
                if ((object.Equals(this.m_strOrderPurchaseOrderNo, value) == false)) {
                    this.m_strOrderPurchaseOrderNo = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderPurchaseOrderNo");
                }
            }
        }

        /// <summary>
        /// OrderConNoteNo.
        /// </summary>
        public string OrderConNoteNo {
            get {
            return this.m_strOrderConNoteNo;
            }
            set {
                // Stored as text. Replacing one note number with another stores the new one and
                // raises "OrderConNoteNo".
                if ((object.Equals(this.m_strOrderConNoteNo, value) == false)) {
                    this.m_strOrderConNoteNo = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderConNoteNo");
                }
            }
        }

        /// <summary>
        /// OrderPOAUploaded.
        /// </summary>
        public System.Nullable<bool> OrderPOAUploaded {
            get {
            return this.m_blnOrderPOAUploaded;
            }
            set {
                // Three-state flag stored apart from OrderUploaded and OrderASNUploaded.
                if ((object.Equals(this.m_blnOrderPOAUploaded, value) == false)) {
                    this.m_blnOrderPOAUploaded = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderPOAUploaded");
                }
            }
        }

        /// <summary>
        /// OrderASNUploaded.
        /// </summary>
        public System.Nullable<bool> OrderASNUploaded {
            get {
            return this.m_blnOrderASNUploaded;
            }
            set {
                // Nullable flag, not linked to OrderASNNumber. Setting it leaves the number
                // untouched.
                if ((object.Equals(this.m_blnOrderASNUploaded, value) == false)) {
                    this.m_blnOrderASNUploaded = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderASNUploaded");
                }
            }
        }

        /// <summary>
        /// OrderEmailedDate.
        /// </summary>
        public System.Nullable<System.DateTime> OrderEmailedDate {
            get {
            return this.m_dOrderEmailedDate;
            }
            set {
                // Not driven by OrderEmailed. The flag and this date change only through their own
                // setters.
                if ((object.Equals(this.m_dOrderEmailedDate, value) == false)) {
                    this.m_dOrderEmailedDate = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderEmailedDate");
                }
            }
        }

        /// <summary>
        /// OrderUpdatedDate.
        /// </summary>
        public System.Nullable<System.DateTime> OrderUpdatedDate {
            get {
            return this.m_dOrderUpdatedDate;
            }
            set {
                // No other setter stamps this date. Editing other properties marks the record
                // dirty but leaves this field as it was.
                if ((object.Equals(this.m_dOrderUpdatedDate, value) == false)) {
                    this.m_dOrderUpdatedDate = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderUpdatedDate");
                }
            }
        }

        /// <summary>
        /// OrderCurrencyCode.
        /// </summary>
        public string OrderCurrencyCode {
            get {
            return this.m_strOrderCurrencyCode;
            }
            set {
                // No length or case check. "usd" and "USD" differ, and each is stored verbatim.
                if ((object.Equals(this.m_strOrderCurrencyCode, value) == false)) {
                    this.m_strOrderCurrencyCode = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderCurrencyCode");
                }
            }
        }

        /// <summary>
        /// OrderExchangeRate.
        /// </summary>
        public System.Nullable<decimal> OrderExchangeRate {
            get {
            return this.m_decOrderExchangeRate;
            }
            set {
                // Decimal rate stored whatever the state of OrderExchangeRateLocked. Scale-only
                // changes such as 1.5 to 1.50 are skipped.
                if ((object.Equals(this.m_decOrderExchangeRate, value) == false)) {
                    this.m_decOrderExchangeRate = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderExchangeRate");
                }
            }
        }

        /// <summary>
        /// OrderExchangeRateDate.
        /// </summary>
        public System.Nullable<System.DateTime> OrderExchangeRateDate {
            get {
            return this.m_dOrderExchangeRateDate;
            }
            set {
                // Nullable date, not updated when OrderExchangeRate changes. Each field is
                // assigned on its own.
                if ((object.Equals(this.m_dOrderExchangeRateDate, value) == false)) {
                    this.m_dOrderExchangeRateDate = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderExchangeRateDate");
                }
            }
        }

        /// <summary>
        /// OrderExchangeRateDealNumber.
        /// </summary>
        public string OrderExchangeRateDealNumber {
            get {
            return this.m_strOrderExchangeRateDealNumber;
            }
            set {
                // Text value with exact comparison. A null assignment over an existing deal number
                // clears it.
                if ((object.Equals(this.m_strOrderExchangeRateDealNumber, value) == false)) {
                    this.m_strOrderExchangeRateDealNumber = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderExchangeRateDealNumber");
                }
            }
        }

        /// <summary>
        /// OrderExchangeRateLocked.
        /// </summary>
        public System.Nullable<bool> OrderExchangeRateLocked {
            get {
            return this.m_blnOrderExchangeRateLocked;
            }
            set {
                // This flag is not consulted by OrderExchangeRate's setter, so the rate can still
                // change while it is true.
                if ((object.Equals(this.m_blnOrderExchangeRateLocked, value) == false)) {
                    this.m_blnOrderExchangeRateLocked = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderExchangeRateLocked");
                }
            }
        }

        /// <summary>
        /// OrderPOReceiveConfirmed.
        /// </summary>
        public System.Nullable<bool> OrderPOReceiveConfirmed {
            get {
            return this.m_blnOrderPOReceiveConfirmed;
            }
            set {
                // Three-state flag. A change from true back to null is stored and notified.
                if ((object.Equals(this.m_blnOrderPOReceiveConfirmed, value) == false)) {
                    this.m_blnOrderPOReceiveConfirmed = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderPOReceiveConfirmed");
                }
            }
        }

        /// <summary>
        /// OrderProcessed.
        /// </summary>
        public System.Nullable<bool> OrderProcessed {
            get {
            return this.m_blnOrderProcessed;
            }
            set {
                // Independent of OrderProcessedDate. Setting the flag does not record a date.
                if ((object.Equals(this.m_blnOrderProcessed, value) == false)) {
                    this.m_blnOrderProcessed = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderProcessed");
                }
            }
        }

        /// <summary>
        /// OrderProcessedDate.
        /// </summary>
        public System.Nullable<System.DateTime> OrderProcessedDate {
            get {
            return this.m_dOrderProcessedDate;
            }
            set {
                // Nullable date whose equality compares ticks only. Null means no value is stored.
                if ((object.Equals(this.m_dOrderProcessedDate, value) == false)) {
                    this.m_dOrderProcessedDate = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderProcessedDate");
                }
            }
        }

        /// <summary>
        /// OrderEmailed.
        /// </summary>
        public System.Nullable<bool> OrderEmailed {
            get {
            return this.m_blnOrderEmailed;
            }
            set {
                // Three-state flag. Nothing here connects it to OrderEmailNotified.
                if ((object.Equals(this.m_blnOrderEmailed, value) == false)) {
                    this.m_blnOrderEmailed = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderEmailed");
                }
            }
        }

        /// <summary>
        /// OrderASNNumber.
        /// </summary>
        public string OrderASNNumber {
            get {
            return this.m_strOrderASNNumber;
            }
            set {
                // String compared ordinally, separate from the OrderASNUploaded flag.
                if ((object.Equals(this.m_strOrderASNNumber, value) == false)) {
                    this.m_strOrderASNNumber = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderASNNumber");
                }
            }
        }

        /// <summary>
        /// IncotermID.
        /// </summary>
        public System.Nullable<int> IncotermID {
            get {
            return this.m_intIncotermID;
            }
            set {
                // Nullable int. Null and 0 differ, and any int value is accepted.
                if ((object.Equals(this.m_intIncotermID, value) == false)) {
                    this.m_intIncotermID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("IncotermID");
                }
            }
        }

        /// <summary>
        /// OrderEmailNotified.
        /// </summary>
        public System.Nullable<bool> OrderEmailNotified {
            get {
            return this.m_blnOrderEmailNotified;
            }
            set {
                // Nullable flag with the standard gate. A repeat assignment is ignored.
                if ((object.Equals(this.m_blnOrderEmailNotified, value) == false)) {
                    this.m_blnOrderEmailNotified = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderEmailNotified");
                }
            }
        }

        /// <summary>
        /// OrderEmailNotifiedDate.
        /// </summary>
        public System.Nullable<System.DateTime> OrderEmailNotifiedDate {
            get {
            return this.m_dOrderEmailNotifiedDate;
            }
            set {
                // Stored independently of OrderEmailNotified. Equality ignores Kind, as for every
                // DateTime here.
                if ((object.Equals(this.m_dOrderEmailNotifiedDate, value) == false)) {
                    this.m_dOrderEmailNotifiedDate = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderEmailNotifiedDate");
                }
            }
        }

        /// <summary>
        /// OrderApplyFreight.
        /// </summary>
        public System.Nullable<bool> OrderApplyFreight {
            get {
            return this.m_blnOrderApplyFreight;
            }
            set {
                // Three-state flag. Nothing in this class adjusts any total when it changes.
                if ((object.Equals(this.m_blnOrderApplyFreight, value) == false)) {
                    this.m_blnOrderApplyFreight = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderApplyFreight");
                }
            }
        }

        /// <summary>
        /// OrderBuyerCode.
        /// </summary>
        public string OrderBuyerCode {
            get {
            return this.m_strOrderBuyerCode;
            }
            set {
                // Text code with exact, case-sensitive comparison and no trimming.
                if ((object.Equals(this.m_strOrderBuyerCode, value) == false)) {
                    this.m_strOrderBuyerCode = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderBuyerCode");
                }
            }
        }

        /// <summary>
        /// OrderSupplierCode.
        /// </summary>
        public string OrderSupplierCode {
            get {
            return this.m_strOrderSupplierCode;
            }
            set {
                // Handled the same as OrderBuyerCode. A different string stores it, marks the
                // record dirty and notifies.
                if ((object.Equals(this.m_strOrderSupplierCode, value) == false)) {
                    this.m_strOrderSupplierCode = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderSupplierCode");
                }
            }
        }

        /// <summary>
        /// OrderShipToDCCode.
        /// </summary>
        public string OrderShipToDCCode {
            get {
            return this.m_strOrderShipToDCCode;
            }
            set {
                // Ordinal string comparison. Null and text are distinct values.
                if ((object.Equals(this.m_strOrderShipToDCCode, value) == false)) {
                    this.m_strOrderShipToDCCode = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderShipToDCCode");
                }
            }
        }

        /// <summary>
        /// OrderVersionNo.
        /// </summary>
        public string OrderVersionNo {
            get {
            return this.m_strOrderVersionNo;
            }
            set {
                // Compared as text, not as a number. "10" over "9" is simply a different string,
                // and no ordering is enforced.
                if ((object.Equals(this.m_strOrderVersionNo, value) == false)) {
                    this.m_strOrderVersionNo = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderVersionNo");
                }
            }
        }

        /// <summary>
        /// OrderDeliveryDate.
        /// </summary>
        public System.Nullable<System.DateTime> OrderDeliveryDate {
            get {
            return this.m_dOrderDeliveryDate;
            }
            set {
                // Nullable date with no check against OrderedDate. An earlier delivery date is
                // accepted.
                if ((object.Equals(this.m_dOrderDeliveryDate, value) == false)) {
                    this.m_dOrderDeliveryDate = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderDeliveryDate");
                }
            }
        }

        /// <summary>
        /// OrderLockMachine.
        /// </summary>
        public string OrderLockMachine {
            get {
            return this.m_strOrderLockMachine;
            }
            set {
                // Stored apart from OrderLocked, OrderLockBy and OrderLockDateTime. Each lock
                // field changes only through its own setter.
                if ((object.Equals(this.m_strOrderLockMachine, value) == false)) {
                    this.m_strOrderLockMachine = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderLockMachine");
                }
            }
        }

        /// <summary>
        /// OrderLockBy.
        /// </summary>
        public string OrderLockBy {
            get {
            return this.m_strOrderLockBy;
            }
            set {
                // Exact text comparison. Changing the case of the stored value counts as a change.
                if ((object.Equals(this.m_strOrderLockBy, value) == false)) {
                    this.m_strOrderLockBy = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderLockBy");
                }
            }
        }

        /// <summary>
        /// PaymentTermID.
        /// </summary>
        public System.Nullable<int> PaymentTermID {
            get {
            return this.m_intPaymentTermID;
            }
            set {
                // Nullable int, not tied to OrderCreditDays. Each one is set independently.
                if ((object.Equals(this.m_intPaymentTermID, value) == false)) {
                    this.m_intPaymentTermID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PaymentTermID");
                }
            }
        }

        /// <summary>
        /// OrderCreditDays.
        /// </summary>
        public string OrderCreditDays {
            get {
            return this.m_strOrderCreditDays;
            }
            set {
                // Held as a string, not a number. "30" and "030" differ and are stored as given.
                if ((object.Equals(this.m_strOrderCreditDays, value) == false)) {
                    this.m_strOrderCreditDays = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderCreditDays");
                }
            }
        }

        /// <summary>
        /// OrderPickSlipPrinted.
        /// </summary>
        public System.Nullable<bool> OrderPickSlipPrinted {
            get {
            return this.m_blnOrderPickSlipPrinted;
            }
            set {
                // Three-state flag, independent of OrderPickSlipPrintedDate.
                if ((object.Equals(this.m_blnOrderPickSlipPrinted, value) == false)) {
                    this.m_blnOrderPickSlipPrinted = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderPickSlipPrinted");
                }
            }
        }

        /// <summary>
        /// OrderPickSlipPrintedDate.
        /// </summary>
        public System.Nullable<System.DateTime> OrderPickSlipPrintedDate {
            get {
            return this.m_dOrderPickSlipPrintedDate;
            }
            set {
                // Not set by OrderPickSlipPrinted. Null clears it, and that counts as a change
                // when a date was stored.
                if ((object.Equals(this.m_dOrderPickSlipPrintedDate, value) == false)) {
                    this.m_dOrderPickSlipPrintedDate = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderPickSlipPrintedDate");
                }
            }
        }

        /// <summary>
        /// OrderExcludeReport.
        /// </summary>
        public bool OrderExcludeReport {
            get {
            return this.m_blnOrderExcludeReport;
            }
            set {
                // Non-nullable, unlike most flags after OrderInactive, so it is always true or
                // false and never unset.
                if ((object.Equals(this.m_blnOrderExcludeReport, value) == false)) {
                    this.m_blnOrderExcludeReport = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderExcludeReport");
                }
            }
        }
        
        /// <summary>
        /// OrderPriceReset.
        /// </summary>
        public bool OrderPriceReset {
            get {
            return this.m_blnOrderPriceReset;
            }
            set {
                // Plain bool with the same gate. Only a flip between false and true stores the
                // value, sets the dirty flag and raises "OrderPriceReset".
                if ((object.Equals(this.m_blnOrderPriceReset, value) == false)) {
                    this.m_blnOrderPriceReset = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderPriceReset");
                }
            }
        }
        #endregion
    }
}
