/*
 * Translates parameter placeholders in report query text to and from a SQL dialect's parameter
 * markers. Derived classes supply the placeholder formats and regex patterns through the protected
 * fields. ConvertToSqlDialect first scans the query with CommonParametersRegex to record each
 * parameter and whether it is query-created, then rewrites quoted and bare placeholders into
 * ParameterChar markers. ConvertFromSqlDialect turns markers back into placeholders and reads that
 * recorded list through GetFormat, so ConvertToSqlDialect must have run on the same instance
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.QuaveRen.SectionReportModel;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.Design.ParameterAdapters
{
	internal abstract class ArParametersConverterBase : IParametersConverter
	{
		/// <summary>
		/// Report parameters looked up by name; a null lookup result means the name is not a report
		/// parameter.
		/// </summary>
		private readonly ParameterCollection _initialParams;
		private IList<AdapterQueryParameter> _queryParams;
		/// <summary>
		/// The format strings take {0} as the parameter name and {1} as the quote symbol from
		/// GetQuoteSymbol.
		/// </summary>
		protected string QueryCreatedParameterFormat;
		protected string ParameterFormat;
		/// <summary>
		/// Each pattern captures the name in group 1 and is applied in array order, so quoted forms
		/// listed before the bare form lose their quotes together with the placeholder.
		/// </summary>
		protected string[] QueryCreatedParametersRegex;
		protected string[] ParametersRegex;
		/// <summary>
		/// Finds every placeholder; the two indices below select its optional prefix group (-1 for
		/// none) and its name group.
		/// </summary>
		protected string CommonParametersRegex;
		protected int CommonParametersRegexPrefixIndex;
		protected int CommonParametersRegexIndex;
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
			_queryParams = GetQueryParams(query,dialect).ToArray();
			if (string.IsNullOrEmpty(query))
				return string.Empty;
			if (QueryCreatedParametersRegex == null)
				QueryCreatedParametersRegex = new string[] { };
			if (ParametersRegex == null)
				ParametersRegex = new string[] { };
			// For a named dialect with ParameterChar "@", '<%Id%>' becomes @Id; an unnamed dialect
			// emits only the marker.
			var sqlParametrFormat = string.Format(dialect.UnnamedParameters ? "{0}" : "{0}$1", dialect.ParameterChar);
			query = ReplaceParametersInQuery(query, ParametersRegex, sqlParametrFormat);
			query = ReplaceParametersInQuery(query, QueryCreatedParametersRegex, sqlParametrFormat);
			return query;
		}

		public string ConvertFromSqlDialect(string sql, IEnumerable<QueryParameterInfo> parameters, SqlDialect dialect)
		{
			if (string.IsNullOrEmpty(sql))
				return string.Empty;
			if (dialect.UnnamedParameters)
			{
				// Each parameter takes the next remaining marker from the left, so parameters must
				// arrive in the order their markers appear.
				foreach (var parameter in parameters)
				{
					sql = ReplaceFirst(sql, dialect.ParameterChar, string.Format(GetFormat(parameter),parameter.Name, GetQuoteSymbol(parameter.Type, dialect)));
				}
			}
			else
			{
				var parametersNames = new Dictionary<string, QueryParameterInfo>();
				foreach (var parameter in parameters)
					parametersNames[parameter.Name] = parameter;
				// Counts, for each name, how many other names start with it, ignoring case.
				var names = new string[parametersNames.Count];
				var counts = new int[parametersNames.Count];
				var index = 0;
				foreach (var name1 in parametersNames.Keys)
				{
					var count = 0;
					foreach (var name2 in parametersNames.Keys)
					{
						if (name1 != name2 && name2.StartsWith(name1, StringComparison.InvariantCultureIgnoreCase))
							count++;
					}
					counts[index] = count;
					names[index] = name1;
					index++;
				}
				// Ascending counts put the longer names first: with Id and IdType, IdType (count
				// 0) is replaced before Id (count 1), so replacing @Id cannot split @IdType.
				Array.Sort(counts, names);
				foreach (var name in names)
				{
					sql = sql.Replace(string.Format("{0}{1}", dialect.ParameterChar, name), string.Format(GetFormat(parametersNames[name]), name, GetQuoteSymbol(parametersNames[name].Type, dialect)));
				}
			}
			return sql;
		}

		private string GetFormat(QueryParameterInfo parameter)
		{
			var queryCreated = false;
			var queryParameter = _queryParams.FirstOrDefault(qp => qp.Name == parameter.Name);
			if (queryParameter != null)
			{
				queryCreated = queryParameter.QueryCreated;
			}
			else
			{
				var reportParameter = _initialParams[parameter.Name];
				if (reportParameter != null)
				{
					queryCreated = reportParameter.QueryCreated;
				}
			}
			if (!queryCreated)
			{
				return ParameterFormat;
			}
			// A null query-created format falls back to ParameterFormat.
			return QueryCreatedParameterFormat ?? ParameterFormat;
		}

		private static string GetQuoteSymbol(Type parameterType, SqlDialect dialect)
		{
			// A missing type is quoted as a string; a DateTime on a non-MsSql dialect gets #,
			// producing #<%Start%># with the chart format.
			switch ((parameterType ?? typeof(string)).Name)
			{
				case "String":
					return "'";
				case "Boolean":
					return dialect.Equals(SqlDialect.MsSql) ? "'" : string.Empty;
				case "DateTime":
					return dialect.Equals(SqlDialect.MsSql) ? "'" : "#";
				default:
					return string.Empty;
			}
		}

		private string ReplaceFirst(string text, string search, string replace)
		{
			// The search ignores case; the text comes back unchanged when the marker does not
			// occur.
			int pos = text.IndexOf(search, StringComparison.InvariantCultureIgnoreCase);
			if (pos < 0)
			{
				return text;
			}
			return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
		}

		private string ReplaceParametersInQuery(string query, string[] parametersRegex, string sqlParametrFormat)
		{
			foreach (var regex in parametersRegex)
				query = System.Text.RegularExpressions.Regex.Replace(query, regex, sqlParametrFormat);
			return query;
		}

		private IEnumerable<AdapterQueryParameter> GetQueryParams(string sql, SqlDialect dialect)
		{
			if (string.IsNullOrEmpty(sql))
				yield break;
			var names = new HashSet<string>();
			var matches = System.Text.RegularExpressions.Regex.Matches(sql, CommonParametersRegex);
			foreach (Match match in matches)
			{
				// Replacing the whole match with a single group extracts it: <%param:Id%> with
				// group 2 gives Id.
				var name = System.Text.RegularExpressions.Regex.Replace(match.Value, CommonParametersRegex, "$" + CommonParametersRegexIndex.ToString()).Trim();
				// Unnamed dialects keep repeats, since each occurrence is its own positional
				// marker.
				if (!dialect.UnnamedParameters && names.Contains(name))
					continue;
				names.Add(name);
				var prefix = CommonParametersRegexPrefixIndex >= 0 ? System.Text.RegularExpressions.Regex.Replace(match.Value, CommonParametersRegex, "$" + CommonParametersRegexPrefixIndex.ToString()) : null;
				// Lacking a prefix group, or lacking the param: prefix, marks the parameter as
				// query-created.
				var queryCreated = string.IsNullOrEmpty(prefix) || !prefix.StartsWith("param:");
				Type parameterType = null;
				// Names that are not report parameters keep a null type, which GetQuoteSymbol
				// later treats as a string.
				if (_initialParams[name] != null)
				{
					switch (_initialParams[name].Type)
					{
						case SectionReportModel.Parameter.DataType.DateTime:
							parameterType = typeof(DateTime);
							break;
						case SectionReportModel.Parameter.DataType.Boolean:
							parameterType = typeof(bool);
							break;
						default:
							parameterType = typeof(string);
							break;
					}
				}
				yield return new AdapterQueryParameter(queryCreated, name, parameterType);
			}
		}

		class AdapterQueryParameter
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
	}
}
