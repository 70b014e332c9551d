/*
 * Builds and evaluates the / operator. Create reads both operands as numeric literals where it
 * can, using positive infinity as the marker for "not a literal". It then picks a node: a folded
 * constant quotient, an error node for a zero divisor or an infinite quotient, a left- or
 * right-constant variant that keeps one number in a field, or the general node that passes both
 * values to the context's Divide. The constant-side variants evaluate one child into a two-slot
 * value frame and fill the other slot with the stored number. GetAutoFormatting derives the
 * result's display format from the formats of both operands.
 */
using System;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// 表示相除的表达式。
    /// </summary>
    internal class DivideOperatorExpression : BinaryOperatorExpression
    {

        #region 构造函数
        /// <summary>
        /// Private, so callers get nodes through Create; unlike concatenation, no flags are removed
        /// after the base constructor runs.
        /// </summary>
        private DivideOperatorExpression(Expression leftExpr, Expression rightExpr)
            : base(leftExpr, rightExpr, ExpressionTypes.Divide, ExpressionFlags.Spillable | ExpressionFlags.Number)
        {
        }
        #endregion

        #region Clone
        /// <summary>
        /// Shallow copy that shares the children and always builds the general type; each variant
        /// overrides it to keep its own kind.
        /// </summary>
        protected internal override Expression Clone(FormulaEngine engine)
        {
            Expression expr;

            expr = new DivideOperatorExpression(_leftExpr, _rightExpr);
            expr._prefixWhitespace = _prefixWhitespace;
            expr._suffixWhitespace = _suffixWhitespace;

            return expr;
        }
        /// <summary>
        /// Deep copy built through Create rather than the constructor, so cloned literal children
        /// are folded into the matching variant again. This node's whitespace is then applied over
        /// what Create moved from the children.
        /// </summary>
        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            Expression expr;

            expr = DivideOperatorExpression.Create(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine));
            expr._prefixWhitespace = _prefixWhitespace;
            expr._suffixWhitespace = _suffixWhitespace;

            return expr;
        }
        #endregion        
        /// <summary>
        /// Rebuilds through Create with the adjusted children, then replaces the whitespace Create
        /// moved from them with this node's own prefix and suffix.
        /// </summary>
        internal override Expression CreateWhenAdjusting(Expression left, Expression right, ref AdjustExpressionData adjustData)
        {
            Expression expr;

            expr = Create(left, right);
            expr._prefixWhitespace = _prefixWhitespace;
            expr._suffixWhitespace = _suffixWhitespace;

            return expr;
        }

        #region 基本信息
        protected internal sealed override string Symbol
        {
            get
            {
                return "/";
            }
        }
        #endregion

        #region Hash
        public override int GetHashCode()
        {
            // A leading constant of 16 starts divide hashes from a different seed than
            // concatenation nodes built on the same operands.
            return MathOptimizer.ComputeHash(16, _leftExpr.GetHashCode(), _rightExpr.GetHashCode());
        }
        #endregion
        
        #region Create
        /// <summary>
        /// Worked cases: 6/3 folds to a constant 2; 1/0 becomes an error node with DivideByZero;
        /// A1/2 keeps 2 in the right-constant variant; 10/A1 keeps 10 in the left-constant variant;
        /// A1/B1 becomes the general node. Integer literals are widened to double before any check.
        /// </summary>
        public static DivideOperatorExpression Create(Expression leftExpr, Expression rightExpr)
        {
            DivideOperatorExpression expr;
            double tmpValue, tmpValue2;

            // 非数值常量时用PositiveInfinity表示
            if (leftExpr._exprType == ExpressionTypes.Double)
                tmpValue = ((DoubleExpression)leftExpr).ConstantValue;
            else if (leftExpr._exprType == ExpressionTypes.Integer)
                tmpValue = ((IntegerExpression)leftExpr).ConstantValue;
            else
                tmpValue = double.PositiveInfinity;

            // The right operand is classified the same way, with positive infinity again meaning
            // "not a numeric literal".
            if (rightExpr._exprType == ExpressionTypes.Double)
                tmpValue2 = ((DoubleExpression)rightExpr).ConstantValue;
            else if (rightExpr._exprType == ExpressionTypes.Integer)
                tmpValue2 = ((IntegerExpression)rightExpr).ConstantValue;
            else
                tmpValue2 = double.PositiveInfinity;

            if (tmpValue != double.PositiveInfinity)
            {// 左边表达式是值
                if (tmpValue2 != double.PositiveInfinity)
                {// 右边表达式是值
                    // A literal zero divisor is settled at parse time as DivideByZero, before any
                    // division runs.
                    if (tmpValue2 == (double)0)
                        expr = new DivideOperatorExpression.DivideErrorOperatorExpression(leftExpr, rightExpr, CalcError.DivideByZero);
                    else
                    {
                        // A quotient of two finite literals can still overflow. For example,
                        // 1E308/1E-10 gives an infinity and becomes a Number error node instead of
                        // a constant.
                        tmpValue = tmpValue / tmpValue2;
                        if (double.IsInfinity(tmpValue))
                            expr = new DivideOperatorExpression.DivideErrorOperatorExpression(leftExpr, rightExpr, CalcError.Number);
                        else
                            expr = new DivideConstantOperatorExpression(leftExpr, rightExpr, tmpValue);
                    }
                }
                else
                    expr = new DivideLeftConstantOperatorExpression(leftExpr, rightExpr, tmpValue);
            }
            else
            {
                if (tmpValue2 != double.PositiveInfinity)
                {// 右边表达式是值
                    // Only the divisor is a literal. A literal zero here still becomes the
                    // right-constant variant, and its evaluation reports DivideByZero, as in A1/0.
                    expr = new DivideRightConstantOperatorExpression(leftExpr, rightExpr, tmpValue2);
                }
                else
                    expr = new DivideOperatorExpression(leftExpr, rightExpr);
            }

            // Moves the outer whitespace of the operands onto the new node and clears it on the
            // children, so Unparse writes each run once.
            expr._prefixWhitespace = leftExpr._prefixWhitespace;
            expr._suffixWhitespace = rightExpr._suffixWhitespace;
            leftExpr._prefixWhitespace = null;
            rightExpr._suffixWhitespace = null;

            return expr;
        }
        #endregion

        #region EvaluateAsMultiCells
        internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            // The general node passes both operand values to the context's Divide, which fills
            // result.
            context.Divide(operand1, operand2, ref result);
        }
        #endregion

        #region Unparse
        /// <summary>
        /// Writes the prefix whitespace, the left text, '/', the right text and then the suffix
        /// whitespace; no spaces are added around the symbol.
        /// </summary>
        protected internal sealed override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            string ws;

            ws = this._prefixWhitespace;
            if (ws != null)
                sb.Append(ws);
            _leftExpr.Unparse(engine, sb);
            sb.Append('/');
            _rightExpr.Unparse(engine, sb);
            ws = this._suffixWhitespace;
            if (ws != null)
                sb.Append(ws);
        }
        #endregion
        #region AutoFormatting
        /// <summary>
        /// Takes the left operand's format and keeps it only when the right operand's format is in
        /// the set allowed for that left group; anything unmatched falls back to General. Only the
        /// left call sets isFromCell. The right operand's flag is read into isFromCell2 and not
        /// used.
        /// </summary>
        internal sealed override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            int autoFormattingType, autoFormattingType2;
            bool isAvailable, isFromCell2;

            // 处理左节点
            autoFormattingType = this._leftExpr.GetAutoFormatting(worksheet, row, column, out isFromCell);

            switch (autoFormattingType)
            {
                case 5:
                case 6:
                case 7:
                case 8:
                case 24:
                case 26:
                case 41:
                case 42:
                case 43:
                case 44:
                    // For this left group the format is kept only when it came from a cell and the
                    // right format lies in General..4 or 9..13. For example, a left 5 from a cell
                    // with a right 10 returns 5, while the same left 5 with isFromCell false
                    // returns General.
                    if (isFromCell)
                    {
                        autoFormattingType2 = this._rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell2);
                        isAvailable = (autoFormattingType2 >= AutoFormattingType.General && autoFormattingType2 <= 4) ||
                            (autoFormattingType2 >= 9 && autoFormattingType2 <= 13);
                        if (isAvailable)
                        {
                            return autoFormattingType;
                        }
                    }
                    return AutoFormattingType.General;
                case 9:
                case 10:
                    // A left 9 or 10 is kept only when the right is also 9 or 10; a left 9 with a
                    // right 11 gives General.
                    autoFormattingType2 = this._rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell2);
                    isAvailable = autoFormattingType2 == 9 || autoFormattingType2 == 10;
                    if (isAvailable)
                        return autoFormattingType;
                    return AutoFormattingType.General;
                case 11:
                    // A left 11 is kept with a right of General or 11; any other right leaves the
                    // switch and ends at the final General.
                    autoFormattingType2 = this._rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell2);
                    isAvailable = autoFormattingType2 == AutoFormattingType.General || autoFormattingType2 == 11;
                    if (isAvailable)
                        return autoFormattingType;
                    break;
                case 12:
                case 13:
                    // A left 12 or 13 is kept when the right is General, 12 or 13, and otherwise
                    // falls through to General.
                    autoFormattingType2 = this._rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell2);
                    isAvailable = autoFormattingType2 == AutoFormattingType.General ||
                    autoFormattingType2 == 12 ||
                    autoFormattingType2 == 13;
                    if (isAvailable)
                        return autoFormattingType;
                    break;
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                    // For this left group, a right of General or one of the formats in the first
                    // case group keeps the left format; any other right gives General.
                    autoFormattingType2 = this._rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell2);
                    switch (autoFormattingType2)
                    {
                        case AutoFormattingType.General:
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                        case 24:
                        case 26:
                        case 41:
                        case 42:
                        case 43:
                        case 44:
                            return autoFormattingType;
                        default:
                            return AutoFormattingType.General;
                    }
                case 49:
                    // Format 49 on the left is returned without reading the right operand.
                    return 49;
            }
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

        #region DivideLeftConstantOperatorExpression
        private sealed class DivideLeftConstantOperatorExpression : DivideOperatorExpression
        {
            /// <summary>
            /// Literal dividend stored by Create.
            /// </summary>
            private double _value;

            public DivideLeftConstantOperatorExpression(Expression leftExpr, Expression rightExpr, double value)
                : base(leftExpr, rightExpr)
            {
                _value = value;
            }

            /// <summary>
            /// Divides the stored dividend by the right operand read as a number. A zero divisor
            /// sets DivideByZero and leaves result untouched. Example: 10 with A1 holding 4 gives
            /// 2.5.
            /// </summary>
            internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
            {
                double rightValue = operand2.GetNumber(context, true);
                if (rightValue == 0)
                    context.Error = CalcError.DivideByZero;
                else
                    result.SetValue(context, _value / rightValue);
            }
            #region Clone
            protected internal override Expression Clone(FormulaEngine engine)
            {
                Expression expr;

                expr = new DivideLeftConstantOperatorExpression(_leftExpr, _rightExpr, _value);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;

                return expr;
            }
            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                Expression expr;

                expr = new DivideLeftConstantOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _value);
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
            /// Evaluates only the divisor child into slot index+1 and places the stored dividend in
            /// slot index. Only the right child's flags are checked for arrays, because the left
            /// side is a literal.
            /// </summary>
            private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
            {
                CalcError previousError = context.Error;
                bool hasArrayOperand;

                if (context.IsCalculatingArrayFormula)
                    hasArrayOperand = (_rightExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
                else
                    hasArrayOperand = false;
                bool singleCellState = hasArrayOperand && context.RequestSingleCellEvaluating();
                // Clears the caller's error, saved above, so the check after the child runs sees
                // only the divisor's own error.
                context.SetErrorDirect(CalcError.None);

                int index = context.AllocValue(2);
                Value operand2 = context.GetValue(index + 1);
                if (rebuild)
                    _rightExpr.EvaluateRebuild(context, operand2);
                else
                    _rightExpr.EvaluateCore(context, operand2, true);

                bool skipped = false;
                if (context.Error != CalcError.None)
                {
                    // Without FullStack, the divisor's error is stored in its slot as an error
                    // value and kept in previousError; with FullStack the combine step is skipped.
                    // Unlike concatenation, this branch does not depend on the single-cell flag.
                    if (!context.FullStack)
                    {// 处理出错事宜，当为非FullStack时，就把只输入言论式为SingleCell的对象.
                        if (previousError == CalcError.None)
                            previousError = context.Error;

                        operand2.SetValue(context.Error);
                    }
                    else
                        skipped = true;
                }

                if (!skipped)
                {
                    // Restores the earlier error, or the divisor's error when there was none
                    // before.
                    context.SetErrorDirect(previousError);


                    // 处理操作，第二个数字不会出错
                    Value operand1 = context.GetValue(index);
                    // The dividend slot is filled only after the divisor has been evaluated, just
                    // before combining.
                    operand1.SetValue(_value);

                    // 切换到SingleCell里面
                    if (IsRequiredSingleCell(context, this._rightExpr, 1, index))
                    {
                        // Per-cell evaluation over the frame, taken when IsRequiredSingleCell
                        // reports that the divisor child must be iterated.
                        EvaluateAsSingleCells(context, index, result);
                    }
                    else
                    {
                        // During a rebuild, a divisor that is a direct reference is recorded as a
                        // precedent at operand position 1.
                        if (rebuild && operand2.IsDirectReferenceType())
                        {
                            AppendPrecedent(context, 1, index, operand2, context.PrecedentNodeLength);
                        }
                        CellValue v = default(CellValue);
                        EvaluateAsMultiCells(context, operand1, operand2, ref v);

                        result.SetValue(ref v);
                    }
                }

                // Releases the two slots taken by AllocValue(2) whether or not the combine step
                // ran, then restores the single-cell flag if this node changed it.
                context.DeallocValue(2);
                if (hasArrayOperand)
                    context._isCalculatingSingleCellFormula = singleCellState;
            }
            #endregion
        }
        #endregion
        #region DivideRightConstantOperatorExpression
        private sealed class DivideRightConstantOperatorExpression : DivideOperatorExpression
        {
            /// <summary>
            /// Literal divisor stored by Create; it can be zero when only the right side is a
            /// literal.
            /// </summary>
            private double _value;

            public DivideRightConstantOperatorExpression(Expression leftExpr, Expression rightExpr, double value)
                : base(leftExpr, rightExpr)
            {
                _value = value;
            }

            /// <summary>
            /// Reads the left operand as a number and divides it by the stored divisor. A1 holding
            /// 9 with a divisor of 4 gives 2.25, while a stored 0 sets DivideByZero whatever A1
            /// holds.
            /// </summary>
            internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
            {
                double leftValue = operand1.GetNumber(context, true);
                if (_value == 0)
                    context.Error = CalcError.DivideByZero;
                else
                    result.SetValue(context, leftValue / _value);
            }
            #region Clone
            protected internal override Expression Clone(FormulaEngine engine)
            {
                Expression expr;

                expr = new DivideRightConstantOperatorExpression(_leftExpr, _rightExpr, _value);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;

                return expr;
            }
            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                Expression expr;

                expr = new DivideRightConstantOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _value);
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
            /// Mirror of the left-constant frame: the dividend child goes into slot index and the
            /// stored divisor into index+1, and precedents are recorded at operand position 0. Here
            /// the dividend's error is also cleared from the context once it is stored in the slot.
            /// </summary>
            private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
            {
                CalcError previousError = context.Error;
                bool hasArrayOperand;

                if (context.IsCalculatingArrayFormula)
                    hasArrayOperand = (_leftExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
                else
                    hasArrayOperand = false;
                bool singleCellState = hasArrayOperand && context.RequestSingleCellEvaluating();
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
                    if (!context.FullStack)
                    {// 处理出错事宜，当为非FullStack时，就把只输入言论式为SingleCell的对象.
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

        #region DivideConstantOperatorExpression
        internal sealed class DivideConstantOperatorExpression : DivideOperatorExpression
        {
            /// <summary>
            /// Folded quotient computed in Create; unlike the other variants' fields it is
            /// internal, not private.
            /// </summary>
            internal double _value;

            public DivideConstantOperatorExpression(Expression leftExpr, Expression rightExpr, double value)
                : base(leftExpr, rightExpr)
            {
                _value = value;
                // Flagged Constant because evaluation returns the stored quotient without touching
                // either child.
                this.AddFlags(ExpressionFlags.Constant);
            }

            /// <summary>
            /// Both evaluation modes return the folded number directly; neither child is evaluated
            /// and no precedents are recorded.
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

                expr = new DivideConstantOperatorExpression(_leftExpr, _rightExpr, _value);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;

                return expr;
            }
            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                Expression expr;

                expr = new DivideConstantOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _value);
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

        /// <summary>
        /// Node for a division of two literals whose outcome Create has already found to be an
        /// error, either DivideByZero or Number. It is flagged Constant but still keeps both
        /// children for Unparse and adjustment.
        /// </summary>
        private sealed class DivideErrorOperatorExpression : DivideOperatorExpression
        {
            private CalcError _error;

            public DivideErrorOperatorExpression(Expression leftExpr, Expression rightExpr, CalcError error)
                : base(leftExpr, rightExpr)
            {
                _error = error;
                this.AddFlags(ExpressionFlags.Constant);
            }

            internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
            {
                // In an array formula, operands holding ranges (value types from ReadOnlyRange up)
                // are read into plain values before the stored error is set. Outside array
                // formulas the operands are left as they are.
                if (context.IsCalculatingArrayFormula)
                {
                    if (operand1._valueType >= ValueType.ReadOnlyRange)
                        operand1.ReadValueFromNonPrimitive(context, true);

                    if (operand2._valueType >= ValueType.ReadOnlyRange)
                        operand2.ReadValueFromNonPrimitive(context, true);
                }
                context.Error = _error;
            }
            internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
            {
                // In single-cell or array-formula mode it goes through the inherited evaluation
                // with spilling allowed. Otherwise it sets the stored error without evaluating
                // either operand.
                if (context._isCalculatingSingleCellFormula || context.IsCalculatingArrayFormula)
                {
                    base.EvaluateCore(context, result, true);
                    return;
                }

                context.Error = _error;
            }
            internal override void EvaluateRebuild(EvaluationContext context, Value result)
            {
                // Same split as EvaluateCore. Outside those modes, rebuild also passes both
                // children through EvaluatePrecedents after setting the error.
                if (context._isCalculatingSingleCellFormula || context.IsCalculatingArrayFormula)
                {
                    base.EvaluateRebuild(context, result);
                    return;
                }

                context.Error = _error;
                this._leftExpr.EvaluatePrecedents(context, result);
                this._rightExpr.EvaluatePrecedents(context, result);
            }
            #region Clone
            /// <summary>
            /// Shallow copy that keeps the stored error. CloneDeeply is inherited from the divide
            /// base and rebuilds through Create, which turns the same literals into the same kind
            /// of error node.
            /// </summary>
            protected internal override Expression Clone(FormulaEngine engine)
            {
                Expression expr;

                expr = new DivideErrorOperatorExpression(_leftExpr, _rightExpr, _error);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;

                return expr;
            }
            #endregion
            #region StructuredReference & Position Change
            internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
            {
                // Only worksheet removal goes through the base adjustment; every other position
                // change returns this node unchanged.
                if (adjustData.Type == AdjustType.RemoveWorksheet)
                    return base.OnReferenceSourcePositionChanged(ref adjustData);
                return this;
            }
            #endregion
        }
    }
}
