/*
 * Removes non-printable characters from the text of its single argument: every character below
 * code 32 and the code points 129, 141, 142, 143, 144 and 157. Error arguments are returned as
 * they are, and an empty string is returned untouched. A builder is created only when the first
 * removable character is found, so text that needs no change is returned as the same string.
 */
using System;
using System.Text;

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionClean : BuiltInFunctionBase
    {
        #region Base class overrides
        #region Evaluate

        protected override ExcelCalcValue Evaluate( ExcelCalcNumberStack numberStack, int argumentCount )
        {
            ExcelCalcValue firstArg = numberStack.Pop();

            if ( firstArg.IsError )
            {
                return firstArg;
            }

            string retval = firstArg.ToString();

            if ( !string.IsNullOrEmpty( retval) )
            {
                StringBuilder sb = null;
                bool isUnPrintableChar = false;

                // isUnPrintableChar is reassigned on every pass, so its value never carries over
                // from one character to the next.
                for ( int i = 0; i < retval.Length; i++ )
                {
                    char currChar = retval[ i ];

                    // C#'s Char class does not appear to have a built in method to determine if a char is printable
                    // There is an ICU library that might be able to help determine this, but it appears that the ICU methods
                    // in this library only deal with Unicode chars.
                    if ( currChar < 32 )
                    {
                        isUnPrintableChar = true;
                    }
                    else
                    {
                        // only want to consider these extended chars in the CodePage 1252 range 
                        switch ( ( int )currChar )
                        {
                            case 129:
                            case 141:
                            case 142:
                            case 143:
                            case 144:
                            case 157:
                                isUnPrintableChar = true;
                                break;
                            default:
                                isUnPrintableChar = false;
                                break;
                        }
                    }

                    if ( isUnPrintableChar )
                    {
                        if ( sb == null )
                        {
                            // At least the current character is dropped, so the builder's capacity
                            // is one less than the input length.
                            sb = new StringBuilder( retval.Length - 1 );

                            // Characters before the first removed one were skipped while sb was
                            // null, so they are copied here in one step; for "a", tab, "b" the tab
                            // at index 1 copies "a", then "b" is appended, giving "ab".
                            if ( i > 0 )
                            {
                                sb.Append( retval, 0, i );
                            }
                        }
                    }
                    else if ( sb != null )
                    {
                        sb.Append( currChar );
                    }
                }

                if ( sb != null )
                {
                    retval = sb.ToString();
                }
            }

            return new ExcelCalcValue( retval );
        }
        #endregion // Evaluate

        #region MaxArgs

        public override int MaxArgs
        {
            get { return 1; }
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
            get { return "clean"; }
        }

        #endregion // Name
        #endregion // Base class overrides
    }
}
