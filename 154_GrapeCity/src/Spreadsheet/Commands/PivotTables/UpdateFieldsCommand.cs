using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormulaEngine;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.PivotTables.API;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
	using GrapeCity.Spreadsheet.PivotTables;
	/// <summary>
	/// Replaces the table's row, column, page and value fields with a new layout. If the new layout
	/// cannot be rendered, the old one is put back and the reason is returned.
	/// </summary>
	internal class UpdateFieldsCommand : PivotTableCommand
	{
		int[] _oldRowFields;
		int[] _oldColumnFields;
		List<PivotPageField> _listOldPageFields;
		List<PivotDataField> _listOldDataFields;
		List<PivotFilter> _valueFilters;
		DynamicArray<PivotField> _backupPivotFields;
		Tuple<int, PivotFieldOrientation>[] _pivotFields;
		Tuple<PivotDataField, string>[] _dataFields;

		internal UpdateFieldsCommand(IPivotTable pivotTable, Tuple<int, PivotFieldOrientation>[] pivotFields, Tuple<PivotDataField, string>[] dataFields)
			: base(pivotTable)
		{
			_pivotFields = pivotFields;
			_dataFields = dataFields;
		}

		/// <summary>
		/// Snapshots the whole layout, the value filters and a clone of every field, so undo and
		/// failure recovery can rebuild the table exactly.
		/// </summary>
		protected internal override void SaveUndoStateCore()
		{
			int[] rowFields;
			int[] columnFields;
			int rowCount;
			int columnCount;
			var pivotTable = PivotTable;
			var rowFieldIndexes = pivotTable.GetRowFieldIndexes();
			rowFields = rowFieldIndexes.Item1;
			rowCount = rowFieldIndexes.Item2;
			// Only the first rowCount entries are copied, because the returned array can be longer
			// than the number of fields in use.
			_oldRowFields = new int[rowCount];
			Array.Copy(rowFields, _oldRowFields, rowCount);
			var columnFieldIndexes = pivotTable.GetColumnFieldIndexes();
			columnFields = columnFieldIndexes.Item1;
			columnCount = columnFieldIndexes.Item2;
			_oldColumnFields = new int[columnCount];
			Array.Copy(columnFields, _oldColumnFields, columnCount);

			_oldRowFields = (int[])_oldRowFields.Clone();
			_oldColumnFields = (int[])_oldColumnFields.Clone();

			_listOldPageFields = new List<PivotPageField>();
			for (int i = 0, count = pivotTable.PageFieldCount; i < count; i++)
			{
				_listOldPageFields.Add(pivotTable.GetPageField(i));
			}

			_listOldDataFields = new List<PivotDataField>();
			for (int i = 0, count = pivotTable.DataFieldCount; i < count; i++)
			{
				_listOldDataFields.Add(pivotTable.GetDataField(i));
			}

			_valueFilters = new List<PivotFilter>();
			var filters = pivotTable.GetValueFilters();
			for (int i = 0, count = filters.Count; i < count; i++)
			{
				_valueFilters.Add(filters[i].Clone(PivotTable));
			}

			int fieldCount = pivotTable.FieldCount;
			_backupPivotFields = new DynamicArray<PivotField>(fieldCount);
			for (int i = 0; i < fieldCount; i++)
			{
				var srcPivotField = pivotTable.PivotFields[i];
				_backupPivotFields.Add(srcPivotField.CloneInternal(srcPivotField.CacheField));
			}
			base.SaveUndoStateCore();
		}

		public override CommandResult Undo(bool fireEvent = true)
		{
			RestoreOldFields();
			PivotTable.NotifyUI(false);
			OnStateChanged();
			return GetCommandResult(true);
		}

		/// <summary>
		/// Clears the table and adds fields back in their saved order. Field state is copied last,
		/// so settings changed by AddPageField or AddDataField are overwritten with the saved ones.
		/// </summary>
		void RestoreOldFields()
		{
			var pivotTable = PivotTable;

			pivotTable.ClearFields();
			((SpreadsheetPivotTable)(object)PivotTable).ClearEmptyPivotTable();

			for (int i = 0, count = _oldRowFields.Length; i < count; i++)
			{
				pivotTable.AddRowField(_oldRowFields[i]);
			}
			for (int i = 0, count = _oldColumnFields.Length; i < count; i++)
			{
				pivotTable.AddColumnField(_oldColumnFields[i]);
			}
			for (int i = 0, count = _listOldPageFields.Count; i < count; i++)
			{
				pivotTable.AddPageField(_listOldPageFields[i]);
			}
			for (int i = 0, count = _listOldDataFields.Count; i < count; i++)
			{
				pivotTable.AddDataField(_listOldDataFields[i]);
			}
			for (int i = 0, count = _valueFilters.Count; i < count; i++)
			{
				PivotFilter filter = _valueFilters[i];
				pivotTable.AddFilterCore(ref filter);
			}

			if (_backupPivotFields._size > 0)
			{
				for (int i = 0; i < _backupPivotFields._size; i++)
				{
					// This matches fields by position, which assumes the table has the same number
					// of fields as when the snapshot was taken.
					var pivotField = pivotTable.PivotFields[i];
					_backupPivotFields._innerArray[i].CopyTo(pivotField);
				}
			}
		}

		private List<PivotFilter> GetFilters(PivotTable pivotTable)
		{
			var innerFilters = pivotTable.Filters;
			List<PivotFilter> copy = new List<PivotFilter>();
			for (int i = 0, count = innerFilters._size; i < count; i++)
			{
				PivotFilter filter = innerFilters._innerArray[i];
				copy.Add(filter.Clone(pivotTable));
			}

			return copy;
		}

		protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
		{
			// Maps each field index to its selected item so the page selection survives the
			// rebuild. Two page fields with the same field index would make Add throw.
			var hiddenItems = new Dictionary<int, int>();
			var pivotTable = PivotTable;

			((SpreadsheetPivotTable)(object)pivotTable).ClearEmptyPivotTable();
			for (int i = 0, count = pivotTable.PageFieldCount; i < count; i++)
			{
				PivotPageField pageField = pivotTable.GetPageField(i);
				hiddenItems.Add(pageField.Field, pageField._itemIndex);
			}

			// DataField.Position必须在Filters缓存之前确定
			int dataFieldCount = pivotTable.DataFieldCount;
			// positionMap[old position] gives the new index of that value field, or -1 if it was
			// dropped. For example, with three old value fields where only position 2 is kept as
			// the first new one, the map is [-1,-1,0].
			var positionMap = new int[dataFieldCount];
			for (int i = 0; i < dataFieldCount; i++)
			{
				positionMap[i] = -1;
			}
			for (int i = 0, count = _dataFields.Length; i < count; i++)
			{
				int position = _dataFields[i].Item1.Position;
				if (position >= 0)
				{
					positionMap[position] = i;
				}
			}
			// This runs from the highest index down, so removing filters and sorts for one
			// position does not shift the positions still to be checked.
			for (int i = dataFieldCount - 1; i >= 0; i--)
			{
				if (positionMap[i] < 0)
				{
					pivotTable.RemoveValueFilters(i);
					pivotTable.RemoveSortValues(i);
				}
			}

			// Filters are copied only after the dropped value fields' filters are removed, so the
			// copy holds only filters that are still valid. ClearFields below would otherwise lose
			// them.
			var vaueFilters = GetFilters(pivotTable);

			var depFieldSortTypes = new Dictionary<int, Tuple<FieldSortType, PivotArea>>();
			for (int i = 0; i < pivotTable.FieldCount; i++)
			{
				var pivotField = pivotTable.GetFieldCore(i);
				if (pivotField.SortType != FieldSortType.None)
				{
					var scope = pivotField.AutoSortScope;
					if (scope != null)
					{
						depFieldSortTypes.Add(pivotField.FieldIndex, Tuple.Create(pivotField.SortType, scope.Clone()));
					}
				}
			}

			pivotTable.ClearFields();
			for (int i = 0, count = _pivotFields.Length; i < count; i++)
			{
				int fieldIndex = _pivotFields[i].Item1;
				PivotFieldOrientation orientation = _pivotFields[i].Item2;
				switch (orientation)
				{
					case PivotFieldOrientation.Row:
						pivotTable.AddRowField(fieldIndex);
						break;
					case PivotFieldOrientation.Column:
						pivotTable.AddColumnField(fieldIndex);
						break;
					case PivotFieldOrientation.Page:
						// A field that was not a page field before gets multiple selection when it
						// already has hidden items, so its existing filter is kept and not cut
						// down to one item.
						var pageField = new PivotPageField(fieldIndex);
						if (hiddenItems.TryGetValue(fieldIndex, out int itemIndex))
						{
							pageField._itemIndex = itemIndex;
						}
						else
						{
							var pivotField = pivotTable.GetFieldCore(fieldIndex);
							if (!pivotField.MultipleItemSelectionAllowed && pivotField.ContainsHiddenItem())
							{
								pivotField.MultipleItemSelectionAllowed = true;
							}
						}
						pivotTable.AddPageField(pageField);
						break;
				}
			}
			for (int i = 0, count = _dataFields.Length; i < count; i++)
			{
				PivotDataField dataField = _dataFields[i].Item1;
				pivotTable.AddDataField(dataField);
				if (!string.IsNullOrEmpty(_dataFields[i].Item2))
				{
					new PivotDataFieldImpl(dataField, pivotTable).SetNumberFormat(_dataFields[i].Item2);
				}
			}
			foreach (var fieldInfo in depFieldSortTypes)
			{
				PivotField pivotField = pivotTable.GetFieldCore(fieldInfo.Key);
				// Sorting is restored only on fields that are still rows or columns, and its
				// value-field index is remapped through positionMap.
				if ((pivotField.Orientation == PivotFieldOrientation.Column || pivotField.Orientation == PivotFieldOrientation.Row))
				{
					pivotField.SortType = fieldInfo.Value.Item1;
					pivotField.AutoSortScope = fieldInfo.Value.Item2;
					pivotField.UpdateSortDataFieldIndex(positionMap);
				}
			}

			pivotTable.ReplaceFilters(vaueFilters.ToArray());
			string err;
			// If rendering fails, the old layout is restored and redrawn. A general localized
			// message is used when no reason is given.
			if (!pivotTable.NotifyUI(out err, false))
			{
				RestoreOldFields();
				pivotTable.NotifyUI(false);
				commandResult = CommandResult.Failed;
				commandResult._customData = err ?? Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange");
				return;
			}
			else
			{
				OnStateChanged();
			}

			commandResult = GetCommandResult(false);
		}

		public override string ToString()
		{
			return Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.Pivot");
		}
	}
}
