/*
 * Builds the identity matrix for MUNIT and returns it as an array-valued range. The size argument
 * is truncated to an int. A size of zero or less sets the Value error and returns the empty range.
 * An earlier error from reading the argument also returns the empty range.
 */
namespace GrapeCity.Documents.Excel.Functions
{
    internal class MunitFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public MunitFunction() : base(new string[]
        {
            "MUNIT"
        })
        {
            this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader arguments)
        {
            double size = arguments.GetNumberAt(context, 0);
            // The range is created before validation, so every error path still returns a range
            // object.
            var result = new CalcRange(arguments.Host, true);
            if (context.Error != 0)
            {
                return result;
            }

            if (size <= 0)
            {
                context.Error = CalcError.Value;
                return result;
            }

            // Truncation means 2.9 gives the 2 by 2 matrix [[1,0],[0,1]]. A size such as 0.5
            // passes the check above and truncates to 0.
            int dimension = (int)size;
            double[,] matrix = new double[dimension, dimension];
            for (int i = 0; i < dimension; i++)
            {
                for (int j = 0; j < dimension; j++)
                {
                    matrix[i, j] = 0d;
                }
            }

            for (int k = 0; k < dimension; k++)
            {
                matrix[k, k] = 1d;
            }

            result.SetNumbers(matrix);
            return result;
        }
    }
}
