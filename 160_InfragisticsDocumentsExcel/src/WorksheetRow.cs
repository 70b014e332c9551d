using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// A row of a worksheet. It keeps the values and formats of its cells in blocks of 32
	/// columns, the references of its formula cells, and its own height, visibility and format.
	/// </summary>
	public class WorksheetRow : RowColumnBase
	{
		#region Member Variables

		private readonly SortedDictionary<short, WorksheetCellBlock> _cellBlocks = new SortedDictionary<short, WorksheetCellBlock>();
		private Dictionary<short, CellCalcReference> _cellCalcReferences;
		private readonly WorksheetCellCollection _cells;
		private WorksheetCellFormatData _cellFormat;
		private short _height = -1;
		private bool _hasCustomHeight;
		private bool _hidden;
		private bool? _hasThickTop;
		private bool? _hasThickBottom;

		#endregion // Member Variables

		#region Constructor

		internal WorksheetRow(Worksheet worksheet, int index)
			: base(worksheet, index)
		{
			_cells = new WorksheetCellCollection(this);
		}

		#endregion // Constructor

		#region Public Properties

		/// <summary>The cells of the row by column index.</summary>
		public WorksheetCellCollection Cells { get { return _cells; } }

		/// <summary>The height in twips; -1 where the row has the worksheet's default height.</summary>
		public int Height
		{
			get { return _height; }
			set
			{
				if (value < -1 || value > 8192)
					throw new ArgumentOutOfRangeException("value", value, Utilities.GetString("LE_ArgumentOutOfRangeException_RowHeight"));

				this.HeightInternal = (short)value;
				this.HasCustomHeight = value >= 0;
			}
		}

		public override bool Hidden
		{
			get { return _hidden; }
			set { this.SetHidden(value, true); }
		}

		/// <summary>The format of the row: its cells without a format of their own take it.</summary>
		public IWorksheetCellFormat CellFormat { get { return this.CellFormatInternal; } }

		#endregion // Public Properties

		#region Internal Properties

		internal WorksheetCellFormatProxy CellFormatInternal
		{
			get
			{
				return new WorksheetOwnedFormatProxy(this.Worksheet, this,
					() => _cellFormat,
					format => _cellFormat = format);
			}
		}

		internal bool HasCellFormat { get { return _cellFormat != null && _cellFormat.IsEmpty == false; } }

		internal bool HasCellCalcReferences { get { return _cellCalcReferences != null && _cellCalcReferences.Count > 0; } }

		internal bool HasCustomHeight
		{
			get { return _hasCustomHeight; }
			set { _hasCustomHeight = value; }
		}

		internal short HeightInternal
		{
			get { return _height; }
			set
			{
				if (_height == value)
					return;

				_height = value;
				this.OnExtentChanged();
			}
		}

		internal bool HiddenInternal
		{
			get { return _hidden; }
			set
			{
				if (_hidden == value)
					return;

				_hidden = value;
				this.OnExtentChanged();
			}
		}

		/// <summary>True where a cell of the row draws a thick border along its top.</summary>
		internal bool HasThickTop
		{
			get
			{
				if (_hasThickTop == null)
					this.VerifyThicknesses();
				return _hasThickTop.Value;
			}
			set { _hasThickTop = value; }
		}

		/// <summary>True where a cell of the row draws a thick border along its bottom.</summary>
		internal bool HasThickBottom
		{
			get
			{
				if (_hasThickBottom == null)
					this.VerifyThicknesses();
				return _hasThickBottom.Value;
			}
			set { _hasThickBottom = value; }
		}

		/// <summary>The column indexes that hold a value, in order.</summary>
		internal IEnumerable<short> PopulatedColumnIndexes
		{
			get
			{
				foreach (WorksheetCellBlock block in _cellBlocks.Values)
				{
					for (short column = block.FirstColumnIndex; column <= block.LastColumnIndex; column++)
					{
						if (block.DoesCellHaveValue(column))
							yield return column;
					}
				}
			}
		}

		#endregion // Internal Properties

		#region Values

		/// <summary>Returns the cell's value; for a formula, its calculated value.</summary>
		public object GetCellValue(int columnIndex)
		{
			short column = (short)columnIndex;
			object value = this.GetCellValueRaw(column);
			Formula formula = value as Formula;
			if (formula == null)
				return value;

			CellCalcReference reference = this.TryGetCellCalcReference(column, false);
			if (reference == null)
				return null;

			return ToCellValue(reference.Value, this.Worksheet != null ? this.Worksheet.Workbook : null);
		}

		/// <summary>Sets the cell's value; a Formula becomes the cell's formula, null clears it.</summary>
		public void SetCellValue(int columnIndex, object value)
		{
			Worksheet worksheet = this.Worksheet;
			if (worksheet == null)
				throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_RowRemoved"));

			if (columnIndex < 0 || columnIndex >= worksheet.Columns.MaxCount)
				throw new ArgumentOutOfRangeException("columnIndex");

			short column = (short)columnIndex;
			object oldValue = this.GetCellValueRaw(column);

			// Part of an array formula can't be changed alone.
			IRegionBlockingSingleCellComponent blocking = oldValue as IRegionBlockingSingleCellComponent;
			if (blocking != null && value is ArrayInteriorFormula == false && blocking.OwningValue.BlockedRegion != null
				&& blocking.OwningValue.BlockedRegion.IsSingleCell == false && worksheet.PreventImplicitSetCellValueChanges == false)
				blocking.OwningValue.ThrowBlockingException();

			Formula formula = value as Formula;
			if (formula != null)
			{
				SingleTargetFormula cellFormula = formula as SingleTargetFormula;
				if (cellFormula == null)
				{
					formula.ApplyTo(this.Cells[column]);
					return;
				}

				if (worksheet.Workbook != null)
					worksheet.VerifyFormula(cellFormula, this, column);

				// A formula already put in another cell is copied for this one.
				if (cellFormula.TargetReference != null && cellFormula.TargetReference.Row != null
					&& (cellFormula.TargetReference.Row != this || cellFormula.TargetReference.ColumnIndex != column))
				{
					cellFormula = (SingleTargetFormula)cellFormula.Clone();
				}

				if (cellFormula.IsArrayInteriorFormula == false)
					cellFormula.SetOrigin(this.Index, column);

				this.SetCellValueRaw(column, cellFormula);
				cellFormula.SetTargetReference(this.GetCellCalcReference(column), worksheet.Workbook, true);
			}
			else
			{
				this.SetCellValueRaw(column, value);
			}

			if (worksheet.Workbook != null)
				worksheet.Workbook.CalcEngine.DirtyAllFormulas();
		}

		/// <summary>The value the cell holds: a formula, not its result.</summary>
		internal object GetCellValueRaw(short columnIndex)
		{
			WorksheetCellBlock block = this.TryGetCellBlock(columnIndex);
			return block != null ? block.GetValue(columnIndex) : null;
		}

		/// <summary>The value the cell holds, as the worksheet's own code reads it.</summary>
		internal object GetCellValueInternal(short columnIndex)
		{
			return this.GetCellValueRaw(columnIndex);
		}

		/// <summary>Stores the value without checks; a formula replaced by a value lets go of its reference.</summary>
		internal void SetCellValueRaw(short columnIndex, object value)
		{
			object oldValue = this.GetCellValueRaw(columnIndex);
			SingleTargetFormula oldFormula = oldValue as SingleTargetFormula;
			if (oldFormula != null && object.ReferenceEquals(oldFormula, value) == false)
			{
				oldFormula.SetTargetReference(null, null, false);
				if (_cellCalcReferences != null)
					_cellCalcReferences.Remove(columnIndex);
			}

			WorksheetCellBlock block = this.TryGetCellBlock(columnIndex);
			if (block == null)
			{
				if (value == null)
					return;

				block = this.GetCellBlock(columnIndex);
			}

			block.SetValue(columnIndex, value);
			this.RemoveBlockIfEmpty(block);
		}

		/// <summary>Keeps the calculated value of the cell's formula, as a file saved it.</summary>
		internal void SetCachedCalculatedValue(short columnIndex, ExcelCalcValue value)
		{
			SingleTargetFormula formula = this.GetCellValueRaw(columnIndex) as SingleTargetFormula;
			if (formula != null)
				formula.CalculatedValue = value;
		}

		/// <summary>
		/// Keeps the calculated value of the cell's formula as a file saved it, unless the file
		/// marked it dirty: the formula is then calculated anew.
		/// </summary>
		internal void SetCachedCalculatedValue(short columnIndex, ExcelCalcValue value, bool isDirty)
		{
			if (isDirty == false)
				this.SetCachedCalculatedValue(columnIndex, value);
		}

		/// <summary>The cell's formula; null for a cell with a value.</summary>
		internal Formula GetCellFormula(short columnIndex)
		{
			return this.GetCellValueRaw(columnIndex) as Formula;
		}

		internal Formula GetCellFormulaInternal(short columnIndex)
		{
			return this.GetCellFormula(columnIndex);
		}

		/// <summary>Gives the cell the format read from a file, without recording a change.</summary>
		internal void SetCellFormatWhileLoading(short columnIndex, WorksheetCellFormatData format)
		{
			this.SetCellFormat(columnIndex, format);
		}

		/// <summary>Gives the cell the comment read from a file.</summary>
		internal void SetCellCommentInternal(short columnIndex, WorksheetCellComment comment)
		{
			WorksheetCell cell = this.Cells[columnIndex];
			comment.Cell = cell;
			comment.OnAddedToCollection(null, this.Worksheet);
			this.Worksheet.CellOwnedComments[cell.Address] = comment;
		}

		/// <summary>The formulas of the row's cells by column.</summary>
		internal IEnumerable<KeyValuePair<short, Formula>> GetCellFormulas()
		{
			foreach (WorksheetCellBlock block in new List<WorksheetCellBlock>(_cellBlocks.Values))
			{
				for (short column = block.FirstColumnIndex; column <= block.LastColumnIndex; column++)
				{
					Formula formula = block.GetValue(column) as Formula;
					if (formula != null)
						yield return new KeyValuePair<short, Formula>(column, formula);
				}
			}
		}

		/// <summary>The text the cell shows: its value formatted by its number format.</summary>
		internal string GetCellText(short columnIndex, TextFormatMode textFormatMode)
		{
			object value = this.GetCellValue(columnIndex);
			if (value == null)
				return string.Empty;

			Worksheet worksheet = this.Worksheet;
			Workbook workbook = worksheet != null ? worksheet.Workbook : null;
			WorksheetCellFormatData format = worksheet != null ? worksheet.GetCellFormatElementReadOnly(this, columnIndex) : null;

			double number;
			if (value is string == false && value is bool == false && value is ErrorValue == false && Utilities.TryGetNumericValue(workbook, value, out number))
			{
				ValueFormatter formatter = workbook != null
					? workbook.Formats.GetValueFormatter(format != null ? format.FormatStringIndexResolved : 0)
					: new ValueFormatter(null, format != null ? format.FormatStringResolved : WorksheetCellFormatData.GeneralFormatString, worksheet != null ? worksheet.Culture : null);
				return formatter.FormatValue(number);
			}

			if (value is bool)
				return (bool)value ? "TRUE" : "FALSE";

			return value.ToString();
		}

		/// <summary>The hyperlink the cell's formula gives (a HYPERLINK formula); none is held by rows.</summary>
		internal WorksheetHyperlink GetCellFormulaHyperlink(short columnIndex)
		{
			return null;
		}

		// A value of the calculation as a cell value: numbers as double, errors as ErrorValue.
		internal static object ToCellValue(ExcelCalcValue value, Workbook workbook)
		{
			object result = value.Value;
			if (result == null)
				return 0d;

			ExcelCalcErrorValue error = result as ExcelCalcErrorValue;
			if (error != null)
				return ErrorValue.FromCalcErrorCode(error.Code);

			if (result is string || result is bool || result is ErrorValue)
				return result;

			if (result is DateTime)
				return ExcelCalcValue.DateTimeToExcelDate(workbook, (DateTime)result) ?? 0d;

			if (result is IConvertible)
			{
				double number = Convert.ToDouble(result, System.Globalization.CultureInfo.InvariantCulture);
				if (double.IsNaN(number) || double.IsInfinity(number))
					return ErrorValue.ValueRangeOverflow;
				return number;
			}

			return result.ToString();
		}

		#endregion // Values

		#region Cell blocks

		/// <summary>The block of 32 columns that holds the column; created where missing.</summary>
		internal WorksheetCellBlock GetCellBlock(short columnIndex)
		{
			short blockIndex = (short)(columnIndex / WorksheetCellBlock.BlockSize);
			WorksheetCellBlock block;
			if (_cellBlocks.TryGetValue(blockIndex, out block) == false)
			{
				block = new WorksheetCellBlock(blockIndex);
				_cellBlocks.Add(blockIndex, block);
			}
			return block;
		}

		internal WorksheetCellBlock TryGetCellBlock(short columnIndex)
		{
			WorksheetCellBlock block;
			_cellBlocks.TryGetValue((short)(columnIndex / WorksheetCellBlock.BlockSize), out block);
			return block;
		}

		private void RemoveBlockIfEmpty(WorksheetCellBlock block)
		{
			if (block.IsEmpty)
				_cellBlocks.Remove(block.BlockIndex);
		}

		/// <summary>The cells from the first to the last column that hold a value or, where includeFormattedCells is true, a format.</summary>
		internal IEnumerable<CellDataContext> GetCellsWithData(int firstColumnIndex, int lastColumnIndex, bool includeFormattedCells)
		{
			foreach (WorksheetCellBlock block in new List<WorksheetCellBlock>(_cellBlocks.Values))
			{
				if (block.LastColumnIndex < firstColumnIndex)
					continue;
				if (block.FirstColumnIndex > lastColumnIndex)
					yield break;

				int first = Math.Max(firstColumnIndex, block.FirstColumnIndex);
				int last = Math.Min(lastColumnIndex, block.LastColumnIndex);
				for (int column = first; column <= last; column++)
				{
					object value = block.GetValue((short)column);
					WorksheetCellFormatData format = block.GetFormat((short)column);
					if (value == null && (format == null || includeFormattedCells == false))
						continue;

					yield return new CellDataContext(block, (short)column, value, format);
				}
			}
		}

		/// <summary>The format the cell holds itself; null where it takes the row's or column's.</summary>
		internal WorksheetCellFormatData TryGetCellFormat(short columnIndex)
		{
			WorksheetCellBlock block = this.TryGetCellBlock(columnIndex);
			return block != null ? block.GetFormat(columnIndex) : null;
		}

		/// <summary>The format of the cell as changes are made through it.</summary>
		internal WorksheetCellFormatProxy GetCellFormatInternal(short columnIndex, bool createIfMissing = true)
		{
			return new WorksheetOwnedFormatProxy(this.Worksheet, this,
				() => this.TryGetCellFormat(columnIndex) ?? this.GetInheritedFormat(columnIndex),
				format => this.SetCellFormat(columnIndex, format));
		}

		// A cell without a format of its own starts from the row's or the column's.
		private WorksheetCellFormatData GetInheritedFormat(short columnIndex)
		{
			Worksheet worksheet = this.Worksheet;
			if (worksheet == null)
				return null;

			WorksheetCellFormatData format = worksheet.GetCellFormatElementReadOnly(this, columnIndex);
			WorksheetCellFormatData copy = format.CloneInternal();
			return copy;
		}

		private void SetCellFormat(short columnIndex, WorksheetCellFormatData format)
		{
			WorksheetCellBlock block = format == null ? this.TryGetCellBlock(columnIndex) : this.GetCellBlock(columnIndex);
			if (block == null)
				return;

			WorksheetCellFormatData oldFormat = block.GetFormat(columnIndex);
			if (oldFormat != null && object.ReferenceEquals(oldFormat, format) == false && oldFormat.Collection != null && format != null && format.Collection != null)
				oldFormat.ReleaseEx<WorksheetCellFormatData>();

			block.SetFormat(columnIndex, format);
			this.DirtyThicknesses(false, false);
			this.RemoveBlockIfEmpty(block);
		}

		/// <summary>The format the cell shows: its own, the row's or the column's.</summary>
		internal IWorksheetCellFormat GetResolvedCellFormat(int columnIndex)
		{
			Worksheet worksheet = this.Worksheet;
			return worksheet != null ? worksheet.GetCellFormatElementReadOnly(this, (short)columnIndex) : this.TryGetCellFormat((short)columnIndex);
		}

		/// <summary>The table the cell is part of, or null.</summary>
		internal WorksheetTable GetCellAssociatedTableInternal(short columnIndex)
		{
			Worksheet worksheet = this.Worksheet;
			return worksheet != null ? worksheet.GetCellAssociatedTableInternal(this.Index, columnIndex) : null;
		}

		/// <summary>The text of the cell's address, such as "Sheet1!B3".</summary>
		internal string GetCellAddressString(short columnIndex, CellReferenceMode cellReferenceMode, bool includeWorksheetName, bool useRelativeColumn, bool useRelativeRow)
		{
			string text = FormulaUtilities.CellAddress.GetCellReferenceString(this.Index, columnIndex, useRelativeColumn, useRelativeRow,
				this.Worksheet != null ? this.Worksheet.CurrentFormat : WorkbookFormat.Excel2007, 0, 0, cellReferenceMode);

			if (includeWorksheetName && this.Worksheet != null)
				text = FormulaUtilities.CellAddress.GetSheetPrefix(this.Worksheet.Name) + text;
			return text;
		}

		#endregion // Cell blocks

		#region Calc references

		/// <summary>The reference of the cell that holds its formula; created where missing.</summary>
		internal CellCalcReference GetCellCalcReference(short columnIndex)
		{
			CellCalcReference reference = this.TryGetCellCalcReference(columnIndex, true);
			return reference;
		}

		internal CellCalcReference TryGetCellCalcReference(short columnIndex, bool create)
		{
			CellCalcReference reference = null;
			if (_cellCalcReferences != null)
				_cellCalcReferences.TryGetValue(columnIndex, out reference);

			if (reference == null && create)
			{
				if (_cellCalcReferences == null)
					_cellCalcReferences = new Dictionary<short, CellCalcReference>();

				reference = new CellCalcReference(this, columnIndex);
				_cellCalcReferences.Add(columnIndex, reference);
			}

			return reference;
		}

		/// <summary>The row moved: the values of the workbook's formulas are calculated again when read.</summary>
		internal void DirtyCellCalcReferences()
		{
			Worksheet worksheet = this.Worksheet;
			if (worksheet != null && worksheet.Workbook != null && this.HasCellCalcReferences)
				worksheet.Workbook.CalcEngine.DirtyAllFormulas();
		}

		#endregion // Calc references

		#region Moving cells

		/// <summary>The value and format of one cell, as a shift carries them.</summary>
		internal sealed class CellData
		{
			internal object Value;
			internal WorksheetCellFormatData Format;
		}

		/// <summary>Takes the value and format out of the cell, leaving it empty.</summary>
		internal CellData TakeCell(short columnIndex)
		{
			WorksheetCellBlock block = this.TryGetCellBlock(columnIndex);
			if (block == null)
				return null;

			object value = block.GetValue(columnIndex);
			WorksheetCellFormatData format = block.GetFormat(columnIndex);
			if (value == null && format == null)
				return null;

			SingleTargetFormula formula = value as SingleTargetFormula;
			if (formula != null)
			{
				formula.SetTargetReference(null, null, false);
				if (_cellCalcReferences != null)
					_cellCalcReferences.Remove(columnIndex);
			}

			block.SetValue(columnIndex, null);
			block.SetFormat(columnIndex, null);
			this.RemoveBlockIfEmpty(block);

			return new CellData { Value = value, Format = format };
		}

		/// <summary>Puts a value and format taken from a cell into this row's cell.</summary>
		internal void PutCell(short columnIndex, CellData cell)
		{
			WorksheetCellBlock block = this.GetCellBlock(columnIndex);
			block.SetValue(columnIndex, cell.Value);
			block.SetFormat(columnIndex, cell.Format);
			this.RemoveBlockIfEmpty(block);

			SingleTargetFormula formula = cell.Value as SingleTargetFormula;
			if (formula != null && this.Worksheet != null)
				formula.SetTargetReference(this.GetCellCalcReference(columnIndex), this.Worksheet.Workbook, true);
		}

		/// <summary>Moves the value and format of a cell to another cell, emptying the first.</summary>
		internal static void MoveCell(WorksheetRow sourceRow, short sourceColumnIndex, WorksheetRow targetRow, short targetColumnIndex)
		{
			CellData cell = sourceRow.TakeCell(sourceColumnIndex);
			CellData replaced = targetRow.TakeCell(targetColumnIndex);
			if (replaced != null && replaced.Format != null && replaced.Format.Collection != null)
				replaced.Format.ReleaseEx<WorksheetCellFormatData>();

			if (cell != null)
				targetRow.PutCell(targetColumnIndex, cell);
		}

		#endregion // Moving cells

		#region Clearing

		/// <summary>Clears the values of the row's cells, keeping their formats.</summary>
		internal void ClearCellContents()
		{
			foreach (KeyValuePair<short, WorksheetCellBlock> pair in new List<KeyValuePair<short, WorksheetCellBlock>>(_cellBlocks))
			{
				WorksheetCellBlock block = pair.Value;
				for (short column = block.FirstColumnIndex; column <= block.LastColumnIndex; column++)
				{
					if (block.GetValue(column) != null)
						this.SetCellValueRaw(column, null);
				}
			}

			Worksheet worksheet = this.Worksheet;
			if (worksheet != null && worksheet.Workbook != null)
				worksheet.Workbook.CalcEngine.DirtyAllFormulas();
		}

		/// <summary>
		/// Empties the cells from the first to the last column. Their formats come from the given
		/// row, or the given column, where a shift brings in new cells next to formatted ones;
		/// otherwise from the row's format where asked, or none.
		/// </summary>
		internal void ClearCells(short firstColumnIndex, short lastColumnIndex, bool isInsertingOrDeletingCells,
			WorksheetRow rowForInitializingCellFormat, int? columnIndexForInitializingCellFormat, bool useRowFormatForReset,
			bool shiftsRows, int? indexOfRowOrColumnForOldFormat, CellFormatValueChangedOptions resetCellFormatOptions)
		{
			for (int column = firstColumnIndex; column <= lastColumnIndex; column++)
			{
				short columnIndex = (short)column;
				CellData cell = this.TakeCell(columnIndex);
				if (cell != null && cell.Format != null && cell.Format.Collection != null)
					cell.Format.ReleaseEx<WorksheetCellFormatData>();

				WorksheetCellFormatData newFormat = null;
				if (rowForInitializingCellFormat != null)
					newFormat = rowForInitializingCellFormat.TryGetCellFormat(columnIndex);
				else if (columnIndexForInitializingCellFormat != null)
					newFormat = this.TryGetCellFormat((short)columnIndexForInitializingCellFormat.Value);
				else if (useRowFormatForReset && this.HasCellFormat)
					newFormat = _cellFormat;

				if (newFormat != null)
				{
					WorksheetCellBlock block = this.GetCellBlock(columnIndex);
					block.SetFormat(columnIndex, newFormat.Collection != null
						? newFormat.FindExistingOrAddToCacheEx((GenericCachedCollection<WorksheetCellFormatData>)newFormat.Collection)
						: newFormat);
				}
			}

			Worksheet worksheet = this.Worksheet;
			if (worksheet != null && worksheet.Workbook != null)
				worksheet.Workbook.CalcEngine.DirtyAllFormulas();
		}

		/// <summary>Lets go of what the row's cells hold in the workbook: their formulas' references and their formats.</summary>
		internal void UnhookCells(SharedStringTable sharedStringTable, WorksheetRegionAddress? region)
		{
			foreach (WorksheetCellBlock block in _cellBlocks.Values)
			{
				for (short column = block.FirstColumnIndex; column <= block.LastColumnIndex; column++)
				{
					if (region != null && region.Value.Contains(this.Index, column) == false)
						continue;

					Formula formula = block.GetValue(column) as Formula;
					if (formula != null)
						formula.DisconnectReferences();

					string text = block.GetValue(column) as string;
					if (text != null && sharedStringTable != null)
						sharedStringTable.Release(text);

					WorksheetCellFormatData format = block.GetFormat(column);
					if (format != null && format.Collection != null)
						format.ReleaseEx<WorksheetCellFormatData>();
				}
			}
		}

		#endregion // Clearing

		#region Height and visibility

		/// <summary>The row's own height in twips (-1 where it has none): 0 while hidden, unless all rows count as visible.</summary>
		internal int GetHeight(bool treatAllAsVisible)
		{
			return treatAllAsVisible == false && _hidden ? 0 : _height;
		}

		/// <summary>The height in twips the row takes: 0 while hidden (unless all rows count as visible), else its own or the default.</summary>
		internal int GetResolvedHeight(bool treatAllAsVisible)
		{
			if (treatAllAsVisible == false && _hidden)
				return 0;

			if (_height >= 0)
				return _height;

			Worksheet worksheet = this.Worksheet;
			return worksheet != null ? worksheet.DefaultRowHeight : 255;
		}

		internal void SetHidden(bool value, bool notifyShapes)
		{
			this.HiddenInternal = value;
		}

		/// <summary>The row's height is read again when next asked for.</summary>
		internal void ResetResolvedRowHeight(bool recurse)
		{
			this.OnExtentChanged();
		}

		private void OnExtentChanged()
		{
			Worksheet worksheet = this.Worksheet;
			if (worksheet != null && this.WasRemoved == false)
				worksheet.Rows.ResetHeightCache(this.Index, false);
		}

		/// <summary>Marks the thick borders of the row as to be found again.</summary>
		internal void DirtyThicknesses(bool dirtyAdjacentRows, bool resetHeight)
		{
			_hasThickTop = null;
			_hasThickBottom = null;
		}

		/// <summary>Finds whether cells of the row draw thick borders; true where that changed.</summary>
		internal bool VerifyThicknesses()
		{
			bool thickTop = false, thickBottom = false;
			foreach (WorksheetCellBlock block in _cellBlocks.Values)
			{
				for (short column = block.FirstColumnIndex; column <= block.LastColumnIndex; column++)
				{
					WorksheetCellFormatData format = block.GetFormat(column);
					if (format == null)
						continue;

					thickTop |= Utilities.GetThickness(format.TopBorderStyle) == BorderThickness.Thick;
					thickBottom |= Utilities.GetThickness(format.BottomBorderStyle) == BorderThickness.Thick;
				}
			}

			bool changed = _hasThickTop != thickTop || _hasThickBottom != thickBottom;
			_hasThickTop = thickTop;
			_hasThickBottom = thickBottom;
			return changed;
		}

		#endregion // Height and visibility

		#region Collection

		/// <summary>Takes the format, height and visibility of another row, as an inserted row does of the row above.</summary>
		internal void InitializeFrom(WorksheetRow row)
		{
			if (row._cellFormat != null)
				_cellFormat = row._cellFormat.Collection != null
					? row._cellFormat.FindExistingOrAddToCacheEx((GenericCachedCollection<WorksheetCellFormatData>)row._cellFormat.Collection)
					: row._cellFormat.CloneInternal();

			_height = row._height;
			_hasCustomHeight = row._hasCustomHeight;
			_hidden = row._hidden;
		}

		/// <summary>The row left the worksheet: its formulas are kept by address so an undo can put them back.</summary>
		internal void OnRemovedFromCollection(Dictionary<WorksheetCellAddress, SingleTargetFormula> cellFormulas)
		{
			foreach (KeyValuePair<short, Formula> pair in this.GetCellFormulas())
			{
				SingleTargetFormula formula = pair.Value as SingleTargetFormula;
				if (formula == null)
					continue;

				if (cellFormulas != null)
					cellFormulas[new WorksheetCellAddress(this.Index, pair.Key)] = formula;

				formula.SetTargetReference(null, null, false);
			}

			base.OnRemovedFromCollection();
		}

		internal void OnBeforeReAddedToCollection(Worksheet worksheet, byte collectionVersion)
		{
		}

		/// <summary>An undo put the row back: its formulas take their cells again.</summary>
		internal void OnReAddedToCollection(Worksheet worksheet, Dictionary<WorksheetCellAddress, SingleTargetFormula> cellFormulas)
		{
			base.OnReAddedToCollection(worksheet);

			foreach (KeyValuePair<short, Formula> pair in this.GetCellFormulas())
			{
				SingleTargetFormula formula = pair.Value as SingleTargetFormula;
				if (formula != null)
					formula.SetTargetReference(this.GetCellCalcReference(pair.Key), worksheet.Workbook, true);
			}
		}

		internal void OnCurrentFormatChanged()
		{
			this.DirtyThicknesses(false, false);
		}

		/// <summary>Reports cells past the last column the format allows.</summary>
		internal void VerifyFormatLimits(FormatLimitErrors limitErrors, WorkbookFormat testFormat)
		{
			if (this.Index >= Workbook.GetMaxRowCount(testFormat) && _cellBlocks.Count > 0)
			{
				limitErrors.AddError(Utilities.GetString("LE_FormatLimitError_MaxRows", this.Index + 1, Workbook.GetMaxRowCount(testFormat)));
				return;
			}

			int maxColumnCount = Workbook.GetMaxColumnCount(testFormat);
			foreach (short column in this.PopulatedColumnIndexes)
			{
				if (column >= maxColumnCount)
				{
					limitErrors.AddError(Utilities.GetString("LE_FormatLimitError_MaxColumns", column + 1, maxColumnCount));
					return;
				}
			}
		}

		/// <summary>
		/// Widens the range of used columns to the row's cells in the bounds; null where the row
		/// holds nothing in them.
		/// </summary>
		internal MutableItemRange UpdateUsedRange(MutableItemRange columnRange, short minColumn, short maxColumn)
		{
			bool used = false;
			foreach (CellDataContext cell in this.GetCellsWithData(minColumn, maxColumn, true))
			{
				used = true;
				if (cell.ColumnIndex < columnRange.FirstItem)
					columnRange.FirstItem = cell.ColumnIndex;
				if (cell.ColumnIndex > columnRange.LastItem)
					columnRange.LastItem = cell.ColumnIndex;
			}

			if (used == false && this.HasCellFormat == false && _height < 0 && _hidden == false)
				return null;

			return columnRange;
		}

		#endregion // Collection
	}

	/// <summary>How the text of a cell is made.</summary>
	internal enum TextFormatMode
	{
		/// <summary>The full formatted text, whatever the width of the column.</summary>
		IgnoreCellWidth,
	}

	/// <summary>The cells of a row by column index.</summary>
	public class WorksheetCellCollection
	{
		private readonly WorksheetRow _row;

		internal WorksheetCellCollection(WorksheetRow row)
		{
			_row = row;
		}

		/// <summary>The column of the cell read last while a row is loaded; a cell without a reference follows it.</summary>
		internal short LastLoadedIndex { get; set; } = -1;

		/// <summary>The cell of the column. A cell holds nothing itself: two cells of one address see the same contents.</summary>
		public WorksheetCell this[int index]
		{
			get
			{
				Worksheet worksheet = _row.Worksheet;
				int maxCount = worksheet != null ? worksheet.Columns.MaxCount : Workbook.MaxExcel2007ColumnCount;
				if (index < 0 || index >= maxCount)
					throw new ArgumentOutOfRangeException("index");

				return new WorksheetCell(_row, (short)index);
			}
		}

		/// <summary>The number of the row's cells that hold a value or a format.</summary>
		public int Count
		{
			get
			{
				int count = 0;
				foreach (CellDataContext cell in _row.GetCellsWithData(0, short.MaxValue, true))
					count++;
				return count;
			}
		}
	}

	/// <summary>
	/// The values and formats of 32 neighbouring cells of a row, the row keeping only the blocks
	/// that hold something.
	/// </summary>
	internal sealed class WorksheetCellBlock
	{
		internal const int BlockSize = 32;

		private readonly short _blockIndex;
		private readonly object[] _values = new object[BlockSize];
		private readonly WorksheetCellFormatData[] _formats = new WorksheetCellFormatData[BlockSize];

		internal WorksheetCellBlock(short blockIndex)
		{
			_blockIndex = blockIndex;
		}

		internal short BlockIndex { get { return _blockIndex; } }

		internal short FirstColumnIndex { get { return (short)(_blockIndex * BlockSize); } }

		internal short LastColumnIndex { get { return (short)(_blockIndex * BlockSize + BlockSize - 1); } }

		internal bool IsEmpty
		{
			get
			{
				for (int i = 0; i < BlockSize; i++)
				{
					if (_values[i] != null || _formats[i] != null)
						return false;
				}
				return true;
			}
		}

		internal object GetValue(short columnIndex)
		{
			return _values[columnIndex - this.FirstColumnIndex];
		}

		internal void SetValue(short columnIndex, object value)
		{
			_values[columnIndex - this.FirstColumnIndex] = value;
		}

		internal WorksheetCellFormatData GetFormat(short columnIndex)
		{
			return _formats[columnIndex - this.FirstColumnIndex];
		}

		internal void SetFormat(short columnIndex, WorksheetCellFormatData format)
		{
			_formats[columnIndex - this.FirstColumnIndex] = format;
		}

		internal bool DoesCellHaveValue(short columnIndex)
		{
			return this.GetValue(columnIndex) != null;
		}

		/// <summary>The value the cell holds (a formula, not its result).</summary>
		internal object GetCellValueRaw(WorksheetRow row, short columnIndex, object context)
		{
			return this.GetValue(columnIndex);
		}

		/// <summary>Stores the value through the row; the block stays the same one, so newBlock is null.</summary>
		internal void SetCellValueRaw(WorksheetRow row, short columnIndex, object value, out WorksheetCellBlock newBlock, bool checkForBlockingValues, bool isLoading)
		{
			// A plain entry of a package's shared string table is kept as its text, as cells keep text.
			StringElement element = value as StringElement;
			row.SetCellValueRaw(columnIndex, element != null ? element.ToString() : value);
			newBlock = null;
		}

		/// <summary>True where the cell's value is calculated, so a file keeps its formula and its result.</summary>
		internal bool DoesCellUseCalculations(object dataType, object cellValue)
		{
			return cellValue is Formula;
		}

		/// <summary>True for text values, plain or formatted.</summary>
		internal static bool IsStringValue(object value)
		{
			return value is string || value is FormattedString;
		}
	}

	/// <summary>One cell of a row that holds something, as the row hands it out.</summary>
	internal sealed class CellDataContext
	{
		internal readonly WorksheetCellBlock CellBlock;
		internal readonly short ColumnIndex;
		internal readonly object CellValue;

		/// <summary>The cell's own format; a writer gives a cell without one the format it takes.</summary>
		internal WorksheetCellFormatData CellFormatData;

		internal CellDataContext(WorksheetCellBlock cellBlock, short columnIndex, object cellValue, WorksheetCellFormatData cellFormatData)
		{
			this.CellBlock = cellBlock;
			this.ColumnIndex = columnIndex;
			this.CellValue = cellValue;
			this.CellFormatData = cellFormatData;
		}

		internal bool HasValue { get { return this.CellValue != null; } }

		/// <summary>The kind of the value, as a file stores it.</summary>
		internal Type DataType { get { return this.CellValue != null ? this.CellValue.GetType() : null; } }
	}
}
