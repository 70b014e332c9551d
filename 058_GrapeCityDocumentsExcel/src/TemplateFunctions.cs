/*
 * Computes aggregates for function template cells: sum, count, average, max, min, product, and
 * sample and population standard deviation and variance. Evaluate gathers values in one of two
 * ways. It walks the template tree, keeping nodes that descend from all of the cell's non-Root
 * parents and evaluating them on demand. Or it reads a data view through EvaluateFromSource after
 * RangeDataResolver has resolved the cell's bindings. Aggregate drops nulls and chooses the
 * function from the cell's Caption, and Evaluate stores the result in cell.Value.
 */
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal static class TemplateFunctions
    {
        public static double? Evaluate(GrapeCity.Documents.Excel.TemplateCell cell, GrapeCity.Documents.Excel.SheetBinding binding)
        {
            double? result = new double?(0);
            // Function and Expression templates are evaluated from the template tree. Any other
            // kind needs a Tag naming the data view to read.
            if (cell.Template.TemplateKind == GrapeCity.Documents.Excel.ExpressionKind.Function || cell.Template.TemplateKind == GrapeCity.Documents.Excel.ExpressionKind.Expression)
            {
                List<object> values = new List<object>();
                List<GrapeCity.Documents.Excel.TemplateCell> pending = new List<GrapeCity.Documents.Excel.TemplateCell>();
                pending.Add(cell.Template);
                List<GrapeCity.Documents.Excel.TemplateCell> parents = new List<GrapeCity.Documents.Excel.TemplateCell>();
                if (cell.LeftParent != null && cell.LeftParent.TemplateKind != GrapeCity.Documents.Excel.ExpressionKind.Root)
                {
                    parents.Add(cell.LeftParent);
                }
                if (cell.RightParent != null && cell.RightParent.TemplateKind != GrapeCity.Documents.Excel.ExpressionKind.Root)
                {
                    parents.Add(cell.RightParent);
                }
                // pending grows while it is walked, giving a breadth-first pass over the template
                // and all its Subnodes. Every node is expanded, even one that does not match.
                for (int index = 0; index < pending.Count; index++)
                {
                    GrapeCity.Documents.Excel.TemplateCell current = pending[index];
                    bool matches = true;
                    // A node counts only if it descends, through IsDependentOf, from each of the
                    // cell's non-Root parents. With no such parents, every node counts.
                    for (int position = parents.Count - 1; position >= 0; position--)
                    {
                        GrapeCity.Documents.Excel.TemplateCell parent = parents[position];
                        if (!RangeDependencies.IsDependentOf(current, parent)) { matches = false; break; }
                    }
                    if (matches)
                    {
                        // Values are worked out once and kept on the node, and nested function
                        // nodes recurse into Evaluate. A node whose value comes out null is worked
                        // out again on each visit.
                        if (current.Value == null)
                        {
                            if (current.TemplateKind == GrapeCity.Documents.Excel.ExpressionKind.Function)
                            {
                                current.Value = TemplateFunctions.Evaluate(current, binding);
                            }
                            else
                            {
                                current.Value = TemplateEvaluator.Evaluate(current, binding);
                            }
                        }
                        values.Add(current.Value);
                    }

                    if (current.Subnodes != null)
                    {
                        pending.AddRange(current.Subnodes);
                    }
                }
                result = TemplateFunctions.Aggregate(cell.Caption, values);
            }
            else
            {
                if (cell.Template.Tag == null)
                {
                    throw new ArgumentException("Invalid function target of template: " + cell.Name);
                }
                GrapeCity.Documents.Excel.DataBinder source = binding.GetView(cell.Template.Tag);
                result = TemplateFunctions.EvaluateFromSource(cell, source);
            }

            // The result, null included, replaces cell.Value, which the walk above reads when this
            // cell is nested in another function.
            cell.Value = result;

            return result;
        }

        /// <summary>
        /// Null Bindings after resolution mean the merge found only conflicts. The result is then
        /// null, which differs from an aggregate over no values, such as a count of 0 when the node
        /// is null.
        /// </summary>
        private static double? EvaluateFromSource(GrapeCity.Documents.Excel.TemplateCell cell, GrapeCity.Documents.Excel.DataBinder source)
        {
            RangeDataResolver.ResolveData(cell);
            if (cell.Bindings == null)
            {
                return null;
            }
            GrapeCity.Documents.Excel.TemplateNode node = source.GetNode(cell.Template.Key, cell.Bindings);
            List<object> values = new List<object>();
            if (node != null)
            {
                for (int index = 0; index < node.Count; index++)
                {
                    GrapeCity.Documents.Excel.TemplateNode item = node[index];
                    // A null item, or an item that is a collection, is added as the node itself;
                    // Aggregate then drops the null ones.
                    if (item != null && !item.IsCollection)
                    {
                        values.Add(item.Value);
                    }
                    else
                    {
                        values.Add(item);
                    }
                }
            }
            return TemplateFunctions.Aggregate(cell.Caption, values);
        }

        /// <summary>
        /// Nulls are removed first, so count counts non-null values only and average divides by
        /// that number. Names are matched case-insensitively, and an unknown name returns 0.
        /// Example: values 2, null, 4 give sum 6, count 2 and average 3.
        /// </summary>
        public static double? Aggregate(string function, System.Collections.Generic.List<object> values)
        {
            double? result = new double?(0);
            List<object> nonNullValues = new List<object>();
            foreach (object value in values)
            {
                if (value != null) {
                    nonNullValues.Add(value);
                }
            }
            values = nonNullValues;
            // A null function name throws here.
            function = function.ToLowerInvariant();
            if ("sum".Equals(function))
            {
                result = TemplateFunctions.Sum(values);
            }
            else if ("count".Equals(function))
            {
                result = new double?(values.Count);
            }
            else if ("average".Equals(function))
            {
                result = TemplateFunctions.Average(values);
            }
            else if ("max".Equals(function))
            {
                result = new double?(double.MinValue);
                foreach (object item in values)
                {
                    double number = Convert.ToDouble(item);
                    double? current = result;
                    if ((number > current.GetValueOrDefault()) && current.HasValue)
                    {
                        result = new double?(number);
                    }
                }
            }
            else if ("min".Equals(function))
            {
                result = new double?(double.MaxValue);
                foreach (object item in values)
                {
                    double number = Convert.ToDouble(item);
                    double? current = result;
                    if ((number < current.GetValueOrDefault()) && current.HasValue)
                    {
                        result = new double?(number);
                    }
                }
            }
            else if ("product".Equals(function))
            {
                // Over no values the result stays 0; otherwise the first value seeds the product.
                // Example: 2, 3, 4 give 24.
                for (int index = 0; index < values.Count; index++)
                {
                    double number = Convert.ToDouble(values[index]);
                    if (index == 0)
                    {
                        result = new double?(number);
                    }
                    else
                    {
                        double? current = result;
                        double factor = number;
                        double? product;
                        double? multiplied;
                        if (current.HasValue)
                        {
                            multiplied = new double?(current.GetValueOrDefault() * factor);
                            product = multiplied;
                        }
                        else
                        {
                            product = null;
                        }
                        result = product;
                    }
                }
            }
            else if ("stddev".Equals(function))
            {
                result = TemplateFunctions.StdDev(values);
            }
            else if ("stddevp".Equals(function))
            {
                result = TemplateFunctions.StdDevP(values);
            }
            else if ("var".Equals(function))
            {
                result = TemplateFunctions.Var(values);
            }
            else if ("varp".Equals(function))
            {
                result = TemplateFunctions.VarP(values);
            }
            return result;
        }

        /// <summary>
        /// Returns null for no values, so an empty sum is null while an empty count is 0.
        /// </summary>
        private static double? Sum(List<object> values)
        {
            if (values == null || values.Count == 0)
            {
                return null;
            }
            double result = 0.0;
            foreach (object o in values)
            {
                if (o != null)
                {
                    result += System.Convert.ToDouble(o);
                }
            }
            return result;
        }

        private static double? Average(List<object> values)
        {
            if (values == null || values.Count == 0)
            {
                return null;
            }
            double? sum = Sum(values);
            double total = values.Count;
            if (!sum.HasValue)
            {
                return null;
            }
            return sum.GetValueOrDefault() / total;
        }

        /// <summary>
        /// A single value gives NaN because the sample formula divides by n - 1. Two or more values
        /// give the square root of Var.
        /// </summary>
        private static double? StdDev(List<object> values)
        {
            if (values == null || values.Count == 0)
            {
                return null;
            }
            if (values.Count == 1)
            {
                return new double?(double.NaN);
            }
            double? variance = Var(values);
            return Math.Sqrt(variance.Value);
        }

        private static double? StdDevP(List<object> values)
        {
            if (values == null || values.Count == 0)
            {
                return null;
            }
            double? var = VarP(values);
            return Math.Sqrt(var.Value);
        }

        /// <summary>
        /// Sample variance derived from the population variance as VarP * n / (n - 1). Example: 2
        /// and 4 give VarP 1 and factor 2, so the result is 2.
        /// </summary>
        private static double? Var(List<object> values)
        {
            if (values == null || values.Count == 0)
            {
                return null;
            }
            if (values.Count == 1)
            {
                return new double?(double.NaN);
            }
            double? variance = VarP(values);
            double factor = values.Count * 1.0 / (values.Count - 1);
            if (!variance.HasValue)
            {
                return null;
            }
            return variance.GetValueOrDefault() * factor;
        }

        /// <summary>
        /// Mean of the squared deviations from Average. Example: 1, 2, 3 give (1 + 0 + 1) / 3,
        /// about 0.667.
        /// </summary>
        private static double? VarP(List<object> values)
        {
            if (values == null || values.Count == 0)
            {
                return null;
            }
            double? avg = Average(values);
            double targetAvg = avg.Value;
            double result = 0.0;
            foreach (object o in values)
            {
                double val = System.Convert.ToDouble(o);
                result += Math.Pow(val - targetAvg, 2.0);
            }
            return result / values.Count;
        }
    }
}
