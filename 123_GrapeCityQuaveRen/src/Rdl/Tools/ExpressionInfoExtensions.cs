using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Rdl.Tools
{
    /// <summary>
    /// Various extensions to <see cref="ExpressionInfo"/> types.
    /// </summary>
    public static class ExpressionInfoExtensions
    {
        private class ExpressionReferenceType
        {
            public const string ReportItems = "ReportItems";
            public const string DataSets = "DataSets";
            public const string DataSources = "DataSources";
            public const string Fields = "Fields";
            public const string Parameters = "Parameters";
        }

        private const string DocumentMapId = "DocumentMap";
        /// <summary>
        /// These page-level Globals make an expression depend on pagination. IsPageLevelExpression
        /// checks against this list.
        /// </summary>
        private static readonly string[] PageProperties = new[]
            {"PageNumber", "PageNumberInSection", "TotalPages", "TotalPagesInSection", "CumulativePageNumber", "CumulativeTotalPages"};
        /// <summary>
        /// These are the functions whose value changes from row to row. Matching against this set
        /// ignores the case of the method name.
        /// </summary>
        private static readonly HashSet<string> DataTimeFunctions = new HashSet<string>(new[]
            {"CountRows", "RowNumber", "GroupIndex", "RunningValue", "Level"}, StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// This set is public and mutable; callers that add names change what ContainsAggregates
        /// and the AggregateIf argument check accept.
        /// </summary>
        public static HashSet<string> Aggregates = new HashSet<string>
        { "Sum","Avg","Max","Min","Count","CountDistinct","CountRows","StDev","StDevP","Var","VarP",
            "First","Last","Aggregate","Median","Mode","DistinctSum", "AggregateIf", "ToArray"};

        /// <summary>
        /// Tests if the given expression contains aggregates.
        /// </summary>
        /// <param name="e">The expression to test.</param>
        /// <returns>true if any aggregates in the expression.</returns>
        public static bool ContainsAggregates(this ExpressionInfo e)
        {
            return GetAggregates(e).Any();
        }

        /// <summary>
        /// Tests checks if the expression contains aggregates with scope modifiers
        /// Example: RunningValue(Code.ConvertToBytes(Fields!rasterField.Value), Sum, Nothing)
        /// </summary>
        /// <param name="expressionInfo">The expression to test</param>
        /// <returns>true if scoped aggregates found in the expression</returns>
        public static bool ContainsAggregatesWithScope(this ExpressionInfo expressionInfo)
        {
            return GetAggregates(expressionInfo).Any(t => t.IsScopeSpecified);
        }

        /// <summary>
        /// Returns all the referenced fields from the given expression (Fields!NAME.Value).
        /// </summary>
        /// <param name="expression">An expression.</param>
        /// <returns>Unique hashset of all referenced fields</returns>
        public static string[] GetReferencedFields(this ExpressionInfo expression)
        {
            return GetExpressionReferences(expression, ExpressionReferenceType.Fields);
        }

        /// <summary>
        /// Returns true if the expression references field.
        /// </summary>
        /// <param name="expression">An expression.</param>
        /// <returns></returns>
        public static bool ReferencesFields(this ExpressionInfo expression)
        {
            return GetExpressionReferences(expression, ExpressionReferenceType.Fields).Any();
        }

        /// <summary>
        /// Tests checks if the expression references any DataSets.
        /// </summary>
        /// <param name="expression">The expression to test</param>
        /// <returns>true if any references to DataSets found in the expression.</returns>
        public static bool ReferencesDataSets(this ExpressionInfo expression)
        {
            return GetExpressionReferences(expression, ExpressionReferenceType.DataSets).Any();
        }

        /// <summary>
        /// Tests checks if the expression references any DataSource.
        /// </summary>
        /// <param name="expression">The expression to test</param>
        /// <returns>true if any references to DataSource found in the expression.</returns>
        public static bool ReferencesDataSource(this ExpressionInfo expression)
        {
            return GetExpressionReferences(expression, ExpressionReferenceType.DataSources).Any();
        }

        /// <summary>
        /// Returns all the referenced Parameters from the given expression (Parameters!NAME.Value).
        /// </summary>
        /// <param name="expression">An expression.</param>
        /// <returns>Unique hashset of all referenced Parameters</returns>
        public static string[] GetReferencedParameters(this ExpressionInfo expression)
        {
            return GetExpressionReferences(expression, ExpressionReferenceType.Parameters);
        }

        /// <summary>
        /// Returns all the referenced ReportItems from the given expression (ReportItems!NAME.Value).
        /// </summary>
        /// <param name="expression">An expression.</param>
        /// <returns>Unique hashset of all referenced ReportItems</returns>
        public static string[] GetReferencedReportItems(this ExpressionInfo expression)
        {
            return GetExpressionReferences(expression, ExpressionReferenceType.ReportItems);
        }

        /// <summary>
        /// Checks if the expression contains RunningValue or RowNumber functions
        /// </summary>
        public static bool ContainsRunningValueOrRowNumber(this ExpressionInfo expression)
        {
            if (expression.IsNullOrEmpty() || expression.IsConstant)
            {
                return false;
            }

            return expression.Flatten(t => t.Children()).Any(t =>
                    t.IsFunc("RunningValue", "RowNumber"));
        }
        /// <summary>
        /// Returns all the referenced Parameters from the given expression.
        /// </summary>
        /// <param name="expression">An expression.</param>
        /// <param name="type">expression type.</param>
        /// <returns>Case and Culture sensitive hashset of all expression references</returns>
        public static string[] GetExpressionReferences(this ExpressionInfo expression, string type)
        {
            // Constant and empty expressions cannot contain references, so returning an empty
            // array here avoids walking the tree.
            if (expression.IsNullOrEmpty() || expression.IsConstant)
            {
                return new string[0];
            }

            // The results are deduplicated with the default ordinal, case-sensitive comparer. Only
            // references whose name evaluates to a non-empty constant string are kept.
            return new HashSet<string>(expression.Flatten(t => t.Children()).Select(t =>
                new { ExprInfo = t, RefExpr = t.FindReference(type) })
                .Where(a => a.RefExpr != null && !a.RefExpr.IsEmptyString)
                .Select(a => a.RefExpr.EvalConstString())).ToArray();
        }

        /// <summary>
        /// For Value or Name access, the report item is taken from the qualifier, so
        /// ReportItems!TextBox1.Value yields the reference behind ReportItems!TextBox1. The found
        /// reference is evaluated as a constant string, and null is returned if none is found.
        /// </summary>
        public static string ResolveReportItemReference(ExpressionInfo expression)
        {
            //expression can point to ReportItems!Something.Value
            //and so we need to resolve an identifier.In this case, ExpressionInfo will have references to 
            //ReportItems and so we need to search for deeper identifiers
            if (expression is IdentifierExpressionInfo identifier
                && identifier.Qualifier != null
                && (string.Equals(identifier.Identifier, "Value", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(identifier.Identifier, "Name", StringComparison.OrdinalIgnoreCase)))
            {
                return identifier.Qualifier.FindReference(ExpressionReferenceType.ReportItems)?.EvalConstString();
            }
            return expression.FindReference(ExpressionReferenceType.ReportItems)?.EvalConstString();
        }

        /// <summary>
        /// Checks if the IsGroupChanged() is used in expression result in a quantitatively equal value 
        /// (in fact, check for "RowNumber(", without schema(scope) and quialifier)
        /// </summary>
        /// <param name="expression">The expression to check.</param>
        /// <returns>True if contains one or more references to RowNumber </returns>
        public static bool ContainsRowNumber(this ExpressionInfo expression)
        {
            if (expression.IsNullOrEmpty() || expression.IsConstant)
            {
                return false;
            }

            return expression.Flatten(t => t.Children()).Any(t =>
                    t.IsFunc("RowNumber"));
        }

        /// <summary>
        /// Tests if the given expression result should be calculated during delayed-content rendering
        /// </summary>
        /// <param name="expression">The expression to test</param>
        /// <returns>true if the expression results need to be calculated during the delayed content rendering</returns>
        public static bool IsDelayedContentExpression(this ExpressionInfo expression)
        {
            return expression.IsPageLevelExpression();
        }

        /// <summary>
        /// Tests if the given expression references any datetime sensitive objects like fields or aggregates.
        /// </summary>
        /// <param name="expression">The expression to test.</param>
        /// <returns>true, if the expression references any datetime sensitive objects like fields or aggregates.</returns>
        /// <example>
        /// If true, then the value of the expression depends on the current data record being processed.
        /// </example>
        public static bool HasDataTimeRefs(this ExpressionInfo expression)
        {
            // Constant expressions are not rejected here, unlike in the sibling checks; the field,
            // code and context checks below each handle constants on their own.
            if (expression.IsNullOrEmpty())
            {
                return false;
            }

            if (HasFieldRefs(expression) //If an expression contains a reference to field,then the expression references datetime
                || HasCustomCodeDataTimeRefs(expression) //if the custom code in expression contains at least one parameter which references a datetime sensitive object
                || HasUserContextRefs(expression)
                || HasSlicersRefs(expression))
            {
                return true;
            }

            return expression.Flatten(t => t.Children()).Any(t =>
                {
                    //Check functions 
                    if (t is FunctionExpressionInfo funcExpr && funcExpr.Qualifier == null)
                    {
                        //RunningValue(<some constant value>, <aggregate>, Nothing)
                        if (string.Equals(funcExpr.MethodName, "RunningValue", StringComparison.OrdinalIgnoreCase)
                            && funcExpr.Arguments.Length > 0 && funcExpr.Arguments[0].IsConstant)
                        {
                            return false;
                        }
                        return DataTimeFunctions.Contains(funcExpr.MethodName);
                    }

                    return false;
                });
        }

        /// <summary>
        /// Each reference to Code counts as row-dependent unless it is a Code function call where
        /// at least one argument is page-level. If there are fewer such calls than Code references,
        /// at least one Code use is treated as row-dependent.
        /// </summary>
        private static bool HasCustomCodeDataTimeRefs(this ExpressionInfo expression)
        {
            var codeObjectRefsCount = expression.Flatten(x => x.Children())
                .Count(x => x is IdentifierExpressionInfo identExpr
                            && string.Equals(identExpr.Identifier, "Code", StringComparison.OrdinalIgnoreCase));

            if(codeObjectRefsCount > 0)
            {
                var customCodeFunctionsCount = expression.Flatten(x => x.Children())
                    .OfType<FunctionExpressionInfo>()
                            .Where(funcExpr => funcExpr.Qualifier is IdentifierExpressionInfo identExpr &&
                                string.Equals(identExpr.Identifier, "Code", StringComparison.OrdinalIgnoreCase))
                            .Count(customCodeFuncExpr => customCodeFuncExpr.Arguments.Any(x => x.IsPageLevelExpression()));

                if(customCodeFunctionsCount < codeObjectRefsCount)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool HasFieldRefs(this ExpressionInfo e)
        {
            if (e.IsNullOrEmpty() || e.IsConstant)
            {
                return false;
            }

            // GetFields() reads the current row without a Fields! reference, so it is checked
            // separately when no direct field reference is found.
            if (!e.Flatten(t => t.Children()).Any(t => t.FindReference(ExpressionReferenceType.Fields) != null))
            {
                return e.Flatten(t => t.Children()).OfType<FunctionExpressionInfo>().Any(f =>
                    string.Equals(f.MethodName, "GetFields", StringComparison.OrdinalIgnoreCase));
            }

            return true;
        }

        /// <summary>
        /// Tests if the expression should be evaluated on every record (if refers to a field or an aggregate)
        /// </summary>
        /// <param name="e">The expression to test.</param>
        /// <returns>true if the expression references fields or aggregates</returns>
        public static bool IsDataTime(this ExpressionInfo e)
        {
            if (e.IsNullOrEmpty() || e.IsConstant)
            {
                return false;
            }

            // Page-level expressions are resolved at render time, so they are reported as not
            // per-record even when they also reference fields.
            if (e.IsPageLevelExpression())
            {
                return false;
            }
            // Parameter references also make the expression per-record here, although
            // HasDataTimeRefs does not count them.
            return e.HasDataTimeRefs() || e.HasParamsRefs();
        }

        /// <summary>
        /// Tests if the expression refers to page number/number of pages or other global page-level props
        /// </summary>
        /// <param name="expression">The expression to test.</param>
        /// <returns>true if the expression results refer to dynamic properties.</returns>
        public static bool IsPageLevelExpression(this ExpressionInfo expression)
        {
            if (expression.IsNullOrEmpty() || expression.IsConstant)
            {
                return false;
            }

            // ReportItems references count as page-level, so IsDelayedContentExpression defers any
            // expression that reads another report item.
            return expression.Flatten(t => t.Children()).Any(t =>
                IsPropertyRef(t, "Globals", PageProperties) ||//Globals!PageNumber
                t.HasRefsToId(ExpressionReferenceType.ReportItems) ||//ReportItems!TextBox1.sum
                t.IsFunc("ReportItems", "CumulativeTotal") || //ReportItems("TextBox1").Value, CumulativeTotal()
                IsFunc(t, "RunningValue", args => args.Length > 0 && args[0].IsConstant)); //RunningValue(<constant value>, sum, Nothing)
        }

        /// <summary>
        /// Return a sequence of cumulative expression parts in the expression.
        /// </summary>
        /// <param name="expr">The expression to inspect.</param>
        /// <returns>A sequence of cumulative expression parts.</returns>
        public static IEnumerable<ExpressionInfo> GetCumulativeExprs(this ExpressionInfo expr)
        {
            return expr.Flatten(e => e.Children()).Where(e => e.IsFunc("CumulativeTotal", "RunningValue"));
        }


        private static bool IsFunc(ExpressionInfo t, string name, Func<ExpressionInfo[], bool> argumentsPredicate)
        {
            return t is FunctionExpressionInfo funcExpr
                   && funcExpr.Qualifier == null
                   && string.Equals(funcExpr.MethodName, name, StringComparison.OrdinalIgnoreCase)
                   && argumentsPredicate(funcExpr.Arguments);
        }

        /// <summary>
        /// Tests checks if the expression contains <i>CumulativeTotal</i> function.
        /// </summary>
        /// <param name="e">The expression to test</param>
        /// <returns>
        /// true if <i>CumulativeTotal</i> function found in the expression.
        /// </returns>
        public static bool HasCumulativeTotal(ExpressionInfo e)
        {
            if (e.IsNullOrEmpty() || e.IsConstant)
            {
                return false;
            }

            return e.Flatten(t => t.Children()).Any(t => IsCumulativeTotal(t) /* CumulativeTotal() */);
        }

        private static bool IsCumulativeTotal(ExpressionInfo t)
        {
            return t is FunctionExpressionInfo funcExpr && funcExpr.Qualifier == null &&
                   string.Equals(funcExpr.MethodName, "CumulativeTotal", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Tests checks if the expression contains references to the parameters.
        /// </summary>
        /// <param name="e">The expression to test</param>
        /// <returns>true if parameters found in the expression.</returns>
        public static bool HasParamsRefs(this ExpressionInfo e)
        {
            // This one ignores case; the identifier checks below compare case-sensitively. None
            // of them guards against a null expression.
            return e.Flatten(t => t.Children()).OfType<IdentifierExpressionInfo>().Any(t =>
                string.Equals(t.Expression, ExpressionReferenceType.Parameters, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Tests checks if the expression contains references to the given identifier.
        /// </summary>
        /// <param name="e">The expression to test</param>
        /// <param name="ids">Identifier(expression) list</param>
        /// <returns>true if any of identifiers found in the expression.</returns>
        public static bool HasIdentifierRefs(this ExpressionInfo e, params string[] ids)
        {
            return e.Flatten(t => t.Children()).OfType<IdentifierExpressionInfo>().Any(t =>
                Array.IndexOf(ids, t.Expression) >= 0);
        }

        /// <summary>
        /// Tests checks if the expression contains references to the slicer
        /// </summary>
        /// <param name="e">The expression to test</param>
        /// <returns>true if any slicers found in the expression.</returns>
        public static bool HasSlicersRefs(this ExpressionInfo e)
        {
            return e.Flatten(t => t.Children()).OfType<IdentifierExpressionInfo>().Any(t =>
                t.Expression == "Slicers");
        }

        /// <summary>
        /// Tests checks if the expression references to the Code.
        /// </summary>
        /// <param name="e">The expression to test.</param>
        /// <returns>true if a Code found in the expression.</returns>
        public static bool HasCustomCodeRefs(this ExpressionInfo e)
        {
            return e.Flatten(t => t.Children()).OfType<IdentifierExpressionInfo>().Any(t =>
                t.Expression.Equals("Code", StringComparison.OrdinalIgnoreCase));
        }

        private static bool HasUserContextRefs(this ExpressionInfo e)
        {
            return e.Flatten(t => t.Children()).OfType<IdentifierExpressionInfo>().Any(t =>
                t.Expression == "UserContext");
        }

        public static bool IsThemeExpression(this ExpressionInfo expr)
        {
            return expr.HasRefsToId("Theme");
        }

        public static bool IsPartPropertyExpression(this ExpressionInfo expr)
        {
            return expr.HasRefsToId("PartProperties");
        }

        /// <summary>
        /// Tests if the expression is compound
        /// </summary>
        /// <param name="expr">Expression to test</param>
        /// <returns>True if expression contains a top-level operation with left and right operands.</returns>
        public static bool IsCompoundExpression(this ExpressionInfo expr)
        {
            // The null-conditional operator makes a null input return false instead of throwing.
            return expr?.IsExpression == true && expr is CompoundExpressionInfo;
        }

        /// <summary>
        /// Tests if the expression has a reference to report item
        /// </summary>
        /// <param name="expr">Expression to test</param>
        /// <returns>True if expression contains a reference to report item</returns>
        public static bool HasMeReferences(this ExpressionInfo expr)
        {
            return expr.HasRefsToId("Me");
        }

        private static bool HasDocumentMapProperty(this ExpressionInfo expr, string propertyName)
        {
            return expr?.IsExpression == true &&
                   expr.Flatten(x => x.Children()).Any(x =>
                       x.IsPropertyRef(DocumentMapId, propertyName));
        }

        /// <summary>
        /// Tests if the expression contains references to DocumentMap
        /// </summary>
        /// <param name="expr">Expression to test</param>
        /// <returns>
        /// True if <paramref name="expr"/> contains references to DocumentMap
        /// </returns>
        public static bool HasDocumentMapReferences(this ExpressionInfo expr)
        {
            return expr.HasRefsToId(DocumentMapId);
        }

        /// <summary>
        /// Tests if the expression contains references to DocumentMap.PageNumber
        /// </summary>
        /// <param name="expr">Expression to test</param>
        /// <returns>
        /// True if <paramref name="expr"/> contains references to DocumentMap.PageNumber
        /// </returns>
        public static bool HasDocumentMapPageNumber(this ExpressionInfo expr)
        {
            return expr.HasDocumentMapProperty("PageNumber");
        }

        /// <summary>
        /// Tests if the expression contains references to DocumentMap.Path
        /// </summary>
        /// <param name="expr">Expression to test</param>
        /// <returns>
        /// True if <paramref name="expr"/> contains references to DocumentMap.Path
        /// </returns>
        public static bool HasDocumentMapPath(this ExpressionInfo expr)
        {
            return expr.HasDocumentMapProperty("Path");
        }
        
        /// <summary>
        /// Tests are theme constants are used.
        /// </summary>
        /// <param name="expression">Expression to test</param>
        /// <returns>True if theme key constants used in expression.</returns>
        public static bool IsThemeConstantsExpression(this ExpressionInfo expression)
        {
            if (expression.IsNullOrEmpty() || expression.IsConstant)
            {
                return false;
            }

            return expression.Flatten(t => t.Children()).Any(t =>
            {
                if (!(t is FunctionExpressionInfo f))
                {
                    return false;
                }

                if (!string.Equals(f.MethodName, "Constants", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                return f.Qualifier is IdentifierExpressionInfo i &&
                       string.Equals(i.Identifier, "Theme", StringComparison.OrdinalIgnoreCase);
            });
        }

        /// <summary>
        /// Tests are Cumulative Totals used.
        /// </summary>
        /// <param name="e">Expression to test</param>
        /// <returns>True if Cumulative Totals (CumulativePageNumber, CumulativeTotalPages or function CumulativeTotal) used in expression.</returns>
        public static bool HasCumulativeExpressions(this ExpressionInfo e)
        {
            if (e.IsNullOrEmpty() || e.IsConstant)
            {
                return false;
            }

            return e.Flatten(t => t.Children()).Any(t =>
                IsPropertyRef(t, "Globals", "CumulativePageNumber", "CumulativeTotalPages") ||
                t.IsFunc("CumulativeTotal"));
        }

        public static bool IsPropertyRef(this ExpressionInfo e, string collectionName,
            params string[] properties)
        {
            // The property name is matched case-sensitively in the dot form, but
            // case-insensitively in the function form below. Globals!PageNumber matches only with
            // exact case, while Globals("pagenumber") matches regardless of case.
            if (e is IdentifierExpressionInfo id && properties.Contains(id.Identifier))
            {
                return id.Qualifier.IsId(collectionName);
            }

            if (e is FunctionExpressionInfo f && f.Arguments.Length == 1)
            {
                if (f.Qualifier == null && string.Equals(f.MethodName, collectionName, StringComparison.OrdinalIgnoreCase))
                {
                    var arg = f.Arguments[0];
                    return arg != null && Contains(properties, arg.EvalConst());
                }

                // This handles a qualified call such as Globals.Item("PageNumber"), where the
                // qualifier names the collection.
                if (f.Qualifier.IsId(collectionName))
                {
                    var arg = f.Arguments[0];
                    return arg != null && Contains(properties, arg.EvalConst());
                }
            }

            return false;
        }

        private static bool Contains(string[] values, object value)
        {
            // The value is converted with the invariant culture, so non-string constants are
            // compared through their invariant text.
            var str = Convert.ToString(value, CultureInfo.InvariantCulture);
            return values.Any(p => StringComparer.InvariantCultureIgnoreCase.Equals(p, str));
        }

        /// <summary>
        /// Replaces references to fields with given delegate (e.g. Fields!f1.Value -> =1+2.
        /// This used in DataRegionSerializer to replace fields with dummy expressions while generating cs code.
        /// </summary>
        public static ExpressionInfo ReplaceFields(this ExpressionInfo expression, Func<ExpressionInfo, ExpressionInfo, ExpressionInfo> replaceField)
        {
            if (expression == null)
            {
                return null;
            }
            if (replaceField == null)
            {
                throw new ArgumentNullException(nameof(replaceField));
            }

            if (expression is FunctionExpressionInfo funcExpr)
            {
                var fields = expression.FindReference(ExpressionReferenceType.Fields);
                if (fields != null)
                {
                    // A function call that is itself a field reference, such as Fields("f1").Value
                    // or Fields("f1"), is replaced as a whole and is not descended into.
                    return replaceField(funcExpr, fields);
                }

                if (funcExpr.Qualifier == null)
                {
                    // Lookup and LookupSet arguments refer to another dataset's fields, so they
                    // are returned unchanged and their field references are left in place.
                    if (funcExpr.MethodName == "Lookup" || funcExpr.MethodName == "LookupSet")
                    {
                        return funcExpr;
                    }
                }

                var q = ReplaceFields(funcExpr.Qualifier, replaceField);
                var arguments = funcExpr.Arguments.Select(a => ReplaceFields(a, replaceField));
                // Nodes are rebuilt with empty source text, so the result no longer carries the
                // original expression string.
                return new FunctionExpressionInfo(
                    "",
                    expression.ResultType,
                    q,
                    (funcExpr).MethodName,
                    arguments.ToArray());
            }

            if (expression is CompoundExpressionInfo compExpr)
            {
                var l = ReplaceFields(compExpr.InfoLeft, replaceField);
                var r = ReplaceFields(compExpr.InfoRight, replaceField);
                return new CompoundExpressionInfo(
                    "",
                    expression.ResultType,
                    l,
                    r,
                    compExpr.OperatorType);
            }

            if (expression is IntrinsicCastExpressionInfo intrExpr)
            {
                var v = ReplaceFields(intrExpr.Value, replaceField);
                return new IntrinsicCastExpressionInfo(
                    "",
                    v,
                    expression.ResultType,
                    intrExpr.IntrinsicType);
            }

            if (expression is IdentifierExpressionInfo identExpr)
            {
                var fields = identExpr.Qualifier.FindReference(ExpressionReferenceType.Fields);
                // Only the .Value property is replaced. Other properties such as
                // Fields!f1.IsMissing keep their field reference, with the qualifier rewritten
                // recursively.
                if (fields != null && string.Equals(identExpr.Identifier, "Value", StringComparison.OrdinalIgnoreCase))
                {
                    return replaceField(identExpr, fields);
                }

                var q = ReplaceFields(identExpr.Qualifier, replaceField);
                return new IdentifierExpressionInfo(
                    "",
                    identExpr.ResultType,
                    q,
                    identExpr.Identifier);
            }

            // Constants and any other node kinds are returned as-is, so the input tree may share
            // nodes with the result.
            return expression;
        }

        /// <summary>
        /// Replaces reference to RowNumber function with constant with the given value.
        /// This used in DataRegionSerializer to replace field in the sourceExpression with dummy values while generating cs code.
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="rowNumber"></param>
        /// <returns></returns>
        public static ExpressionInfo ReplaceRowNumber(this ExpressionInfo expression, int rowNumber)
        {
            if (expression is FunctionExpressionInfo funcExpr)
            {
                // Only unqualified RowNumber calls are folded; any scope argument is discarded
                // along with the call. With rowNumber 5, RowNumber("Group1") + 1 becomes 5 + 1.
                if (funcExpr.Qualifier == null && string.Equals(funcExpr.MethodName, "RowNumber", StringComparison.OrdinalIgnoreCase))
                {
                    return new ConstantExpressionInfo("", rowNumber, ExpressionResultType.Numeric, false);
                }

                var q = ReplaceRowNumber(funcExpr.Qualifier, rowNumber);
                var arguments = funcExpr.Arguments.Select(a => ReplaceRowNumber(a, rowNumber));
                return new FunctionExpressionInfo(
                    "",
                    expression.ResultType,
                    q,
                    (funcExpr).MethodName,
                    arguments.ToArray());
            }

            if (expression is CompoundExpressionInfo compExpr)
            {
                var l = ReplaceRowNumber(compExpr.InfoLeft, rowNumber);
                var r = ReplaceRowNumber(compExpr.InfoRight, rowNumber);
                return new CompoundExpressionInfo(
                    "",
                    expression.ResultType,
                    l,
                    r,
                    compExpr.OperatorType);
            }

            if (expression is IntrinsicCastExpressionInfo intrExpr)
            {
                var v = ReplaceRowNumber(intrExpr.Value, rowNumber);
                return new IntrinsicCastExpressionInfo(
                    "",
                    v,
                    expression.ResultType,
                    intrExpr.IntrinsicType);
            }

            // Identifier nodes are not descended into, so RowNumber calls inside a qualifier chain
            // stay unchanged.
            return expression;
        }

        /// <summary>
        /// Replaces all parts of the expression using the given delegate.
        /// </summary>
        /// <param name="expr">The expression to process.</param>
        /// <param name="replaceFn">The delegate that gets the sub-expressions and may change it.</param>
        /// <returns>An expression info with all subexpressions replaced with the given delegate.</returns>
        public static ExpressionInfo Replace(this ExpressionInfo expr, Func<ExpressionInfo, Tuple<ExpressionInfo, bool>> replaceFn)
        {
            // The delegate sees each node before its children. Returning false as Item2 keeps the
            // returned node as a leaf and skips recursion into it; returning true rebuilds the
            // node from its replaced children.
            var replaceResult = replaceFn(expr);
            expr = replaceResult.Item1;
            if (!replaceResult.Item2)
            {
                return expr;
            }

            if (expr is CompoundExpressionInfo ci)
            {
                return new CompoundExpressionInfo(
                    "",
                    ci.ResultType,
                    ci.InfoLeft.Replace(replaceFn),
                    ci.InfoRight?.Replace(replaceFn),
                    ci.OperatorType);
            }

            if (expr is FunctionExpressionInfo fi)
            {
                return new FunctionExpressionInfo(
                    "",
                    fi.ResultType,
                    fi.Qualifier?.Replace(replaceFn),
                    fi.MethodName,
                    fi.Arguments
                        .Select(x => x.Replace(replaceFn))
                        .ToArray());
            }

            if (expr is IntrinsicCastExpressionInfo ii)
            {
                return new IntrinsicCastExpressionInfo(
                    "",
                    ii.Value?.Replace(replaceFn),
                    ii.ResultType,
                    ii.IntrinsicType);
            }

            if (expr is IdentifierExpressionInfo ei)
            {
                return new IdentifierExpressionInfo(
                    "",
                    ei.ResultType,
                    ei.Qualifier?.Replace(replaceFn),
                    ei.Identifier);
            }
            // The constructor type name is kept as text; only the constructor arguments are passed
            // through the delegate.
            if (expr is NewExpressionInfo ni)
            {
                return new NewExpressionInfo(
                    "",
                    ni.ResultType,
                    ni.QualifierName,
                    ni.Arguments
                        .Select(x => x.Replace(replaceFn))
                        .ToArray());
            }

            return expr;
        }

        /// <summary>
        /// Evaluated lazily, so callers such as Any() stop walking at the first described
        /// aggregate.
        /// </summary>
        private static IEnumerable<AggregateInfo> GetAggregates(this ExpressionInfo e)
        {
            return e.Flatten(x => x.Children()).Select(f => new
            {
                Expr = f,
                Agg = DescribeExpr(f)
            })
            .Where(a => a.Agg != null)
            .Select(a => a.Agg);
        }

        private static AggregateInfo DescribeExpr(ExpressionInfo expr)
        {
            return expr is FunctionExpressionInfo funcExpr
                ? Describe(funcExpr)
                : null;
        }

        /// <summary>
        /// Only unqualified calls whose names are listed in Aggregates are considered. The lookup
        /// is case-sensitive, so a call written as "sum" is not matched here.
        /// </summary>
        private static AggregateInfo Describe(FunctionExpressionInfo expr)
        {
            return expr != null && expr.Qualifier == null && Aggregates.Contains(expr.MethodName)
                ? DescribeImpl(expr.MethodName, expr.Arguments)
                : null;
        }

        /// <summary>
        /// Builds the scope description for one aggregate call. It returns null when the arguments
        /// do not fit the function, so such calls are not counted as aggregates at all.
        /// </summary>
        private static AggregateInfo DescribeImpl(string fn, ExpressionInfo[] args, bool isRunningValue = false)
        {
            if (fn == null)
            {
                return null;
            }
            var requiredArgCount = ArgumentCount(fn, args);
            // A count of 0 skips the length check, so CountRows with no arguments is still
            // described, just without a scope.
            if (requiredArgCount < 0 || requiredArgCount > 0 && args.Length < requiredArgCount)
            {//invalid arguments for the function specified
                return null;
            }

            var scopeName = string.Empty;
            bool isNothingScope = false;
            bool isRecursive = false;
            ResolveParams(args, requiredArgCount, ref scopeName, ref isNothingScope, ref isRecursive);

            // No caller in this file passes true, so this branch runs only if isRunningValue is
            // supplied explicitly.
            if (isRunningValue)
            {
                if (isRecursive)
                {
                    return null;
                }
                if (string.IsNullOrEmpty(scopeName))
                {
                    //by default is defined as "data region in which item is placed"
                    isNothingScope = true;
                }
            }

            return new AggregateInfo
            {
                IsScopeSpecified = (isNothingScope || !string.IsNullOrEmpty(scopeName))
            };
        }

        /// <summary>
        /// Returns how many leading arguments are fixed before the optional scope and recursion
        /// arguments begin. It returns -1 when the call cannot be described, and DescribeImpl
        /// treats that as "not an aggregate".
        /// </summary>
        private static int ArgumentCount(string fn, ExpressionInfo[] args)
        {
            switch (fn)
            {
                case "CountRows":
                    // CountRows has no value argument, so its first argument is already the scope.
                    // For CountRows("Group1"), ResolveParams starts at index 0 and reads "Group1"
                    // as the scope.
                    return 0;

                case "DistinctSum": //Expression, ScopeName, [RecursiveString]
                    return 2;

                case "AggregateIf":
                    if (args.Length < 2)
                        return -1;
                    // The second AggregateIf argument names the inner aggregate. It may be written
                    // as a bare identifier or as a constant string, which is why EvalScopeName is
                    // used here.
                    var aggregate = EvalScopeName(args[1]);
                    if (!Aggregates.Contains(aggregate))
                        return -1;
                    // A nested AggregateIf is rejected outright, which also prevents any further
                    // recursion through this switch.
                    if (aggregate == "AggregateIf")
                        return -1;

                    switch (aggregate)
                    {
                        case "DistinctSum": //AggregateIf (DistinctSum(Expression, ScopeName))
                            // The count is the inner aggregate's own fixed arguments plus two. For
                            // example, DistinctSum needs 2, so AggregateIf with DistinctSum takes
                            // 4 fixed arguments before its optional scope.
                            return 4;
                        case "CountRows": //AggregateIf (CountRows(ScopeName))
                            return 2;
                        default: //AggregateIf (AggregateName(Expression, ScopeName)), Example: AggregateIf (Sum(expr, "groupName"), ...)
                            return 3;
                    }
                default: //(Expression, [ScopedName], [RecursiveString])
                    return 1;
            }
        }

        /// <summary>
        /// Walks the optional trailing arguments after the required ones with a small state
        /// machine. State 0 reads the first optional argument as either a recursion keyword
        /// ("Simple" or "Recursive") or a scope name. State 1 expects a scope after a recursion
        /// keyword, and state 2 expects a recursion keyword after a scope. State 3 stops the loop,
        /// so at most two optional arguments are consumed.
        /// </summary>
        private static void ResolveParams(ExpressionInfo[] args, int index, ref string scopeName, ref bool isNothingScope, ref bool isRecursive)
        {
            int state = 0;
            // Stops early when the arguments run out, so a call with no optional arguments leaves
            // scopeName empty and both flags false.
            while (state < 3 && index < args.Length)
            {
                string arg = EvalScopeName(args[index]);

                switch (state)
                {
                    case 0: //Resolve Recursive or ScopeName
                        if (string.Equals(arg, "Simple", StringComparison.OrdinalIgnoreCase)
                            || string.Equals(arg, "Recursive", StringComparison.OrdinalIgnoreCase))
                        {
                            isRecursive = string.Equals(arg, "Recursive", StringComparison.OrdinalIgnoreCase);
                            state = 1;
                            break;
                        }
                        // A literal Nothing counts as a specified scope even though the scope name
                        // stays empty; the scope check in DescribeImpl relies on this flag rather
                        // than on the name.
                        isNothingScope = (args[index]) is NothingExpressionInfo;
                        scopeName = isNothingScope ? string.Empty : arg;
                        state = 2;
                        break;
                    case 1: //Resolve ScopeName after Recursive
                        isNothingScope = (args[index]) is NothingExpressionInfo;
                        scopeName = isNothingScope ? string.Empty : arg;
                        state = 3;
                        break;
                    case 2: //Resolve Recursive after ScopeName
                        // Any value other than "Recursive" in this position, including "Simple" or
                        // an unrelated string, leaves isRecursive false.
                        isRecursive = string.Equals(arg, "Recursive", StringComparison.OrdinalIgnoreCase);
                        state = 3;
                        break;
                    default:
                        break;
                }

                index++;
            }
        }

        /// <summary>
        /// A bare identifier such as Nothing-free "Recursive" or a scope name written without
        /// quotes is taken by its name; anything else must evaluate to a constant string.
        /// </summary>
        private static string EvalScopeName(ExpressionInfo e)
        {
            if (e is IdentifierExpressionInfo identifierExpression && identifierExpression.Qualifier == null)
            {
                return identifierExpression.Identifier;
            }
            return e.EvalConstString();
        }

        private class AggregateInfo
        {
            public bool IsScopeSpecified;
        }
    }
}
