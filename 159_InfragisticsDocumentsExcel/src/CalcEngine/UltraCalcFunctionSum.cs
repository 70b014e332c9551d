using System;
using System.Collections.Generic;
using System.Linq;

namespace Infragistics.Documents.Excel.CalcEngine
{
	// The worksheet's commonest functions, which no part held (the function table names them):
	// SUM, AVERAGE, MIN, MAX and COUNT read regions item by item as MEDIAN does; IF and ROUND take
	// single values.

	/// <summary>SUM, AVERAGE, MIN and MAX over the numbers of their arguments.</summary>
	internal class UltraCalcFunctionSum : BuiltInFunctionBase
	{
		protected virtual ExcelCalcValue Fold(List<double> values)
		{
			double sum = 0;
			foreach (double value in values)
				sum += value;
			return new ExcelCalcValue(sum);
		}

		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			List<double> values = new List<double>();
			if (!ExcelCalcFunction.PopArrayList(numberStack, argumentCount, values, true, true))
				return numberStack.Pop();
			return this.Fold(values);
		}

		public override bool CanParameterBeEnumerable(int parameterIndex) { return true; }
		public override string Name { get { return "sum"; } }
		public override int MinArgs { get { return 1; } }
		public override int MaxArgs { get { return int.MaxValue; } }
	}

	internal class UltraCalcFunctionAverage : UltraCalcFunctionSum
	{
		// No numbers at all is a division by zero.
		protected override ExcelCalcValue Fold(List<double> values)
		{
			if (values.Count == 0)
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Div));
			return new ExcelCalcValue(base.Fold(values).ToDouble() / values.Count);
		}

		public override string Name { get { return "average"; } }
	}

	internal class UltraCalcFunctionMax : UltraCalcFunctionSum
	{
		// No numbers at all gives 0.
		protected override ExcelCalcValue Fold(List<double> values)
		{
			return new ExcelCalcValue(values.Count == 0 ? 0 : values.Max());
		}

		public override string Name { get { return "max"; } }
	}

	internal class UltraCalcFunctionMin : UltraCalcFunctionSum
	{
		protected override ExcelCalcValue Fold(List<double> values)
		{
			return new ExcelCalcValue(values.Count == 0 ? 0 : values.Min());
		}

		public override string Name { get { return "min"; } }
	}

	/// <summary>
	/// COUNT: the numbers and dates among the arguments; errors, booleans and text in a region are
	/// not counted, text given directly where it reads as a number.
	/// </summary>
	internal class UltraCalcFunctionCount : UltraCalcFunctionSum
	{
		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			int count = 0;
			double number;
			foreach (ExcelCalcValue argument in this.GetArguments(numberStack, argumentCount, false))
			{
				if (argument.IsArray)
					count += argument.ToArray().Count(item => item.IsNumber || item.IsDateTime);
				else if (argument.IsNumber || argument.IsDateTime || (argument.IsString && argument.ToDouble(out number)))
					count++;
			}
			return new ExcelCalcValue((double)count);
		}

		public override string Name { get { return "count"; } }
	}

	/// <summary>IF: the second argument where the first is true, else the third (FALSE where it is left out).</summary>
	internal class UltraCalcFunctionIf : BuiltInFunctionBase
	{
		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			ExcelCalcValue[] arguments = this.GetArguments(numberStack, argumentCount, false);
			ExcelCalcValue condition = arguments[arguments.Length - 1];
			if (condition.IsError)
				return condition;
			if (condition.ToBoolean())
				return arguments[arguments.Length - 2];
			return argumentCount == 3 ? arguments[0] : new ExcelCalcValue(false);
		}

		public override string Name { get { return "if"; } }
		public override int MinArgs { get { return 2; } }
		public override int MaxArgs { get { return 3; } }
	}

	/// <summary>ROUND: the number rounded to the digits, halves away from zero; negative digits round left of the point.</summary>
	internal class UltraCalcFunctionRound : BuiltInFunctionBase
	{
		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			int digits = numberStack.Pop().ToInt();
			double number = numberStack.Pop().ToDouble();
			// Decimal keeps 2.675 as written, so it rounds to 2.68 where a double would give 2.67.
			if (Math.Abs(number) < 1e15 && digits >= 0 && digits <= 15)
				return new ExcelCalcValue((double)Math.Round((decimal)number, digits, MidpointRounding.AwayFromZero));
			double scale = Math.Pow(10, -digits);
			return new ExcelCalcValue(Math.Round(number / scale, MidpointRounding.AwayFromZero) * scale);
		}

		public override string Name { get { return "round"; } }
		public override int MinArgs { get { return 2; } }
		public override int MaxArgs { get { return 2; } }
	}
}
