/*
 * Spells a number as Thai currency text. The absolute value is split into a whole part and a
 * two-digit fractional part, rounded away from zero. Each part is spelled by ConvertNumber, and
 * the pieces are joined with fixed words from SYMBOLS_TH. Negative amounts get SYMBOLS_TH[0] in
 * front. A whole amount ends with SYMBOLS_TH[1] and SYMBOLS_TH[2], an amount with a fraction ends
 * with SYMBOLS_TH[3], and zero gives DIGIT_TH[0] followed by SYMBOLS_TH[1] and SYMBOLS_TH[2].
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Linq;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class BahtTextFunctionExpression : OneArgumentFunctionExpression
    {
        public BahtTextFunctionExpression(Function bathTextFunc, Expression[] args)
            : base(bathTextFunc, args)
        {
        }
        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            double num = operand.GetNumber(context);
            long numInt = (long)Math.Abs(context.CastToLong(num));
            // The fraction is scaled to hundredths and rounded. For 2.999, the fraction 0.999
            // becomes 99.9 and rounds to 100, which the check below carries into the whole part.
            long numDec = (long)Math.Round((Math.Abs(num) - numInt) * 100, MidpointRounding.AwayFromZero);
            // A rounded fraction of 100 adds one to the whole part and clears the fraction, so
            // 2.999 is spelled as 3 with no fractional words.
            if (numDec >= 100)
            {
                numInt++;
                numDec = 0;
            }
            if (numInt != 0)
            {
                if (numDec == 0d)
                    result.SetValue((num < 0 ? SYMBOLS_TH[0] : null) + this.ConvertNumber(numInt) + SYMBOLS_TH[1] + SYMBOLS_TH[2]);
                else
                    result.SetValue((num < 0 ? SYMBOLS_TH[0] : null) +
                                    this.ConvertNumber(numInt) + SYMBOLS_TH[1] +
                                    this.ConvertNumber(numDec) + SYMBOLS_TH[3]);
            }
            else if (numDec != 0d)
                result.SetValue((num < 0 ? SYMBOLS_TH[0] : null) + ConvertNumber(numDec) + SYMBOLS_TH[3]);
            else
                result.SetValue(DIGIT_TH[0] + SYMBOLS_TH[1] + SYMBOLS_TH[2]);
        }

        /// <summary>
        /// Walks the decimal digits from most significant to least, where ctr is the number of
        /// digits left including the current one. placeCode is (ctr - 1) % 6, so it cycles through
        /// the six scale words and returns to 0 every sixth position; the last digit gets 6, whose
        /// scale word is empty. For 21, the first digit (2 at place 1) appends SYMBOLS_TH[4] and
        /// SCALE_TH[1], and the second digit (1 at place 6, not leading) appends SYMBOLS_TH[5].
        /// </summary>
        private string ConvertNumber(long intVal)
        {
            var numberTh = new StringBuilder();
            string val = intVal.ToString();
            int len = val.Length;
            for (int ctr = len; ctr > 0; ctr--)
            {
                int digit = val[len - ctr] - '0';
                string digitTh = DIGIT_TH[digit];
                int placeCode = 1 < ctr ? (ctr - 1) % 6 : 6;

                if (1 == placeCode && 2 == digit)
                    digitTh = SYMBOLS_TH[4];
                // A digit 1 gets special wording. In the tens place only the scale word is
                // written. At place 0 or 6, SYMBOLS_TH[5] is used unless it is the leading digit.
                // In any other place the normal digit word is used.
                if (1 == digit)
                {
                    switch (placeCode)
                    {
                        case 1:
                            break;
                        case 0:
                        case 6:
                            numberTh.Append(ctr < len ? SYMBOLS_TH[5] : digitTh);
                            break;
                        default:
                            numberTh.Append(digitTh);
                            break;
                    }
                }
                else
                {
                    // Zero digits write nothing, except at place 0, where the scale word must
                    // still appear.
                    if (digit == 0)
                    {
                        if (placeCode == 0)
                            numberTh.Append(SCALE_TH[placeCode]);
                        continue;
                    }

                    numberTh.Append(digitTh);
                }
                numberTh.Append(SCALE_TH[placeCode]);
            }

            return numberTh.ToString();
        }

        static string[] SCALE_TH = new[] { "ล้าน", "สิบ", "ร้อย", "พัน", "หมื่น", "แสน", "" };
        static string[] DIGIT_TH = new[] { "ศูนย์", "หนึ่ง", "สอง", "สาม", "สี่", "ห้า", "หก", "เจ็ด", "แปด", "เก้า" };
        static string[] SYMBOLS_TH = new[] { "ลบ", "บาท", "ถ้วน", "สตางค์", "ยี่", "เอ็ด", ",", " ", "฿" };
    }
}
