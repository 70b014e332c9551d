using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.OfficeOpenXml.Excel;

namespace Infragistics.Documents.Excel.Sorting
{
	/// <summary>Something a sort condition is kept for, such as a column of the sorted region.</summary>
	public interface ISortable
	{
	}

	/// <summary>How text in East Asian scripts is ordered, besides the default order.</summary>
	public enum SortMethod
	{
		Default,
		Stroke,
		PinYin,
	}

	/// <summary>The order a sort puts values in.</summary>
	public enum SortDirection
	{
		Ascending,
		Descending,
	}

	/// <summary>
	/// How the values of one column (or row) of a sorted region are ordered. Values are ordered
	/// as Excel orders them: numbers, then text (without case), then booleans, then errors;
	/// empty cells come last either way.
	/// </summary>
	public abstract class SortCondition
	{
		private readonly SortDirection _sortDirection;

		internal SortCondition(SortDirection sortDirection)
		{
			_sortDirection = sortDirection;
		}

		public SortDirection SortDirection { get { return _sortDirection; } }

		internal abstract SortCondition Clone();

		/// <summary>What the condition sorts a cell by, as a file names it: its value unless overridden.</summary>
		internal virtual ST_SortBy SortByValue { get { return ST_SortBy.value; } }

		/// <summary>What the condition compares of a cell: its value unless overridden.</summary>
		internal virtual object GetSortValue(Worksheet worksheet, WorksheetRow row, int rowIndex, short columnIndex)
		{
			return row != null ? row.GetCellValue(columnIndex) : null;
		}

		/// <summary>Compares the values of two cells for the sort.</summary>
		internal virtual int CompareValues(Workbook workbook, CultureInfo culture, bool caseSensitive, object x, object y)
		{
			bool xEmpty = x == null || (x as string) == string.Empty;
			bool yEmpty = y == null || (y as string) == string.Empty;
			if (xEmpty || yEmpty)
				return xEmpty == yEmpty ? 0 : xEmpty ? 1 : -1;

			int result;
			int rankX = GetRank(workbook, x), rankY = GetRank(workbook, y);
			if (rankX != rankY)
			{
				result = rankX.CompareTo(rankY);
			}
			else if (rankX == 0)
			{
				double a, b;
				Utilities.TryGetNumericValue(workbook, x, out a);
				Utilities.TryGetNumericValue(workbook, y, out b);
				result = a.CompareTo(b);
			}
			else if (rankX == 2)
			{
				result = ((bool)x).CompareTo((bool)y);
			}
			else
			{
				result = string.Compare(x.ToString(), y.ToString(), culture, caseSensitive ? CompareOptions.None : CompareOptions.IgnoreCase);
			}

			return _sortDirection == SortDirection.Descending ? -result : result;
		}

		private static int GetRank(Workbook workbook, object value)
		{
			double number;
			if (value is bool)
				return 2;
			if (value is ErrorValue)
				return 3;
			if (Utilities.TryGetNumericValue(workbook, value, out number))
				return 0;
			return 1;
		}
	}

	/// <summary>The sort conditions of a sort by the item they sort on, in the order they apply.</summary>
	public class SortConditionCollection<T> : IEnumerable<KeyValuePair<T, SortCondition>> where T : ISortable
	{
		private readonly SortSettings<T> _owner;
		private readonly List<KeyValuePair<T, SortCondition>> _conditions = new List<KeyValuePair<T, SortCondition>>();

		internal SortConditionCollection(SortSettings<T> owner)
		{
			_owner = owner;
		}

		public int Count { get { return _conditions.Count; } }

		/// <summary>Sorts on the item by the condition, after the conditions there are; a condition the item had is replaced.</summary>
		public void Add(T sortableItem, SortCondition sortCondition)
		{
			this.Add(sortableItem, sortCondition, true);
		}

