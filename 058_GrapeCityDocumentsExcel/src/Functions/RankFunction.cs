using System;

namespace GrapeCity.Documents.Excel.Functions
{
  // https://support.office.com/ja-jp/article/rank-%E9%96%A2%E6%95%B0-6a2fafb7-3c48-4f5f-a074-c3543e3c3b9c
  // https://msdn.microsoft.com/en-us/library/cc320518(v=vs.110).aspx
  // * Order is a number specifying how to rank number. If order is 0 or omitted, Microsoft Excel ranks number as if ref were a list sorted in descending order. If order is any nonzero value, ref is treated as if it were sorted in ascending order.
  // 
  // * The workbook containing ref must be open. RANK ignores empty cells, logical values, or text in the ref parameter.

  /// <summary>RANK(RANK.EQ)</summary>
  internal class RankFunction :
    NumberFunction
  {
    public RankFunction()
        : base(new string[] { "RANK", "RANK.EQ" })
    {
      this.FixedArguments = new OperandList(
        new Operand(ArgumentValueFlags.Number),
        new Operand(ArgumentValueFlags.Value),
        new Operand(ArgumentValueFlags.Number, 0d, false, false)
      );
    }
    protected override double EvaluateNumber(
      EvalContext context,
      ArgumentReader args)
    {
      var number = args.GetNumberAt(context, 0);
      var numberArg = args.EvaluateAt(context, 0);
      var reference = args.EvaluateAt(context, 1);
      var order = args.GetNumberAt(context, 2);

      // Text in the order argument is only recorded here. The check on context.Error below then
      // ends the evaluation.
      var orderValue = args.GetScalarAt(context, 2);
      if (orderValue.Type == ValueKind2.Text)
      { context.Error = CalcError.Value; }

      if (!(numberArg.HasSingleArea == true || numberArg.ValueType == ValueKind2.Number || numberArg.ValueType == ValueKind2.Logical || numberArg.ValueType == ValueKind2.Empty))
      { context.Error = CalcError.NA; return 0.0; }

      if (context.Error != CalcError.None)
      { return 0.0; }

      // A volatile reference is treated as a single value: it ranks 1 when it equals number, and
      // otherwise gives #N/A.
      if (reference.IsVolatile == true)
      {
        var single = reference.EvaluateNumber(context);
        if (single != number)
        { context.Error = CalcError.NA; }
        return 1.0;
      }

      bool found = false;
      int higher = 0;

      context.Error = reference.GetError(true);
      if (context.Error != CalcError.None)
      { return 0.0; }

      reference.Reset();
      double value;

      // With order 0 the rank is descending, so larger values count ahead. Any other order is
      // ascending, so smaller values count ahead. Ties share the same rank, which is higher + 1.
      if (order == 0)
      {
        while (reference.TryGetNumber(out value))
        {
          if (value == number)
          { found = true; }
          else if (value > number)
          { ++higher; }
        }
      }
      else
      {
        while (reference.TryGetNumber(out value))
        {
          if (value == number)
          { found = true; }
          else if (value < number)
          { ++higher; }
        }
      }

      if (found == false)
      { context.Error = CalcError.NA; return 0.0; }

      return higher + 1;
    }
  }
}
