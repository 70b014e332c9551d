using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel.CalcEngine
{
    #region UltraCalcFunctionMedian

    /// <summary>
    /// Returns the median of all numeric arguments, including values flattened out of ranges.
    /// </summary>
    internal class UltraCalcFunctionMedian : BuiltInFunctionBase
    {
        #region Constructor

        #endregion //Constructor

        #region Base class overrides

        #region OnActivated		

		#endregion //OnActivated

		#region Evaluate

		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
            List<double> values = new List<double>();            

            // When collection fails, the value left on the stack, an error, is returned as the
            // result.
            if (!ExcelCalcFunction.PopArrayList(numberStack, argumentCount, values, true, true))
                return numberStack.Pop();

            values.Sort();

            // No numeric values at all gives #NUM!.
            if (values.Count == 0)
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));                

            double result;
            // Even count example: sorted 1, 3, 5, 7 gives index 2 and (3 + 5) / 2 = 4.
            int index = values.Count / 2;
            if (values.Count % 2 == 1)
            {
                result = (double)values[index];
            }
            else
            {
                result = ((double)values[index - 1] + (double)values[index]) / 2;
            }            
            return new ExcelCalcValue(result);            
		}

        /// <summary>
        /// Returns true if the function should flatten a parameter that is a range reference. This function
        /// is used to determine if a function should be passed an array or a single refernece. If true is returned
        /// then the reference is flattened into an array.
        /// </summary>
        public override bool CanParameterBeEnumerable(int parameterIndex)
        {
            return true;
        }

		#endregion //Evaluate

		#region Name

		/// <summary>
		/// Returns the name of the function.
		/// </summary>
		public override string Name
		{
			get { return "median"; }
		}

		#endregion //Name

		#region MinArgs

		/// <summary>
		/// Returns the minimum number of required arguments.
		/// </summary>
		public override int MinArgs
		{
			get { return 1; }
		}

		#endregion //MinArgs

		#region MaxArgs

		/// <summary>
		/// Returns the maximum number of allowed arguments.
		/// </summary>
		public override int MaxArgs
		{
			get { return int.MaxValue; }
		}

		#endregion //MaxArgs

		#region DoesParameterAllowIntermediateResultArray

		/// <summary>
		/// Returns true if the specified parameter is can return a multiple values.
		/// </summary>
		/// <param name="parameterIndex">The index of the parameter to check.</param>
		/// <param name="isCreatedFromRegionReference">Indicates of the value was created from a region reference.</param>
		/// <returns>True if the paramater can return multiple values.</returns>
		protected internal override bool DoesParameterAllowIntermediateResultArray(int parameterIndex, bool isCreatedFromRegionReference)
		{
            // Intermediate arrays are allowed except when the argument came from a region
            // reference.
            return !isCreatedFromRegionReference;
		}

		#endregion //DoesParameterAllowIntermediateResultArray

		#endregion //Base class overrides
    }

    #endregion //UltraCalcFunctionMedian
}
