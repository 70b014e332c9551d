/*
 * Computes STANDARDIZE, the distance of x from the mean measured in units of sigma.
 */
namespace GrapeCity.Documents.Excel.Functions
{
  // https://support.office.com/ja-jp/article/standardize-%E9%96%A2%E6%95%B0-81d66554-2d54-40ec-ba83-6437108ee775
  // https://msdn.microsoft.com/en-us/library/gg278062.aspx
  // https://msdn.microsoft.com/ja-jp/library/gg278062(v=vs.110).aspx
  // 
  // * If sigma is nonpositive, STANDARDIZE returns the #NUM! error value.

  /// <summary>STANDARDIZE</summary>
  internal class StandardizeFunction :
    NumberFunction
  {
    public StandardizeFunction()
        : base(new string[] { "STANDARDIZE" })
    {
      this.FixedArguments = new OperandList(
        new Operand(ArgumentValueFlags.Number),
        new Operand(ArgumentValueFlags.Number),
        new Operand(ArgumentValueFlags.Number)
      );
    }
    protected override double EvaluateNumber(
      EvalContext context,
      ArgumentReader args)
    {
      var x = args.GetNumberAt(context, 0);
      var mean = args.GetNumberAt(context, 1);
      var sigma = args.GetNumberAt(context, 2);
      // A sigma of zero or below gives #NUM!, which also avoids dividing by zero.
      if (sigma <= 0d)
      {
        context.Error = CalcError.Num;
        return 0d;
      }
      else
      {
        // For x = 5, mean = 3 and sigma = 2 the result is (5 - 3)/2 = 1.
        return (x - mean) / sigma;
      }
    }
  }
}
