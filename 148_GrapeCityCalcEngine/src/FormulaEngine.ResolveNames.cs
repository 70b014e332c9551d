/*
 * Binds name references inside a parsed formula's expression tree to the evaluated-name entries of
 * a name table, so that each name carries its content expression. ResolveDefinedNames recurses
 * through operators, parentheses, array and table formulas and any other node with children, and
 * swaps DefinedName nodes and name-only structured references for table entries found by
 * FindEvaluatedName. ResolveEvaluatedNames makes the same walk but only fills the content of
 * EvaluatedName nodes that have none. Both report whether anything changed; a parent is either
 * patched with SetExpression or cloned when a child was altered in place. When ReserveWhitespaces
 * is set, EvaluatedName children also get InitEvaluatedNameContent from the same table.
 */
using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.CalcEngine
{
    public partial class FormulaEngine
    {
		#region Navigation
		/// <summary>
		/// Returns true when the subtree changed, and may replace expression itself, so callers
		/// must use the ref value afterwards. A changed child that is a different object is written
		/// into the parent with SetExpression; a child changed in place (same reference) makes the
		/// parent be cloned instead. With keepUncompleted the clone gets back the Uncompleted flag
		/// and _indexData of the node it replaces.
		/// </summary>
		private bool ResolveDefinedNames(Expression[] nameTable, int stride, ref Expression expression, bool keepUncompleted)
        {
            string name = null;
            bool lookupName = false;
            // Operator, grouping and formula nodes are recursed into and return early; only the
            // name cases and childless nodes fall through to the lookup after the switch.
            switch (expression._exprType)
            {
                case ExpressionTypes.StructuredReference:
                    {
                        StructuredReferenceExpression structuredReference =
                            (StructuredReferenceExpression)expression;
                        // Only a structured reference that holds nothing but a name is looked up;
                        // one with column or item parts stays as it is and the method returns
                        // false.
                        if (structuredReference.ContainsNameOnly())
                        {
                            name = structuredReference.StructuredObject.Name;
                            lookupName = true;
                        }
                        break;
                    }
                case ExpressionTypes.LessThan:
                case ExpressionTypes.LessThanOrEquals:
                case ExpressionTypes.GreaterThan:
                case ExpressionTypes.GreaterThanOrEquals:
                case ExpressionTypes.DoesNotEquals:
                case ExpressionTypes.Equals:
                case ExpressionTypes.Add:
                case ExpressionTypes.Subtract:
                case ExpressionTypes.Multiply:
                case ExpressionTypes.Divide:
                case ExpressionTypes.Exponent:
                case ExpressionTypes.Concat:
                case ExpressionTypes.IntersectOperator:
                case ExpressionTypes.UnionOperator:
                case ExpressionTypes.RangeOperator:
                case ExpressionTypes.Reference3DOperator:
                    {
                        bool changed = false;
                        // Read once so both children of this node are handled under the same
                        // setting.
                        bool reserveWhitespaces = this.ReserveWhitespaces;
                        BinaryOperatorExpression binary =
                            (BinaryOperatorExpression)expression;
                        // The left operand is resolved first; the right one is handled the same
                        // way below and both outcomes add to changed.
                        Expression child = binary._leftExpr;
                        if (this.ResolveDefinedNames(nameTable, stride, ref child, keepUncompleted))
                        {
                            // A different object means the child was replaced, so the parent can
                            // be patched in place at slot 0.
                            if (binary._leftExpr != child)
                            {
                                expression.SetExpression(0, child);
                            }
                            else if (keepUncompleted)
                            {
                                // The child was altered without being replaced, so this node is
                                // cloned; the clone gets back the Uncompleted flag and _indexData
                                // captured here from the node it replaces.
                                int indexData = expression._indexData;
                                ExpressionFlags flags = expression._exprFlags;
                                expression = expression.Clone(this);
                                if ((flags & ExpressionFlags.Uncompleted) != 0)
                                {
                                    expression._exprFlags |= ExpressionFlags.Uncompleted;
                                }

                                expression._indexData = indexData;
                            }
                            else
                            {
                                // Without keepUncompleted the clone is taken as Clone returns it,
                                // with no flag or _indexData restored here.
                                expression = expression.Clone(this);
                            }

                            changed = true;
                        }

                        // Runs whether or not the child changed, so an EvaluatedName operand gets
                        // its content set from the table even when it was already bound.
                        if (reserveWhitespaces && child._exprType == ExpressionTypes.EvaluatedName)
                        {
                            this.InitEvaluatedNameContent(child, nameTable, stride);
                        }

                        // The right operand is read from binary, the node as it was before any
                        // clone made for the left side.
                        child = binary._rightExpr;
                        if (this.ResolveDefinedNames(nameTable, stride, ref child, keepUncompleted))
                        {
                            if (binary._rightExpr != child)
                            {
                                expression.SetExpression(1, child);
                            }
                            else if (keepUncompleted)
                            {
                                int indexData = expression._indexData;
                                ExpressionFlags flags = expression._exprFlags;
                                expression = expression.Clone(this);
                                if ((flags & ExpressionFlags.Uncompleted) != 0)
                                {
                                    expression._exprFlags |= ExpressionFlags.Uncompleted;
                                }

                                expression._indexData = indexData;
                            }
                            else
                            {
                                expression = expression.Clone(this);
                            }

                            changed = true;
                        }

                        if (reserveWhitespaces && child._exprType == ExpressionTypes.EvaluatedName)
                        {
                            this.InitEvaluatedNameContent(child, nameTable, stride);
                        }

                        // True if either operand changed; false means this node and its operands
                        // were not altered.
                        return changed;
                    }
                case ExpressionTypes.Percentage:
                case ExpressionTypes.SpilledAnchor:
                case ExpressionTypes.ImplicitIntersection:
                case ExpressionTypes.Plus:
                case ExpressionTypes.Negate:
                    {
                        UnaryOperatorExpression unary =
                            (UnaryOperatorExpression)expression;
                        Expression child = unary._expr;
                        // A unary node has one operand; the same replace-or-clone rules apply as
                        // for the left operand of a binary node.
                        if (this.ResolveDefinedNames(nameTable, stride, ref child, keepUncompleted))
                        {
                            if (unary._expr != child)
                            {
                                expression.SetExpression(0, child);
                            }
                            else if (keepUncompleted)
                            {
                                int indexData = expression._indexData;
                                ExpressionFlags flags = expression._exprFlags;
                                expression = expression.Clone(this);
                                if ((flags & ExpressionFlags.Uncompleted) != 0)
                                {
                                    expression._exprFlags |= ExpressionFlags.Uncompleted;
                                }

                                expression._indexData = indexData;
                            }
                            else
                            {
                                expression = expression.Clone(this);
                            }

                            // On change it returns at once, so InitEvaluatedNameContent runs here
                            // only for an unchanged EvaluatedName operand, unlike the binary case.
                            return true;
                        }
                        else if (this.ReserveWhitespaces && child._exprType ==
                                 ExpressionTypes.EvaluatedName)
                        {
                            this.InitEvaluatedNameContent(child, nameTable, stride);
                        }

                        break;
                    }
                case ExpressionTypes.Parentheses:
                    {
                        ParenthesesExpression parentheses = (ParenthesesExpression)expression;
                        Expression child = parentheses._expr;
                        if (this.ResolveDefinedNames(nameTable, stride, ref child, keepUncompleted))
                        {
                            int indexData = expression._indexData;
                            ExpressionFlags flags = expression._exprFlags;
                            // Parentheses are rebuilt around the new child instead of patched, so
                            // the node is always replaced when its inner expression changed.
                            expression = new ParenthesesExpression(child);
                            // The Uncompleted flag is carried over only under keepUncompleted,
                            // while _indexData is always copied.
                            if (keepUncompleted && (flags & ExpressionFlags.Uncompleted) != 0)
                            {
                                expression._exprFlags |= ExpressionFlags.Uncompleted;
                            }

                            expression._indexData = indexData;
                            return true;
                        }
                        else if (this.ReserveWhitespaces && child._exprType ==
                                 ExpressionTypes.EvaluatedName)
                        {
                            this.InitEvaluatedNameContent(child, nameTable, stride);
                        }

                        break;
                    }
                case ExpressionTypes.ArrayFormula:
                case ExpressionTypes.TableFormula:
                    {
                        // Only slot 0, the wrapped formula, is resolved for array and table
                        // formulas.
                        Expression child = expression.GetExpression(0);
                        Expression original = child;
                        if (this.ResolveDefinedNames(nameTable, stride, ref child, keepUncompleted))
                        {
                            if (child != original)
                            {
                                expression.SetExpression(0, child);
                            }
                            else if (keepUncompleted)
                            {
                                int indexData = expression._indexData;
                                ExpressionFlags flags = expression._exprFlags;
                                expression = expression.Clone(this);
                                if ((flags & ExpressionFlags.Uncompleted) != 0)
                                {
                                    expression._exprFlags |= ExpressionFlags.Uncompleted;
                                }

                                expression._indexData = indexData;
                            }
                            else
                            {
                                expression = expression.Clone(this);
                            }

                            return true;
                        }
                        else if (this.ReserveWhitespaces && child._exprType ==
                                 ExpressionTypes.EvaluatedName)
                        {
                            this.InitEvaluatedNameContent(child, nameTable, stride);
                        }

                        break;
                    }
                case ExpressionTypes.DefinedName:
                    {
                        // A defined name is never kept; its name is looked up below and, if found,
                        // the node becomes an evaluated name.
                        name =
                            ((DefinedNameExpression)expression).GetDefinedName().Name;
                        lookupName = true;
                        break;
                    }
                case ExpressionTypes.EvaluatedName:
                    {
                        EvaluatedNameExpression evaluatedName =
                            (EvaluatedNameExpression)expression;
                        // A bound evaluated name is left alone; only one without content is filled
                        // from the table.
                        if (evaluatedName.ContentExpression == null)
                        {
                            EvaluatedNameExpression found = this.FindEvaluatedName(
                                nameTable, stride, evaluatedName._name);
                            if (found != null)
                            {
                                // The node is mutated in place and true is returned with the same
                                // reference, which makes the parent clone itself; the content
                                // expression is shared with the table entry, not copied.
                                evaluatedName.ContentExpression =
                                    found.ContentExpression;
                                return true;
                            }
                        }

                        break;
                    }
                default:
                    {
                        // Any other node type with children is walked slot by slot; a node with no
                        // children falls through and returns false.
                        int count = expression.ExpressionCount;
                        if (count > 0)
                        {
                            bool reserveWhitespaces = this.ReserveWhitespaces;
                            bool changed = false;
                            for (int index = 0; index < count; index++)
                            {
                                Expression child = expression.GetExpression(index);
                                Expression original = child;
                                if (this.ResolveDefinedNames(nameTable, stride, ref child, keepUncompleted))
                                {
                                    if (child != original)
                                    {
                                        // Slots are patched one at a time, so later slots are
                                        // written into whatever expression holds by then, which
                                        // may already be a clone.
                                        expression.SetExpression(index, child);
                                    }
                                    else if (keepUncompleted)
                                    {
                                        int indexData = expression._indexData;
                                        ExpressionFlags flags = expression._exprFlags;
                                        expression = expression.Clone(this);
                                        if ((flags & ExpressionFlags.Uncompleted) != 0)
                                        {
                                            expression._exprFlags |= ExpressionFlags.Uncompleted;
                                        }

                                        expression._indexData = indexData;
                                    }
                                    else
                                    {
                                        expression = expression.Clone(this);
                                    }

                                    changed = true;
                                }

                                if (reserveWhitespaces && child._exprType ==
                                    ExpressionTypes.EvaluatedName)
                                {
                                    this.InitEvaluatedNameContent(child, nameTable, stride);
                                }
                            }

                            // Reports whether any of the count children changed.
                            return changed;
                        }

                        break;
                    }
            }

            // Reached only for DefinedName nodes and name-only structured references; a name
            // missing from the table leaves the node as it is and returns false.
            if (lookupName)
            {
                EvaluatedNameExpression evaluatedName = this.FindEvaluatedName(
                    nameTable, stride, name);
                if (evaluatedName != null)
                {
                    // The table entry is shared, so when this reference has its own spacing a new
                    // node is made rather than changing the shared entry's whitespace.
                    if (expression._suffixWhitespace !=
                        evaluatedName._suffixWhitespace ||
                        expression._prefixWhitespace !=
                        evaluatedName._prefixWhitespace)
                    {
                        // The copy keeps the entry's name and optional flag and shares its content
                        // expression.
                        EvaluatedNameExpression copy =
                            new EvaluatedNameExpression(
                                evaluatedName._name, evaluatedName._optional);
                        copy.ContentExpression =
                            evaluatedName.ContentExpression;
                        copy._suffixWhitespace =
                            expression._suffixWhitespace;
                        copy._prefixWhitespace =
                            expression._prefixWhitespace;
                        // Keeping _indexData lets the copy stand where the original node was.
                        copy._indexData = expression._indexData;
                        expression = copy;
                    }
                    else
                    {
                        // With matching whitespace the table entry itself is put into the tree, so
                        // several references may share one instance.
                        expression = evaluatedName;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same traversal as ResolveDefinedNames without the keepUncompleted handling: DefinedName
        /// nodes and structured references are not looked up here, and only EvaluatedName nodes
        /// lacking content are filled. Returns true when something changed; expression may be
        /// replaced by a clone.
        /// </summary>
        private bool ResolveEvaluatedNames(Expression[] nameTable, int stride, ref Expression expression)
        {
            switch (expression._exprType)
            {
                case ExpressionTypes.LessThan:
                case ExpressionTypes.LessThanOrEquals:
                case ExpressionTypes.GreaterThan:
                case ExpressionTypes.GreaterThanOrEquals:
                case ExpressionTypes.DoesNotEquals:
                case ExpressionTypes.Equals:
                case ExpressionTypes.Add:
                case ExpressionTypes.Subtract:
                case ExpressionTypes.Multiply:
                case ExpressionTypes.Divide:
                case ExpressionTypes.Exponent:
                case ExpressionTypes.Concat:
                case ExpressionTypes.IntersectOperator:
                case ExpressionTypes.UnionOperator:
                case ExpressionTypes.RangeOperator:
                case ExpressionTypes.Reference3DOperator:
                    {
                        bool changed = false;
                        bool reserveWhitespaces = this.ReserveWhitespaces;
                        BinaryOperatorExpression binary =
                            (BinaryOperatorExpression)expression;
                        Expression child = binary._leftExpr;
                        // Same replace-or-clone rule as for names: a new child is set at slot 0,
                        // an in-place change clones the parent.
                        if (this.ResolveEvaluatedNames(nameTable, stride, ref child))
                        {
                            if (binary._leftExpr != child)
                            {
                                expression.SetExpression(0, child);
                            }
                            else
                            {
                                // Only _indexData is restored on the clone; there is no
                                // Uncompleted handling in this pass.
                                int indexData = expression._indexData;
                                expression = expression.Clone(this);
                                expression._indexData = indexData;
                            }

                            changed = true;
                        }

                        // Runs whether or not the left operand changed.
                        if (reserveWhitespaces && child._exprType == ExpressionTypes.EvaluatedName)
                        {
                            this.InitEvaluatedNameContent(child, nameTable, stride);
                        }

                        child = binary._rightExpr;
                        if (this.ResolveEvaluatedNames(nameTable, stride, ref child))
                        {
                            if (binary._rightExpr != child)
                            {
                                expression.SetExpression(1, child);
                            }
                            else
                            {
                                int indexData = expression._indexData;
                                expression = expression.Clone(this);
                                expression._indexData = indexData;
                            }

                            changed = true;
                        }

                        if (reserveWhitespaces && child._exprType == ExpressionTypes.EvaluatedName)
                        {
                            this.InitEvaluatedNameContent(child, nameTable, stride);
                        }

                        return changed;
                    }
                case ExpressionTypes.Percentage:
                case ExpressionTypes.SpilledAnchor:
                case ExpressionTypes.ImplicitIntersection:
                case ExpressionTypes.Plus:
                case ExpressionTypes.Negate:
                    {
                        UnaryOperatorExpression unary =
                            (UnaryOperatorExpression)expression;
                        Expression child = unary._expr;
                        // Only the one operand of a unary node is visited.
                        if (this.ResolveEvaluatedNames(nameTable, stride, ref child))
                        {
                            if (unary._expr != child)
                            {
                                expression.SetExpression(0, child);
                            }
                            else
                            {
                                int indexData = expression._indexData;
                                expression = expression.Clone(this);
                                expression._indexData = indexData;
                            }

                            // Returns without calling InitEvaluatedNameContent on the changed
                            // operand.
                            return true;
                        }
                        else if (this.ReserveWhitespaces && child._exprType ==
                                 ExpressionTypes.EvaluatedName)
                        {
                            this.InitEvaluatedNameContent(child, nameTable, stride);
                            break;
                        }

                        break;
                    }
                case ExpressionTypes.Parentheses:
                    {
                        ParenthesesExpression parentheses = (ParenthesesExpression)expression;
                        Expression child = parentheses._expr;
                        if (this.ResolveEvaluatedNames(nameTable, stride, ref child))
                        {
                            int indexData = expression._indexData;
                            // As in ResolveDefinedNames, parentheses are rebuilt around the new
                            // child rather than patched.
                            expression = new ParenthesesExpression(child);
                            expression._indexData = indexData;
                            return true;
                        }
                        else if (this.ReserveWhitespaces && child._exprType ==
                                 ExpressionTypes.EvaluatedName)
                        {
                            this.InitEvaluatedNameContent(child, nameTable, stride);
                            break;
                        }

                        break;
                    }
                case ExpressionTypes.ArrayFormula:
                case ExpressionTypes.TableFormula:
                    {
                        // Only the wrapped formula in slot 0 is resolved.
                        Expression child = expression.GetExpression(0);
                        Expression original = child;
                        if (this.ResolveEvaluatedNames(nameTable, stride, ref child))
                        {
                            if (child != original)
                            {
                                expression.SetExpression(0, child);
                            }
                            else
                            {
                                int indexData = expression._indexData;
                                expression = expression.Clone(this);
                                expression._indexData = indexData;
                            }

                            return true;
                        }
                        else if (this.ReserveWhitespaces && child._exprType ==
                                 ExpressionTypes.EvaluatedName)
                        {
                            this.InitEvaluatedNameContent(child, nameTable, stride);
                            break;
                        }

                        break;
                    }
                case ExpressionTypes.EvaluatedName:
                    {
                        EvaluatedNameExpression evaluatedName =
                            (EvaluatedNameExpression)expression;
                        // Filling content here is the only change this pass can make at a leaf; it
                        // is done in place and signalled with true so ancestors clone themselves.
                        if (evaluatedName.ContentExpression == null)
                        {
                            EvaluatedNameExpression found = this.FindEvaluatedName(
                                nameTable, stride, evaluatedName._name);
                            if (found != null)
                            {
                                evaluatedName.ContentExpression =
                                    found.ContentExpression;
                                return true;
                            }
                        }

                        break;
                    }
                default:
                    {
                        // Children are walked in order and each change is applied to the current
                        // expression, which may already be a clone from an earlier slot.
                        int count = expression.ExpressionCount;
                        if (count > 0)
                        {
                            bool reserveWhitespaces = this.ReserveWhitespaces;
                            bool changed = false;
                            for (int index = 0; index < count; index++)
                            {
                                Expression child = expression.GetExpression(index);
                                Expression original = child;
                                if (this.ResolveEvaluatedNames(nameTable, stride, ref child))
                                {
                                    if (child != original)
                                    {
                                        expression.SetExpression(index, child);
                                    }
                                    else
                                    {
                                        int indexData = expression._indexData;
                                        expression = expression.Clone(this);
                                        expression._indexData = indexData;
                                    }

                                    changed = true;
                                }

                                if (reserveWhitespaces && child._exprType == ExpressionTypes.EvaluatedName)
                                {
                                    this.InitEvaluatedNameContent(child, nameTable, stride);
                                }
                            }

                            return changed;
                        }

                        break;
                    }
            }

            // No change: the tree and the ref argument are left as they were.
            return false;
        }

        /// <summary>
        /// Linear, case-insensitive ordinal search of the name table by name; returns the first
        /// match or null.
        /// </summary>
        private EvaluatedNameExpression FindEvaluatedName(
            Expression[] nameTable, int stride, string name)
        {
            // Only indices that are multiples of stride and below Length - 1 are checked: with
            // stride 2 and length 6 the entries at 0, 2 and 4 are compared. An empty table gives
            // last = -1, so the loop does not run and null is returned.
            for (int index = 0, last = nameTable.Length - 1;
                 index < last; index += stride)
            {
                // Every checked slot must hold an EvaluatedNameExpression; anything else there
                // throws InvalidCastException.
                EvaluatedNameExpression evaluatedName =
                    (EvaluatedNameExpression)nameTable[index];
                if
                    (string.Equals(evaluatedName._name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return evaluatedName;
                }
            }

            // Callers take null as "not defined in this table" and leave the reference unchanged.
            return null;
        }

        /// <summary>
        /// Returns evaluatedName itself when its spacing already matches source, otherwise a new
        /// EvaluatedNameExpression carrying source's prefix and suffix whitespace.
        /// </summary>
        private Expression ApplyWhitespaces(
            Expression source, EvaluatedNameExpression evaluatedName)
        {
            if (evaluatedName._prefixWhitespace != source._prefixWhitespace ||
                evaluatedName._suffixWhitespace != source._suffixWhitespace)
            {
                // The new node gets only the name and optional flag; its content expression and
                // _indexData are not copied here.
                evaluatedName = new EvaluatedNameExpression(evaluatedName._name,
                    evaluatedName._optional);
                evaluatedName._prefixWhitespace = source._prefixWhitespace;
                evaluatedName._suffixWhitespace = source._suffixWhitespace;
            }

            // May be the caller's own instance, so changing the result can change the table entry
            // it came from.
            return evaluatedName;
        }
		#endregion
    }
}
