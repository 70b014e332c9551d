/*
 * Extends the base adapter so that every parameter used in a query also exists in the section
 * report's parameter list. Any name not yet there is added as an ordinary parameter, with a
 * generated prompt and a type derived from the query.
 */
using GrapeCity.QuaveRen.Design.QueryDesignerImpl;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Parameter = GrapeCity.QuaveRen.SectionReportModel.Parameter;

namespace GrapeCity.QuaveRen.Design.ParameterAdapters
{
    internal class SectionParametersAdapter : ArParametersAdapter
    {
        private readonly SectionReport _sectionReport;
        public SectionParametersAdapter(SectionReport sectionReport)
        {
            _sectionReport = sectionReport;
        }

        public override void EnsureParameters(IEnumerable<QueryParameterInfo> usedParameters, IDataSet dataSet, SqlDialect dialect)
        {
            // Materialized once because the sequence is read by the base call and again by the
            // loop.
            var usedParams = usedParameters as QueryParameterInfo[] ?? usedParameters.ToArray();
            base.EnsureParameters(usedParams, dataSet, dialect);
            foreach (var parameter in usedParams)
            {
                // Checks the live list by exact key, so a name repeated in usedParams is added
                // only once.
                if (_sectionReport.Parameters.OfType<Parameter>().Any(x => string.Equals(x.Key, parameter.Name, StringComparison.Ordinal)))
                {
                    continue;
                }
                var newParam = new Parameter();
                SetupParamValues(newParam, parameter);
                _sectionReport.Parameters.Add(newParam);
            }
        }

        private static void SetupParamValues(Parameter p, QueryParameterInfo parameter)
        {
            p.Key = parameter.Name;
            p.Type = GetSectionParameterDataType(parameter.Type);
            // Marks the parameter as not query-created. ArParametersConverterBase reads this flag
            // when it chooses which markup to write back.
            p.QueryCreated = false;
            p.Prompt = ParameterPromptGenerator.GeneratePrompt(parameter.Name);
        }

        /// <summary>
        /// Only bool and DateTime get their own data types. All other types, including null, become
        /// String.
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
