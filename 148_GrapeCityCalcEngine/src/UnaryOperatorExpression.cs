using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Text;
#nullable disable

namespace GrapeCity.CalcEngine
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class UnaryOperatorExpression : Expression
    {
        internal Expression _expr;

        internal UnaryOperatorExpression(Expression expr, ExpressionTypes exprType, ExpressionFlags flags)
            : base(exprType, flags | Expression.GetBubbleableFlags(expr))
        {
            _expr = expr;

            if ((expr._exprFlags & ExpressionFlags.IsSingleCellFormula) != ExpressionFlags.None)
                _exprFlags |= ExpressionFlags.IsSingleCellFormula;
        }

        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            return _expr.ShouldExportAsArray(contextRow, contextColumn);
        }

        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            return !context._isCalculatingSingleCellFormula && !context._enableSpilledArray
                && (_expr._exprFlags & ExpressionFlags.IsSingleCellFormula) == ExpressionFlags.None && _expr.ContainsReference();
        }

        protected internal sealed override int ExpressionCount
        {
            get { return 1; }
        }

        protected internal Expression Expression
        {
            get { return _expr; }
            set { _expr = value; }
        }

        internal override Expression AutoIndentCore(FormulaEngine formulaEngine,
            Func<string, int> measureTextFunc, ref string[] autoIndentCacheStrings, int indentSize, int level, int maxWidth, int formatWidthLimit)
        {
            Expression expr = Expression;
            Expression = expr.AutoIndentCore(formulaEngine, measureTextFunc, ref autoIndentCacheStrings, indentSize, level, maxWidth, formatWidthLimit);
            return this;
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            Value operand = context.AllocValue();
            CellValue operandCells;

            _expr.EvaluateCore(context, operand, true);

            if(IsRequiredSingleCell(context, _expr, 0, context.LastValueIndex) && allowSpilling)
            {
                EvaluateAsMultiCellsWithSingleCells(context, operand, result);
            }
            else
            {
                operandCells = new CellValue();
                EvaluateAsMultiCells(context, operand, ref operandCells);
                result.SetValue(ref operandCells);
            }
            context.DeallocValue();
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            Value operand = context.AllocValue();
            int prevValueIndex = context.LastValueIndex;

            operand.Reset();
            _expr.EvaluateRebuild(context, operand);
            if(IsRequiredSingleCell(context, _expr, 0, prevValueIndex))
            {
                EvaluateAsMultiCellsWithSingleCells(context,operand, result);
  
            }
            else
            {
                if(operand.IsDirectReferenceType())
                {
                    AppendPrecedent(context, 0, prevValueIndex, operand, context.PrecedentNodeLength);
                }
                CellValue operandCells;
                operandCells = new CellValue();
                EvaluateAsMultiCells(context, operand, ref operandCells);
                result.SetValue(ref operandCells);
            }
            context.DeallocValue();
        }

        private void EvaluateAsMultiCellsWithSingleCells(EvaluationContext context, Value operand, Value result)
        {
            int rows = 1;
            int columns = 1;
            int prevArrayRowOffset = context._arrayRowOffset,
                prevArrayColumnOffset = context._arrayColumnOffset;

            if(context.Error == CalcError.None)
            {
                _expr.UpdateArrayDimensions(context, ref rows, ref columns, operand);
                if(rows == 1 && columns == 1)
                {
                    CellValue operandCells;
                    operandCells = new CellValue();
                    EvaluateAsMultiCells(context, operand, ref operandCells);
                    result.SetValue(ref operandCells);
                    return;
                }

                result.SetValue(context, operand);
                result.IsSingleCellsEvaluating = operand.IsSingleCellsEvaluating;
                if(operand._valueType == ValueType.ValuesArray)
                {
                    ArrayConstants operandConst = operand.GetValuesArray();
                    if(operandConst._mode == ArrayConstants.ArrayMode.Normal)
                    {
                        operandConst._mode = ArrayConstants.ArrayMode.OperandInSingleCells;
                    }
                }
                bool prevSingleCellEvaluating = context.RequestSingleCellEvaluating();
                ArrayConstants resultArray = result.CreateValuesArray(rows, columns);
                CellValue[] resultItems = resultArray.GetArrayItems();
                bool shouldReevaluateInSingleCell = _expr.ShouldReevaluateInSingleCell(context);
                int i, j, thisResultRow;

                for(j = 0; j < columns; ++j)
                {
                    context._arrayColumnOffset = j;
                    for(i = 0; i < rows; ++i)
                    {
                        thisResultRow = i * columns + j;
                        context._arrayRowOffset = i;
                        if(shouldReevaluateInSingleCell)
                        {
                            context.SetErrorDirect(CalcError.None);
                            Expression.EvaluateCore(context, operand, true);
                            if (context._calcError != CalcError.None) operand.SetValue(context._calcError);
                            context.SetErrorDirect(CalcError.None);
                        }
                        if (shouldReevaluateInSingleCell || operand.IsNonPrimitiveValue())
                        {
                            result.SetValue(context, operand);
                        }
                        EvaluateAsMultiCells(context, result, ref resultItems[thisResultRow]);
                        if(context._calcError != CalcError.None)
                        {
                            resultItems[thisResultRow].SetValue(context.Error);
                            context.SetErrorDirect(CalcError.None);
                        }
                    }
                }
                context._isCalculatingSingleCellFormula = prevSingleCellEvaluating;
                if(operand._valueType == ValueType.ValuesArray)
                {
                    ArrayConstants operandConst = operand.GetValuesArray();
                    if(operandConst._mode == ArrayConstants.ArrayMode.OperandInSingleCells)
                    {
                        operandConst._mode = ArrayConstants.ArrayMode.Normal;
                    }
                }
                operand.IsSingleCellsEvaluating = false;
                result.ReleaseInSingleCellsEvaluating();

                context._arrayRowOffset = prevArrayRowOffset;
                context._arrayColumnOffset = prevArrayColumnOffset;
                context.SetErrorDirect(CalcError.None);
                result.SetValue(resultArray);
            }
        }

        protected internal sealed override void SetExpression(int i, Expression expression)
        {
            _exprFlags = (ExpressionFlags)(((long)_exprFlags & 0x8000000L)
                | ((long)_exprFlags & ~0xFFBFFFFAL)
                | (long)GetBubbleableFlags(_expr = expression));

            _cachedHashCode = false;
        }

        protected internal sealed override Expression GetExpression(int index)
        {
            return _expr;
        }

        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            string whiteSpace;

            if ((whiteSpace = _prefixWhitespace) != null)
                sb.Append(whiteSpace);
            sb.Append(Symbol);
            _expr.Unparse(engine, sb);
            if ((whiteSpace = _suffixWhitespace) != null)
                sb.Append(whiteSpace);
        }

        protected internal abstract string Symbol
        {
            get;
        }

        internal abstract void EvaluateAsMultiCells(EvaluationContext context, Value operand, ref CellValue result);

        public sealed override bool Equals(Expression other)
        {
            if (object.ReferenceEquals(this, other))
                return true;
            return _exprType == other._exprType
                && _exprFlags == other._exprFlags
                && _expr.Equals(((UnaryOperatorExpression)other)._expr)
                && string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal)
                && string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
