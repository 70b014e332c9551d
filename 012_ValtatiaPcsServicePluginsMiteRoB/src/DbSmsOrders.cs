/*
 * Maps rows of an orders table to DbSmsOrders objects and writes them back. Ordinals resolves each
 * column's position in a SqlDataReader by name once, so row readers can index by ordinal. The
 * static async loaders build a command with CreateCount or CreateSelect and pass it to the shared
 * LoadFrom helpers, disposing it when the awaited result returns. SaveAsync uses the m_blnIsNew
 * and m_blnIsDirty flags to choose between an insert, an update or nothing. DbSmsOrdersWrapper and
 * its comparer key an order by OrderID plus CompanyID for use in hashed collections, and Changes
 * tallies insert, update and delete counts.
 */
using System.ComponentModel;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
	public partial class DbSmsOrders : INotifyPropertyChanged
	{
		public sealed partial class Ordinals
		{
			/// <summary>
			/// Builds a name list from the reader, then sets each Field property to that column's
			/// index, or to -1 where List.IndexOf finds no match. A null prefix is treated as
			/// empty. With strFieldPrefix "o_", FieldOrderID is the position of "o_OrderID", so
			/// prefixed columns from a joined query can be picked out.
			/// </summary>
			public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
			{
				List<string> list = new List<string>();
				// The loop bound is inclusive, so it stops at FieldCount - 1. A reader with no
				// columns gives -1, the loop never runs, and every Field property ends up -1.
				int num = drReader.FieldCount - 1;
				int i = 0;
				while (i <= num)
				{
					// The names are kept as the reader returns them, and the lookups below use
					// mixed-case names.
					// List.IndexOf compares strings exactly, so the case used here and the case
					// used below decide which columns are found.
					list.Add(drReader.GetName(i));
					checked
					{
						i++;
					}
				}
				// Each lookup scans the whole list. If the reader returns the same name twice,
				// IndexOf gives the first occurrence.
				FieldOrderID = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderID");
				FieldEmployeeID = list.IndexOf((strFieldPrefix ?? string.Empty) + "EmployeeID");
				FieldOrderedDate = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderedDate");
				FieldOrderInstructions = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderInstructions");
				FieldOrderPackaged = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderPackaged");
				FieldOrderPickup = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderPickup");
				FieldOrderCheckoutDate = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderCheckoutDate");
				FieldOrderInactive = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderInactive");
				FieldOrderNo = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderNo");
				FieldOrderHalfPackaged = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderHalfPackaged");
				FieldCompanyID = list.IndexOf((strFieldPrefix ?? string.Empty) + "CompanyID");
				FieldOrderNote = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderNote");
				FieldOrderDelivery = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderDelivery");
				FieldOrderAccountID = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderAccountID");
				FieldOrderReady = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderReady");
				FieldOrderExported = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderExported");
				FieldOrderHookCount = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderHookCount");
				FieldOrderCartonCount = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderCartonCount");
				FieldOrderSlip = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderSlip");
				FieldOrderLockDateTime = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderLockDateTime");
				FieldOrderLocked = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderLocked");
				FieldOrderUploaded = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderUploaded");
				FieldOrderUpdatePackedDate = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderUpdatePackedDate");
				FieldOrderItemsOrdered = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderItemsOrdered");
				FieldOrderItemsPicked = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderItemsPicked");
				FieldOrderTotal = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderTotal");
				FieldCreditInvoiceNum = list.IndexOf((strFieldPrefix ?? string.Empty) + "CreditInvoiceNum");
				FieldCreditNote = list.IndexOf((strFieldPrefix ?? string.Empty) + "CreditNote");
				FieldCreditReasonID = list.IndexOf((strFieldPrefix ?? string.Empty) + "CreditReasonID");
				FieldSalesRepID = list.IndexOf((strFieldPrefix ?? string.Empty) + "SalesRepID");
				FieldFreightCompanyID = list.IndexOf((strFieldPrefix ?? string.Empty) + "FreightCompanyID");
				FieldOrderDiscount = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderDiscount");
				FieldOrdersLocationID = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrdersLocationID");
				FieldOrderPrinted = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderPrinted");
				FieldOrderExportedDate = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderExportedDate");
				FieldOrderSource = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderSource");
				FieldOrderTotalInc = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderTotalInc");
				FieldOrderCreditID = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderCreditID");
				FieldOrderFreshCarton = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderFreshCarton");
				FieldOrderFrozenCarton = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderFrozenCarton");
				FieldOrderPalletCount = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderPalletCount");
				FieldOrderIsFromStore = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderIsFromStore");
				FieldOrderCreatedSource = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderCreatedSource");
				FieldOrderIsSync = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderIsSync");
				FieldOrderExportedProDoc = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderExportedProDoc");
				FieldOrderExportedDateProDoc = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderExportedDateProDoc");
				FieldOrderExportedSalesForce = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderExportedSalesForce");
				FieldOrderExportedDateSalesForce = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderExportedDateSalesForce");
				FieldOrderFirstPrintedDateTime = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderFirstPrintedDateTime");
				FieldSalesForceOrderSFID = list.IndexOf((strFieldPrefix ?? string.Empty) + "SalesForceOrderSFID");
				FieldIsGroupInvoicing = list.IndexOf((strFieldPrefix ?? string.Empty) + "IsGroupInvoicing");
				FieldOrderMYOBInv = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderMYOBInv");
				FieldOrderRemoteID = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderRemoteID");
				FieldOrderCompanyDiscount = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderCompanyDiscount");
				FieldOrderPrintedDate = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderPrintedDate");
				FieldOrderWeightPicked = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderWeightPicked");
				FieldOrderPurchaseOrderNo = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderPurchaseOrderNo");
				FieldOrderConNoteNo = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderConNoteNo");
				FieldOrderPOAUploaded = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderPOAUploaded");
				FieldOrderASNUploaded = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderASNUploaded");
				FieldOrderEmailedDate = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderEmailedDate");
				FieldOrderUpdatedDate = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderUpdatedDate");
				FieldOrderCurrencyCode = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderCurrencyCode");
				FieldOrderExchangeRate = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderExchangeRate");
				FieldOrderExchangeRateDate = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderExchangeRateDate");
				FieldOrderExchangeRateDealNumber = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderExchangeRateDealNumber");
				FieldOrderExchangeRateLocked = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderExchangeRateLocked");
				FieldOrderPOReceiveConfirmed = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderPOReceiveConfirmed");
				FieldOrderProcessed = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderProcessed");
				FieldOrderProcessedDate = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderProcessedDate");
				FieldOrderEmailed = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderEmailed");
				FieldOrderASNNumber = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderASNNumber");
				FieldIncotermID = list.IndexOf((strFieldPrefix ?? string.Empty) + "IncotermID");
				FieldOrderEmailNotified = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderEmailNotified");
				FieldOrderEmailNotifiedDate = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderEmailNotifiedDate");
				FieldOrderApplyFreight = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderApplyFreight");
				FieldOrderBuyerCode = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderBuyerCode");
				FieldOrderSupplierCode = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderSupplierCode");
				FieldOrderShipToDCCode = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderShipToDCCode");
				FieldOrderVersionNo = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderVersionNo");
				FieldOrderDeliveryDate = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderDeliveryDate");
				FieldOrderLockMachine = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderLockMachine");
				FieldOrderLockBy = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderLockBy");
				FieldPaymentTermID = list.IndexOf((strFieldPrefix ?? string.Empty) + "PaymentTermID");
				FieldOrderCreditDays = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderCreditDays");
				FieldOrderPickSlipPrinted = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderPickSlipPrinted");
				FieldOrderPickSlipPrintedDate = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderPickSlipPrintedDate");
				FieldExternalOrderID = list.IndexOf((strFieldPrefix ?? string.Empty) + "ExternalOrderID");
				FieldOrderExportedBC = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderExportedBC");
				FieldOrderExportedBCDate = list.IndexOf((strFieldPrefix ?? string.Empty) + "OrderExportedBCDate");
			}
		}
		/// <summary>
		/// Total is computed once, in the constructor. The fields are public and mutable, so
		/// changing Inserted afterwards leaves Total unchanged.
		/// </summary>
		public struct Changes
		{
			public int Total;
			public int Inserted;
			public int Updated;
			public int Deleted;
			public Changes(int intInserted, int intUpdated, int intDeleted)
			{
				// Zeroes every field before assignment. This satisfies the struct rule that all
				// fields are assigned before the constructor returns.
				this = default(Changes);
				checked
				{
					// Because the sum is checked, counts adding up past int.MaxValue throw
					// OverflowException instead of wrapping. For example, new Changes(2, 3, 1)
					// gives Total 6.
					Total = intInserted + intUpdated + intDeleted;
					Inserted = intInserted;
					Updated = intUpdated;
					Deleted = intDeleted;
				}
			}
		}
		public class DbSmsOrdersWrapperComparer : EqualityComparer<DbSmsOrdersWrapper>
		{
			public DbSmsOrdersWrapperComparer()
			{
			}
			public override bool Equals(DbSmsOrdersWrapper x, DbSmsOrdersWrapper y)
			{
				// Two null references are equal through ReferenceEquals. A null compared with a
				// non-null is not equal. Otherwise, both OrderID and CompanyID must match.
				return ReferenceEquals(x, y) || ((y != null && x != null) && (x.OrderID == y.OrderID && x.CompanyID == y.CompanyID));
			}
			public override int GetHashCode(DbSmsOrdersWrapper x)
			{
				// Equal keys always hash equally. Different keys can collide: (1, 2) and (2, 1)
				// both give 3, and (5, 5) gives 0, so Equals tells them apart. A null argument is
				// dereferenced here.
				return x.OrderID.GetHashCode() ^ x.CompanyID.GetHashCode();
			}
		}
		/// <summary>
		/// Copies OrderID and CompanyID at construction. Later changes to the wrapped order's ID
		/// fields do not change the wrapper's key, so a wrapper already stored in a hash set or
		/// dictionary stays findable.
		/// </summary>
		public class DbSmsOrdersWrapper
		{
			private int _OrderID;
			private int _CompanyID;
			private DbSmsOrders _SmsOrder;
			public int OrderID
			{
				get
				{
					return _OrderID;
				}
			}
			public int CompanyID
			{
				get
				{
					return _CompanyID;
				}
			}
			public DbSmsOrders SmsOrder
			{
				get
				{
					return _SmsOrder;
				}
			}
			public DbSmsOrdersWrapper(DbSmsOrders dbSmsOrder)
			{
				_OrderID = dbSmsOrder.OrderID;
				// Reads CompanyID through .Value, so an order must have a CompanyID set before it
				// can be wrapped.
				_CompanyID = dbSmsOrder.CompanyID.Value;
				_SmsOrder = dbSmsOrder;
			}
		}
		/// <summary>
		/// Passes null for both the filter and the parameters, so the count covers every row
		/// CreateCount selects. Conversions.ToInteger turns the scalar into an int.
		/// </summary>
		public static async Task<int> GetCountAsync(SqlConnection conn = null, SqlTransaction trans = null)
		{
			using (SqlCommand cmd = CreateCount(null, null, conn, trans))
			{
				return Conversions.ToInteger(await LoadFromScalarAsync(cmd));
			}
		}
		public static async Task<List<DbSmsOrders>> LoadAllAsync(SqlConnection conn = null, SqlTransaction trans = null)
		{
			// Passes null filter, parameter and ordering arrays, so the query is unrestricted. The
			// casts pick the CreateSelect overload that takes arrays.
			using (SqlCommand cmd = CreateSelect((string[])null, (SqlParameter[])null, (string[])null, conn, trans))
			{
				return await LoadFromCommandListAsync(cmd);
			}
		}
		public static async Task<DbSmsOrders> LoadByKeyAsync(int OrderID, SqlConnection conn = null, SqlTransaction trans = null)
		{
			// The key goes in as a typed @OrderID parameter instead of being pasted into the
			// filter text. The filter string and the parameter name must match.
			using (SqlCommand cmd = CreateSelect(new string[] { "[OrderID] = @OrderID" }, new SqlParameter[] { CreateParam("@OrderID", SqlDbType.Int, OrderID) }, (string[])null, conn, trans))
			{
				return await LoadFromCommandAsync(cmd);
			}
		}
		/// <summary>
		/// A new object is inserted and a dirty object is updated. An object that is neither sends
		/// nothing to the database.
		/// </summary>
		public async Task SaveAsync(SqlConnection conn = null, SqlTransaction trans = null)
		{
			if (m_blnIsNew)
			{
				using (SqlCommand cmd = CreateInsert(conn, trans))
				{
					SetParamsInsert(cmd);
					// The insert command is expected to return the new key as the first column of
					// its first row.
					using (SqlDataReader reader = await cmd.ExecuteReaderAsync())
					{
						try
						{
							// If the insert returns no row, OrderID keeps its previous value. The
							// flags below are cleared either way.
							if (await reader.ReadAsync())
							{
								// Writing the OrderID property gives the object its database key.
								// Any later save then takes the update path.
								OrderID = Conversions.ToInteger(reader[0]);
							}
						}
						finally
						{
							// Closing in finally releases the reader even when ReadAsync or the
							// conversion throws. An exception skips the flag reset, so the object
							// remains new and can be saved again.
							reader.Close();
						}
					}
					// Both flags are cleared only after the insert completes without throwing.
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
			else if (m_blnIsDirty)
			{
				using (SqlCommand cmd = CreateUpdate(conn, trans))
				{
					SetParamsUpdate(cmd);
					// If ExecuteNonQueryAsync throws, the flags below are not reached.
					// m_blnIsDirty stays true, so a later SaveAsync retries the update.
					await cmd.ExecuteNonQueryAsync();
					// m_blnIsNew is already false on this branch. Setting it again leaves both
					// flags in the same state after either path.
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
		}
	}
}
