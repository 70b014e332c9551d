using System;

namespace GrapeCity.Documents.Excel.Functions
{
  // https://support.office.com/ja-jp/article/poisson-dist-%E9%96%A2%E6%95%B0-8fe2b258-6e2a-4b19-8172-949ac29ee1a4
  // https://msdn.microsoft.com/en-us/library/dn906896(v=vs.110).aspx
      
  // POISSON.DIST(x, mean, cumulative)

  // Argument x is truncated to an integer by POISSON.DIST.
  // x can be any nonnegative Number.
  // mean must be a nonnegative Number.
  // 
  // In Microsoft Excel 2010 and later, POISSON is replaced by POISSON.DIST. This new function is more consistent with naming conventions for other statistical functions. POISSON is still available for compatibility with Excel 2007 and earlier.

  /// <summary>POISSON, POISSON.DIST</summary>
  internal class PoissonFunction :
    NumberFunction
  {
    public PoissonFunction()
        : base(new string[] { "POISSON", "POISSON.DIST" })
    {
      this.FixedArguments = new OperandList(
        new Operand(ArgumentValueFlags.Number),
        new Operand(ArgumentValueFlags.Number),
        new Operand(ArgumentValueFlags.Logical)
      );
    }

    protected override double EvaluateNumber(
      EvalContext context,
      ArgumentReader args)
    {
      double x = args.GetNumberAt(context, 0);
      double mean = args.GetNumberAt(context, 1);
      bool cumulative = args.GetLogicalAt(context, 2);
      double result = 0.0;

      // x is truncated toward zero, so 2.9 becomes 2.
      x = (int)x;

      if (x < 0 || mean < 0)
      {
        context.Error = CalcError.Num;
        return 0.0;
      }

      if (cumulative)
      {
        // Sums the probability mass over 0..x. Each term uses a fresh factorial, so a large x
        // relies on the range of NumericExtensions.Factorial.
        for (int k = 0; k <= x; ++k)
        {
          result += (Math.Exp(-mean) * Math.Pow(mean, k)) / (double)NumericExtensions.Factorial(k);
        }
      }
      else
      { result = (Math.Exp(-mean) * Math.Pow(mean, x)) / (double)NumericExtensions.Factorial((int)x); }

      return result;
    }
  }
}
