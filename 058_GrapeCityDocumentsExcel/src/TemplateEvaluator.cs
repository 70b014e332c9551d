/*
 * Computes a number for a template cell whose Operands hold a postfix sequence of doubles,
 * operator characters and references to other cells. Evaluate first picks the template's usable
 * parents and the binding paths that go with them, then replaces each referenced cell by a number
 * found through those parents, and finally folds the list with EvaluatePostfix. Referenced
 * expression and function cells are evaluated on demand and their results are stored in their
 * Value, so later lookups reuse them.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal static class TemplateEvaluator
    {
        public static double? Evaluate(TemplateCell template, SheetBinding binding)
        {
            // An empty template yields null rather than 0.
            if (template.IsEmpty)
            {
                return null;
            }
            else
            {
                var parents = new List<TemplateCell>();
                var bindings = new BindingPathList();
                // A parent that is null or of kind Root doesn't count. With one usable parent its
                // Bindings, possibly null, are used as they are; with two, MergeBindings combines
                // them; with none, parents stays empty and bindings is the empty list created
                // above.
                if (template.LeftParent == null || template.LeftParent.TemplateKind == ExpressionKind.Root)
                {
                    if (template.RightParent != null && template.RightParent.TemplateKind != ExpressionKind.Root)
                    {
                        bindings = template.RightParent.Bindings;
                        parents.Add(template.RightParent);
                    }
                }
                else if (template.RightParent == null || template.RightParent.TemplateKind == ExpressionKind.Root)
                {
                    bindings = template.LeftParent.Bindings;
                    parents.Add(template.LeftParent);
                }
                else
                {
                    parents.Add(template.LeftParent);
                    parents.Add(template.RightParent);
                    bindings = MergeBindings(template, bindings);
                }

                var values = new List<object>();
                foreach (object operand in template.Operands)
                {
                    if (operand is TemplateCell)
                    {
                        double? value = null;
                        var cell = (TemplateCell)operand;
                        // Every referenced cell needs a Name; the message names the template being
                        // evaluated, not the operand.
                        if (cell.Name == null)
                        {
                            throw new ArgumentException("Can't get value of template '" + template.Name + "'");
                        }
                        var kind = cell.TemplateKind;
                        switch (kind)
                        {
                            case ExpressionKind.Text:
                                // Null bindings come from a usable parent without Bindings or from
                                // a merge with no compatible path, and make the whole evaluation
                                // null.
                                if (bindings == null)
                                {
                                    return null;
                                }
                                value = TemplateEvaluator.GetTextValue(cell, parents, bindings);
                                break;
                            case ExpressionKind.DataField:
                                throw new InvalidOperationException("DataTableSource");
                            case ExpressionKind.Function:
                            case ExpressionKind.Expression:
                                {
                                    // Collects the cell's dependents in the scope of the parents;
                                    // when there are none, the cell itself is the only candidate.
                                    var dependents = new List<TemplateCell>();
                                    var list = new List<TemplateCell>(parents);
                                    RangeDependencies.UnionDependents(cell, list, dependents);
                                    if (dependents.Count == 0)
                                    {
                                        dependents.Add(cell);
                                    }
                                    // Takes the first candidate that IsDependentOf every parent;
                                    // with no parents the first candidate wins, and when none
                                    // matches value stays null and 0 is used.
                                    var index = 0;
                                    while (index < dependents.Count)
                                    {
                                        TemplateCell candidate = dependents[index];
                                        bool matches = true;
                                        foreach (TemplateCell parent in parents)
                                        {
                                            if (!RangeDependencies.IsDependentOf(candidate, parent))
                                            {
                                                matches = false;
                                                break;
                                            }
                                        }
                                        if (!matches)
                                        {
                                            index++;
                                        }
                                        else
                                        {
                                            // Evaluates the candidate only while its Value is null
                                            // and stores the result there; the cast below needs
                                            // that Value to be null or a boxed double.
                                            if (candidate.Value == null)
                                            {
                                                if (candidate.TemplateKind != ExpressionKind.Function)
                                                {
                                                    candidate.Value = TemplateEvaluator.Evaluate(candidate, binding);
                                                }
                                                else
                                                {
                                                    candidate.Value = TemplateFunctions.Evaluate(candidate, binding);
                                                }
                                            }
                                            value = (double?)candidate.Value;
                                            break;
                                        }
                                    }
                                    break;
                                }
                        }
                        // Operand kinds without a case, and lookups that found nothing, contribute
                        // 0 so the postfix list keeps its shape.
                        if (value.HasValue)
                        {
                            values.Add(value.Value);
                        }
                        else
                        {
                            values.Add(0d);
                        }
                    }
                    else
                    {
                        // Doubles and operator characters pass through unchanged for
                        // EvaluatePostfix.
                        values.Add(operand);
                    }
                }
                return TemplateEvaluator.EvaluatePostfix(values);
            }

        }

        private static double? GetTextValue(TemplateCell cell, List<TemplateCell> parents, BindingPathList bindings)
        {
            double? value = null;
            bool found = false;
            if (bindings.Count > 0)
            {
                var dependents = new List<TemplateCell>();
                var list = new List<TemplateCell>(parents);
                RangeDependencies.UnionDependents(cell, list, dependents);
                if (dependents.Count > 0)
                {
                    // found is set even if no dependent matches, so a null result here reaches the
                    // caller, which then uses 0.
                    found = true;
                    value = FindMatchingValue(bindings, value, dependents);
                }
                else
                {
                    TemplateEvaluator.FindByKey(cell, parents, ref value, ref found);
                }
            }
            if (!found)
            {
                value = new double?(Convert.ToDouble(cell.Value));
            }
            return value;
        }

        /// <summary>
        /// Checks direct parents first, then walks ancestors breadth first through their left and
        /// right parents. Key comparison is string equality, so a null Key matches the first cell
        /// whose Key is also null; there is no visited set, so an ancestor reachable by two routes
        /// is checked once per route.
        /// </summary>
        private static void FindByKey(TemplateCell cell, List<TemplateCell> parents, ref double? value, ref bool found)
        {
            foreach (TemplateCell parent in parents)
            {
                if (parent.Key == cell.Key)
                {
                    found = true;
                    value = new double?(Convert.ToDouble(parent.Value));
                    break;
                }
            }
            if (!found)
            {
                var queue = new Queue<TemplateCell>();
                foreach (TemplateCell parent in parents)
                {
                    TemplateEvaluator.EnqueueParents(queue, parent);
                }
                while (queue.Count > 0)
                {
                    TemplateCell current = queue.Dequeue();
                    if (current.Key == cell.Key)
                    {
                        found = true;
                        value = new double?(Convert.ToDouble(current.Value));
                        return;
                    }
                    TemplateEvaluator.EnqueueParents(queue, current);
                }
            }
        }

        private static void EnqueueParents(Queue<TemplateCell> queue, TemplateCell cell)
        {
            if (cell.LeftParent != null)
            {
                queue.Enqueue(cell.LeftParent);
            }
            if (cell.RightParent != null)
            {
                queue.Enqueue(cell.RightParent);
            }
        }

        /// <summary>
        /// A cell path matches a required path when every key they share has the same count; keys
        /// missing from the cell path don't count against it, and one matching required path is
        /// enough. Example: required [x:2] matches [x:2, y:1] and [y:1] but not [x:3].
        /// </summary>
        private static double? FindMatchingValue(BindingPathList bindings, double? value, List<TemplateCell> cells)
        {
            for (int i = 0; i < cells.Count; i++)
            {
                TemplateCell cell = cells[i];
                if (cell.Bindings != null)
                {
                    foreach (BindingPath cellPath in cell.Bindings)
                    {
                        bool matches = true;
                        foreach (BindingPath path in bindings)
                        {
                            matches = true;
                            foreach (KeyCountPair pair in path)
                            {
                                int? count = null;
                                foreach (KeyCountPair cellPair in cellPath)
                                {
                                    if (cellPair.Key == pair.Key)
                                    {
                                        count = new int?(cellPair.Count);
                                        break;
                                    }
                                }
                                if (count != null && count.Value != pair.Count)
                                {
                                    matches = false;
                                    break;
                                }
                            }
                            if (matches) break;
                        }
                        if (matches)
                        {
                            // A matched cell with a null Value leaves value null, so the scan goes
                            // on to the next cell.
                            value = ((cell.Value == null) ? null : new double?(Convert.ToDouble(cell.Value)));
                            break;
                        }
                    }
                    if (value != null)
                    {
                        break;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Pairs every right path with every left path, starting from the left path and adding
        /// right keys it lacks; a shared key with different counts drops the pair. Example: left
        /// [x:1] with right [x:1, y:2] gives [x:1, y:2], with right [x:2] gives nothing. Returns
        /// null when either side has no Bindings or no pair fits.
        /// </summary>
        private static BindingPathList MergeBindings(TemplateCell template, BindingPathList merged)
        {
            BindingPathList rightBindings = template.RightParent.Bindings;
            BindingPathList leftBindings = template.LeftParent.Bindings;
            if (rightBindings == null || leftBindings == null)
            {
                merged = null;
            }
            else
            {
                foreach (BindingPath rightPath in rightBindings)
                {
                    foreach (BindingPath leftPath in leftBindings)
                    {
                        bool compatible = true;
                        BindingPath combined = new BindingPath(leftPath);
                        foreach (KeyCountPair rightPair in rightPath)
                        {
                            int? count = null;
                            foreach (KeyCountPair combinedPair in combined)
                            {
                                if (combinedPair.Key == rightPair.Key)
                                {
                                    count = new int?(combinedPair.Count);
                                    break;
                                }
                            }
                            if (count == null)
                            {
                                combined.Add(new KeyCountPair(rightPair.Key, rightPair.Count));
                            }
                            else
                            {
                                if (count.Value != rightPair.Count)
                                {
                                    compatible = false;
                                    break;
                                }
                            }
                        }
                        if (compatible)
                        {
                            // merged is the empty list Evaluate passes in, so results accumulate
                            // into it.
                            merged.Add(combined);
                        }
                    }
                }
                if (merged.Count == 0)
                {
                    merged = null;
                }
            }
            return merged;
        }

        /// <summary>
        /// Example: [3, 4, 2, '*', '+'] pushes 3, 4 and 2, then 4 * 2 = 8, then 3 + 8 = 11. Any
        /// item that isn't a double is cast to char, so other types throw InvalidCastException.
        /// </summary>
        public static double? EvaluatePostfix(List<object> list)
        {
            Stack<double> stack = new Stack<double>();
            foreach (object obj in list)
            {
                if (obj is double)
                {
                    stack.Push((double)obj);
                }
                else
                {
                    if (stack.Count < 2)
                    {
                        throw new ArgumentException("Invalid template expression.");
                    }
                    // The right operand is on top, so "5 2 -" yields 5 - 2 = 3.
                    double right = stack.Pop();
                    double left = stack.Pop();
                    char op = (char)obj;
                    double? result = TemplateEvaluator.Apply(left, right, op);
                    if (result == null)
                    {
                        return null;
                    }
                    stack.Push(result.Value);
                }
            }
            // Only the top value is returned; values left below it are ignored, and an empty list
            // yields null.
            if (stack.Count > 0)
            {
                return new double?(stack.Pop());
            }
            return null;
        }

        /// <summary>
        /// An unknown operator leaves result null, which makes EvaluatePostfix return null;
        /// division by zero follows IEEE rules and yields infinity or NaN instead of throwing.
        /// </summary>
        private static double? Apply(double left, double right, char op)
        {
            double? result = null;
            switch (op)
            {
                case '+':
                    result = new double?(left + right);
                    break;
                case '-':
                    result = new double?(left - right);
                    break;
                case '*':
                    result = new double?(left * right);
                    break;
                case '/':
                    result = new double?(left / right);
                    break;
            }
            return result;
        }
    }
}
