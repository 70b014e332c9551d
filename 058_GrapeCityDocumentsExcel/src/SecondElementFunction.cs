/*
 * Takes two element operands and returns the second unchanged as a scalar value, without reading
 * the first. It is registered under the name "Add2".
 */
namespace GrapeCity.Documents.Excel
{
    internal class SecondElementFunction : ElementFunction
    {
        public SecondElementFunction() : base(new string[] { "Add2" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Element, 2);
            IsLazy = true;
        }

        protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader args)
        {
            return args.GetScalarAt(context, 1);
        }
    }
}
