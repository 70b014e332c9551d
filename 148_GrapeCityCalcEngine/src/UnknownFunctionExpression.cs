/*
 * Represents a call whose function name could not be resolved, or whose argument count was
 * rejected when cloning. Evaluating it always sets a Name error and never writes result. The
 * adjust methods return it unchanged without looking at the arguments. CloneDeeply resolves the
 * name again, so the call becomes a CustomFunctionExpression once the target engine knows the
 * function and accepts the argument count.
 */
namespace GrapeCity.CalcEngine
{
    internal sealed class UnknownFunctionExpression : MultiArgumentsFunctionExpression
    {
        public UnknownFunctionExpression(Function function, Expression[] args)
        : base(function, args)
        {
            // All flags are cleared, including any bubbled up from the arguments, so flag-gated
            // code treats this expression as holding no references.
            _exprFlags = ExpressionFlags.None; // 値参照が使われていても常に計算させるはず
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            context.Error = CalcError.Name;
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            // After setting the Name error, a rebuild still calls EvaluatePrecedents with the same
            // result.
            context.Error = CalcError.Name;

            // この状態は評価されえない、出自が仕様外の場合に生ずるだけ
            // Moveメソッドを先行管理することで対応可能だが、まあ下記の二連続コールに頼っていても良かろう
            EvaluatePrecedents(context, result);
        }

        internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
        {
            // 知らない関数なので引数を調べていない
            return this;
        }

        internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
        {
            // 知らない関数なので引数を調べていない
            return this;
        }

        internal override Expression InsertRows(ref AdjustExpressionData adjustData)
        {
            // 知らない関数なので引数を調べていない
            return this;
        }

        internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
        {
            // 知らない関数なので引数を調べていない
            return this;
        }

        internal override Expression Translate(ref AdjustExpressionData adjustData)
        {
            // 知らない関数なので引数を調べていない
            return this;
        }

        internal override Expression Move(ref AdjustExpressionData adjustData)
        {
            // 知らない関数なので引数を調べていない
            return this;
        }

        internal override Expression Swap(ref AdjustExpressionData adjustData)
        {
            // 知らない関数なので引数を調べていない
            return this;
        }

        internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
        {
            // 知らない関数なので引数を調べていない
            return this;
        }

        internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
        {
            // 知らない関数なので引数を調べていない
            return this;
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            Expression other;
            
            Function function = engine.ResolveFunctionByResolvers(_function.Name);
            // The arguments are cloned even when resolution fails. The count check uses the
            // original argument list, treating a null list as zero arguments.
            Expression[] args = _arguments == null ? null : CloneDeeply(engine, _arguments);
            if (!ReferenceEquals(function, Function.UnknownFunction.Default) && function.IsAcceptedArgumentCount(_arguments == null ? 0 : _arguments.Length))
            {
                other = new CustomFunctionExpression(function, args);
            }
            else
            {
                other = new UnknownFunctionExpression(new Function.UnknownFunction(_function.Name), args);
            }
            other._prefixWhitespace = _prefixWhitespace;
            other._suffixWhitespace = _suffixWhitespace;
            return other;
        }
    }
}
