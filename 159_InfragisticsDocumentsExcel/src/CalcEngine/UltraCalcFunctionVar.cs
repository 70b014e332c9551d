using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel.CalcEngine
{
    #region UltraCalcFunctionVar

    /// <summary>
    /// Returns the sample variance of the numeric arguments.
    /// </summary>
    internal class UltraCalcFunctionVar : BuiltInFunctionBase
    {
        #region Constructor

        #endregion //Constructor

        #region Base class overrides

        #region OnActivated		

		#endregion //OnActivated

		#region Evaluate

		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
        {           
            // Argument collection and error handling are delegated; the callback receives only the
            // numeric values.
            return CalcFunctionUtilities.Calculate(numberStack, argumentCount, CalcArgumentFlags.Normal, delegate(List<double> values)
            {                
                // True selects the sample form, dividing by n - 1.
                return Evaluate(values, true);
            });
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

        /// <summary>
        /// Shared with other callers, which pass false for the population form dividing by n.
        /// </summary>
        internal static ExcelCalcValue Evaluate(List<double> values, bool isSamplePopulation)
        {
            // The sample form needs at least two values, otherwise #DIV/0!; the population form of
            // a single value is 0, and an empty list is always #DIV/0!.
            if (values.Count < 2)
            {
                if (!isSamplePopulation && values.Count == 1)
                    return new ExcelCalcValue(0.0);

                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Div));
            }
            // Example: 2, 4, 6 as a sample gives squared deviations of 8 divided by 2, which is 4.
            return new ExcelCalcValue(CalcFunctionUtilities.Var(values, isSamplePopulation));
        }

		#endregion //Evaluate

		#region Name

		/// <summary>
		/// Returns the name of the function.
		/// </summary>
		public override string Name
		{
			get { return "var"; }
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

    #endregion //UltraCalcFunctionVar


    #region UltraCalcFunctionStdev

    /// <summary>
    /// Returns the sample standard deviation, reusing the variance class's argument handling.
    /// </summary>
    internal class UltraCalcFunctionStdev : UltraCalcFunctionVar
    {
        #region Constructor

        #endregion //Constructor

        #region Base class overrides

        #region OnActivated		

		#endregion //OnActivated

		#region Evaluate

		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
        {           

            return CalcFunctionUtilities.Calculate(numberStack, argumentCount, CalcArgumentFlags.Normal, delegate(List<double> values)
            {
                // Resolves to the hidden static method below, not the variance version, so the
                // square root is applied.
                return Evaluate(values, true);
            });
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

        /// <summary>
        /// Hides the variance helper with the same signature; callers that name
        /// UltraCalcFunctionVar get variance, not standard deviation.
        /// </summary>
        internal static new ExcelCalcValue Evaluate(List<double> values, bool isSamplePopulation)
        {
            
            // The same size rules apply as for variance: fewer than two values is #DIV/0! except
            // for a single value in the population form, which gives 0.
            if (values.Count < 2)
            {
                if (!isSamplePopulation && values.Count == 1)
                    return new ExcelCalcValue(0.0);

                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Div));
            }

            // Example: 2, 4, 6 as a sample has squared deviations of 8, giving sqrt(8 / 2) = 2.
            return new ExcelCalcValue(CalcFunctionUtilities.StDev(CalcFunctionUtilities.DevSq(values), values.Count, isSamplePopulation));
        }

		#endregion //Evaluate

		#region Name

		/// <summary>
		/// Returns the name of the function.
		/// </summary>
		public override string Name
		{
			get { return "stdev"; }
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
            return !isCreatedFromRegionReference;
		}

		#endregion //DoesParameterAllowIntermediateResultArray

		#endregion //Base class overrides
    }

    #endregion //UltraCalcFunctionStdev   
}
