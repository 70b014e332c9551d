using System;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// Steps that several statistical and financial kernels take on their operands before they
    /// walk them: binding single-cell references, reading a list of operands as numbers and
    /// checking a computed result. Written from its callers (CHITEST, CORREL, XNPV, XIRR, LOGEST,
    /// PERCENTILE, PROB, QUARTILE, FTEST, STEYX, BETADIST, BETAINV, FV).
    /// </summary>
    internal static class ArgPreparer
    {
        /// <summary>
        /// A reference to a single cell is bound to its owner again (Transpose(true)) so that the
        /// walk that follows reads that cell; every operand's cursor is put back at its start.
        /// Omitted (null) operands are skipped.
        /// </summary>
        public static void DereferenceIfSingleCell(params CalcReferenceBase[] operands)
        {
            if (operands == null)
                return;
            foreach (CalcReferenceBase operand in operands)
            {
                if (operand == null)
                    continue;
                if (operand.RefKind == ReferenceKind2.Reference && !operand.HasSingleArea)
                    operand.Transpose(true);
                operand.Reset();
            }
        }

        /// <summary>
        /// Reads every operand as a number (an omitted one reads as 0). Returns false at the first
        /// operand that can't be read; error then holds the error to report (#VALUE! when the
        /// conversion gave none).
        /// </summary>
        public static bool ToNumbers(ref CalcError error, CalcReferenceBase[] operands, out double[] numbers)
        {
            numbers = new double[operands.Length];
            for (int index = 0; index < operands.Length; ++index)
            {
                double number;
                if (!NumericExtensions.TryGetDouble(ref error, operands[index], out number))
                {
                    if (error == CalcError.None)
                        error = CalcError.Value;
                    return false;
                }
                numbers[index] = number;
            }
            return true;
        }

        /// <summary>
        /// A result that is not a finite number becomes 0 with #NUM! (unless an error is already
        /// set); a finite result passes unchanged.
        /// </summary>
        public static double CheckResult(ref CalcError error, double result)
        {
            if (double.IsNaN(result) || double.IsInfinity(result))
            {
                if (error == CalcError.None)
                    error = CalcError.Num;
                return 0.0;
            }
            return result;
        }
    }
}
