using System.Collections.Generic;
using Irony.Parsing;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser
{
	/// <summary>
	/// The SELECT grammar the query designer parses with. Its non-terminals carry the names that
	/// QueryBuilderInternal reads the tree by; the select statement itself is the dialect's rule
	/// (SqlDialect.SelectStatementRule), which picks its parts by name through GetPublicKeyTerm and
	/// GetPublicNonTerminal. Keywords stay in the tree; brackets, commas, dots and AS do not.
	/// </summary>
	internal sealed class SqlGrammar : Grammar
	{
		private readonly Dictionary<string, NonTerminal> _nonTerminals = new Dictionary<string, NonTerminal>();

		public SqlGrammar(SqlDialect dialect) : base(false)
		{
			var comment = new CommentTerminal("comment", "/*", "*/");
			var lineComment = new CommentTerminal("line_comment", "--", "\n", "\r\n");
			NonGrammarTerminals.Add(comment);
			NonGrammarTerminals.Add(lineComment);

			var number = new NumberLiteral("number");
			var str = new StringLiteral("string", "'", StringOptions.AllowsDoubledQuote);
			// Plain names and names quoted with [] or "": the token keeps its quotes.
			var idSimple = TerminalFactory.CreateSqlExtIdentifier(this, "id_simple");
			var comma = ToTerm(",");
			var dot = ToTerm(".");

			var stmt = NT("stmt");
			var semiOpt = NT("semiOpt");
			var selectStmt = NT("selectStmt");
			var id = NT("Id");
			var aliasOpt = NT("aliasOpt");
			var selRestrOpt = NT("selRestrOpt");
			var selTopOpt = NT("selTopOpt");
			var selList = NT("selList");
			var columnItemList = NT("columnItemList");
			var columnItem = NT("columnItem");
			var columnSource = NT("columnSource");
			var columnItemAsterisk = NT("columnItemAsterisk");
			var intoClauseOpt = NT("intoClauseOpt");
			var fromClauseOpt = NT("fromClauseOpt");
			var tableSource = NT("tableSource");
			var joinChainOpt = NT("joinChainOpt");
			var joinChain = NT("joinChain");
			var joinItem = NT("joinItem");
			var joinKind = NT("joinKind");
			var crossJoinKind = NT("crossJoinKind");
			var joinOnOpt = NT("joinOnOpt");
			var whereClauseOpt = NT("whereClauseOpt");
			var groupClauseOpt = NT("groupClauseOpt");
			var havingClauseOpt = NT("havingClauseOpt");
			var orderClauseOpt = NT("orderClauseOpt");
			var orderList = NT("orderList");
			var orderMember = NT("orderMember");
			var orderDirOpt = NT("orderDirOpt");
			var expression = NT("expression");
			var exprList = NT("exprList");
			var term = NT("term");
			var binExpr = NT("binExpr");
			var binOp = NT("binOp");
			var unExpr = NT("unExpr");
			var unOp = NT("unOp");
			var betweenExpr = NT("betweenExpr");
			var betweenOp = NT("betweenOp");
			var betTerm = NT("betTerm");
			var inStmt = NT("inStmt");
			var nullExpr = NT("nullExpr");
			var nullOp = NT("nullOp");
			var funCall = NT("funCall");
			var aggregate = NT("aggregate");
			var aggregateName = NT("aggregateName");
			var aggregateArg = NT("aggregateArg");
			var parTerm = NT("parTerm");
			var bracketedExpr = NT("bracketedExpr");
			ExpressionRoot = NT("expressionRoot");

			stmt.Rule = selectStmt + semiOpt;
			semiOpt.Rule = Empty | ";";
			id.Rule = MakePlusRule(id, dot, idSimple);
			aliasOpt.Rule = Empty | idSimple | "AS" + idSimple;

			selRestrOpt.Rule = Empty | "ALL" | "DISTINCT";
			selTopOpt.Rule = Empty | "TOP" + number;
			selList.Rule = columnItemList | "*";
			columnItemList.Rule = MakePlusRule(columnItemList, comma, columnItem);
			columnItem.Rule = columnSource + aliasOpt;
			columnSource.Rule = expression | columnItemAsterisk;
			columnItemAsterisk.Rule = id + dot + "*";
			intoClauseOpt.Rule = Empty | "INTO" + id;

			fromClauseOpt.Rule = Empty | "FROM" + tableSource + joinChainOpt;
			tableSource.Rule = id + aliasOpt;
			joinChainOpt.Rule = Empty | joinChain;
			joinChain.Rule = MakePlusRule(joinChain, joinItem);
			joinItem.Rule = joinKind + tableSource + "ON" + expression | crossJoinKind + tableSource + joinOnOpt;
			joinKind.Rule = ToTerm("JOIN") | "INNER" + ToTerm("JOIN") | "LEFT" + ToTerm("JOIN") | "LEFT" + ToTerm("OUTER") + "JOIN"
				| "RIGHT" + ToTerm("JOIN") | "RIGHT" + ToTerm("OUTER") + "JOIN" | "FULL" + ToTerm("JOIN") | "FULL" + ToTerm("OUTER") + "JOIN";
			crossJoinKind.Rule = ToTerm("CROSS") + "JOIN";
			joinOnOpt.Rule = Empty | "ON" + expression;

			whereClauseOpt.Rule = Empty | "WHERE" + expression;
			groupClauseOpt.Rule = Empty | "GROUP" + ToTerm("BY") + exprList;
			havingClauseOpt.Rule = Empty | "HAVING" + expression;
			orderClauseOpt.Rule = Empty | "ORDER" + ToTerm("BY") + orderList;
			orderList.Rule = MakePlusRule(orderList, comma, orderMember);
			orderMember.Rule = expression + orderDirOpt;
			orderDirOpt.Rule = Empty | "ASC" | "DESC";

			expression.Rule = term | binExpr | unExpr | betweenExpr | inStmt | nullExpr;
			exprList.Rule = MakeStarRule(exprList, comma, expression);
			term.Rule = id | str | number | funCall | aggregate | parTerm | bracketedExpr;
			binExpr.Rule = expression + binOp + expression;
			binOp.Rule = ToTerm("+") | "-" | "*" | "/" | "%" | "MOD" | "=" | ">" | "<" | ">=" | "<=" | "<>" | "!="
				| "AND" | "OR" | "LIKE" | "NOT" + ToTerm("LIKE");
			unExpr.Rule = unOp + term;
			unOp.Rule = ToTerm("NOT") | "-";
			betweenExpr.Rule = expression + betweenOp + betTerm + "AND" + betTerm;
			betweenOp.Rule = ToTerm("BETWEEN") | "NOT" + ToTerm("BETWEEN");
			betTerm.Rule = term;
			inStmt.Rule = expression + "IN" + "(" + exprList + ")" | expression + "NOT" + "IN" + "(" + exprList + ")";
			// The model reads "IS NULL" and "IS NOT NULL" as one token each.
			nullExpr.Rule = expression + nullOp;
			nullOp.Rule = ToTerm("IS NULL") | ToTerm("IS NOT NULL");
			funCall.Rule = id + "(" + exprList + ")";
			aggregate.Rule = aggregateName + "(" + aggregateArg + ")";
			aggregateName.Rule = ToTerm("COUNT") | "SUM" | "AVG" | "MIN" | "MAX";
			aggregateArg.Rule = expression | "*";
			// Unnamed parameters ("?") have no name part.
			if (dialect.UnnamedParameters)
				parTerm.Rule = ToTerm(dialect.ParameterChar);
			else
				parTerm.Rule = ToTerm(dialect.ParameterChar) + idSimple;
			bracketedExpr.Rule = "(" + expression + ")";
			ExpressionRoot.Rule = expression | columnItemAsterisk;

			selectStmt.Rule = dialect.SelectStatementRule(this);

			RegisterOperators(10, "*", "/", "%", "MOD");
			RegisterOperators(9, "+", "-");
			RegisterOperators(8, "=", ">", "<", ">=", "<=", "<>", "!=", "LIKE", "NOT");
			RegisterOperators(6, "AND");
			RegisterOperators(5, "OR");
			binOp.SetFlag(TermFlags.InheritPrecedence);

			MarkPunctuation(",", "(", ")", ".", "AS");
			MarkTransient(expression, term);
			MarkReservedWords("SELECT", "ALL", "DISTINCT", "TOP", "INTO", "FROM", "AS", "JOIN", "INNER", "LEFT", "RIGHT",
				"FULL", "OUTER", "CROSS", "ON", "WHERE", "GROUP", "BY", "HAVING", "ORDER", "ASC", "DESC", "AND", "OR",
				"NOT", "LIKE", "BETWEEN", "IN", "MOD", "COUNT", "SUM", "AVG", "MIN", "MAX",
				// Reserved, so that "IS" is not read as an alias.
				"IS NULL", "IS NOT NULL");

			Root = stmt;
		}

		/// <summary>
		/// A lone expression (or "t.*"): Expression.Parse roots the grammar here.
		/// </summary>
		public NonTerminal ExpressionRoot { get; private set; }

		public KeyTerm GetPublicKeyTerm(string text)
		{
			return ToTerm(text);
		}

		public NonTerminal GetPublicNonTerminal(string name)
		{
			return _nonTerminals[name];
		}

		private NonTerminal NT(string name)
		{
			var nonTerminal = new NonTerminal(name);
			_nonTerminals.Add(name, nonTerminal);
			return nonTerminal;
		}
	}
}
