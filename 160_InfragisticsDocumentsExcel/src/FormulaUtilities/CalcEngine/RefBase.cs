using System;
using System.Collections;
using System.Collections.Generic;
using Infragistics.Documents.Excel.CalcEngine;

namespace Infragistics.Documents.Excel.FormulaUtilities.CalcEngine
{
	/// <summary>Something a formula can refer to: a cell, a region or a named reference.</summary>
	internal interface IExcelCalcReference
	{
		ExcelCalcValue Value { get; }

		string ElementName { get; }

		object Context { get; }

		bool ContainsReference(IExcelCalcReference inReference);

		bool IsSubsetReference(IExcelCalcReference inReference);
	}

	/// <summary>The references a formula reads: the cells and regions it depends on.</summary>
	internal interface IExcelCalcReferenceCollectionEx : IEnumerable<IExcelCalcReference>
	{
	}

	/// <summary>
	/// Base of the references of the calculation: a cell, a region, a named reference or the
	/// #REF! error. A reference that can own a formula (a cell) takes its value from it.
	/// </summary>
	internal abstract class RefBase : IExcelCalcReference
	{
		private static readonly IExcelCalcReferenceCollectionEx EmptyReferences = new ReferenceList(new IExcelCalcReference[0]);

		#region Properties

		public virtual bool CanOwnFormula { get { return false; } }

		public virtual short ColumnIndex { get { return -1; } }

		/// <summary>The object the reference stands for: a cell, a region or the reference itself.</summary>
		public virtual object Context { get { return this; } }

		public abstract string ElementName { get; }

		public virtual SingleTargetFormula Formula { get { return null; } }

		/// <summary>The references this one reads: none, unless it owns a formula.</summary>
		public virtual IExcelCalcReferenceCollectionEx Predecessors { get { return EmptyReferences; } }

		public virtual WorksheetRow Row { get { return null; } }

		/// <summary>The value, calculated first where the reference owns a formula.</summary>
		public ExcelCalcValue Value { get { return this.ValueInternal; } }

		protected abstract ExcelCalcValue ValueInternal { get; }

		public virtual Workbook Workbook
		{
			get
			{
				WorksheetRow row = this.Row;
				return row != null && row.Worksheet != null ? row.Worksheet.Workbook : null;
			}
		}

		public virtual Worksheet Worksheet
		{
			get
			{
				WorksheetRow row = this.Row;
				return row != null ? row.Worksheet : null;
			}
		}

		/// <summary>False for a reference that only stands in for a formula's position.</summary>
		protected virtual bool ShouldAddFormulaToCalcNetwork { get { return true; } }

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Values are calculated when they are read, so a reference keeps no list of the
		/// references that read it.
		/// </summary>
		public virtual void AddSuccessor(RefBase successor)
		{
		}

		public virtual bool ContainsReference(IExcelCalcReference inReference)
		{
			return this.Equals(inReference);
		}

		public virtual IList<WorksheetRegion> GetRegionGroup()
		{
			return null;
		}

		public virtual bool IntersectsWith(Worksheet targetWorksheet, WorksheetRegionAddress targetRegionAddress)
		{
			return false;
		}

		public virtual bool IsSubsetReference(IExcelCalcReference inReference)
		{
			return this.Equals(inReference);
		}

		/// <summary>Puts the formula in the reference, replacing the one it had.</summary>
		internal void SetFormulaInternal(SingleTargetFormula formula)
		{
			this.SetFormula(formula);
		}

		protected virtual void SetFormula(SingleTargetFormula formula)
		{
		}

		/// <summary>
		/// Puts the formula in the reference. Where addToCalcNetwork is true the workbook's
		/// formulas are calculated again (not while loading); where calculateNow is true this
		/// one at once.
		/// </summary>
		internal void SetFormula(SingleTargetFormula formula, bool calculateNow, bool addToCalcNetwork, bool isLoading)
		{
			this.SetFormula(formula);

			Workbook workbook = this.Workbook;
			if (workbook == null || formula == null)
				return;

			if (addToCalcNetwork && isLoading == false)
				workbook.CalcEngine.DirtyAllFormulas();

			if (calculateNow)
				formula.Evaluate(workbook);
		}

		/// <summary>Stores the calculated value where the reference owns a formula.</summary>
		internal void SetValueInternal(ExcelCalcValue value)
		{
			this.SetValue(value);
		}

		protected virtual void SetValue(ExcelCalcValue value)
		{
		}

		protected abstract bool EqualsReferenceHelper(IExcelCalcReference resolvedReference);

