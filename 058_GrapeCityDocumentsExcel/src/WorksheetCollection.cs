/*
 * Presents a workbook's sheets either as the whole list or as a subset chosen by a
 * case-insensitive set of names. The subset is never stored as sheet objects: every read filters
 * the workbook's live sheet list again, so members keep workbook order and renamed or deleted
 * sheets drop out. Public wrapper objects are created lazily and cached on each sheet's Loader.
 * Copy and move operations first capture names, then look sheets up by name, because indexes shift
 * while sheets are being added or moved. Each of them finishes by returning a new subset made from
 * the resulting names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
	internal class WorksheetCollection : IWorksheets, IEnumerable<IWorksheet>, IEnumerable
	{
		public int Count
		{
			get
			{
				IList<IWorksheet2> worksheets = this.workbook.WorkbookModel.Worksheets;
				if (this.IsUnfiltered())
				{
					return worksheets.Count;
				}
				// A filtered count walks the whole workbook list, so it costs one pass per call.
				return this.FilterSheets(worksheets).Count<IWorksheet2>();
			}
		}

		/// <summary>
		/// Builds a subset from names. On an already filtered collection, every name must belong to
		/// this subset, and every name must exist in the workbook. The first name becomes the sheet
		/// to activate.
		/// </summary>
		public IWorksheets this[string[] names]
		{
			get
			{
				if (names == null)
				{
					throw new ArgumentNullException();
				}
				if (names.Length == 0)
				{
					throw new ArgumentException(ResourceStrings.ExceptionSequenceEmpty2);
				}
				this.ValidateNames(names);
				// Duplicates differing only in case collapse here: {"Data","DATA"} yields a single
				// member.
				HashSet<string> hashSet = new HashSet<string>(names, StringComparer.OrdinalIgnoreCase);
				WorksheetCollection collection = new WorksheetCollection(this.workbook, hashSet, names[0]);
				collection.EnsureNamesExist();
				return collection;
			}
		}

		private void ValidateNames(string[] names)
		{
			if (this.IsUnfiltered())
			{
				return;
			}
			foreach (string item in names)
			{
				// Uses the set's own comparer, which is case-insensitive for sets built by the
				// name indexer.
				if (!this.sheetNames.Contains(item))
				{
					throw new ArgumentException(ResourceStrings.ExceptionWorksheetNotFound2 + item);
				}
			}
		}

		public IWorksheet this[int index]
		{
			get
			{
				return WorksheetCollection.GetWorksheet(this.GetSheetAt(index));
			}
		}

		public IWorksheet this[string name]
		{
			get
			{
				// Matches case-insensitively and only among this collection's members. A missing
				// name returns null rather than throwing.
				foreach (IWorksheet2 sheet in this.GetSheets())
				{
					if (WorksheetCollection.NamesEqual(name, sheet.GetName()))
					{
						return WorksheetCollection.GetWorksheet(sheet);
					}
				}
				return null;
			}
		}

		/// <summary>
		/// In a filtered view the index is a position within the subset. For a subset {B, D} over
		/// sheets [A, B, C, D], index 1 yields D. A negative or too-large index walks off the end
		/// and throws.
		/// </summary>
		private IWorksheet2 GetSheetAt(int index)
		{
			IList<IWorksheet2> worksheets = this.workbook.WorkbookModel.Worksheets;
			if (this.IsUnfiltered())
			{
				return worksheets[index];
			}
			int num = 0;
			foreach (IWorksheet2 result in this.GetSheets())
			{
				if (num == index)
				{
					return result;
				}
				num++;
			}
			throw new IndexOutOfRangeException();
		}

		/// <summary>
		/// A null or empty name set both mean the view covers every sheet.
		/// </summary>
		private bool IsUnfiltered()
		{
			return this.sheetNames == null || this.sheetNames.Count == 0;
		}

		private IEnumerable<IWorksheet2> GetSheets()
		{
			IList<IWorksheet2> worksheets = this.workbook.WorkbookModel.Worksheets;
			if (this.IsUnfiltered())
			{
				return worksheets;
			}
			return this.FilterSheets(worksheets);
		}

		/// <summary>
		/// Lazy iterator: it runs again on each enumeration, and results follow workbook order, not
		/// the order the names were given.
		/// </summary>
		private IEnumerable<IWorksheet2> FilterSheets(IList<IWorksheet2> worksheets)
		{
			for (int i = 0; i < worksheets.Count; i++)
			{
				IWorksheet2 sheet = worksheets[i];
				if (this.sheetNames.Contains(sheet.GetName()))
				{
					yield return sheet;
				}
			}
		}

		/// <summary>
		/// Caches the wrapper on the sheet so repeated lookups return the same object. A Loader
		/// that isn't an IWorksheet yields null.
		/// </summary>
		private static IWorksheet GetWorksheet(IWorksheet2 sheet)
		{
			if (sheet.Loader == null)
			{
				sheet.Loader = new Worksheet2(sheet);
			}
			return sheet.Loader as IWorksheet;
		}

		private static bool NamesEqual(string first, string second)
		{
			return string.Equals(first, second, StringComparison.OrdinalIgnoreCase);
		}

		public WorksheetCollection(Workbook workbook)
		{
			this.workbook = workbook;
		}

		public WorksheetCollection(Workbook workbook, HashSet<string> sheetNames, string activeName) : this(workbook)
		{
			this.sheetNames = sheetNames;
			this.activeName = activeName;
		}

		/// <summary>
		/// Checks each requested name against the workbook's current sheets, using a nested scan,
		/// and throws for the first name not found.
		/// </summary>
		private void EnsureNamesExist()
		{
			if (this.IsUnfiltered())
			{
				return;
			}
			IList<IWorksheet2> worksheets = this.workbook.WorkbookModel.Worksheets;
			foreach (string item in this.sheetNames)
			{
				bool flag = false;
				foreach (IWorksheet2 sheet in worksheets)
				{
					if (WorksheetCollection.NamesEqual(sheet.Name, item))
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					throw new ArgumentException(ResourceStrings.ExceptionWorksheetNotFound2 + item);
				}
			}
		}

		public IEnumerator<IWorksheet> GetEnumerator()
		{
			foreach (IWorksheet2 sheet in this.GetSheets())
			{
				yield return WorksheetCollection.GetWorksheet(sheet);
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// Unfiltered, this returns the sheet's own workbook index. Filtered, it returns the
		/// position within the subset, or -1 if absent. The cast throws for sheets not wrapped by
		/// Worksheet2.
		/// </summary>
		public int IndexOf(IWorksheet sheet)
		{
			if (this.IsUnfiltered())
			{
				return sheet.Index;
			}
			int num = 0;
			foreach (IWorksheet2 item in this.GetSheets())
			{
				if (item == ((Worksheet2)sheet).Core)
				{
					return num;
				}
				num++;
			}
			return -1;
		}

		public bool Contains(IWorksheet sheet)
		{
			IWorksheet2 item = ((Worksheet2)sheet).Core;
			return this.GetSheets().Contains(item);
		}

		public IWorksheet Add()
		{
			// -1 is passed as the position argument; the second argument is true only for
			// SheetType.Chart.
			return this.workbook.AddSheet(-1, false);
		}

		public IWorksheet Add(SheetType type)
		{
			return this.workbook.AddSheet(-1, type == SheetType.Chart);
		}

		public IWorksheet AddAfter(IWorksheet sheet)
		{
			return this.workbook.AddSheet(this.IndexOf(sheet) + 1, false);
		}

		public IWorksheet AddBefore(IWorksheet sheet)
		{
			return this.workbook.AddSheet(this.IndexOf(sheet), false);
		}

		/// <summary>
		/// An empty workbook clears the selection when replace is true. Otherwise names are
		/// validated first, and the active sheet changes only when the selection is replaced.
		/// </summary>
		public void Select(bool replace = true)
		{
			this.workbook.EnsureSelectedSheets();
			if (this.workbook.WorkbookModel.Worksheets.Count == 0)
			{
				this.workbook.SetSelectedSheetNames(replace, Array.Empty<string>());
				return;
			}
			this.EnsureNamesExist();
			IEnumerable<string> names;
			if (this.IsUnfiltered())
			{
				names = this.GetAllSheetNames();
			}
			else
			{
				names = this.sheetNames;
			}
			this.workbook.SetSelectedSheetNames(replace, names);
			if (replace)
			{
				this.ActivateSheet();
			}
		}

		private IEnumerable<string> GetAllSheetNames()
		{
			foreach (IWorksheet2 sheet in this.workbook.WorkbookModel.Worksheets)
			{
				yield return sheet.Name;
			}
		}

		/// <summary>
		/// Resolves the sheet to activate. It defaults to the first workbook sheet, or the first
		/// member of the set. If that name no longer resolves, it falls back to the workbook's
		/// first sheet.
		/// </summary>
		private void ActivateSheet()
		{
			if (this.workbook.Worksheets.Count == 0)
			{
				return;
			}
			if (this.activeName == null)
			{
				if (this.IsUnfiltered())
				{
					this.activeName = this.workbook.Worksheets[0].Name;
				}
				else
				{
					this.activeName = this.sheetNames.First<string>();
				}
			}
			IWorksheet worksheet = this.workbook.Worksheets[this.activeName];
			if (worksheet == null)
			{
				this.activeName = this.workbook.Worksheets[0].Name;
				worksheet = this.workbook.Worksheets[this.activeName];
			}
			this.workbook.ActiveSheet = worksheet;
		}

		public IWorksheets Copy(IWorkbook targetWorkbook = null)
		{
			// The snapshot keeps new copies out of the loop, which matters for an unfiltered view
			// where added sheets would otherwise join the enumeration.
			IWorksheet[] sheets = this.ToArray<IWorksheet>();
			string[] array = new string[sheets.Length];
			for (int i = 0; i < sheets.Length; i++)
			{
				IWorksheet worksheet = sheets[i].Copy(targetWorkbook);
				array[i] = worksheet.Name;
			}
			if (targetWorkbook != null)
			{
				return targetWorkbook.Worksheets[array];
			}
			return this.workbook.Worksheets[array];
		}

		public IWorksheets CopyAfter(IWorksheet sheet)
		{
			IWorksheet[] sheets = this.ToArray<IWorksheet>();
			string[] array = new string[sheets.Length];
			// Copying from last to first keeps the original order: for [X, Y] after S, Y lands
			// right after S, then X lands between S and Y.
			for (int i = sheets.Length - 1; i >= 0; i--)
			{
				IWorksheet worksheet = sheets[i].CopyAfter(sheet);
				array[i] = worksheet.Name;
			}
			return sheet.Workbook.Worksheets[array];
		}

		public IWorksheets CopyBefore(IWorksheet sheet)
		{
			IWorksheet[] sheets = this.ToArray<IWorksheet>();
			string[] array = new string[sheets.Length];
			for (int i = 0; i < sheets.Length; i++)
			{
				IWorksheet worksheet = sheets[i].CopyBefore(sheet);
				array[i] = worksheet.Name;
			}
			return sheet.Workbook.Worksheets[array];
		}

		public IWorksheets Move(IWorkbook targetWorkbook = null)
		{
			// With no target workbook and a view covering every sheet, nothing would change
			// position, so the same collection is returned.
			if (targetWorkbook == null && this.Count == this.workbook.Worksheets.Count)
			{
				return this;
			}
			string[] array = new string[this.Count];
			for (int i = 0; i < this.Count; i++)
			{
				array[i] = this[i].Name;
			}
			for (int j = 0; j < array.Length; j++)
			{
				IWorksheet worksheet = this[array[j]].Move(targetWorkbook);
				array[j] = worksheet.Name;
			}
			if (targetWorkbook != null)
			{
				return targetWorkbook.Worksheets[array];
			}
			return this.workbook.Worksheets[array];
		}

		public IWorksheets MoveAfter(IWorksheet sheet)
		{
			string[] array = new string[this.Count];
			for (int i = this.Count - 1; i >= 0; i--)
			{
				array[i] = this[i].Name;
			}
			// Moves run from last to first so each one lands right after the anchor, ahead of the
			// ones already moved.
			for (int j = array.Length - 1; j >= 0; j--)
			{
				IWorksheet worksheet = this[array[j]];
				// If the anchor belongs to this group, members still ahead of it are instead moved
				// before it in forward order, which keeps the group contiguous around the anchor.
				if (this.Contains(sheet) && worksheet.Index < sheet.Index)
				{
					for (int k = 0; k <= j; k++)
					{
						IWorksheet worksheet2 = this[array[k]].MoveBefore(sheet);
						array[k] = worksheet2.Name;
					}
					break;
				}
				IWorksheet worksheet3 = worksheet.MoveAfter(sheet);
				array[j] = worksheet3.Name;
			}
			return sheet.Workbook.Worksheets[array];
		}

		public IWorksheets MoveBefore(IWorksheet sheet)
		{
			string[] array = new string[this.Count];
			for (int i = 0; i < this.Count; i++)
			{
				array[i] = this[i].Name;
			}
			for (int j = 0; j < array.Length; j++)
			{
				IWorksheet worksheet = this[array[j]];
				// Mirror of MoveAfter: when the anchor is a member, members after it are moved
				// after it from last to first, then the loop ends.
				if (this.Contains(sheet) && worksheet.Index > sheet.Index)
				{
					for (int k = array.Length - 1; k >= j; k--)
					{
						IWorksheet worksheet2 = this[array[k]].MoveAfter(sheet);
						array[k] = worksheet2.Name;
					}
					break;
				}
				IWorksheet worksheet3 = worksheet.MoveBefore(sheet);
				array[j] = worksheet3.Name;
			}
			return sheet.Workbook.Worksheets[array];
		}

		private readonly Workbook workbook;

		/// <summary>
		/// Null for a view of the whole workbook.
		/// </summary>
		private readonly HashSet<string> sheetNames;

		/// <summary>
		/// Filled in lazily by ActivateSheet when no name was supplied.
		/// </summary>
		private string activeName;
	}
}
