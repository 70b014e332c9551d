using System.Collections;
using System.ComponentModel;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells
{
	/// <summary>
	/// The worksheets of a workbook, numbered from 1.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Worksheets : IEnumerable
	{
		private readonly Workbook workbook;

		internal Worksheets(Workbook workbook)
		{
			this.workbook = workbook;
		}

		public int Count
		{
			get { return workbook.impl.Worksheets.Count; }
		}

		public Worksheet this[int index]
		{
			get { return new Worksheet(workbook.impl.Worksheets[index - 1]); }
		}

		/// <summary>The worksheet of a name, or null when there is none.</summary>
		public Worksheet this[string name]
		{
			get
			{
				WorksheetData data = workbook.impl.GetWorksheet(name);
				return data == null ? null : new Worksheet(data);
			}
		}

		/// <summary>Adds a worksheet with the next free name ("Sheet1", "Sheet2", ...).</summary>
		public Worksheet Add()
		{
			return new Worksheet(workbook.impl.AddWorksheet());
		}

		public Worksheet Add(string name)
		{
			return new Worksheet(workbook.impl.AddWorksheet(name));
		}

		public IEnumerator GetEnumerator()
		{
			ArrayList sheets = new ArrayList();
			foreach (WorksheetData data in workbook.impl.Worksheets)
				sheets.Add(new Worksheet(data));
			return sheets.GetEnumerator();
		}
	}
}
