/*
 * Maps a CLR type to a page report parameter data type. int becomes Integer, and float, double and
 * decimal become Float. bool becomes Boolean and DateTime becomes DateTime. Anything else,
 * including null or long, becomes String.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;

namespace GrapeCity.QuaveRen.Design.ParameterAdapters
{
    internal class ParametersAdapterHelper
    {
        public static ReportParameterDataType GetReportParameterDataType(Type type)
        {
            if (type == typeof(int)) return ReportParameterDataType.Integer;

            if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                return ReportParameterDataType.Float;

            if (type == typeof(bool))
                return ReportParameterDataType.Boolean;

            if (type == typeof(DateTime)) return ReportParameterDataType.DateTime;

            return ReportParameterDataType.String;
        }
    }
}