		internal void Add(T sortableItem, SortCondition sortCondition, bool notifyOwner)
		{
			if (sortCondition == null)
				throw new ArgumentNullException("sortCondition");

			_owner.ValidateItem(sortableItem);

			int index = this.IndexOf(sortableItem);
			if (index >= 0)
				_conditions[index] = new KeyValuePair<T, SortCondition>(sortableItem, sortCondition);
			else
				_conditions.Add(new KeyValuePair<T, SortCondition>(sortableItem, sortCondition));

			if (notifyOwner)
				_owner.OnSortSettingsModified();
		}

		internal void AddRange(IEnumerable<KeyValuePair<T, SortCondition>> conditions)
		{
			foreach (KeyValuePair<T, SortCondition> condition in conditions)
				this.Add(condition.Key, condition.Value, false);

			_owner.OnSortSettingsModified();
		}

		public bool Remove(T sortableItem)
		{
			if (this.RemoveNoUndo(sortableItem) == false)
				return false;

			_owner.OnSortSettingsModified();
			return true;
		}

		internal bool RemoveNoUndo(T sortableItem)
		{
			int index = this.IndexOf(sortableItem);
			if (index < 0)
				return false;

			_conditions.RemoveAt(index);
			return true;
		}

		public void Clear()
		{
			if (_conditions.Count == 0)
				return;

			this.ClearNoUndo();
			_owner.OnSortSettingsModified();
		}

		internal void ClearNoUndo()
		{
			_conditions.Clear();
		}

		private int IndexOf(T sortableItem)
		{
			for (int i = 0; i < _conditions.Count; i++)
			{
				if (object.Equals(_conditions[i].Key, sortableItem))
					return i;
			}
			return -1;
		}

