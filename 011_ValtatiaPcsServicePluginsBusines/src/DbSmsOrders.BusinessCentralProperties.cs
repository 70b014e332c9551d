/*
 * Adds extra order columns to the DbSmsOrders entity as properties that follow one pattern. Each
 * setter compares the incoming value with its backing field and returns without effect when they
 * are equal. Otherwise it stores the value, sets m_blnIsDirty and raises PropertyChanged with the
 * property's own name. A newly constructed instance is flagged as new through m_blnIsNew.
 */
using System;
using System.ComponentModel;

// This file contains the additional properties that are used in Orders table to work with extention table on BC side
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsOrders : INotifyPropertyChanged
    {
        #region Properties
        public System.Nullable<bool> OrderExportedBC
        {
            get { return this.m_blnOrderExportedBC; }
            set
            {
                // object.Equals boxes both sides, so null compared with null is equal and raises
                // nothing, while going from null to false counts as a change.
                if (!object.Equals(this.m_blnOrderExportedBC, value))
                {
                    this.m_blnOrderExportedBC = value;

                    // The dirty flag is set before the event is raised, so PropertyChanged
                    // handlers already see the record as modified.
                    this.m_blnIsDirty = true;
                    // The name string must match the property name exactly, or listeners bound to
                    // OrderExportedBC will not refresh.
                    RaisePropertyChanged("OrderExportedBC");
                }
            }
        }

        public System.Nullable<System.DateTime> OrderExportedBCDate
        {
            get { return this.m_dOrderExportedBCDate; }
            set
            {
                if (!object.Equals(this.m_dOrderExportedBCDate, value))
                {
                    this.m_dOrderExportedBCDate = value;

                    this.m_blnIsDirty = true;
                    RaisePropertyChanged("OrderExportedBCDate");
                }
            }
        }

        public decimal OrderManualDiscount
        {
            get { return this.m_decOrderManualDiscount; }
            set
            {
                // Decimal equality compares numeric value, not scale, so replacing 1.0m with 1.00m
                // is treated as no change and leaves the dirty flag untouched.
                if (!object.Equals(this.m_decOrderManualDiscount, value))
                {
                    this.m_decOrderManualDiscount = value;

                    this.m_blnIsDirty = true;
                    RaisePropertyChanged("OrderManualDiscount");
                }
            }
        }

        public int OrderTypeID
        {
            get { return this.m_intOrderTypeID; }
            set
            {
                if (!object.Equals(this.m_intOrderTypeID, value))
                {
                    this.m_intOrderTypeID = value;

                    this.m_blnIsDirty = true;
                    RaisePropertyChanged("OrderTypeID");
                }
            }
        }

        public System.Nullable<long> LinkedOrderID
        {
            get { return this.m_lngLinkedOrderID; }
            set
            {
                if (!object.Equals(this.m_lngLinkedOrderID, value))
                {
                    this.m_lngLinkedOrderID = value;

                    this.m_blnIsDirty = true;
                    RaisePropertyChanged("LinkedOrderID");
                }
            }
        }

        public string PickUpLocation
        {
            get { return this.m_strPickUpLocation; }
            set
            {
                // String comparison here is ordinal and case-sensitive, so changing "a" to "A"
                // marks the record dirty.
                if (!object.Equals(this.m_strPickUpLocation, value))
                {
                    this.m_strPickUpLocation = value;

                    this.m_blnIsDirty = true;
                    RaisePropertyChanged("PickUpLocation");
                }
            }
        }
        #endregion Properties

        #region Constructors
        public DbSmsOrders()
        {
            // Only m_blnIsNew is set, so a fresh instance starts new but not dirty until a setter
            // assigns a different value.
            m_blnIsNew = true;
        }

        #endregion Constructors
    }
}