		public override bool Equals(object obj)
		{
			IExcelCalcReference reference = obj as IExcelCalcReference;
			if (reference == null)
				return false;

			if (object.ReferenceEquals(this, reference))
				return true;

			return this.EqualsReferenceHelper(reference);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return this.ElementName;
		}

		#endregion // Methods

		#region ReferenceList class

		/// <summary>A fixed list of references.</summary>
		internal sealed class ReferenceList : IExcelCalcReferenceCollectionEx
		{
			private readonly IList<IExcelCalcReference> _references;

			internal ReferenceList(IList<IExcelCalcReference> references)
			{
				_references = references;
			}

			public IEnumerator<IExcelCalcReference> GetEnumerator()
			{
				return _references.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator();
			}
		}

		#endregion // ReferenceList class
	}

	/// <summary>The reference to a cell of a worksheet that holds the cell's formula.</summary>
	internal sealed class CellCalcReference : CellCalcReferenceBase
	{
		internal CellCalcReference(WorksheetRow row, short columnIndex)
			: base(row, columnIndex)
		{
		}

		/// <summary>
		/// True where the cell's array formula came from a file that asked for it to be
		/// calculated on load, so that the saved file asks again.
		/// </summary>
		internal bool ShouldBeRecalculatedOnNextLoad()
		{
			ArrayInteriorFormula interior = this.Row.GetCellValueRaw(this.ColumnIndex) as ArrayInteriorFormula;
			return interior != null && interior.ArrayFormula.IsDirtyOnLoad;
		}

		protected override bool EqualsReferenceHelper(IExcelCalcReference resolvedReference)
		{
			CellCalcReferenceBase other = resolvedReference as CellCalcReferenceBase;
			return other != null && other.Row == this.Row && other.ColumnIndex == this.ColumnIndex;
		}

		public override int GetHashCode()
		{
			return this.Row.GetHashCode() ^ this.ColumnIndex;
		}
	}

	/// <summary>
	/// A reference to a cell that the calculation uses for a while, such as the cell a
	/// conditional format or a chart formula is evaluated for. It owns no formula of the cell.
	/// </summary>
	internal sealed class TempCellCalcReference : CellCalcReferenceBase
	{
		private readonly bool _useCellValue;

		/// <param name="useCellValue">True when reading the reference gives the cell's value; otherwise it gives nothing.</param>
		internal TempCellCalcReference(bool useCellValue, Sheet sheet, WorksheetCellAddress address)
			: base(GetRow(sheet, address), address.ColumnIndex)
		{
			_useCellValue = useCellValue;
		}

		protected override ExcelCalcValue ValueInternal
		{
			get { return _useCellValue ? base.ValueInternal : new ExcelCalcValue(); }
		}

		protected override bool ShouldAddFormulaToCalcNetwork { get { return false; } }

		protected override bool EqualsReferenceHelper(IExcelCalcReference resolvedReference)
		{
			CellCalcReferenceBase other = resolvedReference as CellCalcReferenceBase;
			return other != null && other.Row == this.Row && other.ColumnIndex == this.ColumnIndex;
		}

		public override int GetHashCode()
		{
			return this.Row.GetHashCode() ^ this.ColumnIndex;
		}

		// A chart sheet has no cells: its formulas are evaluated for a detached row that belongs
		// to no worksheet's rows.
		private static WorksheetRow GetRow(Sheet sheet, WorksheetCellAddress address)
		{
			Worksheet worksheet = sheet as Worksheet;
			if (worksheet != null)
				return worksheet.Rows.GetIfCreated(address.RowIndex) ?? new WorksheetRow(worksheet, address.RowIndex);

			return new WorksheetRow(null, address.RowIndex);
		}
	}

	/// <summary>The reference to a named reference of the workbook.</summary>
	internal sealed class NamedReferenceCalcReference : RefBase
	{
		private readonly NamedReference _namedReference;

		internal NamedReferenceCalcReference(NamedReference namedReference)
		{
			_namedReference = namedReference;
		}

		public override object Context { get { return _namedReference; } }

		public override string ElementName { get { return _namedReference.Name; } }

		public override Workbook Workbook { get { return _namedReference.Workbook; } }

		protected override ExcelCalcValue ValueInternal
		{
			get { return _namedReference.CalculateValue(); }
		}

		protected override bool EqualsReferenceHelper(IExcelCalcReference resolvedReference)
		{
			NamedReferenceCalcReference other = resolvedReference as NamedReferenceCalcReference;
			return other != null && other._namedReference == _namedReference;
		}

		public override int GetHashCode()
		{
			return _namedReference.GetHashCode();
		}
	}
}
