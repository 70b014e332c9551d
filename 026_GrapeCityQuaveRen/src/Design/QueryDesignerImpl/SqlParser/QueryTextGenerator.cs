/*
 * Turns a parsed query model into SQL text for one SQL dialect. FillTemplate builds each clause
 * through the Get*Clause methods. Those methods use GetExpressionText to render expression trees
 * recursively, and EscapeId to quote identifiers that are reserved words or contain characters
 * outside the allowed set. The dialect supplies the parameter prefix, the identifier quote pair
 * and the TOP and whole-select renderers. RenderSelect hands control to the dialect, which calls
 * FillTemplate back, and subqueries inside joins re-enter RenderSelect the same way.
 * CollapseWhiteSpaces tidies the template after empty clauses are dropped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;


namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser
{
  static class StringExtnesions
  {
    /// <summary>
    /// Removes runs of spaces, spaces touching a line break, and repeated line breaks, so "a  b"
    /// becomes "a b" and "a\r\n\r\nb" becomes "a\r\nb".
    /// </summary>
    public static string CollapseWhiteSpaces(this string s)
    {
      if (string.IsNullOrEmpty(s))
        return s;
      // Trim first, so the first and last characters are never whitespace; neighbour lookups
      // therefore only run at interior positions.
      var sb = new StringBuilder(s.Trim());
      for (int i = 0; i < sb.Length; i++)
      {
        // A space is dropped when the next character is a space or line break, or the previous one
        // is a line break; --i rechecks the same position after the shift.
        if (sb[i] == ' ' && (sb[i + 1] == ' ' || sb[i + 1] == '\r' || sb[i + 1] == '\n' || sb[i - 1] == '\r' || sb[i - 1] == '\n'))
        {
          sb.Remove(i, 1);
          --i;
        }
        else if (sb[i] == '\r' && sb[i + 1] == '\n')
          continue;
        else if ((sb[i] == '\r' || sb[i] == '\n') && (sb[i + 1] == '\r' || sb[i + 1] == '\n'))
        {
          // A CRLF pair followed by another break: at i=2 in "a\r\n\r\nb" both characters of the
          // first pair are removed, and i steps back two so the remaining pair is re-examined.
          if (i - 1 >= 0 && sb[i - 1] == '\r' && sb[i] == '\n')
          {
            sb.Remove(i - 1, 2);
            i -= 2;
          }
          else
          {
            sb.Remove(i, 1);
            --i;
          }
        }
      }
      return sb.ToString();
    }
  }

  internal class QueryTextGenerator
  {
    /// <summary>
    /// Words matched case-insensitively, so "Order" or "SELECT" used as an identifier is quoted by
    /// EscapeId.
    /// </summary>
    static readonly HashSet<string> MsSqlReservedWords =
      new HashSet<string>("alter and as asc between by count create delete desc distinct drop from having in insert into is join like not on or order select set union update values where begin trigger proc view index for add constraint key primary foreign collate clustered nonclustered".Split(' ').Where(w => w.Length > 0), StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Format strings per node type: {0} is the operand or left side and {1} the right side. A node
    /// type missing here makes the indexer in GetExpressionText throw KeyNotFoundException.
    /// </summary>
    static readonly Dictionary<ExpressionType, string> ExpressionFormats =
      new Dictionary<ExpressionType, string>
      {
        { ExpressionType.Not, "not {0}" },

        { ExpressionType.IsNull, "{0} is null" },
        { ExpressionType.IsNotNull, "{0} is not null" },

        { ExpressionType.UnaryMinus, "-{0}" },

        { ExpressionType.And, "{0} and {1}" },
        { ExpressionType.Or, "{0} or {1}" },

        { ExpressionType.Plus, "{0} + {1}" },
        { ExpressionType.Minus, "{0} - {1}" },
        { ExpressionType.Multiple, "{0} * {1}" },
        { ExpressionType.Divide, "{0} / {1}" },
        { ExpressionType.Remainder, "{0} % {1}" },
        { ExpressionType.RemainderLiteral, "{0} mod {1}" },

        { ExpressionType.In, "{0} in {1}" },
        { ExpressionType.NotIn, "{0} not in {1}" },
        { ExpressionType.Like, "{0} like {1}" },
        { ExpressionType.NotLike, "{0} not like {1}" },

        { ExpressionType.GreaterThan, "{0} > {1}" },
        { ExpressionType.LessThan, "{0} < {1}" },
        { ExpressionType.Equal, "{0} = {1}" },
        { ExpressionType.NotEqual, "{0} <> {1}" },

        { ExpressionType.GreaterThanOrEqual, "{0} >= {1}" },
        { ExpressionType.LessThanOrEqual, "{0} <= {1}" }
      };

    readonly SqlDialect _dialect;
    /// <summary>
    /// Incremented for each unnamed parameter when the dialect uses named parameters. It is never
    /// reset, so numbering continues across calls on the same instance.
    /// </summary>
    int _parametersCount;

    private const string SqlKeywords = "alter and as asc between by count create delete desc distinct drop from having in insert into is join like not on or order select set union update values where ";

    /// <summary>
    /// Appends T-SQL words to SqlKeywords; the trailing space in SqlKeywords keeps the two lists
    /// separated.
    /// </summary>
    private const string MsSqlKeywords = SqlKeywords + "begin trigger proc view index for add constraint key primary foreign collate clustered nonclustered";

    private readonly Func<Query, string> _getTopOptionFunc;
    private readonly Func<Query, QueryTextGenerator, string> _renderSelectFunc;

    public string IdEscapeChars { get; private set; }

    private string GetTopOption(Query query)
    {
      return _getTopOptionFunc(query);
    }

    internal string RenderSelect(Query query)
    {
      return _renderSelectFunc(query, this);
    }
    /// <summary>
    /// Copies the dialect's settings once; RenderSelect and GetTopOption later delegate to the
    /// copied functions.
    /// </summary>
    public QueryTextGenerator(SqlDialect sqlDialect)
    {
      ParameterSymbol = sqlDialect.ParameterChar;
      _dialect = sqlDialect;
      IdEscapeChars = sqlDialect.IdEscapeChars;
      _getTopOptionFunc = sqlDialect.GetTopOptionFunc;
      _renderSelectFunc = sqlDialect.RenderSelectFunc;
    }

    /// <summary>
    /// Removes the placeholders of empty clauses, normalises the template whitespace, then fills the
    /// remaining placeholders in order. An empty clause leaves a blank line or double space that
    /// CollapseWhiteSpaces removes.
    /// </summary>
    internal string FillTemplate(Query query)
    {
      // Each value is trimmed, so " where x " from GetWhereClause becomes "where x" before
      // substitution.
      var values = new[]
      {
        new KeyValuePair<string, string>("%TOPOPTION%", (GetTopOption(query) ?? "").Trim()),
        new KeyValuePair<string, string>("%SELECTRESCTRICOPTION%", (GetSelectRestrictOption(query) ?? "").Trim()),
        new KeyValuePair<string, string>("%SELECTLIST%", (GetSelectList(query) ?? "").Trim()),
        new KeyValuePair<string, string>("%FROMCLAUSE%", (GetFromClause(query) ?? "").Trim()),
        new KeyValuePair<string, string>("%WHERECLAUSE%", (GetWhereClause(query) ?? "").Trim()),
        new KeyValuePair<string, string>("%GROUPCLAUSE%", (GetGroupClause(query) ?? "").Trim()),
        new KeyValuePair<string, string>("%HAVINGCLAUSE%", (GetHavingClause(query) ?? "").Trim()),
        new KeyValuePair<string, string>("%ORDERCLAUSE%", (GetOrderClause(query) ?? "").Trim())
      };
      // Empty clauses are removed before collapsing. For example, a missing WHERE leaves a bare
      // "\r\n", which CollapseWhiteSpaces merges with the neighbouring break. Filling afterwards
      // keeps the clause text itself from being collapsed.
      var text = values.Aggregate(GetTemplate(), (t, v) => v.Value.Length == 0 ? t.Replace(v.Key, "") : t)
        .Trim().CollapseWhiteSpaces();
      return values.Aggregate(text, (t, v) => t.Replace(v.Key, v.Value));
    }

    public string ParameterSymbol { get; private set; }

    protected string GetTemplate()
    {
      // Placeholder order fixes clause order. DISTINCT precedes TOP, giving "select DISTINCT TOP
      // 10 ...".
      return
        "select %SELECTRESCTRICOPTION% %TOPOPTION% %SELECTLIST%\r\n" +
        "from %FROMCLAUSE%\r\n" +
        "%WHERECLAUSE%\r\n" +
        "%GROUPCLAUSE%\r\n" +
        "%HAVINGCLAUSE%\r\n" +
        "%ORDERCLAUSE%";
    }

    protected virtual string GetSelectRestrictOption(Query query)
    {
      if (!query.IsDistinct)
      {
        return string.Empty;
      }

      return "DISTINCT";
    }

    protected virtual string AllowedIdChars
    {
      get
      {
        return "_";
      }
    }

    /// <summary>
    /// Letters are allowed at any position and digits only after the first character, so "x2" is
    /// simple but "2x" is not. Any extra characters come from AllowedIdChars.
    /// </summary>
    private bool IsValidIdChar(char c, int index)
    {
      if (char.IsLetter(c) || index > 0 && char.IsDigit(c))
        return true;
      return AllowedIdChars.IndexOf(c) >= 0;
    }

    /// <summary>
    /// A null or empty id counts as simple, so EscapeId returns it unchanged.
    /// </summary>
    private bool IsSimpleId(string id)
    {
      if (string.IsNullOrEmpty(id))
        return true;
      if (MsSqlReservedWords.Contains(id))
        return false;
      return id.Select((c, i) => IsValidIdChar(c, i)).All(x => x);
    }

    internal string EscapeId(string id)
    {
      if (!IsSimpleId(id))
        return QuoteId(id);
      return id;
    }

    /// <summary>
    /// An id that already begins with the opening quote character is returned as is. Otherwise it
    /// is wrapped using the first and second characters of IdEscapeChars, e.g. "my col" becomes
    /// "[my col]" for "[]".
    /// </summary>
    private string QuoteId(string id)
    {
      if (string.IsNullOrEmpty(id))
        return id;
      var xx = IdEscapeChars;
      if (!id.StartsWith(xx.Substring(0, 1)))
        return xx[0] + id + xx[1];
      return id;
    }

    protected string GetSelectList(Query query)
    {
      if (query.Columns == null)
      {
        return string.Empty;
      }

      // A null column list yields an empty select list, which FillTemplate then strips from the
      // template.
      return string.Join(", ", query.Columns.Select(c => GenerateColumnText(c)).ToArray());
    }

    private string GenerateColumnText(Projection column)
    {
      var sb = new StringBuilder();
      string expressionText = GetExpressionText(column.Expression);
      sb.Append(expressionText);
      if (!string.IsNullOrEmpty(column.Alias))
      {
        sb.Append(" as ");
        sb.Append(EscapeId(column.Alias));
      }
      return sb.ToString();
    }

    /// <summary>
    /// The base table comes first; joins follow, separated by single spaces.
    /// </summary>
    public string GetFromClause(Query query)
    {
      if (query.From == null)
      {
        return string.Empty;
      }

      var sb = new StringBuilder();

      var baseTableText = GetTableText(query.From.BaseTable);
      sb.Append(baseTableText);

      if (query.From.Joins != null && query.From.Joins.Count > 0)
      {
        sb.Append(' ');
        var joinText = GetJoinText(query.From.Joins);
        sb.Append(joinText);
      }

      return sb.ToString();
    }

    private string GetJoinText(IEnumerable<Join> list)
    {
      if (list == null)
      {
        return string.Empty;
      }

      return string.Join(" ", list.Select(x => GenerateJoinText(x)).ToArray());
    }

    /// <summary>
    /// Only one keyword can match the join type. A type outside these five emits no keyword, only
    /// the relation and condition.
    /// </summary>
    private string GenerateJoinText(Join join)
    {
      var sb = new StringBuilder();

      if (join.Type == JoinType.Inner)
      {
        sb.Append("inner join ");
      }

      if (join.Type == JoinType.Full)
      {
        sb.Append("full join ");
      }

      if (join.Type == JoinType.Cross)
      {
        sb.Append("cross join ");
      }

      if (join.Type == JoinType.Left)
      {
        sb.Append("left join ");
      }

      if (join.Type == JoinType.Right)
      {
        sb.Append("right join ");
      }

      string tableText = GetRelationText(join.Right);
      sb.Append(tableText);

      if (join.Condition != null)
      {
        sb.Append(" on ");
        string conditionText = GetExpressionText(join.Condition);
        sb.Append(conditionText);
      }

      return sb.ToString();
    }

    /// <summary>
    /// The right side of a join may be a table, a whole subquery (rendered through the dialect via
    /// RenderSelect) or a nested join. Any other relation yields an empty string.
    /// </summary>
    private string GetRelationText(IRelation relation)
    {
      return relation.Match<IRelation, string>()
        .When<TableRelation>(GetTableText)
        .When<Query>(RenderSelect)
        .When<Join>(GenerateJoinText)
        .Result ?? "";
    }

    private string GetTableText(TableRelation table)
    {
      // Each part of the qualified name is escaped separately, e.g. dbo and "my table" become
      // "dbo.[my table]".
      var tableName = string.Join(".", table.QualifiedName.Select(x => EscapeId(x)).ToArray());

      if (string.IsNullOrEmpty(table.Alias))
        return tableName;

      var alias = EscapeId(table.Alias);

      return string.Format("{0} {1}", tableName, alias);
    }

    public string GetWhereClause(Query query)
    {
      if (query.Where != null)
      {
        var text = GetExpressionText(query.Where);
        return string.Format(" where {0} ", text);
      }
      return string.Empty;
    }

    /// <summary>
    /// Binary operands are parenthesised only when NeedWrap says so. A unary operand that is binary
    /// is always wrapped, and BETWEEN bounds are always wrapped. A node with IsBracketed gets its
    /// own parentheses at the end.
    /// </summary>
    public string GetExpressionText(Expression expression)
    {
      if (expression == null)
        return string.Empty;

      string body = expression.Match<Expression, string>()
        .When<UnaryExpression>(e =>
          string.Format(ExpressionFormats[e.NodeType],
                        e.Operand is BinaryExpression
                          ? GetExpressionTextWrapped(e.Operand)
                          : GetExpressionText(e.Operand)))
        .When<BinaryExpression>(e =>
          string.Format(ExpressionFormats[e.NodeType],
                        NeedWrap(e, e.Left)
                          ? GetExpressionTextWrapped(e.Left)
                          : GetExpressionText(e.Left),
                        NeedWrap(e, e.Right)
                          ? GetExpressionTextWrapped(e.Right)
                          : GetExpressionText(e.Right)))
        .When<BetweenExpression>(e =>
        {
          var not = e.NodeType == ExpressionType.NotBetween;
          return string.Format(
            "{0} {1} {2} and {3}",
                                GetExpressionText(e.Expression),
                                not ? "not between" : "between",
                                GetExpressionTextWrapped(e.From),
                                GetExpressionTextWrapped(e.To));
        })
        .When<FunctionExpression>(e => string.Format("{0}{1}", e.FunctionName, GetExpressionText(e.Arguments)))
        .When<LiteralExpression>(e => FormatLiteral(e.Value))
        .When<QNameExpression>(e => string.Join(".", e.Name.Select(x => EscapeId(x)).ToArray()))
        .When<WildcardExpression>(e => string.Join(".", e.Owner.Select(x => EscapeId(x)).Concat(new[] { "*" }).ToArray()))
        .When<TupleExpression>(e => string.Format("({0})", string.Join(", ", e.Expressions.Where(x => x != null).Select(x => GetExpressionText(x)).ToArray())))
        .When<ParameterExpression>(FormatParameter)
        .Otherwise(e => null)
        .Result;


      // Reached when no case above matched the expression's runtime type.
      if (body == null)
        throw new InvalidOperationException();

      return expression.IsBracketed ? string.Format("({0})", body) : body;
    }

    /// <summary>
    /// Only binary children are candidates; the decision rests on
    /// ExpressionTypePriorityComparer.ComparePriority for the parent and child node types returning
    /// a positive value.
    /// </summary>
    private static bool NeedWrap(Expression parent, Expression child)
    {
      return (child is BinaryExpression)
             && (ExpressionTypePriorityComparer.ComparePriority(parent.NodeType, child.NodeType) > 0);
    }

    /// <summary>
    /// An expression marked IsBracketed already gets parentheses from GetExpressionText, so none
    /// are added again here.
    /// </summary>
    private string GetExpressionTextWrapped(Expression expression)
    {
      var text = GetExpressionText(expression);
      return expression.IsBracketed ? text : string.Format("({0})", text);
    }

    private string FormatParameter(ParameterExpression parameter)
    {
      if (_dialect.UnnamedParameters)
        return ParameterSymbol;
      else
        return string.Format("{0}{1}", ParameterSymbol, !string.IsNullOrEmpty(parameter.Name) ? parameter.Name : "Parameter" + ++_parametersCount);
    }

    /// <summary>
    /// Input that starts with the opening quote character is assumed already escaped. If the text
    /// cannot be parsed as an identifier chain, it is returned trimmed.
    /// </summary>
    private string ProcessSqlExpression(string s)
    {
      if (string.IsNullOrEmpty(s))
        return s;
      s = s.Trim();
      if (string.IsNullOrEmpty(s))
        return s;
      if (s.StartsWith(IdEscapeChars.Substring(0, 1)))
        return s;
      return AutoEscapeChain(s) ?? s;
    }

    /// <summary>
    /// Splits on dots and escapes each part, so "dbo.my table" becomes "dbo.[my table]". A part may
    /// contain spaces, "*" is accepted only as the last part ("t.*"), and any other part breaks the
    /// chain and yields null.
    /// </summary>
    private string AutoEscapeChain(string s)
    {
      Func<string, bool> valid = a => { if (string.IsNullOrEmpty(a)) return false; return a.Select((c, i) => IsValidIdChar(c, i) || c == ' ').All(x => x); };
      if (string.IsNullOrEmpty(s) || !IsValidIdChar(s[0], 0))
        return null;
      var parts = s.Split('.');
      for (int i = 0; i < parts.Length; ++i)
      {
        string p = parts[i].Trim();
        if (p == "*")
        {
          if (i != parts.Length - 1)
            return null;
          parts[i] = p;
        }
        else
        {
          if (valid(p))
            parts[i] = EscapeId(p);
          else
            return null;
        }
      }
      return string.Join(".", parts);
    }

    /// <summary>
    /// String values are emitted as they are. Other values use the invariant culture, so 1.5
    /// renders as "1.5" whatever the current locale.
    /// </summary>
    private static string FormatLiteral(object value)
    {
      if (value is string)
        return string.Format("{0}", value);

      return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public string GetGroupClause(Query query)
    {
      if (query.GroupBy != null && query.GroupBy.Count > 0)
      {
        return string.Format(" group by {0}", string.Join(", ", query.GroupBy.Select(c => GetExpressionText(c)).ToArray()));
      }
      return string.Empty;
    }

    public string GetHavingClause(Query query)
    {
      if (query.Having != null)
      {
        var text = GetExpressionText(query.Having);
        return string.Format(" having {0} ", text);
      }
      return string.Empty;
    }

    public string GetOrderClause(Query query)
    {
      if (query.OrderBy != null && query.OrderBy.Count > 0)
      {
        return string.Format(" order by {0}", string.Join(", ", query.OrderBy.Select(c => GetOrderByTermText(c)).ToArray()));
      }
      return string.Empty;
    }

    private string GetOrderByTermText(OrderByTerm item)
    {
      var sb = new StringBuilder();
      string expressionText = GetExpressionText(item.By);
      sb.Append(expressionText);
      // None leaves the direction out, so the database default applies.
      if (item.Direction != OrderByDirection.None)
      {
        sb.Append(' ');
        var directionText = GetDirectionText(item.Direction);
        sb.Append(directionText);
      }
      return sb.ToString();
    }

    /// <summary>
    /// Only Ascending and Descending map to text; any other value throws ArgumentException.
    /// </summary>
    private static string GetDirectionText(OrderByDirection orderByDirection)
    {
      switch (orderByDirection)
      {
        case OrderByDirection.Ascending:
          return "asc";
        case OrderByDirection.Descending:
          return "desc";
        default:
          throw new ArgumentException();
      }
    }
  }
}
