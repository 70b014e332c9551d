/*
 * Wraps a formula string that an IFormulaResolver turns into a .NET value each time the argument
 * is evaluated. Nothing is cached, so every Evaluate* call runs the resolver again. The result
 * becomes a constant CalcRange: arrays become a matrix area, and scalars become a number, text,
 * logical, error or boxed value. The typed readers then evaluate that range with the same context.
 */
using GrapeCity.Documents.Excel.Resources;
using System;

namespace GrapeCity.Documents.Excel
{
	internal class FormulaArgument : Argument
	{
		public FormulaArgument(string formula, IFormulaResolver resolver)
		{
			this.formula = formula;
			this.resolver = resolver;
		}

		private object ToPlainValue(object value, bool keepOther = false)
		{
			// Every listed numeric type becomes a double. DateTime becomes a date serial, TimeSpan
			// its total days (36 hours gives 1.5), and char its UTF-16 code ('A' gives 65.0). With
			// keepOther false, any other type gives null.
			bool flag = value is double || value is int || value is short || value is sbyte || value is long || value is uint || value is ushort || value is byte || value is ulong || value is float || value is decimal;
			object result;
			if (flag)
			{
				result = Convert.ToDouble(value);
			}
			else
			{
				bool flag2 = value is string || value is bool || value is CalcError;
				if (flag2)
				{
					result = value;
				}
				else
				{
					bool flag3 = value is DateTime;
					if (flag3)
					{
						result = DateSerial.DateTimeToSerialRounded((DateTime)value);
					}
					else
					{
						bool flag4 = value is TimeSpan;
						if (flag4)
						{
							result = ((TimeSpan)value).TotalDays;
						}
						else
						{
							bool flag5 = value is char;
							if (flag5)
							{
								result = (double)((char)value);
							}
							else if (keepOther)
							{
								result = value;
							}
							else
							{
								result = null;
							}
						}
					}
				}
			}
			return result;
		}

		private CalcValue ToCalcValue(object value)
		{
			var result = default(CalcValue);
			// A value that ToPlainValue maps to null or to an unhandled type leaves the default
			// CalcValue.
			value = this.ToPlainValue(value, false);
			bool flag = value is double;
			if (flag)
			{
				result.NumberValue = (double)value;
			}
			else
			{
				bool flag2 = value is string;
				if (flag2)
				{
					result.TextValue = (value as string);
				}
				else
				{
					bool flag3 = value is bool;
					if (flag3)
					{
						result.LogicalValue = (bool)value;
					}
					else
					{
						bool flag4 = value is CalcError;
						if (flag4)
						{
							result.ErrorValue = (CalcError)value;
						}
					}
				}
			}
			return result;
		}

		public override CalcReferenceBase Evaluate(EvalContext context)
		{
			var range = new CalcRange(this.Host, true);
			object obj = this.resolver.Evaluate(this.formula);
			// Arrays are read by index starting at zero on every dimension. Ranks above 2 throw
			// NotSupportedException.
			bool flag = obj is Array;
			if (flag)
			{
				Array array = (Array)obj;
				int rank = array.Rank;
				bool flag2 = rank > 2;
				if (flag2)
				{
					throw new NotSupportedException(ResourceStrings.ExceptionDataWrongRankOfArray2);
				}
				CellMatrix matrix;
				if (rank != 1)
				{
					// A two-dimensional array keeps its shape: dimension 0 gives the rows and
					// dimension 1 the columns.
					int length = array.GetLength(0);
					int length2 = array.GetLength(1);
					matrix = new CellMatrix(length, length2, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
					for (int i = 0; i < length; i++)
					{
						for (int j = 0; j < length2; j++)
						{
							matrix[i, j] = this.ToCalcValue(array.GetValue(i, j));
						}
					}
				}
				else
				{
					// A one-dimensional array becomes a single row, so three elements give a 1 by
					// 3 matrix.
					int length3 = array.GetLength(0);
					matrix = new CellMatrix(1, length3, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
					for (int k = 0; k < length3; k++)
					{
						matrix[0, k] = this.ToCalcValue(array.GetValue(k));
					}
				}
				range.OnArea(matrix);
			}
			else
			{
				// Scalars keep unrecognized types, which go into the range through SetBoxed. Array
				// elements of such types are dropped instead.
				obj = this.ToPlainValue(obj, true);
				bool flag3 = obj is double;
				if (flag3)
				{
					range.OnNumber((double)obj);
				}
				else
				{
					bool flag4 = obj is string;
					if (flag4)
					{
						range.OnText(obj as string);
					}
					else
					{
						bool flag5 = obj is bool;
						if (flag5)
						{
							range.OnLogical((bool)obj);
						}
						else
						{
							bool flag6 = obj is CalcError;
							if (flag6)
							{
								range.OnError((CalcError)obj);
							}
							else
							{
								range.SetBoxed(obj);
							}
						}
					}
				}
			}
			return range;
		}

		public override CalcValue EvaluateValue(EvalContext context)
		{
			return this.Evaluate(context).Evaluate(context);
		}

		public override double EvaluateNumber(EvalContext context)
		{
			return this.Evaluate(context).EvaluateNumber(context);
		}

		public override string EvaluateText(EvalContext context)
		{
			return this.Evaluate(context).EvaluateText(context);
		}

		public override bool EvaluateLogical(EvalContext context)
		{
			return this.Evaluate(context).EvaluateBool(context);
		}

		private readonly string formula;

		private readonly IFormulaResolver resolver;
	}
}
