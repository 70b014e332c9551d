/*
 * Describes one report parameter and holds its value: type, prompt and input rules, a current
 * Value, available and selected value lists, validation state and dependent parameters. Property
 * changes are reported through INotifyPropertyChanged.
 */
namespace GrapeCity.Viewer.Common.Model
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    public interface IReportParameter : INotifyPropertyChanged
    {
        string Name { get; }
        ReportParameterType ParameterType { get; }
        string Prompt { get; }
        bool Nullable { get; }
        bool MultiLine { get; }
        bool MultiValue { get; }
        bool DefinesValidValues { get; }
        bool AllowEmpty { get; }
        bool DateOnly { get; }
        /// <summary>
        /// Value is typed as object, so its contents are read together with ParameterType.
        /// </summary>
        object Value { get; set; }
        IList<IReportParameterValue> AvailableValues { get; }
        IList<IReportParameterValue> Values { get; }
        ErrorState State { get; }
        IList<IReportParameter> DependantParameters { get; }
        string ExtendedInfo { get; }
        bool SelectAll { get; set; }
    }
}
