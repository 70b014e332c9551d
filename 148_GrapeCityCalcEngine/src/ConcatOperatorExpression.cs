/*
 * Builds and evaluates the spreadsheet & operator, which joins the text of two operands into one
 * string. Create looks at both operands and picks one of four node types: a folded constant when
 * both sides are string literals, a left- or right-constant variant that keeps the literal text in
 * a field and evaluates only the other side, or the general node. Every type combines values
 * through EvaluateAsMultiCells. The constant-side variants add an EvaluateCoreInternal that
 * evaluates one child into a two-slot value frame taken from the context and fills the other slot
 * with the stored text. Create moves whitespace onto the new node and the Clone methods copy it,
 * so Unparse reproduces the spacing of the source formula.
 */
using System;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// 结合运算符的表达式。
    /// </summary>
    internal class ConcatOperatorExpression : BinaryOperatorExpression
    {
        #region 构造函数
        /// <summary>
        /// Private, so other code gets nodes through Create. The AutoFormatting flag is cleared
        /// right after the base constructor sets the flags, which matches GetAutoFormatting below
        /// always answering General.
        /// </summary>
        private ConcatOperatorExpression(Expression leftExpr, Expression rightExpr)
            : base(leftExpr, rightExpr, ExpressionTypes.Concat, ExpressionFlags.Spillable | ExpressionFlags.Number) //Concat整体类型为Number，方便输出string或double.
        {
            RemoveFlags(ExpressionFlags.AutoFormatting);
        }
        #endregion

        
        #region 基本属性
        /// <summary>
        /// Operator text for this node; Unparse writes the same character directly instead of
        /// reading this property.
        /// </summary>
        protected internal sealed override string Symbol
        {
            get
            {
                return "&";
            }
        }
        #endregion


        #region Hash
        /// <summary>
        /// Combines the two operand hashes with a leading constant of 18. DivideOperatorExpression
        /// uses 16, so A1&amp;B1 and A1/B1 start from different seeds.
        /// </summary>
        public override int GetHashCode()
        {
            return MathOptimizer.ComputeHash(18, _leftExpr.GetHashCode(), _rightExpr.GetHashCode());
        }
        #endregion
        #region Clone
        /// <summary>
        /// Shallow copy: the new node shares the same child expressions and keeps this node's
        /// whitespace. It always builds the general type, so each nested variant overrides it to
        /// keep its stored text.
        /// </summary>
        protected internal override Expression Clone(FormulaEngine engine)
        {
            Expression expr;

            expr = new ConcatOperatorExpression(_leftExpr, _rightExpr);
            expr._prefixWhitespace = _prefixWhitespace;
            expr._suffixWhitespace = _suffixWhitespace;

            return expr;
        }
        /// <summary>
        /// Deep copy: both children are cloned through CloneDeeply before a new general node is
        /// built, then the whitespace is copied across.
        /// </summary>
        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            Expression expr;

            expr = new ConcatOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine));
            expr._prefixWhitespace = _prefixWhitespace;
            expr._suffixWhitespace = _suffixWhitespace;

            return expr;
        }
        #endregion        
        /// <summary>
        /// Goes through Create so that adjusted children pick the matching specialized variant
        /// again. Create moves the children's outer whitespace onto the new node, but those values
        /// are then overwritten with this node's own prefix and suffix.
        /// </summary>
        internal override Expression CreateWhenAdjusting(Expression left, Expression right, ref AdjustExpressionData adjustData)
        {
            Expression expr;

            expr = Create(left, right);
            expr._prefixWhitespace = _prefixWhitespace;
            expr._suffixWhitespace = _suffixWhitespace;

            return expr;
        }

        
        #region Create
        /// <summary>
        /// Picks the node type from the operand expression types. Examples: "ab"&amp;"cd" becomes a
        /// ConcatConstantOperatorExpression holding "abcd"; "ab"&amp;A1 becomes the left-constant
        /// variant holding "ab"; A1&amp;"cd" becomes the right-constant variant holding "cd";
        /// A1&amp;B1 becomes the general node. The casts to StringExpression rely on every
        /// expression of type String being a StringExpression.
        /// </summary>
        public static ConcatOperatorExpression Create(Expression leftExpr, Expression rightExpr)
        {
            ConcatOperatorExpression expr;

            // 连个都是字符串表达式
            if (leftExpr._exprType == ExpressionTypes.String)
            {
                if (rightExpr._exprType == ExpressionTypes.String)
                {
                    expr = new ConcatConstantOperatorExpression(leftExpr, rightExpr, ((StringExpression)leftExpr).ConstantValue + ((StringExpression)rightExpr).ConstantValue);
                }
                else // 只有左边字符串表达式
                {
                    expr = new ConcatLeftConstantOperatorExpression(leftExpr, rightExpr, ((StringExpression)leftExpr).ConstantValue);
                }
            }
            else
            {
                // 只有右边字符串表达式
                if (rightExpr._exprType == ExpressionTypes.String)
                {
                    expr = new ConcatRightConstantOperatorExpression(leftExpr, rightExpr, ((StringExpression)rightExpr).ConstantValue);
                }
                else
                {
                    expr = new ConcatOperatorExpression(leftExpr, rightExpr);
                }
            }

            // The left operand's leading whitespace and the right operand's trailing whitespace
            // move onto the new node and are cleared on the children, so Unparse writes each run
            // once, outside the whole left&right text.
            expr._prefixWhitespace = leftExpr._prefixWhitespace;
            expr._suffixWhitespace = rightExpr._suffixWhitespace;
            leftExpr._prefixWhitespace = null;
            rightExpr._suffixWhitespace = null;
            return expr;
        }
        #endregion

        /// <summary>
        /// General combine step for one pair of operand values. Both operands are reduced to
        /// primitive values and converted with GetText before joining. If either is a rich value,
        /// GetEvaluatedOperand sets #VALUE! and returns null, and result is left untouched. The
        /// right operand is not read at all once the left has failed.
        /// </summary>
        internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            PrimitiveValue operand1Checked = GetEvaluatedOperand(context, operand1);
            if (operand1Checked != null)
            {
                PrimitiveValue operand2Checked = GetEvaluatedOperand(context, operand2);
                if (operand2Checked != null)
                {
                    result.SetValue(context, operand1Checked.GetText(context, true) + operand2Checked.GetText(context, true));
                }
            }
        }

        /// <summary>
        /// First reads a reference or other non-primitive operand into a plain value. An object
        /// payload that is a rich value is rejected with #VALUE!, and one that is a PrimitiveValue
        /// is unwrapped and returned. In all other cases, including non-object values, the operand
        /// itself is returned.
        /// </summary>
        private PrimitiveValue GetEvaluatedOperand(EvaluationContext context, Value operand)
        {
            operand.ReadValueFromNonPrimitive(context, true);
            if (operand._valueType == ValueType.Object)
            {
                object obj = operand._obj;
                if (!(obj is IRichValue))
                {
                    if (obj is PrimitiveValue primitive)
                        return primitive;
                }
                else
                {
                    context.Error = CalcError.Value;
                    return null;
                }
            }

            return operand;
        }

        #region Unparse
        /// <summary>
        /// Writes the prefix whitespace, the left text, '&amp;' with no spaces of its own, the
        /// right text and then the suffix whitespace. Any spacing inside the operands comes from
        /// their own Unparse calls.
        /// </summary>
        protected internal sealed override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            string ws;

            ws = this._prefixWhitespace;
            if (ws != null)
                sb.Append(ws);
            _leftExpr.Unparse(engine, sb);
            sb.Append('&');
            _rightExpr.Unparse(engine, sb);
            ws = this._suffixWhitespace;
            if (ws != null)
                sb.Append(ws);
        }
        #endregion
        #region AutoFormatting
        internal sealed override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            // Concatenation ignores the operands' formats: isFromCell is false and the format is
            // General in every case.
            isFromCell = false;
            return AutoFormattingType.General;
        }
        #endregion        
        #region  For ArrayFormulars
        /// <summary>
        /// Array-formula hooks; each forwards unchanged to a shared helper of the binary operator
        /// base.
        /// </summary>
        internal override ExpressionFlags ReturnedType()
        {
            return ReturnArrayOrOtherType();
        }
        internal override Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine engine)
        {
            return AddImplicitIntersectionToThis(engine);
        }
        internal override Expression AddImplicitIntersectionOperator()
        {
            return AddImplicitIntersectionToChildren();
        }
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return BinaryShouldWrapBySingleFunction(expressionIndex);
        }
        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return BinaryIsAppliedImplicitIntersection(expressionIndex);
        }
        #endregion
        internal override bool BreakNewLineAutoIndent
        {
            get
            {
                return false;
            }
        }

        #region ConcatLeftConstantOperatorExpression
        // 左拉操作符必定有一个的左侧是个String，提取出来就可以优化
        private sealed class ConcatLeftConstantOperatorExpression : ConcatOperatorExpression
        {
            /// <summary>
            /// Literal text of the left operand, read from the StringExpression when Create built
            /// this node.
            /// </summary>
            private string _value;

            public ConcatLeftConstantOperatorExpression(Expression leftExpr, Expression rightExpr, string value)
                : base(leftExpr, rightExpr)
            {
                _value = value;
            }


            /// <summary>
            /// Puts the stored text in front of the right operand's text. The right operand goes
            /// straight to GetText without passing through GetEvaluatedOperand.
            /// </summary>
            internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
            {
                result.SetValue(_value + operand2.GetText(context, true));
            }
            #region Clone
            /// <summary>
            /// Shallow copy that passes the stored text along, so the copy stays this variant.
            /// </summary>
            protected internal override Expression Clone(FormulaEngine engine)
            {
                Expression expr;

                expr = new ConcatLeftConstantOperatorExpression(_leftExpr, _rightExpr, _value);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;

                return expr;
            }
            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                Expression expr;

                expr = new ConcatLeftConstantOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _value);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;

                return expr;
            }
            #endregion
            #region Evaluate
            internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
            {
                EvaluateCoreInternal(context, result, false);
            }
            internal override void EvaluateRebuild(EvaluationContext context, Value result)
            {
                EvaluateCoreInternal(context, result, true);
            }
            /// <summary>
            /// Evaluates only the right child into a two-slot frame, with the stored text in the
            /// left operand's slot. It then combines the two values either per cell or through
            /// EvaluateAsMultiCells. The rebuild flag selects EvaluateRebuild over EvaluateCore for
            /// the child and turns on precedent recording.
            /// </summary>
            private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
            {
                // The caller's error is saved here and cleared below, so any error present after
                // the child runs came from the right operand alone.
                CalcError previousError = context.Error;
                bool hasArrayOperand;

                // Inside an array formula, an operand whose value-type bits equal Array forces
                // single-cell evaluation. RequestSingleCellEvaluating is called only in that case,
                // and the state it returns is put back at the end.
                if (context.IsCalculatingArrayFormula)
                {
                    hasArrayOperand = (_leftExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
                    hasArrayOperand |= (_rightExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
                }
                else
                    hasArrayOperand = false;
                bool singleCellState = hasArrayOperand && context.RequestSingleCellEvaluating();
                bool isSingleCell = context._isCalculatingSingleCellFormula;
                context.SetErrorDirect(CalcError.None);

                // Slot index holds the left operand and index+1 the right. DeallocValue(2) at the
                // end releases both slots on every path, including the skipped one.
                int index = context.AllocValue(2);
                Value operand2 = context.GetValue(index + 1);
                if (rebuild)
                    _rightExpr.EvaluateRebuild(context, operand2);
                else
                    _rightExpr.EvaluateCore(context, operand2, true);

                bool skipped = false;
                if (context.Error != CalcError.None)
                {
                    // In single-cell mode without FullStack, the right operand's error is stored
                    // in its slot as an error value and the context is cleared, so evaluation goes
                    // on; the first error is kept in previousError. Otherwise the combine step is
                    // skipped and the context keeps the operand's error.
                    if (!context.FullStack && isSingleCell)
                    {// 处理出错事宜，当为非FullStack时，只输入言论式为SingleCell的对象.
                        if (previousError == CalcError.None)
                            previousError = context.Error;

                        operand2.SetValue(context.Error);
                        context.SetErrorDirect(CalcError.None);
                    }
                    else
                        skipped = true;
                }

                if (!skipped)
                {
                    // Restores the error that was current before this node, or the operand's error
                    // recorded just above.
                    context.SetErrorDirect(previousError);


                    // 处理操作，第二个数字不会出错
                    Value operand1 = context.GetValue(index);
                    // The literal side needs no evaluation; its slot simply receives the stored
                    // text.
                    operand1.SetValue(_value);

                    // 切换到SingleCell里面
                    if (IsRequiredSingleCell(context, this._rightExpr, 1, index))
                    {
                        // Per-cell evaluation over the frame, taken when IsRequiredSingleCell
                        // reports that the right child must be iterated.
                        EvaluateAsSingleCells(context, index, result);
                    }
                    else
                    {
                        // During a rebuild, a right operand that is a direct reference is recorded
                        // as a precedent at operand position 1 before combining.
                        if (rebuild && operand2.IsDirectReferenceType())
                        {
                            AppendPrecedent(context, 1, index, operand2, context.PrecedentNodeLength);
                        }
                        CellValue v = default(CellValue);
                        EvaluateAsMultiCells(context, operand1, operand2, ref v);

                        result.SetValue(ref v);
                    }
                }

                context.DeallocValue(2);
                // Restores the single-cell flag only when this node changed it through
                // RequestSingleCellEvaluating.
                if (hasArrayOperand)
                    context._isCalculatingSingleCellFormula = singleCellState;
            }
            #endregion
        }
        #endregion

        #region ConcatRightConstantOperatorExpression
        // 左拉操作符必定有一个的右侧是个String，提取出来就可以优化
        private sealed class ConcatRightConstantOperatorExpression : ConcatOperatorExpression
        {
            /// <summary>
            /// Literal text of the right operand. Evaluation mirrors the left-constant variant with
            /// the roles swapped: the left child goes into slot index and this text into index+1.
            /// </summary>
            private string _value;

            public ConcatRightConstantOperatorExpression(Expression leftExpr, Expression rightExpr, string value)
                : base(leftExpr, rightExpr)
            {
                _value = value;
            }

            internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
            {
                // Appends the stored text to the left operand's text: A1 holding "ab" with a
                // stored "cd" gives "abcd".
                result.SetValue(operand1.GetText(context, true) + _value);
            }
            #region Clone
            protected internal override Expression Clone(FormulaEngine engine)
            {
                Expression expr;

                expr = new ConcatRightConstantOperatorExpression(_leftExpr, _rightExpr, _value);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;

                return expr;
            }
            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                Expression expr;

                expr = new ConcatRightConstantOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _value);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;

                return expr;
            }
            #endregion
            #region Evaluate
            internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
            {
                EvaluateCoreInternal(context, result, false);
            }
            internal override void EvaluateRebuild(EvaluationContext context, Value result)
            {
                EvaluateCoreInternal(context, result, true);
            }
            /// <summary>
            /// Same frame handling as the left-constant variant, except that the error from the
            /// left child goes into slot index and precedents are recorded at operand position 0.
            /// </summary>
            private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
            {
                CalcError previousError = context.Error;
                bool hasArrayOperand;

                if (context.IsCalculatingArrayFormula)
                {
                    hasArrayOperand = (_leftExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
                    hasArrayOperand |= (_rightExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
                }
                else
                    hasArrayOperand = false;
                bool singleCellState = hasArrayOperand && context.RequestSingleCellEvaluating();
                bool isSingleCell = context._isCalculatingSingleCellFormula;
                context.SetErrorDirect(CalcError.None);

                int index = context.AllocValue(2);
                Value operand1 = context.GetValue(index);
                if (rebuild)
                    _leftExpr.EvaluateRebuild(context, operand1);
                else
                    _leftExpr.EvaluateCore(context, operand1, true);

                bool skipped = false;
                if (context.Error != CalcError.None)
                {
                    if (!context.FullStack && isSingleCell)
                    {// 处理出错事宜，当为非FullStack时，只输入言论式为SingleCell的对象.
                        if (previousError == CalcError.None)
                            previousError = context.Error;

                        operand1.SetValue(context.Error);
                        context.SetErrorDirect(CalcError.None);
                    }
                    else
                        skipped = true;
                }

                if (!skipped)
                {
                    context.SetErrorDirect(previousError);


                    // 处理操作，第二个数字不会出错
                    Value operand2 = context.GetValue(index + 1);
                    operand2.SetValue(_value);

                    // 切换到SingleCell里面
                    if (IsRequiredSingleCell(context, this._leftExpr, 0, index))
                    {
                        EvaluateAsSingleCells(context, index, result);
                    }
                    else
                    {
                        if (rebuild && operand1.IsDirectReferenceType())
                        {
                            AppendPrecedent(context, 0, index, operand1, context.PrecedentNodeLength);
                        }
                        CellValue v = default(CellValue);
                        EvaluateAsMultiCells(context, operand1, operand2, ref v);

                        result.SetValue(ref v);
                    }
                }

                context.DeallocValue(2);
                if (hasArrayOperand)
                    context._isCalculatingSingleCellFormula = singleCellState;
            }
            #endregion
        }
        #endregion

        #region ConcatConstantOperatorExpression
        // Left和Right操作符，都是常数，直接可以得到结果
        private sealed class ConcatConstantOperatorExpression : ConcatOperatorExpression
        {
            /// <summary>
            /// Joined text of both literals, computed once in Create.
            /// </summary>
            private string _value;

            public ConcatConstantOperatorExpression(Expression leftExpr, Expression rightExpr, string value)
                : base(leftExpr, rightExpr)
            {
                _value = value;
                // Flagged Constant because evaluation returns the same stored text every time,
                // without touching either child.
                this.AddFlags(ExpressionFlags.Constant);
            }

            /// <summary>
            /// Returns the stored text without evaluating either child. EvaluateRebuild below does
            /// the same, so no precedents are recorded from the literals.
            /// </summary>
            internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
            {
                result.SetValue(_value);
            }
            internal override void EvaluateRebuild(EvaluationContext context, Value result)
            {
                result.SetValue(_value);
            }
            #region Clone
            protected internal override Expression Clone(FormulaEngine engine)
            {
                Expression expr;

                expr = new ConcatConstantOperatorExpression(_leftExpr, _rightExpr, _value);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;

                return expr;
            }
            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                Expression expr;

                expr = new ConcatConstantOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _value);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;

                return expr;
            }
            #endregion
            #region StructuredReference & Position Change
            // 跳过检查
            internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
            {
                // Both operands are literals, so structured-reference and position adjustments
                // return this same instance unchanged.
                return this;
            }
            internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
            {
                return this;
            }
            #endregion
        }
        #endregion
    }
}
