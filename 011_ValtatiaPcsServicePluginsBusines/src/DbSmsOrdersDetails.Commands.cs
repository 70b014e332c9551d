/*
 * Builds the SQL Server commands that read and write rows of the OrdersDetails table, where each
 * row is identified by the pair OrderID and ProductID. The single-row update and delete commands
 * declare their parameters but leave the values to the caller. The bulk merge and bulk delete
 * commands read from a temporary table named #Source, which must already exist on the same
 * connection and transaction. EscapeSqlName bracket-quotes the column names that the bulk merge
 * splices into its text, Ordinals maps reader columns to their positions, and Changes counts
 * inserted, updated and deleted rows.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	public partial class DbSmsOrdersDetails : INotifyPropertyChanged
	{
		/// <summary>
		/// Returns an UPDATE for the row whose OrderID and ProductID match the parameters. Every
		/// other column, including OrderDetailsID, is overwritten. Only the parameter names and
		/// types are declared here, so every parameter must be given a value, with DBNull.Value for
		/// nulls, before the command runs, or SqlClient rejects it as not supplied.
		/// </summary>
		protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// The key columns appear only in the WHERE clause, so this command cannot change a
			// row's OrderID or ProductID. If no row matches, it affects zero rows rather than
			// failing.
			string strSQL =
				"UPDATE [OrdersDetails]\r\n" +
					"SET [OrderItemType] = @OrderItemType, [ItemUnitPrice] = @ItemUnitPrice, [ItemQuantity] = @ItemQuantity, [OrderItemWeight] = @OrderItemWeight, [OrderItemQuantity] = @OrderItemQuantity, [ProductPick] = @ProductPick, [PriceChangeReason] = @PriceChangeReason, [OrderItemWeightBased] = @OrderItemWeightBased, [InPickingList] = @InPickingList, [OrderItemNote] = @OrderItemNote, [OrderDetailsID] = @OrderDetailsID, [OrderItemPickInfo] = @OrderItemPickInfo, [OrderItemCost] = @OrderItemCost, [OrderItemStatusCode] = @OrderItemStatusCode, [OrderItemReady] = @OrderItemReady, [OrderItemIsProduced] = @OrderItemIsProduced, [OrdersDetailMinBBD] = @OrdersDetailMinBBD, [OrdersDetailMaxBBD] = @OrdersDetailMaxBBD, [OrdersDetailBatchNo] = @OrdersDetailBatchNo, [OrdersDetailLock] = @OrdersDetailLock, [OrdersDetailLockDate] = @OrdersDetailLockDate, [OrdersDetailLockMachine] = @OrdersDetailLockMachine, [OrdersDetailLevelUpdated] = @OrdersDetailLevelUpdated, [OrdersDetailCartonCount] = @OrdersDetailCartonCount, [OrdersDetailCartonPicked] = @OrdersDetailCartonPicked, [OrdersDetailOnlineLineID] = @OrdersDetailOnlineLineID, [OrdersDetailLotNo] = @OrdersDetailLotNo, [OrdersDetailQtyPicked] = @OrdersDetailQtyPicked, [OrdersDetailWgtPicked] = @OrdersDetailWgtPicked, [OrdersDetailNotePicked] = @OrdersDetailNotePicked, [OrderDetailMarkProduction] = @OrderDetailMarkProduction, [OrderDetailPackageSize] = @OrderDetailPackageSize, [ItemQuantityOriginal] = @ItemQuantityOriginal, [OrdersDetailEANCode] = @OrdersDetailEANCode, [OrdersDetailUnitPerLayer] = @OrdersDetailUnitPerLayer, [OrdersDetailLayerPerPallet] = @OrdersDetailLayerPerPallet, [OrdersDetailItemRefNo] = @OrdersDetailItemRefNo, [OrdersDetailItemVendorRefNo] = @OrdersDetailItemVendorRefNo, [OrdersDetailUOM] = @OrdersDetailUOM, [OrdersDetailConsumerUnit] = @OrdersDetailConsumerUnit, [OrderItemPieces] = @OrderItemPieces, [OrdersDetailLockBy] = @OrdersDetailLockBy, [OrdersDetailProductTax] = @OrdersDetailProductTax, [ExternalOrderLineID] = @ExternalOrderLineID, [ExternalLineNumber] = @ExternalLineNumber\r\n" +
						"WHERE ([OrderID] = @OrderID) And ([ProductID] = @ProductID)";

			// Passing the transaction here makes the command run inside the caller's transaction.
			// SQLTIMEOUT comes from elsewhere in the class and limits each execution, counted in
			// seconds.
			SqlCommand sqlcmd = new SqlCommand(strSQL, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT,
				Parameters =
				{
					{ "@OrderID", SqlDbType.Int },
					{ "@ProductID", SqlDbType.Int },
					{ "@OrderItemType", SqlDbType.NVarChar },
					{ "@ItemUnitPrice", SqlDbType.SmallMoney },
					{ "@ItemQuantity", SqlDbType.Decimal },
					{ "@OrderItemWeight", SqlDbType.Decimal },
					{ "@OrderItemQuantity", SqlDbType.Decimal },
					{ "@ProductPick", SqlDbType.Bit },
					{ "@PriceChangeReason", SqlDbType.NVarChar },
					{ "@OrderItemWeightBased", SqlDbType.Bit },
					{ "@InPickingList", SqlDbType.Bit },
					{ "@OrderItemNote", SqlDbType.NVarChar },
					{ "@OrderDetailsID", SqlDbType.Int },
					{ "@OrderItemPickInfo", SqlDbType.NVarChar },
					{ "@OrderItemCost", SqlDbType.Decimal },
					{ "@OrderItemStatusCode", SqlDbType.NVarChar },
					{ "@OrderItemReady", SqlDbType.Bit },
					{ "@OrderItemIsProduced", SqlDbType.Bit },
					{ "@OrdersDetailMinBBD", SqlDbType.DateTime },
					{ "@OrdersDetailMaxBBD", SqlDbType.DateTime },
					{ "@OrdersDetailBatchNo", SqlDbType.NVarChar },
					{ "@OrdersDetailLock", SqlDbType.Bit },
					{ "@OrdersDetailLockDate", SqlDbType.DateTime },
					{ "@OrdersDetailLockMachine", SqlDbType.NVarChar },
					{ "@OrdersDetailLevelUpdated", SqlDbType.Bit },
					{ "@OrdersDetailCartonCount", SqlDbType.Int },
					{ "@OrdersDetailCartonPicked", SqlDbType.Int },
					{ "@OrdersDetailOnlineLineID", SqlDbType.BigInt },
					{ "@OrdersDetailLotNo", SqlDbType.NVarChar },
					{ "@OrdersDetailQtyPicked", SqlDbType.Decimal },
					{ "@OrdersDetailWgtPicked", SqlDbType.Decimal },
					{ "@OrdersDetailNotePicked", SqlDbType.NVarChar },
					{ "@OrderDetailMarkProduction", SqlDbType.Bit },
					{ "@OrderDetailPackageSize", SqlDbType.Decimal },
					{ "@ItemQuantityOriginal", SqlDbType.Decimal },
					{ "@OrdersDetailEANCode", SqlDbType.NVarChar },
					{ "@OrdersDetailUnitPerLayer", SqlDbType.Int },
					{ "@OrdersDetailLayerPerPallet", SqlDbType.Int },
					{ "@OrdersDetailItemRefNo", SqlDbType.NVarChar },
					{ "@OrdersDetailItemVendorRefNo", SqlDbType.NVarChar },
					{ "@OrdersDetailUOM", SqlDbType.NVarChar },
					{ "@OrdersDetailConsumerUnit", SqlDbType.NVarChar },
					{ "@OrderItemPieces", SqlDbType.Int },
					{ "@OrdersDetailLockBy", SqlDbType.NVarChar },
					{ "@OrdersDetailProductTax", SqlDbType.Bit },
					{ "@ExternalOrderLineID", SqlDbType.NVarChar },
					{ "@ExternalLineNumber", SqlDbType.NVarChar }
				}
			};

			return sqlcmd;
		}

		/// <summary>
		/// Returns a DELETE for the single row keyed by OrderID and ProductID. The caller sets both
		/// parameter values, and a key pair with no match deletes nothing.
		/// </summary>
		protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL =
				"DELETE FROM [OrdersDetails]\r\n" +
					"WHERE ([OrderID] = @OrderID) And ([ProductID] = @ProductID)";

			SqlCommand sqlcmd = new SqlCommand(strSQL, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT,
				Parameters =
				{
					{ "@OrderID", SqlDbType.Int },
					{ "@ProductID", SqlDbType.Int }
				}
			};

			return sqlcmd;
		}

		/// <summary>
		/// Returns a MERGE that brings OrdersDetails in line with the rows staged in #Source, and
		/// the three flags choose which WHEN clauses are emitted. At least one flag must be true,
		/// because a MERGE needs a WHEN clause. #Source must carry every table column plus
		/// __RecordIndex__ and the column named by BULK_MERGE_MODIFIED_FLAG_FIELD. The command gets
		/// no parameters here, so with delete and partition fields the caller must add one
		/// parameter per field, named @ followed by the field name.
		/// </summary>
		protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// The @Output table collects one row per affected target row, pairing the MERGE action
			// with the staging index from #Source. The ON clause treats two NULL keys as equal, so
			// a staged row with a NULL OrderID matches a target row with a NULL OrderID, which a
			// plain = comparison would not.
			string strSQL =
				"DECLARE @Output TABLE([__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\n" +
					"MERGE INTO [OrdersDetails] AS d\r\n" +
					"USING [#Source] AS s\r\n" +
					"ON (((d.[OrderID] IS NOT NULL AND s.[OrderID] IS NOT NULL AND d.[OrderID] = s.[OrderID]) OR (d.[OrderID] IS NULL AND s.[OrderID] IS NULL))) AND (((d.[ProductID] IS NOT NULL AND s.[ProductID] IS NOT NULL AND d.[ProductID] = s.[ProductID]) OR (d.[ProductID] IS NULL AND s.[ProductID] IS NULL)))\r\n";

			// Partition fields narrow the match to rows that also agree on those columns. Example:
			// {"OrderID"} appends AND (d.[OrderID] = s.[OrderID]). Unlike the key test, these
			// comparisons use plain =, so NULL partition values never match.
			if (astrPartitionFields != null && astrPartitionFields.Length > 0)
			{
				strSQL +=
					"AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";
			}

			// Staged rows with no matching target row are inserted with every column, keys
			// included.
			if (blnInsert)
			{
				strSQL +=
					"WHEN NOT MATCHED BY TARGET\r\n" +
						"    THEN INSERT ([OrderID], [ProductID], [OrderItemType], [ItemUnitPrice], [ItemQuantity], [OrderItemWeight], [OrderItemQuantity], [ProductPick], [PriceChangeReason], [OrderItemWeightBased], [InPickingList], [OrderItemNote], [OrderDetailsID], [OrderItemPickInfo], [OrderItemCost], [OrderItemStatusCode], [OrderItemReady], [OrderItemIsProduced], [OrdersDetailMinBBD], [OrdersDetailMaxBBD], [OrdersDetailBatchNo], [OrdersDetailLock], [OrdersDetailLockDate], [OrdersDetailLockMachine], [OrdersDetailLevelUpdated], [OrdersDetailCartonCount], [OrdersDetailCartonPicked], [OrdersDetailOnlineLineID], [OrdersDetailLotNo], [OrdersDetailQtyPicked], [OrdersDetailWgtPicked], [OrdersDetailNotePicked], [OrderDetailMarkProduction], [OrderDetailPackageSize], [ItemQuantityOriginal], [OrdersDetailEANCode], [OrdersDetailUnitPerLayer], [OrdersDetailLayerPerPallet], [OrdersDetailItemRefNo], [OrdersDetailItemVendorRefNo], [OrdersDetailUOM], [OrdersDetailConsumerUnit], [OrderItemPieces], [OrdersDetailLockBy], [OrdersDetailProductTax], [ExternalOrderLineID], [ExternalLineNumber])\r\n" +
						"    VALUES (s.[OrderID], s.[ProductID], s.[OrderItemType], s.[ItemUnitPrice], s.[ItemQuantity], s.[OrderItemWeight], s.[OrderItemQuantity], s.[ProductPick], s.[PriceChangeReason], s.[OrderItemWeightBased], s.[InPickingList], s.[OrderItemNote], s.[OrderDetailsID], s.[OrderItemPickInfo], s.[OrderItemCost], s.[OrderItemStatusCode], s.[OrderItemReady], s.[OrderItemIsProduced], s.[OrdersDetailMinBBD], s.[OrdersDetailMaxBBD], s.[OrdersDetailBatchNo], s.[OrdersDetailLock], s.[OrdersDetailLockDate], s.[OrdersDetailLockMachine], s.[OrdersDetailLevelUpdated], s.[OrdersDetailCartonCount], s.[OrdersDetailCartonPicked], s.[OrdersDetailOnlineLineID], s.[OrdersDetailLotNo], s.[OrdersDetailQtyPicked], s.[OrdersDetailWgtPicked], s.[OrdersDetailNotePicked], s.[OrderDetailMarkProduction], s.[OrderDetailPackageSize], s.[ItemQuantityOriginal], s.[OrdersDetailEANCode], s.[OrdersDetailUnitPerLayer], s.[OrdersDetailLayerPerPallet], s.[OrdersDetailItemRefNo], s.[OrdersDetailItemVendorRefNo], s.[OrdersDetailUOM], s.[OrdersDetailConsumerUnit], s.[OrderItemPieces], s.[OrdersDetailLockBy], s.[OrdersDetailProductTax], s.[ExternalOrderLineID], s.[ExternalLineNumber])\r\n";
			}

			// Without this clause, target rows that are missing from #Source are left untouched.
			if (blnDelete)
			{
				// With partition fields, deletion is limited to target rows whose partition
				// columns equal the caller's parameters. Example: {"OrderID"} yields WHEN NOT
				// MATCHED BY SOURCE AND (d.[OrderID] = @OrderID), so only lines of that one order
				// that are absent from #Source are removed.
				if (astrPartitionFields != null && astrPartitionFields.Length > 0)
				{
					strSQL +=
						"WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")\r\n";
				}
				else
				{
					// With no partition fields, every row in OrdersDetails that has no counterpart
					// in #Source is deleted. #Source must then hold the complete set of rows the
					// table should keep.
					strSQL +=
						"WHEN NOT MATCHED BY SOURCE\r\n";
				}

				strSQL +=
						"    THEN DELETE\r\n";
			}

			// Matched rows are updated only when the staged row's modified-flag column equals 1,
			// so unchanged staged rows produce no UPDATE action and no output row. The SET list
			// leaves out OrderID and ProductID, which stay as they are.
			if (blnUpdate)
			{
				strSQL +=
					"WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n" +
						"    THEN UPDATE SET d.[OrderItemType] = s.[OrderItemType], d.[ItemUnitPrice] = s.[ItemUnitPrice], d.[ItemQuantity] = s.[ItemQuantity], d.[OrderItemWeight] = s.[OrderItemWeight], d.[OrderItemQuantity] = s.[OrderItemQuantity], d.[ProductPick] = s.[ProductPick], d.[PriceChangeReason] = s.[PriceChangeReason], d.[OrderItemWeightBased] = s.[OrderItemWeightBased], d.[InPickingList] = s.[InPickingList], d.[OrderItemNote] = s.[OrderItemNote], d.[OrderDetailsID] = s.[OrderDetailsID], d.[OrderItemPickInfo] = s.[OrderItemPickInfo], d.[OrderItemCost] = s.[OrderItemCost], d.[OrderItemStatusCode] = s.[OrderItemStatusCode], d.[OrderItemReady] = s.[OrderItemReady], d.[OrderItemIsProduced] = s.[OrderItemIsProduced], d.[OrdersDetailMinBBD] = s.[OrdersDetailMinBBD], d.[OrdersDetailMaxBBD] = s.[OrdersDetailMaxBBD], d.[OrdersDetailBatchNo] = s.[OrdersDetailBatchNo], d.[OrdersDetailLock] = s.[OrdersDetailLock], d.[OrdersDetailLockDate] = s.[OrdersDetailLockDate], d.[OrdersDetailLockMachine] = s.[OrdersDetailLockMachine], d.[OrdersDetailLevelUpdated] = s.[OrdersDetailLevelUpdated], d.[OrdersDetailCartonCount] = s.[OrdersDetailCartonCount], d.[OrdersDetailCartonPicked] = s.[OrdersDetailCartonPicked], d.[OrdersDetailOnlineLineID] = s.[OrdersDetailOnlineLineID], d.[OrdersDetailLotNo] = s.[OrdersDetailLotNo], d.[OrdersDetailQtyPicked] = s.[OrdersDetailQtyPicked], d.[OrdersDetailWgtPicked] = s.[OrdersDetailWgtPicked], d.[OrdersDetailNotePicked] = s.[OrdersDetailNotePicked], d.[OrderDetailMarkProduction] = s.[OrderDetailMarkProduction], d.[OrderDetailPackageSize] = s.[OrderDetailPackageSize], d.[ItemQuantityOriginal] = s.[ItemQuantityOriginal], d.[OrdersDetailEANCode] = s.[OrdersDetailEANCode], d.[OrdersDetailUnitPerLayer] = s.[OrdersDetailUnitPerLayer], d.[OrdersDetailLayerPerPallet] = s.[OrdersDetailLayerPerPallet], d.[OrdersDetailItemRefNo] = s.[OrdersDetailItemRefNo], d.[OrdersDetailItemVendorRefNo] = s.[OrdersDetailItemVendorRefNo], d.[OrdersDetailUOM] = s.[OrdersDetailUOM], d.[OrdersDetailConsumerUnit] = s.[OrdersDetailConsumerUnit], d.[OrderItemPieces] = s.[OrderItemPieces], d.[OrdersDetailLockBy] = s.[OrdersDetailLockBy], d.[OrdersDetailProductTax] = s.[OrdersDetailProductTax], d.[ExternalOrderLineID] = s.[ExternalOrderLineID], d.[ExternalLineNumber] = s.[ExternalLineNumber]\r\n";
			}

			// The final SELECT returns @Output as the command's result set. $action gives INSERT,
			// UPDATE or DELETE. For deleted rows, s.[__RecordIndex__] is NULL, because no source
			// row exists for them.
			strSQL +=
				"OUTPUT $action, s.[__RecordIndex__] INTO @Output;\r\n" +
					"SELECT * FROM @Output";

			SqlCommand sqlcmd = new SqlCommand(strSQL, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT,
			};

			return sqlcmd;
		}

		/// <summary>
		/// Returns a DELETE that removes every OrdersDetails row whose OrderID and ProductID pair
		/// appears in #Source, using the same NULL-equals-NULL key match as the merge. A target row
		/// matched by several staged rows is still deleted only once, and staged rows with no match
		/// delete nothing.
		/// </summary>
		protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL =
				"DELETE d\r\n" +
					"FROM [OrdersDetails] d\r\n" +
					"INNER JOIN [#Source] s ON (((d.[OrderID] IS NOT NULL AND s.[OrderID] IS NOT NULL AND d.[OrderID] = s.[OrderID]) OR (d.[OrderID] IS NULL AND s.[OrderID] IS NULL))) And (((d.[ProductID] IS NOT NULL AND s.[ProductID] IS NOT NULL AND d.[ProductID] = s.[ProductID]) OR (d.[ProductID] IS NULL AND s.[ProductID] IS NULL)))";

			SqlCommand sqlcmd = new SqlCommand(strSQL, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT,
			};

			return sqlcmd;
		}

		/// <summary>
		/// Wraps a name in square brackets and doubles any closing bracket inside it, so the name
		/// cannot end the quoted identifier early. Example: Line]Qty becomes [Line]]Qty]. A null
		/// name throws NullReferenceException from Replace.
		/// </summary>
		protected static string EscapeSqlName(string strName)
		{
			return "[" + strName.Replace("]", "]]") + "]";
		}

		/// <summary>
		/// Holds a related product object next to the row. It only reads and writes its backing
		/// field and is not one of the columns the commands above write.
		/// </summary>
		public DbSmsProduct Product
		{
			get { return _Product; }
			set { _Product = value; }
		}
		/// <summary>
		/// Holds PLU text next to the row. Like Product, it reads and writes only its backing field
		/// and never reaches the SQL built here.
		/// </summary>
		public string ProductPlu
		{
			get { return _ProductPlu; }
			set { _ProductPlu = value; }
		}

		public static async Task<List<DbSmsOrdersDetails>> LoadByOrderIDAsync(int intOrderID, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand cmdSelect = CreateSelect(new[] { "[OrderID] = @OrderID" }, new[] { CreateParam("@OrderID", SqlDbType.Int, intOrderID) }, null, scConnection, stTransaction))
			{
				return await LoadFromCommandListAsync(cmdSelect);
			}
		}

		/// <summary>
		/// Holds the position of each OrdersDetails column within one reader's result set. A field
		/// is -1 when the reader has no such column, so -1 marks a column that was not selected.
		/// </summary>
		public sealed class Ordinals
		{
			public int FieldOrderID;
			public int FieldProductID;
			public int FieldOrderItemType;
			public int FieldItemUnitPrice;
			public int FieldItemQuantity;
			public int FieldOrderItemWeight;
			public int FieldOrderItemQuantity;
			public int FieldProductPick;
			public int FieldPriceChangeReason;
			public int FieldOrderItemWeightBased;
			public int FieldInPickingList;
			public int FieldOrderItemNote;
			public int FieldOrderDetailsID;
			public int FieldOrderItemPickInfo;
			public int FieldOrderItemCost;
			public int FieldOrderItemStatusCode;
			public int FieldOrderItemReady;
			public int FieldOrderItemIsProduced;
			public int FieldOrdersDetailMinBBD;
			public int FieldOrdersDetailMaxBBD;
			public int FieldOrdersDetailBatchNo;
			public int FieldOrdersDetailLock;
			public int FieldOrdersDetailLockDate;
			public int FieldOrdersDetailLockMachine;
			public int FieldOrdersDetailLevelUpdated;
			public int FieldOrdersDetailCartonCount;
			public int FieldOrdersDetailCartonPicked;
			public int FieldOrdersDetailOnlineLineID;
			public int FieldOrdersDetailLotNo;
			public int FieldOrdersDetailQtyPicked;
			public int FieldOrdersDetailWgtPicked;
			public int FieldOrdersDetailNotePicked;
			public int FieldOrderDetailMarkProduction;
			public int FieldOrderDetailPackageSize;
			public int FieldItemQuantityOriginal;
			public int FieldOrdersDetailEANCode;
			public int FieldOrdersDetailUnitPerLayer;
			public int FieldOrdersDetailLayerPerPallet;
			public int FieldOrdersDetailItemRefNo;
			public int FieldOrdersDetailItemVendorRefNo;
			public int FieldOrdersDetailUOM;
			public int FieldOrdersDetailConsumerUnit;
			public int FieldOrderItemPieces;
			public int FieldOrdersDetailLockBy;
			public int FieldOrdersDetailProductTax;
			public int FieldExternalOrderLineID;
			public int FieldExternalLineNumber;

			/// <summary>
			/// Column names are lowercased before lookup, so matching ignores the case of the
			/// reader's names. The prefix is not lowercased, so it must be passed in lowercase to
			/// match anything. Example: prefix od_ with a first column named OD_OrderID gives
			/// FieldOrderID 0. If a name occurs twice, IndexOf returns the first position.
			/// </summary>
			public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
			{
				List<string> aFields = new List<string>();

				// Visits positions 0 through FieldCount - 1 in order, so each list index equals
				// the reader ordinal of that column.
				for (int intI = 0; intI <= drReader.FieldCount - 1; intI++)
				{
					aFields.Add(drReader.GetName(intI).ToLower());
				}

				// A null prefix is treated as empty, so plain names such as orderid are looked up.
				FieldOrderID = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderid");
				FieldProductID = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productid");
				FieldOrderItemType = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderitemtype");
				FieldItemUnitPrice = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "itemunitprice");
				FieldItemQuantity = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "itemquantity");
				FieldOrderItemWeight = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderitemweight");
				FieldOrderItemQuantity = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderitemquantity");
				FieldProductPick = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productpick");
				FieldPriceChangeReason = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "pricechangereason");
				FieldOrderItemWeightBased = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderitemweightbased");
				FieldInPickingList = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "inpickinglist");
				FieldOrderItemNote = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderitemnote");
				FieldOrderDetailsID = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailsid");
				FieldOrderItemPickInfo = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderitempickinfo");
				FieldOrderItemCost = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderitemcost");
				FieldOrderItemStatusCode = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderitemstatuscode");
				FieldOrderItemReady = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderitemready");
				FieldOrderItemIsProduced = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderitemisproduced");
				FieldOrdersDetailMinBBD = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetailminbbd");
				FieldOrdersDetailMaxBBD = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetailmaxbbd");
				FieldOrdersDetailBatchNo = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetailbatchno");
				FieldOrdersDetailLock = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetaillock");
				FieldOrdersDetailLockDate = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetaillockdate");
				FieldOrdersDetailLockMachine = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetaillockmachine");
				FieldOrdersDetailLevelUpdated = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetaillevelupdated");
				FieldOrdersDetailCartonCount = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetailcartoncount");
				FieldOrdersDetailCartonPicked = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetailcartonpicked");
				FieldOrdersDetailOnlineLineID = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetailonlinelineid");
				FieldOrdersDetailLotNo = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetaillotno");
				FieldOrdersDetailQtyPicked = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetailqtypicked");
				FieldOrdersDetailWgtPicked = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetailwgtpicked");
				FieldOrdersDetailNotePicked = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetailnotepicked");
				FieldOrderDetailMarkProduction = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailmarkproduction");
				FieldOrderDetailPackageSize = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailpackagesize");
				FieldItemQuantityOriginal = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "itemquantityoriginal");
				FieldOrdersDetailEANCode = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetaileancode");
				FieldOrdersDetailUnitPerLayer = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetailunitperlayer");
				FieldOrdersDetailLayerPerPallet = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetaillayerperpallet");
				FieldOrdersDetailItemRefNo = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetailitemrefno");
				FieldOrdersDetailItemVendorRefNo = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetailitemvendorrefno");
				FieldOrdersDetailUOM = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetailuom");
				FieldOrdersDetailConsumerUnit = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetailconsumerunit");
				FieldOrderItemPieces = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderitempieces");
				FieldOrdersDetailLockBy = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetaillockby");
				FieldOrdersDetailProductTax = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "ordersdetailproducttax");
				FieldExternalOrderLineID = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "externalorderlineid");
				FieldExternalLineNumber = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "externallinenumber");
			}
		}

		/// <summary>
		/// Tallies inserted, updated and deleted row counts along with their sum. The default value
		/// of the struct has all four counts at zero.
		/// </summary>
		public struct Changes
		{
			public int Total;
			public int Inserted;
			public int Updated;
			public int Deleted;

			/// <summary>
			/// Total is computed in a checked context, so counts whose sum exceeds int.MaxValue
			/// throw OverflowException instead of wrapping to a negative total. Example: (2, 3, 1)
			/// gives Total 6.
			/// </summary>
			public Changes(int intInserted, int intUpdated, int intDeleted)
			{
				Total = checked(intInserted + intUpdated + intDeleted);
				Inserted = intInserted;
				Updated = intUpdated;
				Deleted = intDeleted;
			}
		}
	}
}
