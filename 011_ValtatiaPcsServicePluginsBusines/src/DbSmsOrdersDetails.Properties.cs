/*
 * Holds one order-detail row as change-tracked properties and builds that row from a
 * SqlDataReader. Every property setter here follows the same path: compare the stored field with
 * the new value through object.Equals, and only on a difference store it, set m_blnIsDirty and
 * raise a change notice under the property's name. The public constructor marks an instance as
 * new. The reader constructor fills every field straight from result columns 0 through 46 by
 * position, bypassing the setters, so loading neither sets the dirty flag nor raises notices.
 */
using System;
using System.Data.SqlClient;
using System.ComponentModel;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsOrdersDetails: INotifyPropertyChanged
    {
        /// <summary>
        /// Setting the same text again, including null over null, is no change: nothing is stored,
        /// the dirty flag stays as it was and no notice is raised.
        /// </summary>
        public string OrdersDetailNotePicked
        {
            get {
                return this.m_strOrdersDetailNotePicked;
            }
            set {
                // object.Equals treats two nulls as equal and null against a value as unequal,
                // then falls back to string equality, which is case-sensitive, so "abc" replacing
                // "ABC" counts as a change.
                if (!object.Equals(this.m_strOrdersDetailNotePicked, value))
                {
                    this.m_strOrdersDetailNotePicked = value;
                    // The dirty flag is set before the notice goes out, so a listener reacting to
                    // the event already sees the object as modified.
                    this.m_blnIsDirty = true;
                    // Listeners match on this literal, so it has to stay identical to the property
                    // name if the property is renamed.
                    this.RaisePropertyChanged("OrdersDetailNotePicked");
                }
            }
        }
        /// <summary>
        /// Three states are tracked here: null, true and false; moving from null to false is a
        /// change and marks the row dirty.
        /// </summary>
        public bool? OrderDetailMarkProduction
        {
            get {
                return this.m_blnOrderDetailMarkProduction;
            }
            set {
                // The nullable values are boxed for object.Equals, and an empty bool? boxes to
                // null, so null against false compares unequal rather than as false equals false.
                if (!object.Equals(this.m_blnOrderDetailMarkProduction, value))
                {
                    this.m_blnOrderDetailMarkProduction = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderDetailMarkProduction");
                }
            }
        }
        /// <summary>
        /// Decimal equality ignores scale, so with 1.0 stored, assigning 1.00 is not a change: the
        /// field keeps 1.0 and the row is not marked dirty.
        /// </summary>
        public decimal? OrderDetailPackageSize
        {
            get {
                return this.m_decOrderDetailPackageSize;
            }
            set {
                // A value that differs only in trailing zeros passes this check as equal and is
                // dropped, not stored.
                if (!object.Equals(this.m_decOrderDetailPackageSize, value))
                {
                    this.m_decOrderDetailPackageSize = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderDetailPackageSize");
                }
            }
        }
        /// <summary>
        /// Same compare, store, dirty and notify sequence as the other decimal properties, with
        /// null and numeric values told apart by the boxed comparison.
        /// </summary>
        public decimal? ItemQuantityOriginal
        {
            get {
                return this.m_decItemQuantityOriginal;
            }
            set {
                if (!object.Equals(this.m_decItemQuantityOriginal, value))
                {
                    this.m_decItemQuantityOriginal = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ItemQuantityOriginal");
                }
            }
        }
        /// <summary>
        /// Kept as text, so a code such as "0012" keeps its leading zeros and is compared character
        /// for character.
        /// </summary>
        public string OrdersDetailEANCode
        {
            get {
                return this.m_strOrdersDetailEANCode;
            }
            set {
                if (!object.Equals(this.m_strOrdersDetailEANCode, value))
                {
                    this.m_strOrdersDetailEANCode = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailEANCode");
                }
            }
        }
        /// <summary>
        /// An empty int? and zero are different values here; moving from null to 0 marks the row
        /// dirty.
        /// </summary>
        public int? OrdersDetailUnitPerLayer
        {
            get {
                return this.m_intOrdersDetailUnitPerLayer;
            }
            set {
                if (!object.Equals(this.m_intOrdersDetailUnitPerLayer, value))
                {
                    this.m_intOrdersDetailUnitPerLayer = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailUnitPerLayer");
                }
            }
        }
        /// <summary>
        /// Same nullable int handling as the property above.
        /// </summary>
        public int? OrdersDetailLayerPerPallet
        {
            get {
                return this.m_intOrdersDetailLayerPerPallet;
            }
            set {
                if (!object.Equals(this.m_intOrdersDetailLayerPerPallet, value))
                {
                    this.m_intOrdersDetailLayerPerPallet = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailLayerPerPallet");
                }
            }
        }
        /// <summary>
        /// Reference texts compare exactly, so a change in case or surrounding spaces counts as an
        /// edit.
        /// </summary>
        public string OrdersDetailItemRefNo
        {
            get {
                return this.m_strOrdersDetailItemRefNo;
            }
            set {
                if (!object.Equals(this.m_strOrdersDetailItemRefNo, value))
                {
                    this.m_strOrdersDetailItemRefNo = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailItemRefNo");
                }
            }
        }
        public string OrdersDetailItemVendorRefNo
        {
            get {
                return this.m_strOrdersDetailItemVendorRefNo;
            }
            set {
                if (!object.Equals(this.m_strOrdersDetailItemVendorRefNo, value))
                {
                    this.m_strOrdersDetailItemVendorRefNo = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailItemVendorRefNo");
                }
            }
        }
        /// <summary>
        /// Any text difference, even only in letter case, marks the row dirty.
        /// </summary>
        public string OrdersDetailUOM
        {
            get {
                return this.m_strOrdersDetailUOM;
            }
            set {
                if (!object.Equals(this.m_strOrdersDetailUOM, value))
                {
                    this.m_strOrdersDetailUOM = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailUOM");
                }
            }
        }
        public string OrdersDetailConsumerUnit
        {
            get {
                return this.m_strOrdersDetailConsumerUnit;
            }
            set {
                if (!object.Equals(this.m_strOrdersDetailConsumerUnit, value))
                {
                    this.m_strOrdersDetailConsumerUnit = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailConsumerUnit");
                }
            }
        }
        /// <summary>
        /// Null means no count was loaded or set; 0 is a distinct stored value.
        /// </summary>
        public int? OrderItemPieces
        {
            get {
                return this.m_intOrderItemPieces;
            }
            set {
                if (!object.Equals(this.m_intOrderItemPieces, value))
                {
                    this.m_intOrderItemPieces = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderItemPieces");
                }
            }
        }
        /// <summary>
        /// Compared and flagged like every other string property; no trimming or normalisation is
        /// applied before the compare.
        /// </summary>
        public string OrdersDetailLockBy
        {
            get {
                return this.m_strOrdersDetailLockBy;
            }
            set {
                if (!object.Equals(this.m_strOrdersDetailLockBy, value))
                {
                    this.m_strOrdersDetailLockBy = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailLockBy");
                }
            }
        }
        /// <summary>
        /// Like the other bool? properties, null is its own state and differs from false.
        /// </summary>
        public bool? OrdersDetailProductTax
        {
            get {
                return this.m_blnOrdersDetailProductTax;
            }
            set {
                if (!object.Equals(this.m_blnOrdersDetailProductTax, value))
                {
                    this.m_blnOrdersDetailProductTax = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailProductTax");
                }
            }
        }
        /// <summary>
        /// Stored exactly as given; the setter does no format check on the identifier.
        /// </summary>
        public string ExternalOrderLineID
        {
            get {
                return this.m_strExternalOrderLineID;
            }
            set {
                if (!object.Equals(this.m_strExternalOrderLineID, value))
                {
                    this.m_strExternalOrderLineID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ExternalOrderLineID");
                }
            }
        }
        /// <summary>
        /// Held as text, so numeric-looking values such as "10" and "010" differ and replacing one
        /// with the other marks the row dirty.
        /// </summary>
        public string ExternalLineNumber
        {
            get {
                return this.m_strExternalLineNumber;
            }
            set {
                if (!object.Equals(this.m_strExternalLineNumber, value))
                {
                    this.m_strExternalLineNumber = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ExternalLineNumber");
                }
            }
        }
        /// <summary>
        /// Only the new flag is set; every property starts at its type's default, null for the
        /// nullable and string ones, until assigned.
        /// </summary>
        public DbSmsOrdersDetails()
        {
            m_blnIsNew = true;
        }

        /// <summary>
        /// Columns are read by ordinal, so the query feeding this reader must return them in
        /// exactly this order; adding or moving a column in the query shifts every later field.
        /// Fields are written directly, so a freshly loaded row carries no dirty flag and no
        /// notices are raised.
        /// </summary>
        protected DbSmsOrdersDetails(SqlDataReader drReader)
        {
            // Ordinals 0 to 3 have no IsDBNull guard, so each must hold a value its conversion
            // accepts or construction fails partway through.
            m_intOrderID = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[0]);
            m_intProductID = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[1]);
            m_strOrderItemType = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader[2]);
            m_decItemUnitPrice = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[3]);
            // The nullable pattern: a DBNull column becomes default(decimal?), an empty value, and
            // only a real value goes through the conversion.
            m_decItemQuantity = drReader.IsDBNull(4) ? default(decimal?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[4]);
            m_decOrderItemWeight = drReader.IsDBNull(5) ? default(decimal?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[5]);
            m_decOrderItemQuantity = drReader.IsDBNull(6) ? default(decimal?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[6]);
            // Ordinals 7 to 10 are read without an IsDBNull guard as well, and land in
            // non-nullable boolean and string fields.
            m_blnProductPick = Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[7]);
            m_strPriceChangeReason = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader[8]);
            m_blnOrderItemWeightBased = Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[9]);
            m_blnInPickingList = Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[10]);
            // For text columns DBNull is swapped for null before the call, so DBNull itself never
            // reaches the conversion.
            m_strOrderItemNote = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(11) ? null : (Object)drReader[11]);
            m_intOrderDetailsID = drReader.IsDBNull(12) ? default(int?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[12]);
            m_strOrderItemPickInfo = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(13) ? null : (Object)drReader[13]);
            m_decOrderItemCost = drReader.IsDBNull(14) ? default(decimal?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[14]);
            m_strOrderItemStatusCode = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(15) ? null : (Object)drReader[15]);
            m_blnOrderItemReady = drReader.IsDBNull(16) ? default(bool?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[16]);
            m_blnOrderItemIsProduced = drReader.IsDBNull(17) ? default(bool?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[17]);
            // The VB date conversion yields a DateTime; both date bounds at 18 and 19 stay empty
            // when their columns are DBNull.
            m_dOrdersDetailMinBBD = drReader.IsDBNull(18) ? default(DateTime?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToDate(drReader[18]);
            m_dOrdersDetailMaxBBD = drReader.IsDBNull(19) ? default(DateTime?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToDate(drReader[19]);
            m_strOrdersDetailBatchNo = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(20) ? null : (Object)drReader[20]);
            m_blnOrdersDetailLock = drReader.IsDBNull(21) ? default(bool?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[21]);
            // Lock date, machine and the lock flag at 21 are loaded independently, so any of them
            // can be empty while another holds a value.
            m_dOrdersDetailLockDate = drReader.IsDBNull(22) ? default(DateTime?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToDate(drReader[22]);
            m_strOrdersDetailLockMachine = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(23) ? null : (Object)drReader[23]);
            m_blnOrdersDetailLevelUpdated = drReader.IsDBNull(24) ? default(bool?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[24]);
            m_intOrdersDetailCartonCount = drReader.IsDBNull(25) ? default(int?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[25]);
            m_intOrdersDetailCartonPicked = drReader.IsDBNull(26) ? default(int?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[26]);
            // Read as a 64-bit integer, so values beyond the int range at this ordinal still load.
            m_lngOrdersDetailOnlineLineID = drReader.IsDBNull(27) ? default(long?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToLong(drReader[27]);
            m_strOrdersDetailLotNo = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(28) ? null : (Object)drReader[28]);
            m_decOrdersDetailQtyPicked = drReader.IsDBNull(29) ? default(decimal?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[29]);
            m_decOrdersDetailWgtPicked = drReader.IsDBNull(30) ? default(decimal?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[30]);
            // Ordinals 31 to 46 line up, in order, with the properties declared in this file: 31
            // fills OrdersDetailNotePicked and 46 fills ExternalLineNumber.
            m_strOrdersDetailNotePicked = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(31) ? null : (Object)drReader[31]);
            m_blnOrderDetailMarkProduction = drReader.IsDBNull(32) ? default(bool?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[32]);
            m_decOrderDetailPackageSize = drReader.IsDBNull(33) ? default(decimal?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[33]);
            // Loaded into the same field that ItemQuantityOriginal exposes, independently of the
            // quantity read at ordinal 4.
            m_decItemQuantityOriginal = drReader.IsDBNull(34) ? default(decimal?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[34]);
            // The column value is turned into text without numeric parsing, so what the column
            // holds is kept as the text the conversion returns.
            m_strOrdersDetailEANCode = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(35) ? null : (Object)drReader[35]);
            m_intOrdersDetailUnitPerLayer = drReader.IsDBNull(36) ? default(int?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[36]);
            m_intOrdersDetailLayerPerPallet = drReader.IsDBNull(37) ? default(int?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[37]);
            m_strOrdersDetailItemRefNo = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(38) ? null : (Object)drReader[38]);
            m_strOrdersDetailItemVendorRefNo = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(39) ? null : (Object)drReader[39]);
            m_strOrdersDetailUOM = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(40) ? null : (Object)drReader[40]);
            m_strOrdersDetailConsumerUnit = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(41) ? null : (Object)drReader[41]);
            // Ordinal 42 feeds OrderItemPieces; DBNull leaves it empty rather than 0.
            m_intOrderItemPieces = drReader.IsDBNull(42) ? default(int?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[42]);
            m_strOrdersDetailLockBy = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(43) ? null : (Object)drReader[43]);
            // The product tax flag keeps three states after load: empty for DBNull, otherwise true
            // or false.
            m_blnOrdersDetailProductTax = drReader.IsDBNull(44) ? default(bool?) : Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[44]);
            m_strExternalOrderLineID = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(45) ? null : (Object)drReader[45]);
            // The last ordinal read; a query returning fewer than 47 columns fails here or earlier
            // when the reader is indexed.
            m_strExternalLineNumber = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(46) ? null : (Object)drReader[46]);
        }
    }
}
