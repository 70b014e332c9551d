using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Formula function INFO: answers a few environment queries by type text.
	/// </summary>
	internal class UltraCalcFunctionInfo : BuiltInFunctionBase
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

			// Matching is exact and case-sensitive, so "Directory" falls through to #N/A.
			switch (component.ToString())
			{
				case "directory":
					// Reports the current directory of this process, not the workbook's folder.
					return new ExcelCalcValue(System.Environment.CurrentDirectory);
				case "osversion":
					return new ExcelCalcValue(System.Environment.OSVersion.VersionString);
				case "system":
					// Always "pcdos", whatever the operating system.
					return new ExcelCalcValue("pcdos");
				// These known types are not supported here and give #N/A, the same as unknown
				// text.
				case "numfile":
				case "origin":
				case "recalc":
				case "release":
				case "memavail":
				case "memused":
				case "totmem":
				default:
					return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.NA));
			}
		}

		/// <summary>
		/// Gets the name of the function (for specifying the function name within the formula)
		/// </summary>
		public override string Name
		{
			get { return "info"; }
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
	}
}
