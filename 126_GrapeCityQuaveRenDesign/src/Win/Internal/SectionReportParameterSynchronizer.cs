/*
 * Runs the base query-parameter synchronization, then makes sure every parameter the query uses
 * also exists in the section report's own Parameters collection. Each missing name is added with a
 * prompt and a mapped data type. Existing entries are matched by ordinal key and are never
 * changed.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using QueryParameterInfo = GrapeCity.QuaveRen.QueryDesigner.Implementation.QueryParameterInfo;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using Parameter = GrapeCity.QuaveRen.SectionReportModel.Parameter;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal class SectionReportParameterSynchronizer : QueryParameterSynchronizerBase
    {
        private readonly SectionReport _sectionReport;

        public SectionReportParameterSynchronizer(SectionReport sectionReport)
        {
            _sectionReport = sectionReport;
        }

        public override void EnsureParameters(System.Collections.Generic.IEnumerable<QueryParameterInfo> usedParameters, IDataSet dataSet, SqlDialect dialect)
        {
            // Materialized once because both the base call and the loop enumerate the parameters.
            QueryParameterInfo[] parameterArray = usedParameters as QueryParameterInfo[] ?? usedParameters.ToArray();
            base.EnsureParameters(parameterArray, dataSet, dialect);
            for (var index = 0; index < parameterArray.Length; index++)
            {
                QueryParameterInfo parameter = parameterArray[index];
                // If a name repeats in the array, the first pass adds it and later passes find it
                // here and skip it.
                if (_sectionReport.Parameters.OfType<Parameter>()
                    .Any(x => string.Equals(x.Key, parameter.Name, StringComparison.Ordinal)))
                    continue;
                var p = new Parameter();
                SetupParamValues(p, parameter);
                _sectionReport.Parameters.Add(p);
            }

        }
        private static void SetupParamValues(Parameter p, QueryParameterInfo parameter)
        {
            p.Key = parameter.Name;
            p.Type = GetSectionParameterDataType(parameter.Type);
            p.QueryCreated = false;
            p.Prompt = ParameterPromptFactory.GeneratePrompt(parameter.Name);
        }

        /// <summary>
        /// Only bool and DateTime get their own types, with DateTime mapping to Date. Numeric
        /// types, including int, become String, unlike in ReportParameterTypeMapper.
        /// </summary>
        private static Parameter.DataType GetSectionParameterDataType(Type type)
        {
            if (type == typeof(bool))
                return Parameter.DataType.Boolean;
            if (type == typeof(DateTime))
                return Parameter.DataType.Date;
            return Parameter.DataType.String;
        }
    }
}
