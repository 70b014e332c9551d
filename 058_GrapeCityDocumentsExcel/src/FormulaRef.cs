/*
 * A named dependency slot of a formula, identified by sheet index, sheet name and local name, and
 * bound either to a fixed reference result or to a Formula2. SetResult and SetFormula each clear
 * the other binding. The slot's scope is passed on to whatever it is bound to. Evaluate prefers a
 * name found in the evaluation state, then the stored result, then the bound formula.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class FormulaRef
	{
		private readonly int sheetIndex;

		private readonly string sheetName;

		private readonly string localName;

		private CalcReferenceBase result;

		private Formula2 formula;

		private CalcContextBase scope;

		private bool isMarked;

		public bool IsMarked
		{
			get
			{
				return isMarked;
			}
			set
			{
				isMarked = value;
			}
		}

		public bool IsEmpty
		{
			get
			{
				return formula == null && result == null;
			}
		}

		public int SheetIndex
		{
			get
			{
				return sheetIndex;
			}
		}

		public string SheetName
		{
			get
			{
				return sheetName;
			}
		}

		public string LocalName
		{
			get
			{
				return localName;
			}
		}

		/// <summary>
		/// When bound to a formula, this reports that formula's CanCache; otherwise it is true only
		/// for an empty stored result.
		/// </summary>
		public bool HasError
		{
			get
			{
				if (formula != null)
				{
					return formula.CanCache;
				}
				return result != null && result.IsEmpty;
			}
		}

		public Formula2 Formula
		{
			get
			{
				return formula;
			}
		}

		/// <summary>
		/// Setting the scope pushes the new context to the bound result as its Owner, or to the
		/// bound formula as its Sheet.
		/// </summary>
		public CalcContextBase Scope
		{
			get
			{
				return scope;
			}
			set
			{
				scope = value;
				if (result != null)
				{
					result.Owner = scope;
				}
				if (formula != null)
				{
					formula.Sheet = scope;
				}
			}
		}

		public FormulaRef(int sheetIndex, string sheetName, string localName)
		{
			this.localName = localName;
			this.sheetIndex = sheetIndex;
			this.sheetName = sheetName;
		}

		/// <summary>
		/// The state is searched by the culture's upper-cased name only when no formula is bound or
		/// the formula's root has no Results. A lambda-kind match is replaced by its evaluated
		/// EntryTable and stored. With nothing bound, a reset CalcRange is stored and returned. A
		/// cacheable formula's result is stored, so later calls return it without evaluating again.
		/// </summary>
		public CalcReferenceBase Evaluate(EvalContext state)
		{
			CalcReferenceBase found = null;
			if (formula == null)
			{
				found = state.FindName(localName.ToUpper(state.Sheet.Workbook.Culture.cc));
			}
			else if (formula.Root.Results.Count == 0)
			{
				found = state.FindName(localName.ToUpper(state.Sheet.Workbook.Culture.cc));
			}
			if (found != null)
			{
				if (found.RefKind == ReferenceKind2.Lambda)
				{
					result = found.EntryTable.Evaluate(state);
				}
				else
				{
					result = found;
				}
				return result;
			}
			if (result != null)
			{
				if (result.IsVolatile && result.ValueType == ValueKind2.Error)
				{
					state.Error = result.ErrorValue;
				}
				return result;
			}
			if (formula == null)
			{
				result = new CalcRange(state.Context, true);
				result.OnReset();
				return result;
			}
			if (formula.CanCache)
			{
				result = formula.Evaluate(state);
				return result;
			}
			return formula.Evaluate(state);
		}

		public void SetResult(CalcReferenceBase value)
		{
			result = value;
			result.Owner = scope;
			formula = null;
		}

		public void SetFormula(Formula2 value)
		{
			formula = value;
			formula.Sheet = scope;
			result = null;
		}

		/// <summary>
		/// Expects the slot to be bound. A formula passes the walk on through UpdateDependencies; a
		/// stored result reports its own span.
		/// </summary>
		public IndexSpan Calculate(CalculationTarget target, bool force, WorksheetCalc sheetCalc, HashSet<Formula2> visited = null)
		{
			if (formula != null)
			{
				return formula.UpdateDependencies(target, force, sheetCalc, visited);
			}
			return result.Transpose(force);
		}

		/// <summary>
		/// Clones the bound result or formula; scope and IsMarked are not carried over.
		/// </summary>
		public FormulaRef Clone()
		{
			FormulaRef clone = new FormulaRef(sheetIndex, sheetName, localName);
			if (result != null)
			{
				clone.result = result.Clone();
			}
			if (formula != null)
			{
				clone.formula = formula.Clone();
			}
			return clone;
		}
	}
}
