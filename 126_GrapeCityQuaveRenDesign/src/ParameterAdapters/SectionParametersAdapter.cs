/*
 * Adds section report parameters for the query parameters a dataset uses. Only names not already
 * present as a report parameter key are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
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
			// Materializes the sequence once, because it is enumerated both by the base call and
			// by the loop below.
			var parameters = usedParameters as QueryParameterInfo[] ?? usedParameters.ToArray();
			base.EnsureParameters(parameters, dataSet, dialect);
			foreach (var parameter in parameters)
			{
				// Key matching is ordinal and case-sensitive, so a name differing only in case is
				// added as a new parameter.
				if (_sectionReport.Parameters.OfType<Parameter>().Any(x => string.Equals(x.Key, parameter.Name, StringComparison.Ordinal))) continue;
				var p = new Parameter();
				SetupParamValues(p, parameter);
				_sectionReport.Parameters.Add(p);
			}
		}

		private static void SetupParamValues(Parameter p, QueryParameterInfo parameter)
		{
			p.Key = parameter.Name;
			p.Type = GetSectionParameterDataType(parameter.Type);
			// QueryCreated false makes the section converter write this parameter back as
			// <%param:name%>.
			p.QueryCreated = false;
			p.Prompt = ParameterPromptGenerator.GeneratePrompt(parameter.Name);
		}

		/// <summary>
		/// Only bool and DateTime map to their own types; every other type, including null, becomes
		/// String.
		/// </summary>
		private static Parameter.DataType GetSectionParameterDataType(Type type)
		{
			if (type == typeof(bool))
			{
				return Parameter.DataType.Boolean;
			}
			if (type == typeof(DateTime))
			{
				return Parameter.DataType.DateTime;
			}
			return Parameter.DataType.String;
		}
	}
}
