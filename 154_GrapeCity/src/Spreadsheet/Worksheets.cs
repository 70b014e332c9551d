/*
 * Presents a fixed array of sheets, which can mix worksheets and chart sheets, as worksheet, chart
 * or any-sheet collections. Each indexer filters by _WorksheetType, and the cast value -1 serves
 * as a wildcard that accepts every type. Name lookups scan in order, compare case-insensitively
 * and return the first match. Position lookups by type count only sheets of that type.
 * Sub-collections are new Worksheets instances over the selected sheets, and Delete, Select and
 * Copy act through the first sheet's workbook.
 */
using System;
using System.Collections.Generic;
using API = GrapeCity.Spreadsheet.API;

using GrapeCity.Spreadsheet.UI;
using UI = GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Charts;

namespace GrapeCity.Spreadsheet
{
	internal sealed class Worksheets : ISheets, IEnumerable<ISheet>, IWorksheets, ICharts
	{
		Worksheet[] _worksheets;

		public Worksheets(Worksheet[] worksheets)
		{
			_worksheets = worksheets;
		}

		public IWorksheet this[int index]
		{
			get
			{
				 // The index points into the whole array, so a position holding a chart sheet
				 // yields null instead of moving on to the next worksheet.
				 if(_worksheets[index].Type != _WorksheetType.Worksheet)
				{
					return null;
				}

				return _worksheets[index];
			}
		}

		public IWorksheet this[string name]
		{
			get
			{
				return GetWorksheet(_worksheets, name, _WorksheetType.Worksheet);
			}
		}

		internal static Worksheet GetWorksheet(Worksheet[] worksheets, string name, _WorksheetType type)
		{
			if(worksheets != null)
			{
				for(int i = 0; i < worksheets.Length; i++)
				{
					// A type of -1 matches any sheet.
					if (type == ((_WorksheetType)(-1)) || worksheets[i].Type == type)
					{
						if (String.Equals(worksheets[i].Name, name, StringComparison.OrdinalIgnoreCase))
							return worksheets[i];
					}
				}
			}

			return null;
		}

		public IWorksheets this[params string[] names]
		{
			get
			{
				return GetWorksheets(_worksheets, names, _WorksheetType.Worksheet); 
			}
		}

		GrapeCity.Spreadsheet.Charts.ICharts ICharts.this[params string[] names]
		{
			get
			{
				return GetWorksheets(_worksheets, names, _WorksheetType.Chart); 
			}
		}

		internal static Worksheets GetWorksheets(Worksheet[] _worksheets, string[] names, _WorksheetType type)
		{
			// Names that match nothing are skipped, and a name given twice adds its sheet twice.
			// When no name matches, the result is null rather than an empty collection.
			int count = names.Length;

			List<Worksheet> list = new List<Worksheet>();
			for(int i = 0; i < count; i++)
			{
				Worksheet worksheet = GetWorksheet(_worksheets, names[i], type);
				if (worksheet != null)
				{
					if (type == ((_WorksheetType)(-1)) || worksheet.Type == type)
						list.Add(worksheet);
				}
			}

			if(list.Count != 0)
				return new Worksheets(list.ToArray());

			return null;
		}

		internal static Worksheets GetWorksheets(Worksheet[] _worksheets, int size, IList<int> indexes, _WorksheetType type)
		{
			// Sorts the caller's indexes in place. Any collection other than int[] must be a
			// List<int>, otherwise the cast throws.
			int[] arr = indexes as int[];
			if(arr != null)
				Array.Sort(arr);
			else
				((List<int>)indexes).Sort();

			List<Worksheet> list = new List<Worksheet>();
			// n counts the sheets of the requested type seen so far, and j is the next sorted
			// index to find, so indexes are positions within that type. For example, sheets
			// W,C,W,W with worksheet indexes {2,0} sort to {0,2}. Sheet 0 has n=0 and is taken,
			// the chart is skipped, sheet 2 has n=1, and sheet 3 has n=2 and is taken.
			int j = 0, n = 0;

			for(int i = 0; i < size; i++)
			{
				Worksheet worksheet = _worksheets[i];
				if (type == ((_WorksheetType)(-1)) || worksheet.Type == type)
				{
					if (n++ == indexes[j])
					{
						list.Add(_worksheets[i]);
						// The loop stops once every index is found. Indexes beyond the number of
						// sheets of that type are never reached, and a repeated index is matched
						// only once.
						if (++j == indexes.Count)
						{
							break;
						}
					}
				}
			}

			if(list.Count != 0)
				return new Worksheets(list.ToArray());

			return null;
		}

		public IWorksheets this[params int[] indexes]
		{
			get
			{
				return GetWorksheets(_worksheets, _worksheets.Length, indexes, _WorksheetType.Worksheet); 
			}
		}

		GrapeCity.Spreadsheet.Charts.ICharts ICharts.this[params int[] indexes]
		{
			get
			{
				return GetWorksheets(_worksheets, _worksheets.Length, indexes, _WorksheetType.Chart); 
			}
		}

		public int Count
		{
			get
			{
				return _worksheets != null ? _worksheets.Length : 0;
			}
		}

		public IWorkbookSet WorkbookSet
		{
			get
			{
				// The workbook set is taken from the first sheet.
				return _worksheets != null ? _worksheets[0].WorkbookSet : null;
			}
		}

		GrapeCity.Spreadsheet.Charts.IChart ICharts.this[string name]
		{
			get 
			{
				return GetWorksheet(_worksheets, name, _WorksheetType.Chart);
			}
		}

		GrapeCity.Spreadsheet.Charts.IChart ICharts.this[int index]
		{
			get
			{
				// Non-chart sheets at that position yield null.
				return _worksheets[index].Type != _WorksheetType.Chart ? null : _worksheets[index];
			}
		}

