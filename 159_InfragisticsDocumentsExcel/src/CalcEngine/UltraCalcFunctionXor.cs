/*
 * Returns TRUE when an odd number of its arguments are true and FALSE otherwise. Arguments are
 * collected in order into a pooled list. The finally block always hands that list back, even on an
 * early error return.
 */
using System.Collections.Generic;

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionXor : BuiltInFunctionBase
    {
        #region Base class overrides
        #region Evaluate

        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
			int trueCount = 0;
			List<ExcelCalcValue> arguments = CalcFunctionUtilities.GetValueList( argumentCount );

			try
			{
				this.GetArgumentsInOrder( arguments, numberStack, argumentCount, true );

				// A call with no usable arguments at all gives a Value error.
				if ( arguments.Count == 0 )
					return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Value ) );

				for ( int i = 0; i < arguments.Count; i++ )
				{
					ExcelCalcValue arg = arguments[ i ];

					if ( arg.IsError )
						return new ExcelCalcValue( arg.ToErrorValue() );

					bool isTrue;

					// Text must parse as a boolean word through bool.TryParse, so "TRUE" counts
					// but "1" or "yes" gives a Value error.
					if ( arg.IsString )
					{
						if ( !bool.TryParse( arg.ToString(), out isTrue ) )
							return new ExcelCalcValue( new ExcelCalcErrorValue( ExcelCalcErrorCode.Value ) );
					}
					else
					{
						isTrue = arg.ToBoolean();
					}

					if ( isTrue )
						trueCount++;
				}
				// TRUE, FALSE, TRUE gives a count of 2, which is even, so the result is FALSE.
				return new ExcelCalcValue( trueCount % 2 == 0 ? false : true );
			}
			finally
			{
				CalcFunctionUtilities.CacheValueList( arguments );
			}
        }
        #endregion // Evaluate

        #region MaxArgs

        public override int MaxArgs
        {
            get { return int.MaxValue; }
        }

        #endregion // MaxArgs

        #region MinArgs

        public override int MinArgs
        {
            get { return 1; }
        }

        #endregion // MinArgs

        #region Name

        public override string Name
        {
            get { return "xor"; }
        }

        #endregion // Name

		/// <summary>
		/// Arrays built from a region reference are not allowed as intermediate results; other
		/// arrays are.
		/// </summary>
		protected internal override bool DoesParameterAllowIntermediateResultArray( int parameterIndex, bool isCreatedFromRegionReference )
		{
			return !isCreatedFromRegionReference;
		}
		#endregion // Base class overrides
	}
}
