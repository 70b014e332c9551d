/*
 * Wraps a cell reference or constant range and forwards every typed read to it. Evaluate first
 * checks that each named sheet in its areas exists and returns a CalcError.Ref range if one does
 * not. The typed readers skip that check. Setting Context also sets the target's owner sheet.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	internal class ReferenceArgument : Argument
	{
		private CalcReferenceBase Target
		{
			get
			{
				return this.target;
			}
			set
			{
				this.target = value;
			}
		}

		public override bool IsResolved
		{
			get
			{
				// The argument counts as resolved only when its target is a formula, which limits
				// what the IsValueOnly setter stores.
				return this.Target.IsFormula;
			}
		}

		public bool IsSingleReference()
		{
			// Returns false when Ranges is null, when it holds more than one area, or when any
			// area is wider than one column or no taller than one row. A1:A5 passes; A1 and A1:B5
			// do not.
			bool flag = this.Target.Ranges == null;
			if (flag)
			{
				return false;
			}
			bool flag2 = this.Target.Ranges.Count() > 1;
			if (flag2)
			{
				return false;
			}
			foreach (CellReference reference in this.Target.Ranges)
			{
				if (reference.ColumnCount > 1)
				{
					return false;
				}
				if (reference.RowCount <= 1)
				{
					return false;
				}
			}
			return true;
		}

		public override CalcContext Context
		{
			get
			{
				return base.Context;
			}
			set
			{
				base.Context = value;
				bool flag = this.Target != null;
				if (flag)
				{
					// A null context detaches the target from any sheet.
					bool flag2 = value == null;
					if (flag2)
					{
						this.Target.Owner = null;
					}
					else
					{
						this.Target.Owner = value.Sheet;
					}
				}
			}
		}

		public ReferenceArgument(CalcContext2 host, CellMatrix matrix)
		{
			this.Target = new CalcRange(host, true);
			this.Target.OnArea(matrix);
		}

		public ReferenceArgument(CalcReferenceBase reference)
		{
			this.Target = reference;
		}

		public override CalcReferenceBase Evaluate(EvalContext context)
		{
			foreach (CellReference reference in this.Target.Ranges)
			{
				bool flag = reference.SheetIndex == 0;
				if (flag)
				{
					bool flag2 = !string.IsNullOrEmpty(reference.SheetName);
					if (flag2)
					{
						bool flag3 = context.Sheet.Workbook.GetSheet(reference.SheetName, true) != null;
						if (flag3)
						{
							continue;
						}
						context.Error = CalcError.Ref;
						var range = new CalcRange(context.Context, true);
						range.OnError(CalcError.Ref);
						return range;
					}
					else if (!string.IsNullOrEmpty(reference.EndSheetName))
					{
						bool flag4 = context.Sheet.Workbook.GetSheet(reference.EndSheetName, true) != null;
						if (!flag4)
						{
							context.Error = CalcError.Ref;
							var range2 = new CalcRange(context.Context, true);
							range2.OnError(CalcError.Ref);
							return range2;
						}
					}
				}
			}
			// The target itself is returned, so callers share it with this argument.
			return this.Target;
		}

		public override CalcValue EvaluateValue(EvalContext context)
		{
			return this.Target.Evaluate(context);
		}

		public override double EvaluateNumber(EvalContext context)
		{
			return this.Target.EvaluateNumber(context);
		}

		public override string EvaluateText(EvalContext context)
		{
			return this.Target.EvaluateText(context);
		}

		public override bool EvaluateLogical(EvalContext context)
		{
			return this.Target.EvaluateBool(context);
		}

		private CalcReferenceBase target;
	}
}