		ISheets ISheets.this[params string[] names]
		{
			get
			{
				return GetWorksheets(_worksheets, names, (_WorksheetType)(-1));
			}
		}
		ISheets ISheets.this[params int[] indexes]
		{
			get
			{
				return GetWorksheets(_worksheets, _worksheets.Length, indexes, (_WorksheetType)(-1));
			}
		}
		ISheet ISheets.this[string name]
		{
			get
			{
				return GetWorksheet(_worksheets, name, (_WorksheetType)(-1));
			}
		}

		/// <summary>
		/// Untyped access returns whichever sheet sits at that position.
		/// </summary>
		ISheet ISheets.this[int index]
		{
			get
			{
				return _worksheets[index];
			}
		}

		public IWorksheet Add(string worksheetName = null, int insertAt = -1)
		{
			return null;
		}

		/// <summary>
		/// Deletes a series of work sheets.
		/// </summary>
		/// <returns>Returns <B>True</B> if the operation is successful.</returns>
		public bool Delete()
		{
			Worksheet[] worksheets = _worksheets;
			int count = worksheets.Length;
			if(count > 0)
			{
				Workbook workbook = worksheets[0]._workbook;
				// When the collection covers every sheet of the workbook, deletion is handed to
				// the workbook's collection as one operation, and a false result from it is passed
				// on.
				if (count == workbook._worksheets.Count)
				{
					if(!workbook._worksheets.DeleteInternal(false))
						return false;
				}
				else
				{
					// Records whether the active sheet is among those deleted. If so, and a UI
					// manager is attached, the manager is told of the new active sheet once, after
					// all deletions.
					bool batched = false;
					for(int i = 0; i < count; i++)
					{
						Worksheet sheet = worksheets[i];
						if (!batched && sheet.IsActive)
						{
							batched = true;
						}
						sheet.Delete(false);
					}
					if (batched && workbook.WorkbookSet._isUIManagerAttached)
					{
						workbook.WorkbookSet._uiManager.AfterActivateSheet(workbook.ActiveSheet);
					}
				}

				// Both paths refresh the formula bar and the view. An empty collection returns
				// false without changing anything.
				workbook.NotifyUI(UI.ActionCategory.FormulaBar|UI.ActionCategory.View);
				return true;
			}
			return false;
		}

		public IEnumerator<IWorksheet> GetEnumerator()
		{
			Worksheet[] worksheets = _worksheets;
			for(int i = 0; i < worksheets.Length; i++)
			{
				yield return worksheets[i];
			}
		}

		public void Select(bool replace = true)
		{
			Worksheet[] worksheets = _worksheets;
			Worksheet worksheet = worksheets[0];
			Workbook workbook = worksheet._workbook;
			// All sheets are assumed to share the first sheet's workbook.
			workbook.Select(replace, worksheets);
		}
		
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Move(int position)
		{
		}

		public void Copy(int position)
		{
			// Copies every sheet in this collection into the first sheet's workbook at the given
			// position.
			Worksheet.Copy(position, _worksheets[0]._workbook, _worksheets, true);
		}

		void ICharts.Add()
		{
		}

		void ICharts.Add(ISheet before, ISheet after, int count)
		{
		}

		void ICharts.Add(string before, string after, int count)
		{
		}

		void ICharts.Add(int before, int after, int count)
		{
		}

		void ICharts.Copy(string before, string after)
		{
			Worksheet[] worksheets = _worksheets;
			IWorkbook wb = worksheets[0]._workbook;
			Worksheet sheet = ((Workbook)wb)._worksheets.GetWorksheetToMoveBefore(before, after);
			// When no target sheet is found, the copies go to the end of the workbook.
			Worksheet.Copy(sheet != null ? sheet.Index : ((Workbook)wb)._worksheets.Count, (Workbook)wb, worksheets, true);
		}

		void ICharts.Copy(int before, int after)
		{
			Worksheet[] worksheets = _worksheets;
			IWorkbook wb = worksheets[0]._workbook;
			// A negative index from before/after means no copy is made.
			int index = ((Workbook)wb)._worksheets.GetIndexFromBeforeAfter(before, after);
			if(index >= 0)
				Worksheet.Copy(index, (Workbook)wb, worksheets, true);
		}

		void ICharts.Move(string before, string after)
		{
			Worksheet[] worksheets = _worksheets;
			IWorkbook wb = worksheets[0]._workbook;
			Worksheet sheet = ((Workbook)wb)._worksheets.GetWorksheetToMoveBefore(before, after);
			WorksheetCollection.MoveWorksheet((Workbook)wb, worksheets, sheet);
		}

		void ICharts.Move(int before, int after)
		{
			Worksheet[] worksheets = _worksheets;
			IWorkbook wb = worksheets[0]._workbook;
			// A non-negative before takes priority over after. The chosen index picks a chart
			// through the workbook's Charts, and that chart's name is passed to the string
			// overload, with an empty string for the unused side.
			bool hasBefore = before >= 0;
			int index = hasBefore ? before : after;
			Worksheet sheet = (Worksheet)((IWorkbook)wb).Charts[index];
			((ICharts)this).Move(hasBefore ? sheet.Name : String.Empty, hasBefore ? String.Empty : sheet.Name);
		}

		IEnumerator<ISheet> IEnumerable<ISheet>.GetEnumerator()
		{
			Worksheet[] worksheets = _worksheets;
			// Enumerates in array order, yielding chart sheets as well as worksheets.
			for (int i = 0; i < worksheets.Length; i++)
			{
				yield return worksheets[i];
			}
		}
	}
}
