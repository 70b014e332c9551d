/*
 * Forms the shared base for function-call nodes in the formula tree. The constructor merges the
 * called Function's flags into the node. It removes Spillable when the function returns number,
 * text, error, date, time or no declared type and is not a dynamic-array function, and it marks
 * the node constant when the function is. Unparse writes the name, localized or prefixed for
 * export, and then the arguments joined by a list separator. Base evaluation only records
 * CalcError.Name. Other members answer spilling and implicit-intersection questions from the
 * function's flags and the arguments' guessed return types, and auto-indenting also re-indents the
 * last argument.
 */
#nullable disable

using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace GrapeCity.CalcEngine
{
    internal abstract class FunctionExpression : Expression
    {
        internal const int NUMBER_FORMAT = 1;
        internal const int NUMBER_DECIMAL_FORMAT = 2;
        internal const int NUMBER_GROUPPED_FORMAT = 3;
        internal const int NUMBER_DECIMAL_GROUPPED_FORMAT = 4;
        internal const int CURRENCY_CUSTOM = 5;
        internal const int CURRENCY_INTEGRAL_FORMAT = 6;
        internal const int CURRENCY_DECIMAL = 7;
        internal const int CURRENCY_DECIMAL_RED = 8;
        internal const int CURRENCY_INTEGRAL_FORMAT_EN = 24;
        internal const int CURRENCY_DECIMAL_FORMAT_EN = 26;
        internal const int ACCOUNTING_41 = 41;
        internal const int ACCOUNTING_42 = 42;
        internal const int ACCOUNTING_43 = 43;
        internal const int ACCOUNTING_44 = 44;
        internal const int FRACTION_ONE_DIGIT_FORMAT = 12;
        internal const int FRACTION_TWO_DIGITS_FORMAT = 13;
        internal const int EXPONENT_FORMAT = 11;
        internal const int PERCENTAGE_FORMAT = 9;
        internal const int PERCENTAGE_DECIMAL_FORMAT = 10;
        internal const int DATE = 14;
        internal const int DATE_DMMMYY_FORMAT = 15;
        internal const int DATE_DMMM_FORMAT = 16;
        internal const int DATE_MMMYY_FORMAT = 17;
        internal const int TIME_HM_AMPM = 18;
        internal const int TIME_HMS_AMPM_FORMAT = 19;
        internal const int TIME_HM_FORMAT = 20;
        internal const int TIME_HMS_FORMAT = 21;
        internal const int DATE_TIME = 22;
        internal const int TEXT_FORMAT = 49;

        protected internal Function _function;
        /// <summary>
        /// Whitespace written between the parentheses when the call has no arguments; CloneDeeply
        /// carries it over to the copy.
        /// </summary>
        internal string _innerWhitespace;

        /// <summary>
        /// A null function is allowed here: then only the given flags are used and the flag
        /// processing below is skipped.
        /// </summary>
        public FunctionExpression(Function function, ExpressionFlags flags) : base(ExpressionTypes.Function, function != null ? function._flags | flags : flags)
        {
            _function = function;
            if (function != null)
            {
                var functionFlags = function._flags;
                var valueTypeFlags = functionFlags & ExpressionFlags.ValueTypeMask;
                switch (valueTypeFlags)
                {
                    case 0:
                    case ExpressionFlags.Number:
                    case ExpressionFlags.Text:
                    case ExpressionFlags.Error:
                    case ExpressionFlags.Date:
                    case ExpressionFlags.Time:
                        if ((functionFlags & ExpressionFlags.DynamicArrayFunction) == 0)
                        {
                            // internal functions which return text, number, time, date, error types will not return SpilledArray type.
                            _exprFlags &= ~ExpressionFlags.Spillable;
                        }
                        break;
                }

                if ((functionFlags & ExpressionFlags.Constant) != 0)
                {
                    AddFlags(ExpressionFlags.Constant);
                }
            }
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            // The cast needs base.CloneDeeply to return a FunctionExpression; it runs only when
            // there is inner whitespace to copy.
            var expression = base.CloneDeeply(engine);
            if (this._innerWhitespace != null)
            {
                ((FunctionExpression)expression)._innerWhitespace = this._innerWhitespace;
            }
            return expression;
        }

        public Function Function
        {
            get { return _function; }
        }

        /// <summary>
        /// A node still flagged Spillable after construction always exports as an array; otherwise
        /// the base decides.
        /// </summary>
        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            if ((this._exprFlags & ExpressionFlags.Spillable) != 0)
            {
                return true;
            }

            return base.ShouldExportAsArray(contextRow, contextColumn);
        }

        /// <summary>
        /// Unless a subclass overrides it, evaluating a function node only records CalcError.Name
        /// on the context and leaves result unwritten.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result,bool allowSpilling)
        {
            context.Error = CalcError.Name;
        }

        /// <summary>
        /// The error is set before the base rebuild runs, so the base already sees CalcError.Name
        /// on the context.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            context.Error = CalcError.Name;
            base.EvaluateRebuild(context, result);
        }

        /// <summary>
        /// Reevaluates per cell for volatile or unobviously volatile functions. It reads _function
        /// directly, so it needs a non-null function.
        /// </summary>
        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            return (this._function._flags & (ExpressionFlags.Volatile | ExpressionFlags.UnobviousVolatile)) != 0;
        }

        /// <summary>
        /// These read _function._flags rather than the node's _exprFlags, so the Spillable removal
        /// made in the constructor has no effect here.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return (this._function._flags & ExpressionFlags.Spillable) != 0 && base.ShouldWrapBySingleFunction(expressionIndex);
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return (this._function._flags & ExpressionFlags.Spillable) != 0 && base.IsAppliedImplicitIntersection(expressionIndex);
        }

        /// <summary>
        /// When exporting, FunctionType decides whether an Xlfn, Xlws or "_xll." prefix goes before
        /// the plain name, and ',' is always the separator. Otherwise the engine's separator is
        /// used, and with a language package, functions whose id is below 653 get their localized
        /// name. Prefix whitespace comes before everything and suffix whitespace after the closing
        /// parenthesis.
        /// </summary>
        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            var prefixWhitespace = this._prefixWhitespace;
            if (prefixWhitespace != null)
            {
                sb.Append(prefixWhitespace);
            }

            char listSeparator;
            bool localized = false;

            if (engine.IsExporting)
            {
                // Never localized when exporting file.
                switch (_function._functionType)
                {
                    case FunctionType.Xlfn:
                        sb.Append(BuiltInFunctions.XlfnFunction.PREFIX);
                        break;
                    case FunctionType.Xlws:
                        sb.Append(BuiltInFunctions.XlwsFunction.PREFIX);
                        break;
                    case FunctionType.Xll:
                        sb.Append("_xll.");
                        break;
                }

                listSeparator = ',';
            }
            else
            {
                listSeparator = engine._listSeparator;
                if (engine._languagePackage != null)
                {
                    var builtInFunction = _function;
                    var id = builtInFunction._functionId;
                    if ((int)id < 653)
                    {
                        sb.Append(engine._languagePackage.GetName(builtInFunction));
                        localized = true;
                    }
                }
            }

            if (!localized)
            {
                sb.Append(_function._functionName);
            }

            sb.Append('(');
            var expressionCount = ExpressionCount;
            // Separators go only between arguments: two arguments A1 and B1 with ';' produce
            // (A1;B1). With no arguments, _innerWhitespace goes inside the parentheses instead.
            if (expressionCount > 0)
            {
                GetExpression(0).Unparse(engine, sb);
                if (expressionCount > 1)
                {
                    for (int i = 1; i < expressionCount; )
                    {
                        sb.Append(listSeparator);
                        GetExpression(i).Unparse(engine, sb);
                        i = i + 1;
                    }
                }
            }
            else
            {
                prefixWhitespace = _innerWhitespace;
                if (prefixWhitespace != null)
                {
                    sb.Append(prefixWhitespace);
                }
            }
            sb.Append(')');

            prefixWhitespace = this._suffixWhitespace;
            if (prefixWhitespace != null)
            {
                sb.Append(prefixWhitespace);
            }
        }

        /// <summary>
        /// Subclass hooks with neutral defaults: ProcessValue ignores the value,
        /// GetProcessedValueType returns the stored type unchanged, and IsValueTypeAccepted accepts
        /// any type.
        /// </summary>
        protected internal virtual void ProcessValue(EvaluationContext context, double value)
        {
        }

        protected internal virtual ValueType GetProcessedValueType(Value value)
        {
            return (ValueType)value._valueType;
        }

        protected internal virtual bool IsValueTypeAccepted(ValueType valuetype)
        {
            return true;
        }

        /// <summary>
        /// Reference equality returns true at once; otherwise node type, flags, function and both
        /// whitespace strings must match, and the arguments are not part of the comparison.
        /// </summary>
        public override bool Equals(Expression other)
        {
            if (this == other) return true;

            return other._exprType == _exprType &&
                other._exprFlags == _exprFlags &&
                this._function.Equals(((FunctionExpression)other)._function) &&
                string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal) &&
                string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal);
        }

        /// <summary>
        /// A zero-argument call hashes the type, offset by a fixed constant, with the function id.
        /// Otherwise the type and argument count are mixed with the id and then with each
        /// argument's cachable hash in order, so reordering the arguments changes the hash.
        /// </summary>
        public override int GetHashCode()
        {
            var expressionCount = ExpressionCount;
            if (expressionCount == 0)
            {
                return MathOptimizer.ComputeHash(MathOptimizer.ComputeHash((int)_exprType) + 12345, (int)_function._functionId);
            }

            var e1 = MathOptimizer.ComputeHash(MathOptimizer.ComputeHash((int)_exprType, expressionCount), (int)_function._functionId);
            for (int i = 0; i < expressionCount; i++)
            {
                e1 = MathOptimizer.ComputeHash(e1, GetExpression(i).GetCachableHashCode());
            }

            return e1;
        }

        internal virtual bool IsNaNTextAccepted()
        {
            return true;
        }

        // <summary>
        // Get the error type for unaccepted value types.
        // </summary>
        // <param name="type"> value type of the operand. </param>
        // <returns> error cause </returns>
        internal virtual CalcError GetUnacceptedValueTypeError(ValueType type)
        {
            return CalcError.Value;
        }

        /// <summary>
        /// By default a function node reports no automatic format (0, not taken from a cell);
        /// GetAutoFormattingCore gives subclasses access to the inherited expression logic.
        /// </summary>
        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            isFromCell = false;
            return 0;
        }

        private protected int GetAutoFormattingCore(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            return base.GetAutoFormatting(worksheet, row, column, out isFromCell);
        }

        /// <summary>
        /// Returns the node itself; no implicit-intersection operator is added to a function call
        /// here.
        /// </summary>
        internal override Expression AddImplicitIntersectionOperator()
        {
            return this;
        }

        /// <summary>
        /// With spilled arrays enabled, an argument is single-cell allowable only when its guessed
        /// return type is exactly ExpressionFlags.Array; otherwise the base rule decides, and only
        /// the base uses firstArgResultIndex.
        /// </summary>
        internal bool FunctionIsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            if (context._enableSpilledArray)
            {
                Expression argExpression = this.GetExpression(expressionIndex);
                var argExpressionType = argExpression.GuessReturnType();
                if (argExpressionType == ExpressionFlags.Array)
                {
                    return true;
                }

                return false;
            }
            return base.IsSingleCellAllowable(context, expressionIndex, firstArgResultIndex);
        }

        /// <summary>
        /// Needs no context: true only when the argument's guessed return type is exactly
        /// ExpressionFlags.Array. FunctionIsAppliedImplicitIntersection below applies the same
        /// test.
        /// </summary>
        internal bool FunctionShouldWrapBySingleFunction(int expressionIndex)
        {
            Expression argExpression = this.GetExpression(expressionIndex);

            var argExpressionType = argExpression.GuessReturnType();
            if (argExpressionType == ExpressionFlags.Array)
            {
                return true;
            }

            return false;
        }

        internal bool FunctionIsAppliedImplicitIntersection(int expressionIndex)
        {
            Expression argExpression = this.GetExpression(expressionIndex);

            var argExpressionType = argExpression.GuessReturnType();
            if (argExpressionType == ExpressionFlags.Array)
            {
                return true;
            }

            return false;
        }

        // If the child proves to evaluate as spilled array, the function result should be array type.
        // For example, ROW(A1:B2) is spilled array, thus ROW(A1:B2) + 2 will return array type when entering formula.
        internal override ExpressionFlags ReturnedType()
        {
            // Only a node that is still Spillable can become an array. Arguments with
            // IsAlwaysEvaluatedAsArrayFormula true are skipped, and the first remaining argument
            // that returns Reference, Array or SpilledArray makes the whole call Array.
            if ((_exprFlags & ExpressionFlags.Spillable) != 0)
            {
                var expressionCount = this.ExpressionCount;
                if (expressionCount != 0)
                {
                    for (int i = 0; i < expressionCount; i++)
                    {
                        if (!this.IsAlwaysEvaluatedAsArrayFormula(i))
                        {
                            ExpressionFlags returnedType = this.GetExpression(i).ReturnedType();
                            if (returnedType == ExpressionFlags.Reference ||
                                returnedType == ExpressionFlags.Array ||
                                returnedType == ExpressionFlags.SpilledArray)
                            {
                                return ExpressionFlags.Array;
                            }
                        }
                    }
                }
            }
            return base.ReturnedType();
        }

        /// <summary>
        /// Builds a fresh node for the same Function over the given arguments through
        /// engine.CreateFunction.
        /// </summary>
        private protected virtual FunctionExpression Duplicate(FormulaEngine engine, Expression[] arguments)
        {
           return engine.CreateFunction(this._function, arguments, false);
        }

        /// <summary>
        /// Delegates to the Function, so the answer depends only on which function is called, not
        /// on its arguments.
        /// </summary>
        internal virtual bool IsChangedBehavior(WorkbookCompatibility from, WorkbookCompatibility to)
        {
            return _function.IsChangedBehavior(from, to);
        }

        /// <summary>
        /// First indents through the AutoIndentCore overload that takes the expression. Then, if a
        /// width limit is set (maxWidth is not int.MaxValue) and there are arguments, it re-indents
        /// the last argument of the indented copy with AddIndentWhiteSapce and stores it back.
        /// argCount is read from the original expression, so the copy must have at least as many
        /// arguments.
        /// </summary>
        internal static Expression AutoIndentWithLastSuffixWhiteSpace(Expression expression, FormulaEngine formulaEngine, Func<string, int> measureTextFunc, ref string[] autoIndentCacheStrings, int indentSize, int level, int maxWidth, int formatWidthLimit)
        {
            Expression clonedIndentedExpression = AutoIndentCore(expression, formulaEngine, measureTextFunc, ref autoIndentCacheStrings, indentSize, level, maxWidth, formatWidthLimit);

            if (maxWidth != int.MaxValue)
            {
                var argCount = expression.ExpressionCount;
                if (argCount > 0)
                {
                    Expression lastArgument = clonedIndentedExpression.GetExpression(argCount - 1);
                    lastArgument = lastArgument.AddIndentWhiteSapce(formulaEngine, ref autoIndentCacheStrings, indentSize, level, maxWidth, false, true);
                    clonedIndentedExpression.SetExpression(argCount - 1, lastArgument);
                }
            }

            return clonedIndentedExpression;
        }

        /// <summary>
        /// Routes the override through the static helper, so function calls also get the
        /// last-argument indentation.
        /// </summary>
        internal override Expression AutoIndentCore(FormulaEngine formulaEngine, Func<string, int> measureTextFunc, ref string[] autoIndentCacheStrings, int indentSize, int level, int maxWidth, int formatWidthLimit)
        {
            return AutoIndentWithLastSuffixWhiteSpace(this, formulaEngine, measureTextFunc, ref autoIndentCacheStrings, indentSize, level, maxWidth, formatWidthLimit);
        }
    }
}
