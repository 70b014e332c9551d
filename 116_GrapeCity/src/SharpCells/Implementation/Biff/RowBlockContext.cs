
/*
 * Worksheet context for a block of rows, holding a block index, a stream position for the rows and
 * a list of cell positions. When built from another RowBlockContext it does not copy these values;
 * it wraps the source in a Proxy that reads through to it, so nested contexts see the same data
 * while only the original can change Index or RowPosition. The cell-position list is handed out by
 * reference, so items added through any proxy land in the source's list.
 */
using System;
using System.Collections;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class RowBlockContext:WorksheetContext
	{
		public RowBlockContext(Context context):base(context)
		{
			RowBlockContext rbContext=context as RowBlockContext;
			if(rbContext!=null)
			{
				state=new Proxy(rbContext);				
			}
			else
			{
				state=new Impl();
			}
		}

		public int Index
		{
			get
			{
				return state.Index;
			}
			set
			{
				state.Index=value;
			}
		}

		public long RowPosition
		{
			get
			{
				return state.RowPosition;
			}
			set
			{
				state.RowPosition=value;
			}
		}

		public IList CellPositions
		{
			get
			{
				return state.CellPositions;
			}
		}

		State state;
		private abstract class State
		{
			public abstract int Index{get;set;}
			public abstract IList CellPositions{get;}
			public abstract long RowPosition{get;set;}
		}   

		class Impl:State
		{
			/// <summary>
			/// Index and RowPosition both start at -1 until a caller sets them.
			/// </summary>
			int index=-1;
			System.Collections.ArrayList cellPositions=new ArrayList();
			long rowPosition=-1;


			public override int Index
			{
				get
				{
					return index;
				}
				set
				{
					index=value;
				}
			}

			public override IList CellPositions
			{
				get
				{
					return cellPositions;
				}
			}

			public override long RowPosition
			{
				get
				{
					return rowPosition;
				}
				set
				{
					rowPosition=value;
				}
			}
		}

	
		/// <summary>
		/// Read-through view of another RowBlockContext; assigning Index or RowPosition throws
		/// InvalidOperationException instead of changing the source.
		/// </summary>
		class Proxy:State
		{
			RowBlockContext rc;
			public Proxy(RowBlockContext rc)
			{
				this.rc=rc;
			}
			public override int Index
			{
				get
				{
					return rc.Index;
				}
				set
				{
					throw new InvalidOperationException(String.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("InternalError"), 110, "Invalid usage of Index property in proxy RowBlock Context"));
				}
			}


			public override IList CellPositions
			{
				get
				{
					return rc.CellPositions;
				}
			}

			public override long RowPosition
			{
				get
				{
					return rc.RowPosition;
				}
				set
				{
					throw new InvalidOperationException(String.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("InternalError"), 111, "Invalid usage of RowPosition property in proxy RowBlock Context")); 
				}
			}
		}

   
	}
}
