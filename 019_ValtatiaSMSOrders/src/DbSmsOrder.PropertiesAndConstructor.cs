/*
 * Holds an SMS order's column values in private fields and exposes each one through a property
 * whose setter compares the incoming value with the stored one using object.Equals. Only when they
 * differ does the setter store the value, set m_blnIsDirty and raise a change notification
 * carrying the property's name, so bound views refresh and the record is flagged as changed.
 * Assigning an equal value leaves the field, the flag and the event untouched. The parameterless
 * constructor marks a fresh instance as new.
 */
using System;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsOrder : INotifyPropertyChanged
    {

        /// <summary>
        /// For nullable dates, object.Equals returns true for two nulls, so assigning null over
        /// null does nothing, while moving from null to a date or back counts as a change.
        /// </summary>
        public System.Nullable<DateTime> OrderPriceResetDate
        {
            get
            {
                return m_dOrderPriceResetDate;
            }
            set
            {
                if (!object.Equals(m_dOrderPriceResetDate, value))
                {
                    // The field is written before the dirty flag and the event, so a
                    // PropertyChanged handler that reads the property sees the new value and finds
                    // the flag already set.
                    m_dOrderPriceResetDate = value;
                    m_blnIsDirty = true;
                    // The literal name must match the property name exactly for bindings to react.
                    // Renaming a property means editing this string too, because CallerMemberName
                    // is imported but the names are passed explicitly.
                    RaisePropertyChanged("OrderPriceResetDate");
                }
            }
        }
        public string ExternalOrderID
        {
            get
            {
                return m_strExternalOrderID;
            }
            set
            {
                // String equality here is ordinal and case-sensitive, so changing "abc" to "ABC"
                // marks the record dirty, and null and an empty string also count as different.
                if (!object.Equals(m_strExternalOrderID, value))
                {
                    m_strExternalOrderID = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ExternalOrderID");
                }
            }
        }
        public bool OrderConfirmationSMS
        {
            get
            {
                return m_blnOrderConfirmationSMS;
            }
            set
            {
                // Both bools are boxed for the comparison, so assigning true over true raises
                // nothing.
                if (!object.Equals(m_blnOrderConfirmationSMS, value))
                {
                    m_blnOrderConfirmationSMS = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("OrderConfirmationSMS");
                }
            }
        }
        public System.Nullable<DateTime> OrderConfirmationSMSDate
        {
            get
            {
                return m_dOrderConfirmationSMSDate;
            }
            set
            {
                if (!object.Equals(m_dOrderConfirmationSMSDate, value))
                {
                    m_dOrderConfirmationSMSDate = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("OrderConfirmationSMSDate");
                }
            }
        }
        /// <summary>
        /// This flag has three states, and null, false and true all compare as different, so going
        /// from null to false is a change that sets the dirty flag.
        /// </summary>
        public System.Nullable<bool> OrderExportedBC
        {
            get
            {
                return m_blnOrderExportedBC;
            }
            set
            {
                if (!object.Equals(m_blnOrderExportedBC, value))
                {
                    m_blnOrderExportedBC = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("OrderExportedBC");
                }
            }
        }
        public System.Nullable<DateTime> OrderExportedBCDate
        {
            get
            {
                return m_dOrderExportedBCDate;
            }
            set
            {
                if (!object.Equals(m_dOrderExportedBCDate, value))
                {
                    m_dOrderExportedBCDate = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("OrderExportedBCDate");
                }
            }
        }
        public decimal OrderManualDiscount
        {
            get
            {
                return m_decOrderManualDiscount;
            }
            set
            {
                // decimal equality ignores scale, so assigning 1.00m over 1.0m is not a change: no
                // event fires and the stored value keeps its old scale.
                if (!object.Equals(m_decOrderManualDiscount, value))
                {
                    m_decOrderManualDiscount = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("OrderManualDiscount");
                }
            }
        }
        public int OrderTypeID
        {
            get
            {
                return m_intOrderTypeID;
            }
            set
            {
                // An int field defaults to 0, so assigning 0 to a fresh instance neither marks it
                // dirty nor notifies.
                if (!object.Equals(m_intOrderTypeID, value))
                {
                    m_intOrderTypeID = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("OrderTypeID");
                }
            }
        }
        public System.Nullable<long> LinkedOrderID
        {
            get
            {
                return m_lngLinkedOrderID;
            }
            set
            {
                // Both sides are long?, so the boxed values compare as longs by value, and null
                // against null is equal.
                if (!object.Equals(m_lngLinkedOrderID, value))
                {
                    m_lngLinkedOrderID = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("LinkedOrderID");
                }
            }
        }
        public string PickUpLocation
        {
            get
            {
                return m_strPickUpLocation;
            }
            set
            {
                if (!object.Equals(m_strPickUpLocation, value))
                {
                    m_strPickUpLocation = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("PickUpLocation");
                }
            }
        }
        public bool FuelLevyApplied
        {
            get
            {
                return m_blnFuelLevyApplied;
            }
            set
            {
                // The same guard applies as for the other flags: re-assigning the current value is
                // ignored.
                if (!object.Equals(m_blnFuelLevyApplied, value))
                {
                    m_blnFuelLevyApplied = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("FuelLevyApplied");
                }
            }
        }
        public System.Nullable<bool> ExportedSyrelix
        {
            get
            {
                return m_blnExportedSyrelix;
            }
            set
            {
                if (!object.Equals(m_blnExportedSyrelix, value))
                {
                    m_blnExportedSyrelix = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ExportedSyrelix");
                }
            }
        }
        public System.Nullable<DateTime> ExportedSyrelixDate
        {
            get
            {
                return m_dExportedSyrelixDate;
            }
            set
            {
                // DateTime equality compares ticks only, so a value with the same ticks but a
                // different DateTimeKind is treated as unchanged and is not stored.
                if (!object.Equals(m_dExportedSyrelixDate, value))
                {
                    m_dExportedSyrelixDate = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ExportedSyrelixDate");
                }
            }
        }
        public System.Nullable<bool> SyrelixOrderLocked
        {
            get
            {
                return m_blnSyrelixOrderLocked;
            }
            set
            {
                // This setter follows the same pattern as the other nullable flags, so null, false
                // and true are distinct states and each switch between them raises a notification.
                if (!object.Equals(m_blnSyrelixOrderLocked, value))
                {
                    m_blnSyrelixOrderLocked = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("SyrelixOrderLocked");
                }
            }
        }
        public System.Nullable<DateTime> SyrelixOrderDelayTimeStamp
        {
            get
            {
                return m_dSyrelixOrderDelayTimeStamp;
            }
            set
            {
                // This timestamp follows the same tick-based comparison, so writing back an
                // identical timestamp does not dirty the record.
                if (!object.Equals(m_dSyrelixOrderDelayTimeStamp, value))
                {
                    m_dSyrelixOrderDelayTimeStamp = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("SyrelixOrderDelayTimeStamp");
                }
            }
        }

        public DbSmsOrder()
        {
            // Only the constructor sets m_blnIsNew in this class. The setters above change
            // m_blnIsDirty but leave m_blnIsNew as it is.
            m_blnIsNew = true;
        }
    }

}
