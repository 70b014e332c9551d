/*
 * Builds the SQL Server commands that write rows of the OrdersDetails table, where each row is
 * keyed by the pair OrderID and ProductID. Single-row update and delete commands come back with
 * typed parameters that have no values yet. The bulk merge and bulk delete commands work set-wise
 * against a session temp table named #Source, so the caller must create and fill that table on the
 * same connection before running them. The merge reports each action it took together with the
 * source row's __RecordIndex__. Ordinals maps reader column names to positions, and Changes holds
 * insert, update and delete counts with a checked total.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;


namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
	public partial class DbSmsOrdersDetails : INotifyPropertyChanged
	{
		/// <summary>
		/// Returns an UPDATE command keyed on OrderID and ProductID that overwrites every other
		/// column of the matched row, so the caller must give every parameter a value and not only
		/// the ones that changed. OrderDetailsID sits in the SET list, not in the key, so it is
		/// overwritten like any data column. If no row has that key pair, nothing is written and no
		/// error is raised.
		/// </summary>
		protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strQuery = 
				"UPDATE [OrdersDetails]" + "\r\n" +
				"SET [OrderItemType] = @OrderItemType, [ItemUnitPrice] = @ItemUnitPrice, [ItemQuantity] = @ItemQuantity, [OrderItemWeight] = @OrderItemWeight, [OrderItemQuantity] = @OrderItemQuantity, [ProductPick] = @ProductPick, [PriceChangeReason] = @PriceChangeReason, [OrderItemWeightBased] = @OrderItemWeightBased, [InPickingList] = @InPickingList, [OrderItemNote] = @OrderItemNote, [OrderDetailsID] = @OrderDetailsID, [OrderItemPickInfo] = @OrderItemPickInfo, [OrderItemCost] = @OrderItemCost, [OrderItemStatusCode] = @OrderItemStatusCode, [OrderItemReady] = @OrderItemReady, [OrderItemIsProduced] = @OrderItemIsProduced, [OrdersDetailMinBBD] = @OrdersDetailMinBBD, [OrdersDetailMaxBBD] = @OrdersDetailMaxBBD, [OrdersDetailBatchNo] = @OrdersDetailBatchNo, [OrdersDetailLock] = @OrdersDetailLock, [OrdersDetailLockDate] = @OrdersDetailLockDate, [OrdersDetailLockMachine] = @OrdersDetailLockMachine, [OrdersDetailLevelUpdated] = @OrdersDetailLevelUpdated, [OrdersDetailCartonCount] = @OrdersDetailCartonCount, [OrdersDetailCartonPicked] = @OrdersDetailCartonPicked, [OrdersDetailOnlineLineID] = @OrdersDetailOnlineLineID, [OrdersDetailLotNo] = @OrdersDetailLotNo, [OrdersDetailQtyPicked] = @OrdersDetailQtyPicked, [OrdersDetailWgtPicked] = @OrdersDetailWgtPicked, [OrdersDetailNotePicked] = @OrdersDetailNotePicked, [OrderDetailMarkProduction] = @OrderDetailMarkProduction, [OrderDetailPackageSize] = @OrderDetailPackageSize, [ItemQuantityOriginal] = @ItemQuantityOriginal, [OrdersDetailEANCode] = @OrdersDetailEANCode, [OrdersDetailUnitPerLayer] = @OrdersDetailUnitPerLayer, [OrdersDetailLayerPerPallet] = @OrdersDetailLayerPerPallet, [OrdersDetailItemRefNo] = @OrdersDetailItemRefNo, [OrdersDetailItemVendorRefNo] = @OrdersDetailItemVendorRefNo, [OrdersDetailUOM] = @OrdersDetailUOM, [OrdersDetailConsumerUnit] = @OrdersDetailConsumerUnit, [OrderItemPieces] = @OrderItemPieces, [OrdersDetailLockBy] = @OrdersDetailLockBy, [OrdersDetailProductTax] = @OrdersDetailProductTax, [ExternalOrderLineID] = @ExternalOrderLineID" + "\r\n" +
				"WHERE ([OrderID] = @OrderID) And ([ProductID] = @ProductID)";

			// Each parameter name must match a placeholder in strQuery, so adding or removing a
			// column means editing both the SET list and this list. Values start unset: under
			// SqlClient, a parameter whose Value is null is reported as not supplied, and
			// DBNull.Value is needed to write SQL NULL.
			SqlCommand scmdUpdate = new SqlCommand(strQuery, scConnection, stTransaction) {CommandTimeout = SQLTIMEOUT, Parameters = { { "@OrderID", SqlDbType.Int }, { "@ProductID", SqlDbType.Int }, { "@OrderItemType", SqlDbType.NVarChar }, { "@ItemUnitPrice", SqlDbType.SmallMoney }, { "@ItemQuantity", SqlDbType.Decimal }, { "@OrderItemWeight", SqlDbType.Decimal }, { "@OrderItemQuantity", SqlDbType.Decimal }, { "@ProductPick", SqlDbType.Bit }, { "@PriceChangeReason", SqlDbType.NVarChar }, { "@OrderItemWeightBased", SqlDbType.Bit }, { "@InPickingList", SqlDbType.Bit }, { "@OrderItemNote", SqlDbType.NVarChar }, { "@OrderDetailsID", SqlDbType.Int }, { "@OrderItemPickInfo", SqlDbType.NVarChar }, { "@OrderItemCost", SqlDbType.Decimal }, { "@OrderItemStatusCode", SqlDbType.NVarChar }, { "@OrderItemReady", SqlDbType.Bit }, { "@OrderItemIsProduced", SqlDbType.Bit }, { "@OrdersDetailMinBBD", SqlDbType.DateTime }, { "@OrdersDetailMaxBBD", SqlDbType.DateTime }, { "@OrdersDetailBatchNo", SqlDbType.NVarChar }, { "@OrdersDetailLock", SqlDbType.Bit }, { "@OrdersDetailLockDate", SqlDbType.DateTime }, { "@OrdersDetailLockMachine", SqlDbType.NVarChar }, { "@OrdersDetailLevelUpdated", SqlDbType.Bit }, { "@OrdersDetailCartonCount", SqlDbType.Int }, { "@OrdersDetailCartonPicked", SqlDbType.Int }, { "@OrdersDetailOnlineLineID", SqlDbType.BigInt }, { "@OrdersDetailLotNo", SqlDbType.NVarChar }, { "@OrdersDetailQtyPicked", SqlDbType.Decimal }, { "@OrdersDetailWgtPicked", SqlDbType.Decimal }, { "@OrdersDetailNotePicked", SqlDbType.NVarChar }, { "@OrderDetailMarkProduction", SqlDbType.Bit }, { "@OrderDetailPackageSize", SqlDbType.Decimal }, { "@ItemQuantityOriginal", SqlDbType.Decimal }, { "@OrdersDetailEANCode", SqlDbType.NVarChar }, { "@OrdersDetailUnitPerLayer", SqlDbType.Int }, { "@OrdersDetailLayerPerPallet", SqlDbType.Int }, { "@OrdersDetailItemRefNo", SqlDbType.NVarChar }, { "@OrdersDetailItemVendorRefNo", SqlDbType.NVarChar }, { "@OrdersDetailUOM", SqlDbType.NVarChar }, { "@OrdersDetailConsumerUnit", SqlDbType.NVarChar }, { "@OrderItemPieces", SqlDbType.Int }, { "@OrdersDetailLockBy", SqlDbType.NVarChar }, { "@OrdersDetailProductTax", SqlDbType.Bit }, { "@ExternalOrderLineID", SqlDbType.NVarChar } }};

			// The caller owns the returned command and should dispose it, as GetRecordCount does
			// with its own command in a using block.
			return scmdUpdate;
		}

		protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strQuery = 
				"DELETE FROM [OrdersDetails]" + "\r\n" +
				"WHERE ([OrderID] = @OrderID) And ([ProductID] = @ProductID)";

			SqlCommand scmdDelete = new SqlCommand(strQuery, scConnection, stTransaction) {CommandTimeout = SQLTIMEOUT, Parameters = { { "@OrderID", SqlDbType.Int }, { "@ProductID", SqlDbType.Int } }};

			return scmdDelete;
		}

		/// <summary>
		/// Builds a MERGE from #Source into OrdersDetails, and the three flags choose which WHEN
		/// clauses are emitted. #Source must hold every table column plus __RecordIndex__ and the
		/// modified-flag column named by BULK_MERGE_MODIFIED_FLAG_FIELD. Partition fields narrow
		/// both the match and the delete scope, and no parameters are added here.
		/// </summary>
		protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// The ON clause is a NULL-safe equality on both key columns: two NULLs count as equal,
			// while one NULL and one value do not. @Output collects one row per action so the
			// caller can map each result back to a source row through __RecordIndex__.
			string strQuery =
				"DECLARE @Output TABLE([__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT)" + ";" + "\r\n" +
				"MERGE INTO [OrdersDetails] AS d" + "\r\n" +
				"USING [#Source] AS s" + "\r\n" +
				"ON (((d.[OrderID] IS NOT NULL AND s.[OrderID] IS NOT NULL AND d.[OrderID] = s.[OrderID]) OR (d.[OrderID] IS NULL AND s.[OrderID] IS NULL))) AND (((d.[ProductID] IS NOT NULL AND s.[ProductID] IS NOT NULL AND d.[ProductID] = s.[ProductID]) OR (d.[ProductID] IS NULL AND s.[ProductID] IS NULL)))" + "\r\n";

			// For example, astrPartitionFields {"OrderID"} appends "AND (d.[OrderID] =
			// s.[OrderID])" to the ON clause. Names pass through EscapeSqlName, so each one is
			// bracket-quoted here.
			if (astrPartitionFields != null && astrPartitionFields.Length > 0)
			{
				strQuery +=
					"AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => ("d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField))).ToArray()) + ")" + "\r\n";
			}

			// Source rows with no matching target are inserted with all columns, including both
			// key columns taken from #Source.
			if (blnInsert)
			{
				strQuery +=
					"WHEN NOT MATCHED BY TARGET" + "\r\n" +
					"    THEN INSERT ([OrderID], [ProductID], [OrderItemType], [ItemUnitPrice], [ItemQuantity], [OrderItemWeight], [OrderItemQuantity], [ProductPick], [PriceChangeReason], [OrderItemWeightBased], [InPickingList], [OrderItemNote], [OrderDetailsID], [OrderItemPickInfo], [OrderItemCost], [OrderItemStatusCode], [OrderItemReady], [OrderItemIsProduced], [OrdersDetailMinBBD], [OrdersDetailMaxBBD], [OrdersDetailBatchNo], [OrdersDetailLock], [OrdersDetailLockDate], [OrdersDetailLockMachine], [OrdersDetailLevelUpdated], [OrdersDetailCartonCount], [OrdersDetailCartonPicked], [OrdersDetailOnlineLineID], [OrdersDetailLotNo], [OrdersDetailQtyPicked], [OrdersDetailWgtPicked], [OrdersDetailNotePicked], [OrderDetailMarkProduction], [OrderDetailPackageSize], [ItemQuantityOriginal], [OrdersDetailEANCode], [OrdersDetailUnitPerLayer], [OrdersDetailLayerPerPallet], [OrdersDetailItemRefNo], [OrdersDetailItemVendorRefNo], [OrdersDetailUOM], [OrdersDetailConsumerUnit], [OrderItemPieces], [OrdersDetailLockBy], [OrdersDetailProductTax], [ExternalOrderLineID])" + "\r\n" +
					"    VALUES (s.[OrderID], s.[ProductID], s.[OrderItemType], s.[ItemUnitPrice], s.[ItemQuantity], s.[OrderItemWeight], s.[OrderItemQuantity], s.[ProductPick], s.[PriceChangeReason], s.[OrderItemWeightBased], s.[InPickingList], s.[OrderItemNote], s.[OrderDetailsID], s.[OrderItemPickInfo], s.[OrderItemCost], s.[OrderItemStatusCode], s.[OrderItemReady], s.[OrderItemIsProduced], s.[OrdersDetailMinBBD], s.[OrdersDetailMaxBBD], s.[OrdersDetailBatchNo], s.[OrdersDetailLock], s.[OrdersDetailLockDate], s.[OrdersDetailLockMachine], s.[OrdersDetailLevelUpdated], s.[OrdersDetailCartonCount], s.[OrdersDetailCartonPicked], s.[OrdersDetailOnlineLineID], s.[OrdersDetailLotNo], s.[OrdersDetailQtyPicked], s.[OrdersDetailWgtPicked], s.[OrdersDetailNotePicked], s.[OrderDetailMarkProduction], s.[OrderDetailPackageSize], s.[ItemQuantityOriginal], s.[OrdersDetailEANCode], s.[OrdersDetailUnitPerLayer], s.[OrdersDetailLayerPerPallet], s.[OrdersDetailItemRefNo], s.[OrdersDetailItemVendorRefNo], s.[OrdersDetailUOM], s.[OrdersDetailConsumerUnit], s.[OrderItemPieces], s.[OrdersDetailLockBy], s.[OrdersDetailProductTax], s.[ExternalOrderLineID])" + "\r\n";
			}

			// With no partition fields, every OrdersDetails row missing from #Source is deleted,
			// which covers the whole table and not only the rows related to the source.
			if (blnDelete)
			{
				// The delete filter compares against parameters such as @OrderID, built from the
				// raw field name without escaping. The caller must add one parameter per partition
				// field before execution, because this method adds none.
				if (astrPartitionFields != null && astrPartitionFields.Length > 0)
				{
					strQuery +=
						"WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => ("d." + EscapeSqlName(strField) + " = @" + strField)).ToArray()) + ")" + "\r\n";
				}
				else
				{
					// Emitted only when no partition fields were given, so the delete has no
					// filter at all.
					strQuery +=
						"WHEN NOT MATCHED BY SOURCE" + "\r\n";
				}

				strQuery +=
					"    THEN DELETE" + "\r\n";
			}

			// Matched rows are updated only when their modified-flag column equals 1, so unchanged
			// source rows produce no UPDATE action and no output row. Key columns are left
			// untouched because they define the match.
			if (blnUpdate)
			{
				strQuery +=
					"WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1" + "\r\n" +
					"    THEN UPDATE SET d.[OrderItemType] = s.[OrderItemType], d.[ItemUnitPrice] = s.[ItemUnitPrice], d.[ItemQuantity] = s.[ItemQuantity], d.[OrderItemWeight] = s.[OrderItemWeight], d.[OrderItemQuantity] = s.[OrderItemQuantity], d.[ProductPick] = s.[ProductPick], d.[PriceChangeReason] = s.[PriceChangeReason], d.[OrderItemWeightBased] = s.[OrderItemWeightBased], d.[InPickingList] = s.[InPickingList], d.[OrderItemNote] = s.[OrderItemNote], d.[OrderDetailsID] = s.[OrderDetailsID], d.[OrderItemPickInfo] = s.[OrderItemPickInfo], d.[OrderItemCost] = s.[OrderItemCost], d.[OrderItemStatusCode] = s.[OrderItemStatusCode], d.[OrderItemReady] = s.[OrderItemReady], d.[OrderItemIsProduced] = s.[OrderItemIsProduced], d.[OrdersDetailMinBBD] = s.[OrdersDetailMinBBD], d.[OrdersDetailMaxBBD] = s.[OrdersDetailMaxBBD], d.[OrdersDetailBatchNo] = s.[OrdersDetailBatchNo], d.[OrdersDetailLock] = s.[OrdersDetailLock], d.[OrdersDetailLockDate] = s.[OrdersDetailLockDate], d.[OrdersDetailLockMachine] = s.[OrdersDetailLockMachine], d.[OrdersDetailLevelUpdated] = s.[OrdersDetailLevelUpdated], d.[OrdersDetailCartonCount] = s.[OrdersDetailCartonCount], d.[OrdersDetailCartonPicked] = s.[OrdersDetailCartonPicked], d.[OrdersDetailOnlineLineID] = s.[OrdersDetailOnlineLineID], d.[OrdersDetailLotNo] = s.[OrdersDetailLotNo], d.[OrdersDetailQtyPicked] = s.[OrdersDetailQtyPicked], d.[OrdersDetailWgtPicked] = s.[OrdersDetailWgtPicked], d.[OrdersDetailNotePicked] = s.[OrdersDetailNotePicked], d.[OrderDetailMarkProduction] = s.[OrderDetailMarkProduction], d.[OrderDetailPackageSize] = s.[OrderDetailPackageSize], d.[ItemQuantityOriginal] = s.[ItemQuantityOriginal], d.[OrdersDetailEANCode] = s.[OrdersDetailEANCode], d.[OrdersDetailUnitPerLayer] = s.[OrdersDetailUnitPerLayer], d.[OrdersDetailLayerPerPallet] = s.[OrdersDetailLayerPerPallet], d.[OrdersDetailItemRefNo] = s.[OrdersDetailItemRefNo], d.[OrdersDetailItemVendorRefNo] = s.[OrdersDetailItemVendorRefNo], d.[OrdersDetailUOM] = s.[OrdersDetailUOM], d.[OrdersDetailConsumerUnit] = s.[OrdersDetailConsumerUnit], d.[OrderItemPieces] = s.[OrderItemPieces], d.[OrdersDetailLockBy] = s.[OrdersDetailLockBy], d.[OrdersDetailProductTax] = s.[OrdersDetailProductTax], d.[ExternalOrderLineID] = s.[ExternalOrderLineID]" + "\r\n";
			}

			// For deleted rows, SQL Server gives NULL for source columns in OUTPUT, so
			// __RecordIndex__ is NULL for DELETE actions. The final SELECT returns the actions as
			// a result set for the caller to read.
			strQuery +=
				"OUTPUT $action, s.[__RecordIndex__] INTO @Output;" + "\r\n" +
				"SELECT * FROM @Output";

			// No parameters are attached here, including the partition parameters the delete
			// clause may reference.
			SqlCommand scmdBulkMerge = new SqlCommand(strQuery, scConnection, stTransaction) {CommandTimeout = SQLTIMEOUT};

			return scmdBulkMerge;
		}

		/// <summary>
		/// Returns a set-wise DELETE of every OrdersDetails row whose key pair matches any #Source
		/// row, using the same NULL-safe match as the merge. It ignores partition fields and the
		/// modified flag, and duplicate key pairs in #Source still delete the target row only once.
		/// </summary>
		protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strQuery =
				"DELETE d" + "\r\n" +
				"FROM [OrdersDetails] d" + "\r\n" +
				"INNER JOIN [#Source] s ON (((d.[OrderID] IS NOT NULL AND s.[OrderID] IS NOT NULL AND d.[OrderID] = s.[OrderID]) OR (d.[OrderID] IS NULL AND s.[OrderID] IS NULL))) And (((d.[ProductID] IS NOT NULL AND s.[ProductID] IS NOT NULL AND d.[ProductID] = s.[ProductID]) OR (d.[ProductID] IS NULL AND s.[ProductID] IS NULL)))";

			SqlCommand scmdBulkDelete = new SqlCommand(strQuery, scConnection, stTransaction) {CommandTimeout = SQLTIMEOUT};

			return scmdBulkDelete;
		}

		/// <summary>
		/// Bracket-quotes an identifier and doubles any closing bracket inside it, so "a]b" becomes
		/// "[a]]b]". A null name throws NullReferenceException from Replace.
		/// </summary>
		protected static string EscapeSqlName(string strName)
		{
			return "[" + strName.Replace("]", "]]") + "]";
		}
		/// <summary>
		/// Get and set pass straight through to the _Product field with no other work.
		/// </summary>
		public DbSmsProduct Product
		{
			get
			{
				return _Product;
			}
			set
			{
				_Product = value;
			}
		}

		/// <summary>
		/// Runs the command from CreateCount, passing null for its first two arguments, as a scalar
		/// query and converts the result to int with the Visual Basic Conversions helper. The using
		/// block disposes the command only after the awaited read completes.
		/// </summary>
		private static async Task<int> GetRecordCount(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			using (SqlCommand scmdCount = CreateCount(null, null, scConnection, stTransaction))
			{
				return Conversions.ToInteger(RuntimeHelpers.GetObjectValue(await LoadFromScalarAsync(scmdCount)));
			}
		}
		/// <summary>
		/// Resolves column positions once per reader, so rows can be read by index instead of by
		/// name. Each field holds the position of its column, or -1 when the reader has no column
		/// of that name.
		/// </summary>
		public sealed class Ordinals
		{
			/// <summary>
			/// A value of -1 means the column is absent from the result set, so any code reading by
			/// this index must check for it first.
			/// </summary>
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

			/// <summary>
			/// The prefix lets one reader serve aliased columns: with strFieldPrefix "od_",
			/// FieldOrderID becomes the index of "od_OrderID".
			/// </summary>
			public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
			{
				// Names are collected in reader order, so a name's list index equals its column
				// ordinal.
				List<string> fields = new List<string>();

				int i = 0;

				while (i < drReader.FieldCount)
				{
					fields.Add(drReader.GetName(i));
					i += 1;
				}

				// A null prefix is treated as empty. List.IndexOf uses case-sensitive string
				// equality and returns the first match, so a duplicated column name resolves to
				// its first occurrence.
				FieldOrderID = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrderID");
				FieldProductID = fields.IndexOf((strFieldPrefix ?? String.Empty) + "ProductID");
				FieldOrderItemType = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrderItemType");
				FieldItemUnitPrice = fields.IndexOf((strFieldPrefix ?? String.Empty) + "ItemUnitPrice");
				FieldItemQuantity = fields.IndexOf((strFieldPrefix ?? String.Empty) + "ItemQuantity");
				FieldOrderItemWeight = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrderItemWeight");
				FieldOrderItemQuantity = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrderItemQuantity");
				FieldProductPick = fields.IndexOf((strFieldPrefix ?? String.Empty) + "ProductPick");
				FieldPriceChangeReason = fields.IndexOf((strFieldPrefix ?? String.Empty) + "PriceChangeReason");
				FieldOrderItemWeightBased = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrderItemWeightBased");
				FieldInPickingList = fields.IndexOf((strFieldPrefix ?? String.Empty) + "InPickingList");
				FieldOrderItemNote = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrderItemNote");
				FieldOrderDetailsID = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrderDetailsID");
				FieldOrderItemPickInfo = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrderItemPickInfo");
				FieldOrderItemCost = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrderItemCost");
				FieldOrderItemStatusCode = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrderItemStatusCode");
				FieldOrderItemReady = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrderItemReady");
				FieldOrderItemIsProduced = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrderItemIsProduced");
				FieldOrdersDetailMinBBD = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailMinBBD");
				FieldOrdersDetailMaxBBD = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailMaxBBD");
				FieldOrdersDetailBatchNo = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailBatchNo");
				FieldOrdersDetailLock = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailLock");
				FieldOrdersDetailLockDate = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailLockDate");
				FieldOrdersDetailLockMachine = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailLockMachine");
				FieldOrdersDetailLevelUpdated = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailLevelUpdated");
				FieldOrdersDetailCartonCount = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailCartonCount");
				FieldOrdersDetailCartonPicked = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailCartonPicked");
				FieldOrdersDetailOnlineLineID = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailOnlineLineID");
				FieldOrdersDetailLotNo = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailLotNo");
				FieldOrdersDetailQtyPicked = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailQtyPicked");
				FieldOrdersDetailWgtPicked = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailWgtPicked");
				FieldOrdersDetailNotePicked = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailNotePicked");
				FieldOrderDetailMarkProduction = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrderDetailMarkProduction");
				FieldOrderDetailPackageSize = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrderDetailPackageSize");
				FieldItemQuantityOriginal = fields.IndexOf((strFieldPrefix ?? String.Empty) + "ItemQuantityOriginal");
				FieldOrdersDetailEANCode = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailEANCode");
				FieldOrdersDetailUnitPerLayer = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailUnitPerLayer");
				FieldOrdersDetailLayerPerPallet = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailLayerPerPallet");
				FieldOrdersDetailItemRefNo = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailItemRefNo");
				FieldOrdersDetailItemVendorRefNo = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailItemVendorRefNo");
				FieldOrdersDetailUOM = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailUOM");
				FieldOrdersDetailConsumerUnit = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailConsumerUnit");
				FieldOrderItemPieces = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrderItemPieces");
				FieldOrdersDetailLockBy = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailLockBy");
				FieldOrdersDetailProductTax = fields.IndexOf((strFieldPrefix ?? String.Empty) + "OrdersDetailProductTax");
				FieldExternalOrderLineID = fields.IndexOf((strFieldPrefix ?? String.Empty) + "ExternalOrderLineID");
			}
		}

		/// <summary>
		/// Counts of rows inserted, updated and deleted by a write, with their sum. A default
		/// instance has all four fields at zero.
		/// </summary>
		public struct Changes
		{
			public int Total;
			public int Inserted;
			public int Updated;
			public int Deleted;

			public Changes(int intInserted, int intUpdated, int intDeleted)
			{
				// checked raises OverflowException if the sum exceeds int.MaxValue instead of
				// wrapping to a negative number. For example, counts of 3, 2 and 1 give a Total of
				// 6.
				Total = checked(intInserted + intUpdated + intDeleted);
				Inserted = intInserted;
				Updated = intUpdated;
				Deleted = intDeleted;
			}
		}
	}
}
