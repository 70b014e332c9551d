using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Formula function DEGREES: converts radians to degrees.
	/// </summary>
	internal class UltraCalcFunctionDegrees : BuiltInFunctionBase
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

			double result = Degrees(component.ToDouble());

			return new ExcelCalcValue(result);
		}

		/// <summary>
		/// Gets the name of the function (for specifying the function name within the formula)
		/// </summary>
		public override string Name
		{
			get { return "degrees"; }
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
		/// Example: pi radians gives 180 and 1 radian gives about 57.2958.
		/// </summary>
		internal static double Degrees(double radians)
		{
			return radians * (180 / Math.PI);
		}

		protected internal override bool DoesParameterAllowIntermediateResultArray(int parameterIndex, bool isCreatedFromRegionReference)
		{
			// Intermediate arrays are always passed as they are, so each element can be converted.
			return true;
        }
	}
}
