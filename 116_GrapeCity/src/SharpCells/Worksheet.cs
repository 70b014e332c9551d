using System.ComponentModel;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells
{
	/// <summary>
	/// A worksheet: its cells, print settings, drawing objects and hyperlinks.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Worksheet
	{
		internal readonly WorksheetData wsImpl;

		internal Worksheet(WorksheetData wsImpl)
		{
			this.wsImpl = wsImpl;
		}

		public string Name
		{
			get { return wsImpl.Name; }
			set { wsImpl.Name = value; }
		}

		/// <summary>The sheet's number in the workbook.</summary>
		public int Index
		{
			get { return wsImpl.Index; }
		}

		public Workbook Workbook
		{
			get { return new Workbook(wsImpl.Workbook); }
		}

		/// <summary>All cells of the sheet; an address or [row, column] (from 1) gives a part.</summary>
		public Range Cells
		{
			get { return new Range(new MSApi.WorksheetRange(wsImpl)); }
		}

		/// <summary>The same as Cells, for addresses such as Range["A1:B2"].</summary>
		public Range Range
		{
			get { return Cells; }
		}

		public Range Rows
		{
			get { return Cells.Rows; }
		}

		public Range Columns
		{
			get { return Cells.Columns; }
		}

		public PageSetup PageSetup
		{
			get { return new PageSetup(wsImpl.PageSetup); }
		}

		public Shapes Shapes
		{
			get { return new Shapes(wsImpl); }
		}

		internal Hyperlinks Hyperlinks
		{
			get { return new Hyperlinks(wsImpl); }
		}

		public bool Protected
		{
			get { return wsImpl.Protected; }
		}

		/// <summary>
		/// Protects the cells, drawing objects and scenarios of the sheet with a password (null
		/// or empty for none).
		/// </summary>
		public void Protect(string password)
		{
			wsImpl.SetProtection(password ?? string.Empty, true, true, true, false,
				false, false, false, false, false, false, false, false, false, false, false);
		}

		public void Unprotect()
		{
			wsImpl.SetProtection(string.Empty, false, false, false, false,
				false, false, false, false, false, false, false, false, false, false, false);
		}
	}
}
