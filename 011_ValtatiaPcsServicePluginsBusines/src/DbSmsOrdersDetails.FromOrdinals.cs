/*
 * Builds one order-detail object from the current row of a SqlDataReader and provides the change
 * notification used by data binding. The Ordinals argument gives a column index for each field. An
 * index of -1 or lower leaves that field at its default, so a query that selects only some columns
 * can still use this constructor. Values are coerced with the VisualBasic Conversions helpers. The
 * reader must already be on a row, because the constructor reads only the current record and never
 * advances it.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General {

public partial class DbSmsOrdersDetails : INotifyPropertyChanged {
    /// <summary>
    /// Fills the backing fields directly instead of going through properties, so nothing in this
    /// constructor calls RaisePropertyChanged and no listener sees the initial load. Each block
    /// follows the same pattern: check the ordinal, then read the value by index. Blocks are
    /// independent, so their order does not matter.
    /// </summary>
    public DbSmsOrdersDetails(SqlDataReader drReader, Ordinals oOrdinals) {
        // Zero is a valid ordinal, the first column, so the test is greater than -1 rather than
        // greater than zero.
        if (oOrdinals.FieldOrderID > -1) {
            // There is no IsDBNull guard here or for ProductID, unit price or the three flags
            // below, so a NULL in these columns goes straight into the conversion.
            m_intOrderID = Conversions.ToInteger(drReader[oOrdinals.FieldOrderID]);
        }

        if (oOrdinals.FieldProductID > -1) {
            m_intProductID = Conversions.ToInteger(drReader[oOrdinals.FieldProductID]);
        }

        if (oOrdinals.FieldOrderItemType > -1) {
            // Order item type has no null guard, unlike the later strings, so a DBNull value is
            // handed to Conversions.ToString as is.
            m_strOrderItemType = Conversions.ToString(drReader[oOrdinals.FieldOrderItemType]);
        }

        if (oOrdinals.FieldItemUnitPrice > -1) {
            m_decItemUnitPrice = Conversions.ToDecimal(drReader[oOrdinals.FieldItemUnitPrice]);
        }

        if (oOrdinals.FieldItemQuantity > -1) {
            // The null check comes first so a SQL NULL becomes a null decimal and never reaches
            // the conversion. A NULL quantity gives null, while a stored 2.5 gives 2.5m.
            m_decItemQuantity = drReader.IsDBNull(oOrdinals.FieldItemQuantity) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldItemQuantity]);
        }

        if (oOrdinals.FieldOrderItemWeight > -1) {
            m_decOrderItemWeight = drReader.IsDBNull(oOrdinals.FieldOrderItemWeight) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldOrderItemWeight]);
        }

        if (oOrdinals.FieldOrderItemQuantity > -1) {
            m_decOrderItemQuantity = drReader.IsDBNull(oOrdinals.FieldOrderItemQuantity) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldOrderItemQuantity]);
        }

        if (oOrdinals.FieldProductPick > -1) {
            // Conversions.ToBoolean also accepts numeric values, treating nonzero as true. A bit
            // column holding 1 gives true and 0 gives false.
            m_blnProductPick = Conversions.ToBoolean(drReader[oOrdinals.FieldProductPick]);
        }

        if (oOrdinals.FieldPriceChangeReason > -1) {
            m_strPriceChangeReason = Conversions.ToString(drReader[oOrdinals.FieldPriceChangeReason]);
        }

        if (oOrdinals.FieldOrderItemWeightBased > -1) {
            m_blnOrderItemWeightBased = Conversions.ToBoolean(drReader[oOrdinals.FieldOrderItemWeightBased]);
        }

        if (oOrdinals.FieldInPickingList > -1) {
            m_blnInPickingList = Conversions.ToBoolean(drReader[oOrdinals.FieldInPickingList]);
        }

        if (oOrdinals.FieldOrderItemNote > -1) {
            // The string pattern passes null into Conversions.ToString, which returns null. A NULL
            // note therefore ends as a null string, not an empty one, and later code must allow
            // for that.
            m_strOrderItemNote = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderItemNote) ? null : drReader[oOrdinals.FieldOrderItemNote]);
        }

        if (oOrdinals.FieldOrderDetailsID > -1) {
            // The detail ID is nullable even though OrderID above is not. A row from a query that
            // yields no detail record can still load with this ID left null.
            m_intOrderDetailsID = drReader.IsDBNull(oOrdinals.FieldOrderDetailsID) ? default(int?) : Conversions.ToInteger(drReader[oOrdinals.FieldOrderDetailsID]);
        }

        if (oOrdinals.FieldOrderItemPickInfo > -1) {
            m_strOrderItemPickInfo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderItemPickInfo) ? null : drReader[oOrdinals.FieldOrderItemPickInfo]);
        }

        if (oOrdinals.FieldOrderItemCost > -1) {
            m_decOrderItemCost = drReader.IsDBNull(oOrdinals.FieldOrderItemCost) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldOrderItemCost]);
        }

        if (oOrdinals.FieldOrderItemStatusCode > -1) {
            m_strOrderItemStatusCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderItemStatusCode) ? null : drReader[oOrdinals.FieldOrderItemStatusCode]);
        }

        if (oOrdinals.FieldOrderItemReady > -1) {
            // Nullable bools keep a third state. A NULL ready flag stays null rather than
            // collapsing to false, so callers can tell unknown from not ready.
            m_blnOrderItemReady = drReader.IsDBNull(oOrdinals.FieldOrderItemReady) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderItemReady]);
        }

        if (oOrdinals.FieldOrderItemIsProduced > -1) {
            m_blnOrderItemIsProduced = drReader.IsDBNull(oOrdinals.FieldOrderItemIsProduced) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderItemIsProduced]);
        }

        if (oOrdinals.FieldOrdersDetailMinBBD > -1) {
            // Minimum and maximum best-before dates are read separately, and nothing here checks
            // that min is not later than max.
            m_dOrdersDetailMinBBD = drReader.IsDBNull(oOrdinals.FieldOrdersDetailMinBBD) ? default(DateTime?) : Conversions.ToDate(drReader[oOrdinals.FieldOrdersDetailMinBBD]);
        }

        if (oOrdinals.FieldOrdersDetailMaxBBD > -1) {
            m_dOrdersDetailMaxBBD = drReader.IsDBNull(oOrdinals.FieldOrdersDetailMaxBBD) ? default(DateTime?) : Conversions.ToDate(drReader[oOrdinals.FieldOrdersDetailMaxBBD]);
        }

        if (oOrdinals.FieldOrdersDetailBatchNo > -1) {
            m_strOrdersDetailBatchNo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailBatchNo) ? null : drReader[oOrdinals.FieldOrdersDetailBatchNo]);
        }

        if (oOrdinals.FieldOrdersDetailLock > -1) {
            m_blnOrdersDetailLock = drReader.IsDBNull(oOrdinals.FieldOrdersDetailLock) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldOrdersDetailLock]);
        }

        if (oOrdinals.FieldOrdersDetailLockDate > -1) {
            // The lock fields (flag, date, machine and, further down, the locking user) are loaded
            // independently. A row can carry a lock date with a null flag, and that combination is
            // kept as read.
            m_dOrdersDetailLockDate = drReader.IsDBNull(oOrdinals.FieldOrdersDetailLockDate) ? default(DateTime?) : Conversions.ToDate(drReader[oOrdinals.FieldOrdersDetailLockDate]);
        }

        if (oOrdinals.FieldOrdersDetailLockMachine > -1) {
            m_strOrdersDetailLockMachine = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailLockMachine) ? null : drReader[oOrdinals.FieldOrdersDetailLockMachine]);
        }

        if (oOrdinals.FieldOrdersDetailLevelUpdated > -1) {
            m_blnOrdersDetailLevelUpdated = drReader.IsDBNull(oOrdinals.FieldOrdersDetailLevelUpdated) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldOrdersDetailLevelUpdated]);
        }

        if (oOrdinals.FieldOrdersDetailCartonCount > -1) {
            // Carton count and cartons picked are both nullable ints. With count 10 and picked
            // NULL, the object holds 10 and null, not 10 and 0.
            m_intOrdersDetailCartonCount = drReader.IsDBNull(oOrdinals.FieldOrdersDetailCartonCount) ? default(int?) : Conversions.ToInteger(drReader[oOrdinals.FieldOrdersDetailCartonCount]);
        }

        if (oOrdinals.FieldOrdersDetailCartonPicked > -1) {
            m_intOrdersDetailCartonPicked = drReader.IsDBNull(oOrdinals.FieldOrdersDetailCartonPicked) ? default(int?) : Conversions.ToInteger(drReader[oOrdinals.FieldOrdersDetailCartonPicked]);
        }

        if (oOrdinals.FieldOrdersDetailOnlineLineID > -1) {
            // The online line ID is the only long in the row, read with Conversions.ToLong so
            // values wider than an int still fit.
            m_lngOrdersDetailOnlineLineID = drReader.IsDBNull(oOrdinals.FieldOrdersDetailOnlineLineID) ? default(long?) : Conversions.ToLong(drReader[oOrdinals.FieldOrdersDetailOnlineLineID]);
        }

        if (oOrdinals.FieldOrdersDetailLotNo > -1) {
            m_strOrdersDetailLotNo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailLotNo) ? null : drReader[oOrdinals.FieldOrdersDetailLotNo]);
        }

        if (oOrdinals.FieldOrdersDetailQtyPicked > -1) {
            m_decOrdersDetailQtyPicked = drReader.IsDBNull(oOrdinals.FieldOrdersDetailQtyPicked) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldOrdersDetailQtyPicked]);
        }

        if (oOrdinals.FieldOrdersDetailWgtPicked > -1) {
            m_decOrdersDetailWgtPicked = drReader.IsDBNull(oOrdinals.FieldOrdersDetailWgtPicked) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldOrdersDetailWgtPicked]);
        }

        if (oOrdinals.FieldOrdersDetailNotePicked > -1) {
            m_strOrdersDetailNotePicked = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailNotePicked) ? null : drReader[oOrdinals.FieldOrdersDetailNotePicked]);
        }

        if (oOrdinals.FieldOrderDetailMarkProduction > -1) {
            m_blnOrderDetailMarkProduction = drReader.IsDBNull(oOrdinals.FieldOrderDetailMarkProduction) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderDetailMarkProduction]);
        }

        if (oOrdinals.FieldOrderDetailPackageSize > -1) {
            // Package size is kept apart from the unit-per-layer and layer-per-pallet integers
            // below. No arithmetic between them happens here.
            m_decOrderDetailPackageSize = drReader.IsDBNull(oOrdinals.FieldOrderDetailPackageSize) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldOrderDetailPackageSize]);
        }

        if (oOrdinals.FieldItemQuantityOriginal > -1) {
            // The original quantity is loaded next to the current ItemQuantity, so both values
            // stay available side by side.
            m_decItemQuantityOriginal = drReader.IsDBNull(oOrdinals.FieldItemQuantityOriginal) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldItemQuantityOriginal]);
        }

        if (oOrdinals.FieldOrdersDetailEANCode > -1) {
            m_strOrdersDetailEANCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailEANCode) ? null : drReader[oOrdinals.FieldOrdersDetailEANCode]);
        }

        if (oOrdinals.FieldOrdersDetailUnitPerLayer > -1) {
            m_intOrdersDetailUnitPerLayer = drReader.IsDBNull(oOrdinals.FieldOrdersDetailUnitPerLayer) ? default(int?) : Conversions.ToInteger(drReader[oOrdinals.FieldOrdersDetailUnitPerLayer]);
        }

        if (oOrdinals.FieldOrdersDetailLayerPerPallet > -1) {
            m_intOrdersDetailLayerPerPallet = drReader.IsDBNull(oOrdinals.FieldOrdersDetailLayerPerPallet) ? default(int?) : Conversions.ToInteger(drReader[oOrdinals.FieldOrdersDetailLayerPerPallet]);
        }

        if (oOrdinals.FieldOrdersDetailItemRefNo > -1) {
            m_strOrdersDetailItemRefNo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailItemRefNo) ? null : drReader[oOrdinals.FieldOrdersDetailItemRefNo]);
        }

        if (oOrdinals.FieldOrdersDetailItemVendorRefNo > -1) {
            m_strOrdersDetailItemVendorRefNo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailItemVendorRefNo) ? null : drReader[oOrdinals.FieldOrdersDetailItemVendorRefNo]);
        }

        if (oOrdinals.FieldOrdersDetailUOM > -1) {
            m_strOrdersDetailUOM = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailUOM) ? null : drReader[oOrdinals.FieldOrdersDetailUOM]);
        }

        if (oOrdinals.FieldOrdersDetailConsumerUnit > -1) {
            m_strOrdersDetailConsumerUnit = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailConsumerUnit) ? null : drReader[oOrdinals.FieldOrdersDetailConsumerUnit]);
        }

        if (oOrdinals.FieldOrderItemPieces > -1) {
            // Pieces is an integer count, separate from the decimal quantity and weight fields.
            m_intOrderItemPieces = drReader.IsDBNull(oOrdinals.FieldOrderItemPieces) ? default(int?) : Conversions.ToInteger(drReader[oOrdinals.FieldOrderItemPieces]);
        }

        if (oOrdinals.FieldOrdersDetailLockBy > -1) {
            m_strOrdersDetailLockBy = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrdersDetailLockBy) ? null : drReader[oOrdinals.FieldOrdersDetailLockBy]);
        }

        if (oOrdinals.FieldOrdersDetailProductTax > -1) {
            m_blnOrdersDetailProductTax = drReader.IsDBNull(oOrdinals.FieldOrdersDetailProductTax) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldOrdersDetailProductTax]);
        }

        if (oOrdinals.FieldExternalOrderLineID > -1) {
            // The external line ID and line number are both kept as strings, so any leading zeros
            // or non-numeric text in the source column are preserved.
            m_strExternalOrderLineID = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldExternalOrderLineID) ? null : drReader[oOrdinals.FieldExternalOrderLineID]);
        }

        if (oOrdinals.FieldExternalLineNumber > -1) {
            m_strExternalLineNumber = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldExternalLineNumber) ? null : drReader[oOrdinals.FieldExternalLineNumber]);
        }
    }

    /// <summary>
    /// Subclasses and property setters call this with the property name so bound listeners refresh
    /// that value.
    /// </summary>
    protected void RaisePropertyChanged(string strPropertyName) {
        // Copying the event to a local first means that if another thread removes the last handler
        // between the null check and the call, the invocation still uses the delegate that was
        // checked, not a null one.
        var evt = PropertyChanged;
        if (evt != null) {
            // The sender is this instance, and the name passes through unchanged. A null or empty
            // name is forwarded as given.
            evt(this, new PropertyChangedEventArgs(strPropertyName));
        }
    }
}
}
