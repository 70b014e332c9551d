/*
 * Rewrites the <% %> placeholders in a report query into provider syntax and records matching
 * query parameters on the data set. ProcessQueryParameters finds declarations ("<%name|...%>") and
 * usages ("<%param:name%>") and queues one action per match, keyed by position. It then runs the
 * actions in query order; each one adds a query parameter and records its replacement text in a
 * map that all actions share. The map is finally applied as "@name" for the SQL provider and as
 * "?" for ODBC and OLEDB.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using Parameter = GrapeCity.QuaveRen.SectionReportModel.Parameter;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.Imports.Rpx.Utils
{
    internal static class ParameterConverter
    {
        /// <summary>
        /// Type codes in the fourth part of a declaration; any other non-null code means string.
        /// </summary>
        private const string BooleanParameter = "B";
        private const string DateParameter = "D";

        internal static void ProcessQueryParameters(ref string query, DataSource dataSource, DataSet dataSet)
        {
            Dictionary<string, string> replacementMap = new Dictionary<string, string>();
            // Keyed by match index, so declarations and usages run in the order they appear in the
            // text. That keeps the query parameters in line with positional "?" markers.
            var parameterProcessing = new SortedDictionary<int, System.Action>();
            // A repeated parameter text becomes a second "?" for ODBC and OLEDB, which needs its own query
            // parameter; a named "@" parameter is reused.
            var isPositional = dataSource.ConnectionProperties.DataProvider == "ODBC" || dataSource.ConnectionProperties.DataProvider == "OLEDB";

            // Regular expression for SQL parameters in the form <% parameter_name%>. The name mustn't contain the
            // prefix param, which is used for the parameters with usage.
            Regex sqlTemplateVariableRegex = new Regex(@"([',""#]?<%)(?!param)(.+?)(%>[',""#]?)");
            // A quote, comma or # right before or after the placeholder is part of the match and
            // is replaced along with it; for example "'<%name%>'" becomes "@name" with the quotes
            // gone.
            foreach (Match match in sqlTemplateVariableRegex.Matches(query))
            {
                // Group 2 is the whole declaration between the delimiters, e.g. "id|Enter id|5"
                // from "<%id|Enter id|5%>".
                var parameterName = match.Result("$2");
                var matchText = match.ToString();
                // The closure captures the shared replacementMap and isPositional; it does nothing
                // until the sorted loop below runs it.
                parameterProcessing.Add(match.Index, () =>
                {
                    // For SQL, a repeated placeholder text is handled once, so "<%id%> OR <%id%>"
                    // yields one query parameter. For ODBC and OLEDB each occurrence adds its own,
                    // giving two in that example.
                    if (replacementMap.ContainsKey(matchText) && !isPositional)
                        return;
                    ProcessParameterDeclaration(dataSet, parameterName);
                    var replacementName = ParameterNameFromDeclaration(parameterName);
                    replacementMap[matchText] = replacementName;
                });
            }

            // Regular expression for SQL parameters in the form <%param:first_name%>.
            Regex sqlTemplateVariableUsageRegex = new Regex(@"([',""]?<%param:)(.+?)(%>[',""]?)");
            // Unlike the declaration pattern, this one takes no "#" around the placeholder.
            foreach (Match match in sqlTemplateVariableUsageRegex.Matches(query))
            {
                var parameterName = match.Result("$2");
                var matchText = match.ToString();
                parameterProcessing.Add(match.Index, () =>
                {
                    if (replacementMap.ContainsKey(matchText) && !isPositional)
                        return;
                    ProcessParameterUsage(dataSet, parameterName);
                    var replacementName = ParameterNameFromUsage(parameterName);
                    replacementMap[matchText] = replacementName;
                });
            }

            // Runs every queued action in ascending match position.
            foreach (var processParameter in parameterProcessing.Values)
            {
                processParameter();
            }

            switch (dataSource.ConnectionProperties.DataProvider)
            {
                case "SQL":
                    // Each key is replaced everywhere in the query, so all copies of a repeated
                    // placeholder get the same "@name".
                    foreach (var replacement in replacementMap)
                    {
                        query = query.Replace(replacement.Key, $"@{replacement.Value}");
                    }
                    break;

                case "ODBC":
                case "OLEDB":
                    foreach (var replacement in replacementMap)
                    {
                        // Every occurrence becomes a bare "?", so the markers match the query
                        // parameters only by their order.
                        query = query.Replace(replacement.Key, "?");
                    }
                    break;

                // Any other provider keeps the query text unchanged after a warning, although the
                // query parameters were already added to the data set.
                default:
                    Trace.TraceWarning(Strings.DataSourceNotSupported, dataSource);
                    break;
            }
        }

        private static string ParameterNameFromDeclaration(string parameterDeclaration)
        {
            var declarationSplit = parameterDeclaration.Split('|');
            if (declarationSplit.Length < 1)
            {
                return null;
            }
            return declarationSplit[0];
        }

        private static string ParameterNameFromUsage(string parameterUsage)
        {
            // Usages are already bare names, so they are returned unchanged.
            return parameterUsage;
        }

        private static void ProcessParameterDeclaration(DataSet currentDataSet, string parameterDeclaration)
        {
            // Declarations are defined in the form "param_name|prompt|defaultValue|type|prompt_user" where "prompt", "defaultValue", "type" and
            // "prompt_user" are optional.
            var declarationSplit = new string[5];
            // Missing trailing parts stay null in the five-slot array, so "id|Enter id" leaves
            // default, type and prompt_user null. More than five parts make CopyTo throw.
            parameterDeclaration.Split('|').CopyTo(declarationSplit, 0);
            var name = declarationSplit[0];
            var prompt = declarationSplit[1];
            var defaultValue = declarationSplit[2];
            var type = declarationSplit[3];
            var promptUser = declarationSplit[4];

            if (name == null)
            {
                Trace.TraceWarning(Strings.UnknownSqlParameterDeclaration, parameterDeclaration);
                return; // Without a name there's nothing we can do, just stop processing.
            }

            Parameter arParameter = new Parameter();
            arParameter.Key = name;

            if (prompt != null)
            {
                arParameter.Prompt = prompt;
            }

            if (defaultValue != null)
            {
                arParameter.DefaultValue = defaultValue;
            }

            // A null type keeps the Parameter's own default type; "B" and "D" pick boolean and
            // date, and any other code picks string.
            if (type != null)
            {
                switch (type)
                {
                    case BooleanParameter:
                        arParameter.Type = Parameter.DataType.Boolean;
                        break;

                    case DateParameter:
                        arParameter.Type = Parameter.DataType.Date;
                        break;

                    default:
                        arParameter.Type = Parameter.DataType.String;
                        break;
                }
            }

            // Only text that bool.TryParse accepts, such as "true" or "False", changes PromptUser;
            // any other text is ignored.
            if (promptUser != null && bool.TryParse(promptUser, out var uPrompt))
            {
                arParameter.PromptUser = uPrompt;
            }

            // Only the converted parameter's name is used, to name the query parameter and build
            // its =Parameters!name.Value expression.
            var reportParameter = ConvertReportParameter(arParameter);

            currentDataSet.Query.QueryParameters.Add(CreateQueryParameterForReportParameter(reportParameter));
        }

        private static void ProcessParameterUsage(DataSet currentDataSet, string parameterName)
        {
            // The value refers to the report parameter by the usage name as written, without
            // passing it through ReportParameterNameFromKey.
            var queryParameter = new QueryParameter
            {
                Name = parameterName, // No encoding of first character
                Value = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString($"=Parameters!{parameterName}.Value")
            };
            currentDataSet.Query.QueryParameters.Add(queryParameter);
        }

        private static QueryParameter CreateQueryParameterForReportParameter(ReportParameter reportParameter)
        {
            return new QueryParameter
            {
                Name = reportParameter.Name, // No encoding of first character
                Value = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString($"=Parameters!{reportParameter.Name}.Value")
            };
        }

        /// <summary>
        /// The name comes from ReportParameterNameFromKey, and the parameter is hidden unless
        /// PromptUser is set. An empty or null prompt falls back to that name.
        /// </summary>
        internal static ReportParameter ConvertReportParameter(Parameter arParameter)
        {
            var parameter = new ReportParameter();
            parameter.Name = PropertyConverter.ReportParameterNameFromKey(arParameter.Key);
            parameter.DefaultValue.Values.Add(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(arParameter.DefaultValue));
            parameter.Hidden = !arParameter.PromptUser;
            parameter.Prompt = !string.IsNullOrEmpty(arParameter.Prompt) ? arParameter.Prompt : parameter.Name;
            parameter.DataType = ConvertParameterType(arParameter.Type);
            return parameter;
        }

        private static ReportParameterDataType ConvertParameterType(Parameter.DataType arParameter)
        {
            // Date maps to DateTime; an unrecognized type logs a warning and falls back to String.
            switch (arParameter)
            {
                case Parameter.DataType.Boolean:
                    return ReportParameterDataType.Boolean;

                case Parameter.DataType.Date:
                    return ReportParameterDataType.DateTime;

                case Parameter.DataType.String:
                    return ReportParameterDataType.String;

                default:
                    Trace.TraceWarning(Strings.UnknownParameterType, arParameter, "String");
                    return ReportParameterDataType.String;
            }
        }
    }
}
