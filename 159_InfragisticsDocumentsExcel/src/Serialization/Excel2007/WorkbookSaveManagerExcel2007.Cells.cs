using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Documents.Excel.Serialization.Excel2007;
using Infragistics.Documents.OfficeOpenXml.Core;

namespace Infragistics.Documents.Excel.Serialization
{
	// What the worksheet part manager asks the save manager while it writes a sheet's cells, rows,
	// columns, merged regions, shared formulas and shapes.
	internal sealed partial class WorkbookSaveManagerExcel2007
	{
		private readonly Dictionary<object, int> sharedGroupIndexes = new Dictionary<object, int>();
		private Dictionary<WorkbookReferenceBase, int> externalReferences;

		/// <summary>The rows of the worksheet that the filter lets through, in order.</summary>
		internal IEnumerable<WorksheetRow> GetRowsToSave(Worksheet worksheet, bool forceRowAllocation)
		{
			return this.filter.GetRows(worksheet, forceRowAllocation);
		}

		/// <summary>The merged regions of the worksheet that the filter lets through.</summary>
		internal IEnumerable<WorksheetMergedCellsRegion> GetMergedCellRegions(Worksheet worksheet)
		{
			return this.filter.GetMergedCells(worksheet);
		}

		/// <summary>
		/// What the row element of a row needs besides the row; null for a row that has nothing to
		/// write (no cells, format, height, hiding, outline or collapse indicator of its own).
		/// </summary>
		internal WorksheetRowSerializationCache GetSerializationCache(WorksheetRow row)
		{
			Worksheet worksheet = row.Worksheet;
			bool below = worksheet.DisplayOptions.ShowExpansionIndicatorBelowGroupedRowsResolved;
			int groupRowIndex = below ? row.Index - 1 : row.Index + 1;
			WorksheetRow groupRow = groupRowIndex >= 0 && groupRowIndex < worksheet.Rows.MaxCount ? worksheet.Rows.GetIfCreated(groupRowIndex) : null;
			bool hasCollapseIndicator = groupRow != null && groupRow.Hidden && groupRow.OutlineLevel > row.OutlineLevel;

			if (hasCollapseIndicator == false
				&& row.HasCellFormat == false
				&& row.GetHeight(true) < 0
				&& row.Hidden == false
				&& row.OutlineLevel == 0
				&& row.HasThickTop == false
				&& row.HasThickBottom == false
				&& row.GetCellsWithData(0, int.MaxValue, true).Any() == false)
			{
				return null;
			}

			return new WorksheetRowSerializationCache(hasCollapseIndicator);
		}

		/// <summary>
		/// True where the columns next to the block on the side of the summary column (left of it
		/// where the summary is on the right) are a hidden group of a deeper outline level.
		/// </summary>
		internal bool DoesColumnBlockHaveCollapseIndicator(WorksheetColumnBlock columnBlock)
		{
			Worksheet worksheet = this.Workbook.Worksheets.FirstOrDefault(w => w.ColumnBlocks.Contains(columnBlock));
			if (worksheet == null)
				return false;

			int groupColumn = worksheet.DisplayOptions.ShowExpansionIndicatorToRightOfGroupedColumnsResolved
				? columnBlock.FirstColumnIndex - 1
				: columnBlock.LastColumnIndex + 1;
			if (groupColumn < 0 || groupColumn >= worksheet.Columns.MaxCount)
				return false;

			WorksheetColumnBlock groupBlock = worksheet.GetColumnBlock((short)groupColumn);
			return groupBlock.Hidden && groupBlock.OutlineLevel > columnBlock.OutlineLevel;
		}

		/// <summary>
		/// The value a cell element writes: with calculated, the result of the cell's formula as it
		/// is; else the cell's own value, text as its index in the shared string table (a
		/// <see cref="StringElementIndex"/>), a date as its number, a formula as it is.
		/// </summary>
		internal object GetSerializableCellValue(WorksheetRow row, CellDataContext cell, bool calculated)
		{
			object value = calculated ? row.GetCellValue(cell.ColumnIndex) : cell.CellValue;
			if (value == null || value is Formula)
				return value;

			if (calculated == false && WorksheetCellBlock.IsStringValue(value))
				return new StringElementIndex(this.GetSharedStringIndex(value), value);

			if (value is DateTime)
				return ToDouble(this.Workbook, value);

			return value;
		}

		/// <summary>
		/// The number (si) of the group of cells sharing the formula; primary is true for the first
		/// cell of the group written, which gets the group's region and carries the formula text.
		/// </summary>
		internal int GetSharedGroupIndex(Worksheet worksheet, Formula formula, out bool primary, out WorksheetRegion sharedFormulaRegion)
		{
			int index;
			primary = this.sharedGroupIndexes.TryGetValue(formula.SharedGroupKey, out index) == false;
			sharedFormulaRegion = null;
			if (primary)
			{
				index = this.sharedGroupIndexes.Count;
				this.sharedGroupIndexes.Add(formula.SharedGroupKey, index);
				sharedFormulaRegion = worksheet.GetSharedFormulaRegion(formula);
			}
			return index;
		}

		/// <summary>The workbooks the workbook's formulas refer to, with the number (from 1) formulas name them by.</summary>
		internal Dictionary<WorkbookReferenceBase, int> ExternalReferences
		{
			get
			{
				if (this.externalReferences == null)
				{
					this.externalReferences = new Dictionary<WorkbookReferenceBase, int>();
					foreach (WorkbookReferenceBase reference in this.Workbook.ExternalReferences)
						this.externalReferences.Add(reference, this.externalReferences.Count + 1);
				}
				return this.externalReferences;
			}
		}

		/// <summary>
		/// The shape as the drawing part writes it; null for a shape only the legacy drawing writes
		/// (a comment, a shape kept from a VML drawing) and for a group of such shapes.
		/// </summary>
		internal WorksheetShape GetResolvedShape(WorksheetShape shape)
		{
			if (shape is WorksheetCellComment)
				return null;

			UnknownShape unknownShape = shape as UnknownShape;
			if (unknownShape != null && unknownShape.ShapeData2007 != null)
				return null;

			WorksheetShapeGroupBase group = shape as WorksheetShapeGroupBase;
			if (group != null && group.Shapes.All(child => this.GetResolvedShape(child) == null))
				return null;

			return shape;
		}
	}
}

namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
	/// <summary>What a row element writes beside the row's own settings.</summary>
	internal sealed class WorksheetRowSerializationCache
	{
		internal WorksheetRowSerializationCache(bool hasCollapseIndicator)
		{
			this.HasCollapseIndicator = hasCollapseIndicator;
		}

		/// <summary>True where the group of rows next to the row (on the side of its summary row) is collapsed.</summary>
		internal bool HasCollapseIndicator { get; private set; }
	}

	/// <summary>
	/// A cell's text as its cell element writes it: the index of the text in the shared string
	/// table. The text is held until the cell is written (<see cref="Free"/>).
	/// </summary>
	internal sealed class StringElementIndex
	{
		private object value;

		internal StringElementIndex(int index, object value)
		{
			this.Index = index;
			this.value = value;
		}

		internal int Index { get; private set; }

		/// <summary>Lets go of the text once the cell is written; the table keeps it.</summary>
		internal void Free()
		{
			this.value = null;
		}

		public override string ToString()
		{
			return this.Index.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
