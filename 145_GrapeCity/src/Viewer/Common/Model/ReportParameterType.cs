/*
 * Value types a report parameter may hold: string, date-time, bool, int and float.
 */
namespace GrapeCity.Viewer.Common.Model
{
    public enum ReportParameterType
    {
        String,
        DateTime,
        Bool,
        Int,
        Float
    }

}