#if DEBUG
            Debug.Assert(this._cachedHashCode == false);
#endif
            return MathOptimizer.ComputeHash((int)_exprType, _expr.GetCachableHashCode());
        }

        #region Overrides for IAdjustable

        internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
        {
            UnaryOperatorExpression newExpr;
            Expression exprChanged;

            if ((_expr._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != ExpressionFlags.None)
            {
                if(!ReferenceEquals(_expr, exprChanged = _expr.RemoveColumns(ref adjustData)))
                {
                    newExpr = (UnaryOperatorExpression)Clone(adjustData.Engine);
                    newExpr._expr = exprChanged;
                    return newExpr;
                }
            }
            return this;
        }

        internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
        {
            UnaryOperatorExpression newExpr;
            Expression exprChanged;

            if ((_expr._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != ExpressionFlags.None)
            {
                if(!ReferenceEquals(_expr, exprChanged = _expr.InsertColumns(ref adjustData)))
                {
                    newExpr = (UnaryOperatorExpression)Clone(adjustData.Engine);
                    newExpr._expr = exprChanged;
                    return newExpr;
                }
            }
            return this;
        }

        internal override Expression InsertRows(ref AdjustExpressionData adjustData)
        {
            UnaryOperatorExpression newExpr;
            Expression exprChanged;

            if ((_expr._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != ExpressionFlags.None)
            {
                if(!ReferenceEquals(_expr, exprChanged = _expr.InsertRows(ref adjustData)))
                {
                    newExpr = (UnaryOperatorExpression)Clone(adjustData.Engine);
                    newExpr._expr = exprChanged;
                    return newExpr;
                }
            }
            return this;
        }

        internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
        {
            UnaryOperatorExpression newExpr;
            Expression exprChanged;

            if ((_expr._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != ExpressionFlags.None)
            {
                if(!ReferenceEquals(_expr, exprChanged = _expr.RemoveRows(ref adjustData)))
                {
                    newExpr = (UnaryOperatorExpression)Clone(adjustData.Engine);
                    newExpr._expr = exprChanged;
                    return newExpr;
                }
            }
            return this;
        }

        internal override Expression Translate(ref AdjustExpressionData adjustData)
        {
            UnaryOperatorExpression newExpr;
            Expression exprChanged;

            if ((_expr._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != ExpressionFlags.None)
            {
                if(!ReferenceEquals(_expr, exprChanged = _expr.Translate(ref adjustData)))
                {
                    newExpr = (UnaryOperatorExpression)Clone(adjustData.Engine);
                    newExpr._expr = exprChanged;
                    newExpr._prefixWhitespace = _prefixWhitespace;
                    newExpr._suffixWhitespace = _suffixWhitespace;
                    return newExpr;
                }
            }
            return this;
        }

        internal override Expression Move(ref AdjustExpressionData adjustData)
        {
            UnaryOperatorExpression newExpr;
            Expression exprChanged;

            if ((_expr._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != ExpressionFlags.None)
            {
                if(!ReferenceEquals(_expr, exprChanged = _expr.Move(ref adjustData)))
                {
                    newExpr = (UnaryOperatorExpression)Clone(adjustData.Engine);
                    newExpr._expr = exprChanged;
                    newExpr._prefixWhitespace = _prefixWhitespace;
                    newExpr._suffixWhitespace = _suffixWhitespace;
                    return newExpr;
                }
            }
            return this;
        }

        internal override Expression Swap(ref AdjustExpressionData adjustData)
        {
            UnaryOperatorExpression newExpr;
            Expression exprChanged;

            if ((_expr._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != ExpressionFlags.None)
            {
                if (!ReferenceEquals(_expr, exprChanged = _expr.Swap(ref adjustData)))
                {
                    newExpr = (UnaryOperatorExpression)Clone(adjustData.Engine);
                    newExpr._expr = exprChanged;
                    return newExpr;
                }
            }
            return this;
        }

        internal override Expression AddImplicitIntersectionOperator()
        {
            switch (_expr._exprType)
            {
                case ExpressionTypes.ImplicitIntersection:
                case ExpressionTypes.CellReference:
                    return this;

                case ExpressionTypes.RangeReference:
                    RangeReference rangeRef = ((RangeReferenceExpression)_expr).ConstantValue;
                    if (rangeRef.IsOneCell())
                        return this;
                    break;

                case ExpressionTypes.Function:
                    if (((FunctionExpression)_expr)._function._functionId == BuiltinFunction.SINGLE)
                        return this;
                    break;
            }
            return base.AddImplicitIntersectionOperator();
        }

        internal override bool NeedAutoIndent(FormulaEngine engine,
            ref string[] autoIndentCacheStrings, Func<string, int> measureTextFunc, int indentSize, int level, int maxWidth, int formatWidthLimit)
        {
            return _expr.NeedAutoIndent(engine, ref autoIndentCacheStrings, measureTextFunc, indentSize, level, maxWidth, formatWidthLimit);
        }

        #endregion Overrides for IAdjustable
    }
}
