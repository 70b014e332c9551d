
/*
 * Builds and evaluates binary logical operator nodes whose expression type and symbol come from
 * the static Operator of type T. Create checks whether either operand can be optimized as a
 * primitive constant. If so, it returns a nested subclass that stores that constant's value and
 * evaluates only the other operand; otherwise it returns the general class. The constant-side
 * subclasses evaluate the live operand into one stack slot, put the constant in the other, and
 * pass both to the base single-cell or multi-cell evaluation. Outer whitespace is moved from the
 * operands onto the operator node at creation, and each clone carries it along.
 */
namespace GrapeCity.CalcEngine
{
    internal partial class LogicalOperatorExpression<T> : BinaryOperatorExpression where T : ILogicalOperator
    {
        /// <summary>
        /// One static slot per closed type LogicalOperatorExpression&lt;T&gt;, shared by all its
        /// instances. The constructor reads its ExpressionType and Symbol reads its Symbol, so
        /// every node built for the same T reports the same operator.
        /// </summary>
        static T Operator;

        /// <summary>
        /// Private, so only code inside this class and its nested subclasses can build a node. The
        /// base receives the operator's expression type with ExpressionFlags.None.
        /// </summary>
        private LogicalOperatorExpression(Expression leftExpr, Expression rightExpr) :
            base(leftExpr, rightExpr, Operator.ExpressionType, ExpressionFlags.None)
        {
            // Clears AutoFormatting so the node is not marked for automatic formatting;
            // GetAutoFormatting below matches this by always returning 0.
            RemoveFlags(ExpressionFlags.AutoFormatting);
        }

        /// <summary>
        /// Sealed, so no nested specialization can change the text; each one prints the operator of
        /// T.
        /// </summary>
        protected internal sealed override string Symbol => Operator.Symbol;

        /// <summary>
        /// Shallow copy: the new node shares the same operand expressions and takes this node's
        /// whitespace. It calls the constructor directly rather than Create, so it yields the
        /// general class; each nested subclass overrides it to keep its own type and stored
        /// constant.
        /// </summary>
        protected internal override Expression Clone(FormulaEngine engine)
        {
            var e = new LogicalOperatorExpression<T>(_leftExpr, _rightExpr);
            e._prefixWhitespace = this._prefixWhitespace;
            e._suffixWhitespace = this._suffixWhitespace;
            return e;
        }

