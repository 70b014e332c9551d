/*
 * Extension helpers that inspect and rewrite parsed SQL expression trees for the query designer.
 * ReplaceTableAlias rebuilds only the nodes whose children changed, so unchanged subtrees keep
 * their identity and callers can compare results by reference. SplitAnd, SplitOr and Decomposite
 * flatten chains of one logical operator into lists, and And, Or and JoinWithOperator fold such
 * lists back into left-deep chains. GetChildren is the shared child walk that HasAggregate
 * recurses through. InvertCondition negates a single comparison or logical node, and Remove prunes
 * nodes that match a predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels
{
    internal static class ExpressionExtensions
    {
        #region Fields

        /// <summary>
        /// Aggregate names taken from TotalKind and compared ignoring case, so COUNT, count and
        /// Count all match in HasAggregate; TotalKind values outside this list, such as Where, are
        /// not aggregates here.
        /// </summary>
        private static readonly HashSet<string> AggregateFunctions = new HashSet<string>(
            new[]
            {
                TotalKind.Count, TotalKind.Avg, TotalKind.Sum, TotalKind.Min, TotalKind.Max, TotalKind.StDev,
                TotalKind.Var
            }.Select(x => x.ToString()), StringComparer.OrdinalIgnoreCase);
        #endregion

        #region Public Methods

        /// <summary>
        /// Redirects column and wildcard references owned by oldAlias to newAlias, recursing
        /// through unary, binary, between, function and tuple nodes. Null input gives null. When
        /// nothing matched, the same instance comes back, so ReferenceEquals against the input
        /// tells whether anything changed. Other node kinds are returned untouched.
        /// </summary>
        public static Expression ReplaceTableAlias(this Expression expression, string oldAlias, string newAlias)
        {
            if (expression == null)
                return null;
            var u = expression as UnaryExpression;
            if (u != null)
            {
                var op = ReplaceTableAlias(u.Operand, oldAlias, newAlias);
                // A new node is built only when the operand changed; otherwise the existing
                // instance is kept so that parents can detect no change by reference.
                if (!ReferenceEquals(op, u.Operand))
                    return new UnaryExpression(expression.NodeType, op, expression.IsBracketed);
                return u;
            }
            var b = expression as BinaryExpression;
            if (b != null)
            {
                var l = ReplaceTableAlias(b.Left, oldAlias, newAlias);
                var r = ReplaceTableAlias(b.Right, oldAlias, newAlias);
                if (!ReferenceEquals(l, b.Left) || !ReferenceEquals(r, b.Right))
                    return new BinaryExpression(expression.NodeType, l, r, expression.IsBracketed);
                return b;
            }
            var bet = expression as BetweenExpression;
            if (bet != null)
            {
                var val = ReplaceTableAlias(bet.Expression, oldAlias, newAlias);
                var from = ReplaceTableAlias(bet.From, oldAlias, newAlias);
                var to = ReplaceTableAlias(bet.To, oldAlias, newAlias);
                if (!ReferenceEquals(val, bet.Expression) || !ReferenceEquals(from, bet.From) ||
                    !ReferenceEquals(to, bet.To))
                    return new BetweenExpression(expression.NodeType, val, from, to, expression.IsBracketed);
                return bet;
            }
            var func = expression as FunctionExpression;
            if (func != null)
            {
                // Arguments is a single expression, which GetChildren also yields as one child, so
                // one recursive call covers every argument.
                var args = ReplaceTableAlias(func.Arguments, oldAlias, newAlias);
                if (!ReferenceEquals(args, func.Arguments))
                    return new FunctionExpression(func.FunctionName, args, expression.IsBracketed);
                return func;
            }
            var tuple = expression as TupleExpression;
            if (tuple != null)
            {
                // Each element is rewritten and then compared pairwise by reference with the
                // original; one replaced element is enough to build a new tuple.
                var arr = tuple.Expressions.Select((e) => ReplaceTableAlias(e, oldAlias, newAlias)).ToArray();
                if (!tuple.Expressions.Zip(arr, (e1, e2) => ReferenceEquals(e1, e2)).All(x => x))
                    return new TupleExpression(arr, expression.IsBracketed);
                return tuple;
            }
            var qname = expression as QNameExpression;
            if (qname != null)
            {
                // First case: the part just before the column name equals the alias. For example,
                // [dbo, Orders, Id] with oldAlias Orders becomes [dbo, NewAlias, Id]. The name
                // array is copied, so the original node keeps its parts.
                if (qname.Name.Length > 1 &&
                    string.Equals(qname.Name[qname.Name.Length - 2], oldAlias, StringComparison.InvariantCultureIgnoreCase))
                {
                    var arr = new string[qname.Name.Length];
                    qname.Name.CopyTo(arr, 0);
                    arr[arr.Length - 2] = newAlias;
                    return new QNameExpression(arr, expression.IsBracketed);
                }
                // Second case: the whole owner prefix joined with dots equals the alias, for
                // example oldAlias "dbo.Orders" against [dbo, Orders, Id]. The prefix is replaced
                // as one identifier by escaping the new alias and the column name for MS SQL and
                // parsing the text back into a node.
                if (string.Equals(string.Join(".", qname.Name.Take(qname.Name.Length - 1).ToArray()), oldAlias,
                                  StringComparison.InvariantCultureIgnoreCase))
                {
                    var generator = new QueryTextGenerator(SqlDialect.MsSql);
                    newAlias = generator.EscapeId(newAlias);
                    return Expression.Parse(newAlias + "." + generator.EscapeId(qname.Name[qname.Name.Length - 1]),
                                        SqlDialect.MsSql);
                }
                return expression;
            }
            var wildcard = expression as WildcardExpression;
            if (wildcard != null)
            {
                // Wildcards use the same two cases, but Owner holds only the owner parts, so its
                // last part is compared rather than the second to last; Orders.* with oldAlias
                // Orders gives NewAlias.*.
                if (wildcard.Owner.Length > 0 &&
                    string.Equals(wildcard.Owner[wildcard.Owner.Length - 1], oldAlias,
                                  StringComparison.InvariantCultureIgnoreCase))
                {
                    var arr = new string[wildcard.Owner.Length];
                    wildcard.Owner.CopyTo(arr, 0);
                    arr[arr.Length - 1] = newAlias;
                    return new WildcardExpression(arr, expression.IsBracketed);
                }
                // A multi-part owner that matches the alias as a whole is replaced by reparsing
                // "newAlias.*", with the alias escaped for MS SQL.
                if (string.Equals(string.Join(".", wildcard.Owner), oldAlias,
                                  StringComparison.InvariantCultureIgnoreCase))
                {
                    newAlias = new QueryTextGenerator(SqlDialect.MsSql).EscapeId(newAlias);
                    return Expression.Parse(newAlias + ".*", SqlDialect.MsSql);
                }
                return expression;
            }
            return expression;
        }

        /// <summary>
        /// Returns the owner parts of the first qualified column or wildcard found, searching a
        /// binary node's left side before its right. For example, a.b.c gives [a, b] and t.* gives
        /// [t]. Unqualified names, other node kinds and null input give null. For a wildcard the
        /// node's own Owner array is returned, not a copy.
        /// </summary>
        public static string[] ResolveTableName(this Expression expression)
        {
            var qname = expression as QNameExpression;
            if (qname != null && qname.Name.Length > 1)
                return qname.Name.Take(qname.Name.Length - 1).ToArray();
            var wildcard = expression as WildcardExpression;
            if (wildcard != null && wildcard.Owner.Length > 0)
                return wildcard.Owner;
            var binary = expression as BinaryExpression;
            if (binary != null)
                return ResolveTableName(binary.Left) ?? ResolveTableName(binary.Right);
            return null;
        }

        /// <summary>
        /// True when the node, or any descendant reached through GetChildren, calls one of the
        /// aggregate functions. Calls nested inside other functions are found because a function's
        /// Arguments node is walked as a child.
        /// </summary>
        public static bool HasAggregate(this Expression expression)
        {
            if (expression == null)
                return false;
            var func = expression as FunctionExpression;
            if (func != null && AggregateFunctions.Contains(func.FunctionName))
                return true;
            return expression.GetChildren().Any(e => e.HasAggregate());
        }

        /// <summary>
        /// Lazily yields the direct sub-expressions of binary, function, tuple, between and unary
        /// nodes in source order. Names, wildcards and other leaf kinds yield nothing.
        /// </summary>
        public static IEnumerable<Expression> GetChildren(this Expression expression)
        {
            var binary = expression as BinaryExpression;
            if (binary != null)
            {
                yield return binary.Left;
                yield return binary.Right;
            }
            var func = expression as FunctionExpression;
            if (func != null)
                yield return func.Arguments;
            var tuple = expression as TupleExpression;
            if (tuple != null)
                foreach (var te in tuple.Expressions)
                    yield return te;
            var bet = expression as BetweenExpression;
            if (bet != null)
            {
                yield return bet.Expression;
                yield return bet.From;
                yield return bet.To;
            }

            var op = expression as UnaryExpression;
            if (op != null)
                yield return op.Operand;
        }

        /// <summary>
        /// Returns the logical negation of a condition node. Comparisons, In, Like, Between and
        /// null tests swap to their opposites, so a &gt; 5 becomes a &lt;= 5. Not unwraps its
        /// operand. And and Or follow De Morgan's rule by wrapping each side in Not rather than
        /// inverting each side recursively. Any other node type throws InvalidOperationException,
        /// and null throws ArgumentNullException.
        /// </summary>
        public static Expression InvertCondition(this Expression expression)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");
            var type = expression.NodeType;
            switch (type)
            {
                case ExpressionType.IsNull:
                    return new UnaryExpression(ExpressionType.IsNotNull, ((UnaryExpression) expression).Operand);
                case ExpressionType.IsNotNull:
                    return new UnaryExpression(ExpressionType.IsNull, ((UnaryExpression) expression).Operand);
                case ExpressionType.Not:
                    return ((UnaryExpression) expression).Operand;
                case ExpressionType.And:
                    var andBe = (BinaryExpression) expression;
                    var nLeft = new UnaryExpression(ExpressionType.Not, andBe.Left);
                    var nRight = new UnaryExpression(ExpressionType.Not, andBe.Right);
                    return new BinaryExpression(ExpressionType.Or, nLeft, nRight);
                case ExpressionType.Or:
                    var orBe = (BinaryExpression) expression;
                    var nLeft1 = new UnaryExpression(ExpressionType.Not, orBe.Left);
                    var nRight1 = new UnaryExpression(ExpressionType.Not, orBe.Right);
                    return new BinaryExpression(ExpressionType.And, nLeft1, nRight1);
                case ExpressionType.In:
                    var inBe = (BinaryExpression) expression;
                    return new BinaryExpression(ExpressionType.NotIn, inBe.Left, inBe.Right);
                case ExpressionType.NotIn:
                    var notInBe = (BinaryExpression) expression;
                    return new BinaryExpression(ExpressionType.In, notInBe.Left, notInBe.Right);
                case ExpressionType.Equal:
                    var eqBe = (BinaryExpression) expression;
                    return new BinaryExpression(ExpressionType.NotEqual, eqBe.Left, eqBe.Right);
                case ExpressionType.NotEqual:
                    var nEqBe = (BinaryExpression) expression;
                    return new BinaryExpression(ExpressionType.Equal, nEqBe.Left, nEqBe.Right);
                case ExpressionType.GreaterThan:
                    var gtBe = (BinaryExpression) expression;
                    return new BinaryExpression(ExpressionType.LessThanOrEqual, gtBe.Left, gtBe.Right);
                case ExpressionType.LessThan:
                    var ltBe = (BinaryExpression) expression;
                    return new BinaryExpression(ExpressionType.GreaterThanOrEqual, ltBe.Left, ltBe.Right);
                case ExpressionType.LessThanOrEqual:
                    var lteBe = (BinaryExpression) expression;
                    return new BinaryExpression(ExpressionType.GreaterThan, lteBe.Left, lteBe.Right);
                case ExpressionType.GreaterThanOrEqual:
                    var gteBe = (BinaryExpression) expression;
                    return new BinaryExpression(ExpressionType.LessThan, gteBe.Left, gteBe.Right);
                case ExpressionType.Like:
                    var likBe = (BinaryExpression) expression;
                    return new BinaryExpression(ExpressionType.NotLike, likBe.Left, likBe.Right);
                case ExpressionType.NotLike:
                    var nLikBe = (BinaryExpression) expression;
                    return new BinaryExpression(ExpressionType.Like, nLikBe.Left, nLikBe.Right);
                case ExpressionType.Between:
                    var betBe = (BetweenExpression) expression;
                    return new BetweenExpression(ExpressionType.NotBetween, betBe.Expression, betBe.From, betBe.To);
                case ExpressionType.NotBetween:
                    var nBetBe = (BetweenExpression) expression;
                    return new BetweenExpression(ExpressionType.Between, nBetBe.Expression, nBetBe.From, nBetBe.To);
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// True for a bare wildcard, or for count with exactly one wildcard argument as in
        /// count(*); count(t.*) also matches, since any WildcardExpression counts. Other functions
        /// give false even when they wrap a wildcard.
        /// </summary>
        public static bool HasWildcard(this Expression e)
        {
            if (e is WildcardExpression)
                return true;
            var funcExpr = e as FunctionExpression;
            if (funcExpr == null)
                return false;
            if (string.Equals(funcExpr.FunctionName, "count", StringComparison.OrdinalIgnoreCase))
            {
                var tuple = funcExpr.Arguments as TupleExpression;
                if (tuple != null && tuple.Expressions.Count == 1 && tuple.Expressions[0] is WildcardExpression)
                    return true;
            }
            return false;
        }

        public static Expression[] SplitAnd(this Expression expr)
        {
            return SplitByType(expr, ExpressionType.And);
        }

        public static Expression[] SplitOr(this Expression expr)
        {
            return SplitByType(expr, ExpressionType.Or);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Flattens nested nodes of the given type into a list of operands, unwrapping
        /// single-element tuples so that grouping does not stop the split. For example, (a and b)
        /// and c yields [a, b, c], while an Or under And stays one element. A node of another type,
        /// or null, comes back as a one-element array.
        /// </summary>
        private static Expression[] SplitByType(this Expression expr, ExpressionType type)
        {
            var tup = expr as TupleExpression;
            if (tup != null && tup.Expressions.Count == 1)
                return SplitByType(tup.Expressions[0], type);
            var be = expr as BinaryExpression;
            if (be != null && be.NodeType == type)
                return be.Left.SplitByType(type).Concat(be.Right.SplitByType(type)).ToArray();
            return new Expression[] {expr};
        }


        /// <summary>
        /// Folds the non-null expressions into a left-deep chain, so [a, b, c] becomes (a op b) op
        /// c. A single expression comes back as it is, and an empty or all-null sequence gives
        /// null. Each pass merges the first two entries into slot 0 and drops slot 1 until one item
        /// is left.
        /// </summary>
        public static Expression JoinWithOperator(this IEnumerable<Expression> expressions, ExpressionType operation)
        {
            var exprList = expressions.Where(x => x != null).ToList();
            if (exprList.Count == 0)
                return null;
            while (exprList.Count > 1)
            {
                exprList[0] = new BinaryExpression(operation, exprList[0], exprList[1]);
                exprList.RemoveAt(1);
            }
            return exprList[0];
        }

        public static Expression And(this IEnumerable<Expression> expressions)
        {
            return expressions.JoinWithOperator(ExpressionType.And);
        }

        public static Expression Or(this IEnumerable<Expression> expressions)
        {
            return expressions.JoinWithOperator(ExpressionType.Or);
        }

        /// <summary>
        /// Lazily flattens binary nodes whose type is any of the given operators, left side first.
        /// Unlike SplitByType it accepts several operators at once and does not unwrap
        /// single-element tuples.
        /// </summary>
        public static IEnumerable<Expression> Decomposite(this Expression condition, params ExpressionType[] exprOperator)
        {
            var binary = condition as BinaryExpression;
            if (binary != null && exprOperator.Contains(binary.NodeType))
            {
                foreach (var cond in binary.Left.Decomposite(exprOperator))
                    yield return cond;
                foreach (var cond in binary.Right.Decomposite(exprOperator))
                    yield return cond;
            }
            else
            {
                yield return condition;
            }
        }

        /// <summary>
        /// Cuts out nodes that match the predicate. A matching root gives null, and a binary node
        /// that loses one side is replaced by the surviving side, so removing b from a and b yields
        /// a; if both sides are removed, the result is null. When both sides keep something, the
        /// binary node itself is returned. Only binary nodes are descended into.
        /// </summary>
        public static Expression Remove(this Expression root, Func<Expression, bool> predicate)
        {
            if (predicate(root))
                return null;
            var binary = root as BinaryExpression;
            if (binary != null)
            {
                var leftExpr = binary.Right.Remove(predicate);
                var rightExpr = binary.Left.Remove(predicate);
                if (leftExpr != null && rightExpr != null)
                    return binary;
                return rightExpr ?? leftExpr;
            }
            return root;
        }

        #endregion
    }
}
