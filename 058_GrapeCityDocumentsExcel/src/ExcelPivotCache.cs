/*
 * Exposes the internal pivot-table models through the public pivot interfaces. PivotFieldAdapter
 * wraps one PivotField2, plus the DataFieldModel it is bound to, both taken from a PivotFieldInfo,
 * and turns property reads and writes into model changes. Many setters then call Recalculate,
 * GetDescendants or RefreshTablesForCache so the table is rebuilt. PivotItemCollection gives a
 * filtered view over a field's PivotItem3 list and stores one PivotItemAdapter in each item's
 * Value on first access. PivotLineCollection and PivotLine read row or column lines by position
 * from the table's Data on every call.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Resources;
using str = System.String;
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Data-only members (BaseField, BaseItem, Calculation and the Function getter) throw
	/// NotSupportedException while currentDataField is null. The model can be null for unbound
	/// field info, and the Name, Orientation and Position branches check for that case.
	/// </summary>
	class PivotFieldAdapter: IPivotField
	{
		private const str PreviousItemName = "(previous)";
		private const str NextItemName = "(next)";
		/// <summary>
		/// These are stored in BaseItem in place of an item index to mean the two names above. The
		/// BaseItem getter and setter check for them before any ItemCollection lookup, so they are
		/// never used as an index.
		/// </summary>
		private const int PreviousItemIndex = 1048828;
		private const int NextItemIndex = 1048829;

		private readonly PivotField2 model;
		/// <summary>
		/// Replaced after every Orientation change: FindDataField supplies it for a data
		/// orientation, and it becomes null otherwise.
		/// </summary>
		private DataFieldModel currentDataField;
		/// <summary>
		/// Chooses which object Name and the NumberFormat getter use. Orientation and
		/// ConvertToDataField set it together with currentDataField.
		/// </summary>
		private bool isDataField;
		/// <summary>
		/// Created on first use and kept; calculatedItems is replaced on each CalculatedItems()
		/// call.
		/// </summary>
		private PivotItemCollection pivotItems;
		private CalculatedItems calculatedItems;
		private readonly PivotFieldInfo fieldInfo;

		public PivotFieldAdapter(PivotFieldInfo info, bool dataField)
		{
			fieldInfo = info;
			model = info.Field;
			currentDataField = info.Item;
			isDataField = dataField;
		}

		public PivotField2 Model { get { return model; } }

		public bool AllItemsVisible
		{
			get { return Model.Items.Count == 0; }
		}

		public str AutoSortField
		{
			get
			{
				// A null DataField means the field sorts by its own labels, which is what AutoSort
				// sets when no data field is named.
				if (Model.DataField == null) return null;
				return Model.DataField.Name;
			}
		}

		public SortOrder? AutoSortOrder
		{
			get
			{
				// AutoSort(null) stores Manual, so reading back after that call gives null.
				if (Model.SortMode == PivotItemSortOrder.Manual) return null;
				return Model.SortMode == PivotItemSortOrder.Ascending ? SortOrder.Ascending : SortOrder.Descending;
			}
		}

		public str BaseField
		{
			get
			{
				if (currentDataField == null) throw new NotSupportedException(ResourceStrings.ExceptionPivotDataOnly2);
				// BaseField holds an index into PivotFields; the getter turns it back into that
				// field's CustomName.
				return Model.PivotTable.PivotFields[currentDataField.BaseField].CustomName;
			}
			set
			{
				if (currentDataField == null) throw new NotSupportedException(ResourceStrings.ExceptionPivotDataOnly2);
				if (!IsBaseFieldSupported()) throw new NotSupportedException(Calculation + ResourceStrings.ShowValueAsNotSupportSetBaseField2);

				// The setter finds the first field whose CustomName equals value exactly. With
				// fields [A, B, C], setting "B" stores 1. An empty item list is rebuilt so that
				// BaseItem can later look up captions. If no field matches, the loop ends with i
				// equal to Count and the setter throws.
				int i = 0;
				for (; i < Model.PivotTable.PivotFields.Count; i++)
				{
					var fldx = Model.PivotTable.PivotFields[i];
					if (fldx.CustomName == value)
					{
						if (fldx.ItemCollection.Count == 0)
							fldx.RebuildItems();
						currentDataField.BaseField = i;
						break;
					}
				}

				if (i == Model.PivotTable.PivotFields.Count) throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Other calculations, such as PercentOfTotal, make the BaseField setter throw, with the
		/// calculation name at the start of the message.
		/// </summary>
		private bool IsBaseFieldSupported()
		{
			switch (Calculation)
			{
				case PivotFieldCalculation.DifferenceFrom:
				case PivotFieldCalculation.NoAdditionalCalculation:
				case PivotFieldCalculation.PercentDifferenceFrom:
				case PivotFieldCalculation.PercentOf:
				case PivotFieldCalculation.PercentOfParent:
				case PivotFieldCalculation.PercentRunningTotal:
				case PivotFieldCalculation.RankAscending:
				case PivotFieldCalculation.RankDecending:
				case PivotFieldCalculation.RunningTotal:
					return true;
				default:
					return false;
			}
		}
		/// <summary>
		/// This is a smaller set than IsBaseFieldSupported, so some calculations accept a base
		/// field but not a base item.
		/// </summary>
		private bool IsBaseItemSupported()
		{
			switch (Calculation)
			{
				case PivotFieldCalculation.DifferenceFrom:
				case PivotFieldCalculation.PercentDifferenceFrom:
				case PivotFieldCalculation.PercentOf:
					return true;
				default:
					return false;
			}
		}

		public str BaseItem
		{
			get
			{
				if (currentDataField == null) throw new NotSupportedException(ResourceStrings.ExceptionPivotDataOnly2);
				// The sentinels are checked before the lookup because their values are not indexes
				// into the base field's items.
				if (currentDataField.BaseItem == PreviousItemIndex)
					return PreviousItemName;
				else if (currentDataField.BaseItem == NextItemIndex)
					return NextItemName;

				return Model.PivotTable.PivotFields[currentDataField.BaseField].ItemCollection[currentDataField.BaseItem].Caption;
			}
			set
			{
				if (currentDataField == null) throw new NotSupportedException(ResourceStrings.ExceptionPivotDataOnly2);
				if (!IsBaseItemSupported()) throw new NotSupportedException(Calculation + ResourceStrings.ShowValueAsNotSupportSetBaseItem2);

				// Any other name is matched against item captions of the field at the current
				// BaseField, so set BaseField first. If no caption matches, NotSupportedException
				// is thrown.
				if (value == PreviousItemName)
				{
					currentDataField.BaseItem = PreviousItemIndex;
					return;
				}
				else if (value == NextItemName)
				{
					currentDataField.BaseItem = NextItemIndex;
					return;
				}

				var fld = Model.PivotTable.PivotFields[currentDataField.BaseField];
				int i = 0;
				for (; i < fld.ItemCollection.Count; i++)
				{
					if (fld.ItemCollection[i].Caption == value)
					{
						currentDataField.BaseItem = i;
						break;
					}
				}
				if (i == fld.ItemCollection.Count) throw new NotSupportedException();
			}
		}

		public PivotFieldCalculation Calculation
		{
			get
			{
				if (currentDataField == null) throw new NotSupportedException(ResourceStrings.ExceptionPivotDataOnly2);
				return currentDataField.ShowDataAs;
			}
			set
			{
				if (currentDataField == null) throw new NotSupportedException(ResourceStrings.ExceptionPivotDataOnly2);
				currentDataField.ShowDataAs = value;
				// Setting Calculation always replaces the data field's number format and
				// recalculates. A NumberFormat set earlier is therefore overwritten.
				UpdateNumberFormat(value);
			}
		}

		/// <summary>
		/// Percentage calculations get the workbook's id for "0.00%", all others get id 0.
		/// Recalculate then runs in every case.
		/// </summary>
		private void UpdateNumberFormat(PivotFieldCalculation calculation)
		{
			switch (calculation)
			{
				case PivotFieldCalculation.PercentDifferenceFrom:
				case PivotFieldCalculation.PercentOf:
				case PivotFieldCalculation.PercentOfColumn:
				case PivotFieldCalculation.PercentOfParent:
				case PivotFieldCalculation.PercentOfParentColumn:
				case PivotFieldCalculation.PercentOfParentRow:
				case PivotFieldCalculation.PercentOfRow:
				case PivotFieldCalculation.PercentOfTotal:
				case PivotFieldCalculation.PercentRunningTotal:
					int numFormatIdx = ((IWorksheetRange) Model.PivotTable.Sheet.CellValues).Formats.GetNumberFormatId("0.00%");
					currentDataField.NumberFormatId = numFormatIdx;
					break;
				default:
					currentDataField.NumberFormatId = 0;
					break;
			}
			Model.PivotTable.Recalculate();
		}
		public int CurrentPage
		{
			get { return Model.PageSelection; }
			set { Model.PageSelection = value; }
		}
		public bool DragToColumn
		{
			get { return Model.CanMoveToCols; }
			set { Model.CanMoveToCols = value; }
		}
		public bool DragToData
		{
			get { return Model.CanMoveToValues; }
			set { Model.CanMoveToValues = value; }
		}
		public bool DragToHide
		{
			get { return Model.CanHide; }
			set { Model.CanHide = value; }
		}
		public bool DragToPage
		{
			get { return Model.CanMoveToPage; }
			set { Model.CanMoveToPage = value; }
		}
		public bool DragToRow
		{
			get { return Model.CanMoveToRows; }
			set { Model.CanMoveToRows = value; }
		}
		public bool EnableMultiplePageItems
		{
			// Kept in the IsStale flag. The setter does nothing unless the field sits on the page
			// axis, or when the value is unchanged.
			get { return Model.IsStale; }
			set
			{
				if (model.Axis != PivotFieldAxis.AxisPage) return;
				if (model.IsStale == value) return;
				Model.IsStale = value;
			}
		}
		public ConsolidationFunction Function
		{
			get
			{
				if (currentDataField == null) throw new NotSupportedException();
				return currentDataField.Function;
			}
			set
			{
				// Without a data field, the function goes to the field's SummaryFunction, which
				// the getter never reads.
				if (currentDataField != null)
					currentDataField.Function = value;
				else
					Model.SummaryFunction = value;
			}
		}
		public bool LayoutBlankLine
		{
			get { return Model.ShowEmptyRows; }
			set { Model.ShowEmptyRows = value; }
		}
		public bool LayoutCompactRow
		{
			// Kept in ShowTotalsRow.
			get { return Model.ShowTotalsRow; }
			set { Model.ShowTotalsRow = value; }
		}
		public LayoutFormType LayoutForm
		{
			get { return Model.ColumnTotalsEnabled ? LayoutFormType.Outline : LayoutFormType.Tabular; }
			// ColumnTotalsEnabled true means Outline. Any value other than Outline is stored as
			// false and reads back as Tabular.
			set { Model.ColumnTotalsEnabled = value == LayoutFormType.Outline; }
		}
		public SubtotalLocationType LayoutSubtotalLocation
		{
			// Kept in the AutoRefresh flag: Top is stored as true, and every other value as false,
			// which reads back as Bottom.
			get { return Model.AutoRefresh ? SubtotalLocationType.Top : SubtotalLocationType.Bottom; }
			set
			{
				if (value == SubtotalLocationType.Top)
					Model.AutoRefresh = true;
				else
					Model.AutoRefresh = false;
			}
		}
		public str Name
		{
			get
			{
				// The name comes from the data field when this is a data field. With no model it
				// is the fixed "Values" label; otherwise it is the field's CustomName.
				if (isDataField)
					return currentDataField.Name;
				else if (model == null)
					return "Values";
				else
					return Model.CustomName;
			}
			set
			{
				if (isDataField)
					currentDataField.Name = value;
				else
					Model.CustomName = value;
			}
		}
		public PivotFieldOrientation Orientation
		{
			get
			{
				// A data field wins first, then unbound info. For bound fields, axes other than
				// page, row and column, including AxisValues, report Hidden.
				if (isDataField)
					return PivotFieldOrientation.DataField;
				else if (model == null && fieldInfo.IsUnbound)
					return fieldInfo.Orientation;

				switch (Model.Axis)
				{
					case PivotFieldAxis.AxisPage: return PivotFieldOrientation.PageField;
					case PivotFieldAxis.AxisRow: return PivotFieldOrientation.RowField;
					case PivotFieldAxis.AxisCol: return PivotFieldOrientation.ColumnField;
				}
				return PivotFieldOrientation.Hidden;
			}
			set
			{
				// Setting the current orientation does nothing. Calculated fields may only become
				// data or hidden fields. Unbound fields only move their totals to rows, columns or
				// hidden; page or data throws InvalidOperationException.
				if (Orientation == value) return;
				if (model != null && model.IsCalculated && value != PivotFieldOrientation.DataField && value != PivotFieldOrientation.Hidden)
					throw new ArgumentException(ResourceStrings.ExceptionCalculatedFieldOrientation2);
				else if (model == null && fieldInfo.IsUnbound)
				{
					switch (value)
					{
						case PivotFieldOrientation.RowField:
							fieldInfo.CacheField.MoveTotals(PivotFieldAxis.AxisRow);
							return;
						case PivotFieldOrientation.ColumnField:
							fieldInfo.CacheField.MoveTotals(PivotFieldAxis.AxisCol);
							return;
						case PivotFieldOrientation.Hidden:
							fieldInfo.CacheField.MoveTotals(PivotFieldAxis.Hidden);
							return;
					}
					throw new InvalidOperationException();
				}

				// The old axis is captured before Model.Axis changes; while a data field is
				// wrapped, the raw value 4 is passed instead. Moving into or out of the data
				// orientation resets the field format, so NumberFormat then reads "General".
				PivotFieldAxis oldValue = (PivotFieldAxis)(currentDataField == null ? (int)Model.Axis : 4);
				if (value == PivotFieldOrientation.DataField || Orientation == PivotFieldOrientation.DataField)
					Model.NumberFormatId = -1;

				switch (value)
				{
					case PivotFieldOrientation.Hidden:
						isDataField = false;
						Model.Axis = PivotFieldAxis.Hidden;
						break;
					case PivotFieldOrientation.RowField:
						isDataField = false;
						Model.Axis = PivotFieldAxis.AxisRow;
						break;
					case PivotFieldOrientation.ColumnField:
						isDataField = false;
						Model.Axis = PivotFieldAxis.AxisCol;
						break;
					case PivotFieldOrientation.PageField:
						isDataField = false;
						Model.Axis = PivotFieldAxis.AxisPage;
						break;
					case PivotFieldOrientation.DataField:
						isDataField = true;
						Model.IsDataField = true;
						Model.Axis = PivotFieldAxis.AxisValues;
						break;
				}

				// SetFieldAxis gets the position of the current data field in DataFields, the old
				// axis and the new data and hidden flags. After a move out of data,
				// currentDataField is null, so data-only members throw from then on.
				Model.PivotTable.SetFieldAxis(Model.FieldIndex, Model.PivotTable.DataFields.IndexOf(currentDataField), oldValue, isDataField, value == PivotFieldOrientation.Hidden);
				if (isDataField)
					currentDataField = FindDataField();
				else
					currentDataField = null;
			}
		}
		/// <summary>
		/// Scans from the end, so the entry added last for this field wins. If the field was added
		/// twice as a data field, the second entry is returned; null means none.
		/// </summary>
		private DataFieldModel FindDataField()
		{
			int fldIdx = Model.FieldIndex;
			var dataFields = Model.PivotTable.DataFields;
			for (int i = dataFields.Count - 1; i >= 0; i--)
			{
				var dataField = dataFields[i];
				if (dataField.FieldIndex == fldIdx)
					return dataField;
			}
			return null;
		}

		public int Position
		{
			get
			{
				// For unbound fields, the position is the index of -2 in RowAxisFields (the column
				// fields) for column fields and in ColAxisFields otherwise. The result is -1 if -2
				// is absent.
				if (model == null && fieldInfo.IsUnbound)
				{
					if (fieldInfo.Orientation == PivotFieldOrientation.ColumnField)
						return fieldInfo.CacheField.RowAxisFields.IndexOf(-2);
					else
						return fieldInfo.CacheField.ColAxisFields.IndexOf(-2);
				}
				else
					return Model.ItemPosition;
			}
			// For unbound fields, value must be below the list count before -2 is removed. For
			// example, [5, -2, 7] set to 2 becomes [5, 7] after removal; 2 is not below 2, so -2
			// is appended, giving [5, 7, -2]. GetDescendants then rebuilds the layout.
			set
			{
				if (model == null && fieldInfo.IsUnbound)
				{
					if (fieldInfo.Orientation == PivotFieldOrientation.ColumnField)
					{
						if (value >= 0 && value < fieldInfo.CacheField.RowAxisFields.Count)
						{
							fieldInfo.CacheField.RowAxisFields.Remove(-2);
							if (value < fieldInfo.CacheField.RowAxisFields.Count)
								fieldInfo.CacheField.RowAxisFields.Insert(value, -2);
							else
								fieldInfo.CacheField.RowAxisFields.Add(-2);
							fieldInfo.CacheField.GetDescendants();
						}
						else
							throw new IndexOutOfRangeException();
					}
					else
					{
						if (value >= 0 && value < fieldInfo.CacheField.ColAxisFields.Count)
						{
							fieldInfo.CacheField.ColAxisFields.Remove(-2);
							if (value < fieldInfo.CacheField.ColAxisFields.Count)
								fieldInfo.CacheField.ColAxisFields.Insert(value, -2);
							else
								fieldInfo.CacheField.ColAxisFields.Add(-2);
							fieldInfo.CacheField.GetDescendants();
						}
						else
							throw new IndexOutOfRangeException();
					}
					return;
				}

				// Bound fields just store the value, with no range check here.
				Model.ItemPosition = value;
			}
		}
		public bool RepeatLabels
		{
			get { return Model.ShowSubtotalsInline; }
			set { Model.ShowSubtotalsInline = value; }
		}

		/// <summary>
		/// The new entry gets a unique name from MakeUniqueName and is appended last. That is why
		/// FindDataField, which scans from the end, returns this entry at the end.
		/// </summary>
		internal void ConvertToDataField()
		{
			Model.NumberFormatId = -1;
			Model.IsDataField = true;
			isDataField = true;

			var newDataField = new DataFieldModel(Model.PivotTable) { FieldIndex = Model.FieldIndex };
			newDataField.Name = Model.PivotTable.MakeUniqueName(newDataField.Name);
			Model.PivotTable.DataFields.Add(newDataField);

			// Once a second data field exists, -2 is added to the column fields (RowAxisFields),
			// but only if neither list already holds it. This keeps at most one -2 across the two lists.
			if (Model.PivotTable.DataFields.Count > 1 && !Model.PivotTable.ColAxisFields.Contains(-2) && !Model.PivotTable.RowAxisFields.Contains(-2))
				Model.PivotTable.RowAxisFields.Add(-2);

			currentDataField = FindDataField();
		}

		public bool ShowAllItems
		{
			// Kept in ShowRowGrandTotals.
			get { return Model.ShowRowGrandTotals; }
			set { Model.ShowRowGrandTotals = value; }
		}
		public str SourceName
		{
			// Read-only; there is no setter.
			get { return Model.SourceName; }
		}
		public SubtotalType Subtotals
		{
			get { return Model.Subtotal; }
			set { Model.Subtotal = value; }
		}

		/// <summary>
		/// The sort mode is set first. The sort key is then cleared for a null order, an empty
		/// name, or this field's own Name (ignoring case). Otherwise the first data field with that
		/// name becomes the key and gets a disabled FilterSettings layout that records its
		/// DataFields index. If no data field matches, the previous DataField is left unchanged.
		/// </summary>
		public void AutoSort(SortOrder? order, str fieldName = null)
		{
			if (order == null)
				Model.SortMode = PivotItemSortOrder.Manual;
			else if (order == SortOrder.Ascending)
				Model.SortMode = PivotItemSortOrder.Ascending;
			else
				Model.SortMode = PivotItemSortOrder.Descending;

			if (order == null || string.IsNullOrEmpty(fieldName))
				Model.DataField = null;
			else if (string.Compare(fieldName, Name, StringComparison.OrdinalIgnoreCase) == 0)
				Model.DataField = null;
			else
			{
				foreach (var dataField in Model.PivotTable.DataFields)
				{
					if (string.Compare(fieldName, dataField.Name, StringComparison.OrdinalIgnoreCase) != 0)
						continue;
					Model.DataField = dataField;
					var filter = new FilterSettings();
					filter.IsEnabled = false;
					filter.IsAutoSize = false;
					filter.Index = 0;
					var filterItem = new FilterItem();
					filter.Items.Add(filterItem);
					filterItem.Position = -2;
					filterItem.IsVisible = false;
					filterItem.Values.Add(Model.PivotTable.DataFields.IndexOf(dataField));
					Model.Layout = filter;
					break;
				}
			}

			// Label sorting physically reorders ItemCollection. Index-sourced items are sorted and
			// placed first, and all other items follow in their old order. Sorting by a data field
			// leaves the list as it is.
			if (Model.SortMode != PivotItemSortOrder.Manual && Model.DataField == null)
			{
				var idxItems = new List<PivotItem3>();
				var otherItems = new List<PivotItem3>();
				foreach (PivotItem3 item in Model.ItemCollection)
				{
					if (item.Source == PivotSubtotalType.Index)
					{
						idxItems.Add(item);
					}
					else
						otherItems.Add(item);
				}

				var fi = Model.PivotTable.CacheDefinition.Fields[Model.FieldIndex].Grouping;
				// Month and quarter groups are ordered by item index rather than by value. Each
				// direction then moves one end item: ascending moves the first item to just before
				// the last one, and descending moves the former first item to position 1. For 14
				// index items [0..13], ascending gives [1..12, 0, 13]. Both branches need at
				// least two index items, or the list access or Insert throws.
				if (fi != null && (fi.Unit == GroupByType.Months || fi.Unit == GroupByType.Quarters))
				{
					idxItems.Sort(CompareByIndex);
					if (order == SortOrder.Ascending)
					{
						var o = idxItems[0];
						idxItems.RemoveAt(0);
						idxItems.Insert(idxItems.Count - 1, o);
					}
					else if (order == SortOrder.Descending)
					{
						idxItems.Reverse();
						var o = idxItems[idxItems.Count - 1];
						idxItems.RemoveAt(idxItems.Count - 1);
						idxItems.Insert(1, o);
					}
				}
				else
				{
					// Fields without month or quarter grouping compare cached values through
					// CompareInSortOrder, which also applies the direction.
					idxItems.Sort(CompareInSortOrder);
				}

				Model.ItemCollection.Clear();
				Model.ItemCollection.AddRange(idxItems);
				Model.ItemCollection.AddRange(otherItems);
			}

			// The table is rebuilt in every case, including Manual mode.
			Model.PivotTable.GetDescendants();
		}

		/// <summary>
		/// Each item's Index picks its value from the grouping items when the field is grouped, and
		/// from the cache entries otherwise. DateTime becomes an OLE Automation double, so dates
		/// sort together with numbers.
		/// </summary>
		private int CompareItems(PivotItem3 pa, PivotItem3 pb)
		{
			object first = null;
			if (Model.PivotTable.CacheDefinition.Fields[Model.FieldIndex].Grouping != null)
				first = Model.PivotTable.CacheDefinition.Fields[Model.FieldIndex].Grouping.Items[pa.Index].Value;
			else
				first = Model.PivotTable.CacheDefinition.Fields[Model.FieldIndex].Entries[pa.Index].Value;
			if (first is DateTime)
				first = ((DateTime)first).ToOADate();

			object second = null;
			if (Model.PivotTable.CacheDefinition.Fields[Model.FieldIndex].Grouping != null)
				second = Model.PivotTable.CacheDefinition.Fields[Model.FieldIndex].Grouping.Items[pb.Index].Value;
			else
				second = Model.PivotTable.CacheDefinition.Fields[Model.FieldIndex].Entries[pb.Index].Value;
			if (second is DateTime)
				second = ((DateTime)second).ToOADate();

			return CompareValues(first, second);
		}
		/// <summary>
		/// The ranking is numbers, then strings, then booleans, then CalcError. Any other value,
		/// including null, ranks after all of these, and two such values compare equal. For
		/// example, 3.0 against "a" gives -1, and true against 5.0 gives 1.
		/// </summary>
		private int CompareValues(object first, object second)
		{
			if (first is double)
			{
				if (second is double)
				{
					double da = (double)first;
					double db = (double)second;
					if (object.Equals(da, db)) return 0;
					return da < db ? -1 : 1;
				}
				else
					return -1;
			}
			else if (first is str)
			{
				if (second is double)
					return 1;
				else if (second is str)
					return StringComparer2.b((str)first, (str)second);
				else
					return -1;
			}
			else if (first is bool)
			{
				if (second is double || second is str)
					return 1;
				else if (second is bool)
				{
					bool ba = (bool)first;
					bool bb = (bool)second;
					if (ba == bb) return 0;
					return ba ? 1 : -1;
				}
				else
					return -1;
			}
			else if (first is CalcError)
			{
				if (second is CalcError)
				{
					CalcError ca = (CalcError)first;
					CalcError cb = (CalcError)second;
					if (ca == cb) return 0;
					return ca < cb ? -1 : 1;
				}
				else if (second != null)
					return 1;
				else
					return -1;
			}
			else
			{
				return second != null ? 1 : 0;
			}
		}

		/// <summary>
		/// Ascending by raw item index through the double branch; the caller handles the direction.
		/// </summary>
		private int CompareByIndex(PivotItem3 first, PivotItem3 second)
		{
			double aa = first.Index;
			double bb = second.Index;
			return CompareValues(aa, bb);
		}

		/// <summary>
		/// Descending mode only negates the ascending result, so the type ranking is reversed too.
		/// </summary>
		private int CompareInSortOrder(PivotItem3 first, PivotItem3 second)
		{
			int r = CompareItems(first, second);
			if (Model.SortMode == PivotItemSortOrder.Descending)
				r *= -1;
			return r;
		}

		public void ClearAllFilters()
		{
			// The manual-filter variant below resets item selection instead.
			Model.Remove(true);
		}

		public void ClearManualFilter()
		{
			Model.ResetItemSelection(true);
		}

		/// <summary>
		/// Refused when any cache field has grouping, not only this one. Each call builds a new
		/// wrapper over GetFieldItems.
		/// </summary>
		public ICalculatedItems CalculatedItems()
		{
			foreach (var field in Model.PivotTable.CacheDefinition.Fields)
			{
				if (field.Grouping != null)
					throw new NotSupportedException(ResourceStrings.CalculatedItemGroupedField2);
			}

			var items = Model.PivotTable.GetFieldItems(Model);
			calculatedItems = new CalculatedItems(items, this);
			return calculatedItems;
		}

		public IPivotItems PivotItems
		{
			get
			{
				// The collection keeps the ItemCollection list reference itself. AutoSort clears
				// and refills that same list, so its new order shows through this collection.
				if (pivotItems == null)
					pivotItems = new PivotItemCollection(Model.ItemCollection);
				return pivotItems;
			}
		}

		public str NumberFormat
		{
			get
			{
				// A negative id means no format and reads as "General". Otherwise the id indexes
				// the workbook layout's NumberFormats.
				if (!isDataField && Model.NumberFormatId < 0 || isDataField && currentDataField.NumberFormatId < 0) return "General";

				int fmt;
				if (isDataField) fmt = currentDataField.NumberFormatId; else fmt = Model.NumberFormatId;

				return ((IWorksheetModel)Model.PivotTable.Sheet.Workbook.RenderContext).Layout.NumberFormats[fmt].FormatCode;
			}
			set
			{
				// A null value is ignored. The setter chooses its target by currentDataField,
				// while the getter chooses by isDataField.
				if (value == null) return;

				int fmt = ((IWorksheetRange) Model.PivotTable.Sheet.CellValues).Formats.GetNumberFormatId(value);
				if (currentDataField != null)
					currentDataField.NumberFormatId = fmt;
				else
					Model.NumberFormatId = fmt;
				Model.PivotTable.GetDescendants();
			}
		}

		public str Formula
		{
			get
			{
				return Model.Formula;
			}
			set
			{
				Model.Formula = value;
				// Every table built on this field's cache is refreshed, not only this table.
				Model.PivotTable.Host.RefreshTablesForCache(Model.PivotTable.CacheDefinition);
			}
		}

		public void ClearLabelFilter()
		{
			// Label filters are cleared through ClearFieldFilter and value filters through
			// RemoveFieldFilter; both rebuild the table.
			Model.PivotTable.Tracker.ClearFieldFilter(Model.FieldIndex);
			Model.PivotTable.GetDescendants();
		}

		public void ClearValueFilter()
		{
			Model.PivotTable.Tracker.RemoveFieldFilter(Model.FieldIndex);
			Model.PivotTable.GetDescendants();
		}

		private PivotFilterCollection2 pivotFilters;
		public IPivotFilters PivotFilters
		{
			get
			{
				// The tracker's filters for this field index are fetched or created on first
				// access, and the wrapper is then cached.
				if (pivotFilters == null)
					pivotFilters = new PivotFilterCollection2(Model.PivotTable.Tracker.GetOrCreateFieldFilters(Model.FieldIndex), Model.PivotTable);
				return pivotFilters;
			}
		}
	}

	/// <summary>
	/// Items whose Source is Default are hidden from enumeration. Count subtracts one when at least
	/// one such item exists.
	/// </summary>
	class PivotItemCollection : IPivotItems
	{
		private readonly List<PivotItem3> items;

		public PivotItemCollection(List<PivotItem3> list)
		{
			items = list;
		}

		public int Count
		{
			get
			{
				var inc = items.Find(x => x.Source == PivotSubtotalType.Default);
				if (inc != null)
					return items.Count - 1;
				else
					return items.Count;
			}
		}

		public IEnumerator<IPivotItem> GetEnumerator()
		{
			// The loop runs over all raw list indexes, and skips Default
			// items along the way.
			for (int i = 0; i < items.Count; i++)
			{
				var item = items[i];
				if (item.Source == PivotSubtotalType.Default) continue;

				yield return this[i];
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// Walks raw indexes, Default items included, and compares Name with an ordinal,
		/// case-sensitive match. If nothing matches it throws ArgumentOutOfRangeException.
		/// </summary>
		public IPivotItem this[str name]
		{
			get
			{
				for (int i = 0; i < items.Count; i++)
				{
					var item = this[i];
					if (item != null && str.Equals(item.Name, name))
						return item;
				}
				throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Takes a raw list index, not a position among visible items. The adapter is stored in
		/// item.Value, so repeated reads return the same adapter.
		/// </summary>
		public IPivotItem this[int index]
		{
			get
			{
				var item = items[index];
				if (item.Value == null)
					item.Value = new PivotItemAdapter(item);
				return item.Value as IPivotItem;
			}
		}
	}

	/// <summary>
	/// Forwards to the item: Name to Caption, ShowDetail to Visible, Visible to IsActive and
	/// SourceName to DefaultText.
	/// </summary>
	class PivotItemAdapter : IPivotItem
	{
		private readonly PivotItem3 item;

		public PivotItemAdapter(PivotItem3 item)
		{
			this.item = item;
		}

		public str Name
		{
			get
			{
				return item.Caption;
			}
			set
			{
				item.Caption = value;
			}
		}

		public int Position
		{
			get
			{
				return item.Position;
			}
			set
			{
				item.Position = value;
			}
		}

		public bool ShowDetail
		{
			get
			{
				return item.Visible;
			}
			set
			{
				item.Visible = value;
			}
		}

		public str SourceName
		{
			get
			{
				return item.DefaultText;
			}
		}

		public bool Visible
		{
			get
			{
				return item.IsActive;
			}
			set
			{
				item.IsActive = value;
			}
		}

		public str Formula
		{
			get
			{
				return item.Formula;
			}
			set
			{
				item.Formula = value;
			}
		}
	}

	class PivotItemList : IPivotItemList
	{
		/// <summary>
		/// Holds the given list by reference, with no copy and no filtering.
		/// </summary>
		private readonly List<PivotItemAdapter> items;

		public IPivotItem this[int field]
		{
			get
			{
				return items[field];
			}
		}

		public int Count
		{
			get
			{
				return items.Count;
			}
		}

		public IEnumerator<IPivotItem> GetEnumerator()
		{
			for (int i = 0; i < Count; i++)
			{
				yield return this[i];
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public PivotItemList(List<PivotItemAdapter> list)
		{
			items = list;
		}
	}

	class PivotLineCollection : IPivotLines
	{
		private readonly PivotTable3 pivotTable;
		private readonly bool isColumn;

		public PivotLineCollection(PivotTable3 table, bool columns)
		{
			pivotTable = table;
			isColumn = columns;
		}

		public IPivotLine this[int index]
		{
			get
			{
				// A new PivotLine is created on every access; nothing is cached.
				return new PivotLine(pivotTable, isColumn, index);
			}
		}

		public int Count
		{
			get
			{
				// isColumn holds PivotAxis's isRowAxis, so its lines are read from RowItems and the
				// others from ColItems. GetLineData uses the same split.
				if (isColumn)
					return pivotTable.Data.RowItems.Count;
				else
					return pivotTable.Data.ColItems.Count;
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			for (int i = 0; i < Count; i++)
			{
				yield return this[i];
			}
		}

		public IEnumerator<IPivotLine> GetEnumerator()
		{
			for (int i = 0; i < Count; i++)
			{
				yield return new PivotLine(pivotTable, isColumn, i);
			}
		}
	}

	/// <summary>
	/// Stores only the table, the axis flag and an index, so each read goes through GetLineData to
	/// the table's current line list.
	/// </summary>
	class PivotLine : IPivotLine
	{
		private readonly PivotTable3 pivotTable;
		private readonly bool isColumn;
		private readonly int position;

		public PivotTable3 Owner { get { return pivotTable; } }
		public bool IsColumnAxis { get { return isColumn; } }

		public PivotLineType LineType
		{
			get
			{
				PivotLineType lt;

				PivotFieldSettings settings = GetLineData();
				// Index maps to Regular, Blank to Blank and Grand to GrandTotal. Default and any
				// other placement map to Subtotal.
				switch (settings.Placement)
				{
					case PivotSubtotalType.Index:
						lt = PivotLineType.Regular;
						break;
					case PivotSubtotalType.Default:
						lt = PivotLineType.Subtotal;
						break;
					case PivotSubtotalType.Blank:
						lt = PivotLineType.Blank;
						break;
					case PivotSubtotalType.Grand:
						lt = PivotLineType.GrandTotal;
						break;
					default:
						lt = PivotLineType.Subtotal;
						break;
				}

				return lt;
			}
		}

		public IPivotLineCells PivotLineCells
		{
			get
			{
				// Each access builds a new cell list; ColumnCells passes true in place of false.
				return new PivotLineCellList(this, false);
			}
		}

		public IPivotLineCells ColumnCells { get { return new PivotLineCellList(this, true); } }

		public int Position
		{
			get
			{
				return position;
			}
		}

		public PivotLine(PivotTable3 table, bool column, int index)
		{
			pivotTable = table;
			isColumn = column;
			position = index;
		}

		internal PivotFieldSettings GetLineData()
		{
			if (isColumn)
				return pivotTable.Data.RowItems[position];
			else
				return pivotTable.Data.ColItems[position];
		}
	}
}
