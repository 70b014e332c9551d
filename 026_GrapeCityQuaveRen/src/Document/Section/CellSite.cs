/*
 * Links one table cell to the table that holds it; TableCellAttributes reads Site.Table to see
 * whether layout is suspended before raising change events.
 */
using System;

using GrapeCity.QuaveRen.Document.Section;


namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Summary description for CellSite.
	/// </summary>
	/// <exclude/>
	internal class CellSite : ICellSite, IDisposable
	{
		protected bool disposed;
		internal BaseTable table;
		private ITableCell tableCell;

		#region constructor
		public CellSite(BaseTable table, ITableCell tableCell)
		{
			this.table = table;
			this.tableCell = tableCell;
		}
		#endregion

		#region public properties

		public BaseTable Table
		{
			get
			{
				return table;
			}
			set
			{
				table = value;
			}
		}

		public ITableCell TableCell
		{
			get{return tableCell;}
		}
		#endregion

		#region Disposal
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the disposing path clears the references, and the disposed flag turns a second call
		/// into a no-op.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
				if(!disposed)
				{					
					// Release managed resources.
					table = null;
					tableCell = null;
					disposed = true;
				}
		}
		#endregion
	}
}
