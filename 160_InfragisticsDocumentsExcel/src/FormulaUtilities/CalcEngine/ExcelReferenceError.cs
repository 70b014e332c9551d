/*
 * Represents the #REF! error as one shared reference that links to nothing, contains and subsumes
 * nothing, and whose value is always the reference error. CellCalcReferenceBase returns its value
 * when a cell's worksheet has no workbook.
 */
using System;
using System.Runtime.CompilerServices;

using Infragistics.Documents.Excel.CalcEngine;

namespace Infragistics.Documents.Excel.FormulaUtilities.CalcEngine
{
	/// <summary>
	/// A reference type used to represent an error reference, #REF!
	/// </summary>
	internal sealed class ExcelReferenceError : RefBase
	{
		public static readonly ExcelReferenceError Instance = new ExcelReferenceError();

		private ExcelReferenceError()
		{
		}

		public override void AddSuccessor( RefBase successor )
		{
			// Don't need to link anything.
		}

		/// <summary>
		/// Column -1 and a null row mean this reference points at no cell.
		/// </summary>
		public sealed override Int16 ColumnIndex { get { return -1; } }

		public sealed override Boolean ContainsReference( IExcelCalcReference inReference )
		{
			return false;
		}

		public sealed override String ElementName { get { return "#REF!"; } }

		protected override Boolean EqualsReferenceHelper( IExcelCalcReference resolvedReference )
		{
			var rv = resolvedReference as ExcelReferenceError;
			// Any ExcelReferenceError counts as equal, since only the shared instance exists.
			return null != rv;
		}

		public override Int32 GetHashCode()
		{
			// A constant hash agrees with that equality.
			return 1;
		}

		public sealed override Boolean IsSubsetReference( IExcelCalcReference inReference )
		{
			return false;
		}

		public sealed override WorksheetRow Row { get { return null; } }

		protected sealed override ExcelCalcValue ValueInternal
		{
			get
			{
				return new ExcelCalcValue( ExcelCalcErrorValue.ReferenceError );
			}
		}
	}
}
