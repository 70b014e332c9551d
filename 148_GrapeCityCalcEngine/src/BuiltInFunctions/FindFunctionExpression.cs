/*
 * Implements FIND and FINDB, told apart by the function id. Both search for the first argument
 * inside the second, starting at an optional 1-based position that defaults to 1. Both return a
 * 1-based position or #VALUE!. FINDB counts the position in bytes under the double-byte ANSI code
 * pages listed, and in characters otherwise.
 */
using System;
using System.Text;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    // http://support.microsoft.com/en-us/kb/211533/ja
    // https://support.microsoft.com/en-us/office/find-findb-functions-c7912941-af2a-4bdf-a553-d0d89b0a0628
    internal sealed class FindFunctionExpression : MultiArgumentsFunctionExpression
    {

        public FindFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        [System.Security.SecuritySafeCritical]
        protected unsafe override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            string op1 = context.GetValue(startIndex).GetText(context, true);
            string op2 = context.GetValue(startIndex + 1).GetText(context, true);
            int op3;
            if (_arguments.Length == 3)
                op3 = context.CastToInt(context.GetValue(startIndex + 2).GetNumber(context, true));
            else
                op3 = 1;

            if (context.Error == CalcError.None)
            {
                // An empty search text returns 1 before the start position is checked.
                if (string.IsNullOrEmpty(op1))
                {
                    result.SetValue(1);
                    return;
                }

                // The start must lie within the text: for "abc", starts 1 to 3 are valid, while 0
                // or 4 give #VALUE!.
                if (op3 < 1 || op2.Length < op3)
                {
                    context.Error = CalcError.Value;
                    return;
                }

                int find;
                if (_function._functionId == BuiltinFunction.FINDB)
                {
                    find = op2.IndexOf(op1, op3 - 1, StringComparison.CurrentCulture);
                    if (find < 0)
                    {
                        context.Error = CalcError.Value;
                        return;
                    }

                    // Under the listed code pages the result is the byte count of the text before
                    // the match plus one. Under any other code page the switch falls through to
                    // the character position.
                    int codePage = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ANSICodePage;
                    switch (codePage)
                    {
                        case 932:
                        case 936:
                        case 949:
                        case 950:
                            fixed (char* lpText = op2)
                            {
                                Encoding encoding = Encoding.GetEncoding(codePage);
                                result.SetValue(encoding.GetByteCount(lpText, find) + 1);
                                return;
                            }
                    }

                }
                else
                {
                    if (context.Compatibility >= WorkbookCompatibility.Version2)
                    {
                        // From Version2 on, the search goes through
                        // CalcHelper.IndexOfInTextElements; earlier versions use a plain
                        // culture-aware IndexOf.
                        find = CalcHelper.IndexOfInTextElements(op2, op3 - 1, op1, StringComparison.CurrentCulture);
                    }
                    else
                    {
                        find = op2.IndexOf(op1, op3 - 1, StringComparison.CurrentCulture);
                    }
                }

                if (find < 0)
                {
                    context.Error = CalcError.Value;
                    return;
                }
                // Example: FIND("b", "abc") finds index 1 and returns 2.
                result.SetValue(find + 1);
            }
        }

        /// <summary>
        /// Behaviour counts as changed only when moving into or out of Version1; a change between
        /// two later versions reports false.
        /// </summary>
        internal override bool IsChangedBehavior(WorkbookCompatibility from, WorkbookCompatibility to) => from == WorkbookCompatibility.Version1 ? to > WorkbookCompatibility.Version1 : to == WorkbookCompatibility.Version1;
    }
}
