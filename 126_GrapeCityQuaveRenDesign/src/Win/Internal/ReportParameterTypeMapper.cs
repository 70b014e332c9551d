/*
 * Maps a CLR type to a report parameter data type: int to Integer, float, double and decimal to
 * Float, plus bool and DateTime. Any other type, such as long, falls back to String.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal class ReportParameterTypeMapper   
    {
        public static ReportParameterDataType GetReportParameterDataType(Type type)
        {
            if (type == typeof(int))
                return ReportParameterDataType.Integer;
            if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                return ReportParameterDataType.Float;
            if (type == typeof(bool))
                return ReportParameterDataType.Boolean;
            if (type == typeof(DateTime))
                return ReportParameterDataType.DateTime;
            return ReportParameterDataType.String;
        }
    }
}
