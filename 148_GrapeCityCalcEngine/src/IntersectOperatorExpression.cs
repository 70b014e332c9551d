/*
 * Implements the space (intersection) reference operator in the formula tree. Create checks
 * whether both operands are constant cell or range references. If they are, it folds them into a
 * node that holds the intersected range or a fixed #NULL!/#VALUE! error; otherwise it builds a
 * node that intersects at evaluation time. The dynamic path evaluates both operands, makes sure
 * each is a reference, and intersects every pair of areas in GetIntersectedList. That gives one
 * reference, several references, or #NULL!. Row, column, move and translate edits adjust the
 * operands and then pass them back through Create, so the folding is worked out again after each
 * change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Base node for the intersection operator; the folded error and constant nodes below derive
    /// from it and share its operands and whitespace handling.
    /// </summary>
    internal class IntersectOperatorExpression : ReferenceOperatorExpression
    {
        internal IntersectOperatorExpression(Expression leftExpr, Expression rightExpr) : base(leftExpr, rightExpr, ExpressionTypes.IntersectOperator, ExpressionFlags.ReferenceOperators) { }

        /// <summary>
        /// A single space is the operator's text; Unparse writes the space itself instead of
        /// reading this property.
        /// </summary>
        protected internal override sealed string Symbol => " ";

        public override int GetHashCode()
        {
            // Mixes the operator type, the flags and both operand hashes, so two nodes with equal
            // operands and flags hash alike.
            return MathOptimizer.ComputeHash(MathOptimizer.ComputeHash((int)ExpressionTypes.IntersectOperator, (int)_exprFlags), MathOptimizer.ComputeHash(_leftExpr.GetHashCode(), _rightExpr.GetHashCode()));
        }

        /// <summary>
        /// Shallow copy that shares the operand nodes and skips Create, so no folding is attempted
        /// and this node's own whitespace is kept.
        /// </summary>
        protected internal override Expression Clone(FormulaEngine engine)
        {
            Expression expr = new IntersectOperatorExpression(_leftExpr, _rightExpr);
            expr._prefixWhitespace = _prefixWhitespace;
            expr._suffixWhitespace = _suffixWhitespace;
            return expr;
        }

        /// <summary>
        /// Deep-copies the operands and sends them through Create, so the copy may come back folded
        /// into a constant or error node.
        /// </summary>
        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            Expression expr = Create(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine));
            expr._prefixWhitespace = _prefixWhitespace;
            expr._suffixWhitespace = _suffixWhitespace;
            return expr;
        }

        /// <summary>
        /// Factory used by the parser paths and by every adjust method. It returns a folded node
        /// when both operands are constant references, or a dynamic node otherwise.
        /// </summary>
        public static IntersectOperatorExpression Create(Expression leftExpr, Expression rightExpr)
        {
            IntersectOperatorExpression expr = null;
            // The originals are kept because the loop below may swap leftExpr/rightExpr for inner
            // operands, while every node built here must still hold the operands as written.
            Expression originalLeft = leftExpr;
            Expression originalRight = rightExpr;
            // Folding needs three things: the left operand has no mixed reference, both operands
            // carry the same bits under flag mask 24, and both report they can be optimized as
            // constants. If any check fails, the dynamic node is built.
            if (!leftExpr.ContainsMixedReference() && (((long)leftExpr._exprFlags & 24L) == ((long)rightExpr._exprFlags & 24L) && leftExpr.CanOptimizeAsConstant() && rightExpr.CanOptimizeAsConstant()))
            {
                // Stays null unless a source-qualified pair is unwrapped; a null source on the
                // folded node means the reference is resolved against the context source when
                // evaluated.
                IReferenceSource source = null;
                bool unwrap = true;
                // The loop runs more than once only when both operands are source-operator
                // constants with the same source; their inner right operands are then tested again
                // as plain cell or range constants.
                while (unwrap)
                {
                    unwrap = false;
                    switch (leftExpr._exprType)
                    {
                        // Left operand is a single cell. Any right operand that is not a cell or
                        // range leaves expr null, so the dynamic node is used.
                        case ExpressionTypes.CellReference:
                            {
                                CellReference cell = ((ConstantExpression<CellReference>)leftExpr).ConstantValue;
                                ExpressionTypes exprType = rightExpr._exprType;
                                if (exprType == ExpressionTypes.CellReference)
                                {
                                    // Two cells intersect only when they are the same cell: B2
                                    // with B2 folds to the one-cell range B2:B2, while B2 with C2
                                    // folds to #NULL!.
                                    if (((ConstantExpression<CellReference>)rightExpr).ConstantValue.Equals(cell))
                                    {
                                        expr = new IntersectConstantOperatorExpression(originalLeft, originalRight, new RangeReference(cell, cell), source);
                                    }
                                    else
                                    {
                                        expr = new IntersectErrorOperatorExpression(originalLeft, originalRight, CalcError.Null);
                                    }
                                }
                                else if (exprType == ExpressionTypes.RangeReference)
                                {
                                    RangeReference range = ((ConstantExpression<RangeReference>)rightExpr).ConstantValue;
                                    // Turns the cell into a one-cell range so the generic range
                                    // intersection applies; e.g. B2 against A1:C3 gives B2:B2,
                                    // while E5 against A1:C3 is empty.
                                    RangeReference rangeReference = new RangeReference(cell, cell);
                                    range = rangeReference.IntersectWith(ref range);
                                    if (range.IsEmpty())
                                    {
                                        expr = new IntersectErrorOperatorExpression(originalLeft, originalRight, CalcError.Null);
                                    }
                                    else
                                    {
                                        // The result corners take the cell's relation rather than
                                        // the range's, so the folded range keeps the left cell's
                                        // relative/absolute form.
                                        range._topLeft._relation = (range._bottomRight._relation = cell._relation);
                                        expr = new IntersectConstantOperatorExpression(originalLeft, originalRight, range, source);
                                    }
                                }
                                break;
                            }
                        // Left operand is a range; the same rules as above apply with the sides
                        // swapped.
                        case ExpressionTypes.RangeReference:
                            {
                                RangeReference range = ((ConstantExpression<RangeReference>)leftExpr).ConstantValue;
                                ExpressionTypes exprType = rightExpr._exprType;
                                if (exprType == ExpressionTypes.CellReference)
                                {
                                    CellReference cell = ((ConstantExpression<CellReference>)rightExpr).ConstantValue;
                                    RangeReference rangeReference = new RangeReference(cell, cell);
                                    range = rangeReference.IntersectWith(ref range);
                                    if (range.IsEmpty())
                                    {
                                        expr = new IntersectErrorOperatorExpression(originalLeft, originalRight, CalcError.Null);
                                    }
                                    else
                                    {
                                        // Here the right operand is the cell, so again the cell's
                                        // relation is copied to both corners of the result.
                                        range._topLeft._relation = (range._bottomRight._relation = cell._relation);
                                        expr = new IntersectConstantOperatorExpression(originalLeft, originalRight, range, source);
                                    }
                                }
                                else if (exprType == ExpressionTypes.RangeReference)
                                {
                                    // The left range's top-left relation is read before the
                                    // intersection overwrites range, and is then put on both
                                    // result corners; e.g. A1:C3 with B2:D4 folds to B2:C3
                                    // carrying A1's relation.
                                    CellRelation relation = range._topLeft._relation;
                                    range = ((ConstantExpression<RangeReference>)rightExpr).ConstantValue.IntersectWith(ref range);
                                    if (range.IsEmpty())
                                    {
                                        expr = new IntersectErrorOperatorExpression(originalLeft, originalRight, CalcError.Null);
                                    }
                                    else
                                    {
                                        range._topLeft._relation = (range._bottomRight._relation = relation);
                                        expr = new IntersectConstantOperatorExpression(originalLeft, originalRight, range, source);
                                    }
                                }
                                break;
                            }
                        // Both operands must be source operators for unwrapping; a source operator
                        // paired with anything else leaves expr null.
                        case ExpressionTypes.SourceOperator:
                            {
                                if (rightExpr._exprType != ExpressionTypes.SourceOperator)
                                {
                                    break;
                                }
                                SourceConstantOperatorExpression expression = (SourceConstantOperatorExpression)leftExpr;
                                SourceConstantOperatorExpression expression2 = (SourceConstantOperatorExpression)rightExpr;

                                source = expression._source;
                                // The source is compared by reference; ranges on two different
                                // sources cannot intersect and fold to #VALUE!.
                                if (source != expression2._source)
                                {
                                    expr = new IntersectErrorOperatorExpression(originalLeft, originalRight, CalcError.Value);
                                }
                                else
                                {
                                    leftExpr = expression._rightExpr;
                                    rightExpr = expression2._rightExpr;
                                    // Repeats the switch on the inner right operands, and the
                                    // source found here is attached to whatever folded node
                                    // results.
                                    unwrap = true;
                                }
                                break;
                            }
                    }
                }
            }
            // If folding was not possible, the operator stays dynamic and keeps the original
            // operands, even after unwrapping.
            if (expr == null)
            {
                expr = new IntersectOperatorExpression(originalLeft, originalRight);
            }
            // The operator node takes over the left operand's leading and the right operand's
            // trailing whitespace and clears them on the operands, so Unparse writes each exactly
            // once; note this changes the operand objects that were passed in.
            expr._prefixWhitespace = originalLeft._prefixWhitespace;
            expr._suffixWhitespace = originalRight._suffixWhitespace;
            originalLeft._prefixWhitespace = null;
            originalRight._suffixWhitespace = null;
            return expr;
        }

        /// <summary>
        /// The base adjusts the operands and returns a new node only if one changed; the cast
        /// relies on that node being an intersection node. Running Create again lets a changed pair
        /// fold, or stop folding.
        /// </summary>
        internal override Expression InsertRows(ref AdjustExpressionData adjustData)
        {
            IntersectOperatorExpression expression = (IntersectOperatorExpression)base.InsertRows(ref adjustData);
            if (expression != this)
            {
                return Create(expression._leftExpr, expression._rightExpr);
            }
            return this;
        }

        /// <summary>
        /// Same pattern as InsertRows: refold via Create only when the base produced a new node.
        /// </summary>
        internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
        {
            IntersectOperatorExpression expression = (IntersectOperatorExpression)base.InsertColumns(ref adjustData);
            if (expression != this)
            {
                return Create(expression._leftExpr, expression._rightExpr);
            }
            return this;
        }

        /// <summary>
        /// Same pattern as InsertRows, for removed columns.
        /// </summary>
        internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
        {
            IntersectOperatorExpression expression = (IntersectOperatorExpression)base.RemoveColumns(ref adjustData);
            if (expression != this)
            {
                return Create(expression._leftExpr, expression._rightExpr);
            }
            return this;
        }

        /// <summary>
        /// Same pattern as InsertRows, for removed rows.
        /// </summary>
        internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
        {
            IntersectOperatorExpression expression = (IntersectOperatorExpression)base.RemoveRows(ref adjustData);
            if (expression != this)
            {
                return Create(expression._leftExpr, expression._rightExpr);
            }
            return this;
        }

        /// <summary>
        /// Same pattern as InsertRows, for swapped ranges.
        /// </summary>
        internal override Expression Swap(ref AdjustExpressionData adjustData)
        {
            IntersectOperatorExpression expression = (IntersectOperatorExpression)base.Swap(ref adjustData);
            if (expression != this)
            {
                return Create(expression._leftExpr, expression._rightExpr);
            }
            return this;
        }

        /// <summary>
        /// Unlike the insert and remove paths, this node's own whitespace is copied onto the
        /// rebuilt node after Create.
        /// </summary>
        internal override Expression Move(ref AdjustExpressionData adjustData)
        {
            IntersectOperatorExpression expression = (IntersectOperatorExpression)base.Move(ref adjustData);
            if (expression != this)
            {
                Expression newExpr = Create(expression._leftExpr, expression._rightExpr);
                newExpr._prefixWhitespace = _prefixWhitespace;
                newExpr._suffixWhitespace = _suffixWhitespace;
                return newExpr;
            }
            return this;
        }

        /// <summary>
        /// Same pattern as InsertRows; the node Create returns keeps only the whitespace it takes
        /// from the operands.
        /// </summary>
        internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
        {
            IntersectOperatorExpression expression = (IntersectOperatorExpression)base.OnStructuredReferenceChanged(ref adjustData);
            if (expression != this)
            {
                return Create(expression._leftExpr, expression._rightExpr);
            }
            return this;
        }

        /// <summary>
        /// Rebuilds through Create and copies this node's whitespace, as Move does.
        /// </summary>
        internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
        {
            IntersectOperatorExpression expression = (IntersectOperatorExpression)base.OnReferenceSourcePositionChanged(ref adjustData);
            if (expression != this)
            {
                Expression newExpr = Create(expression._leftExpr, expression._rightExpr);
                newExpr._prefixWhitespace = _prefixWhitespace;
                newExpr._suffixWhitespace = _suffixWhitespace;
                return newExpr;
            }
            return this;
        }

        /// <summary>
        /// Rebuilds through Create and copies this node's whitespace, as Move does.
        /// </summary>
        internal override Expression Translate(ref AdjustExpressionData adjustData)
        {
            IntersectOperatorExpression expression = (IntersectOperatorExpression)base.Translate(ref adjustData);
            if (expression != this)
            {
                Expression newExpr = Create(expression._leftExpr, expression._rightExpr);
                newExpr._prefixWhitespace = _prefixWhitespace;
                newExpr._suffixWhitespace = _suffixWhitespace;
                return newExpr;
            }
            return this;
        }

        /// <summary>
        /// Intersects every area of one reference value with every area of the other and keeps the
        /// non-empty results. Returns null with #VALUE! set when the two values resolve to
        /// different sources. The caller guarantees both values are of a reference type.
        /// </summary>
        private static List<RangeReference> GetIntersectedList(EvaluationContext context, Value result, Value result2, out IReferenceSource source)
        {
            // An operand without its own source falls back to the context source; the right
            // operand gets the same fallback inline below.
            source = result.ReferenceSource;
            if (source == null)
            {
                source = context._contextRefSource;
            }
            if (source != (result2.ReferenceSource ?? context._contextRefSource))
            {
                context.Error = CalcError.Value;
                return null;
            }
            List<RangeReference> list = new List<RangeReference>();
            RangeReference[] referenceArray;
            // The left operand is a single area. Only the left area is made absolute before
            // intersecting.
            if (result._valueType == ValueType.Reference || result._valueType == ValueType.AdjustableReference)
            {
                RangeReference reference = result.GetReference().ToAbsolute();
                if (result2._valueType == ValueType.Reference || result2._valueType == ValueType.AdjustableReference)
                {
                    RangeReference reference2 = result2.GetReference();
                    // Single against single gives at most one area: A1:C3 with B2:D4 adds B2:C3,
                    // while A1:A2 with C1:C2 adds nothing.
                    reference2 = reference.IntersectWith(ref reference2);
                    if (!reference2.IsEmpty())
                    {
                        list.Add(reference2);
                    }
                    return list;
                }
                if (result2._valueType == ValueType.MultiReference)
                {
                    // Single against multi: each area of the right operand is intersected with the
                    // left area in turn; a right value of another type would leave the list empty.
                    referenceArray = new RangeReference[result2.ReferenceCount];
                    result2.GetReference(context, referenceArray, 0);
                    for (int i = 0; i < referenceArray.Length; i++)
                    {
                        RangeReference reference3 = reference.IntersectWith(ref referenceArray[i]);
                        if (!reference3.IsEmpty())
                        {
                            list.Add(reference3);
                        }
                    }
                }
                return list;
            }
            // Multi-area left with single-area right: the mirror case, with the right area made
            // absolute.
            if ((result2._valueType == ValueType.Reference || result2._valueType == ValueType.AdjustableReference) && (result._valueType == ValueType.MultiReference))
            {
                RangeReference reference = result2.GetReference().ToAbsolute();
                referenceArray = new RangeReference[result.ReferenceCount];
                result.GetReference(context, referenceArray, 0);
                for (int i = 0; i < referenceArray.Length; i++)
                {
                    RangeReference reference3 = reference.IntersectWith(ref referenceArray[i]);
                    if (!reference3.IsEmpty())
                    {
                        list.Add(reference3);
                    }
                }
                return list;
            }
            // Both operands have several areas. The operand with more areas is copied into the
            // array, and result is pointed at the smaller one so the outer loop walks it. With 2
            // and 3 areas, the 3 go into the array and 2×3 = 6 pairs are tested.
            if (result.ReferenceCount <= result2.ReferenceCount)
            {
                referenceArray = new RangeReference[result2.ReferenceCount];
                result2.GetReference(context, referenceArray, 0);
            }
            else
            {
                referenceArray = new RangeReference[result.ReferenceCount];
                result.GetReference(context, referenceArray, 0);
                // This only rebinds the local parameter; the caller's Value object is not
                // affected.
                result = result2;
            }
            int j = 0;
            int count = result.ReferenceCount;
            while (j < count)
            {
                // Each area of the smaller operand is read by index and made absolute before it is
                // tested against the whole array.
                RangeReference reference = result.GetReference(context, j).ToAbsolute();
                for (int i = 0; i < referenceArray.Length; i++)
                {
                    RangeReference reference4 = reference.IntersectWith(ref referenceArray[i]);
                    if (!reference4.IsEmpty())
                    {
                        list.Add(reference4);
                    }
                }
                j++;
            }
            return list;
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            // allowSpilling is ignored; the operands are always evaluated with spilling allowed.
            EvaluateCoreInternal(context, result, false);
        }

        /// <summary>
        /// Rebuild mode evaluates the same way but also records precedents for dependency tracking.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        /// <summary>
        /// Evaluates the left operand into result and the right into a scratch value, checks that
        /// both are references, and writes the intersection into result. Otherwise it sets an error
        /// on the context.
        /// </summary>
        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // Marks where this operator's precedents begin, so only the precedents added by its
            // operands are marked as affecting no data.
            int precedentNodeLength = context.PrecedentNodeLength;
            // Scratch value for the right operand; every path ends in exactly one DeallocValue.
            Value val = context.AllocValue();
            if (rebuild)
            {
                _leftExpr.EvaluateRebuild(context, result);
            }
            else
            {
                _leftExpr.EvaluateCore(context, result, true);
            }
            // A left error is passed on unchanged; in rebuild mode the right operand is still
            // evaluated so its precedents are recorded too.
            if (result._valueType == ValueType.Error)
            {
                context.Error = result._error;
                if (rebuild)
                {
                    _rightExpr.EvaluateRebuild(context, result);
                }
            }
            else if ((result._valueType < ValueType.Reference) || (result._valueType > ValueType.MultiReference))
            {
                context.Error = CalcError.Value;
                if (rebuild)
                {
                    _rightExpr.EvaluateRebuild(context, result);
                }
            }
            else
            {
                if (rebuild)
                {
                    _rightExpr.EvaluateRebuild(context, val);
                }
                else
                {
                    _rightExpr.EvaluateCore(context, val, true);
                }
                if (val._valueType == ValueType.Error)
                {
                    context.Error = val._error;
                }
                else if ((val._valueType < ValueType.Reference) || (val._valueType > ValueType.MultiReference))
                {
                    context.Error = CalcError.Value;
                }
                else if (context._calcError == CalcError.None)
                {
                    if (rebuild)
                    {
                        // In rebuild mode the operand precedents are marked before the
                        // intersection result is appended as a precedent, so that result is not
                        // marked as well.
                        context.MarkPrecedentsAsAffectNoData(precedentNodeLength);
                    }
                    IReferenceSource source;
                    List<RangeReference> intersectedList = GetIntersectedList(context, result, val, out source);
                    if (intersectedList == null)
                    {
                        // A null list means the sources differed; GetIntersectedList has already
                        // set #VALUE! on the context before this assignment.
                        context.Error = CalcError.Reference;
                    }
                    else
                    {
                        int count = intersectedList.Count;
                        if (count == 0)
                        {
                            // No overlapping area at all gives #NULL!, e.g. A1:A2 with C1:C2.
                            context.Error = CalcError.Null;
                        }
                        else if (count == 1)
                        {
                            result.SetReference(intersectedList[0], source);
                            if (rebuild)
                            {
                                context.AppendPrecedent(result);
                            }
                        }
                        else
                        {
                            // Several overlaps, which happens only with multi-area operands, are
                            // stored as a multiple reference that carries the shared source.
                            RangeReference[] references = intersectedList.ToArray();
                            result.SetMultipleReferences(context, references, references.Length, source);
                            if (rebuild)
                            {
                                context.AppendPrecedent(result);
                            }
                        }
                    }
                    if (rebuild)
                    {
                        // Returns early so the mark at the end does not run again over the
                        // precedent just appended.
                        context.DeallocValue();
                        return;
                    }
                }
            }
            context.DeallocValue();

            if (rebuild)
            {
                context.MarkPrecedentsAsAffectNoData(precedentNodeLength);
            }
        }

        internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result) { }

        /// <summary>
        /// Writes the operator's outer whitespace around "left right"; the local variable is reused
        /// for the suffix.
        /// </summary>
        protected internal sealed override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            string prefixWhitespace = _prefixWhitespace;
            if (prefixWhitespace != null)
            {
                sb.Append(prefixWhitespace);
            }
            _leftExpr.Unparse(engine, sb);
            sb.Append(' ');
            _rightExpr.Unparse(engine, sb);
            prefixWhitespace = _suffixWhitespace;
            if (prefixWhitespace != null)
            {
                sb.Append(prefixWhitespace);
            }
        }

        /// <summary>
        /// Indenting is needed if either operand needs it; the right side is checked only when the
        /// left does not need it.
        /// </summary>
        internal override bool NeedAutoIndent(FormulaEngine engine, ref string[] autoIndentCacheStrings,
            Func<string, int> measureTextFunc, int indentSize, int level, int maxWidth, int formatWidthLimit)
        {
            return _leftExpr.NeedAutoIndent(engine, ref autoIndentCacheStrings, measureTextFunc, indentSize, level, maxWidth, formatWidthLimit)
                || _rightExpr.NeedAutoIndent(engine, ref autoIndentCacheStrings, measureTextFunc, indentSize, level, maxWidth, formatWidthLimit);
        }

        /// <summary>
        /// When maxWidth is unbounded, the base implementation handles indenting. Otherwise the
        /// left operand is always indented into slot 0 of the node built here, and the right
        /// operand into slot 1 only when it needs indenting.
        /// </summary>
        internal override Expression AutoIndentCore(FormulaEngine formulaEngine, Func<string, int> measureTextFunc,
            ref string[] autoIndentCacheStrings, int indentSize, int level, int maxWidth, int formatWidthLimit)
        {
            Expression expr = AddIndentWhiteSapce(formulaEngine, ref autoIndentCacheStrings, 0, 0, int.MaxValue, true, true);
            if (maxWidth != int.MaxValue)
            {
                Expression leftIndented = AutoIndentChildExpression(_leftExpr, formulaEngine, measureTextFunc,
                    ref autoIndentCacheStrings, indentSize, level, maxWidth, formatWidthLimit);
                expr.SetExpression(0, leftIndented);

                if (_rightExpr != null
                    && _rightExpr.NeedAutoIndent(formulaEngine, ref autoIndentCacheStrings, measureTextFunc, indentSize, level, maxWidth, formatWidthLimit))
                {
                    Expression rightIndented = AutoIndentChildExpression(_rightExpr, formulaEngine, measureTextFunc,
                        ref autoIndentCacheStrings, indentSize, level, maxWidth, formatWidthLimit);
                    expr.SetExpression(1, rightIndented);
                }

                return expr;
            }
            return base.AutoIndentCore(formulaEngine, measureTextFunc, ref autoIndentCacheStrings, indentSize, level, maxWidth, formatWidthLimit);
        }

    }

    /// <summary>
    /// Result of folding two constant operands that cannot intersect; it always evaluates to the
    /// stored error and keeps the operands for unparsing and dependency tracking.
    /// </summary>
    internal sealed class IntersectErrorOperatorExpression : IntersectOperatorExpression
    {
        /// <summary>
        /// #NULL! for constant references that do not overlap, #VALUE! for source-qualified
        /// operands with different sources.
        /// </summary>
        private CalcError _error;

        public IntersectErrorOperatorExpression(Expression leftExpr, Expression rightExpr, CalcError error) : base(leftExpr, rightExpr)
        {
            _error = error;
            // Adds the Constant, Number and Text flags, so its flags differ from those of a
            // dynamic intersection node.
            AddFlags(ExpressionFlags.Constant | ExpressionFlags.Number | ExpressionFlags.Text);
        }

        public override int GetHashCode()
        {
            // Unlike the base hash, the stored error code is mixed in alongside the operand
            // hashes.
            return MathOptimizer.ComputeHash(MathOptimizer.ComputeHash((int)ExpressionTypes.IntersectOperator,
                (int)_exprFlags), MathOptimizer.ComputeHash((int)_error, _leftExpr.GetHashCode(), _rightExpr.GetHashCode()));
        }

        public override bool Equals(Expression other)
        {
            if (this == other)
            {
                return true;
            }
            // Matching type and flags are taken to mean other is also an error node, so it is cast
            // directly; equality then also needs the same error, equal operands and identical
            // whitespace.
            if ((_exprType == other._exprType) && (_exprFlags == other._exprFlags))
            {
                IntersectErrorOperatorExpression expression = (IntersectErrorOperatorExpression)other;
                if (((_error == expression._error) && _leftExpr.Equals(expression._leftExpr))
                    && ((_rightExpr.Equals(expression._rightExpr) && string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal))
                    && string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal)))
                {
                    return true;
                }
            }
            return false;
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            context.Error = _error;
        }

        /// <summary>
        /// Still walks both operands' precedents, so the cell keeps its dependencies even though
        /// the result is a fixed error.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            context.Error = _error;
            _leftExpr.EvaluatePrecedents(context, result);
            _rightExpr.EvaluatePrecedents(context, result);
        }

        /// <summary>
        /// A folded error contributes no references.
        /// </summary>
        internal override int GetReferenceCount()
        {
            return 0;
        }

        /// <summary>
        /// Shallow copy that keeps the stored error, shares the operands and preserves whitespace.
        /// </summary>
        protected internal override Expression Clone(FormulaEngine engine)
        {
            Expression expr = new IntersectErrorOperatorExpression(_leftExpr, _rightExpr, _error);
            expr._prefixWhitespace = _prefixWhitespace;
            expr._suffixWhitespace = _suffixWhitespace;
            return expr;
        }

    }

    /// <summary>
    /// Result of folding two constant references that overlap; it returns the precomputed range
    /// without evaluating the operands.
    /// </summary>
    internal sealed class IntersectConstantOperatorExpression : IntersectOperatorExpression
    {
        /// <summary>
        /// Source from unwrapped source operators, or null when the operands were plain cell or
        /// range constants.
        /// </summary>
        internal IReferenceSource _source;
        /// <summary>
        /// The intersected range worked out in Create, with corner relations already set.
        /// </summary>
        internal RangeReference _rangeRef;


        public IntersectConstantOperatorExpression(Expression leftExpr, Expression rightExpr, RangeReference rangeReference, IReferenceSource source) : base(leftExpr, rightExpr)
        {
            _source = source;
            _rangeRef = rangeReference;
            AddFlags(ExpressionFlags.Constant);
        }

        public override bool Equals(Expression other)
        {
            if (this == other)
            {
                return true;
            }
            if ((_exprType == other._exprType) && (_exprFlags == other._exprFlags))
            {
                IntersectConstantOperatorExpression expression = (IntersectConstantOperatorExpression)other;
                // The source is compared by reference and the range by value, and the operands and
                // whitespace must match too.
                if (((_source == expression._source) && _rangeRef.Equals(expression._rangeRef)) && (_leftExpr.Equals(expression._leftExpr)
                    && ((_rightExpr.Equals(expression._rightExpr) && string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal))
                    && string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal))))
                {
                    return true;
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Uses only type, flags and the folded range; any two nodes that Equals accepts agree
            // on all three, so their hashes match.
            return MathOptimizer.ComputeHash((int)ExpressionTypes.IntersectOperator, (int)_exprFlags, _rangeRef.GetHashCode());
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            // Writes the stored range and source into result; the operands are not evaluated.
            SetReference(context, _source, _rangeRef, result);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            // Operand precedents are recorded first, then the folded range itself is appended as a
            // precedent.
            _leftExpr.EvaluatePrecedents(context, result);
            _rightExpr.EvaluatePrecedents(context, result);
            SetReference(context, _source, _rangeRef, result);
            context.AppendPrecedent(result);
        }

        /// <summary>
        /// Adjusts the operands for inserted columns and refolds them through Create if either
        /// changed.
        /// </summary>
        internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
        {
            IReferenceSource source = _source;
            // Returns early without changes only when all of these hold: the change is on a sheet
            // that is neither this node's source (or the reference source when none is set) nor
            // the cell's sheet, the node has its own source, the left operand is an external
            // reference, and that source is not a worksheet referring to the changing sheet.
            if ((adjustData.ChangingSource != (source ?? adjustData.ReferenceSource))
                && ((adjustData.ChangingSource != adjustData.CellSource)
                && ((source != null)
                && ((_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0))))
            {
                ICalcWorksheet worksheet = source as ICalcWorksheet;
                if ((worksheet == null) || !worksheet.IsReferredTo(adjustData.ChangingSource))
                {
                    return this;
                }
            }
            IReferenceSource referenceSource = adjustData.ReferenceSource;
            if (source != null)
            {
                // The operands are adjusted relative to the node's own source; ContextSource is
                // reset to adjustData.ReferenceSource on both return paths below.
                adjustData.ContextSource = source;
            }
            bool flag = false;
            Expression leftExpr = _leftExpr;
            // Only operands that contain references are adjusted; the flag records whether either
            // one came back as a new node.
            if (leftExpr.ContainsReference() && (_leftExpr != (leftExpr = leftExpr.InsertColumns(ref adjustData))))
            {
                flag = true;
            }
            Expression rightExpr = _rightExpr;
            if (rightExpr.ContainsReference() && (_rightExpr != (rightExpr = rightExpr.InsertColumns(ref adjustData))))
            {
                flag = true;
            }
            if (flag)
            {
                adjustData.ContextSource = referenceSource;
                // Refolding recomputes the intersection; e.g. if inserting a column moves B2 to C2
                // and A1:C3 to A1:D3, the folded result becomes C2:C2.
                return IntersectOperatorExpression.Create(leftExpr, rightExpr);
            }
            adjustData.ContextSource = referenceSource;
            return this;
        }

        /// <summary>
        /// Same source check and operand adjustment as InsertColumns, for inserted rows.
        /// </summary>
        internal override Expression InsertRows(ref AdjustExpressionData adjustData)
        {
            IReferenceSource source = _source;
            if ((adjustData.ChangingSource != (source ?? adjustData.ReferenceSource))
                && ((adjustData.ChangingSource != adjustData.CellSource)
                && ((source != null)
                && ((_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0))))
            {
                ICalcWorksheet worksheet = source as ICalcWorksheet;
                if ((worksheet == null) || !worksheet.IsReferredTo(adjustData.ChangingSource))
                {
                    return this;
                }
            }
            IReferenceSource referenceSource = adjustData.ReferenceSource;
            if (source != null)
            {
                adjustData.ContextSource = source;
            }
            bool flag = false;
            Expression leftExpr = _leftExpr;
            if (leftExpr.ContainsReference() && (_leftExpr != (leftExpr = leftExpr.InsertRows(ref adjustData))))
            {
                flag = true;
            }
            Expression rightExpr = _rightExpr;
            if (rightExpr.ContainsReference() && (_rightExpr != (rightExpr = rightExpr.InsertRows(ref adjustData))))
            {
                flag = true;
            }
            if (flag)
            {
                adjustData.ContextSource = referenceSource;
                return IntersectOperatorExpression.Create(leftExpr, rightExpr);
            }
            adjustData.ContextSource = referenceSource;
            return this;
        }

        /// <summary>
        /// Same pattern as InsertColumns, for removed columns; refolding may turn the node into an
        /// error node if the operands no longer overlap.
        /// </summary>
        internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
        {
            IReferenceSource source = _source;
            if ((adjustData.ChangingSource != (source ?? adjustData.ReferenceSource))
                && ((adjustData.ChangingSource != adjustData.CellSource)
                && ((source != null)
                && ((_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0))))
            {
                ICalcWorksheet worksheet = source as ICalcWorksheet;
                if ((worksheet == null) || !worksheet.IsReferredTo(adjustData.ChangingSource))
                {
                    return this;
                }
            }
            IReferenceSource referenceSource = adjustData.ReferenceSource;
            if (source != null)
            {
                adjustData.ContextSource = source;
            }
            bool flag = false;
            Expression leftExpr = _leftExpr;
            if (leftExpr.ContainsReference() && (_leftExpr != (leftExpr = leftExpr.RemoveColumns(ref adjustData))))
            {
                flag = true;
            }
            Expression rightExpr = _rightExpr;
            if (rightExpr.ContainsReference() && (_rightExpr != (rightExpr = rightExpr.RemoveColumns(ref adjustData))))
            {
                flag = true;
            }
            if (flag)
            {
                adjustData.ContextSource = referenceSource;
                return IntersectOperatorExpression.Create(leftExpr, rightExpr);
            }
            adjustData.ContextSource = referenceSource;
            return this;
        }

        /// <summary>
        /// Same pattern as InsertColumns, for removed rows.
        /// </summary>
        internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
        {
            IReferenceSource source = _source;
            if ((adjustData.ChangingSource != (source ?? adjustData.ReferenceSource))
                && ((adjustData.ChangingSource != adjustData.CellSource)
                    && ((source != null)
                        && ((_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0))))
            {
                if (!(source is ICalcWorksheet worksheet) || !worksheet.IsReferredTo(adjustData.ChangingSource))
                {
                    return this;
                }
            }
            IReferenceSource referenceSource = adjustData.ReferenceSource;
            if (source != null)
            {
                adjustData.ContextSource = source;
            }
            bool flag = false;
            Expression leftExpr = _leftExpr;
            if (leftExpr.ContainsReference() && (_leftExpr != (leftExpr = leftExpr.RemoveRows(ref adjustData))))
            {
                flag = true;
            }
            Expression rightExpr = _rightExpr;
            if (rightExpr.ContainsReference() && (_rightExpr != (rightExpr = rightExpr.RemoveRows(ref adjustData))))
            {
                flag = true;
            }
            if (flag)
            {
                adjustData.ContextSource = referenceSource;
                return IntersectOperatorExpression.Create(leftExpr, rightExpr);
            }
            adjustData.ContextSource = referenceSource;
            return this;
        }

        /// <summary>
        /// Same pattern as InsertColumns, for swapped ranges.
        /// </summary>
        internal override Expression Swap(ref AdjustExpressionData adjustData)
        {
            IReferenceSource source = _source;
            if ((adjustData.ChangingSource != (source ?? adjustData.ReferenceSource))
                && ((adjustData.ChangingSource != adjustData.CellSource)
                    && ((source != null)
                        && ((_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0))))
            {
                if (!(source is ICalcWorksheet worksheet) || !worksheet.IsReferredTo(adjustData.ChangingSource))
                {
                    return this;
                }
            }
            IReferenceSource referenceSource = adjustData.ReferenceSource;
            if (source != null)
            {
                adjustData.ContextSource = source;
            }
            bool flag = false;
            Expression leftExpr = _leftExpr;
            if (leftExpr.ContainsReference() && (_leftExpr != (leftExpr = leftExpr.Swap(ref adjustData))))
            {
                flag = true;
            }
            Expression rightExpr = _rightExpr;
            if (rightExpr.ContainsReference() && (_rightExpr != (rightExpr = rightExpr.Swap(ref adjustData))))
            {
                flag = true;
            }
            if (flag)
            {
                adjustData.ContextSource = referenceSource;
                return IntersectOperatorExpression.Create(leftExpr, rightExpr);
            }
            adjustData.ContextSource = referenceSource;
            return this;
        }

        /// <summary>
        /// Same pattern as InsertColumns, but the rebuilt node also takes this node's whitespace.
        /// </summary>
        internal override Expression Move(ref AdjustExpressionData adjustData)
        {
            IReferenceSource source = _source;
            if ((adjustData.ChangingSource != (source ?? adjustData.ReferenceSource))
                && ((adjustData.ChangingSource != adjustData.CellSource)
                    && ((source != null)
                        && ((_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0))))
            {
                if (!(source is ICalcWorksheet worksheet) || !worksheet.IsReferredTo(adjustData.ChangingSource))
                {
                    return this;
                }
            }
            IReferenceSource referenceSource = adjustData.ReferenceSource;
            if (source != null)
            {
                adjustData.ContextSource = source;
            }
            bool flag = false;
            Expression leftExpr = _leftExpr;
            if (leftExpr.ContainsReference() && (_leftExpr != (leftExpr = leftExpr.Move(ref adjustData))))
            {
                flag = true;
            }
            Expression rightExpr = _rightExpr;
            if (rightExpr.ContainsReference() && (_rightExpr != (rightExpr = rightExpr.Move(ref adjustData))))
            {
                flag = true;
            }
            if (flag)
            {
                adjustData.ContextSource = referenceSource;
                Expression newExpr = IntersectOperatorExpression.Create(leftExpr, rightExpr);
                newExpr._prefixWhitespace = _prefixWhitespace;
                newExpr._suffixWhitespace = _suffixWhitespace;
                return newExpr;
            }
            adjustData.ContextSource = referenceSource;
            return this;
        }

        /// <summary>
        /// Same pattern as Move: operands are adjusted under this node's source, refolded, and
        /// given this node's whitespace.
        /// </summary>
        internal override Expression Translate(ref AdjustExpressionData adjustData)
        {
            IReferenceSource source = _source;
            if ((adjustData.ChangingSource != (source ?? adjustData.ReferenceSource))
                && ((adjustData.ChangingSource != adjustData.CellSource)
                    && ((source != null)
                        && ((_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0))))
            {
                if (!(source is ICalcWorksheet worksheet) || !worksheet.IsReferredTo(adjustData.ChangingSource))
                {
                    return this;
                }
            }
            IReferenceSource referenceSource = adjustData.ReferenceSource;
            if (source != null)
            {
                adjustData.ContextSource = source;
            }
            bool flag = false;
            Expression leftExpr = _leftExpr;
            if (leftExpr.ContainsReference() && (_leftExpr != (leftExpr = leftExpr.Translate(ref adjustData))))
            {
                flag = true;
            }
            Expression rightExpr = _rightExpr;
            if (rightExpr.ContainsReference() && (_rightExpr != (rightExpr = rightExpr.Translate(ref adjustData))))
            {
                flag = true;
            }
            if (flag)
            {
                adjustData.ContextSource = referenceSource;
                Expression newExpr = IntersectOperatorExpression.Create(leftExpr, rightExpr);
                newExpr._prefixWhitespace = _prefixWhitespace;
                newExpr._suffixWhitespace = _suffixWhitespace;
                return newExpr;
            }
            adjustData.ContextSource = referenceSource;
            return this;
        }

        /// <summary>
        /// Shallow copy that keeps the folded range and source and preserves whitespace.
        /// </summary>
        protected internal override Expression Clone(FormulaEngine engine)
        {
            Expression expr = new IntersectConstantOperatorExpression(_leftExpr, _rightExpr, _rangeRef, _source);
            expr._prefixWhitespace = _prefixWhitespace;
            expr._suffixWhitespace = _suffixWhitespace;
            return expr;
        }

        /// <summary>
        /// Deep copies go through Create, which recomputes the range from the copied operands
        /// instead of copying _rangeRef.
        /// </summary>
        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            return IntersectOperatorExpression.Create(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine));
        }

        /// <summary>
        /// A folded intersection always holds exactly one reference.
        /// </summary>
        internal override int GetReferenceCount()
        {
            return 1;
        }

    }
}
