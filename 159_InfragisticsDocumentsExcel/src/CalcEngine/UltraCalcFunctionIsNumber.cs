namespace Infragistics.Documents.Excel.CalcEngine
{
	#region UltraCalcFunctionIsNumber

	/// <summary>
	/// Reports whether the argument converts to a number; empty values count as not numeric.
	/// </summary>
	internal class UltraCalcFunctionIsNumber : BuiltInFunctionBase
    {
        #region Constructor

        #endregion //Constructor

        #region Base class overrides

        #region OnActivated		

		#endregion //OnActivated

		#region Evaluate

		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{                        
            ExcelCalcValue val = numberStack.Pop();

            // Checked before conversion because an empty value could otherwise convert to zero and
            // be reported as a number.
            if (val.IsNull)            
                return new ExcelCalcValue(false);

            double dResult;            
            return new ExcelCalcValue(val.ToDouble(out dResult));
		}

		#endregion //Evaluate

		#region Name

		/// <summary>
		/// Returns the name of the function.
		/// </summary>
		public override string Name
		{
			get { return "isnumber"; }
		}

		#endregion //Name

		#region MinArgs

		/// <summary>
		/// Returns the minimum number of required arguments.
		/// </summary>
		public override int MinArgs
		{
			get { return 1 ; }
		}

		#endregion //MinArgs

		#region MaxArgs

		/// <summary>
		/// Returns the maximum number of allowed arguments.
		/// </summary>
		public override int MaxArgs
		{
			get { return 1; }
		}

		#endregion //MaxArgs

		#endregion //Base class overrides
	}

	#endregion //UltraCalcFunctionIsNumber
}
