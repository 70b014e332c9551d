/*
 * Implements BETA.DIST. x is scaled from [lower, upper] to [0, 1], and the result is either the
 * cumulative probability or the density at that point. Non-positive shape parameters, an x outside
 * the bounds, or equal bounds give #NUM!.
 */
namespace GrapeCity.Documents.Excel.Functions
{
    internal class BetaDistDotFunction : NumberFunction
    {
        public BetaDistDotFunction()
          : base(new[] { "BETA.DIST" })
          => FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
            new Operand(ArgumentValueFlags.Logical), new Operand(ArgumentValueFlags.Number, 0.0, false, false), new Operand(ArgumentValueFlags.Number, 1.0, false, false) });

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            var x = args.GetNumberAt(context, 0);
            var alpha = args.GetNumberAt(context, 1);
            var beta = args.GetNumberAt(context, 2);
            var cumulative = args.GetLogicalAt(context, 3);
            var lower = args.GetNumberAt(context, 4);
            var upper = args.GetNumberAt(context, 5);
            if (alpha <= 0.0 || beta <= 0.0 || (x < lower || upper < x) ||
                lower == upper)
            {
                context.Error = CalcError.Num;
                return 0.0;
            }
            // For example, x = 3 with bounds 2 and 6 gives d = 0.25.
            var d = (x - lower) / (upper - lower);
            if (cumulative)
            {
                var calcError = context.Error;
                var probability = StatisticalFunctions.IncompleteBeta(ref calcError, d, alpha, beta);
                context.Error = calcError;
                return probability;
            }
            var densityError = context.Error;
            // The density is divided by the interval width because d is a rescaled x. The
            // cumulative value needs no such factor.
            var density = StatisticalFunctions.BetaDensity(ref densityError, d, alpha, beta) / (upper - lower);
            context.Error = densityError;
            return density;
        }
    }
}
