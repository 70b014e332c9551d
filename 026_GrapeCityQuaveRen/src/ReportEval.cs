/*
 * Evaluates compiled Data Engine expressions outside a running report and rewrites query command
 * text by putting evaluated parameter values directly into the text. Evaluation compiles an
 * ExpressionInfo and runs it against RecordSet.Empty plus a caller-supplied expression context,
 * either directly, through a returned delegate, or through an evaluator service object.
 * GenerateRewrittenCommandText picks a processor from a case-insensitive provider table. Each
 * processor evaluates every query parameter and substitutes a literal for its marker: a prefixed
 * name for SQL and Oracle, a bare name for ODBC, and positional question marks for OLE DB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ar = GrapeCity.QuaveRen;
using de = GrapeCity.Enterprise.Data.DataEngine;
using er = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using ee = GrapeCity.Enterprise.Data.Expressions;

using es = GrapeCity.Enterprise.Data.DataEngine.Expressions;
using ur_i = GrapeCity.QuaveRen.Core.Rendering.Charts;
using ur_r = GrapeCity.QuaveRen.Rendering;

using Globalization = System.Globalization;
using Linq = System.Linq;
using Text = System.Text;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Tools;
using rm = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Helper class to create an expression evaluator and an evaluation context
    /// for an externally running expression.
    /// </summary>
    public static partial class ReportEval
    {
        /// <summary>
        /// Returns a function that evaluates Data Engine expressions.
        /// </summary>
        /// <param name="context">The context object that is used to evaluate fields and parameters.</param>
        /// <returns>A function that takes an ExpressionInfo object with a compiled Data Engine expression.</returns>
        public static Func<ee.ExpressionInfo, object> MakeEvalFunc(er.IExpressionContext context) =>
            expr => Evaluate(expr, context);

        /// <summary>
        /// Evaluates a single Data Engine expression outside the report execution context.
        /// </summary>
        /// <param name="expr">An ExpressionInfo object with a compiled Data Engine expression.</param>
        /// <param name="context">The context object that is used to evaluate fields and parameters.</param>
        /// <returns>The result of the expression evaluation.</returns>
        public static object Evaluate(ee.ExpressionInfo expr, er.IExpressionContext context) =>
            expr == null
                ? null
                : er.Eval.Compile(expr, null).Invoke(new er.Eval.Context(GrapeCity.Enterprise.Data.DataEngine.DataProcessing.RecordSet.Empty, context)).ToObject();

        /// <summary>
        /// Creates an expression evaluator service to evaluate expressions in a single expression context.
        /// </summary>
        /// <param name="appContext">The context object that is used to evaluate fields and parameters.</param>
        /// <returns>An expression evaluator service that can be used to evaluate expressions.</returns>
        public static ar.Expressions.IExpressionEvaluatorService MakeEvaluator(er.IExpressionContext appContext) =>
            new ExpressionEvaluator(appContext);

        /// <summary>
        /// Wraps one expression context so that later Evaluate calls need only the expression; each
        /// call compiles the expression again, with no caching.
        /// </summary>
        private class ExpressionEvaluator : ar.Expressions.IExpressionEvaluatorService
        {
            private readonly er.IExpressionContext _appContext;

            public ExpressionEvaluator(er.IExpressionContext appContext) => _appContext = appContext;

            /// <summary>
            /// Same compile-and-invoke path as the static Evaluate, but without its null check on
            /// the expression.
            /// </summary>
            public object Evaluate(ee.ExpressionInfo expression) =>
                er.Eval.Compile(expression, null).Invoke(new er.Eval.Context(GrapeCity.Enterprise.Data.DataEngine.DataProcessing.RecordSet.Empty, _appContext)).ToObject();

            /// <summary>
            /// Validity is decided by ExpressionExtensions.IsValid alone; the stored context plays
            /// no part.
            /// </summary>
            public bool IsValid(ee.ExpressionInfo expression) => ee.ExpressionExtensions.IsValid(expression);
        }

        /// <summary>
        /// An unknown provider name gives back the original text unchanged. For example, "sql" or
        /// "Sql" finds the SQL processor, because the table ignores case, while "MYSQL" gets the
        /// text back untouched.
        /// </summary>
        internal static string GenerateRewrittenCommandText(string dataProvider, string commandText, rm.QueryParameterCollection parameters, ar.Expressions.IEvaluationContext context)
        {
            // This check must come before the lookup, because Dictionary.TryGetValue throws on a
            // null key.
            if (string.IsNullOrEmpty(dataProvider))
                return commandText;
            if (_commandTextProcessors.TryGetValue(dataProvider, out var processor))
                return processor.GenerateRewrittenCommandText(commandText, parameters, context);

            return commandText;
        }

        /// <summary>
        /// The keys are compared with InvariantCultureIgnoreCase, so the provider string's casing
        /// does not matter; adding a provider means adding a subclass and an entry here.
        /// </summary>
        private static readonly IDictionary<string, CommandTextProcessor> _commandTextProcessors =
            new Dictionary<string, CommandTextProcessor>(StringComparer.InvariantCultureIgnoreCase)
            {
                {"SQL", new SqlCommandTextProcessor()},
                {"ORACLE", new OracleCommandTextProcessor()},
                {"ODBC", new OdbcCommandTextProcessor()},
                {"OLEDB", new OleDbCommandTextProcessor()},
            };

        /// <summary>
        /// Base processor whose default leaves text unchanged; the protected constructor means only
        /// subclasses create instances.
        /// </summary>
        private class CommandTextProcessor
        {
            protected CommandTextProcessor()
            {
            }

            public virtual string GenerateRewrittenCommandText(string commandText, rm.QueryParameterCollection parameters, ar.Expressions.IEvaluationContext context)
                => commandText;

            /// <summary>
            /// Arrays become one comma-joined string, each element formatted with the invariant
            /// culture, so {1, 2.5} gives "1,2.5" and an empty array gives "". Any other value is
            /// converted with the invariant culture too, so decimals always use a dot.
            /// </summary>
            protected static string ParameterValueToString(object parameterValue) => parameterValue is Array
                ? ((Array)parameterValue).Cast<object>().Aggregate(new Text.StringBuilder(), (builder, value) => builder.Append(Convert.ToString(value, Globalization.CultureInfo.InvariantCulture)).Append(","), builder => builder.Length > 0 ? builder.Remove(builder.Length - 1, 1).ToString() : builder.ToString())
                : Convert.ToString(parameterValue, Globalization.CultureInfo.InvariantCulture);

            protected static string CreateParameterNamePattern(string name, string prefix)
            {
                if (!string.IsNullOrEmpty(prefix))
                {
                    // StartsWith here is culture-sensitive and case-sensitive, so "@id" with
                    // prefix "@" is kept as it is.
                    if (!name.StartsWith(prefix))
                        name = prefix + name;
                }

                var builder = new Text.StringBuilder("(");
                foreach (var element in DisectString(name))
                {
                    // Only chunks that begin with a letter or digit get \b on both sides.
                    // Punctuation chunks and chunks that begin with an underscore are added as
                    // they stand.
                    if (Char.IsLetterOrDigit(element, 0))
                    {
                        builder.Append(@"\b");
                        builder.Append(element);
                        builder.Append(@"\b");
                    }
                    else
                    {
                        builder.Append(element);
                    }
                }
                builder.Append(")");
                return builder.ToString();
            }

            private static IEnumerable<string> DisectString(string text)
            {
                var result = new List<string>();
                var index = NextNonCharacterIndex(text, 0);
                var characterIndex = NextCharacterIndex(text, 0);

                while (text.Length > 0)
                {
                    // Whichever kind of run the text starts with, one of the two indexes is 0, so
                    // the maximum is the end of the current run.
                    var nextIndex = Math.Max(index, characterIndex);
                    if (nextIndex < text.Length)
                    {
                        result.Add(Text.RegularExpressions.Regex.Escape(text.Substring(0, nextIndex)));
                        text = text.Remove(0, nextIndex);

                        index = NextNonCharacterIndex(text, 0);
                        characterIndex = NextCharacterIndex(text, 0);
                        continue;
                    }

                    result.Add(Text.RegularExpressions.Regex.Escape(text));
                    break;
                }
                return result;
            }

            /// <summary>
            /// Returns the first index at or after index that is neither a letter, a digit nor an
            /// underscore, or text.Length if there is none.
            /// </summary>
            private static int NextNonCharacterIndex(string text, int index)
            {
                for (; index < text.Length; index++)
                {
                    if (Char.IsLetterOrDigit(text, index))
                        continue;

                    var character = text[index];
                    if (character == '_')
                        continue;
                    return index;
                }
                return text.Length;
            }

            /// <summary>
            /// Returns the first index at or after index that is a letter, a digit or an
            /// underscore, or text.Length if there is none.
            /// </summary>
            private static int NextCharacterIndex(string text, int index)
            {
                for (; index < text.Length; index++)
                {
                    if (Char.IsLetterOrDigit(text, index))
                        return index;

                    var character = text[index];
                    if (character != '_')
                        continue;
                    return index;
                }
                return text.Length;
            }
        }

        private sealed class SqlCommandTextProcessor : CommandTextProcessor
        {
            public override string GenerateRewrittenCommandText(string commandText, rm.QueryParameterCollection parameters, ar.Expressions.IEvaluationContext context)
            {
                var result = commandText;
                foreach (var parameter in parameters)
                {
                    object parameterValue = Evaluate(parameter.Value, context);
                    var replacement = parameterValue == null
                        ? "NULL"
                        : "N'" + ParameterValueToString(parameterValue).Replace("'", "''") + "'";

                    // Each parameter is applied to the output of the previous replacement, so
                    // parameters are processed in collection order.
                    var regex = new Text.RegularExpressions.Regex(CreateParameterNamePattern(parameter.Name, "@"), Text.RegularExpressions.RegexOptions.IgnoreCase);
                    result = regex.Replace(result, replacement);
                }
                return result;
            }
        }

        /// <summary>
        /// Same as the SQL processor, but markers take the ":" prefix and literals are plain quoted
        /// strings without N, such as 'O''Brien'.
        /// </summary>
        private sealed class OracleCommandTextProcessor : CommandTextProcessor
        {
            public override string GenerateRewrittenCommandText(string commandText, rm.QueryParameterCollection parameters, ar.Expressions.IEvaluationContext context)
            {
                var result = commandText;
                foreach (var parameter in parameters)
                {
                    object parameterValue = Evaluate(parameter.Value, context);
                    var replacement = parameterValue == null
                        ? "NULL"
                        : "'" + ParameterValueToString(parameterValue).Replace("'", "''") + "'";

                    var regex = new Text.RegularExpressions.Regex(CreateParameterNamePattern(parameter.Name, ":"), Text.RegularExpressions.RegexOptions.IgnoreCase);
                    result = regex.Replace(result, replacement);
                }
                return result;
            }
        }

        /// <summary>
        /// The empty prefix means the bare parameter name is matched as a whole word. The value is
        /// inserted unquoted and unescaped, so "Id" with the value 5 turns "WHERE x = Id" into
        /// "WHERE x = 5".
        /// </summary>
        private sealed class OdbcCommandTextProcessor : CommandTextProcessor
        {
            public override string GenerateRewrittenCommandText(string commandText, rm.QueryParameterCollection parameters, ar.Expressions.IEvaluationContext context)
            {
                var result = commandText;
                foreach (var parameter in parameters)
                {
                    object parameterValue = Evaluate(parameter.Value, context);
                    var replacement = parameterValue == null
                        ? "NULL"
                        : ParameterValueToString(parameterValue);

                    var regex = new Text.RegularExpressions.Regex(CreateParameterNamePattern(parameter.Name, string.Empty), Text.RegularExpressions.RegexOptions.IgnoreCase);
                    result = regex.Replace(result, replacement);
                }
                return result;
            }
        }

        private sealed partial class OleDbCommandTextProcessor : CommandTextProcessor
        {
            public override string GenerateRewrittenCommandText(string commandText, rm.QueryParameterCollection parameters, ar.Expressions.IEvaluationContext context)
            {
                var result = commandText;
                foreach (var parameter in parameters)
                {
                    object parameterValue = Evaluate(parameter.Value, context);
                    var replacement = parameterValue == null
                        ? "NULL"
                        : ParameterValueToOleDbString(parameterValue);

                    // OLE DB markers are positional, so the name is ignored and only "?" is
                    // matched.
                    var regex = new Text.RegularExpressions.Regex(@"(\?)", Text.RegularExpressions.RegexOptions.IgnoreCase);
                    // The count of 1 replaces only the first remaining "?". Because the loop
                    // follows collection order, the first parameter fills the first marker, the
                    // second fills the next, and so on.
                    result = regex.Replace(result, replacement, 1);
                }
                return result;
            }
        }
    }
}
