using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq;

using Infragistics.Documents.Excel.CalcEngine;

namespace Infragistics.Documents.Excel.FormulaUtilities.CalcEngine
{
	/// <summary>
	/// Reference to one cell, given by a row and a column index. It owns at most one formula. Its
	/// value comes from that formula's calculated value, or else from the value stored in the cell.
	/// </summary>
	internal abstract class CellCalcReferenceBase : RefBase
	{
		public CellCalcReferenceBase( WorksheetRow row, Int16 columnIndex )
		{
			_rowReadOnly = row;
			_columnIndexReadOnly = columnIndex;
		}

		public sealed override Boolean CanOwnFormula { get { return true; } }
		public sealed override Int16 ColumnIndex { get { return _columnIndexReadOnly; } }
		public sealed override Object Context
		{
			get
			{
				WorksheetRow row = this.Row;
				Int16 columnIndex = this.ColumnIndex;

				// A missing row or a negative column means this is not a real cell, so the
				// reference itself serves as the context.
				if ( null == row || this.ColumnIndex < 0 )
					return this;

				return row.Cells[ columnIndex ];
			}
		}

		public sealed override String ElementName
		{
			get
			{
				// We want to minimize the amount of string building we do
				// here because WorksheetRow.GetCellAddressString
				// always builds a new string each time, so the cached
				// name is reused while the sheet name still matches.
				if ( null != _cachedElementName )
				{
					// Compare sheet names.
					String sheetName = this.Worksheet.Name;
					// A cached name can match only if it is longer than the sheet name plus '!'.
					// For sheet "Data" (4 characters), "Data!A1" (7) qualifies.
					if ( sheetName.Length + 1 < _cachedElementName.Length )
					{
						// Quotes are skipped only before or right after the sheet name. After the
						// sheet name, the next character must be '!'. For example, sheet "My Data"
						// matches "'My Data'!B2". Any other character drops the cache.
						int i = 0, j = 0;
						for ( ; i < _cachedElementName.Length; i++ )
						{
							Char c = _cachedElementName[ i ];
							if ( c == '\'' )
							{
								if ( j != 0 && j != sheetName.Length )
								{
									_cachedElementName = null;
									break;
								}

								continue;
							}

							if ( j < sheetName.Length )
							{
								if ( sheetName[ j++ ] != c )
								{
									_cachedElementName = null;
									break;
								}

								continue;
							}

							if ( c == '!' )
							{
								// success!
								break;
							}
							else
							{
								_cachedElementName = null;
								break;
							}
						}

						if ( null != _cachedElementName )
							return _cachedElementName;
					}
				}

				// Only the sheet part is checked above, so a renamed worksheet forces a rebuild.
				// Moving to a new cell goes through Initialize, which clears the cache.
				_cachedElementName = _rowReadOnly.GetCellAddressString( _columnIndexReadOnly, CellReferenceMode.A1, true, false, false );
				return _cachedElementName;
			}
		}
		public sealed override SingleTargetFormula Formula { get { return _formula; } }
		public sealed override IList<WorksheetRegion> GetRegionGroup()
		{
			return new WorksheetRegion[]
				{
					_rowReadOnly.Worksheet.GetCachedRegion( _rowReadOnly.Index, _columnIndexReadOnly, _rowReadOnly.Index, _columnIndexReadOnly )
				};
		}
		
		public override Boolean IntersectsWith( Worksheet targetWorksheet, WorksheetRegionAddress targetRegionAddress )
		{
			// Different worksheets never intersect, even when the addresses overlap.
			if ( _rowReadOnly.Worksheet != targetWorksheet )
				return false;

			return targetRegionAddress.Contains( _rowReadOnly.Index, _columnIndexReadOnly );
		}

		public override IExcelCalcReferenceCollectionEx Predecessors
		{
			get
			{
				// There is nothing to link in this reference, but the formula can have a non-empty set.
				return _formula ?? base.Predecessors;
			}
		}

		public sealed override WorksheetRow Row { get { return _rowReadOnly; } }

		protected sealed override void SetFormula( SingleTargetFormula formula )
		{
			// This reference can't be used with multiple formulas, so we can just do a simple assignment.
			_formula = formula;
		}

		protected sealed override void SetValue( ExcelCalcValue value )
		{
			// Without a formula there is nowhere to store a calculated value. The cell's own value
			// is read from the row instead.
			if ( null == _formula )
				return;

			Object valueToSet = value.GetResolvedValue();
			
			// We should convert a null resolved value to 0 instead of just assigning it.
			//
			if (Utilities.IsNullResolved(valueToSet))
				valueToSet = 0.0;
			else if (valueToSet is HyperlinkResult && !(value.Value is HyperlinkResult))
				valueToSet = valueToSet.ToString();

			_formula.CalculatedValue = new ExcelCalcValue( valueToSet );
		}

		protected override ExcelCalcValue ValueInternal
		{
			get
			{
				// A worksheet with no workbook yields #REF! rather than a cell value.
				if ( _rowReadOnly.Worksheet.Workbook == null )
					return ExcelReferenceError.Instance.Value;
				else if ( _formula != null )
					return _formula.CalculatedValue;
				else
				{
					object value = _rowReadOnly.GetCellValueInternal( _columnIndexReadOnly );
					return CalcUtilities.CreateExcelCalcValue( value );
				}
			}
		}

		public sealed override Workbook Workbook { get { return _rowReadOnly.Worksheet.Workbook; } }

		/// <summary>
		/// Retrieves the respective address indexes used by the specified reference in relation to its position in an array formula.
		/// </summary>
		/// <param name="relativeColumn">The relative column index</param>
		/// <param name="relativeRow">The relative row index</param>
		public void GetRelativeAddressesInArrayFormula( out int relativeColumn, out int relativeRow )
		{
			ArrayInteriorFormula arrayFormula = this.Formula as ArrayInteriorFormula;
			
			// A cell outside any array formula reports offsets (0, 0).
			if ( arrayFormula == null )
			{
				relativeRow = 0;
				relativeColumn = 0;
				return;
			}

			WorksheetRegion rgn = arrayFormula.ArrayFormula.CellRange;

			// Offsets run from the top-left corner of the array range. Row 5, column 3 in a range
			// starting at row 4, column 2 gives (1, 1).
			relativeRow = _rowReadOnly.Index - rgn.FirstRow;
			relativeColumn = _columnIndexReadOnly - rgn.FirstColumn;
		}

		/// <summary>
		/// Re-points the reference at another cell. The cached name is cleared because it described
		/// the old cell.
		/// </summary>
		protected void Initialize( WorksheetRow row, Int16 columnIndex )
		{
			_cachedElementName = null;
			_rowReadOnly = row;
			_columnIndexReadOnly = columnIndex;
		}

		internal Boolean HasArrayFormula { get { return _formula != null && _formula.IsArrayInteriorFormula; } }

		public Boolean IsColumnHidden { get { return _rowReadOnly.Worksheet.IsColumnHidden( _columnIndexReadOnly ); } }

		public Boolean IsHidden 
		{
			get
			{
				if ( _rowReadOnly.Hidden )
					return true;

				return _rowReadOnly.Worksheet.IsColumnHidden( _columnIndexReadOnly );
			}
		}

		public Boolean IsRowHidden { get { return _rowReadOnly.Hidden; } }

		String _cachedElementName;
		protected Int16 _columnIndexReadOnly;
		SingleTargetFormula _formula;
		protected WorksheetRow _rowReadOnly;

	}
}
