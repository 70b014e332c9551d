/*
 * Binds one order-detail record to a SqlCommand that the caller has already built, for insert,
 * update or delete. Values are written by position into the command's existing parameter
 * collection, so the command must list its parameters in exactly this order. Insert and update
 * write the same 47 slots from the same fields. Delete writes only the first two slots. Every
 * method reads the private backing fields directly, so no property getter logic or PropertyChanged
 * notification of this partial class runs while parameters are filled.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsOrdersDetails : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Fills slots 0 through 46 of scCommand.Parameters from this record. The collection must
        /// already hold at least 47 parameters, because indexing past its end throws. Parameters
        /// beyond index 46 are left as they are. The method only assigns Value and never adds,
        /// removes or retypes parameters, so the SqlDbType and size set up by the caller stay in
        /// force.
        /// </summary>
        protected void SetParamsInsert(System.Data.SqlClient.SqlCommand scCommand)
        {
            // Slots 0 to 10 are assigned without any DBNull mapping: the key pair, item type, unit
            // price, reason text and the three flags. Whatever the fields hold, including a null
            // string, is placed in Value unchanged.
            scCommand.Parameters[0].Value = this.m_intOrderID;
            scCommand.Parameters[1].Value = this.m_intProductID;
            scCommand.Parameters[2].Value = this.m_strOrderItemType;
            scCommand.Parameters[3].Value = this.m_decItemUnitPrice;
            // Optional numbers become SQL NULL through DBNull.Value, because a plain null Value is
            // not sent as SQL NULL. Casting both branches to object gives the conditional a common
            // type. For example, 2.5m gives a boxed decimal 2.5 in slot 4, and null gives
            // DBNull.Value.
            scCommand.Parameters[4].Value = this.m_decItemQuantity.HasValue ? ((object)this.m_decItemQuantity.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[5].Value = this.m_decOrderItemWeight.HasValue ? ((object)this.m_decOrderItemWeight.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[6].Value = this.m_decOrderItemQuantity.HasValue ? ((object)this.m_decOrderItemQuantity.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[7].Value = this.m_blnProductPick;
            scCommand.Parameters[8].Value = this.m_strPriceChangeReason;
            scCommand.Parameters[9].Value = this.m_blnOrderItemWeightBased;
            scCommand.Parameters[10].Value = this.m_blnInPickingList;
            // Optional strings use ?? instead of HasValue. Only a null reference becomes
            // DBNull.Value. An empty string "" is bound as an empty string and is not turned into
            // NULL.
            scCommand.Parameters[11].Value = ((object)this.m_strOrderItemNote) ?? ((object)global::System.DBNull.Value);
            // The detail-row identifier is optional here and sits at slot 12, not at the front. It
            // is bound like any other nullable value, so a record with no identifier yet sends
            // NULL in this slot.
            scCommand.Parameters[12].Value = this.m_intOrderDetailsID.HasValue ? ((object)this.m_intOrderDetailsID.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[13].Value = ((object)this.m_strOrderItemPickInfo) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[14].Value = this.m_decOrderItemCost.HasValue ? ((object)this.m_decOrderItemCost.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[15].Value = ((object)this.m_strOrderItemStatusCode) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[16].Value = this.m_blnOrderItemReady.HasValue ? ((object)this.m_blnOrderItemReady.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[17].Value = this.m_blnOrderItemIsProduced.HasValue ? ((object)this.m_blnOrderItemIsProduced.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            // The two date bounds in slots 18 and 19 are mapped one by one. One can be NULL while
            // the other holds a value, and no check here requires the minimum to be before the
            // maximum.
            scCommand.Parameters[18].Value = this.m_dOrdersDetailMinBBD.HasValue ? ((object)this.m_dOrdersDetailMinBBD.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[19].Value = this.m_dOrdersDetailMaxBBD.HasValue ? ((object)this.m_dOrdersDetailMaxBBD.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[20].Value = ((object)this.m_strOrdersDetailBatchNo) ?? ((object)global::System.DBNull.Value);
            // The lock flag, lock date, lock machine (slot 23) and lock-by text (slot 43) are
            // bound as four separate values. Nothing here keeps them consistent with each other;
            // for example, the flag may be true while the date is NULL.
            scCommand.Parameters[21].Value = this.m_blnOrdersDetailLock.HasValue ? ((object)this.m_blnOrdersDetailLock.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[22].Value = this.m_dOrdersDetailLockDate.HasValue ? ((object)this.m_dOrdersDetailLockDate.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[23].Value = ((object)this.m_strOrdersDetailLockMachine) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[24].Value = this.m_blnOrdersDetailLevelUpdated.HasValue ? ((object)this.m_blnOrdersDetailLevelUpdated.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[25].Value = this.m_intOrdersDetailCartonCount.HasValue ? ((object)this.m_intOrdersDetailCartonCount.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[26].Value = this.m_intOrdersDetailCartonPicked.HasValue ? ((object)this.m_intOrdersDetailCartonPicked.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            // The online line identifier is the only long-typed nullable in the set. A value such
            // as 9000000000 goes through boxed as a long. The range of the receiving parameter
            // then decides whether it fits.
            scCommand.Parameters[27].Value = this.m_lngOrdersDetailOnlineLineID.HasValue ? ((object)this.m_lngOrdersDetailOnlineLineID.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[28].Value = ((object)this.m_strOrdersDetailLotNo) ?? ((object)global::System.DBNull.Value);
            // Picked quantity and picked weight in slots 29 and 30 are independent of the ordered
            // quantity and weight in slots 4 to 6. No arithmetic relates them here.
            scCommand.Parameters[29].Value = this.m_decOrdersDetailQtyPicked.HasValue ? ((object)this.m_decOrdersDetailQtyPicked.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[30].Value = this.m_decOrdersDetailWgtPicked.HasValue ? ((object)this.m_decOrdersDetailWgtPicked.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[31].Value = ((object)this.m_strOrdersDetailNotePicked) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[32].Value = this.m_blnOrderDetailMarkProduction.HasValue ? ((object)this.m_blnOrderDetailMarkProduction.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[33].Value = this.m_decOrderDetailPackageSize.HasValue ? ((object)this.m_decOrderDetailPackageSize.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[34].Value = this.m_decItemQuantityOriginal.HasValue ? ((object)this.m_decItemQuantityOriginal.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[35].Value = ((object)this.m_strOrdersDetailEANCode) ?? ((object)global::System.DBNull.Value);
            // The per-layer and per-pallet counts are bound as given, with no cross-check against
            // the carton counts in slots 25 and 26.
            scCommand.Parameters[36].Value = this.m_intOrdersDetailUnitPerLayer.HasValue ? ((object)this.m_intOrdersDetailUnitPerLayer.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[37].Value = this.m_intOrdersDetailLayerPerPallet.HasValue ? ((object)this.m_intOrdersDetailLayerPerPallet.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[38].Value = ((object)this.m_strOrdersDetailItemRefNo) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[39].Value = ((object)this.m_strOrdersDetailItemVendorRefNo) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[40].Value = ((object)this.m_strOrdersDetailUOM) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[41].Value = ((object)this.m_strOrdersDetailConsumerUnit) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[42].Value = this.m_intOrderItemPieces.HasValue ? ((object)this.m_intOrderItemPieces.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[43].Value = ((object)this.m_strOrdersDetailLockBy) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[44].Value = this.m_blnOrdersDetailProductTax.HasValue ? ((object)this.m_blnOrdersDetailProductTax.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            // The two external line references in slots 45 and 46 are strings, so a missing value
            // must be null to reach the database as NULL. An empty string is sent as an empty
            // string.
            scCommand.Parameters[45].Value = ((object)this.m_strExternalOrderLineID) ?? ((object)global::System.DBNull.Value);
            // This is the last slot insert writes. If a column is added, the same index must be
            // added to SetParamsUpdate and to the command's parameter list, in the same position,
            // or later values shift into the wrong columns.
            scCommand.Parameters[46].Value = ((object)this.m_strExternalLineNumber) ?? ((object)global::System.DBNull.Value);
        }

        /// <summary>
        /// Writes the same 47 slots, from the same fields, in the same order as SetParamsInsert.
        /// The update command therefore has to declare its parameters in the insert layout. Which
        /// of these values the statement uses to find the row depends on the command text. If the
        /// command has fewer than 47 parameters, the assignment fails at the first missing index.
        /// </summary>
        protected void SetParamsUpdate(System.Data.SqlClient.SqlCommand scCommand)
        {
            // The order and product identifiers are again bound first and without DBNull mapping,
            // at the same indexes the delete method uses.
            scCommand.Parameters[0].Value = this.m_intOrderID;
            scCommand.Parameters[1].Value = this.m_intProductID;
            scCommand.Parameters[2].Value = this.m_strOrderItemType;
            scCommand.Parameters[3].Value = this.m_decItemUnitPrice;
            scCommand.Parameters[4].Value = this.m_decItemQuantity.HasValue ? ((object)this.m_decItemQuantity.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[5].Value = this.m_decOrderItemWeight.HasValue ? ((object)this.m_decOrderItemWeight.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[6].Value = this.m_decOrderItemQuantity.HasValue ? ((object)this.m_decOrderItemQuantity.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[7].Value = this.m_blnProductPick;
            scCommand.Parameters[8].Value = this.m_strPriceChangeReason;
            scCommand.Parameters[9].Value = this.m_blnOrderItemWeightBased;
            scCommand.Parameters[10].Value = this.m_blnInPickingList;
            scCommand.Parameters[11].Value = ((object)this.m_strOrderItemNote) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[12].Value = this.m_intOrderDetailsID.HasValue ? ((object)this.m_intOrderDetailsID.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[13].Value = ((object)this.m_strOrderItemPickInfo) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[14].Value = this.m_decOrderItemCost.HasValue ? ((object)this.m_decOrderItemCost.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[15].Value = ((object)this.m_strOrderItemStatusCode) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[16].Value = this.m_blnOrderItemReady.HasValue ? ((object)this.m_blnOrderItemReady.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[17].Value = this.m_blnOrderItemIsProduced.HasValue ? ((object)this.m_blnOrderItemIsProduced.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[18].Value = this.m_dOrdersDetailMinBBD.HasValue ? ((object)this.m_dOrdersDetailMinBBD.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[19].Value = this.m_dOrdersDetailMaxBBD.HasValue ? ((object)this.m_dOrdersDetailMaxBBD.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[20].Value = ((object)this.m_strOrdersDetailBatchNo) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[21].Value = this.m_blnOrdersDetailLock.HasValue ? ((object)this.m_blnOrdersDetailLock.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[22].Value = this.m_dOrdersDetailLockDate.HasValue ? ((object)this.m_dOrdersDetailLockDate.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[23].Value = ((object)this.m_strOrdersDetailLockMachine) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[24].Value = this.m_blnOrdersDetailLevelUpdated.HasValue ? ((object)this.m_blnOrdersDetailLevelUpdated.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[25].Value = this.m_intOrdersDetailCartonCount.HasValue ? ((object)this.m_intOrdersDetailCartonCount.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[26].Value = this.m_intOrdersDetailCartonPicked.HasValue ? ((object)this.m_intOrdersDetailCartonPicked.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[27].Value = this.m_lngOrdersDetailOnlineLineID.HasValue ? ((object)this.m_lngOrdersDetailOnlineLineID.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[28].Value = ((object)this.m_strOrdersDetailLotNo) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[29].Value = this.m_decOrdersDetailQtyPicked.HasValue ? ((object)this.m_decOrdersDetailQtyPicked.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[30].Value = this.m_decOrdersDetailWgtPicked.HasValue ? ((object)this.m_decOrdersDetailWgtPicked.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[31].Value = ((object)this.m_strOrdersDetailNotePicked) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[32].Value = this.m_blnOrderDetailMarkProduction.HasValue ? ((object)this.m_blnOrderDetailMarkProduction.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[33].Value = this.m_decOrderDetailPackageSize.HasValue ? ((object)this.m_decOrderDetailPackageSize.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[34].Value = this.m_decItemQuantityOriginal.HasValue ? ((object)this.m_decItemQuantityOriginal.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[35].Value = ((object)this.m_strOrdersDetailEANCode) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[36].Value = this.m_intOrdersDetailUnitPerLayer.HasValue ? ((object)this.m_intOrdersDetailUnitPerLayer.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[37].Value = this.m_intOrdersDetailLayerPerPallet.HasValue ? ((object)this.m_intOrdersDetailLayerPerPallet.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[38].Value = ((object)this.m_strOrdersDetailItemRefNo) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[39].Value = ((object)this.m_strOrdersDetailItemVendorRefNo) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[40].Value = ((object)this.m_strOrdersDetailUOM) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[41].Value = ((object)this.m_strOrdersDetailConsumerUnit) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[42].Value = this.m_intOrderItemPieces.HasValue ? ((object)this.m_intOrderItemPieces.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[43].Value = ((object)this.m_strOrdersDetailLockBy) ?? ((object)global::System.DBNull.Value);
            scCommand.Parameters[44].Value = this.m_blnOrdersDetailProductTax.HasValue ? ((object)this.m_blnOrdersDetailProductTax.GetValueOrDefault()) : ((object)global::System.DBNull.Value);
            scCommand.Parameters[45].Value = ((object)this.m_strExternalOrderLineID) ?? ((object)global::System.DBNull.Value);
            // The final update slot mirrors the final insert slot. A change to either list must be
            // copied to the other so the two stay index-aligned.
            scCommand.Parameters[46].Value = ((object)this.m_strExternalLineNumber) ?? ((object)global::System.DBNull.Value);
        }

        /// <summary>
        /// Writes only slots 0 and 1. The command needs at least two parameters. Any further
        /// parameters it holds keep their previous Value, because nothing here clears them. Reusing
        /// one command object across insert and delete would therefore carry old values in the
        /// higher slots.
        /// </summary>
        protected void SetParamsDelete(System.Data.SqlClient.SqlCommand scCommand)
        {
            // The same two identifiers go in the same two positions as in insert and update, so
            // one parameter layout for the leading key pair serves all three statements. Neither
            // value is mapped to DBNull.
            scCommand.Parameters[0].Value = this.m_intOrderID;
            scCommand.Parameters[1].Value = this.m_intProductID;
        }
    }
}