        /// <summary>
        /// Deep copy that clones both operands and passes them through Create, so the copy is
        /// specialized again from the cloned operands. Create moves the clones' outer whitespace
        /// onto the new node, and the assignments that follow replace it with this node's
        /// whitespace.
        /// </summary>
        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            var e = Create(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine));
            e._prefixWhitespace = this._prefixWhitespace;
            e._suffixWhitespace = this._suffixWhitespace;
            return e;
        }

        /// <summary>
        /// Picks the node class for an operand pair. The left operand is tested first; if it is a
        /// primitive constant, the right one is not examined, even when the left type has no case
        /// and the general class ends up being used. An Empty constant counts as the number 0 and
        /// an Integer is passed as a double, so 1=A1 and 1.0=A1 both get the left-double form. An
        /// error constant on the left gets the error form.
        /// </summary>
        public static LogicalOperatorExpression<T> Create(Expression leftExpr, Expression rightExpr)
        {
            LogicalOperatorExpression<T> e = null;
            if (leftExpr.CanOptimizeAsPrimitiveConstant())
            {
                var exprType = leftExpr._exprType;
                switch (exprType)
                {
                    case ExpressionTypes.Empty:
                        // A blank constant is stored as the number 0 and handled like any other
                        // numeric constant.
                        e = new LogicalLeftDoubleConstantOperatorExpression(leftExpr, rightExpr, 0);
                        break;
                    case ExpressionTypes.Integer:
                        e = new LogicalLeftDoubleConstantOperatorExpression(leftExpr, rightExpr, ((IntegerExpression)leftExpr).ConstantValue);
                        break;
                    case ExpressionTypes.Double:
                        e = new LogicalLeftDoubleConstantOperatorExpression(leftExpr, rightExpr, ((DoubleExpression)leftExpr).ConstantValue);
                        break;
                    case ExpressionTypes.Boolean:
                        e = new LogicalLeftBooleanConstantOperatorExpression(leftExpr, rightExpr, ((BooleanExpression)leftExpr).ConstantValue);
                        break;
                    case ExpressionTypes.String:
                        e = new LogicalLeftStringConstantOperatorExpression(leftExpr, rightExpr, ((StringExpression)leftExpr).ConstantValue);
                        break;
                    case ExpressionTypes.CalcError:
                        // The error form is the only specialization that takes an error constant,
                        // and only on the left.
                        e = new LogicalErrorOperatorExpression(leftExpr, rightExpr, ((ErrorExpression)leftExpr).ConstantValue);
                        break;
                }
            }
            else if (rightExpr.CanOptimizeAsPrimitiveConstant())
            {
                // There is no error case on this side, so an error constant on the right leaves e
                // null and takes the general class.
                switch (rightExpr._exprType)
                {
                    case ExpressionTypes.Empty:
                        e = new LogicalRightDoubleConstantOperatorExpression(leftExpr, rightExpr, 0);
                        break;
                    case ExpressionTypes.Integer:
                        e = new LogicalRightDoubleConstantOperatorExpression(leftExpr, rightExpr, ((IntegerExpression)rightExpr).ConstantValue);
                        break;
                    case ExpressionTypes.Double:
                        e = new LogicalRightDoubleConstantOperatorExpression(leftExpr, rightExpr, ((DoubleExpression)rightExpr).ConstantValue);
                        break;
                    case ExpressionTypes.Boolean:
                        e = new LogicalRightBooleanConstantOperatorExpression(leftExpr, rightExpr, ((BooleanExpression)rightExpr).ConstantValue);
                        break;
                    case ExpressionTypes.String:
                        e = new LogicalRightStringConstantOperatorExpression(leftExpr, rightExpr, ((StringExpression)rightExpr).ConstantValue);
                        break;
                }
            }
            // No specialization matched: neither side is a primitive constant, or its constant
            // type has no case above.
            if (e == null)
            {
                e = new LogicalOperatorExpression<T>(leftExpr, rightExpr);
            }
            // The operator node takes the text before the left operand and after the right one,
            // and the operands lose it, so each piece of whitespace is held by one node. Example:
            // for " A1=B1" with the space on A1, the space moves to the new node and A1's prefix
            // becomes null. This changes the operand objects the caller passed in.
            e._prefixWhitespace = leftExpr._prefixWhitespace;
            e._suffixWhitespace = rightExpr._suffixWhitespace;
            leftExpr._prefixWhitespace = null;
            rightExpr._suffixWhitespace = null;
            return e;
        }

        /// <summary>
        /// Rebuilds the node from the adjusted operands through Create, so the specialization is
        /// chosen again for the new operands. This node's own whitespace replaces whatever Create
        /// took from the operands.
        /// </summary>
        internal override Expression CreateWhenAdjusting(Expression left, Expression right, ref AdjustExpressionData adjustData)
        {
            var e = Create(left, right);
            e._prefixWhitespace = this._prefixWhitespace;
            e._suffixWhitespace = this._suffixWhitespace;
            return e;
        }

        /// <summary>
        /// Always reports format 0, not taken from a cell, whatever the operands are; sealed, so
        /// the specializations cannot change it.
        /// </summary>
        internal sealed override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            isFromCell = false;
            return 0;
        }

        internal override ExpressionFlags ReturnedType() => ReturnArrayOrOtherType();

        /// <summary>
        /// Node for a left operand that is an error constant. It is flagged Constant, and its
        /// multi-cell evaluation raises the stored error instead of applying the operator.
        /// </summary>
        private sealed class LogicalErrorOperatorExpression : LogicalOperatorExpression<T>
        {
            /// <summary>
            /// Error taken from the left ErrorExpression in Create.
            /// </summary>
            private CalcError _error;

            public LogicalErrorOperatorExpression(Expression leftExpr, Expression rightExpr, CalcError error) : base(leftExpr, rightExpr)
            {
                _error = error;
                // Only this form and LogicalConstantOperatorExpression add the Constant flag; the
                // other specializations keep the flags set by the base constructor.
                AddFlags(ExpressionFlags.Constant);
            }

            /// <summary>
            /// In an array formula, any operand whose value type is Range or above is read through
            /// ReadValueFromNonPrimitive before the error is set. The stored error is applied only
            /// when the context has none, so an error already in the context is kept. The result
            /// argument is never written.
            /// </summary>
            internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
            {
                if (context.IsCalculatingArrayFormula)
                {
                    if (operand1._valueType >= ValueType.Range)
                        operand1.ReadValueFromNonPrimitive(context, true);
                    if (operand2._valueType >= ValueType.Range)
                        operand2.ReadValueFromNonPrimitive(context, true);
                }
                if (context.Error == 0)
                    context.SetErrorDirect(_error);
            }

            protected internal override Expression Clone(FormulaEngine engine)
            {
                return new LogicalErrorOperatorExpression(_leftExpr, _rightExpr, _error)
                {
                    _prefixWhitespace = this._prefixWhitespace,
                    _suffixWhitespace = this._suffixWhitespace
                };
            }

            /// <summary>
            /// Only a worksheet removal goes through the base adjustment. Any other reference
            /// change returns this same node, and the operands are not adjusted here.
            /// </summary>
            internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
            {
                if (adjustData.Type == AdjustType.RemoveWorksheet)
                {
                    return base.OnReferenceSourcePositionChanged(ref adjustData);
                }
                else
                {
                    return this;
                }
            }
        }

        /// <summary>
        /// Node that evaluates to a fixed Boolean without evaluating either operand. It is flagged
        /// Constant, and the normal and rebuild paths both write the stored value.
        /// </summary>
        private sealed class LogicalConstantOperatorExpression : LogicalOperatorExpression<T>
        {
            private bool _value;

            public LogicalConstantOperatorExpression(Expression leftExpr, Expression rightExpr, bool value) : base(leftExpr, rightExpr)
            {
                _value = value;
                AddFlags(ExpressionFlags.Constant);
            }

            /// <summary>
            /// The operands are ignored here; the stored value is the result.
            /// </summary>
            internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
            {
                result.SetValue(_value);
            }

            internal override void EvaluateRebuild(EvaluationContext context, Value result)
            {
                result.SetValue(_value);
            }

            protected internal override Expression Clone(FormulaEngine engine)
            {
                return new LogicalConstantOperatorExpression(_leftExpr, _rightExpr, _value)
                {
                    _prefixWhitespace = this._prefixWhitespace,
                    _suffixWhitespace = this._suffixWhitespace
                };
            }

            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                return new LogicalConstantOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _value)
                {
                    _prefixWhitespace = this._prefixWhitespace,
                    _suffixWhitespace = this._suffixWhitespace
                };
            }

            /// <summary>
            /// Structured-reference and reference-position changes leave the node as it is, because
            /// its evaluation does not read the operands.
            /// </summary>
            internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData) => this;

            internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData) => this;
        }

        /// <summary>
        /// Left operand is a numeric constant (from Empty, Integer or Double); only the right
        /// operand is evaluated at run time.
        /// </summary>
        private sealed class LogicalLeftDoubleConstantOperatorExpression : LogicalOperatorExpression<T>
        {
            /// <summary>
            /// Number written into the left slot on every evaluation; it is 0 when the constant was
            /// Empty.
            /// </summary>
            private double _value;

            public LogicalLeftDoubleConstantOperatorExpression(Expression leftExpr, Expression rightExpr, double value) : base(leftExpr, rightExpr)
            {
                _value = value;
            }

            protected internal override Expression Clone(FormulaEngine engine)
            {
                return new LogicalLeftDoubleConstantOperatorExpression(_leftExpr, _rightExpr, _value)
                {
                    _prefixWhitespace = this._prefixWhitespace,
                    _suffixWhitespace = this._suffixWhitespace
                };
            }

            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                return new LogicalLeftDoubleConstantOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _value)
                {
                    _prefixWhitespace = this._prefixWhitespace,
                    _suffixWhitespace = this._suffixWhitespace
                };
            }

            /// <summary>
            /// Normal and rebuild evaluation share one body. The flag selects which evaluate method
            /// runs on the right operand and whether precedents are recorded.
            /// </summary>
            internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
            {
                EvaluateCoreInternal(context, result, false);
            }

            internal override void EvaluateRebuild(EvaluationContext context, Value result)
            {
                EvaluateCoreInternal(context, result, true);
            }

            private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
            {
                // Saves the error already in the context. After the right operand runs, this saved
                // error is put back, unless it was CalcError.None and the right operand set one.
                var error = context.Error;
                // The right operand counts as an array only inside an array formula and only when
                // its value-type flags are exactly Array.
                var isArrayOperand = context.IsCalculatingArrayFormula && (_rightExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
                // RequestSingleCellEvaluating is called only for an array operand, through
                // short-circuit evaluation; its return value is written back to
                // context._isCalculatingSingleCellFormula at the end.
                var calcMultiCellDuringSingleCell = isArrayOperand && context.RequestSingleCellEvaluating();
                // Cleared so that context.Error after the next call reflects only the right
                // operand.
                context.SetErrorDirect(CalcError.None);

                // Reserves two value slots: temp holds the left operand and temp + 1 holds the
                // right, the order EvaluateAsSingleCells reads them in. DeallocValue(2) releases
                // both at the end, since no branch returns early.
                var temp = context.AllocValue(2);
                var operand2 = context.GetValue(temp + 1);
                // On the normal path the right operand is evaluated with allowSpilling set to
                // true.
                if (rebuild) _rightExpr.EvaluateRebuild(context, operand2);
                else _rightExpr.EvaluateCore(context, operand2, true);
                // Continue unless the right operand failed while FullStack is set. In that case
                // result is left unwritten and the right operand's error stays in context.Error.
                if (context.Error == 0 || !context.FullStack)
                {
                    // The failure becomes an error value in the right slot, so the operator
                    // receives it as data, and the first error wins. Example: with nothing saved
                    // and a Reference error from the right, the context ends with Reference; with
                    // an error already saved, that saved error is restored while the slot still
                    // holds Reference.
                    if (context.Error != 0)
                    {
                        if (error == 0) error = context.Error;
                        operand2.SetValue(context.Error);
                    }
                    context.SetErrorDirect(error);
                    var operand1 = context.GetValue(temp);
                    // The constant is written after the right operand runs, into slot temp, so the
                    // pair reads as constant, then right operand.
                    operand1.SetValue(_value);

                    // The 1 tells the check that the live operand is the right one. When it asks
                    // for single-cell evaluation, the base works from the two slots at temp.
                    if (IsRequiredSingleCell(context, _rightExpr, 1, temp))
                    {
                        EvaluateAsSingleCells(context, temp, result);
                    }
                    else
                    {
                        // On rebuild, a direct reference on the right is recorded as a precedent
                        // for operand index 1, at the context's current precedent length.
                        if (rebuild && operand2.IsDirectReferenceType())
                        {
                            AppendPrecedent(context, 1, temp, operand2, context.PrecedentNodeLength);
                        }
                        // The multi-cell result is built in a local CellValue that starts from
                        // default, then copied into result.
                        CellValue resultValue = default;
                        EvaluateAsMultiCells(context, operand1, operand2, ref resultValue);
                        result.SetValue(ref resultValue);
                    }
                }

                // Releases both slots on every path, including the FullStack error path that
                // skipped the computation.
                context.DeallocValue(2);
                if (isArrayOperand)
                {
                    // Set only when RequestSingleCellEvaluating was called, to the value that call
                    // returned.
                    context._isCalculatingSingleCellFormula = calcMultiCellDuringSingleCell;
                }
            }
        }

        /// <summary>
        /// Mirror of the left-double form. The right operand is the numeric constant, and the left
        /// operand is evaluated into slot temp, with operand index 0 used for the single-cell check
        /// and precedent recording.
        /// </summary>
        private sealed class LogicalRightDoubleConstantOperatorExpression : LogicalOperatorExpression<T>
        {
            /// <summary>
            /// Number written into slot temp + 1 on every evaluation; it is 0 when the constant was
            /// Empty.
            /// </summary>
            private double _value;

            public LogicalRightDoubleConstantOperatorExpression(Expression leftExpr, Expression rightExpr, double value) : base(leftExpr, rightExpr)
            {
                _value = value;
            }

            protected internal override Expression Clone(FormulaEngine engine)
            {
                return new LogicalRightDoubleConstantOperatorExpression(_leftExpr, _rightExpr, _value)
                {
                    _prefixWhitespace = this._prefixWhitespace,
                    _suffixWhitespace = this._suffixWhitespace
                };
            }

            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                return new LogicalRightDoubleConstantOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _value)
                {
                    _prefixWhitespace = this._prefixWhitespace,
                    _suffixWhitespace = this._suffixWhitespace
                };
            }

            internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
            {
                EvaluateCoreInternal(context, result, false);
            }

            internal override void EvaluateRebuild(EvaluationContext context, Value result)
            {
                EvaluateCoreInternal(context, result, true);
            }

            private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
            {
                var error = context.Error;
                // The array test uses the left operand's flags, because the left is the operand
                // evaluated here.
                var isArrayOperand = context.IsCalculatingArrayFormula && (_leftExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
                var calcMultiCellDuringSingleCell = isArrayOperand && context.RequestSingleCellEvaluating();
                context.SetErrorDirect(CalcError.None);

                var temp = context.AllocValue(2);
                var operand1 = context.GetValue(temp);
                // The left operand goes into slot temp; the constant fills temp + 1 afterwards.
                if (rebuild) _leftExpr.EvaluateRebuild(context, operand1);
                else _leftExpr.EvaluateCore(context, operand1, true);
                // With FullStack set, a left-operand error ends evaluation here. Result is not
                // written and that error stays in the context.
                if (context.Error == 0 || !context.FullStack)
                {
                    // A left failure is stored as an error value in slot temp. The context is then
                    // set to the saved error, or to this error when nothing was saved.
                    if (context.Error != 0)
                    {
                        if (error == 0) error = context.Error;
                        operand1.SetValue(context.Error);
                        context.SetErrorDirect(CalcError.None);
                    }
                    context.SetErrorDirect(error);
                    var operand2 = context.GetValue(temp + 1);
                    // The constant is placed after the left operand is evaluated, so the pair
                    // reads as left operand, then constant.
                    operand2.SetValue(_value);

                    // Index 0 marks the left operand as the live one for the single-cell check.
                    if (IsRequiredSingleCell(context, _leftExpr, 0, temp))
                    {
                        EvaluateAsSingleCells(context, temp, result);
                    }
                    else
                    {
                        // On rebuild, a direct left reference is recorded as the precedent of
                        // operand 0.
                        if (rebuild && operand1.IsDirectReferenceType())
                        {
                            AppendPrecedent(context, 0, temp, operand1, context.PrecedentNodeLength);
                        }
                        CellValue resultValue = default;
                        EvaluateAsMultiCells(context, operand1, operand2, ref resultValue);
                        result.SetValue(ref resultValue);
                    }
                }

                // Both slots are released whether or not the computation ran.
                context.DeallocValue(2);
                if (isArrayOperand)
                {
                    context._isCalculatingSingleCellFormula = calcMultiCellDuringSingleCell;
                }
            }
        }

        /// <summary>
        /// Same steps as the left-double form, with a Boolean constant in slot temp and the right
        /// operand evaluated into temp + 1.
        /// </summary>
        private sealed class LogicalLeftBooleanConstantOperatorExpression : LogicalOperatorExpression<T>
        {
            /// <summary>
            /// Boolean taken from the left BooleanExpression in Create.
            /// </summary>
            private bool _value;

            public LogicalLeftBooleanConstantOperatorExpression(Expression leftExpr, Expression rightExpr, bool value) : base(leftExpr, rightExpr)
            {
                _value = value;
            }

            protected internal override Expression Clone(FormulaEngine engine)
            {
                return new LogicalLeftBooleanConstantOperatorExpression(_leftExpr, _rightExpr, _value)
                {
                    _prefixWhitespace = this._prefixWhitespace,
                    _suffixWhitespace = this._suffixWhitespace
                };
            }

            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                return new LogicalLeftBooleanConstantOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _value)
                {
                    _prefixWhitespace = this._prefixWhitespace,
                    _suffixWhitespace = this._suffixWhitespace
                };
            }

            internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
            {
                EvaluateCoreInternal(context, result, false);
            }

            internal override void EvaluateRebuild(EvaluationContext context, Value result)
            {
                EvaluateCoreInternal(context, result, true);
            }

            private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
            {
                var error = context.Error;
                // Only the right operand's flags decide whether this is an array operand.
                var isArrayOperand = context.IsCalculatingArrayFormula && (_rightExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
                var calcMultiCellDuringSingleCell = isArrayOperand && context.RequestSingleCellEvaluating();
                // Cleared so that context.Error afterwards reflects only the right operand.
                context.SetErrorDirect(CalcError.None);

                var temp = context.AllocValue(2);
                var operand2 = context.GetValue(temp + 1);
                if (rebuild) _rightExpr.EvaluateRebuild(context, operand2);
                else _rightExpr.EvaluateCore(context, operand2, true);
                // With FullStack set, a right-operand error ends evaluation here. Result is not
                // written and that error stays in the context.
                if (context.Error == 0 || !context.FullStack)
                {
                    if (context.Error != 0)
                    {
                        // The first error wins: the right operand's error is used only when no
                        // error was saved on entry.
                        if (error == 0) error = context.Error;
                        operand2.SetValue(context.Error);
                    }
                    context.SetErrorDirect(error);
                    var operand1 = context.GetValue(temp);
                    // The Boolean goes into slot temp, ahead of the evaluated right operand in
                    // temp + 1.
                    operand1.SetValue(_value);

                    if (IsRequiredSingleCell(context, _rightExpr, 1, temp))
                    {
                        EvaluateAsSingleCells(context, temp, result);
                    }
                    else
                    {
                        if (rebuild && operand2.IsDirectReferenceType())
                        {
                            // On rebuild, a direct right reference is recorded as the precedent of
                            // operand 1.
                            AppendPrecedent(context, 1, temp, operand2, context.PrecedentNodeLength);
                        }
                        CellValue resultValue = default;
                        EvaluateAsMultiCells(context, operand1, operand2, ref resultValue);
                        result.SetValue(ref resultValue);
                    }
                }

                // Both slots are released on every path; the saved single-cell state is restored
                // only for array operands.
                context.DeallocValue(2);
                if (isArrayOperand)
                {
                    context._isCalculatingSingleCellFormula = calcMultiCellDuringSingleCell;
                }
            }
        }

        /// <summary>
        /// Mirror of the left-Boolean form: the Boolean constant sits in slot temp + 1 and the left
        /// operand is evaluated into slot temp.
        /// </summary>
        private sealed class LogicalRightBooleanConstantOperatorExpression : LogicalOperatorExpression<T>
        {
            /// <summary>
            /// Boolean taken from the right BooleanExpression in Create.
            /// </summary>
            private bool _value;

            public LogicalRightBooleanConstantOperatorExpression(Expression leftExpr, Expression rightExpr, bool value) : base(leftExpr, rightExpr)
            {
                _value = value;
            }

            protected internal override Expression Clone(FormulaEngine engine)
            {
                return new LogicalRightBooleanConstantOperatorExpression(_leftExpr, _rightExpr, _value)
                {
                    _prefixWhitespace = this._prefixWhitespace,
                    _suffixWhitespace = this._suffixWhitespace
                };
            }

            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                return new LogicalRightBooleanConstantOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _value)
                {
                    _prefixWhitespace = this._prefixWhitespace,
                    _suffixWhitespace = this._suffixWhitespace
                };
            }

            internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
            {
                EvaluateCoreInternal(context, result, false);
            }

            internal override void EvaluateRebuild(EvaluationContext context, Value result)
            {
                EvaluateCoreInternal(context, result, true);
            }

            private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
            {
                var error = context.Error;
                // Only the left operand's flags decide whether this is an array operand.
                var isArrayOperand = context.IsCalculatingArrayFormula && (_leftExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
                var calcMultiCellDuringSingleCell = isArrayOperand && context.RequestSingleCellEvaluating();
                context.SetErrorDirect(CalcError.None);

                var temp = context.AllocValue(2);
                var operand1 = context.GetValue(temp);
                if (rebuild) _leftExpr.EvaluateRebuild(context, operand1);
                else _leftExpr.EvaluateCore(context, operand1, true);
                // With FullStack set, a left-operand error stops evaluation and remains in the
                // context.
                if (context.Error == 0 || !context.FullStack)
                {
                    if (context.Error != 0)
                    {
                        if (error == 0) error = context.Error;
                        // The failure is kept as an error value in the left slot so the operator
                        // still receives it.
                        operand1.SetValue(context.Error);
                        context.SetErrorDirect(CalcError.None);
                    }
                    context.SetErrorDirect(error);
                    var operand2 = context.GetValue(temp + 1);
                    // The constant is written after the left operand runs.
                    operand2.SetValue(_value);

                    // Index 0 marks the left operand as the live one.
                    if (IsRequiredSingleCell(context, _leftExpr, 0, temp))
                    {
                        EvaluateAsSingleCells(context, temp, result);
                    }
                    else
                    {
                        if (rebuild && operand1.IsDirectReferenceType())
                        {
                            AppendPrecedent(context, 0, temp, operand1, context.PrecedentNodeLength);
                        }
                        CellValue resultValue = default;
                        EvaluateAsMultiCells(context, operand1, operand2, ref resultValue);
                        result.SetValue(ref resultValue);
                    }
                }

                // Both slots are released on every path.
                context.DeallocValue(2);
                if (isArrayOperand)
                {
                    context._isCalculatingSingleCellFormula = calcMultiCellDuringSingleCell;
                }
            }
        }

        /// <summary>
        /// Same steps as the left-double form, with a string constant placed in slot temp and the
        /// right operand evaluated into temp + 1.
        /// </summary>
        private sealed class LogicalLeftStringConstantOperatorExpression : LogicalOperatorExpression<T>
        {
            /// <summary>
            /// Text taken from the left StringExpression in Create.
            /// </summary>
            private string _value;

            public LogicalLeftStringConstantOperatorExpression(Expression leftExpr, Expression rightExpr, string value) : base(leftExpr, rightExpr)
            {
                _value = value;
            }

            protected internal override Expression Clone(FormulaEngine engine)
            {
                return new LogicalLeftStringConstantOperatorExpression(_leftExpr, _rightExpr, _value)
                {
                    _prefixWhitespace = this._prefixWhitespace,
                    _suffixWhitespace = this._suffixWhitespace
                };
            }

            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                return new LogicalLeftStringConstantOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _value)
                {
                    _prefixWhitespace = this._prefixWhitespace,
                    _suffixWhitespace = this._suffixWhitespace
                };
            }

            internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
            {
                EvaluateCoreInternal(context, result, false);
            }

            internal override void EvaluateRebuild(EvaluationContext context, Value result)
            {
                EvaluateCoreInternal(context, result, true);
            }

            private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
            {
                var error = context.Error;
                var isArrayOperand = context.IsCalculatingArrayFormula && (_rightExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
                var calcMultiCellDuringSingleCell = isArrayOperand && context.RequestSingleCellEvaluating();
                context.SetErrorDirect(CalcError.None);

                var temp = context.AllocValue(2);
                var operand2 = context.GetValue(temp + 1);
                if (rebuild) _rightExpr.EvaluateRebuild(context, operand2);
                else _rightExpr.EvaluateCore(context, operand2, true);
                // With FullStack set, a right-operand error stops evaluation and remains in the
                // context.
                if (context.Error == 0 || !context.FullStack)
                {
                    if (context.Error != 0)
                    {
                        if (error == 0) error = context.Error;
                        // The right operand's failure is kept as an error value in slot temp + 1.
                        operand2.SetValue(context.Error);
                    }
                    context.SetErrorDirect(error);
                    var operand1 = context.GetValue(temp);
                    // The string fills slot temp after the right operand has run.
                    operand1.SetValue(_value);

                    if (IsRequiredSingleCell(context, _rightExpr, 1, temp))
                    {
                        EvaluateAsSingleCells(context, temp, result);
                    }
                    else
                    {
                        if (rebuild && operand2.IsDirectReferenceType())
                        {
                            // On rebuild, a direct right reference is recorded as the precedent of
                            // operand 1.
                            AppendPrecedent(context, 1, temp, operand2, context.PrecedentNodeLength);
                        }
                        CellValue resultValue = default;
                        EvaluateAsMultiCells(context, operand1, operand2, ref resultValue);
                        result.SetValue(ref resultValue);
                    }
                }

                // Both slots are released on every path.
                context.DeallocValue(2);
                if (isArrayOperand)
                {
                    context._isCalculatingSingleCellFormula = calcMultiCellDuringSingleCell;
                }
            }
        }

        /// <summary>
        /// Mirror with the string on the right: the left operand goes into slot temp, and index 0
        /// is used for the single-cell check and precedents.
        /// </summary>
        private sealed class LogicalRightStringConstantOperatorExpression : LogicalOperatorExpression<T>
        {
            /// <summary>
            /// Text taken from the right StringExpression in Create.
            /// </summary>
            private string _value;

            public LogicalRightStringConstantOperatorExpression(Expression leftExpr, Expression rightExpr, string value) : base(leftExpr, rightExpr)
            {
                _value = value;
            }

            protected internal override Expression Clone(FormulaEngine engine)
            {
                return new LogicalRightStringConstantOperatorExpression(_leftExpr, _rightExpr, _value)
                {
                    _prefixWhitespace = this._prefixWhitespace,
                    _suffixWhitespace = this._suffixWhitespace
                };
            }

            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                return new LogicalRightStringConstantOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _value)
                {
                    _prefixWhitespace = this._prefixWhitespace,
                    _suffixWhitespace = this._suffixWhitespace
                };
            }

            internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
            {
                EvaluateCoreInternal(context, result, false);
            }

            internal override void EvaluateRebuild(EvaluationContext context, Value result)
            {
                EvaluateCoreInternal(context, result, true);
            }

            private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
            {
                var error = context.Error;
                var isArrayOperand = context.IsCalculatingArrayFormula && (_leftExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
                var calcMultiCellDuringSingleCell = isArrayOperand && context.RequestSingleCellEvaluating();
                context.SetErrorDirect(CalcError.None);

                var temp = context.AllocValue(2);
                var operand1 = context.GetValue(temp);
                if (rebuild) _leftExpr.EvaluateRebuild(context, operand1);
                else _leftExpr.EvaluateCore(context, operand1, true);
                // With FullStack set, a left-operand error stops evaluation and remains in the
                // context.
                if (context.Error == 0 || !context.FullStack)
                {
                    if (context.Error != 0)
                    {
                        if (error == 0) error = context.Error;
                        operand1.SetValue(context.Error);
                        context.SetErrorDirect(CalcError.None);
                    }
                    context.SetErrorDirect(error);
                    var operand2 = context.GetValue(temp + 1);
                    // The string fills slot temp + 1 after the left operand has run.
                    operand2.SetValue(_value);

                    if (IsRequiredSingleCell(context, _leftExpr, 0, temp))
                    {
                        EvaluateAsSingleCells(context, temp, result);
                    }
                    else
                    {
                        if (rebuild && operand1.IsDirectReferenceType())
                        {
                            // On rebuild, a direct left reference is recorded as the precedent of
                            // operand 0.
                            AppendPrecedent(context, 0, temp, operand1, context.PrecedentNodeLength);
                        }
                        CellValue resultValue = default;
                        EvaluateAsMultiCells(context, operand1, operand2, ref resultValue);
                        result.SetValue(ref resultValue);
                    }
                }

                // Both slots are released on every path.
                context.DeallocValue(2);
                if (isArrayOperand)
                {
                    context._isCalculatingSingleCellFormula = calcMultiCellDuringSingleCell;
                }
            }
        }
    }
}
