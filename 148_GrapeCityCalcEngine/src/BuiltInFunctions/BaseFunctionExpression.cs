/*
 * Converts a number to text in a radix from 2 to 36, optionally padding it on the left with zeros
 * to a minimum length. The number and radix are cast to integers, and out-of-range inputs give a
 * Number error. The digits themselves are produced by ConvertNumberToString in a stack buffer.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    // https://support.office.com/en-us/article/base-function-2ef61411-aafe-4565-a1e7-e7d7f3945737
    // Convert a number into a text representation with the given radix (base).
    internal sealed class BaseFunctionExpression : MultiArgumentsFunctionExpression
    {
        public BaseFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        /// <summary>
        /// A single-cell argument is allowed only when spilled arrays are enabled in the context.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) => context._enableSpilledArray;
        internal override bool ShouldWrapBySingleFunction(int expressionIndex) => Expression.IsAppliedImplicitIntersection(GetExpression(expressionIndex));
        internal override bool IsAppliedImplicitIntersection(int expressionIndex) => Expression.IsAppliedImplicitIntersection(GetExpression(expressionIndex));

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            long number = context.CastToLong(context.GetValue(startIndex).GetNumber(context));
            int radix = context.CastToInt(context.GetValue(startIndex + 1).GetNumber(context));
            int minLength = -1;

            // The minimum length is read only when a third argument exists and is not empty.
            // Otherwise it stays -1, which turns padding off.
            if (_arguments.Length == 3 && _arguments[2]._exprType != ExpressionTypes.Empty)
            {
                minLength = context.CastToInt(context.GetValue(startIndex + 2).GetNumber(context));
            }

            // Any minLength at or below 255 passes this check, including negative values; the
            // padding check below never applies to them.
            if (minLength > 255 || number >= 0x80000000000000 || number < 0 || radix <= 1 || radix > 36)
            {
                context.Error = CalcError.Number;
                return;
            }
            var value = ConvertNumberToString(number, radix);
            if (value.Length < minLength)
            {
                // This reuses the context's shared builder and resets its length to 0 afterwards,
                // so the next user finds it empty. For example, "101" with minLength 6 becomes
                // "000101".
                var stringBuilder = context._stringBuilder;
                stringBuilder.Append('0', minLength - value.Length);
                stringBuilder.Append(value);
                result.SetValue(stringBuilder.ToString());
                stringBuilder.Length = 0;
            }
            else
            {
                result.SetValue(value);
            }
        }

        /// <summary>
        /// Writes digits backwards from the end of a 64-char buffer, so the slice from ptr to end
        /// is already most significant first and needs no reversal. A long has at most 64 binary
        /// digits, so 64 slots are enough. The do-while loops still write one digit when the input
        /// is 0, giving "0".
        /// </summary>
        [System.Security.SecuritySafeCritical]
        private unsafe string ConvertNumberToString(long number, int toBase)
        {
            char* chars = stackalloc char[64];
            char* end = chars + 64;
            char* ptr = end;
            if (toBase < 11)
            {
                // Radix 2 uses a bit test and a shift instead of division.
                if (toBase == 2)
                {
                    do
                    {
                        if ((number & 0x1) == 0)
                        {
                            *--ptr = '0';
                        }
                        else
                        {
                            *--ptr = '1';
                        }
                    } while ((number >>= 1) != 0);
                }
                else
                {
                    do
                    {
                        var q = number / toBase;
                        *--ptr = (char)(number - (q * toBase) + '0');
                        number = q;
                    } while (number != 0);
                }
            }
            else
            {
                do
                {
                    var q = number / toBase;
                    int r = (int) (number - (q * toBase));
                    // Remainders from 10 upward map to letters, so 255 in base 16 gives remainders
                    // 15 and 15, which become "FF".
                    if (r <= '9'-'0')
                    {
                        *--ptr = (char)(r + '0');
                    }
                    else
                    {
                        *--ptr = (char)(r + 'A' - 10);
                    }
                    number = q;
                } while (number != 0);
            }

            return new string(ptr, 0, (int)(end - ptr));
        }
    }
}
