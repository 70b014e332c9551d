/*
 * Models a parsed SELECT statement and converts between SQL text and that model. Parse runs the
 * grammar parser and then the query builder; any exception in either leaves the raw text stored as
 * unsupported SQL, which Format returns verbatim instead of regenerating. A supported query is
 * rendered by the text generator only once it has a base table and at least one column.
 */
using System;
using System.Collections.Generic;

using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal class Query : IRelation
    {
        private Query()
        {
            From = new FromClause();
            Columns = new List<Projection>();
            GroupBy = new List<Expression>();
            OrderBy = new List<OrderByTerm>();
        }

        private Query(string unsupportedSql) : this()
        {
            this.UnsupportedSql = unsupportedSql;
        }

        /// <summary>
        /// Shallow: the copy shares the same FromClause, lists and expression nodes, so adding a
        /// column to one query's Columns also changes the other.
        /// </summary>
        public Query Copy()
        {
            return new Query(UnsupportedSql)
            {
                IsDistinct = IsDistinct,
                Top = Top,
                HasTop = HasTop,
                From = From,
                Columns = Columns,
                GroupBy = GroupBy,
                OrderBy = OrderBy,
                Where = Where,
                Having = Having
            };
        }

        public string UnsupportedSql { get; private set; }

        public bool IsSqlUnsupported
        {
            // Only non-empty stored text counts, so UnsupportedSqlQuery with an empty string gives
            // a supported, empty query.
            get { return !string.IsNullOrEmpty(UnsupportedSql); }
        }

        public int Top { get; set; }

        public bool HasTop { get; set; }

        public FromClause From { get; set; }

        public List<Expression> GroupBy { get; set; }

        public List<OrderByTerm> OrderBy { get; set; }

        public Expression Where { get; set; }

        public Expression Having { get; set; }

        public List<Projection> Columns { get; set; }

        public bool IsDistinct { get; set; }

        public RelationType RelationType
        {
            get { return RelationType.Query; }
        }

        public static Query Parse(string sql, SqlDialect dialect)
        {
            // Empty input and the literal ="" both give an empty supported query rather than an
            // unsupported one.
            if (string.IsNullOrEmpty(sql) || sql == "=\"\"")
            {
                return new Query();
            }
            try
            {
                var parser = new GrammarParser(new SqlGrammar(dialect));
                var tree = parser.Parse(sql);
                QueryBuilderInternal qBuilder = new QueryBuilderInternal();
                return qBuilder.BuildQuery(tree);
            }
            catch (Exception)
            {
                return new Query(sql);
            }
        }

        public static Query UnsupportedSqlQuery(string sql)
        {
            return new Query(sql);
        }

        public string Format(SqlDialect dialect)
        {
            if (IsSqlUnsupported && !string.IsNullOrEmpty(UnsupportedSql))
                return UnsupportedSql;
            // A query with no base table or no columns renders as an empty string rather than
            // partial SQL.
            if (From == null || From.BaseTable == null || Columns.Count == 0)
                return string.Empty;
            var builder = new QueryTextGenerator(dialect);
            return builder.RenderSelect(this);
        }
    }
}
