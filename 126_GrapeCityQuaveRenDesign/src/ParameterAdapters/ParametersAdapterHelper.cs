/*
 * Maps a CLR type to a page report parameter data type. Only int becomes Integer; float, double
 * and decimal become Float. Any other type, including null, falls back to String.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.ParameterAdapters
{
	internal class ParametersAdapterHelper
	{
		public static ReportParameterDataType GetReportParameterDataType(Type type)
		{
			if (type == typeof(int))
			{
				return ReportParameterDataType.Integer;
			}
			if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
			{
				return ReportParameterDataType.Float;
			}
			if (type == typeof(bool))
			{
				return ReportParameterDataType.Boolean;
			}
			if (type == typeof(DateTime))
			{
				return ReportParameterDataType.DateTime;
			}
			return ReportParameterDataType.String;
		}
	}
}
