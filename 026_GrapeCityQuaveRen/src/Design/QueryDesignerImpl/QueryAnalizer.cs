/*
 * Infers a parsed query's parameters with likely data types, and renames its parameter nodes. Both
 * walks start from the same roots (select-list expressions, WHERE, HAVING, then join conditions,
 * with nulls skipped) and visit each node before its children, so AssignParameterNames follows the
 * order GetParameters reports when distinct is false. Types come from resolving column names
 * against the data schema through aliases, qualified names or, for bare names, the query's own
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    static class QueryAnalizer
    {
        /// <summary>
        /// With distinct, a repeated named parameter keeps its first entry unless that entry has no
        /// type and the new one does; the typed entry then replaces it and moves to the end.
        /// Parameters with null or empty names are never merged.
        /// </summary>
        public static QueryParameterInfo[] GetParameters(this Query query, Extensibility.Data.SchemaModel.DataSchema dataSchema, bool distinct)
        {
            if (query == null)
                throw new ArgumentNullException("query");
            if (dataSchema == null)
                throw new ArgumentNullException("dataSchema");
            var schema = new QuerySchema(dataSchema, query);
            var tables = query.Tables();
            var roots = GetRootExpressions(query);
            var res = new List<QueryParameterInfo>();
            foreach (var parameter in InferParameters(roots, tables, schema))
            {
                var definedParameter = res.FirstOrDefault(x => x.Name == parameter.Name);
                if (distinct && definedParameter != null && !string.IsNullOrEmpty(parameter.Name))
                {
                    if (definedParameter.Type == null && parameter.Type != null)
                    {
                        res.Remove(definedParameter);
                        res.Add(parameter);
                    }
                }
                else
                {
                    res.Add(parameter);
                }
            }
            return res.ToArray();

        }

        public static void AssignParameterNames(this Query query, IEnumerable<string> names)
        {
            var expressions = GetRootExpressions(query);
            var counter = 0;
            AssignParameterNames(expressions, names.GetEnumerator(),ref counter);
        }

        private static void AssignParameterNames(this IEnumerable<Expression> expressions, IEnumerator<string> names,ref int counter)
        {
            foreach (var expression in expressions)
            {
                var parameter = expression as ParameterExpression;
                if (parameter != null)
                {
                    // Names are used in visit order; when they run out, generated names count up
                    // from 1, so names {a} with three parameters give a, Parameter1, Parameter2.
                    // The counter is passed by reference so numbering carries on through
                    // recursion.
                    parameter.Name = names.MoveNext() ? names.Current : "Parameter"+(++counter).ToString();
                }
                AssignParameterNames(expression.GetChildren(), names, ref counter);
            }
        }

        /// <summary>
        /// A column reference takes the schema column's type; Count gives int and Var or StDev give
        /// double, matched case-sensitively; other functions take their arguments' type, so
        /// Sum(Price) takes Price's type; any other node takes the first child type that resolves,
        /// or null.
        /// </summary>
        private static Type GetExpressionType(Expression expression, IEnumerable<TableRelation> tables, QuerySchema schema)
        {

            var qname = expression as QNameExpression;
            if (qname != null)
            {
                var col = FindColumnSchema(schema, tables, qname.Name);
                if (col == null)
                    return null;
                return col.DataType;
            }
            var func = expression as FunctionExpression;
            if (func != null)
            {
                if (func.FunctionName == "Count")
                    return typeof (int);
                if (func.FunctionName == "Var" || func.FunctionName == "StDev")
                    return typeof (double);
                return GetExpressionType(func.Arguments, tables, schema);
            }
            var childTypes = expression.GetChildren().Select(x => GetExpressionType(x, tables, schema)).Where(x => x != null);
            return childTypes.FirstOrDefault();
        }

        private static IEnumerable<QueryParameterInfo> InferParameters(IEnumerable<Expression> expressions, IEnumerable<TableRelation> tables, QuerySchema schema)
        {
            foreach (var expression in expressions)
            {
                var parameter = expression as ParameterExpression;
                if (parameter != null)
                    yield return new QueryParameterInfo(parameter.Name, null);
                foreach (var info in InferParameters(expression.GetChildren(), tables.ToArray(), schema))
                {
                    if (null == info.Type)
                    {
                        info.Type = expression.GetChildren().Select(x => GetExpressionType(x, tables.ToArray(), schema)).Where(x => x != null).FirstOrDefault();
                    }
                    yield return info;
                }
            }
        }

        private static IEnumerable<Expression> GetRootExpressions(Query query)
        {
            var roots = query.Columns.Select(p => p.Expression)
                .Concat(new[] { query.Where, query.Having }).Concat(query.From.Joins.Select(j => j.Condition)).
                Where(e => e != null);
            return roots;
        }

        /// <summary>
        /// Null and empty identifiers count as equal to each other; otherwise the comparison uses
        /// invariant culture and ignores case.
        /// </summary>
        private static bool IdEquals(string id1, string id2)
        {
            if (string.IsNullOrEmpty(id1))
                return string.IsNullOrEmpty(id2);
            return string.Equals(id1, id2, StringComparison.InvariantCultureIgnoreCase);
        }

        private static Extensibility.Data.SchemaModel.Column FindColumnSchema(QuerySchema schema, IEnumerable<TableRelation> tables, string[] qname)
        {
            // For a multi-part name, a leading table alias (matched ordinally, case-sensitively)
            // is swapped for the table's real name: alias o of dbo.Orders turns o.Id into
            // dbo.Orders.Id, keeping only the last original part. The result is matched against
            // every table in the whole schema, not only the query's.
            if (qname.Length > 1)
            {
                var newQname = new string[qname.Length];
                qname.CopyTo(newQname, 0);
                var table = tables.FirstOrDefault(x => x.Alias == qname[0]);
                if (table != null && table.QualifiedName.Length > 0)
                {
                    if (table.QualifiedName.Length == 1)
                    {
                        newQname[0] = table.QualifiedName[0];
                    }
                    else
                    {
                        newQname = new string[table.QualifiedName.Length + 1];
                        table.QualifiedName.CopyTo(newQname, 0);
                        newQname[newQname.Length - 1] = qname[qname.Length - 1];
                    }
                }
                return schema.Schema.Tables.Select(t => MatchColumn(t, newQname)).FirstOrDefault(x => x != null);
            }
            if (qname.Length == 1)
            {
                // A bare column name is looked up only among the query's own tables, first match
                // in table order.
                return schema.Tables.SelectMany(t=>t.Columns).FirstOrDefault(c => IdEquals(c.Name, qname[0]));
            }
            return null;
        }

        static Extensibility.Data.SchemaModel.Column MatchColumn(Extensibility.Data.SchemaModel.Table table, string[] qname)
        {
            var columnName = CutTableName(table, qname);
            if (columnName == null)
                return null;
            return table.Columns.FirstOrDefault(c => string.Equals(c.Name, columnName));
        }

        /// <summary>
        /// Accepts the table name first, or schema then table name, ignoring case: for dbo.Orders,
        /// both Orders.Id and dbo.Orders.Id yield Id; any remaining parts are rejoined with dots.
        /// </summary>
        static string CutTableName(Extensibility.Data.SchemaModel.Table table, string[] qname)
        {

            if (qname.Length != 0 && string.Equals(table.Name.Name, qname[0], StringComparison.InvariantCultureIgnoreCase))
                return string.Join(".", qname, 1, qname.Length - 1);

            if (qname.Length > 1 &&
                !string.IsNullOrEmpty(table.Name.Schema) &&
                string.Equals(table.Name.Schema, qname[0], StringComparison.InvariantCultureIgnoreCase) &&
                string.Equals(table.Name.Name, qname[1], StringComparison.InvariantCultureIgnoreCase))
                return string.Join(".", qname, 2, qname.Length - 2);

            return null;
        }
    }
}
