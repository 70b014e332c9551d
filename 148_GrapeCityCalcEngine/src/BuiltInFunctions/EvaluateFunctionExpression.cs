/*
 * Implements EVALUATE: the argument's text is parsed as a formula in the context of the current
 * sheet and cell, the parsed expression is evaluated, and its primitive value becomes the result.
 * Any error, whether from reading the argument or from evaluating the parsed formula, is stored as
 * the result value and then cleared from the context.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    //Ref:  https://support.microsoft.com/en-us/office/evaluate-function-50bd88b5-1b6b-4d85-a217-f70c55fb8d9f
    internal class EvaluateFunctionExpression : OneArgumentFunctionExpression
    {
        /// <summary>
        /// Shared descriptor with exactly one argument, flagged as spillable and as the EVALUATE
        /// function; every instance is built on it.
        /// </summary>
        internal static Function EVALUATE_FUNCTION;

        static EvaluateFunctionExpression()
        {
            EVALUATE_FUNCTION = new Function(BuiltinFunction.EVALUATE, "EVALUATE", 1, 1, ExpressionFlags.Spillable | ExpressionFlags.EvaluateFunction);
        }

        public EvaluateFunctionExpression(Expression arg) : base(EVALUATE_FUNCTION, arg)
        {
        }

        protected internal override Expression Clone(FormulaEngine engine)
        {
            // Shares the same argument expression and copies only the whitespace; CloneDeeply
            // below clones the argument as well.
            Expression retval = new EvaluateFunctionExpression(this.Argument);
            retval._suffixWhitespace = _suffixWhitespace;
            retval._prefixWhitespace = _prefixWhitespace;
            return retval;
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            Expression retval = new EvaluateFunctionExpression(this.Argument.CloneDeeply(engine));
            retval._suffixWhitespace = _suffixWhitespace;
            retval._prefixWhitespace = _prefixWhitespace;
            return retval;
        }

        /// <summary>
        /// Rebuilds the expression around the supplied argument instead of the current one.
        /// </summary>
        private protected override FunctionExpression Duplicate(FormulaEngine engine, Expression[] arguments)
        {
            FunctionExpression retval = new EvaluateFunctionExpression(arguments[0]);
            retval._suffixWhitespace = _suffixWhitespace;
            retval._prefixWhitespace = _prefixWhitespace;
            return retval;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            // Evaluates into a value borrowed from the context and copies it into the cell result;
            // the DeallocValue call returns that value and must follow every AllocValue.
            Value value = context.AllocValue();
            this.EvaluateAsMultiCells(context, operand, value);
            value.AssignValue(context, ref result, true, true);
            context.DeallocValue();
        }

        protected override void EvaluateAsMultiCells(EvaluationContext context, Value operand, Value result)
        {
            string op = operand.GetText(context, true);
            if (CalcError.None == context._calcError)
            {
                FormulaEngine engine = context.GetFormulaEngine();
                IDefinedName definedName = context._evaluatingDefinedName;
                // Inside a defined name, the name's Scope serves as the sheet, falling back to the
                // context source when the scope is null. Otherwise the context source is used.
                // Either way the sheet is null if the source is not a worksheet.
                ICalcWorksheet sheet = definedName == null ? context._contextRefSource as ICalcWorksheet : definedName.Scope ?? context._contextRefSource as ICalcWorksheet;

                engine.EnterContext(sheet, context._contextRow, context._contextColumn);
                // Parsing runs between EnterContext and ExitContext so that relative references
                // resolve against the current row and column. Every path below calls ExitContext
                // before it leaves.
                bool success = engine.Parse(op, out Expression exp, true);
                if (success)
                {
                    // Expressions that contain references or defined names, or whose returned type
                    // is an error, are bound explicitly to the chosen sheet.
                    if ((exp._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.DefinedName)) != 0 || exp.ReturnedType() == ExpressionFlags.Error)
                        exp = context.SetExplicitReferenceSource(exp, sheet, sheet, engine);
                }
                else
                {
                    double d;
                    // Text the formula parser rejects is still accepted when double.TryParse,
                    // using the current culture, reads it as a number.
                    if (double.TryParse(op, out d))
                    {
                        engine.ExitContext();
                        result.SetValue(d);
                        return;
                    }
                }
                engine.ExitContext();

                if (success)
                {
                    Value value = context.AllocValue();
                    exp.EvaluateCore(context, value, true);
                    if (context._calcError == CalcError.None)
                    {
                        // Only a primitive value is kept, and the borrowed value is returned in
                        // both outcomes.
                        result.SetValue(context, (PrimitiveValue)value);
                        context.DeallocValue();
                        return;
                    }
                    context.DeallocValue();
                }
                else
                {
                    // Text that neither parses as a formula nor reads as a number gives #VALUE! as
                    // the result.
                    result.SetValue(CalcError.Value);
                    return;
                }
            }
            result.SetValue(context._calcError);
            context._calcError = CalcError.None;
        }

    }
}
