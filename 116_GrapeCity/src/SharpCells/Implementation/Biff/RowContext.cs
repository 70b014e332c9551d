
/*
 * Adds the current row number to a row-block context using the same state-or-proxy scheme: a
 * context built from another RowContext reads that context's Row and rejects assignment with
 * InvalidOperationException, while a fresh one stores its own Row, starting at -1.
 */
using System;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class RowContext:RowBlockContext
	{
		public RowContext(Context context):base(context)
		{
			RowContext rContext=context as RowContext;
			if(rContext!=null)
			{
				state=new Proxy(rContext);				
			}
			else
			{
				state=new Impl();
			}
		}

		public int Row
		{
			get
			{
				return state.Row;
			}
			set
			{
				state.Row=value;
			}
		}

		/// <summary>
		/// Separate from the base class's private state; the base constructor has already chosen
		/// its own proxy or implementation from the same source context.
		/// </summary>
		State state;
		private abstract class State
		{
			public abstract int Row{get;set;}
		}   

		class Impl:State
		{
			int row=-1;
			public override int Row
			{
				get
				{
					return row;
				}
				set
				{
					row=value;
				}
			}
		}

	
		class Proxy:State
		{
			RowContext rc;
			public Proxy(RowContext rc)
			{
				this.rc=rc;
			}
			public override int Row
			{
				get
				{
					return rc.Row;
				}
				set
				{
					throw new InvalidOperationException(String.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("InternalError"), 102, "Invalid usage of Row property in proxy Row Context"));
				}
			}
		}

  
	}
}
