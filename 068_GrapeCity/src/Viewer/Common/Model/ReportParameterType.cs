/*
 * Value types a report parameter can declare.
 */
namespace GrapeCity.Viewer.Common.Model
{
    using System;

    public enum ReportParameterType
    {
        String,
        DateTime,
        Bool,
        Int,
        Float
    }
}
