
/*
 * Worksheet context carrying a list of cells for multi-cell records; the blank-run writer reads
 * Cells and expects the list filled beforehand.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class MultiCellContext:WorksheetContext
	{
		public MultiCellContext(Context context):base(context)
		{
			// Unlike the other contexts, building one from another MultiCellContext throws instead
			// of sharing its state, so every instance starts with its own empty list.
			if(context is MultiCellContext)
			{ 
				throw new NotImplementedException("Proxy for MultiCellContext");
			}
			state=new Impl();
		}

		public IList<Cell> Cells
		{
			get
			{
				return state.Cells;
			}
		}

		readonly State state;
		private abstract class State
		{
			public abstract IList<Cell> Cells{get;}
		}   

		class Impl:State
		{
	    	readonly List<Cell> cells = new List<Cell>();
			public override IList<Cell> Cells
			{
				get
				{
					return cells;
				}
			}
		}
	}
}
