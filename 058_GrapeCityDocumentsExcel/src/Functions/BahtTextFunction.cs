/*
 * BAHTTEXT splits a number into a whole part (baht) and a fraction rounded to two decimals
 * (satang), passes each part through ArrayHelpers.l, and joins the results with fixed Thai unit
 * words, adding a prefix for negative input.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// BAHTTEXT
    /// </summary>
    internal class BahtTextFunction : TextFunction
    {
        public BahtTextFunction() : base("BAHTTEXT")
        {
            // The NaN given with the single number operand is caught by the IsNaN check below and
            // reported as #VALUE!.
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number, Double.NaN));
        }

        public override string EvaluateText(EvalContext calcInfo, ArgumentReader args)
        {
            double n = args.GetNumberAt(calcInfo, 0);
            if (calcInfo.Error != CalcError.None)
                return string.Empty;
            
            if (Double.IsNaN(n))
            {
                calcInfo.Error = CalcError.Value;
                return string.Empty;
            }                
            
            // The cast truncates toward zero before Abs, so -12.5 gives BahtVal 12 and StangVal
            // 0.5, which becomes 50 satang.
            long BahtVal = Math.Abs((long)n);
            double StangVal = Math.Round(Math.Abs(n) - BahtVal, 2);
            if (BahtVal != 0)
            {
                if (StangVal == (double)0)
                {
                    return ((n < 0 ? "ลบ" : null) + ArrayHelpers.l(BahtVal) + "บาทถ้วน");
                }
                else
                {
                    return ((n < 0 ? "ลบ" : null) + ArrayHelpers.l(BahtVal) + "บาท" + ArrayHelpers.l(Convert.ToInt64(StangVal * 100)) + "สตางค์");
                }
            }
            else
            {
                if (StangVal != 0)
                {
                    return ((n < 0 ? "ลบ" : null) + ArrayHelpers.l(Convert.ToInt64(StangVal * 100)) + "สตางค์");
                }
                else
                {
                    // Zero baht with zero satang returns fixed text whatever the sign, so -0.001,
                    // whose satang rounds to 0, gives no negative prefix.
                    return ("ศูนย์บาทถ้วน");
                }
            }
        }
    }
}
