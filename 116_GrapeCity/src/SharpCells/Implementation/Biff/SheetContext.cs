/*
 * Workbook context that also identifies a sheet: its SheetData, its index and a position counter.
 * A context built from another SheetContext wraps it in a Proxy, so Sheet and SheetIndex are read
 * through and cannot be reassigned, while Pos is read and written through to the source, letting
 * nested contexts advance one shared counter. The store for unrecognised records comes from the
 * current sheet.
 */
using System;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class SheetContext:WorkbookContext
	{  
		public SheetContext(Context context):base(context)
		{
			SheetContext scContext=context as SheetContext;
			if(scContext!=null)
			{
				state=new Proxy(scContext);				
			}
			else
			{
				state=new Impl();
			}
		}

		public override StorageOfUnrecognizedRecords Storage
		{
			get
			{
				// Needs Sheet to be set: a fresh context has a null Sheet, so reading Storage
				// first throws NullReferenceException.
				return this.Sheet.Storage;
			}
		}

		public SheetData Sheet
		{
			get
			{
				return state.Sheet;
			}
			set
			{
				state.Sheet=value;
			}
		}

		public int SheetIndex
		{
			get
			{
				return state.SheetIndex;
			}
			set
			{
				state.SheetIndex=value;
			}
		}

		public int Pos
		{
			get
			{
				return state.Pos;
			}
			set
			{
				state.Pos=value;
			}
		}

		State state;
		private abstract class State
		{
			public abstract SheetData Sheet{get;set;}
			public abstract int SheetIndex{get;set;}
			public abstract int Pos{get;set;}
		}   

		class Impl:State
		{
			SheetData sheet;
			public override SheetData Sheet
			{
				get
				{
					return sheet;
				}
				set
				{
					sheet=value;
				}
			}

			int sheetIndex = -1;
			public override int SheetIndex
			{
				get
				{
					return sheetIndex;
				}
				set
				{
					sheetIndex=value;
				}
			}

			/// <summary>
			/// A fresh context starts with Pos at 2 and SheetIndex at -1.
			/// </summary>
			int pos = 2;
			public override int Pos
			{
				get
				{
					return pos;
				}
				set
				{
					pos=value;
				}
			}
		}

	
		class Proxy:State
		{
			SheetContext sc;
			public Proxy(SheetContext sc)
			{
				this.sc=sc;
			}
			public override SheetData Sheet
			{
				get
				{
					return sc.Sheet;
				}
				set
				{
					throw new InvalidOperationException(String.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("InternalError"), 102, "Invalid usage of Sheet property in proxy Sheet Context"));
				}
			}
			public override int SheetIndex
			{
				get
				{
					return sc.SheetIndex;
				}
				set
				{
					throw new InvalidOperationException(String.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("InternalError"), 102, "Invalid usage of Sheet Index property in proxy Sheet Context"));
				}
			}

			public override int Pos
			{
				get
				{
					return sc.Pos;
				}
				// Unlike the other proxy setters, Pos forwards to the source instead of throwing.
				set
				{
					sc.Pos=value;
				}
			}
		}

  
	}
}
