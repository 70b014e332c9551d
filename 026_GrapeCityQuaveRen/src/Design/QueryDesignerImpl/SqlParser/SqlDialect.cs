/*
 * Describes the SQL variants the query designer supports. Each preset pairs a parameter prefix and
 * identifier quote pair with functions for the TOP option, for rendering a whole select through
 * QueryTextGenerator, and for the grammar rule of a SELECT statement. OleDb reuses the MsSql
 * functions but emits unnamed "?" parameters. Oracle renders no TOP option and instead wraps the
 * finished select in a rownum filter.
 */
using Irony.Parsing;
using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser
{
  internal sealed class SqlDialect
  {
    /// <summary>
    /// IdEscapeChars holds the opening and closing quote characters as a two-character string.
    /// </summary>
    public static readonly SqlDialect MsSql = new SqlDialect {
          ParameterChar = "@",
          Name = "MsSql",
          IdEscapeChars = "[]",
          GetTopOptionFunc = MsSqlGetTopOption(),
          RenderSelectFunc = MsSqlRenderSelect(),
          SelectStatementRule = MsSqlSelectStatementRule()
        };

    /// <summary>
    /// Oracle's quote pair is two double quotes, so identifiers open and close with the same
    /// character.
    /// </summary>
    public static readonly SqlDialect Oracle = new SqlDialect {
          ParameterChar = ":",
          Name = "Oracle",
          IdEscapeChars = "\"\"",
          GetTopOptionFunc = OracleGetTopOption(),
          RenderSelectFunc = OracleRenderSelect(),
          SelectStatementRule = OracleSelectStatementRule()
        };

    public static readonly SqlDialect OleDb = new SqlDialect {
          ParameterChar = "?",
          UnnamedParameters = true,
          Name = "OleDb",
          IdEscapeChars = "[]",
          GetTopOptionFunc = MsSqlGetTopOption(),
          RenderSelectFunc = MsSqlRenderSelect(),
          SelectStatementRule = MsSqlSelectStatementRule()
        };

    public string ParameterChar { get; private set; }

    public string Name { get; private set; }
    public bool UnnamedParameters { get; private set; }
    internal Func<SqlGrammar, BnfExpression> SelectStatementRule { get; private set; }
    public string IdEscapeChars { get; private set; }
    internal Func<Query, string> GetTopOptionFunc { get; private set; }
    internal Func<Query, QueryTextGenerator, string> RenderSelectFunc { get; private set; }
    /// <summary>
    /// With HasTop and Top 10, this yields "TOP 10", placed after DISTINCT by the template.
    /// </summary>
    internal static Func<Query, string> MsSqlGetTopOption()
    {
      return query => !query.HasTop ? string.Empty : string.Format("TOP {0}", query.Top);
    }
    internal static Func<Query, string> OracleGetTopOption()
    {
      return query => string.Empty;
    }
    /// <summary>
    /// With Top 10, the inner select becomes "select * from (&lt;inner&gt;) where rownum&lt;=10";
    /// without HasTop it is returned unchanged.
    /// </summary>
    internal static Func<Query, QueryTextGenerator, string> OracleRenderSelect()
    {
      return (query, generator) =>
                      {
                        if (query == null)
                        {
                          return string.Empty;
                        }

                        // Oracle has to "select * from x where rownum <= y"
                        string result = generator.FillTemplate(query);
                        if (query.HasTop)
                        {
                          result = string.Format("select * from ({0}) where rownum<={1}", result, query.Top);
                        }

                        return result;
                      };
    }
    internal static Func<Query, QueryTextGenerator, string> MsSqlRenderSelect()
    {
      return (query, generator) => query == null ? string.Empty : generator.FillTemplate(query);
    }
    internal static Func<SqlGrammar, BnfExpression> OracleSelectStatementRule()
    {
      return g =>
          g.GetPublicKeyTerm("SELECT") + g.GetPublicNonTerminal("selRestrOpt") + g.GetPublicNonTerminal("selList") +
          g.GetPublicNonTerminal("intoClauseOpt") + g.GetPublicNonTerminal("fromClauseOpt") +
          g.GetPublicNonTerminal("whereClauseOpt") + g.GetPublicNonTerminal("groupClauseOpt") +
          g.GetPublicNonTerminal("havingClauseOpt") + g.GetPublicNonTerminal("orderClauseOpt");
    }
    /// <summary>
    /// Same sequence as the Oracle rule, except that selTopOpt sits between selRestrOpt and selList
    /// to parse "select distinct top n".
    /// </summary>
    internal static Func<SqlGrammar, BnfExpression> MsSqlSelectStatementRule()
    {
      return g =>
          g.GetPublicKeyTerm("SELECT") + g.GetPublicNonTerminal("selRestrOpt") + g.GetPublicNonTerminal("selTopOpt") +
          g.GetPublicNonTerminal("selList") + g.GetPublicNonTerminal("intoClauseOpt") +
          g.GetPublicNonTerminal("fromClauseOpt") + g.GetPublicNonTerminal("whereClauseOpt") +
          g.GetPublicNonTerminal("groupClauseOpt") + g.GetPublicNonTerminal("havingClauseOpt") +
          g.GetPublicNonTerminal("orderClauseOpt");
    }
  }
}
