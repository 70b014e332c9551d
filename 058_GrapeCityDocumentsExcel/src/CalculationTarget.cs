/*
 * Holds the cell and output range for one formula evaluation (CalculationTarget) and wraps it as a
 * task the scheduler can run (FormulaCalculation). The task takes its state from the target's
 * Result node: a valid node means Completed, a dirty or child-ready node means Ready, anything
 * else means Wait, and its Completed callback is stored on that node's StateChanged. Run evaluates
 * the formula key at the target cell, and GetOutput evaluates it again to return either a matrix
 * or a single value for the scheduler to write back.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class CalculationTarget
	{
		private IWorksheet3 sheet;
		private int row;
		private int column;
		private CellRange4 range;
		private CalcNode2 result;
		private CalcNode2 secondaryResult;
		private Formula2 key;

		public IWorksheet3 Sheet { get { return this.sheet; } set { this.sheet = value; } }
		public int Row { get { return this.row; } set { this.row = value; } }
		public int Column { get { return this.column; } set { this.column = value; } }
		//
		// 摘要:
		//     计算公式的结果要写入的矩形区域。
		//
		public CellRange4 Range { get { return this.range; } set { this.range = value; } }

		/// <summary>
		/// 当前正在运行的行为。
		/// </summary>
		public CalcNode2 Result { get { return result; } set { result = value; } }

		public CalcNode2 SecondaryResult { get { return secondaryResult; } set { secondaryResult = value; } }

		public Formula2 Key { get { return key; } set { key = value; } }

		/// <summary>
		/// False while no node has been assigned.
		/// </summary>
		public bool IsReady
		{
			get
			{
				return Result != null && Result.IsValid;
			}
		}

		/// <summary>
		/// Keyed by formula, then by string, to a formula.
		/// </summary>
		public Dictionary<Formula2, Dictionary<string, Formula2>> dependencies = new Dictionary<Formula2, Dictionary<string, Formula2>>();

		public CalculationTarget(IWorksheet3 sheet, int row, int column, CellRange4 range)
		{
			this.Sheet = sheet;
			this.Row = row;
			this.Column = column;
			this.Range = range;
		}
	}

	internal class FormulaCalculation : ICalcTask
	{
		private readonly bool isArray; // true 表示数组公式。
		private CalculationTarget target;
		private Formula2 key;

		/// <summary>
		/// Returns an empty SheetRange (Sheet null) once the cell no longer holds a formula; the
		/// scheduler uses that to free the task's slot.
		/// </summary>
		public SheetRange Result
		{
			get
			{
				if (this.Target.Sheet.GetValueType(this.Target.Row, this.Target.Column) != ValueTypeFlags.Formula)
				{
					return default(SheetRange);
				}
				return this.Target.Sheet.GetCellReference(this.Target.Row, this.Target.Column);
			}
		}

		public CalculationTarget Target { get { return this.target; } set { this.target = value; } }

		public Formula2 Key { get { return this.key; } set { this.key = value; } }

		/// <summary>
		/// Read fresh on every access, so the state follows the node; Target.Result must be set
		/// before State, Completed, Run or GetOutput are used.
		/// </summary>
		public CalcTaskState State {
			get
			{
				if (this.Target.Result.IsValid)
				{
					return CalcTaskState.Completed;
				}
				else if (this.Target.Result.IsDirty || this.Target.Result.IsChildReady)
				{
					return CalcTaskState.Ready;
				}
				else
				{
					return CalcTaskState.Wait;
				}
			}
		}

		public Action Completed {
			get
			{
				return this.Target.Result.StateChanged;
			}
			set
			{
				this.Target.Result.StateChanged = value;
			}
		}

		/// <summary>
		/// Does nothing unless the task is Ready. With isArray set it uses CalculateAt, otherwise
		/// CalculateArrayAt; the out flags are discarded.
		/// </summary>
		public void Run() 
		{
			if (this.State != CalcTaskState.Ready)
			{
				return;
			}
			bool flag;
			if (this.isArray)
			{
				this.Key.CalculateAt(this.Target.Sheet, this.Target.Row, this.Target.Column, this.Target.Range, out flag, false, this.Target);
			}
			else
			{
				bool flag2;
				this.Key.CalculateArrayAt(this.Target.Sheet, this.Target.Row, this.Target.Column, this.Target.Range, out flag2, false, this.Target);
			}
		}

		public object GetOutput()
		{
			bool flag;
			if (this.isArray)
			{
				// Takes the result as a matrix and fixes each element in place: empty elements get
				// NumberValue 0, and user-defined values with no index are added to the workbook's
				// object table with the new index stored.
				var matrix = this.Key.CalculateAt(this.Target.Sheet, this.Target.Row, this.Target.Column, this.Target.Range, out flag, false, this.Target).GetRange(0, AllocationKind.None);
				for (int row = 0; row < matrix.GetDimension(0); row++)
				{
					for (int column = 0; column < matrix.GetDimension(1); column++)
					{
						var value = matrix[row, column];
						if (value.Type == ValueKind2.Empty)
						{
							value.NumberValue = 0;
							matrix[row, column] = value; // user defined class is a structure.
						}
						if (value.RawType == ValueKind2.UserDefined && value.UserIndex < 0)
						{
							int index = this.Target.Sheet.Workbook.ObjectTable.Add(value.UserValue, 1);
							value.UserIndex = index;
							matrix[row, column] = value; // user defined class is a structure.
						}
					}
				}

				// The whole matrix is returned only for array results; otherwise just the top-left
				// element.
				if (this.Key.IsArrayResult) 
				{
					return matrix;
				}
				else
				{
					return matrix[0, 0];
				}
			}
			else
			{
				bool flag2;
				// The non-array path returns the CalculateArrayAt result as it is.
				return this.Key.CalculateArrayAt(this.Target.Sheet, this.Target.Row, this.Target.Column, this.Target.Range, out flag2, false, this.Target);
			}
		}

		public FormulaCalculation(CalculationTarget target, Formula2 key, bool isArray)
		{
			this.Target = target;
			this.Key = key;
			this.isArray = isArray;
		}
	}
}