		public IEnumerator<KeyValuePair<T, SortCondition>> GetEnumerator()
		{
			return _conditions.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	/// <summary>
	/// The sort of a region: the conditions by the items (such as columns) they sort on. The
	/// owner gives the region; a change of the conditions sorts it again.
	/// </summary>
	public class SortSettings<T> where T : ISortable
	{
		private readonly ISortSettingsOwner _owner;
		private readonly Action<T> _validateItem;
		private readonly SortConditionCollection<T> _sortConditions;

		internal SortSettings(ISortSettingsOwner owner, Action<T> validateItem)
		{
			_owner = owner;
			_validateItem = validateItem;
			_sortConditions = new SortConditionCollection<T>(this);
		}

		internal ISortSettingsOwner Owner { get { return _owner; } }

		public SortConditionCollection<T> SortConditions { get { return _sortConditions; } }

		/// <summary>Whether text of another case sorts apart (lower case first, as the culture orders it).</summary>
		public bool CaseSensitive { get; set; }

		/// <summary>How East Asian text is ordered.</summary>
		public SortMethod SortMethod { get; set; }

		internal bool HasAlternateSortMethod { get { return this.SortMethod != SortMethod.Default; } }

		/// <summary>True where the sort has a condition or a setting that is not the default.</summary>
		internal bool HasData { get { return _sortConditions.Count > 0 || this.CaseSensitive || this.HasAlternateSortMethod; } }

		internal virtual WorksheetSortType SortTypeInternal { get { return WorksheetSortType.Rows; } }

		internal void ValidateItem(T item)
		{
			if (_validateItem != null)
				_validateItem(item);
		}

		internal virtual void OnSortSettingsModified()
		{
			_owner.OnSortSettingsModified();
		}

		/// <summary>Takes the settings of another sort; its conditions are copied by the caller.</summary>
		internal void InitializeFrom(SortSettings<T> source)
		{
			_sortConditions.ClearNoUndo();
		}

		internal object OnTransactionalChangeBegin(ExcelChangeAction changeType)
		{
			WorksheetRegion region = _owner.SortRegion;
			Worksheet worksheet = region != null ? region.Worksheet : _owner as Worksheet;
			return worksheet != null ? worksheet.OnTransactionalChangeBegin(changeType) : null;
		}

		internal void OnTransactionalChangeEnd(object beginReturnValue)
		{
			WorksheetRegion region = _owner.SortRegion;
			Worksheet worksheet = region != null ? region.Worksheet : _owner as Worksheet;
			if (worksheet != null)
				worksheet.OnTransactionalChangeEnd(beginReturnValue);
		}

		/// <summary>
		/// Puts the rows (or columns) of the owner's region in the order of the conditions, the
		/// first condition first; rows that compare equal keep their order.
		/// </summary>
		internal void ReapplySortConditionsToCells()
		{
			WorksheetRegion region = _owner.SortRegion;
			if (region == null || region.Worksheet == null || _sortConditions.Count == 0)
				return;

			Worksheet worksheet = region.Worksheet;
			Workbook workbook = worksheet.Workbook;
			CultureInfo culture = _owner.Culture ?? CultureInfo.CurrentCulture;
			bool sortRows = this.SortTypeInternal == WorksheetSortType.Rows;
			int count = sortRows ? region.Height : region.Width;

			List<int> order = new List<int>();
			for (int i = 0; i < count; i++)
				order.Add(i);

			Comparison<int> comparison = delegate(int a, int b)
			{
				foreach (KeyValuePair<T, SortCondition> condition in _sortConditions)
				{
					int offset = GetIndex(condition.Key);
					object x = GetValue(condition.Value, worksheet, region, sortRows, a, offset);
					object y = GetValue(condition.Value, worksheet, region, sortRows, b, offset);
					int result = condition.Value.CompareValues(workbook, culture, this.CaseSensitive, x, y);
					if (result != 0)
						return result;
				}
				return a.CompareTo(b);
			};
			order.Sort(comparison);

			bool isSorted = true;
			for (int i = 0; i < count; i++)
				isSorted &= order[i] == i;
			if (isSorted)
				return;

			this.MoveLines(worksheet, region, sortRows, order);
			if (workbook != null)
				workbook.CalcEngine.DirtyAllFormulas();
		}

		private static int GetIndex(T item)
		{
			RelativeIndex relativeIndex = item as RelativeIndex;
			if (relativeIndex != null)
				return relativeIndex.Index;

			WorksheetTableColumn column = item as WorksheetTableColumn;
			return column != null ? column.Index : 0;
		}

		private static object GetValue(SortCondition condition, Worksheet worksheet, WorksheetRegion region, bool sortRows, int line, int offset)
		{
			int rowIndex = sortRows ? region.FirstRow + line : region.FirstRow + offset;
			int columnIndex = sortRows ? region.FirstColumn + offset : region.FirstColumn + line;
			WorksheetRow row = worksheet.Rows.GetIfCreated(rowIndex);
			return condition.GetSortValue(worksheet, row, rowIndex, (short)columnIndex);
		}

		// Takes the cells of each line out, then puts them back at their sorted places.
		private void MoveLines(Worksheet worksheet, WorksheetRegion region, bool sortRows, List<int> order)
		{
			int count = order.Count;
			int span = sortRows ? region.Width : region.Height;
			WorksheetRow.CellData[,] cells = new WorksheetRow.CellData[count, span];

			for (int line = 0; line < count; line++)
			{
				for (int i = 0; i < span; i++)
				{
					int rowIndex = sortRows ? region.FirstRow + line : region.FirstRow + i;
					short columnIndex = (short)(sortRows ? region.FirstColumn + i : region.FirstColumn + line);
					WorksheetRow row = worksheet.Rows.GetIfCreated(rowIndex);
					cells[line, i] = row != null ? row.TakeCell(columnIndex) : null;
				}
			}

			for (int target = 0; target < count; target++)
			{
				int source = order[target];
				for (int i = 0; i < span; i++)
				{
					WorksheetRow.CellData cell = cells[source, i];
					if (cell == null)
						continue;

					int rowIndex = sortRows ? region.FirstRow + target : region.FirstRow + i;
					short columnIndex = (short)(sortRows ? region.FirstColumn + i : region.FirstColumn + target);
					worksheet.Rows[rowIndex].PutCell(columnIndex, cell);
				}
			}
		}
	}
}
