/*
 * Maps rows of the [OrderDetail] table to objects that track whether they are new or changed, and
 * writes them back one at a time or in bulk. Loaders build SELECT commands and read each row by
 * position into a new instance. Property setters mark the instance dirty and raise
 * PropertyChanged. Single-record Save picks INSERT for a new object, UPDATE for a dirty one and
 * nothing otherwise. The list overloads instead copy records into a #Source temp table with
 * SqlBulkCopy and run one MERGE or DELETE join against it, on the caller's connection, in the
 * order create, fill, run, drop. The SELECT column order is shared by the reader constructor, the
 * parameter lists and the bulk DataTable, so these must change together.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;
/// <summary>
/// Each instance holds one row; m_blnIsNew and m_blnIsDirty decide what Save does, and both are
/// cleared only after a write succeeds.
/// </summary>
public class DbPcsOrderDetail : INotifyPropertyChanged
{
	/// <summary>
	/// Looks up column positions by name once per result set, so the DbPcsOrderDetail constructor
	/// that takes an Ordinals can read queries whose columns come in any order or are partly
	/// missing.
	/// </summary>
	public sealed class Ordinals
	{
		/// <summary>
		/// Each field holds the 0-based column position for its name in the reader, or -1 when no
		/// column of that name exists.
		/// </summary>
		public int FieldOrderDetailID;

		public int FieldOrderID;

		public int FieldProductCode;

		public int FieldOrderDetailsUnitPrice;

		public int FieldOrderDetailsQTYReceived;

		public int FieldOrderDetailsItemNote;

		public int FieldOrderDetailsQTYWeightReceived;

		public int FieldOrderDetailsQTY;

		public int FieldOrderDetailsItemType;

		public int FieldOrderDetailsItemWeightBase;

		public int FieldOrderDetailsItemPicked;

		public int FieldOrderDetailsItemTax;

		public int FieldOrderDetailDate;

		public int FieldOrderDetailComplete;

		public int FieldOrderDetailCommitted;

		public int FieldOrderDetailIsAveCalc;

		public int FieldOrderDetailEstUnit;

		public int FieldOrderDetailUpdatePrice;

		public int FieldOrderDetailTempurature;

		public int FieldBatchID;

		public int FieldExternalLineNumber;

		public int FieldExportedToBC;

		public int FieldExportedToBCDate;

		/// <summary>
		/// The prefix is appended unchanged to lowercase names, so it must be given in lower case
		/// to match; for example prefix "od_" with a column named "OD_OrderID" finds "od_orderid".
		/// If a name appears twice, IndexOf returns the first position.
		/// </summary>
		public Ordinals(SqlDataReader drReader, string? strFieldPrefix = null)
		{
			List<string> lstFields = new List<string>();
			// With zero columns loopTo is -1, the loop never runs, and every ordinal ends up -1.
			int loopTo = checked(drReader.FieldCount - 1);
			for (int i = 0; i <= loopTo; i = checked(i + 1))
			{
				// Names are lowercased so the lookup ignores the case used in the query's column
				// names or aliases.
				lstFields.Add(drReader.GetName(i).ToLower());
			}
			// A null prefix becomes empty, so the plain lowercased column names are searched.
			FieldOrderDetailID = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailid");
			FieldOrderID = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderid");
			FieldProductCode = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "productcode");
			FieldOrderDetailsUnitPrice = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailsunitprice");
			FieldOrderDetailsQTYReceived = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailsqtyreceived");
			FieldOrderDetailsItemNote = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailsitemnote");
			FieldOrderDetailsQTYWeightReceived = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailsqtyweightreceived");
			FieldOrderDetailsQTY = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailsqty");
			FieldOrderDetailsItemType = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailsitemtype");
			FieldOrderDetailsItemWeightBase = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailsitemweightbase");
			FieldOrderDetailsItemPicked = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailsitempicked");
			FieldOrderDetailsItemTax = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailsitemtax");
			FieldOrderDetailDate = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetaildate");
			FieldOrderDetailComplete = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailcomplete");
			FieldOrderDetailCommitted = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailcommitted");
			FieldOrderDetailIsAveCalc = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailisavecalc");
			FieldOrderDetailEstUnit = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailestunit");
			FieldOrderDetailUpdatePrice = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailupdateprice");
			FieldOrderDetailTempurature = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderdetailtempurature");
			FieldBatchID = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "batchid");
			FieldExternalLineNumber = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "externallinenumber");
			FieldExportedToBC = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "exportedtobc");
			FieldExportedToBCDate = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "exportedtobcdate");
		}
	}

	/// <summary>
	/// Counts of rows touched by one bulk merge, as tallied by ProcessMerge from the MERGE output.
	/// </summary>
	public struct Changes
	{
		/// <summary>
		/// Sum of the three counts below, set only by the constructor.
		/// </summary>
		public int Total;

		public int Inserted;

		public int Updated;

		public int Deleted;

		/// <summary>
		/// Total is a checked sum, so counts whose sum exceeds int.MaxValue throw OverflowException
		/// instead of wrapping; Changes(2, 1, 0) gives Total 3.
		/// </summary>
		public Changes(int intInserted, int intUpdated, int intDeleted)
		{
			// Sets every field to zero first so the struct is fully assigned before the individual
			// fields are written.
			this = default(Changes);
			Total = checked(intInserted + intUpdated + intDeleted);
			Inserted = intInserted;
			Updated = intUpdated;
			Deleted = intDeleted;
		}
	}

	/// <summary>
	/// Used as SqlCommand.CommandTimeout, which ADO.NET reads in seconds, so every command built
	/// here may run for 30000 seconds, over eight hours, before timing out.
	/// </summary>
	public const int SQLTIMEOUT = 30000;

	/// <summary>
	/// Backing delegate for PropertyChanged; the add and remove accessors swap it with
	/// compare-and-swap, and RaisePropertyChanged reads a snapshot of it.
	/// </summary>
	private PropertyChangedEventHandler? PropertyChangedEvent;

	/// <summary>
	/// Name of the extra bit column that carries each record's dirty flag into #Source; the MERGE
	/// updates a matched row only when this column is 1.
	/// </summary>
	protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

	/// <summary>
	/// Bracketed column names in the same order as the fixed positions read by the protected reader
	/// constructor and written by SetParamsInsert and SetRowMerge.
	/// </summary>
	public static readonly string[] EscapedSelectFields = new string[23]
	{
		"[OrderDetailID]", "[OrderID]", "[ProductCode]", "[OrderDetailsUnitPrice]", "[OrderDetailsQTYReceived]", "[OrderDetailsItemNote]", "[OrderDetailsQTYWeightReceived]", "[OrderDetailsQTY]", "[OrderDetailsItemType]", "[OrderDetailsItemWeightBase]",
		"[OrderDetailsItemPicked]", "[OrderDetailsItemTax]", "[OrderDetailDate]", "[OrderDetailComplete]", "[OrderDetailCommitted]", "[OrderDetailIsAveCalc]", "[OrderDetailEstUnit]", "[OrderDetailUpdatePrice]", "[OrderDetailTempurature]", "[BatchID]",
		"[ExternalLineNumber]", "[ExportedToBC]", "[ExportedToBCDate]"
	};

	/// <summary>
	/// Parallel to EscapedSelectFields: index 2 (ProductCode) holds 50 and index 3
	/// (OrderDetailsUnitPrice) holds 18; null marks columns such as the GUIDs, bits and dates that
	/// have no entry.
	/// </summary>
	public static readonly int?[] FieldLengths = new int?[23]
	{
		null, null, 50, 18, 18, 2000, 18, 18, 50, null,
		null, null, null, null, null, null, 18, null, 18, 50,
		150, null, null
	};

	/// <summary>
	/// Also parallel to EscapedSelectFields; the decimal columns at indexes 3, 4, 6, 7, 16 and 18
	/// hold 4 and every other entry is null, so for OrderDetailsUnitPrice the two arrays give 18
	/// and 4.
	/// </summary>
	public static readonly int?[] FieldPrecisions = new int?[23]
	{
		null, null, null, 4, 4, null, 4, 4, null, null,
		null, null, null, null, null, null, 4, null, 4, null,
		null, null, null
	};

	/// <summary>
	/// Named copies of the entries in FieldLengths and FieldPrecisions, one per sized column, for
	/// callers that need a single value by name.
	/// </summary>
	public static readonly int FieldLength_ProductCode = 50;

	public static readonly int FieldLength_OrderDetailsUnitPrice = 18;

	public static readonly int FieldPrecision_OrderDetailsUnitPrice = 4;

	public static readonly int FieldLength_OrderDetailsQTYReceived = 18;

	public static readonly int FieldPrecision_OrderDetailsQTYReceived = 4;

	public static readonly int FieldLength_OrderDetailsItemNote = 2000;

	public static readonly int FieldLength_OrderDetailsQTYWeightReceived = 18;

	public static readonly int FieldPrecision_OrderDetailsQTYWeightReceived = 4;

	public static readonly int FieldLength_OrderDetailsQTY = 18;

	public static readonly int FieldPrecision_OrderDetailsQTY = 4;

	public static readonly int FieldLength_OrderDetailsItemType = 50;

	public static readonly int FieldLength_OrderDetailEstUnit = 18;

	public static readonly int FieldPrecision_OrderDetailEstUnit = 4;

	public static readonly int FieldLength_OrderDetailTempurature = 18;

	public static readonly int FieldPrecision_OrderDetailTempurature = 4;

	public static readonly int FieldLength_BatchID = 50;

	public static readonly int FieldLength_ExternalLineNumber = 150;

	/// <summary>
	/// Primary key and the only non-nullable data field; UPDATE, DELETE and the bulk MERGE all
	/// match rows on it.
	/// </summary>
	private Guid m_gOrderDetailID;

	private Guid? m_gOrderID;

	private string? m_strProductCode;

	private decimal? m_decOrderDetailsUnitPrice;

	private decimal? m_decOrderDetailsQTYReceived;

	private string? m_strOrderDetailsItemNote;

	private decimal? m_decOrderDetailsQTYWeightReceived;

	private decimal? m_decOrderDetailsQTY;

	private string? m_strOrderDetailsItemType;

	private bool? m_blnOrderDetailsItemWeightBase;

	private bool? m_blnOrderDetailsItemPicked;

	private bool? m_blnOrderDetailsItemTax;

	private DateTime? m_dOrderDetailDate;

	private bool? m_blnOrderDetailComplete;

	private bool? m_blnOrderDetailCommitted;

	private bool? m_blnOrderDetailIsAveCalc;

	private decimal? m_decOrderDetailEstUnit;

	private bool? m_blnOrderDetailUpdatePrice;

	private decimal? m_decOrderDetailTempurature;

	private string? m_strBatchID;

	private string? m_strExternalLineNumber;

	private bool? m_blnExportedToBC;

	private DateTime? m_dExportedToBCDate;

	/// <summary>
	/// True from the public parameterless constructor until a successful insert or bulk merge;
	/// reader-built records start false. While true, Save inserts and the instance Delete runs no
	/// command.
	/// </summary>
	private bool m_blnIsNew;

	/// <summary>
	/// Set by every data property setter except OrderDetailID when the value really changes; drives
	/// Save's UPDATE branch and the __MODIFIED__ column in bulk merges, and is cleared after a
	/// successful write.
	/// </summary>
	private bool m_blnIsDirty;

	/// <summary>
	/// Related product attached by LoadByOrderIDAsync; no save, merge or delete here writes it.
	/// </summary>
	private DbPcsProduct? _Product;

	/// <summary>
	/// Custom accessors update the handler list without a lock, using Interlocked.CompareExchange.
	/// </summary>
	public event PropertyChangedEventHandler? PropertyChanged
	{
		add
		{
			PropertyChangedEventHandler? propertyChangedEventHandler = PropertyChangedEvent;
			PropertyChangedEventHandler? propertyChangedEventHandler2;
			// Builds the combined delegate from the value last read, then stores it only if the
			// field still holds that value; if another thread changed it meanwhile,
			// CompareExchange returns the newer delegate and the loop retries with it, so no
			// subscription is lost.
			do
			{
				propertyChangedEventHandler2 = propertyChangedEventHandler;
				PropertyChangedEventHandler? value2 = (PropertyChangedEventHandler?)Delegate.Combine(propertyChangedEventHandler2, value);
				propertyChangedEventHandler = global::System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, value2, propertyChangedEventHandler2);
			}
			while ((object?)propertyChangedEventHandler != propertyChangedEventHandler2);
		}
		remove
		{
			PropertyChangedEventHandler? propertyChangedEventHandler = PropertyChangedEvent;
			PropertyChangedEventHandler? propertyChangedEventHandler2;
			do
			{
				propertyChangedEventHandler2 = propertyChangedEventHandler;
				// Same retry loop as add; Delegate.Remove returns null once the last handler is
				// gone, which RaisePropertyChanged treats as no subscribers.
				PropertyChangedEventHandler? value2 = (PropertyChangedEventHandler?)Delegate.Remove(propertyChangedEventHandler2, value);
				propertyChangedEventHandler = global::System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, value2, propertyChangedEventHandler2);
			}
			while ((object?)propertyChangedEventHandler != propertyChangedEventHandler2);
		}
	}

	/// <summary>
	/// Changing the key raises the notification but leaves m_blnIsDirty as it was, unlike the other
	/// data properties.
	/// </summary>
	public Guid OrderDetailID
	{
		get
		{
			return m_gOrderDetailID;
		}
		set
		{
			if (!object.Equals(m_gOrderDetailID, value))
			{
				m_gOrderDetailID = value;
				RaisePropertyChanged("OrderDetailID");
			}
		}
	}

	public Guid? OrderID
	{
		get
		{
			return m_gOrderID;
		}
		set
		{
			// object.Equals boxes both nullables, so null equals null and a value equals the same
			// value; only a real change marks the record dirty and raises the event.
			if (!object.Equals(m_gOrderID, value))
			{
				m_gOrderID = value;
				// Every data setter but OrderDetailID follows this order: assign, mark dirty, then
				// notify, so the flag is already set when any handler runs.
				m_blnIsDirty = true;
				RaisePropertyChanged("OrderID");
			}
		}
	}

	public string? ProductCode
	{
		get
		{
			return m_strProductCode;
		}
		set
		{
			// String comparison through object.Equals is ordinal and case-sensitive, so replacing
			// "abc" with "ABC" counts as a change.
			if (!object.Equals(m_strProductCode, value))
			{
				m_strProductCode = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("ProductCode");
			}
		}
	}

	public decimal? OrderDetailsUnitPrice
	{
		get
		{
			return m_decOrderDetailsUnitPrice;
		}
		set
		{
			// Decimal equality ignores trailing zeros: with 1.5 stored, assigning 1.50 compares
			// equal, so the record stays clean and no event fires.
			if (!object.Equals(m_decOrderDetailsUnitPrice, value))
			{
				m_decOrderDetailsUnitPrice = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("OrderDetailsUnitPrice");
			}
		}
	}

	public decimal? OrderDetailsQTYReceived
	{
		get
		{
			return m_decOrderDetailsQTYReceived;
		}
		set
		{
			if (!object.Equals(m_decOrderDetailsQTYReceived, value))
			{
				m_decOrderDetailsQTYReceived = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("OrderDetailsQTYReceived");
			}
		}
	}

	public string? OrderDetailsItemNote
	{
		get
		{
			return m_strOrderDetailsItemNote;
		}
		set
		{
			if (!object.Equals(m_strOrderDetailsItemNote, value))
			{
				m_strOrderDetailsItemNote = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("OrderDetailsItemNote");
			}
		}
	}

	public decimal? OrderDetailsQTYWeightReceived
	{
		get
		{
			return m_decOrderDetailsQTYWeightReceived;
		}
		set
		{
			if (!object.Equals(m_decOrderDetailsQTYWeightReceived, value))
			{
				m_decOrderDetailsQTYWeightReceived = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("OrderDetailsQTYWeightReceived");
			}
		}
	}

	public decimal? OrderDetailsQTY
	{
		get
		{
			return m_decOrderDetailsQTY;
		}
		set
		{
			if (!object.Equals(m_decOrderDetailsQTY, value))
			{
				m_decOrderDetailsQTY = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("OrderDetailsQTY");
			}
		}
	}

	public string? OrderDetailsItemType
	{
		get
		{
			return m_strOrderDetailsItemType;
		}
		set
		{
			if (!object.Equals(m_strOrderDetailsItemType, value))
			{
				m_strOrderDetailsItemType = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("OrderDetailsItemType");
			}
		}
	}

	public bool? OrderDetailsItemWeightBase
	{
		get
		{
			return m_blnOrderDetailsItemWeightBase;
		}
		set
		{
			if (!object.Equals(m_blnOrderDetailsItemWeightBase, value))
			{
				m_blnOrderDetailsItemWeightBase = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("OrderDetailsItemWeightBase");
			}
		}
	}

	public bool? OrderDetailsItemPicked
	{
		get
		{
			return m_blnOrderDetailsItemPicked;
		}
		set
		{
			if (!object.Equals(m_blnOrderDetailsItemPicked, value))
			{
				m_blnOrderDetailsItemPicked = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("OrderDetailsItemPicked");
			}
		}
	}

	public bool? OrderDetailsItemTax
	{
		get
		{
			return m_blnOrderDetailsItemTax;
		}
		set
		{
			if (!object.Equals(m_blnOrderDetailsItemTax, value))
			{
				m_blnOrderDetailsItemTax = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("OrderDetailsItemTax");
			}
		}
	}

	public DateTime? OrderDetailDate
	{
		get
		{
			return m_dOrderDetailDate;
		}
		set
		{
			// DateTime equality compares ticks only, so the same clock value with a different Kind
			// is treated as unchanged.
			if (!object.Equals(m_dOrderDetailDate, value))
			{
				m_dOrderDetailDate = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("OrderDetailDate");
			}
		}
	}

	public bool? OrderDetailComplete
	{
		get
		{
			return m_blnOrderDetailComplete;
		}
		set
		{
			if (!object.Equals(m_blnOrderDetailComplete, value))
			{
				m_blnOrderDetailComplete = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("OrderDetailComplete");
			}
		}
	}

	public bool? OrderDetailCommitted
	{
		get
		{
			return m_blnOrderDetailCommitted;
		}
		set
		{
			if (!object.Equals(m_blnOrderDetailCommitted, value))
			{
				m_blnOrderDetailCommitted = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("OrderDetailCommitted");
			}
		}
	}

	public bool? OrderDetailIsAveCalc
	{
		get
		{
			return m_blnOrderDetailIsAveCalc;
		}
		set
		{
			if (!object.Equals(m_blnOrderDetailIsAveCalc, value))
			{
				m_blnOrderDetailIsAveCalc = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("OrderDetailIsAveCalc");
			}
		}
	}

	public decimal? OrderDetailEstUnit
	{
		get
		{
			return m_decOrderDetailEstUnit;
		}
		set
		{
			if (!object.Equals(m_decOrderDetailEstUnit, value))
			{
				m_decOrderDetailEstUnit = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("OrderDetailEstUnit");
			}
		}
	}

	public bool? OrderDetailUpdatePrice
	{
		get
		{
			return m_blnOrderDetailUpdatePrice;
		}
		set
		{
			if (!object.Equals(m_blnOrderDetailUpdatePrice, value))
			{
				m_blnOrderDetailUpdatePrice = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("OrderDetailUpdatePrice");
			}
		}
	}

	public decimal? OrderDetailTempurature
	{
		get
		{
			return m_decOrderDetailTempurature;
		}
		set
		{
			if (!object.Equals(m_decOrderDetailTempurature, value))
			{
				m_decOrderDetailTempurature = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("OrderDetailTempurature");
			}
		}
	}

	public string? BatchID
	{
		get
		{
			return m_strBatchID;
		}
		set
		{
			if (!object.Equals(m_strBatchID, value))
			{
				m_strBatchID = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("BatchID");
			}
		}
	}

	public string? ExternalLineNumber
	{
		get
		{
			return m_strExternalLineNumber;
		}
		set
		{
			if (!object.Equals(m_strExternalLineNumber, value))
			{
				m_strExternalLineNumber = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("ExternalLineNumber");
			}
		}
	}

	public bool? ExportedToBC
	{
		get
		{
			return m_blnExportedToBC;
		}
		set
		{
			if (!object.Equals(m_blnExportedToBC, value))
			{
				m_blnExportedToBC = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("ExportedToBC");
			}
		}
	}

	public DateTime? ExportedToBCDate
	{
		get
		{
			return m_dExportedToBCDate;
		}
		set
		{
			if (!object.Equals(m_dExportedToBCDate, value))
			{
				m_dExportedToBCDate = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("ExportedToBCDate");
			}
		}
	}

	/// <summary>
	/// Setting it neither raises PropertyChanged nor marks the record dirty.
	/// </summary>
	public DbPcsProduct? Product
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
	/// A new record gets a fresh GUID key at once and is marked new, so the first Save inserts it;
	/// m_blnIsDirty stays false until a property changes.
	/// </summary>
	public DbPcsOrderDetail()
	{
		m_gOrderDetailID = Guid.NewGuid();
		m_blnIsNew = true;
	}

	/// <summary>
	/// Reads columns by position 0 to 22, so the reader must come from a query with CreateSelect's
	/// exact column order; each nullable column becomes null on DBNull, while column 0 is cast
	/// straight to Guid. Both flags stay false, marking the record as loaded and unchanged.
	/// </summary>
	protected DbPcsOrderDetail(SqlDataReader drReader)
	{
		m_gOrderDetailID = (Guid)drReader[0];
		m_gOrderID = ((!drReader.IsDBNull(1)) ? new Guid?((Guid)drReader[1]) : null);
		// A DBNull column passes null to Conversions.ToString, which yields null, so the string
		// field stays null rather than becoming empty.
		m_strProductCode = Conversions.ToString((!drReader.IsDBNull(2)) ? drReader[2] : null);
		m_decOrderDetailsUnitPrice = ((!drReader.IsDBNull(3)) ? new decimal?(Conversions.ToDecimal(drReader[3])) : null);
		m_decOrderDetailsQTYReceived = ((!drReader.IsDBNull(4)) ? new decimal?(Conversions.ToDecimal(drReader[4])) : null);
		m_strOrderDetailsItemNote = Conversions.ToString((!drReader.IsDBNull(5)) ? drReader[5] : null);
		m_decOrderDetailsQTYWeightReceived = ((!drReader.IsDBNull(6)) ? new decimal?(Conversions.ToDecimal(drReader[6])) : null);
		m_decOrderDetailsQTY = ((!drReader.IsDBNull(7)) ? new decimal?(Conversions.ToDecimal(drReader[7])) : null);
		m_strOrderDetailsItemType = Conversions.ToString((!drReader.IsDBNull(8)) ? drReader[8] : null);
		m_blnOrderDetailsItemWeightBase = ((!drReader.IsDBNull(9)) ? new bool?(Conversions.ToBoolean(drReader[9])) : null);
		m_blnOrderDetailsItemPicked = ((!drReader.IsDBNull(10)) ? new bool?(Conversions.ToBoolean(drReader[10])) : null);
		m_blnOrderDetailsItemTax = ((!drReader.IsDBNull(11)) ? new bool?(Conversions.ToBoolean(drReader[11])) : null);
		m_dOrderDetailDate = ((!drReader.IsDBNull(12)) ? new DateTime?(Conversions.ToDate(drReader[12])) : null);
		m_blnOrderDetailComplete = ((!drReader.IsDBNull(13)) ? new bool?(Conversions.ToBoolean(drReader[13])) : null);
		m_blnOrderDetailCommitted = ((!drReader.IsDBNull(14)) ? new bool?(Conversions.ToBoolean(drReader[14])) : null);
		m_blnOrderDetailIsAveCalc = ((!drReader.IsDBNull(15)) ? new bool?(Conversions.ToBoolean(drReader[15])) : null);
		m_decOrderDetailEstUnit = ((!drReader.IsDBNull(16)) ? new decimal?(Conversions.ToDecimal(drReader[16])) : null);
		m_blnOrderDetailUpdatePrice = ((!drReader.IsDBNull(17)) ? new bool?(Conversions.ToBoolean(drReader[17])) : null);
		m_decOrderDetailTempurature = ((!drReader.IsDBNull(18)) ? new decimal?(Conversions.ToDecimal(drReader[18])) : null);
		m_strBatchID = Conversions.ToString((!drReader.IsDBNull(19)) ? drReader[19] : null);
		m_strExternalLineNumber = Conversions.ToString((!drReader.IsDBNull(20)) ? drReader[20] : null);
		m_blnExportedToBC = ((!drReader.IsDBNull(21)) ? new bool?(Conversions.ToBoolean(drReader[21])) : null);
		m_dExportedToBCDate = ((!drReader.IsDBNull(22)) ? new DateTime?(Conversions.ToDate(drReader[22])) : null);
	}

	/// <summary>
	/// Reads by the positions in oOrdinals and skips each field whose column was not found (-1),
	/// which then keeps its default value; unlike the positional constructor it accepts partial or
	/// reordered result sets. Both flags stay false, so Save issues an UPDATE once a property
	/// changes.
	/// </summary>
	public DbPcsOrderDetail(SqlDataReader drReader, Ordinals oOrdinals)
	{
		// The key is cast without a DBNull check, so a NULL OrderDetailID in the result set throws
		// InvalidCastException.
		if (oOrdinals.FieldOrderDetailID > -1)
		{
			m_gOrderDetailID = (Guid)drReader[oOrdinals.FieldOrderDetailID];
		}
		if (oOrdinals.FieldOrderID > -1)
		{
			m_gOrderID = ((!drReader.IsDBNull(oOrdinals.FieldOrderID)) ? new Guid?((Guid)drReader[oOrdinals.FieldOrderID]) : null);
		}
		if (oOrdinals.FieldProductCode > -1)
		{
			m_strProductCode = Conversions.ToString((!drReader.IsDBNull(oOrdinals.FieldProductCode)) ? drReader[oOrdinals.FieldProductCode] : null);
		}
		if (oOrdinals.FieldOrderDetailsUnitPrice > -1)
		{
			m_decOrderDetailsUnitPrice = ((!drReader.IsDBNull(oOrdinals.FieldOrderDetailsUnitPrice)) ? new decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldOrderDetailsUnitPrice])) : null);
		}
		if (oOrdinals.FieldOrderDetailsQTYReceived > -1)
		{
			m_decOrderDetailsQTYReceived = ((!drReader.IsDBNull(oOrdinals.FieldOrderDetailsQTYReceived)) ? new decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldOrderDetailsQTYReceived])) : null);
		}
		if (oOrdinals.FieldOrderDetailsItemNote > -1)
		{
			m_strOrderDetailsItemNote = Conversions.ToString((!drReader.IsDBNull(oOrdinals.FieldOrderDetailsItemNote)) ? drReader[oOrdinals.FieldOrderDetailsItemNote] : null);
		}
		if (oOrdinals.FieldOrderDetailsQTYWeightReceived > -1)
		{
			m_decOrderDetailsQTYWeightReceived = ((!drReader.IsDBNull(oOrdinals.FieldOrderDetailsQTYWeightReceived)) ? new decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldOrderDetailsQTYWeightReceived])) : null);
		}
		if (oOrdinals.FieldOrderDetailsQTY > -1)
		{
			m_decOrderDetailsQTY = ((!drReader.IsDBNull(oOrdinals.FieldOrderDetailsQTY)) ? new decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldOrderDetailsQTY])) : null);
		}
		if (oOrdinals.FieldOrderDetailsItemType > -1)
		{
			m_strOrderDetailsItemType = Conversions.ToString((!drReader.IsDBNull(oOrdinals.FieldOrderDetailsItemType)) ? drReader[oOrdinals.FieldOrderDetailsItemType] : null);
		}
		if (oOrdinals.FieldOrderDetailsItemWeightBase > -1)
		{
			m_blnOrderDetailsItemWeightBase = ((!drReader.IsDBNull(oOrdinals.FieldOrderDetailsItemWeightBase)) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderDetailsItemWeightBase])) : null);
		}
		if (oOrdinals.FieldOrderDetailsItemPicked > -1)
		{
			m_blnOrderDetailsItemPicked = ((!drReader.IsDBNull(oOrdinals.FieldOrderDetailsItemPicked)) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderDetailsItemPicked])) : null);
		}
		if (oOrdinals.FieldOrderDetailsItemTax > -1)
		{
			m_blnOrderDetailsItemTax = ((!drReader.IsDBNull(oOrdinals.FieldOrderDetailsItemTax)) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderDetailsItemTax])) : null);
		}
		if (oOrdinals.FieldOrderDetailDate > -1)
		{
			m_dOrderDetailDate = ((!drReader.IsDBNull(oOrdinals.FieldOrderDetailDate)) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldOrderDetailDate])) : null);
		}
		if (oOrdinals.FieldOrderDetailComplete > -1)
		{
			m_blnOrderDetailComplete = ((!drReader.IsDBNull(oOrdinals.FieldOrderDetailComplete)) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderDetailComplete])) : null);
		}
		if (oOrdinals.FieldOrderDetailCommitted > -1)
		{
			m_blnOrderDetailCommitted = ((!drReader.IsDBNull(oOrdinals.FieldOrderDetailCommitted)) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderDetailCommitted])) : null);
		}
		if (oOrdinals.FieldOrderDetailIsAveCalc > -1)
		{
			m_blnOrderDetailIsAveCalc = ((!drReader.IsDBNull(oOrdinals.FieldOrderDetailIsAveCalc)) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderDetailIsAveCalc])) : null);
		}
		if (oOrdinals.FieldOrderDetailEstUnit > -1)
		{
			m_decOrderDetailEstUnit = ((!drReader.IsDBNull(oOrdinals.FieldOrderDetailEstUnit)) ? new decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldOrderDetailEstUnit])) : null);
		}
		if (oOrdinals.FieldOrderDetailUpdatePrice > -1)
		{
			m_blnOrderDetailUpdatePrice = ((!drReader.IsDBNull(oOrdinals.FieldOrderDetailUpdatePrice)) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderDetailUpdatePrice])) : null);
		}
		if (oOrdinals.FieldOrderDetailTempurature > -1)
		{
			m_decOrderDetailTempurature = ((!drReader.IsDBNull(oOrdinals.FieldOrderDetailTempurature)) ? new decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldOrderDetailTempurature])) : null);
		}
		if (oOrdinals.FieldBatchID > -1)
		{
			m_strBatchID = Conversions.ToString((!drReader.IsDBNull(oOrdinals.FieldBatchID)) ? drReader[oOrdinals.FieldBatchID] : null);
		}
		if (oOrdinals.FieldExternalLineNumber > -1)
		{
			m_strExternalLineNumber = Conversions.ToString((!drReader.IsDBNull(oOrdinals.FieldExternalLineNumber)) ? drReader[oOrdinals.FieldExternalLineNumber] : null);
		}
		if (oOrdinals.FieldExportedToBC > -1)
		{
			m_blnExportedToBC = ((!drReader.IsDBNull(oOrdinals.FieldExportedToBC)) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldExportedToBC])) : null);
		}
		if (oOrdinals.FieldExportedToBCDate > -1)
		{
			m_dExportedToBCDate = ((!drReader.IsDBNull(oOrdinals.FieldExportedToBCDate)) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldExportedToBCDate])) : null);
		}
	}

	/// <summary>
	/// Copies the delegate to a local first so a handler removed on another thread between the null
	/// check and the call cannot leave a null to invoke.
	/// </summary>
	protected void RaisePropertyChanged(string strPropertyName)
	{
		PropertyChangedEventHandler? propertyChangedEvent = PropertyChangedEvent;
		if (propertyChangedEvent != null)
		{
			propertyChangedEvent(this, new PropertyChangedEventArgs(strPropertyName));
		}
	}

	/// <summary>
	/// Fills parameters by index, so the positions must match the order in which CreateInsert adds
	/// them; null fields are sent as DBNull.Value because ADO.NET treats a null parameter Value as
	/// not supplied.
	/// </summary>
	protected void SetParamsInsert(SqlCommand scCommand)
	{
		scCommand.Parameters[0].Value = m_gOrderDetailID;
		scCommand.Parameters[1].Value = (object?)m_gOrderID ?? DBNull.Value;
		scCommand.Parameters[2].Value = (object?)m_strProductCode ?? DBNull.Value;
		scCommand.Parameters[3].Value = (object?)m_decOrderDetailsUnitPrice ?? DBNull.Value;
		scCommand.Parameters[4].Value = (object?)m_decOrderDetailsQTYReceived ?? DBNull.Value;
		scCommand.Parameters[5].Value = (object?)m_strOrderDetailsItemNote ?? DBNull.Value;
		scCommand.Parameters[6].Value = (object?)m_decOrderDetailsQTYWeightReceived ?? DBNull.Value;
		scCommand.Parameters[7].Value = (object?)m_decOrderDetailsQTY ?? DBNull.Value;
		scCommand.Parameters[8].Value = (object?)m_strOrderDetailsItemType ?? DBNull.Value;
		scCommand.Parameters[9].Value = (object?)m_blnOrderDetailsItemWeightBase ?? DBNull.Value;
		scCommand.Parameters[10].Value = (object?)m_blnOrderDetailsItemPicked ?? DBNull.Value;
		scCommand.Parameters[11].Value = (object?)m_blnOrderDetailsItemTax ?? DBNull.Value;
		scCommand.Parameters[12].Value = (object?)m_dOrderDetailDate ?? DBNull.Value;
		scCommand.Parameters[13].Value = (object?)m_blnOrderDetailComplete ?? DBNull.Value;
		scCommand.Parameters[14].Value = (object?)m_blnOrderDetailCommitted ?? DBNull.Value;
		scCommand.Parameters[15].Value = (object?)m_blnOrderDetailIsAveCalc ?? DBNull.Value;
		scCommand.Parameters[16].Value = (object?)m_decOrderDetailEstUnit ?? DBNull.Value;
		scCommand.Parameters[17].Value = (object?)m_blnOrderDetailUpdatePrice ?? DBNull.Value;
		scCommand.Parameters[18].Value = (object?)m_decOrderDetailTempurature ?? DBNull.Value;
		scCommand.Parameters[19].Value = (object?)m_strBatchID ?? DBNull.Value;
		scCommand.Parameters[20].Value = (object?)m_strExternalLineNumber ?? DBNull.Value;
		scCommand.Parameters[21].Value = (object?)m_blnExportedToBC ?? DBNull.Value;
		scCommand.Parameters[22].Value = (object?)m_dExportedToBCDate ?? DBNull.Value;
	}

	protected void SetParamsUpdate(SqlCommand scCommand)
	{
		scCommand.Parameters[0].Value = m_gOrderDetailID;
		scCommand.Parameters[1].Value = (object?)m_gOrderID ?? DBNull.Value;
		scCommand.Parameters[2].Value = (object?)m_strProductCode ?? DBNull.Value;
		scCommand.Parameters[3].Value = (object?)m_decOrderDetailsUnitPrice ?? DBNull.Value;
		scCommand.Parameters[4].Value = (object?)m_decOrderDetailsQTYReceived ?? DBNull.Value;
		scCommand.Parameters[5].Value = (object?)m_strOrderDetailsItemNote ?? DBNull.Value;
		scCommand.Parameters[6].Value = (object?)m_decOrderDetailsQTYWeightReceived ?? DBNull.Value;
		scCommand.Parameters[7].Value = (object?)m_decOrderDetailsQTY ?? DBNull.Value;
		scCommand.Parameters[8].Value = (object?)m_strOrderDetailsItemType ?? DBNull.Value;
		scCommand.Parameters[9].Value = (object?)m_blnOrderDetailsItemWeightBase ?? DBNull.Value;
		scCommand.Parameters[10].Value = (object?)m_blnOrderDetailsItemPicked ?? DBNull.Value;
		scCommand.Parameters[11].Value = (object?)m_blnOrderDetailsItemTax ?? DBNull.Value;
		scCommand.Parameters[12].Value = (object?)m_dOrderDetailDate ?? DBNull.Value;
		scCommand.Parameters[13].Value = (object?)m_blnOrderDetailComplete ?? DBNull.Value;
		scCommand.Parameters[14].Value = (object?)m_blnOrderDetailCommitted ?? DBNull.Value;
		scCommand.Parameters[15].Value = (object?)m_blnOrderDetailIsAveCalc ?? DBNull.Value;
		scCommand.Parameters[16].Value = (object?)m_decOrderDetailEstUnit ?? DBNull.Value;
		scCommand.Parameters[17].Value = (object?)m_blnOrderDetailUpdatePrice ?? DBNull.Value;
		scCommand.Parameters[18].Value = (object?)m_decOrderDetailTempurature ?? DBNull.Value;
		scCommand.Parameters[19].Value = (object?)m_strBatchID ?? DBNull.Value;
		scCommand.Parameters[20].Value = (object?)m_strExternalLineNumber ?? DBNull.Value;
		scCommand.Parameters[21].Value = (object?)m_blnExportedToBC ?? DBNull.Value;
		scCommand.Parameters[22].Value = (object?)m_dExportedToBCDate ?? DBNull.Value;
	}

	/// <summary>
	/// Only the key is needed, matching the single parameter of CreateDelete.
	/// </summary>
	protected void SetParamsDelete(SqlCommand scCommand)
	{
		scCommand.Parameters[0].Value = m_gOrderDetailID;
	}

	/// <summary>
	/// Writes one row of the table from CreateBulkMergeTable by column index: 0 to 22 in SELECT
	/// order, plus index 23 for the __MODIFIED__ flag.
	/// </summary>
	protected void SetRowMerge(DataRow drRow)
	{
		drRow[0] = m_gOrderDetailID;
		drRow[1] = (object?)m_gOrderID ?? DBNull.Value;
		drRow[2] = (object?)m_strProductCode ?? DBNull.Value;
		drRow[3] = (object?)m_decOrderDetailsUnitPrice ?? DBNull.Value;
		drRow[4] = (object?)m_decOrderDetailsQTYReceived ?? DBNull.Value;
		drRow[5] = (object?)m_strOrderDetailsItemNote ?? DBNull.Value;
		drRow[6] = (object?)m_decOrderDetailsQTYWeightReceived ?? DBNull.Value;
		drRow[7] = (object?)m_decOrderDetailsQTY ?? DBNull.Value;
		drRow[8] = (object?)m_strOrderDetailsItemType ?? DBNull.Value;
		drRow[9] = (object?)m_blnOrderDetailsItemWeightBase ?? DBNull.Value;
		drRow[10] = (object?)m_blnOrderDetailsItemPicked ?? DBNull.Value;
		drRow[11] = (object?)m_blnOrderDetailsItemTax ?? DBNull.Value;
		drRow[12] = (object?)m_dOrderDetailDate ?? DBNull.Value;
		drRow[13] = (object?)m_blnOrderDetailComplete ?? DBNull.Value;
		drRow[14] = (object?)m_blnOrderDetailCommitted ?? DBNull.Value;
		drRow[15] = (object?)m_blnOrderDetailIsAveCalc ?? DBNull.Value;
		drRow[16] = (object?)m_decOrderDetailEstUnit ?? DBNull.Value;
		drRow[17] = (object?)m_blnOrderDetailUpdatePrice ?? DBNull.Value;
		drRow[18] = (object?)m_decOrderDetailTempurature ?? DBNull.Value;
		drRow[19] = (object?)m_strBatchID ?? DBNull.Value;
		drRow[20] = (object?)m_strExternalLineNumber ?? DBNull.Value;
		drRow[21] = (object?)m_blnExportedToBC ?? DBNull.Value;
		drRow[22] = (object?)m_dExportedToBCDate ?? DBNull.Value;
		// A new record that was never modified sends 0 here; it is still inserted through WHEN NOT
		// MATCHED BY TARGET, but if its key already exists in the table the match skips the update
		// and nothing is written for it.
		drRow[23] = m_blnIsDirty;
	}

	/// <summary>
	/// Fills the single OrderDetailID column of the table from CreateBulkDeleteTable.
	/// </summary>
	protected void SetRowDelete(DataRow drRow)
	{
		drRow[0] = m_gOrderDetailID;
	}

	/// <summary>
	/// Counts every row of [OrderDetail], since CreateCount gets no WHERE clauses; the scalar from
	/// COUNT(*) is converted to int.
	/// </summary>
	public static int GetCount(SqlConnection scConnection, SqlTransaction? stTransaction = null)
	{
		using SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction);
		return Conversions.ToInteger(LoadFromScalar(scCommand));
	}

	public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction? stTransaction = null)
	{
		using SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction);
		return Conversions.ToInteger(RuntimeHelpers.GetObjectValue(await LoadFromScalarAsync(scCommand)));
	}

	/// <summary>
	/// Runs the unfiltered, unsorted SELECT and builds every row into memory at once; row order is
	/// whatever the server returns.
	/// </summary>
	public static List<DbPcsOrderDetail> LoadAll(SqlConnection scConnection, SqlTransaction? stTransaction = null)
	{
		using SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction);
		return LoadFromCommandList(scCommand);
	}

	public static async Task<List<DbPcsOrderDetail>> LoadAllAsync(SqlConnection scConnection, SqlTransaction? stTransaction = null)
	{
		using SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction);
		return await LoadFromCommandListAsync(scCommand);
	}

	/// <summary>
	/// The key is bound as a UniqueIdentifier parameter rather than pasted into the SQL;
	/// LoadFromCommand returns the first row, or null when no row has this key.
	/// </summary>
	public static DbPcsOrderDetail? LoadByID(Guid gOrderDetailID, SqlConnection scConnection, SqlTransaction? stTransaction = null)
	{
		using SqlCommand scCommand = CreateSelect(new string[1] { "[OrderDetailID] = @OrderDetailID" }, new SqlParameter[1]
		{
			CreateParam("@OrderDetailID", SqlDbType.UniqueIdentifier, gOrderDetailID)
		}, null, scConnection, stTransaction);
		return LoadFromCommand(scCommand);
	}

	public static async Task<DbPcsOrderDetail?> LoadByIDAsync(Guid gOrderDetailID, SqlConnection scConnection, SqlTransaction? stTransaction = null)
	{
		using SqlCommand scCommand = CreateSelect(new string[1] { "[OrderDetailID] = @OrderDetailID" }, new SqlParameter[1] { CreateParam("@OrderDetailID", SqlDbType.UniqueIdentifier, gOrderDetailID) }, null, scConnection, stTransaction);
		return await LoadFromCommandAsync(scCommand);
	}

	/// <summary>
	/// Chooses INSERT for a new record, UPDATE for a changed one and no command for a clean one;
	/// the flags are cleared only after ExecuteNonQuery returns, so a failed command leaves them
	/// set for a retry. The affected-row count is discarded.
	/// </summary>
	public void Save(SqlConnection scConnection, SqlTransaction? stTransaction = null)
	{
		if (m_blnIsNew)
		{
			using SqlCommand sqlCommand = CreateInsert(scConnection, stTransaction);
			SetParamsInsert(sqlCommand);
			sqlCommand.ExecuteNonQuery();
			m_blnIsNew = false;
			m_blnIsDirty = false;
		}
		else if (m_blnIsDirty)
		{
			using SqlCommand sqlCommand = CreateUpdate(scConnection, stTransaction);
			SetParamsUpdate(sqlCommand);
			sqlCommand.ExecuteNonQuery();
			m_blnIsNew = false;
			m_blnIsDirty = false;
		}
	}

	/// <summary>
	/// Async twin of Save with the same branch order and flag handling; the early return covers a
	/// loaded record that has not changed.
	/// </summary>
	public async Task SaveAsync(SqlConnection scConnection, SqlTransaction? stTransaction = null)
	{
		if (m_blnIsNew)
		{
			using SqlCommand scCommand = CreateInsert(scConnection, stTransaction);
			SetParamsInsert(scCommand);
			await scCommand.ExecuteNonQueryAsync();
			m_blnIsNew = false;
			m_blnIsDirty = false;
		}
		else
		{
			if (!m_blnIsDirty)
			{
				return;
			}
			using SqlCommand scCommand = CreateUpdate(scConnection, stTransaction);
			SetParamsUpdate(scCommand);
			await scCommand.ExecuteNonQueryAsync();
			m_blnIsNew = false;
			m_blnIsDirty = false;
		}
	}

	/// <summary>
	/// A record never saved has no row to remove, so no command runs for it; the flags are not
	/// changed by a delete.
	/// </summary>
	public void Delete(SqlConnection scConnection, SqlTransaction? stTransaction = null)
	{
		if (!m_blnIsNew)
		{
			using SqlCommand sqlCommand = CreateDelete(scConnection, stTransaction);
			SetParamsDelete(sqlCommand);
			sqlCommand.ExecuteNonQuery();
		}
	}

	public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction? stTransaction = null)
	{
		if (!m_blnIsNew)
		{
			using SqlCommand scCommand = CreateDelete(scConnection, stTransaction);
			SetParamsDelete(scCommand);
			await scCommand.ExecuteNonQueryAsync();
		}
	}

	/// <summary>
	/// Only new or dirty records go to BulkMerge, with inserts and updates on and deletes off. An
	/// empty or all-clean list still creates #Source, uploads zero rows and drops it, returning a
	/// Changes of all zeros.
	/// </summary>
	public static Changes Save(List<DbPcsOrderDetail> lstRecords, SqlConnection scConnection, SqlTransaction? stTransaction = null)
	{
		return BulkMerge((from rec in lstRecords
			where rec.m_blnIsNew || rec.m_blnIsDirty
			select rec).ToArray(), blnInsert: true, blnUpdate: true, blnDelete: false, scConnection, stTransaction);
	}

	/// <summary>
	/// Async twin of the list Save with the same filter and merge options.
	/// </summary>
	public static async Task<Changes> SaveAsync(List<DbPcsOrderDetail> lstRecords, SqlConnection scConnection, SqlTransaction? stTransaction = null)
	{
		return await BulkMergeAsync((from rec in lstRecords
			where rec.m_blnIsNew || rec.m_blnIsDirty
			select rec).ToArray(), blnInsert: true, blnUpdate: true, blnDelete: false, scConnection, stTransaction);
	}

	/// <summary>
	/// Makes the table match the list: all records are merged with deletes on and no partition
	/// fields, so every [OrderDetail] row whose key is not in the list is deleted. Example: the
	/// table holds A, B, C and the list holds clean A and new D; D is inserted, A is left alone
	/// since its __MODIFIED__ is 0, B and C are deleted, Total 3. An empty list deletes every row.
	/// </summary>
	public static Changes Sync(List<DbPcsOrderDetail> lstRecords, SqlConnection scConnection, SqlTransaction? stTransaction = null)
	{
		return BulkMerge(lstRecords.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: true, scConnection, stTransaction);
	}

	public static async Task<Changes> SyncAsync(List<DbPcsOrderDetail> lstRecords, SqlConnection scConnection, SqlTransaction? stTransaction = null)
	{
		return await BulkMergeAsync(lstRecords.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: true, scConnection, stTransaction);
	}

	/// <summary>
	/// Deletes by key through a temp table and join, returning the number of rows the server
	/// removed; unlike the instance Delete it does not look at m_blnIsNew, and keys with no row are
	/// simply not counted.
	/// </summary>
	public static int Delete(List<DbPcsOrderDetail> lstRecords, SqlConnection scConnection, SqlTransaction? stTransaction = null)
	{
		return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
	}

	public static async Task<int> DeleteAsync(List<DbPcsOrderDetail> lstRecords, SqlConnection scConnection, SqlTransaction? stTransaction = null)
	{
		return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
	}

	/// <summary>
	/// #Source is created before the try, so a failure there propagates at once. After that, any
	/// failure in upload or merge is caught, the drop runs in finally under the rule below, and the
	/// exception is thrown afterwards. Only after success are all records in atRecords marked
	/// neither new nor dirty.
	/// </summary>
	protected static Changes BulkMerge(DbPcsOrderDetail[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		Changes result = default(Changes);
		Exception? ex = null;
		CreateMergeSourceTempTable(scConnection, stTransaction);
		try
		{
			// Upload must follow the create and precede the merge, since the MERGE reads its
			// source rows from #Source.
			UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
			using SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction);
			result = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
		}
		catch (Exception ex2)
		{
			// Records the exception in the Visual Basic runtime error state and clears it again,
			// leaving ex as the exception to rethrow after cleanup.
			ProjectData.SetProjectError(ex2);
			ex = ex2;
			ProjectData.ClearProjectError();
		}
		finally
		{
			// With no error the drop always runs; after an error it runs only when there is no
			// caller transaction. Under a transaction #Source is then left in place, and a later
			// bulk call on the same connection fails on CREATE TABLE while it still exists.
			if (ex == null || stTransaction == null)
			{
				DropSourceTempTable(scConnection, stTransaction);
			}
		}
		if (ex != null)
		{
			throw ex;
		}
		// Runs only after the merge succeeded, so a failed merge keeps each record's flags for a
		// retry.
		foreach (DbPcsOrderDetail dbPcsOrderDetail in atRecords)
		{
			dbPcsOrderDetail.m_blnIsNew = false;
			dbPcsOrderDetail.m_blnIsDirty = false;
		}
		return result;
	}

	/// <summary>
	/// Async twin of BulkMerge with the same create, catch, drop and flag rules; the drop in
	/// finally uses the synchronous DropSourceTempTable.
	/// </summary>
	protected static async Task<Changes> BulkMergeAsync(DbPcsOrderDetail[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		Changes result = default(Changes);
		Exception? ex = null;
		await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
		try
		{
			await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);
			using SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction);
			result = await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction);
		}
		catch (Exception ex2)
		{
			ProjectData.SetProjectError(ex2);
			ex = ex2;
			ProjectData.ClearProjectError();
		}
		finally
		{
			if (ex == null || stTransaction == null)
			{
				DropSourceTempTable(scConnection, stTransaction);
			}
		}
		if (ex != null)
		{
			throw ex;
		}
		foreach (DbPcsOrderDetail dbPcsOrderDetail in atRecords)
		{
			dbPcsOrderDetail.m_blnIsNew = false;
			dbPcsOrderDetail.m_blnIsDirty = false;
		}
		return result;
	}

	/// <summary>
	/// Same create, try, drop-and-rethrow shape as BulkMerge, with a one-column #Source holding
	/// only keys; the result is the row count reported by the DELETE join, which counts nothing for
	/// keys not in the table.
	/// </summary>
	protected static int BulkDelete(DbPcsOrderDetail[] atRecords, SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		int result = 0;
		Exception? ex = null;
		CreateDeleteSourceTempTable(scConnection, stTransaction);
		try
		{
			using (DataTable dataTable = CreateBulkDeleteTable())
			{
				foreach (DbPcsOrderDetail dbPcsOrderDetail in atRecords)
				{
					DataRow drRow = dataTable.NewRow();
					dbPcsOrderDetail.SetRowDelete(drRow);
					dataTable.Rows.Add(drRow);
				}
				using SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
				// The bulk copy can target the session temp table because it uses the same
				// connection and transaction that created it.
				sqlBulkCopy.DestinationTableName = "#Source";
				foreach (DataColumn dataColumn in dataTable.Columns)
				{
					// One name mapping per DataTable column, here just OrderDetailID.
					sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));
				}
				sqlBulkCopy.WriteToServer(dataTable);
			}
			using SqlCommand scDelete = CreateBulkDelete(scConnection, stTransaction);
			result = scDelete.ExecuteNonQuery();
		}
		catch (Exception ex2)
		{
			ProjectData.SetProjectError(ex2);
			ex = ex2;
			ProjectData.ClearProjectError();
		}
		finally
		{
			if (ex == null || stTransaction == null)
			{
				DropSourceTempTable(scConnection, stTransaction);
			}
		}
		if (ex != null)
		{
			throw ex;
		}
		return result;
	}

	/// <summary>
	/// Async twin of BulkDelete with the same cleanup rules.
	/// </summary>
	protected static async Task<int> BulkDeleteAsync(DbPcsOrderDetail[] atRecords, SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		int result = 0;
		Exception? ex = null;
		await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
		try
		{
			using (DataTable odtTable = CreateBulkDeleteTable())
			{
				foreach (DbPcsOrderDetail dbPcsOrderDetail in atRecords)
				{
					DataRow drRow = odtTable.NewRow();
					dbPcsOrderDetail.SetRowDelete(drRow);
					odtTable.Rows.Add(drRow);
				}
				using SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
				sqlBulkCopy.DestinationTableName = "#Source";
				foreach (DataColumn dataColumn in odtTable.Columns)
				{
					sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));
				}
				await sqlBulkCopy.WriteToServerAsync(odtTable);
			}
			using SqlCommand scDelete = CreateBulkDelete(scConnection, stTransaction);
			result = await scDelete.ExecuteNonQueryAsync();
		}
		catch (Exception ex2)
		{
			ProjectData.SetProjectError(ex2);
			ex = ex2;
			ProjectData.ClearProjectError();
		}
		finally
		{
			if (ex == null || stTransaction == null)
			{
				DropSourceTempTable(scConnection, stTransaction);
			}
		}
		if (ex != null)
		{
			throw ex;
		}
		return result;
	}

	protected static Changes ProcessMerge(DbPcsOrderDetail[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		int insertCount = 0;
		int updateCount = 0;
		int deleteCount = 0;
		// ExecuteReader runs the whole batch; the MERGE writes its output into the table variable,
		// so the rows read are those of the final SELECT * FROM @Output.
		using (SqlDataReader sqlDataReader = scMerge.ExecuteReader())
		{
			try
			{
				while (sqlDataReader.Read())
				{
					switch (Conversions.ToString(sqlDataReader[0]).ToLower())
					{
					case "insert":
						// checked makes a count past int.MaxValue throw instead of wrapping.
						insertCount = checked(insertCount + 1);
						break;
					case "update":
						updateCount = checked(updateCount + 1);
						break;
					case "delete":
						deleteCount = checked(deleteCount + 1);
						break;
					}
				}
			}
			finally
			{
				sqlDataReader.Close();
			}
		}
		return new Changes(insertCount, updateCount, deleteCount);
	}

	/// <summary>
	/// Async twin of ProcessMerge with the same counting.
	/// </summary>
	protected static async Task<Changes> ProcessMergeAsync(DbPcsOrderDetail[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		int insertCount = 0;
		int updateCount = 0;
		int deleteCount = 0;
		using (SqlDataReader sdrReader = await scMerge.ExecuteReaderAsync())
		{
			try
			{
				while (await sdrReader.ReadAsync())
				{
					switch (Conversions.ToString(RuntimeHelpers.GetObjectValue(sdrReader[0])).ToLower())
					{
					case "insert":
						insertCount = checked(insertCount + 1);
						break;
					case "update":
						updateCount = checked(updateCount + 1);
						break;
					case "delete":
						deleteCount = checked(deleteCount + 1);
						break;
					}
				}
			}
			finally
			{
				sdrReader.Close();
			}
		}
		return new Changes(insertCount, updateCount, deleteCount);
	}

	/// <summary>
	/// Builds one DataTable row per record through SetRowMerge and bulk copies them into #Source;
	/// __RecordIndex__ has no DataTable column, so the server fills it from IDENTITY(0, 1).
	/// </summary>
	protected static void UploadMergeRecordsToTemp(DbPcsOrderDetail[] atRecords, SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		using DataTable dataTable = CreateBulkMergeTable();
		foreach (DbPcsOrderDetail dbPcsOrderDetail in atRecords)
		{
			DataRow drRow = dataTable.NewRow();
			dbPcsOrderDetail.SetRowMerge(drRow);
			dataTable.Rows.Add(drRow);
		}
		using SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
		// #Source must already exist on this connection and transaction, created by
		// CreateMergeSourceTempTable.
		sqlBulkCopy.DestinationTableName = "#Source";
		foreach (DataColumn dataColumn in dataTable.Columns)
		{
			sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));
		}
		// All records go in a single WriteToServer call; an empty array sends no rows.
		sqlBulkCopy.WriteToServer(dataTable);
	}

	/// <summary>
	/// Async twin of UploadMergeRecordsToTemp.
	/// </summary>
	protected static async Task UploadMergeRecordsToTempAsync(DbPcsOrderDetail[] atRecords, SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		using DataTable odtTable = CreateBulkMergeTable();
		foreach (DbPcsOrderDetail dbPcsOrderDetail in atRecords)
		{
			DataRow drRow = odtTable.NewRow();
			dbPcsOrderDetail.SetRowMerge(drRow);
			odtTable.Rows.Add(drRow);
		}
		using SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
		sqlBulkCopy.DestinationTableName = "#Source";
		foreach (DataColumn dataColumn in odtTable.Columns)
		{
			sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));
		}
		await sqlBulkCopy.WriteToServerAsync(odtTable);
	}

	/// <summary>
	/// Text columns are NVARCHAR(MAX) and decimals DECIMAL(29,9), wider than the sizes in
	/// FieldLengths, so over-long values are not rejected on upload and meet the target column
	/// sizes only when MERGE writes them into [OrderDetail]. DATETIME accepts only 1753-01-01 to
	/// 9999-12-31, so an earlier DateTime makes the bulk copy fail.
	/// </summary>
	protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		// [__RecordIndex__] numbers uploaded rows from 0 and is echoed in the MERGE OUTPUT;
		// [__MODIFIED__] is NOT NULL, which SetRowMerge meets by always writing a bool.
		string cmdText = "CREATE TABLE [#Source] ([OrderDetailID] UNIQUEIDENTIFIER, [OrderID] UNIQUEIDENTIFIER, [ProductCode] NVARCHAR(MAX), [OrderDetailsUnitPrice] DECIMAL(29,9), [OrderDetailsQTYReceived] DECIMAL(29,9), [OrderDetailsItemNote] NVARCHAR(MAX), [OrderDetailsQTYWeightReceived] DECIMAL(29,9), [OrderDetailsQTY] DECIMAL(29,9), [OrderDetailsItemType] NVARCHAR(MAX), [OrderDetailsItemWeightBase] BIT, [OrderDetailsItemPicked] BIT, [OrderDetailsItemTax] BIT, [OrderDetailDate] DATETIME, [OrderDetailComplete] BIT, [OrderDetailCommitted] BIT, [OrderDetailIsAveCalc] BIT, [OrderDetailEstUnit] DECIMAL(29,9), [OrderDetailUpdatePrice] BIT, [OrderDetailTempurature] DECIMAL(29,9), [BatchID] NVARCHAR(MAX), [ExternalLineNumber] NVARCHAR(MAX), [ExportedToBC] BIT, [ExportedToBCDate] DATETIME, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
		using SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
		sqlCommand.CommandTimeout = SQLTIMEOUT;
		sqlCommand.ExecuteNonQuery();
	}

	/// <summary>
	/// Async twin of CreateMergeSourceTempTable with the same table definition.
	/// </summary>
	protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		string cmdText = "CREATE TABLE [#Source] ([OrderDetailID] UNIQUEIDENTIFIER, [OrderID] UNIQUEIDENTIFIER, [ProductCode] NVARCHAR(MAX), [OrderDetailsUnitPrice] DECIMAL(29,9), [OrderDetailsQTYReceived] DECIMAL(29,9), [OrderDetailsItemNote] NVARCHAR(MAX), [OrderDetailsQTYWeightReceived] DECIMAL(29,9), [OrderDetailsQTY] DECIMAL(29,9), [OrderDetailsItemType] NVARCHAR(MAX), [OrderDetailsItemWeightBase] BIT, [OrderDetailsItemPicked] BIT, [OrderDetailsItemTax] BIT, [OrderDetailDate] DATETIME, [OrderDetailComplete] BIT, [OrderDetailCommitted] BIT, [OrderDetailIsAveCalc] BIT, [OrderDetailEstUnit] DECIMAL(29,9), [OrderDetailUpdatePrice] BIT, [OrderDetailTempurature] DECIMAL(29,9), [BatchID] NVARCHAR(MAX), [ExternalLineNumber] NVARCHAR(MAX), [ExportedToBC] BIT, [ExportedToBCDate] DATETIME, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
		using SqlCommand scCommand = new SqlCommand(cmdText, scConnection, stTransaction);
		scCommand.CommandTimeout = SQLTIMEOUT;
		await scCommand.ExecuteNonQueryAsync();
	}

	/// <summary>
	/// The delete path needs only keys, so its #Source has one column; it shares the #Source name
	/// with the merge path, so only one of the two can exist on a connection at a time.
	/// </summary>
	protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		string cmdText = "CREATE TABLE [#Source] ([OrderDetailID] UNIQUEIDENTIFIER)";
		using SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
		sqlCommand.CommandTimeout = SQLTIMEOUT;
		sqlCommand.ExecuteNonQuery();
	}

	protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		string cmdText = "CREATE TABLE [#Source] ([OrderDetailID] UNIQUEIDENTIFIER)";
		using SqlCommand scCommand = new SqlCommand(cmdText, scConnection, stTransaction);
		scCommand.CommandTimeout = SQLTIMEOUT;
		await scCommand.ExecuteNonQueryAsync();
	}

	/// <summary>
	/// Removes #Source; DROP TABLE fails if the table is absent, so this must follow a successful
	/// create.
	/// </summary>
	protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		string cmdText = "DROP TABLE [#Source]";
		using SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
		sqlCommand.CommandTimeout = SQLTIMEOUT;
		sqlCommand.ExecuteNonQuery();
	}

	protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		string cmdText = "DROP TABLE [#Source]";
		using SqlCommand scCommand = new SqlCommand(cmdText, scConnection, stTransaction);
		scCommand.CommandTimeout = SQLTIMEOUT;
		await scCommand.ExecuteNonQueryAsync();
	}

	/// <summary>
	/// Column names must equal the #Source names because SqlBulkCopy is mapped by name, and their
	/// order must follow the indexes SetRowMerge writes, 0 to 23.
	/// </summary>
	protected static DataTable CreateBulkMergeTable()
	{
		DataTable dataTable = new DataTable("OrderDetail");
		dataTable.Columns.Add("OrderDetailID", typeof(Guid));
		dataTable.Columns.Add("OrderID", typeof(Guid));
		dataTable.Columns.Add("ProductCode", typeof(string));
		dataTable.Columns.Add("OrderDetailsUnitPrice", typeof(decimal));
		dataTable.Columns.Add("OrderDetailsQTYReceived", typeof(decimal));
		dataTable.Columns.Add("OrderDetailsItemNote", typeof(string));
		dataTable.Columns.Add("OrderDetailsQTYWeightReceived", typeof(decimal));
		dataTable.Columns.Add("OrderDetailsQTY", typeof(decimal));
		dataTable.Columns.Add("OrderDetailsItemType", typeof(string));
		dataTable.Columns.Add("OrderDetailsItemWeightBase", typeof(bool));
		dataTable.Columns.Add("OrderDetailsItemPicked", typeof(bool));
		dataTable.Columns.Add("OrderDetailsItemTax", typeof(bool));
		dataTable.Columns.Add("OrderDetailDate", typeof(DateTime));
		dataTable.Columns.Add("OrderDetailComplete", typeof(bool));
		dataTable.Columns.Add("OrderDetailCommitted", typeof(bool));
		dataTable.Columns.Add("OrderDetailIsAveCalc", typeof(bool));
		dataTable.Columns.Add("OrderDetailEstUnit", typeof(decimal));
		dataTable.Columns.Add("OrderDetailUpdatePrice", typeof(bool));
		dataTable.Columns.Add("OrderDetailTempurature", typeof(decimal));
		dataTable.Columns.Add("BatchID", typeof(string));
		dataTable.Columns.Add("ExternalLineNumber", typeof(string));
		dataTable.Columns.Add("ExportedToBC", typeof(bool));
		dataTable.Columns.Add("ExportedToBCDate", typeof(DateTime));
		// The flag column comes last, at index 23, where SetRowMerge writes m_blnIsDirty.
		dataTable.Columns.Add(BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool));
		return dataTable;
	}

	/// <summary>
	/// Single key column, matching CreateDeleteSourceTempTable and SetRowDelete.
	/// </summary>
	protected static DataTable CreateBulkDeleteTable()
	{
		DataTable dataTable = new DataTable("OrderDetail");
		dataTable.Columns.Add("OrderDetailID", typeof(Guid));
		return dataTable;
	}

	/// <summary>
	/// ExecuteScalar returns the first column of the first row, or null when the query yields no
	/// rows.
	/// </summary>
	protected static object? LoadFromScalar(SqlCommand scCommand)
	{
		return scCommand.ExecuteScalar();
	}

	protected static async Task<object?> LoadFromScalarAsync(SqlCommand scCommand)
	{
		return await scCommand.ExecuteScalarAsync();
	}

	/// <summary>
	/// Reads at most one row; extra rows in the result are ignored, and null means the query
	/// returned no row.
	/// </summary>
	protected static DbPcsOrderDetail? LoadFromCommand(SqlCommand scCommand)
	{
		DbPcsOrderDetail? result = null;
		using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
		{
			try
			{
				if (sqlDataReader.Read())
				{
					result = new DbPcsOrderDetail(sqlDataReader);
				}
			}
			finally
			{
				sqlDataReader.Close();
			}
		}
		return result;
	}

	protected static async Task<DbPcsOrderDetail?> LoadFromCommandAsync(SqlCommand scCommand)
	{
		DbPcsOrderDetail? dbPcsOrderDetail = null;
		using (SqlDataReader sdrReader = await scCommand.ExecuteReaderAsync())
		{
			try
			{
				if (await sdrReader.ReadAsync())
				{
					dbPcsOrderDetail = new DbPcsOrderDetail(sdrReader);
				}
			}
			finally
			{
				sdrReader.Close();
			}
		}
		return dbPcsOrderDetail;
	}

	/// <summary>
	/// Builds one record per row with the positional constructor, so the command must select
	/// CreateSelect's column order; an empty result gives an empty list.
	/// </summary>
	protected static List<DbPcsOrderDetail> LoadFromCommandList(SqlCommand scCommand)
	{
		List<DbPcsOrderDetail> list = new List<DbPcsOrderDetail>();
		using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
		{
			try
			{
				while (sqlDataReader.Read())
				{
					list.Add(new DbPcsOrderDetail(sqlDataReader));
				}
			}
			finally
			{
				sqlDataReader.Close();
			}
		}
		return list;
	}

	protected static async Task<List<DbPcsOrderDetail>> LoadFromCommandListAsync(SqlCommand scCommand)
	{
		List<DbPcsOrderDetail> list = new List<DbPcsOrderDetail>();
		using (SqlDataReader sdrReader = await scCommand.ExecuteReaderAsync())
		{
			try
			{
				while (await sdrReader.ReadAsync())
				{
					list.Add(new DbPcsOrderDetail(sdrReader));
				}
			}
			finally
			{
				sdrReader.Close();
			}
		}
		return list;
	}

	/// <summary>
	/// Builds a typed parameter; RuntimeHelpers.GetObjectValue returns a copy of a boxed value type
	/// and the object itself otherwise.
	/// </summary>
	protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object? objValue)
	{
		return new SqlParameter(strName, sdtType)
		{
			Value = RuntimeHelpers.GetObjectValue(objValue)
		};
	}

	/// <summary>
	/// Each WHERE string is wrapped in parentheses and joined with AND: { "A = 1", "B = 2" } gives
	/// WHERE (A = 1) AND (B = 2) on separate lines. The strings go into the SQL as raw text, so
	/// values must come in through aspParams.
	/// </summary>
	protected static SqlCommand CreateCount(string[]? astrWhere, SqlParameter[]? aspParams, SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		string text = "SELECT COUNT(*)\r\nFROM [OrderDetail]";
		if (astrWhere != null && astrWhere.Length > 0)
		{
			text = text + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
		}
		SqlCommand sqlCommand = new SqlCommand(text, scConnection, stTransaction);
		sqlCommand.CommandTimeout = SQLTIMEOUT;
		if (aspParams != null && aspParams.Length > 0)
		{
			sqlCommand.Parameters.AddRange(aspParams);
		}
		return sqlCommand;
	}

	/// <summary>
	/// A limit of -1 means no TOP clause.
	/// </summary>
	protected static SqlCommand CreateSelect(string[]? astrWhere, SqlParameter[]? aspParams, string[]? astrSort, SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
	}

	/// <summary>
	/// Any intLimit of 0 or more adds TOP: 5 gives SELECT TOP (5), and 0 returns no rows. The
	/// column list fixes the positions the reader constructor reads, and sort strings are joined
	/// with commas as raw SQL.
	/// </summary>
	protected static SqlCommand CreateSelect(string[]? astrWhere, SqlParameter[]? aspParams, string[]? astrSort, int intLimit, SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		string text = ((intLimit >= 0) ? ("SELECT TOP (" + Conversions.ToString(intLimit) + ") ") : "SELECT ");
		text += "[OrderDetailID], [OrderID], [ProductCode], [OrderDetailsUnitPrice], [OrderDetailsQTYReceived], [OrderDetailsItemNote], [OrderDetailsQTYWeightReceived], [OrderDetailsQTY], [OrderDetailsItemType], [OrderDetailsItemWeightBase], [OrderDetailsItemPicked], [OrderDetailsItemTax], [OrderDetailDate], [OrderDetailComplete], [OrderDetailCommitted], [OrderDetailIsAveCalc], [OrderDetailEstUnit], [OrderDetailUpdatePrice], [OrderDetailTempurature], [BatchID], [ExternalLineNumber], [ExportedToBC], [ExportedToBCDate]\r\nFROM [OrderDetail]";
		if (astrWhere != null && astrWhere.Length > 0)
		{
			text = text + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
		}
		if (astrSort != null && astrSort.Length > 0)
		{
			text = text + "\r\nORDER BY " + string.Join(", ", astrSort);
		}
		SqlCommand sqlCommand = new SqlCommand(text, scConnection, stTransaction);
		sqlCommand.CommandTimeout = SQLTIMEOUT;
		if (aspParams != null && aspParams.Length > 0)
		{
			sqlCommand.Parameters.AddRange(aspParams);
		}
		return sqlCommand;
	}

	/// <summary>
	/// Parameters are added in column order with no values; SetParamsInsert fills them by that
	/// index before execution.
	/// </summary>
	protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		string cmdText = "INSERT INTO [OrderDetail] ([OrderDetailID], [OrderID], [ProductCode], [OrderDetailsUnitPrice], [OrderDetailsQTYReceived], [OrderDetailsItemNote], [OrderDetailsQTYWeightReceived], [OrderDetailsQTY], [OrderDetailsItemType], [OrderDetailsItemWeightBase], [OrderDetailsItemPicked], [OrderDetailsItemTax], [OrderDetailDate], [OrderDetailComplete], [OrderDetailCommitted], [OrderDetailIsAveCalc], [OrderDetailEstUnit], [OrderDetailUpdatePrice], [OrderDetailTempurature], [BatchID], [ExternalLineNumber], [ExportedToBC], [ExportedToBCDate])\r\nVALUES (@OrderDetailID, @OrderID, @ProductCode, @OrderDetailsUnitPrice, @OrderDetailsQTYReceived, @OrderDetailsItemNote, @OrderDetailsQTYWeightReceived, @OrderDetailsQTY, @OrderDetailsItemType, @OrderDetailsItemWeightBase, @OrderDetailsItemPicked, @OrderDetailsItemTax, @OrderDetailDate, @OrderDetailComplete, @OrderDetailCommitted, @OrderDetailIsAveCalc, @OrderDetailEstUnit, @OrderDetailUpdatePrice, @OrderDetailTempurature, @BatchID, @ExternalLineNumber, @ExportedToBC, @ExportedToBCDate)";
		return new SqlCommand(cmdText, scConnection, stTransaction)
		{
			CommandTimeout = SQLTIMEOUT,
			Parameters =
			{
				{ "@OrderDetailID", SqlDbType.UniqueIdentifier },
				{ "@OrderID", SqlDbType.UniqueIdentifier },
				{ "@ProductCode", SqlDbType.NVarChar },
				{ "@OrderDetailsUnitPrice", SqlDbType.Decimal },
				{ "@OrderDetailsQTYReceived", SqlDbType.Decimal },
				{ "@OrderDetailsItemNote", SqlDbType.NVarChar },
				{ "@OrderDetailsQTYWeightReceived", SqlDbType.Decimal },
				{ "@OrderDetailsQTY", SqlDbType.Decimal },
				{ "@OrderDetailsItemType", SqlDbType.NVarChar },
				{ "@OrderDetailsItemWeightBase", SqlDbType.Bit },
				{ "@OrderDetailsItemPicked", SqlDbType.Bit },
				{ "@OrderDetailsItemTax", SqlDbType.Bit },
				{ "@OrderDetailDate", SqlDbType.DateTime },
				{ "@OrderDetailComplete", SqlDbType.Bit },
				{ "@OrderDetailCommitted", SqlDbType.Bit },
				{ "@OrderDetailIsAveCalc", SqlDbType.Bit },
				{ "@OrderDetailEstUnit", SqlDbType.Decimal },
				{ "@OrderDetailUpdatePrice", SqlDbType.Bit },
				{ "@OrderDetailTempurature", SqlDbType.Decimal },
				{ "@BatchID", SqlDbType.NVarChar },
				{ "@ExternalLineNumber", SqlDbType.NVarChar },
				{ "@ExportedToBC", SqlDbType.Bit },
				{ "@ExportedToBCDate", SqlDbType.DateTime }
			}
		};
	}

	protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		string cmdText = "UPDATE [OrderDetail]\r\nSET [OrderID] = @OrderID, [ProductCode] = @ProductCode, [OrderDetailsUnitPrice] = @OrderDetailsUnitPrice, [OrderDetailsQTYReceived] = @OrderDetailsQTYReceived, [OrderDetailsItemNote] = @OrderDetailsItemNote, [OrderDetailsQTYWeightReceived] = @OrderDetailsQTYWeightReceived, [OrderDetailsQTY] = @OrderDetailsQTY, [OrderDetailsItemType] = @OrderDetailsItemType, [OrderDetailsItemWeightBase] = @OrderDetailsItemWeightBase, [OrderDetailsItemPicked] = @OrderDetailsItemPicked, [OrderDetailsItemTax] = @OrderDetailsItemTax, [OrderDetailDate] = @OrderDetailDate, [OrderDetailComplete] = @OrderDetailComplete, [OrderDetailCommitted] = @OrderDetailCommitted, [OrderDetailIsAveCalc] = @OrderDetailIsAveCalc, [OrderDetailEstUnit] = @OrderDetailEstUnit, [OrderDetailUpdatePrice] = @OrderDetailUpdatePrice, [OrderDetailTempurature] = @OrderDetailTempurature, [BatchID] = @BatchID, [ExternalLineNumber] = @ExternalLineNumber, [ExportedToBC] = @ExportedToBC, [ExportedToBCDate] = @ExportedToBCDate\r\nWHERE ([OrderDetailID] = @OrderDetailID)";
		return new SqlCommand(cmdText, scConnection, stTransaction)
		{
			CommandTimeout = SQLTIMEOUT,
			Parameters =
			{
				{ "@OrderDetailID", SqlDbType.UniqueIdentifier },
				{ "@OrderID", SqlDbType.UniqueIdentifier },
				{ "@ProductCode", SqlDbType.NVarChar },
				{ "@OrderDetailsUnitPrice", SqlDbType.Decimal },
				{ "@OrderDetailsQTYReceived", SqlDbType.Decimal },
				{ "@OrderDetailsItemNote", SqlDbType.NVarChar },
				{ "@OrderDetailsQTYWeightReceived", SqlDbType.Decimal },
				{ "@OrderDetailsQTY", SqlDbType.Decimal },
				{ "@OrderDetailsItemType", SqlDbType.NVarChar },
				{ "@OrderDetailsItemWeightBase", SqlDbType.Bit },
				{ "@OrderDetailsItemPicked", SqlDbType.Bit },
				{ "@OrderDetailsItemTax", SqlDbType.Bit },
				{ "@OrderDetailDate", SqlDbType.DateTime },
				{ "@OrderDetailComplete", SqlDbType.Bit },
				{ "@OrderDetailCommitted", SqlDbType.Bit },
				{ "@OrderDetailIsAveCalc", SqlDbType.Bit },
				{ "@OrderDetailEstUnit", SqlDbType.Decimal },
				{ "@OrderDetailUpdatePrice", SqlDbType.Bit },
				{ "@OrderDetailTempurature", SqlDbType.Decimal },
				{ "@BatchID", SqlDbType.NVarChar },
				{ "@ExternalLineNumber", SqlDbType.NVarChar },
				{ "@ExportedToBC", SqlDbType.Bit },
				{ "@ExportedToBCDate", SqlDbType.DateTime }
			}
		};
	}

	protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		string cmdText = "DELETE FROM [OrderDetail]\r\nWHERE [OrderDetailID] = @OrderDetailID";
		return new SqlCommand(cmdText, scConnection, stTransaction)
		{
			CommandTimeout = SQLTIMEOUT,
			Parameters = { { "@OrderDetailID", SqlDbType.UniqueIdentifier } }
		};
	}

	/// <summary>
	/// Builds one batch: a table variable for the output, a MERGE from #Source into [OrderDetail]
	/// keyed on OrderDetailID, the WHEN clauses picked by the three flags, and a final SELECT that
	/// returns one row per action for ProcessMerge.
	/// </summary>
	protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[]? astrPartitionFields, SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		// The ON clause also pairs a NULL key with a NULL key; source keys written by SetRowMerge
		// come from a non-nullable Guid, so matches come from equal GUIDs.
		string text = "DECLARE @Output TABLE([__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\nMERGE INTO [OrderDetail] AS d\r\nUSING [#Source] AS s\r\nON (((d.[OrderDetailID] IS NOT NULL AND s.[OrderDetailID] IS NOT NULL AND d.[OrderDetailID] = s.[OrderDetailID]) OR (d.[OrderDetailID] IS NULL AND s.[OrderDetailID] IS NULL)))\r\n";
		if (astrPartitionFields != null && astrPartitionFields.Length > 0)
		{
			// Each partition field adds an equality between target and source, each name bracketed
			// by EscapeSqlName; { "OrderID" } adds AND (d.[OrderID] = s.[OrderID]).
			text = text + "AND (" + string.Join(") AND (", astrPartitionFields.Select((string strField) => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";
		}
		if (blnInsert)
		{
			text += "WHEN NOT MATCHED BY TARGET\r\n";
			text += "    THEN INSERT ([OrderDetailID], [OrderID], [ProductCode], [OrderDetailsUnitPrice], [OrderDetailsQTYReceived], [OrderDetailsItemNote], [OrderDetailsQTYWeightReceived], [OrderDetailsQTY], [OrderDetailsItemType], [OrderDetailsItemWeightBase], [OrderDetailsItemPicked], [OrderDetailsItemTax], [OrderDetailDate], [OrderDetailComplete], [OrderDetailCommitted], [OrderDetailIsAveCalc], [OrderDetailEstUnit], [OrderDetailUpdatePrice], [OrderDetailTempurature], [BatchID], [ExternalLineNumber], [ExportedToBC], [ExportedToBCDate])\r\n";
			text += "    VALUES (s.[OrderDetailID], s.[OrderID], s.[ProductCode], s.[OrderDetailsUnitPrice], s.[OrderDetailsQTYReceived], s.[OrderDetailsItemNote], s.[OrderDetailsQTYWeightReceived], s.[OrderDetailsQTY], s.[OrderDetailsItemType], s.[OrderDetailsItemWeightBase], s.[OrderDetailsItemPicked], s.[OrderDetailsItemTax], s.[OrderDetailDate], s.[OrderDetailComplete], s.[OrderDetailCommitted], s.[OrderDetailIsAveCalc], s.[OrderDetailEstUnit], s.[OrderDetailUpdatePrice], s.[OrderDetailTempurature], s.[BatchID], s.[ExternalLineNumber], s.[ExportedToBC], s.[ExportedToBCDate])\r\n";
		}
		if (blnDelete)
		{
			if (astrPartitionFields != null && astrPartitionFields.Length > 0)
			{
				// With partition fields, deletes are limited to target rows whose fields equal
				// parameters named @ plus the field name; this method adds no such parameters, so
				// a caller passing partition fields must add them before running the command.
				text = text + "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select((string strField) => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")\r\n";
			}
			else
			{
				// Without partition fields, every target row with no matching source row is
				// deleted.
				text += "WHEN NOT MATCHED BY SOURCE\r\n";
			}
			text += "    THEN DELETE\r\n";
		}
		if (blnUpdate)
		{
			// The unqualified [__MODIFIED__] exists only in #Source, so it reads the source row's
			// dirty flag; matched clean rows take no action and produce no output row. Two source
			// rows with one key that both pass this test make MERGE raise an error for updating
			// the same target row twice.
			text = text + "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
			text += "    THEN UPDATE SET d.[OrderID] = s.[OrderID], d.[ProductCode] = s.[ProductCode], d.[OrderDetailsUnitPrice] = s.[OrderDetailsUnitPrice], d.[OrderDetailsQTYReceived] = s.[OrderDetailsQTYReceived], d.[OrderDetailsItemNote] = s.[OrderDetailsItemNote], d.[OrderDetailsQTYWeightReceived] = s.[OrderDetailsQTYWeightReceived], d.[OrderDetailsQTY] = s.[OrderDetailsQTY], d.[OrderDetailsItemType] = s.[OrderDetailsItemType], d.[OrderDetailsItemWeightBase] = s.[OrderDetailsItemWeightBase], d.[OrderDetailsItemPicked] = s.[OrderDetailsItemPicked], d.[OrderDetailsItemTax] = s.[OrderDetailsItemTax], d.[OrderDetailDate] = s.[OrderDetailDate], d.[OrderDetailComplete] = s.[OrderDetailComplete], d.[OrderDetailCommitted] = s.[OrderDetailCommitted], d.[OrderDetailIsAveCalc] = s.[OrderDetailIsAveCalc], d.[OrderDetailEstUnit] = s.[OrderDetailEstUnit], d.[OrderDetailUpdatePrice] = s.[OrderDetailUpdatePrice], d.[OrderDetailTempurature] = s.[OrderDetailTempurature], d.[BatchID] = s.[BatchID], d.[ExternalLineNumber] = s.[ExternalLineNumber], d.[ExportedToBC] = s.[ExportedToBC], d.[ExportedToBCDate] = s.[ExportedToBCDate]\r\n";
		}
		// $action yields INSERT, UPDATE or DELETE per affected row; for deletes there is no source
		// row, so s.[__RecordIndex__] is NULL.
		text += "OUTPUT $action, s.[__RecordIndex__] INTO @Output;\r\n";
		text += "SELECT * FROM @Output";
		return new SqlCommand(text, scConnection, stTransaction)
		{
			CommandTimeout = SQLTIMEOUT
		};
	}

	/// <summary>
	/// Deletes target rows joined to the keys in #Source; ExecuteNonQuery on this command returns
	/// the number of rows deleted.
	/// </summary>
	protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction? stTransaction)
	{
		string cmdText = "DELETE d\r\nFROM [OrderDetail] d\r\nINNER JOIN [#Source] s ON (((d.[OrderDetailID] IS NOT NULL AND s.[OrderDetailID] IS NOT NULL AND d.[OrderDetailID] = s.[OrderDetailID]) OR (d.[OrderDetailID] IS NULL AND s.[OrderDetailID] IS NULL)))";
		return new SqlCommand(cmdText, scConnection, stTransaction)
		{
			CommandTimeout = SQLTIMEOUT
		};
	}

	/// <summary>
	/// Brackets a name and doubles any closing bracket inside it: "a]b" becomes "[a]]b]".
	/// </summary>
	protected static string EscapeSqlName(string strName)
	{
		return "[" + strName.Replace("]", "]]") + "]";
	}

	/// <summary>
	/// Loads an order's lines sorted by ProductCode, then attaches each line's product. Products
	/// are fetched only after LoadFromCommandListAsync has closed its reader, since one connection
	/// cannot run a second command while a reader is open unless multiple active result sets are
	/// enabled; they are awaited one at a time, one query per line.
	/// </summary>
	public static async Task<List<DbPcsOrderDetail>> LoadByOrderIDAsync(Guid guidOrderID, SqlConnection scConnection, SqlTransaction? stTransaction = null)
	{
		using SqlCommand scCommand = CreateSelect(new string[1] { "OrderID = @OrderID" }, null, new string[1] { "ProductCode" }, scConnection, stTransaction);
		// The parameter is added after CreateSelect because null was passed for aspParams; the
		// WHERE text refers to @OrderID by name.
		scCommand.Parameters.Add("@OrderID", SqlDbType.UniqueIdentifier).Value = guidOrderID;
		List<DbPcsOrderDetail> result = await LoadFromCommandListAsync(scCommand);
		foreach (DbPcsOrderDetail item in result)
		{
			item.Product = await DbPcsProduct.LoadByIDAsync(item.ProductCode, scConnection, stTransaction);
		}
		return result;
	}
}
