/*
 * Builds one order-detail object from the current row of an open SqlDataReader, and raises change
 * notifications for it. The constructor gets a set of column ordinals along with the reader. An
 * ordinal of -1 means that column is not in the result set, so the matching field is skipped and
 * keeps its initial value. Columns that are present are converted with the Visual Basic
 * Conversions helpers, and most of them turn a database NULL into a null string or an empty
 * nullable first. RaisePropertyChanged passes a property name to any handlers attached to
 * PropertyChanged.
 */
using System;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsOrderDetail : INotifyPropertyChanged
    {
        #region Constructor
        /// <summary>
        /// Reads only the row the reader is on and never calls Read, so the caller must advance the
        /// reader first and keep it open until the constructor returns. Each ordinal goes straight
        /// to this reader's indexer and IsDBNull, so the ordinals must describe this same result
        /// set. Each field is guarded on its own, so a query may supply any subset of columns: a
        /// result set with only OrderID and ProductID fills those two fields and leaves the rest
        /// untouched.
        /// </summary>
        public DbSmsOrderDetail(SqlDataReader drReader, DbSmsOrderDetail.Ordinals oOrdinals)
        {
            // The -1 guard is the only test of whether a column was selected. The reader's indexer
            // throws IndexOutOfRangeException for -1, so every read below sits behind the same
            // check.
            if (oOrdinals.FieldOrderID > -1)
            {
                // OrderID, ProductID, OrderItemType and ItemUnitPrice are converted with no
                // IsDBNull test and no NULL mapping, so they are read as columns that always hold
                // a value.
                this.m_intOrderID = Conversions.ToInteger(drReader[oOrdinals.FieldOrderID]);
            }
            if (oOrdinals.FieldProductID > -1)
            {
                this.m_intProductID = Conversions.ToInteger(drReader[oOrdinals.FieldProductID]);
            }
            if (oOrdinals.FieldOrderItemType > -1)
            {
                this.m_strOrderItemType = Conversions.ToString(drReader[oOrdinals.FieldOrderItemType]);
            }
            if (oOrdinals.FieldItemUnitPrice > -1)
            {
                this.m_decItemUnitPrice = Conversions.ToDecimal(drReader[oOrdinals.FieldItemUnitPrice]);
            }
            // From here on, nullable numeric columns use a ternary. A NULL becomes an empty
            // Decimal? (HasValue false); any other value is converted. A NULL quantity therefore
            // stays distinct from a quantity of 0.
            if (oOrdinals.FieldItemQuantity > -1)
                this.m_decItemQuantity = !drReader.IsDBNull(oOrdinals.FieldItemQuantity) ? Conversions.ToDecimal(drReader[oOrdinals.FieldItemQuantity]) : (Decimal?)new Decimal?();
            if (oOrdinals.FieldOrderItemWeight > -1)
                this.m_decOrderItemWeight = !drReader.IsDBNull(oOrdinals.FieldOrderItemWeight) ? Conversions.ToDecimal(drReader[oOrdinals.FieldOrderItemWeight]) : (Decimal?)new Decimal?();
            if (oOrdinals.FieldOrderItemQuantity > -1)
                this.m_decOrderItemQuantity = !drReader.IsDBNull(oOrdinals.FieldOrderItemQuantity) ? Conversions.ToDecimal(drReader[oOrdinals.FieldOrderItemQuantity]) : (Decimal?)new Decimal?();
            // ProductPick, PriceChangeReason, OrderItemWeightBased and InPickingList, like the
            // first four, get no NULL check. Conversions.ToBoolean also accepts numbers, turning 0
            // into false and any other number into true.
            if (oOrdinals.FieldProductPick > -1)
            {
                this.m_blnProductPick = Conversions.ToBoolean(drReader[oOrdinals.FieldProductPick]);
            }
            if (oOrdinals.FieldPriceChangeReason > -1)
            {
                this.m_strPriceChangeReason = Conversions.ToString(drReader[oOrdinals.FieldPriceChangeReason]);
            }
            if (oOrdinals.FieldOrderItemWeightBased > -1)
            {
                this.m_blnOrderItemWeightBased = Conversions.ToBoolean(drReader[oOrdinals.FieldOrderItemWeightBased]);
            }
            if (oOrdinals.FieldInPickingList > -1)
            {
                this.m_blnInPickingList = Conversions.ToBoolean(drReader[oOrdinals.FieldInPickingList]);
            }
            // Text columns swap a NULL for a C# null before converting, and Conversions.ToString
            // returns null for a null argument. So a NULL note ends up as a null string rather
            // than going through a conversion of DBNull.
            if (oOrdinals.FieldOrderItemNote > -1)
            {
                this.m_strOrderItemNote = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderItemNote) ? null: drReader[oOrdinals.FieldOrderItemNote]);
            }
            // OrderDetailsID is held as a nullable Int32, so a NULL here leaves the field with no
            // value instead of 0.
            if (oOrdinals.FieldOrderDetailsID > -1)
                this.m_intOrderDetailsID = !drReader.IsDBNull(oOrdinals.FieldOrderDetailsID) ? Conversions.ToInteger(drReader[oOrdinals.FieldOrderDetailsID]) : (Int32?)new Int32?();
            if (oOrdinals.FieldOrderItemPickInfo > -1)
            {
                this.m_strOrderItemPickInfo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderItemPickInfo) ? null: drReader[oOrdinals.FieldOrderItemPickInfo]);
            }
            if (oOrdinals.FieldOrderItemCost > -1)
                this.m_decOrderItemCost = !drReader.IsDBNull(oOrdinals.FieldOrderItemCost) ? Conversions.ToDecimal(drReader[oOrdinals.FieldOrderItemCost]) : (Decimal?)new Decimal?();
            if (oOrdinals.FieldOrderItemStatusCode > -1)
            {
                this.m_strOrderItemStatusCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderItemStatusCode) ? null: drReader[oOrdinals.FieldOrderItemStatusCode]);
            }
            if (oOrdinals.FieldOrderItemReady > -1)
                this.m_blnOrderItemReady = !drReader.IsDBNull(oOrdinals.FieldOrderItemReady) ? Conversions.ToBoolean(drReader[oOrdinals.FieldOrderItemReady]) : (Boolean?)new Boolean?();
            if (oOrdinals.FieldOrderItemIsProduced > -1)
                this.m_blnOrderItemIsProduced = !drReader.IsDBNull(oOrdinals.FieldOrderItemIsProduced) ? Conversions.ToBoolean(drReader[oOrdinals.FieldOrderItemIsProduced]) : (Boolean?)new Boolean?();
            // Date columns go through Conversions.ToDate into DateTime?. A NULL in
            // OrdersDetailMinBBD or OrdersDetailMaxBBD gives no value rather than
            // DateTime.MinValue.
            if (oOrdinals.FieldOrdersDetailMinBBD > -1)
                this.m_dOrdersDetailMinBBD = !drReader.IsDBNull(oOrdinals.FieldOrdersDetailMinBBD) ? Conversions.ToDate(drReader[oOrdinals.FieldOrdersDetailMinBBD]) : (DateTime?)new DateTime?();
            if (oOrdinals.FieldOrdersDetailMaxBBD > -1)
                this.m_dOrdersDetailMaxBBD = !drReader.IsDBNull(oOrdinals.FieldOrdersDetailMaxBBD) ? Conversions.ToDate(drReader[oOrdinals.FieldOrdersDetailMaxBBD]) : (DateTime?)new DateTime?();
            if (oOrdinals.FieldOrdersDetailBatchNo > -1)
            {
                this.m_strOrdersDetailBatchNo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailBatchNo) ? null: drReader[oOrdinals.FieldOrdersDetailBatchNo]);
            }
            // The lock columns (flag, date, machine and, further down, LockBy) are each read on
            // their own. One row can carry a lock flag with a NULL date, and nothing here checks
            // that they agree.
            if (oOrdinals.FieldOrdersDetailLock > -1)
                this.m_blnOrdersDetailLock = !drReader.IsDBNull(oOrdinals.FieldOrdersDetailLock) ? Conversions.ToBoolean(drReader[oOrdinals.FieldOrdersDetailLock]) : (Boolean?)new Boolean?();
            if (oOrdinals.FieldOrdersDetailLockDate > -1)
                this.m_dOrdersDetailLockDate = !drReader.IsDBNull(oOrdinals.FieldOrdersDetailLockDate) ? Conversions.ToDate(drReader[oOrdinals.FieldOrdersDetailLockDate]) : (DateTime?)new DateTime?();
            if (oOrdinals.FieldOrdersDetailLockMachine > -1)
            {
                this.m_strOrdersDetailLockMachine = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailLockMachine) ? null: drReader[oOrdinals.FieldOrdersDetailLockMachine]);
            }
            if (oOrdinals.FieldOrdersDetailLevelUpdated > -1)
                this.m_blnOrdersDetailLevelUpdated = !drReader.IsDBNull(oOrdinals.FieldOrdersDetailLevelUpdated) ? Conversions.ToBoolean(drReader[oOrdinals.FieldOrdersDetailLevelUpdated]) : (Boolean?)new Boolean?();
            if (oOrdinals.FieldOrdersDetailCartonCount > -1)
                this.m_intOrdersDetailCartonCount = !drReader.IsDBNull(oOrdinals.FieldOrdersDetailCartonCount) ? Conversions.ToInteger(drReader[oOrdinals.FieldOrdersDetailCartonCount]) : (Int32?)new Int32?();
            if (oOrdinals.FieldOrdersDetailCartonPicked > -1)
                this.m_intOrdersDetailCartonPicked = !drReader.IsDBNull(oOrdinals.FieldOrdersDetailCartonPicked) ? Conversions.ToInteger(drReader[oOrdinals.FieldOrdersDetailCartonPicked]) : (Int32?)new Int32?();
            if (oOrdinals.FieldOrdersDetailOnlineLineID > -1)
            {
                // This line tests IsDBNull first and uses default(Nullable<long>), which is the
                // same empty value as new Int64?(). Conversions.ToLong keeps the full 64-bit
                // range, so an ID above Int32.MaxValue (2,147,483,647) is read intact.
                m_lngOrdersDetailOnlineLineID = (drReader.IsDBNull(oOrdinals.FieldOrdersDetailOnlineLineID) ? default(Nullable<long>) : Conversions.ToLong(drReader[oOrdinals.FieldOrdersDetailOnlineLineID]));
            }
            if (oOrdinals.FieldOrdersDetailLotNo > -1)
            {
                this.m_strOrdersDetailLotNo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailLotNo) ? null: drReader[oOrdinals.FieldOrdersDetailLotNo]);
            }
            if (oOrdinals.FieldOrdersDetailQtyPicked > -1)
                this.m_decOrdersDetailQtyPicked = !drReader.IsDBNull(oOrdinals.FieldOrdersDetailQtyPicked) ? Conversions.ToDecimal(drReader[oOrdinals.FieldOrdersDetailQtyPicked]) : (Decimal?)new Decimal?();
            if (oOrdinals.FieldOrdersDetailWgtPicked > -1)
                this.m_decOrdersDetailWgtPicked = !drReader.IsDBNull(oOrdinals.FieldOrdersDetailWgtPicked) ? Conversions.ToDecimal(drReader[oOrdinals.FieldOrdersDetailWgtPicked]) : (Decimal?)new Decimal?();
            if (oOrdinals.FieldOrdersDetailNotePicked > -1)
            {
                this.m_strOrdersDetailNotePicked = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailNotePicked) ? null: drReader[oOrdinals.FieldOrdersDetailNotePicked]);
            }
            if (oOrdinals.FieldOrderDetailMarkProduction > -1)
                this.m_blnOrderDetailMarkProduction = !drReader.IsDBNull(oOrdinals.FieldOrderDetailMarkProduction) ? Conversions.ToBoolean(drReader[oOrdinals.FieldOrderDetailMarkProduction]) : (Boolean?)new Boolean?();
            if (oOrdinals.FieldOrderDetailPackageSize > -1)
                this.m_decOrderDetailPackageSize = !drReader.IsDBNull(oOrdinals.FieldOrderDetailPackageSize) ? Conversions.ToDecimal(drReader[oOrdinals.FieldOrderDetailPackageSize]) : (Decimal?)new Decimal?();
            if (oOrdinals.FieldItemQuantityOriginal > -1)
                this.m_decItemQuantityOriginal = !drReader.IsDBNull(oOrdinals.FieldItemQuantityOriginal) ? Conversions.ToDecimal(drReader[oOrdinals.FieldItemQuantityOriginal]) : (Decimal?)new Decimal?();
            if (oOrdinals.FieldOrdersDetailEANCode > -1)
            {
                this.m_strOrdersDetailEANCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailEANCode) ? null: drReader[oOrdinals.FieldOrdersDetailEANCode]);
            }
            if (oOrdinals.FieldOrdersDetailUnitPerLayer > -1)
                this.m_intOrdersDetailUnitPerLayer = !drReader.IsDBNull(oOrdinals.FieldOrdersDetailUnitPerLayer) ? Conversions.ToInteger(drReader[oOrdinals.FieldOrdersDetailUnitPerLayer]) : (Int32?)new Int32?();
            if (oOrdinals.FieldOrdersDetailLayerPerPallet > -1)
                this.m_intOrdersDetailLayerPerPallet = !drReader.IsDBNull(oOrdinals.FieldOrdersDetailLayerPerPallet) ? Conversions.ToInteger(drReader[oOrdinals.FieldOrdersDetailLayerPerPallet]) : (Int32?)new Int32?();
            if (oOrdinals.FieldOrdersDetailItemRefNo > -1)
            {
                this.m_strOrdersDetailItemRefNo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailItemRefNo) ? null: drReader[oOrdinals.FieldOrdersDetailItemRefNo]);
            }
            if (oOrdinals.FieldOrdersDetailItemVendorRefNo > -1)
            {
                this.m_strOrdersDetailItemVendorRefNo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailItemVendorRefNo) ? null: drReader[oOrdinals.FieldOrdersDetailItemVendorRefNo]);
            }
            if (oOrdinals.FieldOrdersDetailUOM > -1)
            {
                this.m_strOrdersDetailUOM = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailUOM) ? null: drReader[oOrdinals.FieldOrdersDetailUOM]);
            }
            if (oOrdinals.FieldOrdersDetailConsumerUnit > -1)
            {
                this.m_strOrdersDetailConsumerUnit = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailConsumerUnit) ? null: drReader[oOrdinals.FieldOrdersDetailConsumerUnit]);
            }
            // Pieces, like the carton counts above, is an Int32?, so a NULL count stays apart from
            // a count of 0.
            if (oOrdinals.FieldOrderItemPieces > -1)
                this.m_intOrderItemPieces = !drReader.IsDBNull(oOrdinals.FieldOrderItemPieces) ? Conversions.ToInteger(drReader[oOrdinals.FieldOrderItemPieces]) : (Int32?)new Int32?();
            if (oOrdinals.FieldOrdersDetailLockBy > -1)
            {
                this.m_strOrdersDetailLockBy = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailLockBy) ? null: drReader[oOrdinals.FieldOrdersDetailLockBy]);
            }
            if (oOrdinals.FieldOrdersDetailProductTax > -1)
                this.m_blnOrdersDetailProductTax = !drReader.IsDBNull(oOrdinals.FieldOrdersDetailProductTax) ? Conversions.ToBoolean(drReader[oOrdinals.FieldOrdersDetailProductTax]) : (Boolean?)new Boolean?();
            // The external line ID and line number are converted to strings, not integers, so
            // whatever text the column holds is kept as is. A NULL gives null.
            if (oOrdinals.FieldExternalOrderLineID > -1)
            {
                this.m_strExternalOrderLineID = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldExternalOrderLineID) ? null: drReader[oOrdinals.FieldExternalOrderLineID]);
            }
            if (oOrdinals.FieldExternalLineNumber > -1)
            {
                this.m_strExternalLineNumber = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldExternalLineNumber) ? null: drReader[oOrdinals.FieldExternalLineNumber]);
            }
            if (oOrdinals.FieldOrdersDetailCredit > -1)
                this.m_intOrdersDetailCredit = !drReader.IsDBNull(oOrdinals.FieldOrdersDetailCredit) ? Conversions.ToInteger(drReader[oOrdinals.FieldOrdersDetailCredit]) : (Int32?)new Int32?();
            if (oOrdinals.FieldExternalOrderedCount > -1)
                this.m_decExternalOrderedCount = !drReader.IsDBNull(oOrdinals.FieldExternalOrderedCount) ? Conversions.ToDecimal(drReader[oOrdinals.FieldExternalOrderedCount]) : (Decimal?)new Decimal?();
            // MetaData is the last column read, and a NULL leaves the field null. The constructor
            // does not loop over the reader's columns, so a new column needs its own ordinal guard
            // and assignment in the same form.
            if (oOrdinals.FieldOrdersDetailMetaData > -1)
            {
                this.m_strOrdersDetailMetaData = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailMetaData) ? null: drReader[oOrdinals.FieldOrdersDetailMetaData]);
            }
        }
        #endregion
		/// <summary>
		/// Raises PropertyChanged with this object as sender and the given name as the changed
		/// property, so listeners can tell which value moved.
		/// </summary>
		protected void RaisePropertyChanged(string strPropertyName)
		{
			// The null test skips the call when PropertyChangedEvent holds no handler, since
			// invoking a null delegate would throw NullReferenceException.
			if (PropertyChangedEvent != null)
			{
				// A new PropertyChangedEventArgs is built on each call and carries the name
				// exactly as the caller passed it.
				PropertyChangedEvent(this, new PropertyChangedEventArgs(strPropertyName));
			}
		}
    }
}
