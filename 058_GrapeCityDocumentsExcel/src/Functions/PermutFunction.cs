namespace GrapeCity.Documents.Excel.Functions
{
  // https://support.office.com/ja-jp/article/permut-%E9%96%A2%E6%95%B0-3bd1cb9a-2880-41b0-847f-4e91f83e8be6
  // https://msdn.microsoft.com/en-us/library/gg278055.aspx
  // https://msdn.microsoft.com/en-us/library/bb214116(v=vs.80).aspx
  // PERMUT(n, k) = n!/(n-k)!
  //  * k 以上の n が存在しない場合は，#NUM! エラー値を返す。
  // * n が 0 未満の場合は，#NUM! エラー値を返す。

  /// <summary>PERMUT</summary>
  internal class PermutFunction :
    NumberFunction
  {
    public PermutFunction()
        : base(new string[] { "PERMUT" })
    {
      this.FixedArguments = new OperandList(
        new Operand(ArgumentValueFlags.Number),
        new Operand(ArgumentValueFlags.Number)
      );
    }

    protected override double EvaluateNumber(
      EvalContext context,
      ArgumentReader args)
    {
      double number = System.Math.Truncate(args.GetNumberAt(context, 0));
      double chosen = System.Math.Truncate(args.GetNumberAt(context, 1));
      double result = 1.0;
      if (number < 0 || chosen < 0 || number < chosen)
      {
        context.Error = CalcError.Num;
        return 0.0;
      }

      // This is the product of the top k factors of n: for n=5 and k=2 it is 4*5=20. Fractional
      // inputs are truncated to integers, and k=0 yields 1.
      for (double factor = number - chosen + 1.0; factor <= number; ++factor)
      {
        result *= factor;
      }

      return result;
    }
  }
}
