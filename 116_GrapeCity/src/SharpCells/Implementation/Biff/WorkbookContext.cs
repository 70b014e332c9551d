/*
 * Keeps the state for reading or writing one BIFF workbook: the workbook data, sheet position
 * maps, the shared string list and its positions, a string count, a window number and external
 * data. All of it sits behind a private State object that the constructor chooses. If the context
 * is built on another WorkbookContext, it gets a Proxy that forwards to that context, so nested
 * contexts share one set of collections and counters. Any other Context gets an Impl with fresh
 * empty collections.
 */
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal;
namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class WorkbookContext : Context
	{
		/// <summary>
		/// Set once in the constructor, and every property of this class reads or writes through
		/// it.
		/// </summary>
		private State state;

		/// <summary>
		/// Read from the workbook, so it throws NullReferenceException until Workbook has been set.
		/// </summary>
		public override StorageOfUnrecognizedRecords Storage
		{
			get
			{
				return Workbook.Storage;
			}
		}

		public WorkbookData Workbook
		{
			get
			{
				return state.Workbook;
			}
			set
			{
				state.Workbook = value;
			}
		}

		public IDictionary BoundSheetPositions
		{
			get
			{
				return state.BoundSheetPositions;
			}
		}

		public IDictionary SheetPositions
		{
			get
			{
				return state.SheetPositions;
			}
		}

		public StringCollection Sst
		{
			get
			{
				return state.Sst;
			}
		}

		public IList StringPositions
		{
			get
			{
				return state.StringPositions;
			}
		}

		public uint StringsCount
		{
			get
			{
				return state.StringsCount;
			}
			set
			{
				state.StringsCount = value;
			}
		}

		public int WindowNumber
		{
			get
			{
				return state.WindowNumber;
			}
			set
			{
				state.WindowNumber = value;
			}
		}

		internal BiffExternalData BiffExternalData
		{
			get
			{
				return state.BiffExternalData;
			}
			set
			{
				state.BiffExternalData = value;
			}
		}

		/// <summary>
		/// The given context also goes to the base class. Because a Proxy reads through the wrapped
		/// context's public properties, a chain of nested contexts always ends at the first
		/// non-proxy context's Impl.
		/// </summary>
		public WorkbookContext(Context context) : base(context)
		{
			if (context is WorkbookContext)
			{
				this.state = (new Proxy((WorkbookContext)context));
				return;
			}
			this.state = new Impl();
		}

		private abstract class State
		{
			public abstract WorkbookData Workbook
			{
				get;
				set;
			}

			public abstract IDictionary BoundSheetPositions
			{
				get;
			}

			public abstract StringCollection Sst
			{
				get;
			}

			public abstract IList StringPositions
			{
				get;
			}

			public abstract uint StringsCount
			{
				get;
				set;
			}

			public abstract IDictionary SheetPositions
			{
				get;
			}

			public abstract int WindowNumber
			{
				get;
				set;
			}

			public abstract BiffExternalData BiffExternalData
			{
				get;
				set;
			}

			protected State()
			{
			}
		}

		private class Impl : WorkbookContext.State
		{
			/// <summary>
			/// Backs BoundSheetPositions and is kept apart from sheetPositions, which backs
			/// SheetPositions.
			/// </summary>
			private Hashtable positions = new Hashtable();

			private Hashtable sheetPositions = new Hashtable();

			private StringCollection sst = new StringCollection();

			private WorkbookData workbook;

			private ArrayList stringPositions = new ArrayList();

			/// <summary>
			/// Starts at 0 and is stored apart from sst, so nothing here keeps it equal to
			/// sst.Count.
			/// </summary>
			private uint stringsCount;

			/// <summary>
			/// Stays -1 until a caller assigns a window number, so -1 means none was set.
			/// </summary>
			private int windowNumber = -1;

			private BiffExternalData biffExternalData;

			public override WorkbookData Workbook
			{
				get
				{
					return workbook;
				}
				set
				{
					workbook = value;
				}
			}

			public override IDictionary BoundSheetPositions
			{
				get
				{
					return positions;
				}
			}

			public override IDictionary SheetPositions
			{
				get
				{
					return sheetPositions;
				}
			}

			public override StringCollection Sst
			{
				get
				{
					return sst;
				}
			}

			public override IList StringPositions
			{
				get
				{
					return stringPositions;
				}
			}

			public override uint StringsCount
			{
				get
				{
					return stringsCount;
				}
				set
				{
					stringsCount = value;
				}
			}

			public override int WindowNumber
			{
				get
				{
					return windowNumber;
				}
				set
				{
					windowNumber = value;
				}
			}

			public override BiffExternalData BiffExternalData
			{
				get
				{
					return biffExternalData;
				}
				set
				{
					biffExternalData = value;
				}
			}

			public Impl()
			{
			}
		}

		private class Proxy : WorkbookContext.State
		{
			/// <summary>
			/// The wrapped context; its own State may also be a Proxy, in which case each call is
			/// forwarded again.
			/// </summary>
			private WorkbookContext wbc;

			public override WorkbookData Workbook
			{
				get
				{
					return wbc.Workbook;
				}
				set
				{
					// Only the context that owns the Impl can replace the workbook, and a proxy
					// only reads it.
					throw new System.NotSupportedException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("InternalError"), 122, "Invalid usage of Workbook property in proxy Workbook Context"));
				}
			}

			public override IDictionary BoundSheetPositions
			{
				get
				{
					// Returns the wrapped context's own dictionary rather than a copy, so entries
					// added through the proxy are visible in the wrapped context.
					return wbc.BoundSheetPositions;
				}
			}

			public override IDictionary SheetPositions
			{
				get
				{
					return wbc.SheetPositions;
				}
			}

			public override StringCollection Sst
			{
				get
				{
					return wbc.Sst;
				}
			}

			public override IList StringPositions
			{
				get
				{
					return wbc.StringPositions;
				}
			}

			public override uint StringsCount
			{
				get
				{
					return wbc.StringsCount;
				}
				set
				{
					// This is the only setter a proxy forwards, so a nested context can update the
					// shared string count.
					wbc.StringsCount = value;
				}
			}

			public override int WindowNumber
			{
				get
				{
					return wbc.WindowNumber;
				}
				set
				{
					// WindowNumber is read-only through a proxy and can only be assigned on the
					// owning context.
					throw new System.NotSupportedException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("InternalError"), 123, "Invalid usage of WindowNumber property in proxy Workbook Context"));
				}
			}

			public override BiffExternalData BiffExternalData
			{
				get
				{
					return wbc.BiffExternalData;
				}
				set
				{
					throw new System.NotSupportedException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("InternalError"), 122, "Invalid usage of BiffExternalData property in proxy Workbook Context"));
				}
			}

			public Proxy(WorkbookContext wbc)
			{
				this.wbc = wbc;
			}
		}
	}
}
