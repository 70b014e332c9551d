/*
 * Copies the fields of one order-detail record into the numbered parameters of a prepared
 * SqlCommand, with one method per kind of statement. The insert and update methods fill the same
 * fifty slots, index 0 through 49, in the same field order. The delete method fills only the first
 * two. Slots are addressed by position, not by parameter name, so the caller must build each
 * command with its parameters already added in exactly this order. Fields that can be null become
 * DBNull.Value so the database gets SQL NULL, and no method here runs the command or changes the
 * record's fields.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Xml.Serialization;
using System.ComponentModel;
using Microsoft.VisualBasic;

namespace Valtatia.SMSOrders
{
	#region DbData class

	internal partial class DbSmsOrderDetail: INotifyPropertyChanged
	{
		/// <summary>
		/// Fills all fifty parameters of an insert command from the current field values. The
		/// command's Parameters collection must already hold at least fifty entries, or the indexer
		/// throws part way through and leaves the earlier slots set. Adding, removing or reordering
		/// a column means changing this index sequence, the matching one in SetParamsUpdate and the
		/// command text together.
		/// </summary>
		protected void SetParamsInsert(SqlCommand scCommand)
		{
			// Slots 0 to 3 and 7 to 10 take the field values as they are, with no DBNull
			// substitution, so whatever those fields hold goes straight to the command.
			scCommand.Parameters[0].Value = m_intOrderID;
			scCommand.Parameters[1].Value = m_intProductID;
			scCommand.Parameters[2].Value = m_strOrderItemType;
			scCommand.Parameters[3].Value = m_decItemUnitPrice;

			// Each nullable field follows one pattern: a null value is replaced by DBNull.Value,
			// because a SqlParameter whose Value is plain null is treated as not supplied rather
			// than as SQL NULL. For example, a null m_decItemQuantity puts DBNull.Value in slot 4
			// and the column is stored as NULL, while a value of 12.5 is sent as 12.5.
			if (m_decItemQuantity != null)
				scCommand.Parameters[4].Value = m_decItemQuantity;
			else
				scCommand.Parameters[4].Value = System.DBNull.Value;

			if (m_decOrderItemWeight != null)
				scCommand.Parameters[5].Value = m_decOrderItemWeight;
			else
				scCommand.Parameters[5].Value = System.DBNull.Value;

			if (m_decOrderItemQuantity != null)
				scCommand.Parameters[6].Value = m_decOrderItemQuantity;
			else
				scCommand.Parameters[6].Value = System.DBNull.Value;

			scCommand.Parameters[7].Value = m_blnProductPick;
			scCommand.Parameters[8].Value = m_strPriceChangeReason;
			scCommand.Parameters[9].Value = m_blnOrderItemWeightBased;
			scCommand.Parameters[10].Value = m_blnInPickingList;
			// Reference-typed fields get the same result in one line. The cast to object is needed
			// because string and DBNull have no common type for the ?? operator, so the expression
			// yields an object in both cases.
			scCommand.Parameters[11].Value = (object)m_strOrderItemNote ?? DBNull.Value;

			// Slot 12 takes m_intOrderDetailsID and falls back to DBNull.Value when it is null.
			// Its place comes from the command's parameter order, not from the field's role.
			if (m_intOrderDetailsID != null)
				scCommand.Parameters[12].Value = m_intOrderDetailsID;
			else
				scCommand.Parameters[12].Value = System.DBNull.Value;

			// An empty pick-info string is not null, so it is sent as an empty string and not as
			// NULL.
			scCommand.Parameters[13].Value = (object)m_strOrderItemPickInfo ?? DBNull.Value;

			if (m_decOrderItemCost != null)
				scCommand.Parameters[14].Value = m_decOrderItemCost;
			else
				scCommand.Parameters[14].Value = System.DBNull.Value;

			scCommand.Parameters[15].Value = (object)m_strOrderItemStatusCode ?? DBNull.Value;

			if (m_blnOrderItemReady != null)
				scCommand.Parameters[16].Value = m_blnOrderItemReady;
			else
				scCommand.Parameters[16].Value = System.DBNull.Value;

			if (m_blnOrderItemIsProduced != null)
				scCommand.Parameters[17].Value = m_blnOrderItemIsProduced;
			else
				scCommand.Parameters[17].Value = System.DBNull.Value;

			// Slots 18, 19 and 22 use the same null check for their date fields, so a null date
			// reaches the database as SQL NULL.
			if (m_dOrdersDetailMinBBD != null)
				scCommand.Parameters[18].Value = m_dOrdersDetailMinBBD;
			else
				scCommand.Parameters[18].Value = System.DBNull.Value;

			if (m_dOrdersDetailMaxBBD != null)
				scCommand.Parameters[19].Value = m_dOrdersDetailMaxBBD;
			else
				scCommand.Parameters[19].Value = System.DBNull.Value;

			scCommand.Parameters[20].Value = (object)m_strOrdersDetailBatchNo ?? DBNull.Value;

			// Flag fields are checked the same way as numbers: a null flag becomes NULL in the
			// database, and true or false are passed as given.
			if (m_blnOrdersDetailLock != null)
				scCommand.Parameters[21].Value = m_blnOrdersDetailLock;
			else
				scCommand.Parameters[21].Value = System.DBNull.Value;

			if (m_dOrdersDetailLockDate != null)
				scCommand.Parameters[22].Value = m_dOrdersDetailLockDate;
			else
				scCommand.Parameters[22].Value = System.DBNull.Value;

			scCommand.Parameters[23].Value = (object)m_strOrdersDetailLockMachine ?? DBNull.Value;

			if (m_blnOrdersDetailLevelUpdated != null)
				scCommand.Parameters[24].Value = m_blnOrdersDetailLevelUpdated;
			else
				scCommand.Parameters[24].Value = System.DBNull.Value;

			// Slots 25 and 26 come from two separate count fields. Neither is derived from the
			// other here, so any relation between them has to be kept by the code that sets the
			// fields.
			if (m_intOrdersDetailCartonCount != null)
				scCommand.Parameters[25].Value = m_intOrdersDetailCartonCount;
			else
				scCommand.Parameters[25].Value = System.DBNull.Value;

			if (m_intOrdersDetailCartonPicked != null)
				scCommand.Parameters[26].Value = m_intOrdersDetailCartonPicked;
			else
				scCommand.Parameters[26].Value = System.DBNull.Value;

			// m_lngOrdersDetailOnlineLineID fills slot 27 under the same null rule as the other
			// numeric fields.
			if (m_lngOrdersDetailOnlineLineID != null)
				scCommand.Parameters[27].Value = m_lngOrdersDetailOnlineLineID;
			else
				scCommand.Parameters[27].Value = System.DBNull.Value;

			scCommand.Parameters[28].Value = (object)m_strOrdersDetailLotNo ?? DBNull.Value;

			if (m_decOrdersDetailQtyPicked != null)
				scCommand.Parameters[29].Value = m_decOrdersDetailQtyPicked;
			else
				scCommand.Parameters[29].Value = System.DBNull.Value;

			if (m_decOrdersDetailWgtPicked != null)
				scCommand.Parameters[30].Value = m_decOrdersDetailWgtPicked;
			else
				scCommand.Parameters[30].Value = System.DBNull.Value;

			scCommand.Parameters[31].Value = (object)m_strOrdersDetailNotePicked ?? DBNull.Value;

			if (m_blnOrderDetailMarkProduction != null)
				scCommand.Parameters[32].Value = m_blnOrderDetailMarkProduction;
			else
				scCommand.Parameters[32].Value = System.DBNull.Value;

			// Slots 33 to 37 mix numeric and text fields. Each keeps its own null handling:
			// numbers go through the if/else and the EAN text through the coalesce.
			if (m_decOrderDetailPackageSize != null)
				scCommand.Parameters[33].Value = m_decOrderDetailPackageSize;
			else
				scCommand.Parameters[33].Value = System.DBNull.Value;

			if (m_decItemQuantityOriginal != null)
				scCommand.Parameters[34].Value = m_decItemQuantityOriginal;
			else
				scCommand.Parameters[34].Value = System.DBNull.Value;

			scCommand.Parameters[35].Value = (object)m_strOrdersDetailEANCode ?? DBNull.Value;

			if (m_intOrdersDetailUnitPerLayer != null)
				scCommand.Parameters[36].Value = m_intOrdersDetailUnitPerLayer;
			else
				scCommand.Parameters[36].Value = System.DBNull.Value;

			if (m_intOrdersDetailLayerPerPallet != null)
				scCommand.Parameters[37].Value = m_intOrdersDetailLayerPerPallet;
			else
				scCommand.Parameters[37].Value = System.DBNull.Value;

			// Slots 38 to 41 are four text fields in a row, each mapping null to DBNull.Value.
			scCommand.Parameters[38].Value = (object)m_strOrdersDetailItemRefNo ?? DBNull.Value;
			scCommand.Parameters[39].Value = (object)m_strOrdersDetailItemVendorRefNo ?? DBNull.Value;
			scCommand.Parameters[40].Value = (object)m_strOrdersDetailUOM ?? DBNull.Value;
			scCommand.Parameters[41].Value = (object)m_strOrdersDetailConsumerUnit ?? DBNull.Value;

			if (m_intOrderItemPieces != null)
				scCommand.Parameters[42].Value = m_intOrderItemPieces;
			else
				scCommand.Parameters[42].Value = System.DBNull.Value;

			scCommand.Parameters[43].Value = (object)m_strOrdersDetailLockBy ?? DBNull.Value;

			// Slot 44 follows the flag pattern, and slots 45 and 46 then switch back to text
			// coalescing.
			if (m_blnOrdersDetailProductTax != null)
				scCommand.Parameters[44].Value = m_blnOrdersDetailProductTax;
			else
				scCommand.Parameters[44].Value = System.DBNull.Value;

			scCommand.Parameters[45].Value = (object)m_strExternalOrderLineID ?? DBNull.Value;
			scCommand.Parameters[46].Value = (object)m_strExternalLineNumber ?? DBNull.Value;

			if (m_intOrdersDetailCredit != null)
				scCommand.Parameters[47].Value = m_intOrdersDetailCredit;
			else
				scCommand.Parameters[47].Value = System.DBNull.Value;

			// m_decExternalOrderedCount fills slot 48 independently of the quantity fields in
			// slots 4, 6 and 34. No value here is computed from another.
			if (m_decExternalOrderedCount != null)
				scCommand.Parameters[48].Value = m_decExternalOrderedCount;
			else
				scCommand.Parameters[48].Value = System.DBNull.Value;

			// Slot 49 is the last one written. Any parameter past index 49 keeps whatever value it
			// already had.
			scCommand.Parameters[49].Value = (object)m_strOrdersDetailMetaData ?? DBNull.Value;
		}

		/// <summary>
		/// Fills the update command with the same fifty values in the same slots as
		/// SetParamsInsert, using the same null handling. One field-to-slot map therefore serves
		/// both statements, and the two methods must be changed together. The same precondition
		/// holds: the parameters must already exist, in this order.
		/// </summary>
		protected void SetParamsUpdate(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_intOrderID;
			scCommand.Parameters[1].Value = m_intProductID;
			scCommand.Parameters[2].Value = m_strOrderItemType;
			scCommand.Parameters[3].Value = m_decItemUnitPrice;
			if (m_decItemQuantity != null)
				scCommand.Parameters[4].Value = m_decItemQuantity;
			else
				scCommand.Parameters[4].Value = System.DBNull.Value;
			if (m_decOrderItemWeight != null)
				scCommand.Parameters[5].Value = m_decOrderItemWeight;
			else
				scCommand.Parameters[5].Value = System.DBNull.Value;
			if (m_decOrderItemQuantity != null)
				scCommand.Parameters[6].Value = m_decOrderItemQuantity;
			else
				scCommand.Parameters[6].Value = System.DBNull.Value;
			// As in the insert, slots 7 to 10 are written directly, without checking for null.
			scCommand.Parameters[7].Value =
				m_blnProductPick;
			scCommand.Parameters[8].Value =
				m_strPriceChangeReason;
			scCommand.Parameters[9].Value =
				m_blnOrderItemWeightBased;
			scCommand.Parameters[10].Value =
				m_blnInPickingList;
			// The parentheses around the coalesce make no difference; the slot still gets either
			// the note or DBNull.Value.
			scCommand.Parameters[11].Value =
				((object)m_strOrderItemNote ?? System.DBNull.Value);
			// Slot 12 is filled from m_intOrderDetailsID here too. The update does not move it or
			// treat it differently from the insert.
			if (m_intOrderDetailsID != null)
				scCommand.Parameters[12].Value =
					m_intOrderDetailsID;
			else
				scCommand.Parameters[12].Value =
					System.DBNull.Value;
			scCommand.Parameters[13].Value =
				((object)m_strOrderItemPickInfo ?? System.DBNull.Value);
			if (m_decOrderItemCost != null)
				scCommand.Parameters[14].Value =
					m_decOrderItemCost;
			else
				scCommand.Parameters[14].Value =
					System.DBNull.Value;
			scCommand.Parameters[15].Value =
				((object)m_strOrderItemStatusCode ?? System.DBNull.Value);
			if (m_blnOrderItemReady != null)
				scCommand.Parameters[16].Value =
					m_blnOrderItemReady;
			else
				scCommand.Parameters[16].Value =
					System.DBNull.Value;
			if (m_blnOrderItemIsProduced != null)
				scCommand.Parameters[17].Value =
					m_blnOrderItemIsProduced;
			else
				scCommand.Parameters[17].Value =
					System.DBNull.Value;
			// The date and flag slots from 16 to 24 repeat the insert's checks one for one, so a
			// null in any of them becomes SQL NULL on update as well.
			if (m_dOrdersDetailMinBBD != null)
				scCommand.Parameters[18].Value =
					m_dOrdersDetailMinBBD;
			else
				scCommand.Parameters[18].Value =
					System.DBNull.Value;
			if (m_dOrdersDetailMaxBBD != null)
				scCommand.Parameters[19].Value =
					m_dOrdersDetailMaxBBD;
			else
				scCommand.Parameters[19].Value =
					System.DBNull.Value;
			scCommand.Parameters[20].Value =
				((object)m_strOrdersDetailBatchNo ?? System.DBNull.Value);
			if (m_blnOrdersDetailLock != null)
				scCommand.Parameters[21].Value =
					m_blnOrdersDetailLock;
			else
				scCommand.Parameters[21].Value =
					System.DBNull.Value;
			if (m_dOrdersDetailLockDate != null)
				scCommand.Parameters[22].Value =
					m_dOrdersDetailLockDate;
			else
				scCommand.Parameters[22].Value =
					System.DBNull.Value;
			scCommand.Parameters[23].Value =
				((object)m_strOrdersDetailLockMachine ?? System.DBNull.Value);
			if (m_blnOrdersDetailLevelUpdated != null)
				scCommand.Parameters[24].Value =
					m_blnOrdersDetailLevelUpdated;
			else
				scCommand.Parameters[24].Value =
					System.DBNull.Value;
			if (m_intOrdersDetailCartonCount != null)
				scCommand.Parameters[25].Value =
					m_intOrdersDetailCartonCount;
			else
				scCommand.Parameters[25].Value =
					System.DBNull.Value;
			if (m_intOrdersDetailCartonPicked != null)
				scCommand.Parameters[26].Value =
					m_intOrdersDetailCartonPicked;
			else
				scCommand.Parameters[26].Value =
					System.DBNull.Value;
			// An update writes every slot, so a null field here overwrites any stored value with
			// NULL instead of leaving the column unchanged.
			if (m_lngOrdersDetailOnlineLineID != null)
				scCommand.Parameters[27].Value =
					m_lngOrdersDetailOnlineLineID;
			else
				scCommand.Parameters[27].Value =
					System.DBNull.Value;
			scCommand.Parameters[28].Value =
				((object)m_strOrdersDetailLotNo ?? System.DBNull.Value);
			if (m_decOrdersDetailQtyPicked != null)
				scCommand.Parameters[29].Value =
					m_decOrdersDetailQtyPicked;
			else
				scCommand.Parameters[29].Value =
					System.DBNull.Value;
			if (m_decOrdersDetailWgtPicked != null)
				scCommand.Parameters[30].Value =
					m_decOrdersDetailWgtPicked;
			else
				scCommand.Parameters[30].Value =
					System.DBNull.Value;
			scCommand.Parameters[31].Value =
				((object)m_strOrdersDetailNotePicked ?? System.DBNull.Value);
			if (m_blnOrderDetailMarkProduction != null)
				scCommand.Parameters[32].Value =
					m_blnOrderDetailMarkProduction;
			else
				scCommand.Parameters[32].Value =
					System.DBNull.Value;
			if (m_decOrderDetailPackageSize != null)
				scCommand.Parameters[33].Value =
					m_decOrderDetailPackageSize;
			else
				scCommand.Parameters[33].Value =
					System.DBNull.Value;
			// m_decItemQuantityOriginal fills slot 34 in both methods, separately from
			// m_decItemQuantity in slot 4.
			if (m_decItemQuantityOriginal != null)
				scCommand.Parameters[34].Value =
					m_decItemQuantityOriginal;
			else
				scCommand.Parameters[34].Value =
					System.DBNull.Value;
			scCommand.Parameters[35].Value =
				((object)m_strOrdersDetailEANCode ?? System.DBNull.Value);
			if (m_intOrdersDetailUnitPerLayer != null)
				scCommand.Parameters[36].Value =
					m_intOrdersDetailUnitPerLayer;
			else
				scCommand.Parameters[36].Value =
					System.DBNull.Value;
			if (m_intOrdersDetailLayerPerPallet != null)
				scCommand.Parameters[37].Value =
					m_intOrdersDetailLayerPerPallet;
			else
				scCommand.Parameters[37].Value =
					System.DBNull.Value;
			scCommand.Parameters[38].Value =
				((object)m_strOrdersDetailItemRefNo ?? System.DBNull.Value);
			scCommand.Parameters[39].Value =
				((object)m_strOrdersDetailItemVendorRefNo ?? System.DBNull.Value);
			scCommand.Parameters[40].Value =
				((object)m_strOrdersDetailUOM ?? System.DBNull.Value);
			scCommand.Parameters[41].Value =
				((object)m_strOrdersDetailConsumerUnit ?? System.DBNull.Value);
			// m_intOrderItemPieces fills slot 42 under the same numeric null rule.
			if (m_intOrderItemPieces != null)
				scCommand.Parameters[42].Value =
					m_intOrderItemPieces;
			else
				scCommand.Parameters[42].Value =
					System.DBNull.Value;
			scCommand.Parameters[43].Value =
				((object)m_strOrdersDetailLockBy ?? System.DBNull.Value);
			if (m_blnOrdersDetailProductTax != null)
				scCommand.Parameters[44].Value =
					m_blnOrdersDetailProductTax;
			else
				scCommand.Parameters[44].Value =
					System.DBNull.Value;
			scCommand.Parameters[45].Value =
				((object)m_strExternalOrderLineID ?? System.DBNull.Value);
			scCommand.Parameters[46].Value =
				((object)m_strExternalLineNumber ?? System.DBNull.Value);
			if (m_intOrdersDetailCredit != null)
				scCommand.Parameters[47].Value =
					m_intOrdersDetailCredit;
			else
				scCommand.Parameters[47].Value =
					System.DBNull.Value;
			if (m_decExternalOrderedCount != null)
				scCommand.Parameters[48].Value =
					m_decExternalOrderedCount;
			else
				scCommand.Parameters[48].Value =
					System.DBNull.Value;
			// This is the last slot of the update, and as with the insert, nothing past index 49
			// is set.
			scCommand.Parameters[49].Value =
				((object)m_strOrdersDetailMetaData ?? System.DBNull.Value);
		}

		/// <summary>
		/// Fills only the first two parameters, order ID and product ID. The delete command
		/// therefore needs at least two parameters in that order, and no other field of the record
		/// is sent.
		/// </summary>
		protected void SetParamsDelete(SqlCommand scCommand)
		{
			// Both values are assigned without a null check, so they reach the command exactly as
			// stored.
			scCommand.Parameters[0].Value = m_intOrderID;
			scCommand.Parameters[1].Value = m_intProductID;
		}
	}
	#endregion
}
