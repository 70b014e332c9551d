/*
 * Computes the legacy cumulative beta distribution from at least three numeric arguments. x is
 * rescaled to [0, 1], and the regularized incomplete beta is evaluated through a continued
 * fraction.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
  internal class BetaDistFunction : NumberFunction
  {
    public BetaDistFunction()
      : base(new[] { "BETADIST" })
      => VariableArguments = new OperandList(new[] { ArgumentValueFlags.Value });

    protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
    {
      var values = args.SliceFrom(0);
      // With fewer than three arguments an ArgumentException is thrown instead of setting a
      // formula error.
      if (values == null || values.Count < 3)
        throw new ArgumentException("values");
      double x = 0.0;
      var alpha = 0.0;
      var beta = 0.0;
      var lower = 0.0;
      double upper = 1;
      var arguments = new CalcReferenceBase[values.Count];
      for (var index = 0; index < values.Count; ++index)
      {
        arguments[index] = values.EvaluateAt(context, index);
      }
      var calcError = context.Error;
      if (!ArgPreparer.ToNumbers(ref calcError, arguments, out var numbers))
      {
        context.Error = calcError;
        return 0.0;
      }
      context.Error = calcError;
      x = numbers[0];
      alpha = numbers[1];
      beta = numbers[2];
      if (numbers.Length > 3)
        lower = numbers[3];
      // A fifth argument that is an empty cell leaves the upper bound at 1.
      if (numbers.Length > 4 && !values.EvaluateAt(context, 4).IsEmptyCell)
        upper = numbers[4];
      if (alpha <= 0.0 || beta <= 0.0 || (x < lower || upper < x) || lower == upper)
      {
        context.Error = CalcError.Num;
        return 0.0;
      }
      var d = (x - lower) / (upper - lower);
      double logGammaSum = StatisticalFunctions.LogGammaLanczos(alpha + beta);
      double logGammaAlpha = StatisticalFunctions.LogGammaLanczos(alpha);
      double logGammaBeta = StatisticalFunctions.LogGammaLanczos(beta);
      double logX = Math.Log(d);
      var logOneMinusX = Math.Log(1.0 - d);
      // front is d^alpha · (1 − d)^beta times Γ(alpha + beta) / (Γ(alpha) · Γ(beta)), built from
      // log-gamma values so the large factors stay in log form. At d = 0 the log is negative
      // infinity and front becomes 0.
      var front = Math.Exp(logGammaSum - logGammaAlpha - logGammaBeta + alpha * logX + beta * logOneMinusX);
      double result;
      // Below (alpha + 1) / (alpha + beta + 2) the fraction is used directly. Above it, the code
      // uses the symmetry I_d(a, b) = 1 − I_(1−d)(b, a) with the parameters swapped.
      if (d < (alpha + 1.0) / (alpha + beta + 2.0))
      {
        result = front * StatisticalFunctions.IncompleteBetaFraction(alpha, beta, d) / alpha;
      }
      else
      {
        result = 1.0 - front * StatisticalFunctions.IncompleteBetaFraction(beta, alpha, 1.0 - d) / beta;
      }
      return result;
    }
  }
}
