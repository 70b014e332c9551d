using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Formula function RADIANS: converts degrees to radians.
	/// </summary>
	internal class UltraCalcFunctionRadians : BuiltInFunctionBase
	{
		#region Overrides of CalcFunctionBase

		/// <summary>
		/// Performs the evaluation of the function.
		/// </summary>
		/// <param name="numberStack">Contains the data that will be used during the evaluation.</param>
		/// <param name="argumentCount">The number of parameters that the function will use.</param>
		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			ExcelCalcValue component = numberStack.Pop();
			if (component.IsError) return new ExcelCalcValue(component.ToErrorValue());

			double result = Radians(component.ToDouble());

			return new ExcelCalcValue(result);
		}

		/// <summary>
		/// Gets the name of the function (for specifying the function name within the formula)
		/// </summary>
		public override string Name
		{
			get { return "radians"; }
		}

		/// <summary>
		/// Gets the minimum number of arguments that the function receives. If the function receives fewer
		/// arguments a FunctionArgumentException will be thrown.
		/// </summary>
		/// <value>
		/// The minimum number of arguments.
		/// </value>
		public override int MinArgs
		{
			get { return 1; }
		}
		/// <summary>
		/// Gets the maximum number of arguments that the function receives. If the function receives more
		/// arguments a FunctionArgumentException will be thrown.
		/// </summary>
		/// <value>
		/// The maximum number of arguments.
		/// </value>
		public override int MaxArgs
		{
			get { return 1; }
		}
		#endregion

		/// <summary>
		/// Example: 180 gives pi and 90 gives about 1.5708.
		/// </summary>
		internal static double Radians(double degrees)
		{
			return degrees * (Math.PI / 180);
		}

		protected internal override bool DoesParameterAllowIntermediateResultArray(int parameterIndex, bool isCreatedFromRegionReference)
		{
			// All intermediate arrays, including ones from region references, are accepted without
			// first being reduced to one value.
			return true;
        }
	}
}
