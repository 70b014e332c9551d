/*
 * Implements the named calculation functions that template conditions call; each is an IFunction
 * whose Evaluate receives a ConditionContext and a list of ICellResolver arguments. The arithmetic
 * and concatenation functions resolve two arguments to item lists and combine them position by
 * position. The aggregate functions (sum, average, maximum, minimum, product, and sample or
 * population variance and standard deviation) flatten their arguments into numbers through the
 * shared CollectNumbers helper, which stops at the first error value. The page functions resolve a
 * path to a report node, find the template node that matches the current scope, and read a page
 * number or count from the paginator's linked cells. Results are plain objects: a double, an int,
 * a string, a CalcError, a list of IItem, or null when there is nothing to report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Template;

namespace GrapeCity.Documents.Excel.Template
{
    /// <summary>
    /// Base for every function here; it fixes the upper-cased name and holds the number-gathering
    /// and averaging helpers that the aggregate subclasses share.
    /// </summary>
    internal abstract class CalcFunctionBase : IFunction
    {
        public string Name { get => name; private set => name = value; }

        private string name;

        public abstract object Evaluate(ConditionContext context, IList<ICellResolver> args);

        /// <summary>
        /// The name is upper-cased whatever casing a subclass passes, so "StdDevp" is stored as
        /// "STDDEVP" and "Average" as "AVERAGE".
        /// </summary>
        public CalcFunctionBase(string name)
        {
            Name = name.ToUpper();
        }
        /// <summary>
        /// Flattens all arguments in order into a list of doubles. Null resolvers, null resolved
        /// lists and null items are skipped, and values that are neither double nor CalcError
        /// (text, for instance) are ignored. The first CalcError is reported through error, and the
        /// numbers gathered up to that point are returned at once. Example: arguments resolving to
        /// [1, "x", 2] and [CalcError.Div0, 5] give error Div0 and the list [1, 2].
        /// </summary>
        protected List<double> CollectNumbers(ConditionContext context, IList<ICellResolver> args, out CalcError error)
        {
            error = CalcError.None;
            var result = new List<double>();
            foreach (var item in args)
            {
                if (item != null)
                {
                    var values = item.ResolveCells(context);
                    if (values != null)
                    {
                        foreach (var value in values)
                        {
                            if (value != null)
                            {
                                switch (value.Value)
                                {
                                    case CalcError calcError:
                                        error = calcError;
                                        return result;
                                    case double number:
                                        result.Add(number);
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Arithmetic mean, computed as the sum divided by Count; an empty list would give 0/0, so
        /// every caller here returns before reaching this with no values. Example: [2, 4, 6] sums
        /// to 12, and 12 / 3 = 4.
        /// </summary>
        protected double ComputeAverage(IList<double> values)
        {
            double result = 0;
            foreach (var item in values)
                result += item;

            return result / values.Count;
        }
    }

    /// <summary>
    /// Adds two arguments element by element; a missing left argument makes it return the right
    /// argument's cells unchanged.
    /// </summary>
    internal class AddFunction : CalcFunctionBase
    {
        public AddFunction() : base("ADD")
        {
        }

        /// <summary>
        /// Reads args[0] and args[1] by index, so the list must hold at least two entries.
        /// </summary>
        public override object Evaluate(ConditionContext context, IList<ICellResolver> args)
        {
            var left = args[0];
            var right = args[1];

            // With no left operand, the right operand's resolved items are passed through as they
            // are, with no arithmetic.
            if (left == null)
                return right.ResolveCells(context);

            var reArray = left.ResolveCells(context);
            var reArray1 = right.ResolveCells(context);

            // If either side fails to resolve, the result is an empty list rather than an error.
            if (reArray == null || reArray1 == null)
                return new List<IItem>();

            var result = new List<IItem>();
            // Positions present in both lists are combined, and each extra position in the longer
            // list becomes NA. Example: [1, 2, 3] + [10, 20] gives [11, 22, NA].
            int minCount = Math.Min(reArray.Count, reArray1.Count);
            int maxCount = Math.Max(reArray.Count, reArray1.Count);
            for (int index = 0; index < minCount; index++)
            {
                var value = Combine(reArray[index]?.Value, reArray1[index]?.Value);
                result.Add(new ResultItem(value));
            }

            for (int index = 0; index < maxCount - minCount; index++)
            {
                result.Add(new ResultItem(CalcError.NA));
            }

            return result;
        }

        /// <summary>
        /// A null operand counts as 0.0. Only two doubles produce a number; any other pairing,
        /// including an operand that is already a CalcError, yields CalcError.Value rather than
        /// passing the original error on.
        /// </summary>
        private object Combine(object left, object right)
        {
            if (left == null)
                left = 0.0;
            if (right == null)
                right = 0.0;
            if (left is double)
            {
                var leftNumber = (double)left;
                if (right is double)
                {
                    var rightNumber = (double)right;
                    return leftNumber + rightNumber;
                }
            }

            return CalcError.Value;
        }
    }

    internal class SubtractFunction : CalcFunctionBase
    {
        public SubtractFunction() : base("SUB")
        {
        }

        /// <summary>
        /// Same pairing and NA padding as AddFunction, but both resolvers are dereferenced
        /// directly, so neither may be null.
        /// </summary>
        public override object Evaluate(ConditionContext context, IList<ICellResolver> args)
        {
            var left = args[0];
            var right = args[1];

            var reArray = left.ResolveCells(context);
            var reArray1 = right.ResolveCells(context);

            if (reArray == null || reArray1 == null)
                return new List<IItem>();

            var result = new List<IItem>();
            int minCount = Math.Min(reArray.Count, reArray1.Count);
            int maxCount = Math.Max(reArray.Count, reArray1.Count);
            for (int index = 0; index < minCount; index++)
            {
                var value = Combine(reArray[index]?.Value, reArray1[index]?.Value);
                result.Add(new ResultItem(value));
            }

            for (int index = 0; index < maxCount - minCount; index++)
            {
                result.Add(new ResultItem(CalcError.NA));
            }

            return result;
        }

        /// <summary>
        /// Null counts as 0.0, so 5 - null gives 5; a non-double operand gives CalcError.Value.
        /// </summary>
        private object Combine(object left, object right)
        {
            if (left == null)
                left = 0.0;
            if (right == null)
                right = 0.0;
            if (left is double)
            {
                var leftNumber = (double)left;
                if (right is double)
                {
                    var rightNumber = (double)right;
                    return leftNumber - rightNumber;
                }
            }

            return CalcError.Value;
        }
    }

    internal class MultiplyFunction : CalcFunctionBase
    {
        public MultiplyFunction() : base("MUL")
        {
        }

        /// <summary>
        /// Element-wise product, paired and padded with NA as in AddFunction; both resolvers must
        /// be non-null.
        /// </summary>
        public override object Evaluate(ConditionContext context, IList<ICellResolver> args)
        {
            var left = args[0];
            var right = args[1];

            var reArray = left.ResolveCells(context);
            var reArray1 = right.ResolveCells(context);

            if (reArray == null || reArray1 == null)
                return new List<IItem>();

            var result = new List<IItem>();
            int minCount = Math.Min(reArray.Count, reArray1.Count);
            int maxCount = Math.Max(reArray.Count, reArray1.Count);
            for (int index = 0; index < minCount; index++)
            {
                var value = Combine(reArray[index]?.Value, reArray1[index]?.Value);
                result.Add(new ResultItem(value));
            }

            for (int index = 0; index < maxCount - minCount; index++)
            {
                result.Add(new ResultItem(CalcError.NA));
            }

            return result;
        }

        /// <summary>
        /// Because a null operand becomes 0.0, a missing value on either side makes that position
        /// 0.
        /// </summary>
        private object Combine(object left, object right)
        {
            if (left == null)
                left = 0.0;
            if (right == null)
                right = 0.0;
            if (left is double)
            {
                var leftNumber = (double)left;
                if (right is double)
                {
                    var rightNumber = (double)right;
                    return leftNumber * rightNumber;
                }
            }

            return CalcError.Value;
        }
    }

    internal class DivideFunction : CalcFunctionBase
    {
        public DivideFunction() : base("DIV")
        {
        }

        /// <summary>
        /// Element-wise quotient, paired and padded with NA as in AddFunction; both resolvers must
        /// be non-null.
        /// </summary>
        public override object Evaluate(ConditionContext context, IList<ICellResolver> args)
        {
            var left = args[0];
            var right = args[1];

            var reArray = left.ResolveCells(context);
            var reArray1 = right.ResolveCells(context);

            if (reArray == null || reArray1 == null)
                return new List<IItem>();

            var result = new List<IItem>();
            int minCount = Math.Min(reArray.Count, reArray1.Count);
            int maxCount = Math.Max(reArray.Count, reArray1.Count);
            for (int index = 0; index < minCount; index++)
            {
                var value = Combine(reArray[index]?.Value, reArray1[index]?.Value);
                result.Add(new ResultItem(value));
            }

            for (int index = 0; index < maxCount - minCount; index++)
            {
                result.Add(new ResultItem(CalcError.NA));
            }

            return result;
        }

        /// <summary>
        /// A null divisor becomes 0.0, so 1 / null produces infinity and returns CalcError.Div0.
        /// </summary>
        private object Combine(object left, object right)
        {
            if (left == null)
                left = 0.0;
            if (right == null)
                right = 0.0;
            if (left is double)
            {
                var leftNumber = (double)left;
                if (right is double)
                {
                    var rightNumber = (double)right;
                    var quotient = leftNumber / rightNumber;
                    // IsInfinity catches both signs, so -4 / 0 also maps to Div0. A quotient that
                    // overflows double range becomes infinity too and is reported the same way.
                    if (double.IsInfinity(quotient))
                        return CalcError.Div0;
                    return quotient;
                }
            }

            return CalcError.Value;
        }
    }

    internal class SumFunction : CalcFunctionBase
    {
        public SumFunction() : base("SUM")
        {
        }
        /// <summary>
        /// Returns the first collected error if there is one, null when no numeric value was found
        /// (for example, only text cells), and otherwise the total.
        /// </summary>
        public override object Evaluate(ConditionContext context, IList<ICellResolver> args)
        {
            CalcError error = CalcError.None;
            if (this.CollectNumbers(context, args, out error) is List<double> reArray)
            {
                if (error != CalcError.None)
                    return error;

                if (reArray.Count == 0)
                    return null;

                double result = 0;
                foreach (var item in reArray)
                    result += item;
                return result;
            }

            return error;
        }
    }

    internal class AverageFunction : CalcFunctionBase
    {
        public AverageFunction() : base("Average")
        {
        }
        /// <summary>
        /// Returns the first collected error if there is one, null when no numbers were found, and
        /// otherwise the mean; the empty check keeps ComputeAverage from dividing by zero.
        /// </summary>
        public override object Evaluate(ConditionContext context, IList<ICellResolver> args)
        {
            CalcError error = CalcError.None;
            if (this.CollectNumbers(context, args, out error) is List<double> reArray)
            {
                if (error != CalcError.None)
                    return error;

                if (reArray.Count == 0)
                    return null;

                return this.ComputeAverage(reArray);
            }

            return error;
        }
    }

    internal class CountFunction : CalcFunctionBase
    {
        public CountFunction() : base("COUNT")
        {
        }

        /// <summary>
        /// Counts every non-null value of any type, so text and CalcError values are counted along
        /// with numbers. No error is ever returned, and with no values the result is 0.
        /// </summary>
        public override object Evaluate(ConditionContext context, IList<ICellResolver> args)
        {
            int result = 0;
            foreach (var item in args)
            {
                if (item != null)
                {
                    var values = item.ResolveCells(context);
                    if (values != null)
                    {
                        foreach (var value in values)
                        {
                            if (value != null && value.Value != null)
                                result++;
                        }
                    }
                }
            }

            return result;
        }
    }

    internal class MaxFunction : CalcFunctionBase
    {
        public MaxFunction() : base("MAX")
        {
        }

        /// <summary>
        /// Returns the error or null in the same way as SumFunction, and otherwise the largest
        /// collected number.
        /// </summary>
        public override object Evaluate(ConditionContext context, IList<ICellResolver> args)
        {
            CalcError error = CalcError.None;
            if (this.CollectNumbers(context, args, out error) is List<double> reArray)
            {
                if (error != CalcError.None)
                    return error;

                if (reArray.Count == 0)
                    return null;

                // The seed is the smallest finite double. The list is known to be non-empty here,
                // so the seed is replaced as soon as an element compares greater.
                double result = double.MinValue;
                foreach (var item in reArray)
                {
                    if (result < item)
                        result = item;
                }
                return result;
            }

            return error;
        }
    }

    internal class MinFunction : CalcFunctionBase
    {
        public MinFunction() : base("MIN")
        {
        }

        /// <summary>
        /// Returns the error or null in the same way as SumFunction, and otherwise the smallest
        /// collected number.
        /// </summary>
        public override object Evaluate(ConditionContext context, IList<ICellResolver> args)
        {
            CalcError error = CalcError.None;
            if (this.CollectNumbers(context, args, out error) is List<double> reArray)
            {
                if (error != CalcError.None)
                    return error;

                if (reArray.Count == 0)
                    return null;

                double result = double.MaxValue;
                foreach (var item in reArray)
                {
                    if (result > item)
                        result = item;
                }
                return result;
            }

            return error;
        }
    }

    internal class ProductFunction : CalcFunctionBase
    {
        public ProductFunction() : base("Product")
        {
        }
        public override object Evaluate(ConditionContext context, IList<ICellResolver> args)
        {
            CalcError error = CalcError.None;
            if (this.CollectNumbers(context, args, out error) is List<double> reArray)
            {
                if (error != CalcError.None)
                    return error;

                if (reArray.Count == 0)
                    return null;

                // The running product starts from the first element instead of 1, so [2, 3, 4]
                // gives 2 * 3 * 4 = 24.
                double result = reArray[0];
                for (int index = 1; index < reArray.Count; index++)
                {
                    result *= reArray[index];
                }

                return result;
            }

            return error;
        }
    }

    internal class VarianceFunction : CalcFunctionBase
    {
        public VarianceFunction() : base("VAR")
        {
        }
        /// <summary>
        /// Sample variance: squared deviations from the mean, divided by n - 1.
        /// </summary>
        public override object Evaluate(ConditionContext context, IList<ICellResolver> args)
        {
            CalcError error = CalcError.None;
            if (this.CollectNumbers(context, args, out error) is List<double> reArray)
            {
                if (error != CalcError.None)
                    return error;

                if (reArray.Count == 0)
                    return null;

                // With a single value, n - 1 would be zero, so Div0 is returned instead.
                if (reArray.Count <= 1)
                    return CalcError.Div0;

                var mean = this.ComputeAverage(reArray);
                double result = 0;
                foreach (var item in reArray)
                {
                    var deviation = item - mean;
                    result += deviation * deviation;
                }

                // Example: for [2, 4, 6] the mean is 4, the squared deviations are 4 + 0 + 4 = 8,
                // and 8 / 2 = 4.
                return result / (reArray.Count - 1);
            }

            return error;
        }
    }

    internal class StdDevFunction : CalcFunctionBase
    {
        public StdDevFunction() : base("StdDev")
        {
        }
        /// <summary>
        /// Delegates to a fresh VarianceFunction and takes the square root only of a double result,
        /// so [2, 4, 6] gives sqrt(4) = 2. Null and CalcError results pass through unchanged.
        /// </summary>
        public override object Evaluate(ConditionContext context, IList<ICellResolver> args)
        {
            var result = new VarianceFunction().Evaluate(context, args);

            if (result is double variance)
                return Math.Sqrt(variance);

            return result;
        }
    }

    internal class PopulationVarianceFunction : CalcFunctionBase
    {
        public PopulationVarianceFunction() : base("VARP")
        {
        }

        /// <summary>
        /// Population variance divides by n, so one value gives 0 rather than an error. For [2, 4,
        /// 6] the result is 8 / 3, about 2.667.
        /// </summary>
        public override object Evaluate(ConditionContext context, IList<ICellResolver> args)
        {
            CalcError error = CalcError.None;
            if (this.CollectNumbers(context, args, out error) is List<double> reArray)
            {
                if (error != CalcError.None)
                    return error;

                if (reArray.Count == 0)
                    return null;

                var mean = this.ComputeAverage(reArray);
                double result = 0;
                foreach (var item in reArray)
                {
                    var deviation = item - mean;
                    result += deviation * deviation;
                }

                return result / reArray.Count;
            }

            return error;
        }
    }

    internal class PopulationStdDevFunction : CalcFunctionBase
    {
        public PopulationStdDevFunction() : base("StdDevp")
        {
        }
        /// <summary>
        /// Square root of PopulationVarianceFunction's result; null or CalcError results pass
        /// through unchanged.
        /// </summary>
        public override object Evaluate(ConditionContext context, IList<ICellResolver> args)
        {
            var result = new PopulationVarianceFunction().Evaluate(context, args);

            if (result is double variance)
                return Math.Sqrt(variance);

            return result;
        }
     }

    internal class ConcatFunction : CalcFunctionBase
    {
        public ConcatFunction() : base("Concat")
        {
        }
        /// <summary>
        /// Joins two arguments as text element by element, using the same null-left shortcut,
        /// empty-list result and NA padding as AddFunction.
        /// </summary>
        public override object Evaluate(ConditionContext context, IList<ICellResolver> args)
        {
            var left = args[0];
            var right = args[1];

            if (left == null)
                return right.ResolveCells(context);

            var reArray = left.ResolveCells(context);
            var reArray1 = right.ResolveCells(context);

            if (reArray == null || reArray1 == null)
                return new List<IItem>();

            var result = new List<IItem>();
            int minCount = Math.Min(reArray.Count, reArray1.Count);
            int maxCount = Math.Max(reArray.Count, reArray1.Count);
            for (int index = 0; index < minCount; index++)
            {
                var value = Combine(reArray[index]?.Value, reArray1[index]?.Value);
                result.Add(new ResultItem(value));
            }

            for (int index = 0; index < maxCount - minCount; index++)
            {
                result.Add(new ResultItem(CalcError.NA));
            }

            return result;
        }
        /// <summary>
        /// Null becomes an empty string and any other value uses its ToString, so 3.0 and "x" give
        /// "3x". A CalcError operand is joined as text rather than returned as an error.
        /// </summary>
        private object Combine(object left, object right)
        {
            var leftText = string.Empty;
            var rightText = string.Empty;

            if (left != null)
                leftText = left.ToString();
            if (right != null)
                rightText = right.ToString();

            return leftText + rightText;
        }
    }

    internal class PageNumberFunction : CalcFunctionBase
    {
        public PageNumberFunction() : base("PageNumber")
        {
        }
        /// <summary>
        /// With no arguments, returns the 1-based position of the current column in
        /// context.Columns; with one path argument, returns the page of the node the path leads to;
        /// with more than one argument, returns null.
        /// </summary>
        public override object Evaluate(ConditionContext context, IList<ICellResolver> args)
        {
            if (args.Count > 1)
                return null;

            if (args.Count == 0)
                return context.Columns.IndexOf(context.Column) + 1;

            if (args.Count == 1)
            {
                // The single argument is cast to PathSource, so any other resolver type throws
                // InvalidCastException.
                var path = (PathSource)args[0];
                if (path == null)
                    return null;

                var target = this.ResolveTarget(context, path);

                TemplateNode2 node = null;

                // Inside a section, a breadth-first walk from the root returns Index + 1 of the
                // first template node whose Changes is the target. If no node matches, the
                // linked-cell lookup below is tried with the node found for the current scope.
                var section = context.Column as TemplateSection;
                if (section != null)
                {
                    node = this.FindNode(section.RootNode, context.Scope);

                    var queue = new Queue<TemplateNode>();
                    queue.Enqueue(section.RootNode);
                    while (queue.Count > 0)
                    {
                        var current = queue.Dequeue();
                        if (current.Changes == target)
                            return current.Index + 1;

                        foreach (var item in current.Children)
                            queue.Enqueue(item);
                    }
                }
                else
                {
                    var builder = context.Column as SheetTemplateBuilder;
                    if (builder != null)
                    {
                        node = this.FindNode(builder.RootNode, context.Scope);
                    }
                }

                if (node != null)
                {
                    // The first linked cell's sectionVersion is 0-based, so 1 is added to give a
                    // page number.
                    var linked = ReportPaginator.GetLinkedCells(node, target);
                    if (linked.Count > 0)
                        return linked[0].sectionVersion + 1;
                }
            }

            return null;
        }
        /// <summary>
        /// Each path in path.Paths is tried in turn, starting again from context.Scope, and the
        /// first one that ends on a non-null node wins. Left moves to Parent, Top moves to
        /// NextSibling, any other direction climbs through Parent (or NextSibling when there is no
        /// parent) until a workbook-level node is reached, and a NodeStep jumps straight to its
        /// node. Null is returned when every path ends on null.
        /// </summary>
        private ReportNode ResolveTarget(ConditionContext context, PathSource path)
        {
            ReportNode result = context.Scope;
            foreach (var item in path.Paths)
            {
                result = context.Scope;
                for (int index = 0; index < item.Count; index++)
                {
                    var step = item[index] as DirectionStep;
                    if (step != null)
                    {
                        if (step.Direction == TraversalOrder.Left)
                        {
                            result = result.Parent;
                        }
                        else if (step.Direction == TraversalOrder.Top)
                        {
                            result = result.NextSibling;
                        }
                        else
                        {
                            while (!result.IsWorkbookLevel)
                            {
                                if (result.Parent != null)
                                {
                                    result = result.Parent;
                                }
                                else
                                {
                                    result = result.NextSibling;
                                }
                            }
                        }
                    }
                    else
                    {
                        result = ((NodeStep)item[index]).Node;
                    }
                }

                if (result != null)
                    return result;
            }

            return null;
        }
        /// <summary>
        /// Depth-first, pre-order search for the node whose Changes starts at the same row and
        /// column as scope. A TemplateNode2 match is returned itself, a TemplateNode match yields
        /// its Context, and any tracker that is not a TemplateNode2 is cast to TemplateNode.
        /// </summary>
        private TemplateNode2 FindNode(IChangeTracker tracker, ReportNode scope)
        {
            var node2 = tracker as TemplateNode2;
            if (node2 != null)
            {
                if (node2.Changes.StartRow == scope.StartRow && node2.Changes.StartColumn == scope.StartColumn)
                    return node2;

                foreach (var item in node2.ChildNodes)
                {
                    var found = this.FindNode(item, scope);
                    if (found != null)
                        return found;
                }
            }
            else
            {
                var node = (TemplateNode)tracker;
                if (node.Changes.StartRow == scope.StartRow && node.Changes.StartColumn == scope.StartColumn)
                    return node.Context;

                foreach (var item in node.Children)
                {
                    var found = this.FindNode(item, scope);
                    if (found != null)
                        return found;
                }
            }

            return null;
        }
    }

    internal class PageCountFunction : CalcFunctionBase
    {
        public PageCountFunction() : base("PageCount")
        {
        }
        /// <summary>
        /// With no arguments, or when the path resolves to no node, the result is the number of
        /// entries in context.Columns; more than one argument gives null.
        /// </summary>
        public override object Evaluate(ConditionContext context, IList<ICellResolver> args)
        {
            if (args.Count > 1)
                return null;

            if (args.Count == 0)
                return context.Columns.Count;

            if (args.Count == 1)
            {
                var path = (PathSource)args[0];
                if (path == null)
                    return null;

                var target = this.ResolveTarget(context, path);

                if (target == null)
                    return context.Columns.Count;

                TemplateNode2 node = null;

                var section = context.Column as TemplateSection;
                if (section != null)
                {
                    node = this.FindNode(section.RootNode, context.Scope);
                }
                else
                {
                    var builder = context.Column as SheetTemplateBuilder;
                    if (builder != null)
                    {
                        node = this.FindNode(builder.RootNode, context.Scope);
                    }
                }

                if (node != null)
                {
                    var linked = ReportPaginator.GetLinkedCells(node, target);
                    if (linked.Count > 0)
                        // The counts the last-page tests use: NodeCounter in a section (TemplateSection),
                        // Index on a sheet (SheetTemplateBuilder).
                        return context.Column is TemplateSection ? linked[0].Section.NodeCounter : linked[0].Section.Index;
                }
            }

            return null;
        }
        /// <summary>
        /// Walks path.Paths in the same way as PageNumberFunction.ResolveTarget; the first path
        /// that ends on a non-null node decides the result.
        /// </summary>
        private ReportNode ResolveTarget(ConditionContext context, PathSource path)
        {
            ReportNode result = context.Scope;
            foreach (var item in path.Paths)
            {
                result = context.Scope;
                for (int index = 0; index < item.Count; index++)
                {
                    var step = item[index] as DirectionStep;
                    if (step != null)
                    {
                        if (step.Direction == TraversalOrder.Left)
                        {
                            result = result.Parent;
                        }
                        else if (step.Direction == TraversalOrder.Top)
                        {
                            result = result.NextSibling;
                        }
                        else
                        {
                            while (!result.IsWorkbookLevel)
                            {
                                if (result.Parent != null)
                                {
                                    result = result.Parent;
                                }
                                else
                                {
                                    result = result.NextSibling;
                                }
                            }
                        }
                    }
                    else
                    {
                        result = ((NodeStep)item[index]).Node;
                    }
                }

                if (result != null)
                    return result;
            }

            return null;
        }
        /// <summary>
        /// Same depth-first match on start row and column as PageNumberFunction.FindNode.
        /// </summary>
        private TemplateNode2 FindNode(IChangeTracker tracker, ReportNode scope)
        {
            var node2 = tracker as TemplateNode2;
            if (node2 != null)
            {
                if (node2.Changes.StartRow == scope.StartRow && node2.Changes.StartColumn == scope.StartColumn)
                    return node2;

                foreach (var item in node2.ChildNodes)
                {
                    var found = this.FindNode(item, scope);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            else
            {
                var node = (TemplateNode)tracker;
                if (node.Changes.StartRow == scope.StartRow && node.Changes.StartColumn == scope.StartColumn)
                    return node.Context;

                foreach (var item in node.Children)
                {
                    var found = this.FindNode(item, scope);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }

            return null;
        }
    }
}
