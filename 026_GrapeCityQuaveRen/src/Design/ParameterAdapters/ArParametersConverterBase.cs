/*
 * Translates parameter placeholders in a report query between the report's own markup and a SQL
 * dialect's placeholder syntax. Subclasses set the formats and regex patterns in their
 * constructors. ConvertToSqlDialect scans the query with GetQueryParams, caches what it finds in
 * _queryParams, then rewrites each markup match to the dialect's parameter character.
 * ConvertFromSqlDialect reverses this, and its GetFormat lookup reads that cache, so
 * ConvertToSqlDialect must be called first. Each parameter's data type comes from the initial
 * report parameters and decides which quote characters wrap the markup when it is written back.
 */
using GrapeCity.QuaveRen.Design.QueryDesignerImpl;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.QuaveRen.SectionReportModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.Design.ParameterAdapters
{
    internal abstract class ArParametersConverterBase : IParametersConverter
    {
        /// <summary>
        /// Report parameters used for data types and, in GetFormat, for the query-created flag of
        /// names that are not in the cached scan.
        /// </summary>
        private readonly ParameterCollection _initialParams;
        /// <summary>
        /// Holds the parameters found by the last ConvertToSqlDialect call, and stays null until
        /// that call runs.
        /// </summary>
        private IList<AdapterQueryParameter> _queryParams;

        /// <summary>
        /// Composite format for writing back query-created parameters, where {0} is the name and
        /// {1} the quote symbol. When it is null, GetFormat uses ParameterFormat instead.
        /// </summary>
        protected string QueryCreatedParameterFormat;
        protected string ParameterFormat;
        /// <summary>
        /// In these patterns, group 1 is the parameter name. Quoted forms come before the bare
        /// form, so the surrounding quotes are removed together with the markup.
        /// </summary>
        protected string[] QueryCreatedParametersRegex;
        protected string[] ParametersRegex;
        /// <summary>
        /// Pattern that finds every parameter. CommonParametersRegexIndex numbers the group holding
        /// the name, and CommonParametersRegexPrefixIndex numbers the prefix group, or is negative
        /// when there is none.
        /// </summary>
        protected string CommonParametersRegex;
        protected int CommonParametersRegexPrefixIndex;
        protected int CommonParametersRegexIndex;

        private class AdapterQueryParameter
        {
            public AdapterQueryParameter(bool queryCreated, string name, Type type)
            {
                QueryCreated = queryCreated;
                Name = name;
                Type = type;
            }

            public bool QueryCreated { get; private set; }
            public string Name { get; private set; }
            public Type Type { get; private set; }
        }

        protected ArParametersConverterBase(ParameterCollection initialParams)
        {
            _initialParams = initialParams;
        }

        public QueryParameterInfo[] InitParams(string sql, SqlDialect dialect)
        {
            return GetQueryParams(sql, dialect).Select(qp => new QueryParameterInfo(qp.Name, qp.Type)).ToArray();
        }

        public string ConvertToSqlDialect(string query, SqlDialect dialect)
        {
            // Runs before the empty check, so an empty query still resets the cache to an empty
            // array.
            _queryParams = GetQueryParams(query, dialect).ToArray();
            if (string.IsNullOrEmpty(query))
            {
                return string.Empty;
            }

            if (QueryCreatedParametersRegex == null)
                QueryCreatedParametersRegex = new string[0];
            if (ParametersRegex == null)
                ParametersRegex = new string[0];
            // Named dialects keep the captured name, so with ParameterChar "@" the markup '<%Id%>'
            // becomes @Id. Unnamed dialects keep only the character, such as ?.
            var sqlParametrFormat = string.Format(dialect.UnnamedParameters ? "{0}" : "{0}$1", dialect.ParameterChar);
            // Ordinary parameter patterns are applied first, then the query-created ones, each
            // list in its own order.
            query = ReplaceParametersInQuery(query, ParametersRegex, sqlParametrFormat);
            query = ReplaceParametersInQuery(query, QueryCreatedParametersRegex, sqlParametrFormat);
            return query;
        }

        public string ConvertFromSqlDialect(string sql, IEnumerable<QueryParameterInfo> parameters, SqlDialect dialect)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return string.Empty;
            }

            if (dialect.UnnamedParameters)
            {
                // Unnamed placeholders are positional, so each parameter in turn replaces the
                // leftmost remaining parameter character.
                foreach (var parameter in parameters)
                {
                    sql = ReplaceFirst(
                        sql, 
                        dialect.ParameterChar, 
                        string.Format(GetFormat(parameter), parameter.Name, GetQuoteSymbol(parameter.Type, dialect)));
                }
            }
            else
            {
                // The dictionary keeps one entry per name, and for a repeated name the last one
                // wins.
                var dict = new Dictionary<string, QueryParameterInfo>();
                foreach (var parameter in parameters)
                {
                    dict[parameter.Name] = parameter;
                }
                
                // Longer names go first so that a short name cannot consume the start of a longer
                // one. Replacing @Id before @IdList would turn @IdList into '<%Id%>'List.
                var arr = dict.Keys.OrderByDescending(key => key.Length).ToArray();

                foreach (var dictKey in arr)
                {
                    sql = sql.Replace(string.Format("{0}{1}", dialect.ParameterChar, dictKey),
                        string.Format(GetFormat(dict[dictKey]), dictKey, GetQuoteSymbol(dict[dictKey].Type, dialect)));
                }
            }
            return sql;
        }

        /// <summary>
        /// Uses the query-created format when the cached scan marks the name as query-created. If
        /// the name is not in the cache, the initial report parameter decides. Names found in
        /// neither place get ParameterFormat.
        /// </summary>
        private string GetFormat(QueryParameterInfo parameter)
        {
            var flag = false;
            var queryParam =
                _queryParams.FirstOrDefault(qp => qp.Name == parameter.Name);
            if (queryParam != null)
            {
                flag = queryParam.QueryCreated;
            }
            else
            {
                var param = _initialParams[parameter.Name];
                if (param != null) 
                {
                    flag = param.QueryCreated;
                }
                    
            }

            return !flag ? ParameterFormat : (QueryCreatedParameterFormat ?? ParameterFormat);
        }

        /// <summary>
        /// A null type is treated as string and quoted with '. Boolean is quoted only for MsSql.
        /// DateTime uses ' for MsSql and # for other dialects. All other types are left unquoted.
        /// </summary>
        private static string GetQuoteSymbol(Type parameterType, SqlDialect dialect)
        {
            switch ((parameterType??typeof(string)).Name)
            {
                    case "String":
                        return "'";
                    case "Boolean":
                        if (!Equals(dialect, SqlDialect.MsSql))
                        {
                            return String.Empty;
                        }
                        else
                        {
                            return "'";
                        }                        
                    case "DateTime":
                        if (Equals(dialect, SqlDialect.MsSql))
                        {
                            return "'";
                        }
                        else
                        {
                            return "#";
                        }                        
                default:
                    return string.Empty;
            }            
        }

        private string ReplaceFirst(string text, string search, string replace)
        {
            // The match ignores case. When the search text is absent, the text is returned
            // unchanged.
            int pos = text.IndexOf(search, StringComparison.InvariantCultureIgnoreCase);
            if (pos < 0)
            {
                return text;
            }
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }

        private string ReplaceParametersInQuery(string query, string[] parametersRegex, string sqlParametrFormat)
        {
            foreach (var parametrRegex in parametersRegex)
            {
                    query = Regex.Replace(query, parametrRegex, sqlParametrFormat);
            }

            return query;
        }

        /// <summary>
        /// Lazily yields one entry per markup match, in query order. For named dialects a repeated
        /// name is yielded once. For unnamed dialects every occurrence is kept, because each maps
        /// to its own positional placeholder.
        /// </summary>
        private IEnumerable<AdapterQueryParameter> GetQueryParams(string sql, SqlDialect dialect)
        {
            if (string.IsNullOrEmpty(sql))
            {
                yield break;
            }

            var names = new HashSet<string>();
            var matches = Regex.Matches(sql, CommonParametersRegex);
            
            foreach (Match match in matches)
            {
                // Replacing the whole match with a group reference leaves only that group's text,
                // which is the name.
                var name = Regex.Replace(match.Value, CommonParametersRegex, "$" + CommonParametersRegexIndex).Trim();
                if(!dialect.UnnamedParameters && names.Contains(name))
                    continue;
                names.Add(name);
                
                var prefix = (CommonParametersRegexPrefixIndex < 0 ? 
                    string.Empty : Regex.Replace(match.Value, CommonParametersRegex, "$" + CommonParametersRegexPrefixIndex));
                // Only a prefix starting with param: marks an ordinary parameter. No prefix, or no
                // prefix group at all, means query-created.
                var queryCreated = string.IsNullOrEmpty(prefix) || !prefix.StartsWith("param:");

                // Stays null for names absent from the initial parameters, and GetQuoteSymbol then
                // quotes them as strings.
                Type type = null;                
                if (_initialParams[name] != null)
                {
                    switch (_initialParams[name].Type)
                    {
                        case Parameter.DataType.Date:
                            type = typeof(DateTime);
                            break;
                        case Parameter.DataType.Boolean:
                            type = typeof(bool);
                            break;
                        default:
                            type = typeof(string);
                            break;
                    }
                }
                yield return new AdapterQueryParameter(queryCreated, name, type);
            }
        }
    }
}
