/*
 * Holds one order-detail row, exposing picked quantities, packaging, reference codes and external
 * line data as change-notifying properties. Every setter follows the same path: compare old and
 * new value with Object.Equals, and only on a real difference store the value, set the shared
 * dirty flag m_blnIsDirty and raise PropertyChanged with the property's name. A new row comes from
 * the public constructor, which flags the instance as new. A stored row comes from the reader
 * constructor, which fills the backing fields by column ordinal 0 to 49 and turns DBNull into null
 * for the nullable ones.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;

namespace Valtatia.SMSOrders
{
	internal partial class DbSmsOrderDetail : INotifyPropertyChanged
	{
		#region " PublicProperties "

			/// <summary>
			/// Each property below repeats one pattern, so a change to notification or dirty
			/// tracking has to be made in every setter. The getter returns the backing field
			/// unchanged, and the public type is nullable, so null means "no value" and is distinct
			/// from zero.
			/// </summary>
			public decimal? OrdersDetailQtyPicked
			{
				get { return m_decOrdersDetailQtyPicked; }
				set 
				{ 	
					// Object.Equals boxes both nullable values, so null against null counts as
					// equal and nothing happens. Decimal equality ignores scale: with 1.0m stored,
					// assigning 1.00m is not a change, so the field keeps 1.0m, the row stays
					// clean and no event fires.
					if (!System.Object.Equals(m_decOrdersDetailQtyPicked, value))
					{
						m_decOrdersDetailQtyPicked = value;
						// The flag is set before the event is raised, so a handler that checks the
						// dirty state while handling the event already sees it set. Nothing in
						// these setters clears it again.
						m_blnIsDirty = true;
						// The string must match the property name exactly, because bindings look
						// the property up by this name; renaming the property without this literal
						// leaves listeners waiting on a name that no longer exists.
						RaisePropertyChanged("OrdersDetailQtyPicked");
					}
				}
			}

			public decimal? OrdersDetailWgtPicked
			{
				get { return m_decOrdersDetailWgtPicked; }
				set 
				{ 	
					// Weight uses the same scale-insensitive decimal comparison, so 2.50 replacing
					// 2.5 does not count as an edit.
					if (!System.Object.Equals(m_decOrdersDetailWgtPicked, value))
					{
						m_decOrdersDetailWgtPicked = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("OrdersDetailWgtPicked");
					}
				}
			}

			public string OrdersDetailNotePicked
			{
				get { return m_strOrdersDetailNotePicked; }
				set 
				{ 	
					// String comparison here is ordinal and case-sensitive, so "ok" replacing "OK"
					// marks the row dirty, and an empty string replacing null is also a change.
					if (!System.Object.Equals(m_strOrdersDetailNotePicked, value))
					{
						m_strOrdersDetailNotePicked = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("OrdersDetailNotePicked");
					}
				}
			}

			public bool? OrderDetailMarkProduction
			{
				get { return m_blnOrderDetailMarkProduction; }
				set 
				{ 	
					// A nullable bool has three states; going from null to false compares unequal,
					// so it marks the row dirty and raises the event even though false and "unset"
					// may read alike.
					if (!System.Object.Equals(m_blnOrderDetailMarkProduction, value))
					{
						m_blnOrderDetailMarkProduction = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("OrderDetailMarkProduction");
					}
				}
			}

			public decimal? OrderDetailPackageSize
			{
				get { return m_decOrderDetailPackageSize; }
				set 
				{ 	
					if (!System.Object.Equals(m_decOrderDetailPackageSize, value))
					{
						// Package size is stored exactly as given; nothing here checks that it is
						// positive or relates it to quantities.
						m_decOrderDetailPackageSize = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("OrderDetailPackageSize");
					}
				}
			}

			public decimal? ItemQuantityOriginal
			{
				get { return m_decItemQuantityOriginal; }
				set 
				{ 	
					if (!System.Object.Equals(m_decItemQuantityOriginal, value))
					{
						m_decItemQuantityOriginal = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("ItemQuantityOriginal");
					}
				}
			}

			public string OrdersDetailEANCode
			{
				get { return m_strOrdersDetailEANCode; }
				set 
				{ 	
					if (!System.Object.Equals(m_strOrdersDetailEANCode, value))
					{
						// The code is kept as an opaque string: no length, digit or check-digit
						// validation happens in this setter.
						m_strOrdersDetailEANCode = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("OrdersDetailEANCode");
					}
				}
			}

			public int? OrdersDetailUnitPerLayer
			{
				get { return m_intOrdersDetailUnitPerLayer; }
				set 
				{ 	
					// For nullable ints, 0 and null are different values, so clearing the field to
					// null after 0 counts as a change.
					if (!System.Object.Equals(m_intOrdersDetailUnitPerLayer, value))
					{
						m_intOrdersDetailUnitPerLayer = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("OrdersDetailUnitPerLayer");
					}
				}
			}

			public int? OrdersDetailLayerPerPallet
			{
				get { return m_intOrdersDetailLayerPerPallet; }
				set 
				{ 	
					// Units per layer and layers per pallet are independent fields; setting one
					// never recalculates or validates the other.
					if (!System.Object.Equals(m_intOrdersDetailLayerPerPallet, value))
					{
						m_intOrdersDetailLayerPerPallet = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("OrdersDetailLayerPerPallet");
					}
				}
			}

			public string OrdersDetailItemRefNo
			{
				get { return m_strOrdersDetailItemRefNo; }
				set 
				{ 	
					if (!System.Object.Equals(m_strOrdersDetailItemRefNo, value))
					{
						m_strOrdersDetailItemRefNo = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("OrdersDetailItemRefNo");
					}
				}
			}

			public string OrdersDetailItemVendorRefNo
			{
				get { return m_strOrdersDetailItemVendorRefNo; }
				set 
				{ 	
					if (!System.Object.Equals(m_strOrdersDetailItemVendorRefNo, value))
					{
						m_strOrdersDetailItemVendorRefNo = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("OrdersDetailItemVendorRefNo");
					}
				}
			}

			public string OrdersDetailUOM
			{
				get { return m_strOrdersDetailUOM; }
				set 
				{ 	
					if (!System.Object.Equals(m_strOrdersDetailUOM, value))
					{
						m_strOrdersDetailUOM = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("OrdersDetailUOM");
					}
				}
			}

			public string OrdersDetailConsumerUnit
			{
				get { return m_strOrdersDetailConsumerUnit; }
				set 
				{ 	
					if (!System.Object.Equals(m_strOrdersDetailConsumerUnit, value))
					{
						m_strOrdersDetailConsumerUnit = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("OrdersDetailConsumerUnit");
					}
				}
			}

			public int? OrderItemPieces
			{
				get { return m_intOrderItemPieces; }
				set 
				{ 	
					if (!System.Object.Equals(m_intOrderItemPieces, value))
					{
						m_intOrderItemPieces = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("OrderItemPieces");
					}
				}
			}

			public string OrdersDetailLockBy
			{
				get { return m_strOrdersDetailLockBy; }
				set 
				{ 	
					if (!System.Object.Equals(m_strOrdersDetailLockBy, value))
					{
						// Only the name field changes here; the lock flag, lock date and lock
						// machine loaded by the reader constructor stay as they were.
						m_strOrdersDetailLockBy = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("OrdersDetailLockBy");
					}
				}
			}

			public bool? OrdersDetailProductTax
			{
				get { return m_blnOrdersDetailProductTax; }
				set 
				{ 	
					if (!System.Object.Equals(m_blnOrdersDetailProductTax, value))
					{
						m_blnOrdersDetailProductTax = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("OrdersDetailProductTax");
					}
				}
			}

			public string ExternalOrderLineID
			{
				get { return m_strExternalOrderLineID; }
				set 
				{ 	
					if (!System.Object.Equals(m_strExternalOrderLineID, value))
					{
						// The external identifiers are kept as strings, so "7" and "07" are
						// different values and replacing one with the other is an edit.
						m_strExternalOrderLineID = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("ExternalOrderLineID");
					}
				}
			}

			public string ExternalLineNumber
			{
				get { return m_strExternalLineNumber; }
				set 
				{ 	
					if (!System.Object.Equals(m_strExternalLineNumber, value))
					{
						m_strExternalLineNumber = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("ExternalLineNumber");
					}
				}
			}

			public int? OrdersDetailCredit
			{
				get { return m_intOrdersDetailCredit; }
				set 
				{ 	
					// Same pattern as the other int? properties: the change test uses boxed
					// equality, so 5 replacing 5 raises nothing.
					if (!System.Object.Equals(m_intOrdersDetailCredit, value))
					{
						m_intOrdersDetailCredit = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("OrdersDetailCredit");
					}
				}
			}

			public decimal? ExternalOrderedCount
			{
				get { return m_decExternalOrderedCount; }
				set 
				{ 	
					if (!System.Object.Equals(m_decExternalOrderedCount, value))
					{
						m_decExternalOrderedCount = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("ExternalOrderedCount");
					}
				}
			}

			public string OrdersDetailMetaData
			{
				get { return m_strOrdersDetailMetaData; }
				set 
				{ 	
					// The metadata text is stored whole; this setter neither parses nor trims it,
					// so a trailing space makes the value differ.
					if (!System.Object.Equals(m_strOrdersDetailMetaData, value))
					{
						m_strOrdersDetailMetaData = value;
						m_blnIsDirty = true;
						RaisePropertyChanged("OrdersDetailMetaData");
					}
				}
			}

		#endregion

			/// <summary>
			/// All backing fields keep their defaults. Only the new-row flag is set, and the dirty
			/// flag is not touched, so a fresh instance is new but not yet dirty until a property
			/// changes.
			/// </summary>
			public DbSmsOrderDetail()
			{
				m_blnIsNew = true;
			}

			/// <summary>
			/// Reads one row strictly by position, so the reader's column order must match ordinals
			/// 0 to 49 exactly. Fields are assigned directly rather than through the setters, so
			/// loading raises no PropertyChanged events and leaves the dirty flag alone. The
			/// new-row flag is not set here.
			/// </summary>
			protected DbSmsOrderDetail(SqlDataReader drReader)
			{
			// Ordinals 0 to 3 are converted without a DBNull test, so the reader must supply
			// values the conversion accepts in these columns.
			m_intOrderID = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[0]);
			m_intProductID = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[1]);
			m_strOrderItemType = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader[2]);
			m_decItemUnitPrice = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[3]);
			decimal? itemQuantity;
			// Each nullable column is first tested with IsDBNull and only then converted. For
			// example, DBNull in column 4 gives a null quantity, while 12.5 gives 12.5.
			if (!drReader.IsDBNull(4)) 
				itemQuantity = (decimal?)Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[4]);
			else 
				itemQuantity = (decimal?)null;
			m_decItemQuantity = itemQuantity;
			decimal? orderItemWeight;
			if (!drReader.IsDBNull(5)) 
				orderItemWeight = (decimal?)Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[5]);
			else 
				orderItemWeight = (decimal?)null;
			m_decOrderItemWeight = orderItemWeight;
			decimal? orderItemQuantity;
			if (!drReader.IsDBNull(6)) 
				orderItemQuantity = (decimal?)Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[6]);
			else 
				orderItemQuantity = (decimal?)null;
			m_decOrderItemQuantity = orderItemQuantity;
			// Columns 7 to 10 are also converted without a DBNull test and are stored as plain
			// bools.
			m_blnProductPick = Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[7]);
			m_strPriceChangeReason = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader[8]);
			m_blnOrderItemWeightBased = Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[9]);
			m_blnInPickingList = Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[10]);
			// For string columns, null is passed to the conversion in place of DBNull, so a
			// missing value is never converted as a DBNull object.
			m_strOrderItemNote = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(11) ? null : drReader[11]);
			int? orderDetailsID;
			if (!drReader.IsDBNull(12)) 
				orderDetailsID = (int?)Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[12]);
			else 
				orderDetailsID = (int?)null;
			// Column 12 fills the detail identifier as a nullable int, so a row without one keeps
			// null rather than 0.
			m_intOrderDetailsID = orderDetailsID;
			m_strOrderItemPickInfo = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(13) ? null : drReader[13]);
			decimal? orderItemCost;
			if (!drReader.IsDBNull(14)) 
				orderItemCost = (decimal?)Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[14]);
			else 
				orderItemCost = (decimal?)null;
			m_decOrderItemCost = orderItemCost;
			m_strOrderItemStatusCode = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(15) ? null : drReader[15]);
			bool? orderItemReady;
			if (!drReader.IsDBNull(16)) 
				orderItemReady = (bool?)Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[16]);
			else 
				orderItemReady = (bool?)null;
			m_blnOrderItemReady = orderItemReady;
			bool? orderItemIsProduced;
			if (!drReader.IsDBNull(17)) 
				orderItemIsProduced = (bool?)Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[17]);
			else 
				orderItemIsProduced = (bool?)null;
			m_blnOrderItemIsProduced = orderItemIsProduced;
			DateTime? minBBD;
			// Both best-before dates are read as nullable DateTime from columns 18 and 19; a row
			// can carry one, both or neither.
			if (!drReader.IsDBNull(18)) 
				minBBD = (DateTime?)Microsoft.VisualBasic.CompilerServices.Conversions.ToDate(drReader[18]);
			else 
				minBBD = (DateTime?)null;
			m_dOrdersDetailMinBBD = minBBD;
			DateTime? maxBBD;
			if (!drReader.IsDBNull(19)) 
				maxBBD = (DateTime?)Microsoft.VisualBasic.CompilerServices.Conversions.ToDate(drReader[19]);
			else 
				maxBBD = (DateTime?)null;
			m_dOrdersDetailMaxBBD = maxBBD;
			m_strOrdersDetailBatchNo = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(20) ? null : drReader[20]);
			bool? detailLock;
			if (!drReader.IsDBNull(21)) 
				detailLock = (bool?)Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[21]);
			else 
				detailLock = (bool?)null;
			m_blnOrdersDetailLock = detailLock;
			DateTime? lockDate;
			if (!drReader.IsDBNull(22)) 
				lockDate = (DateTime?)Microsoft.VisualBasic.CompilerServices.Conversions.ToDate(drReader[22]);
			else 
				lockDate = (DateTime?)null;
			m_dOrdersDetailLockDate = lockDate;
			m_strOrdersDetailLockMachine = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(23) ? null : drReader[23]);
			bool? levelUpdated;
			if (!drReader.IsDBNull(24)) 
				levelUpdated = (bool?)Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[24]);
			else 
				levelUpdated = (bool?)null;
			m_blnOrdersDetailLevelUpdated = levelUpdated;
			int? cartonCount;
			if (!drReader.IsDBNull(25)) 
				cartonCount = (int?)Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[25]);
			else 
				cartonCount = (int?)null;
			m_intOrdersDetailCartonCount = cartonCount;
			int? cartonPicked;
			if (!drReader.IsDBNull(26)) 
				cartonPicked = (int?)Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[26]);
			else 
				cartonPicked = (int?)null;
			m_intOrdersDetailCartonPicked = cartonPicked;
			long? onlineLineID;
			if (!drReader.IsDBNull(27)) 
				onlineLineID = (long?)Microsoft.VisualBasic.CompilerServices.Conversions.ToLong(drReader[27]);
			else 
				onlineLineID = (long?)null;
			m_lngOrdersDetailOnlineLineID = onlineLineID;
			m_strOrdersDetailLotNo = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(28) ? null : drReader[28]);
			decimal? qtyPicked;
			if (!drReader.IsDBNull(29)) 
				qtyPicked = (decimal?)Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[29]);
			else 
				qtyPicked = (decimal?)null;
			// The picked quantity and weight land directly in the fields behind the public
			// properties, so their setters' equality checks start from these loaded values.
			m_decOrdersDetailQtyPicked = qtyPicked;
			decimal? wgtPicked;
			if (!drReader.IsDBNull(30)) 
				wgtPicked = (decimal?)Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[30]);
			else 
				wgtPicked = (decimal?)null;
			m_decOrdersDetailWgtPicked = wgtPicked;
			m_strOrdersDetailNotePicked = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(31) ? null : drReader[31]);
			bool? markProduction;
			if (!drReader.IsDBNull(32)) 
				markProduction = (bool?)Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[32]);
			else 
				markProduction = (bool?)null;
			m_blnOrderDetailMarkProduction = markProduction;
			decimal? packageSize;
			if (!drReader.IsDBNull(33)) 
				packageSize = (decimal?)Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[33]);
			else 
				packageSize = (decimal?)null;
			m_decOrderDetailPackageSize = packageSize;
			decimal? itemQuantityOriginal;
			if (!drReader.IsDBNull(34)) 
				itemQuantityOriginal = (decimal?)Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[34]);
			else 
				itemQuantityOriginal = (decimal?)null;
			// The original quantity, column 34, is kept in its own field apart from the quantity
			// read from column 4.
			m_decItemQuantityOriginal = itemQuantityOriginal;
			m_strOrdersDetailEANCode = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(35) ? null : drReader[35]);
			int? unitPerLayer;
			if (!drReader.IsDBNull(36)) 
				unitPerLayer = (int?)Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[36]);
			else 
				unitPerLayer = (int?)null;
			// Columns 36 and 37 fill units per layer and layers per pallet, each null on its own
			// when its column is DBNull.
			m_intOrdersDetailUnitPerLayer = unitPerLayer;
			int? layerPerPallet;
			if (!drReader.IsDBNull(37)) 
				layerPerPallet = (int?)Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[37]);
			else 
				layerPerPallet = (int?)null;
			m_intOrdersDetailLayerPerPallet = layerPerPallet;
			m_strOrdersDetailItemRefNo = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(38) ? null : drReader[38]);
			m_strOrdersDetailItemVendorRefNo = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(39) ? null : drReader[39]);
			m_strOrdersDetailUOM = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(40) ? null : drReader[40]);
			m_strOrdersDetailConsumerUnit = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(41) ? null : drReader[41]);
			int? orderItemPieces;
			if (!drReader.IsDBNull(42)) 
				orderItemPieces = (int?)Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[42]);
			else 
				orderItemPieces = (int?)null;
			m_intOrderItemPieces = orderItemPieces;
			m_strOrdersDetailLockBy = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(43) ? null : drReader[43]);
			bool? productTax;
			if (!drReader.IsDBNull(44)) 
				productTax = (bool?)Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[44]);
			else 
				productTax = (bool?)null;
			m_blnOrdersDetailProductTax = productTax;
			m_strExternalOrderLineID = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(45) ? null : drReader[45]);
			m_strExternalLineNumber = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(46) ? null : drReader[46]);
			int? detailCredit;
			if (!drReader.IsDBNull(47)) 
				detailCredit = (int?)Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[47]);
			else 
				detailCredit = (int?)null;
			// Column 47 is converted to int, so the reader must supply a value that fits in int.
			m_intOrdersDetailCredit = detailCredit;
			decimal? externalOrderedCount;
			if (!drReader.IsDBNull(48)) 
				externalOrderedCount = (decimal?)Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[48]);
			else 
				externalOrderedCount = (decimal?)null;
			m_decExternalOrderedCount = externalOrderedCount;
			// Column 49 is the last ordinal read, so the reader must return at least fifty
			// columns; a SqlDataReader indexer given an ordinal past the end throws
			// IndexOutOfRangeException.
			m_strOrdersDetailMetaData = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader.IsDBNull(49) ? null : drReader[49]);
		}

	}
}
