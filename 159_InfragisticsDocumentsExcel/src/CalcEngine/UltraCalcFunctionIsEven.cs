/*
 * Two single-argument functions that test the parity of a number. Both pop the argument and pass
 * an error value straight through. Both return a Num error when the argument cannot be read as a
 * number. Both round the number down before looking at the remainder after division by 2, so a
 * fraction is judged by the integer below it.
 */
using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
    #region UltraCalcFunctionIsEven

    internal class UltraCalcFunctionIsEven : BuiltInFunctionBase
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

            if (val.IsError)
                return new ExcelCalcValue(val.ToErrorValue());
            
            double dResult;
            if (!val.ToDouble(out dResult))
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			
            // Rounding down rather than toward zero matters for negatives: 2.7 becomes 2, which is
            // even, and -3.5 becomes -4, which is also even.
            dResult = Math.Floor(dResult);

            return new ExcelCalcValue(dResult % 2 == 0);
		}

		#endregion //Evaluate

		#region Name

		/// <summary>
		/// Returns the name of the function.
		/// </summary>
		public override string Name
		{
			get { return "iseven"; }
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

	#endregion //UltraCalcFunctionIsEven


    #region UltraCalcFunctionIsOdd

    internal class UltraCalcFunctionIsOdd : BuiltInFunctionBase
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

            if (val.IsError)
                return new ExcelCalcValue(val.ToErrorValue());
            
            double dResult;
            if (!val.ToDouble(out dResult))
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			
            // As in the even test, -2.5 floors to -3 and is therefore treated as odd.
            dResult = Math.Floor(dResult);

            // The remainder keeps the sign of the dividend, so after flooring it is 0, 1 or -1;
            // for instance, -3 % 2 gives -1.
            int anInt = (int)(dResult % 2);

            // Both 1 and -1 count as odd, so negative odd numbers such as -3 return true.
            return new ExcelCalcValue(1 == anInt || -1 == anInt);            
		}

		#endregion //Evaluate

		#region Name

		/// <summary>
		/// Returns the name of the function.
		/// </summary>
		public override string Name
		{
			get { return "isodd"; }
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

	#endregion //UltraCalcFunctionIsOdd
}
