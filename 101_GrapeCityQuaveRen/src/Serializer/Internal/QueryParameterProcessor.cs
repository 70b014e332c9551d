/*
 * Rewrites parameter markers embedded in a data set query into provider placeholders and records
 * matching query parameters on the DataSet. Declaration markers carry pipe-separated settings and
 * yield a query parameter bound to a report parameter built from them. Usage markers of the form
 * <%param:name%> yield a query parameter bound by name. Both kinds of match are queued by position
 * and run in query order, filling parameterPlaceholders, which then drives the text replacement:
 * @name for SQL, ? for ODBC and OLE DB.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Imports.Rpx;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using Parameter = GrapeCity.QuaveRen.SectionReportModel.Parameter;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    internal static class QueryParameterProcessor
    {
        private const string BooleanParameter = "B";
        private const string DateParameter = "D";

        internal static void ProcessQueryParameters(ref string query, DataSource dataSource, DataSet dataSet)
        {
            var parameterPlaceholders = new Dictionary<string, string>();
            // Markers are processed in the order they stand in the query, so the query parameters
            // follow the order of the positional ? placeholders.
            var parameterProcessing = new SortedDictionary<int, System.Action>();
            // A repeated marker text becomes a second ? for ODBC and OLE DB, which needs its own
            // query parameter; a named @name placeholder reuses the first one.
            var isPositional = dataSource.ConnectionProperties.DataProvider == "ODBC" || dataSource.ConnectionProperties.DataProvider == "OLEDB";
            // Matches <%...%> not starting with param, plus one optional quote, comma, double
            // quote or # on each side, so surrounding quotes are replaced along with the marker;
            // group 2 is the declaration text.
            var declarationPattern = new Regex(@"([',""#]?<%)(?!param)(.+?)(%>[',""#]?)");

            foreach (Match match in declarationPattern.Matches(query))
            {
                var matchText = match.ToString();
                var declaration = match.Result("$2");
                // The work is deferred because usage matches are found in a second pass, and
                // keying by match.Index lets both kinds run interleaved in text order.
                parameterProcessing.Add(match.Index, () =>
                {
                    // A repeated declaration text reuses the parameter added for its first occurrence.
                    if (parameterPlaceholders.ContainsKey(matchText) && !isPositional)
                    {
                        return;
                    }
                    ProcessParameterDeclaration(dataSet, declaration);
                    var name = ParameterNameFromDeclaration(declaration);
                    parameterPlaceholders[matchText] = name;
                });
            }
            
            // Usage markers take the same optional surrounding character, except #, and group 2 is
            // the bare name.
            var usagePattern = new Regex(@"([',""]?<%param:)(.+?)(%>[',""]?)");
            foreach (Match match in usagePattern.Matches(query))
            {
                var matchText = match.ToString();
                var usage = match.Result("$2");
                parameterProcessing.Add(match.Index, () =>
                {
                    if (parameterPlaceholders.ContainsKey(matchText) && !isPositional)
                    {
                        return;
                    }
                    ProcessParameterUsage(dataSet, usage);
                    var name = ParameterNameFromUsage(usage);
                    parameterPlaceholders[matchText] = name;
                });
            }

            foreach (var processParameter in parameterProcessing.Values)
            {
                processParameter();
            }
            // SQL gets named @name placeholders; ODBC and OLE DB get positional ?, so parameter
            // order follows the order of the markers in the query.
            switch (dataSource.ConnectionProperties.DataProvider)
            {
                case "SQL":
                    foreach (var placeholder in parameterPlaceholders)
                    {
                        // Example: SELECT * FROM T WHERE Id = '<%Id|Enter id|5|S|true%>' becomes
                        // SELECT * FROM T WHERE Id = @Id, with the quotes going along with the
                        // marker; Replace swaps every occurrence of each matched text.
                        query = query.Replace(placeholder.Key, "@" + placeholder.Value);
                    }
                    break;
                case "ODBC":
                case "OLEDB":
                    foreach (var placeholder in parameterPlaceholders)
                    {
                        query = query.Replace(placeholder.Key, "?");
                    }
                    break;
                default:
                    // Other providers keep their markers in the text, though query parameters have
                    // already been added.
                    Trace.TraceWarning(Strings.DataSourceNotSupported, dataSource);
                    break;
            }
        }

        private static string ParameterNameFromDeclaration(string parameterDeclaration)
        {
            // The name is the first pipe segment, e.g. Id in Id|Enter id|5|S|true.
            var arDeclaration = parameterDeclaration.Split('|');
            if (arDeclaration.Length < 1)
            {
                return null;
            }
            return arDeclaration[0];
        }

        private static string ParameterNameFromUsage(string parameterUsage)
        {
            // A usage marker's whole inner text is the name.
            return parameterUsage;
        }

        private static void ProcessParameterDeclaration(DataSet currentDataSet, string parameterDeclaration)
        {
            // Segments are name|prompt|default|type|promptUser. A fixed array of five leaves
            // absent trailing segments null, and CopyTo throws ArgumentException if a declaration
            // has more than five.
            var parameterSegments = new string[5];

            parameterDeclaration.Split('|').CopyTo(parameterSegments, 0);

            string parameterName = parameterSegments[0];
            string prompt = parameterSegments[1];
            string defaultValue = parameterSegments[2];
            string sqlType = parameterSegments[3];
            string promptUser = parameterSegments[4];

            if (parameterName == null)
            {
                Trace.TraceWarning(Strings.UnknownSqlParameterDeclaration, parameterDeclaration);
                return;
            }

            var parameter = new Parameter();
            parameter.Key = parameterName;

            if (prompt != null)
            {
                parameter.Prompt = prompt;
            }

            if (defaultValue != null)
            {
                parameter.DefaultValue = defaultValue;
            }

            // D gives Date, B gives Boolean, and any other given type gives String; with no fourth
            // segment, Type keeps the Parameter default.
            if (sqlType != null)
            {
                switch (sqlType)
                {
                    case DateParameter:
                        parameter.Type = Parameter.DataType.Date;
                        break;
                    case BooleanParameter:
                        parameter.Type = Parameter.DataType.Boolean;
                        break;
                    default:
                        parameter.Type = Parameter.DataType.String;
                        break;
                }
            }

            if (promptUser != null)
            {
                bool isPromptUser;
                // bool.TryParse accepts true or false in any letter case; other text leaves
                // PromptUser at its default.
                if (bool.TryParse(promptUser, out isPromptUser))
                {
                    parameter.PromptUser = isPromptUser;
                }
            }

            // The ReportParameter built here is only used for its name on the query parameter.
            var reportParameter = ConvertReportParameter(parameter);
            currentDataSet.Query.QueryParameters.Add(CreateQueryParameterForReportParameter(reportParameter));
        }

        private static void ProcessParameterUsage(DataSet currentDataSet, string parameterName)
        {
            // Only a query parameter is added, and it refers to a report parameter of the same
            // name through a Parameters! expression.
            var queryParameter = new QueryParameter
            {
                Name = parameterName,
                Value = ExpressionInfo.FromString($"=Parameters!{parameterName}.Value")
            };
            currentDataSet.Query.QueryParameters.Add(queryParameter);
        }

        private static QueryParameter CreateQueryParameterForReportParameter(ReportParameter reportParameter)
        {
            return new QueryParameter
            {
                Name = reportParameter.Name,
                Value = ExpressionInfo.FromString($"=Parameters!{reportParameter.Name}.Value")
            };
        }

        internal static ReportParameter ConvertReportParameter(Parameter arParameter)
        {
            var result = new ReportParameter
            {
                Name = ReportConverter.ReportParameterNameFromKey(arParameter.Key)
            };
            var index = result.DefaultValue.Values.Add(ExpressionInfo.FromString(arParameter.DefaultValue));
            // A parameter that does not prompt the user is hidden, and an empty prompt falls back
            // to the parameter name; e.g. Id|Enter id|5|S|true gives a visible parameter prompted
            // Enter id with default 5.
            result.Hidden = !arParameter.PromptUser;
            result.Prompt = !string.IsNullOrEmpty(arParameter.Prompt) ? arParameter.Prompt : result.Name;
            result.DataType = ConvertParameterType(arParameter.Type);
            return result;
        }

        private static ReportParameterDataType ConvertParameterType(Parameter.DataType arParameter)
        {
            switch (arParameter)
            {
                case Parameter.DataType.Boolean:
                    return ReportParameterDataType.Boolean;
                case Parameter.DataType.Date:
                    // Date maps to DateTime; an unrecognised type logs a warning and falls back to
                    // String.
                    return ReportParameterDataType.DateTime;
                case Parameter.DataType.String:
                    return ReportParameterDataType.String;
                default:
                    Trace.TraceWarning(Strings.UnknownParameterType, arParameter , ReportParameterDataType.String);
                    return ReportParameterDataType.String;
            }
        }
    }
}
