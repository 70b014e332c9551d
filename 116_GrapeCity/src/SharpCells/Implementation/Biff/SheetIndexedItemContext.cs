/*
 * Sheet context with one extra index that selects an item of the sheet, such as the window whose
 * pane and zoom settings the Pane and Scl writers emit. A fresh context starts at -1; one built
 * from another SheetIndexedItemContext reads that context's Index and refuses assignment.
 */
using System;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class SheetIndexedItemContext:SheetContext
	{
		public SheetIndexedItemContext(Context context):base(context)
		{
			SheetIndexedItemContext siicContext=context as SheetIndexedItemContext;
			if(siicContext!=null)
			{
				state=new Proxy(siicContext);				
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

		State state;
		private abstract class State
		{
			public abstract int Index{get;set;}
		}   

		class Impl:State
		{
			int index=-1;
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
		}

	
		class Proxy:State
		{
			SheetIndexedItemContext siic;
			public Proxy(SheetIndexedItemContext siic)
			{
				this.siic=siic;
			}
			public override int Index
			{
				get
				{
					return siic.Index;
				}
				// This proxy throws NotSupportedException, whereas the other context proxies throw
				// InvalidOperationException.
				set
				{
					throw new NotSupportedException(String.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("InternalError"), 113, "Invalid usage of Index property in proxy Sheet Indexed Item Context"));
				}
			}
		}

	}
}
