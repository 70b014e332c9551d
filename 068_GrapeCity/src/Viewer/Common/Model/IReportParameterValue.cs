/*
 * One selectable parameter value: position, display label and underlying value.
 */
namespace GrapeCity.Viewer.Common.Model
{
    using System;

    public interface IReportParameterValue
    {
        int Index { get; }

        string Label { get; }

        object Value { get; }
    }
}
