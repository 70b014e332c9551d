using System;
using System.Runtime.CompilerServices;
using System.Linq;

using Infragistics.Documents.Excel.CalcEngine;

namespace Infragistics.Documents.Excel.FormulaUtilities.CalcEngine
{
	/// <summary>
	/// Reference used to evaluate a validation rule at a cell. It is never added to the calc
	/// network, never contains other references and has no predecessors.
	/// </summary>
	internal sealed class DataValidationCalcReference : CellCalcReferenceBase
	{
		public DataValidationCalcReference( WorksheetRow row, Int16 columnIndex, Boolean requiresScalar )
			: base( row, columnIndex )
		{
			this.RequiresScalar = requiresScalar;
			this.IsDirty = true;
		}

		public override Boolean ContainsReference( IExcelCalcReference inReference )
		{
			return false;
		}

		protected override Boolean EqualsReferenceHelper( IExcelCalcReference resolvedReference )
		{
			DataValidationCalcReference rv = resolvedReference as DataValidationCalcReference;
			if ( null == rv )
				return false;

			// Equality uses only the row instance and the column. RequiresScalar is ignored.
			return _rowReadOnly == rv._rowReadOnly && _columnIndexReadOnly == rv._columnIndexReadOnly;
		}

		public override Int32 GetHashCode()
		{
			// The column is shifted into the upper 16 bits. Equal references give equal hashes.
			return _rowReadOnly.GetHashCode() ^ _columnIndexReadOnly << 16;
		}
		
		public sealed override Boolean IsSubsetReference( IExcelCalcReference inReference )
		{
			return false;
		}

		public override IExcelCalcReferenceCollectionEx Predecessors
		{
			get
			{
				return EmptyReferencesCollection.Instance;
			}
		}

		protected override bool ShouldAddFormulaToCalcNetwork
		{
			get
			{
				return false;
			}
		}
		
		protected sealed override ExcelCalcValue ValueInternal
		{
			get
			{
				// We can return the value from the actual validation formula because its value would always be 
				// a relative reference to the cell containing the data validation which means it would never
				// automatically change - the other reference wold be updated to the target cell when the formula is
				// written.

				return this.Formula.CalculatedValue;
			}
		}

		public Boolean RequiresScalar { get; private set; }
	}
}
