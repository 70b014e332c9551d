/*
 * Turns an Irony parse tree of one SELECT statement into a Query object model. BuildQuery finds
 * each clause node of the statement by grammar term name and fills the Query one clause at a time.
 * Expression subtrees from columns, WHERE, HAVING, GROUP BY, ORDER BY and join conditions all go
 * through ParseExpression, which picks a handler by the node's term name and recurses. Identifiers
 * are split into qualified-name parts and have bracket or double-quote escaping removed. A final
 * pass gives a lone wildcard column its table as owner, so it must run after the columns and FROM
 * clause are built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Irony.Parsing;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser
{
	internal class QueryBuilderInternal
	{
		internal Query BuildQuery(ParseTree ast)
		{
			Query query = Query.Parse(null, SqlDialect.MsSql);
			// Only the first child of the root is read, so the tree is treated as a single
			// statement.
			ParseTreeNode selectStatement = ast.Root.ChildNodes[0];

			var selectRestriction = selectStatement.ChildNodes.GetNodeByTermName("selRestrOpt");
			var top = selectStatement.ChildNodes.GetNodeByTermName("selTopOpt");
			var columns = selectStatement.ChildNodes.GetNodeByTermName("selList");

			var from = selectStatement.ChildNodes.GetNodeByTermName("fromClauseOpt");
			var where = selectStatement.ChildNodes.GetNodeByTermName("whereClauseOpt");
			var group = selectStatement.ChildNodes.GetNodeByTermName("groupClauseOpt");
			var having = selectStatement.ChildNodes.GetNodeByTermName("havingClauseOpt");
			var order = selectStatement.ChildNodes.GetNodeByTermName("orderClauseOpt");

			// All of these handlers except ParseTop dereference their node without a null check.
			// SetWildCardOwner must stay after ParseColumns and ParseFromClause because it reads
			// both Columns and From.
			ParseSelectRestriction(selectRestriction, query);
			ParseColumns(columns, query);
			ParseFromClause(from, query);
			ParseWhereClause(where, query);
			ParseGroupClause(group, query);
			ParseHavingClause(having, query);
			ParseOrderClause(order, query);
			ParseTop(top, query);
			SetWildCardOwner(query);
			return query;
		}

		#region query interpreter

		/// <summary>
		/// Sets the owner only for a query with no joins, not flagged unsupported, and with exactly
		/// one column that is a wildcard. For example, SELECT * FROM dbo.Orders gets a one-element
		/// owner holding the base table's ToString text.
		/// </summary>
		private void SetWildCardOwner(Query query)
		{
			if (query.From.Joins.Count > 0 || query.IsSqlUnsupported || query.Columns.Count != 1 || !(query.Columns[0].Expression is WildcardExpression))
				return;

			var wildCardExpression = (WildcardExpression)query.Columns[0].Expression;
			// A qualified wildcard such as o.* already has an owner from ParseQName and is left
			// unchanged.
			if (wildCardExpression.Owner.Length == 0)
				wildCardExpression.Owner = new[] { query.From.BaseTable.ToString() };
		}

		private void ParseTop(ParseTreeNode selTopOpt, Query query)
		{
			// HasTop is cleared first, so a missing or empty TOP node leaves it false.
			query.HasTop = false;
			if (selTopOpt == null)
				return;
			if (selTopOpt.ChildNodes.Count > 0)
			{
				query.HasTop = true;
				// Child 1 is the count that follows the TOP keyword, so TOP 10 gives Top = 10.
				// int.Parse throws on text that is not an integer.
				query.Top = int.Parse(selTopOpt.ChildNodes[1].FindTokenAndGetText());
			}
		}

		private void ParseSelectRestriction(ParseTreeNode selRestOpt, Query query)
		{
			if (selRestOpt.ChildNodes.Count == 0)
			{
				query.IsDistinct = false;
				return;
			}
			// An empty node means no restriction keyword was written. Otherwise only a first child
			// named DISTINCT sets the flag, so ALL yields false.
			query.IsDistinct = selRestOpt.ChildNodes[0].Term.Name == "DISTINCT";
		}

		private void ParseHavingClause(ParseTreeNode havingClause, Query query)
		{
			if (havingClause.ChildNodes.Count == 0)
				return;
			// Child 0 is the HAVING keyword and child 1 is the condition.
			ParseTreeNode havingNode = havingClause.ChildNodes[1];
			query.Having = ParseExpression(havingNode);
		}


		private void ParseGroupClause(ParseTreeNode groupClause, Query query)
		{
			if (groupClause.ChildNodes.Count == 0) return;
			// Children 0 and 1 are the GROUP and BY keywords and child 2 holds the list. Each item
			// becomes its own expression, in source order.
			query.GroupBy = groupClause.ChildNodes[2].ChildNodes.Select(x => ParseExpression(x)).ToList();
		}

		private void ParseOrderClause(ParseTreeNode orderClause, Query query)
		{
			if (orderClause.ChildNodes.Count == 0)
				return;
			query.OrderBy = new List<OrderByTerm>();
			// Same layout as GROUP BY. When the clause is empty, OrderBy is never assigned.
			foreach (var orderItem in orderClause.ChildNodes[2].ChildNodes)
			{
				OrderByTerm term = ParseOrderByTerm(orderItem);
				query.OrderBy.Add(term);
			}
		}

		private OrderByTerm ParseOrderByTerm(ParseTreeNode orderItem)
		{
			Expression expression = ParseExpression(orderItem.ChildNodes[0]);
			OrderByDirection direction = OrderByDirection.None;
			// An empty direction node gives None, which stays distinct from an explicit ASC.
			if (orderItem.ChildNodes[1].ChildNodes.Count > 0)
				direction = ParseOrderByDirection(orderItem.ChildNodes[1]);

			return new OrderByTerm(expression, direction);
		}

		private OrderByDirection ParseOrderByDirection(ParseTreeNode parseTreeNode)
		{
			// Upper-casing lets asc or Asc match. Any other token throws ArgumentException.
			string value = parseTreeNode.FindTokenAndGetText().ToUpper();
			if (value == "ASC")
				return OrderByDirection.Ascending;
			if (value == "DESC")
				return OrderByDirection.Descending;
			throw new ArgumentException(string.Format("No such OrderByDirectionp:{0}", value));
		}

		private void ParseWhereClause(ParseTreeNode whereClause, Query query)
		{
			if (whereClause.ChildNodes.Count == 0) return;
			var whereNode = whereClause.ChildNodes[1];
			query.Where = ParseExpression(whereNode);
		}

		internal Expression ParseExpression(ParseTreeNode expr)
		{
			// Wrapper terms such as expression and betTerm only unwrap their first child. Id and
			// id_simple both become qualified names, and columnItemAsterisk and * both become
			// wildcards. An unknown term name throws ArgumentException naming it.
			if (expr.Term.Name == "binExpr")
				return ParseBinaryExpression(expr);
			else if (expr.Term.Name == "exprList")
				return ParseTuple(expr);
			else if (expr.Term.Name == "Id")
				return ParseIdExpression(expr);
			else if (expr.Term.Name == "id_simple")
				return ParseIdExpression(expr);
			else if (expr.Term.Name == "number")
				return ParseNumberExpression(expr);
			else if (expr.Term.Name == "funCall")
				return ParseFunctionExpression(expr);
			else if (expr.Term.Name == "aggregate")
				return ParseAggregate(expr);
			else if (expr.Term.Name == "parTerm")
				return ParseParameterExpression(expr);
			else if (expr.Term.Name == "betweenExpr")
				return ParseBetweenExpression(expr);
			else if (expr.Term.Name == "inStmt")
				return ParseInStatement(expr);
			else if (expr.Term.Name == "nullExpr")
				return ParseNullExpression(expr);
			else if (expr.Term.Name == "unExpr")
				return ParseUnaryExpression(expr);
			else if (expr.Term.Name == "betTerm")
				return ParseBetTermExpression(expr);
			else if (expr.Term.Name == "string")
				return ParseStringExpression(expr);
			else if (expr.Term.Name == "columnItemAsterisk")
				return ParseWildcardExpression(expr);
			else if (expr.Term.Name == "*")
				return ParseWildcardExpression(expr);
			else if (expr.Term.Name == "expression")
				return ParseExpression(expr.ChildNodes[0]);
			else if (expr.Term.Name == "bracketedExpr")
				return ParseBracketedExpression(expr);
			else
				throw new ArgumentException(string.Format("No such expression type:{0}", expr.Term.Name));
		}

		private Expression ParseBracketedExpression(ParseTreeNode expr)
		{
			// No node is kept for the brackets themselves. Instead the inner expression is flagged
			// IsBracketed so the grouping is not lost.
			Expression ret = ParseExpression(expr.ChildNodes[0]);
			ret.IsBracketed = true;
			return ret;
		}
		private Expression ParseWildcardExpression(ParseTreeNode expr)
		{
			// A qualified asterisk such as t.* has a child holding the owner name. A bare asterisk
			// gets an empty owner array.
			return new WildcardExpression(expr.ChildNodes.Any() ? ParseQName(expr.ChildNodes[0]) : new string[0]);

		}

		private Expression ParseStringExpression(ParseTreeNode expr)
		{
			return new LiteralExpression(expr.FindTokenAndGetText());
		}

		private Expression ParseNumberExpression(ParseTreeNode expr)
		{
			// The invariant culture makes 1.5 read with a dot separator on any machine. Every
			// number becomes a double, so 10 is stored as 10.0.
			return new LiteralExpression(double.Parse(expr.FindTokenAndGetText(), CultureInfo.InvariantCulture));
		}
		private Expression ParseBetTermExpression(ParseTreeNode expr)
		{
			return ParseExpression(expr.ChildNodes[0]);
		}

		private Expression ParseUnaryExpression(ParseTreeNode expr)
		{
			// The node's first token is the operator, NOT or -, and child 1 is the operand.
			string operation = expr.FindTokenAndGetText().ToUpper();
			var operationType = ParseUnaryOpeartionType(operation);
			Expression child = ParseExpression(expr.ChildNodes[1]);
			return new UnaryExpression(operationType, child);
		}

		private Expression ParseNullExpression(ParseTreeNode expr)
		{
			// The operand comes first here (child 0), and the text found in child 1 must match a
			// form such as IS NULL that ParseUnaryOpeartionType accepts.
			string operation = expr.ChildNodes[1].FindTokenAndGetText().ToUpper();
			var operationType = ParseUnaryOpeartionType(operation);
			Expression child = ParseExpression(expr.ChildNodes[0]);
			return new UnaryExpression(operationType, child);
		}

		private Expression ParseBinaryExpression(ParseTreeNode expr)
		{
			var left = expr.ChildNodes[0];
			var right = expr.ChildNodes[2];
			// Children are left operand, operator node and right operand. The operator is resolved
			// before the operands, so an unknown operator throws before any recursion.
			var operationType = ParseBinaryOpeartionType(GetBinaryOperationName(expr.ChildNodes[1]));
			Expression leftExp = ParseExpression(left);
			Expression rightExp = ParseExpression(right);
			return new BinaryExpression(operationType, leftExp, rightExp);
		}

		private Expression ParseBetweenExpression(ParseTreeNode expr)
		{
			var compared = expr.ChildNodes[0];
			var begin = expr.ChildNodes[2];
			var end = expr.ChildNodes[4];
			// Child 1 is the keyword, and anything other than BETWEEN marks the test as negated.
			// Children 2 and 4 are the bounds.
			var isNegated = expr.ChildNodes[1].FindTokenAndGetText().ToUpper() != "BETWEEN";

			Expression comparedExp = ParseExpression(compared);
			Expression beginExp = ParseExpression(begin);
			Expression endExp = ParseExpression(end);

			return new BetweenExpression(isNegated ? ExpressionType.NotBetween : ExpressionType.Between, comparedExp, beginExp, endExp);
		}

		private Expression ParseInStatement(ParseTreeNode expr)
		{
			var left = expr.ChildNodes[0]; //column
			// With NOT, the list moves from child 2 to child 3 because NOT and IN take children 1
			// and 2.
			if (string.Equals(expr.ChildNodes[1].FindTokenAndGetText(), "not", StringComparison.InvariantCultureIgnoreCase))
				return new BinaryExpression(ExpressionType.NotIn, ParseExpression(left), ParseExpression(expr.ChildNodes[3]));
			return new BinaryExpression(ExpressionType.In, ParseExpression(left), ParseExpression(expr.ChildNodes[2]));
		}

		private Expression ParseParameterExpression(ParseTreeNode expr)
		{
			// Child 1 holds the parameter name. A node with one child gives an empty name.
			return new ParameterExpression(expr.ChildNodes.Count > 1 ? expr.ChildNodes[1].FindTokenAndGetText() : "");
		}

		private Expression ParseFunctionExpression(ParseTreeNode expr)
		{
			string name = expr.ChildNodes[0].FindTokenAndGetText();
			// A call with no argument node gets a tuple holding one empty-string literal, not an
			// empty tuple.
			Expression exprArgs = expr.ChildNodes.Count > 1 ? ParseTuple(expr.ChildNodes[1]) : new TupleExpression(new LiteralExpression(string.Empty));
			return new FunctionExpression(name, exprArgs);
		}

		private Expression ParseAggregate(ParseTreeNode expr)
		{
			string funcName = expr.ChildNodes[0].FindTokenAndGetText();
			// Only the first child of the argument node is parsed, so an aggregate always has
			// exactly one argument.
			Expression funcArg = ParseExpression(expr.ChildNodes[1].ChildNodes[0]);
			return new FunctionExpression(funcName, new TupleExpression(funcArg));
		}

		private Expression ParseIdExpression(ParseTreeNode expr)
		{
			return new QNameExpression(ParseQName(expr));
		}

		private Expression ParseTuple(ParseTreeNode expr)
		{
			return new TupleExpression(expr.ChildNodes.Select(node => ParseExpression(node)));
		}

		/// <summary>
		/// Matching is exact, so callers must upper-case the text first.
		/// </summary>
		private ExpressionType ParseUnaryOpeartionType(string value)
		{
			if (value == "NOT") return ExpressionType.Not;
			if (value == "IS NULL") return ExpressionType.IsNull;
			if (value == "IS NOT NULL") return ExpressionType.IsNotNull;
			if (value == "-") return ExpressionType.UnaryMinus;
			throw new ArgumentException(string.Format("Unknown UnaryOpeartionType:'{0}'", value));
		}

		private static ExpressionType ParseBinaryOpeartionType(string value)
		{
			if (value == "OR") return ExpressionType.Or;
			if (value == "AND") return ExpressionType.And;
			if (value == "+") return ExpressionType.Plus;
			if (value == "-") return ExpressionType.Minus;
			if (value == "*") return ExpressionType.Multiple;
			if (value == "/") return ExpressionType.Divide;
			if (value == "%") return ExpressionType.Remainder;
			if (value == "MOD") return ExpressionType.RemainderLiteral;
			if (value == "IN") return ExpressionType.In;
			if (value == "NOT IN") return ExpressionType.NotIn;
			if (value == "NOT") return ExpressionType.Not;
			if (value == "=") return ExpressionType.Equal;
			if (value == ">") return ExpressionType.GreaterThan;
			if (value == "<") return ExpressionType.LessThan;
			if (value == ">=") return ExpressionType.GreaterThanOrEqual;
			if (value == "<=") return ExpressionType.LessThanOrEqual;
			if (value == "LIKE") return ExpressionType.Like;
			if (value == "NOT LIKE") return ExpressionType.NotLike;
			if (value == "<>") return ExpressionType.NotEqual;
			if (value == "!=") return ExpressionType.NotEqual;
			throw new ArgumentException(string.Format("Unknown BinaryOpeartionType:'{0}'", value));
		}

		private static string GetBinaryOperationName(ParseTreeNode binOp)
		{
			// Multi-token operators are upper-cased and joined with single spaces, so the tokens
			// not and like give NOT LIKE. Trim removes the trailing space.
			var sb = new StringBuilder();
			foreach (var term in binOp.ChildNodes)
			{
				sb.Append(term.FindTokenAndGetText().ToUpper());
				sb.Append(" ");
			}
			return sb.ToString().Trim();
		}

		private void ParseFromClause(ParseTreeNode fromList, Query query)
		{
			query.From = new FromClause();

			// Child 0 is the FROM keyword, child 1 the base table and child 2 an optional join
			// chain. Joins is always set, empty when there are none, and SetWildCardOwner counts
			// it.
			var baseTable = fromList.ChildNodes[1];
			query.From.BaseTable = ParseTableRelation(baseTable);
			query.From.Joins = new List<Join>();
			if (fromList.ChildNodes[2].ChildNodes.Count > 0)
			{
				IRelation leftTable = query.From.BaseTable;
				foreach (ParseTreeNode joinItem in fromList.ChildNodes[2].ChildNodes[0].ChildNodes)
				{
					Join join = ParseJoin(joinItem, leftTable);
					query.From.Joins.Add(join);
					// Each join's left side is the previous join's right table. In A JOIN B ON ..
					// JOIN C ON .., C is therefore linked to B, and the chain starts at the base
					// table.
					leftTable = join.Right;
				}
			}
		}

		/// <summary>
		/// Parse join node
		/// nodes:
		/// 0-childnodes[0] is a joinKind(full outer join)
		/// 1-childnodes[1] is a tableName of right table
		/// 3-childnodes[3] is a condition of join(on o.id = k.fid)
		/// </summary>
		/// <param name="joinItem"></param>
		/// <param name="left">left tableName</param>
		private Join ParseJoin(ParseTreeNode joinItem, IRelation left)
		{
			JoinType joinType = ParseJoinType(joinItem.ChildNodes[0]);
			// Cross joins are handled separately because their condition is optional and sits in a
			// different child.
			if (joinType == JoinType.Cross)
				return ParseCrossJoin(joinItem, left);

			TableRelation tableRelation = ParseTableRelation(joinItem.ChildNodes[1]);
			Expression expr = ParseExpression(joinItem.ChildNodes[3]);
			return new Join(left, tableRelation, joinType, expr);
		}

		private Join ParseCrossJoin(ParseTreeNode joinItem, IRelation left)
		{
			TableRelation tableRelation = ParseTableRelation(joinItem.ChildNodes[1]);
			Expression expression = null;
			// Child 2 is optional, and when present its child 1 is the condition that follows the
			// keyword.
			if (joinItem.ChildNodes[2].ChildNodes.Count > 0)
				expression = ParseExpression(joinItem.ChildNodes[2].ChildNodes[1]);

			return new Join(left, tableRelation, JoinType.Cross, expression);
		}

		private static JoinType ParseJoinType(ParseTreeNode joinKind)
		{
			// Only the first token decides, so LEFT OUTER JOIN maps to Left and a bare JOIN to
			// Inner. Any other token throws ArgumentOutOfRangeException.
			string jk = joinKind.FindTokenAndGetText().ToUpper();
			switch (jk)
			{
				case "JOIN":
					return JoinType.Inner;
				case "INNER":
					return JoinType.Inner;
				case "LEFT":
					return JoinType.Left;
				case "RIGHT":
					return JoinType.Right;
				case "FULL":
					return JoinType.Full;
				case "CROSS":
					return JoinType.Cross;
			}
			throw new ArgumentOutOfRangeException(jk);
		}

		private static TableRelation ParseTableRelation(ParseTreeNode node)
		{
			string[] qname = ParseQName(node.ChildNodes[0]);
			// The alias is child 1 when present and null otherwise. UnescapeId returns null
			// unchanged.
			string alias = node.ChildNodes.Count > 1 ? node.ChildNodes[1].FindTokenAndGetText() : null;
			alias = UnescapeId(alias);
			return new TableRelation(qname, alias);
		}

		private void ParseColumns(ParseTreeNode selList, Query query)
		{
			ParseTreeNode columnsList = selList.ChildNodes[0];
			// An empty select list is accepted only when it is the bare * term, which yields a
			// wildcard built with a null owner. Any other empty list throws
			// NotImplementedException.
			if (columnsList.ChildNodes.Count == 0)
			{
				// Select *
				if (columnsList.Term.Name == "*")
					query.Columns = new List<Projection> { new Projection(new WildcardExpression((string[])null), null) };
				else
					throw new NotImplementedException();
			}
			else
			{
				query.Columns = columnsList.ChildNodes.Select(node => ParseSelectColumn(node)).ToList();
			}
		}

		private Projection ParseSelectColumn(ParseTreeNode columnItem)
		{
			var expr = columnItem.ChildNodes[0];
			// ParseQName returns an empty array for a missing alias node, which becomes a null
			// alias. Only the first part of an alias is kept.
			string[] alias = ParseQName(columnItem.ChildNodes.Count > 1 ? columnItem.ChildNodes[1] : null);
			// The column node wraps the real expression, so its child 0 is parsed.
			return new Projection(ParseExpression(expr.ChildNodes[0]), alias.Length == 0 ? null : alias[0]);
		}

		private static string[] ParseQName(ParseTreeNode idItem)
		{
			if (idItem == null)
				return new string[0];

			// A leaf node gives a one-part name. A node with children gives one unescaped part per
			// child, so children dbo and [Orders] give {dbo, Orders}.
			if (idItem.ChildNodes.Count == 0)
				return new[] { UnescapeId(idItem.FindTokenAndGetText()) };

			return idItem.ChildNodes.Select(x => UnescapeId(x.FindTokenAndGetText())).ToArray();
		}

		private static string UnescapeId(string id)
		{
			if (string.IsNullOrEmpty(id))
				return id;

			// Because && binds tighter than ||, exactly one matching pair is stripped. [Order]
			// becomes Order, while a mismatched [Order" is returned unchanged.
			if (id.StartsWith("[") && id.EndsWith("]") || id.StartsWith("\"") && id.EndsWith("\""))
				return id.Substring(1, id.Length - 2);

			return id;
		}
		#endregion
	}
}
