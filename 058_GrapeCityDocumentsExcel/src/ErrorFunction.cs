/*
 * Declares two function bases. ErrorFunction only fixes the declared result type as an error.
 * AsyncFunction answers every synchronous evaluation with CalcError.Value and does its real work
 * in EvaluateWithContext. There it starts the subclass's EvaluateAsync task and reports the
 * outcome through the CalcCallback, either at once or from a continuation. ToResult,
 * NormalizeValue and ToCalcValue convert the plain CLR results, scalars or 2-D arrays, into a
 * CalcRange.
 */
using System;
using System.Threading.Tasks;
namespace GrapeCity.Documents.Excel
{
	internal abstract class ErrorFunction : FormulaFunction
	{
		public override bool IsAsync => false;

		protected ErrorFunction(params string[] parameterNames)
			: base(parameterNames)
		{
			ResultType = ArgumentValueFlags.Error;
		}
	}
}

namespace GrapeCity.Documents.Excel
{
	internal abstract class AsyncFunction : FormulaFunction
	{
		public override bool IsAsync => true;

		protected AsyncFunction(params string[] parameterNames)
			: base(parameterNames)
		{
			ResultType = ArgumentValueFlags.Value;
		}

		/// <summary>
		/// None of the synchronous paths start the task; each reports CalcError.Value, so a real
		/// result comes only through EvaluateWithContext.
		/// </summary>
		public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader reader)
		{
			CalcRange range = new CalcRange(reader.Host, true);
			range.OnError(CalcError.Value);
			return range;
		}

		protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
		{
			return new CalcValue
			{
				ErrorValue = CalcError.Value
			};
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader reader)
		{
			context.Error = CalcError.Value;
			return 0.0;
		}

		public override bool EvaluateLogical(EvalContext context, ArgumentReader reader)
		{
			context.Error = CalcError.Value;
			return false;
		}

		public override string EvaluateText(EvalContext context, ArgumentReader reader)
		{
			context.Error = CalcError.Value;
			return null;
		}

		public override CalcReferenceBase EvaluateWithContext(EvalContext context, ArgumentReader reader, CalcCallback callback)
		{
			object value = this.StartEvaluation(context, reader, callback);
			// StartEvaluation's return value is converted again here. A null from a disabled
			// callback or a pending task reaches ToResult and is stored through SetBoxed.
			return ToResult(value, context.Context);
		}

		private object StartEvaluation(EvalContext context, ArgumentReader reader, CalcCallback callback)
		{
			// With callbacks disabled the task is never started.
			if (!callback.IsEnabled)
			{
				return null;
			}
			Task<object> task = EvaluateAsync(context, reader);
			// A task that has already finished is reported to the callback immediately, and its
			// result is also returned to the caller.
			if (task.IsCompleted)
			{
				CalcReferenceBase result = ToResult(task.Result, context.Context);
				callback.OnCalculated(result);
				return task.Result;
			}
			// Read into a local now, so the continuation uses this CalcContext2 even if
			// context.Context changes before the task ends.
			CalcContext2 calcContext = context.Context;
			task.ContinueWith(completed =>
			{
				if (completed.Status == TaskStatus.RanToCompletion)
				{
					callback.OnCalculated(ToResult(completed.Result, calcContext));
					return;
				}
				// A faulted or cancelled task is reported as CalcError.Calc instead of throwing.
				callback.OnCalculated(ToResult(CalcError.Calc, calcContext));
			});
			// While the task is pending, OnCompleted is called and the context error is set to
			// Busy; the value arrives later through OnCalculated.
			callback.OnCompleted();
			context.Error = CalcError.Busy;
			return null;
		}

		private protected CalcReferenceBase ToResult(object value, CalcContext2 context)
		{
			bool allowObjects = true;
			CalcRange range = new CalcRange(context, true);
			if (value is object[,])
			{
				object[,] array = value as object[,];
				int rows = array.GetLength(0);
				int columns = array.GetLength(1);
				// An array with zero rows or zero columns leaves the range with no value set.
				if (rows > 0 && columns > 0)
				{
					CellMatrix matrix = new CellMatrix(rows, columns, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
					for (int i = 0; i < rows; i++)
					{
						for (int j = 0; j < columns; j++)
						{
							// Elements that are not a number, text, logical or error after
							// normalising become a default CalcValue, whereas such scalars are
							// kept boxed.
							matrix[i, j] = ToCalcValue(array[i, j], allowObjects);
						}
					}
					range.OnArea(matrix);
				}
			}
			else
			{
				value = NormalizeValue(value, allowObjects);
				if (value is double)
				{
					range.OnNumber((double)value);
				}
				else if (value is string)
				{
					range.OnText((string)value);
				}
				else if (value is bool)
				{
					range.OnLogical((bool)value);
				}
				else if (value is CalcError)
				{
					range.OnError((CalcError)value);
				}
				else
				{
					range.SetBoxed(value);
				}
			}
			return range;
		}

		private static CalcValue ToCalcValue(object value, bool allowObjects)
		{
			value = NormalizeValue(value, allowObjects);
			CalcValue result;
			result = default(CalcValue);
			if (value is double)
			{
				result.NumberValue = (double)value;
			}
			else if (value is string)
			{
				result.TextValue = (string)value;
			}
			else if (value is bool)
			{
				result.LogicalValue = (bool)value;
			}
			else if (value is CalcError)
			{
				result.ErrorValue = (CalcError)value;
			}
			return result;
		}

		private static object NormalizeValue(object value, bool allowObjects)
		{
			// Values already of a native kind, and null, pass through unchanged.
			if (value is double || value is string || value is bool || value is CalcError || value == null)
			{
				return value;
			}
			if (value is int || value is short || value is sbyte || value is long || value is uint || value is ushort || value is byte || value is ulong || value is float || value is decimal)
			{
				// All integer types, float and decimal widen to double; for example, (long)3
				// becomes 3.0.
				return Convert.ToDouble(value);
			}
			if (value is DateTime)
			{
				return DateSerial.DateTimeToSerialRounded((DateTime)value);
			}
			if (value is TimeSpan)
			{
				// A duration becomes a fraction of a day, so 12 hours gives 0.5.
				return ((TimeSpan)value).TotalDays;
			}
			if (value is char)
			{
				// A char becomes its UTF-16 code as a number, so 'A' gives 65.0.
				return (double)(char)value;
			}
			// Other objects are kept only when allowObjects is set; ToResult passes true.
			if (allowObjects)
			{
				return value;
			}
			return CalcError.Value;
		}
	}
}
