using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.Viewer.Common.Model
{

    /// <summary>
    /// Interface of a report parameter.
    /// </summary>
    public interface IReportParameter : INotifyPropertyChanged
    {
        /// <summary>
        /// The name of the parameter used when invoking the report instance.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The type of the parameter.
        /// </summary>
        ReportParameterType ParameterType { get; }

        /// <summary>
        /// The prompt text shown to a user when running this report.
        /// </summary>
        string Prompt { get; }

        /// <summary>
        /// If <code>true</code>, this parameter can hold a NULL value.
        /// </summary>
        bool Nullable { get; }

        /// <summary>
        /// If <code>true</code>, this parameter can hold a list of multiple values.
        /// </summary>
        bool MultiLine { get; }

        /// <summary>
        /// If <code>true</code>, multiple values for this parameter can be specified.
        /// </summary>
        bool MultiValue { get; }

        /// <summary>
        /// If <code>true</code>, the parameter must be provided even if the parameter
        /// <see cref="Nullable" /> property is set <code>true</code>.
        /// </summary>
        bool AllowEmpty { get; }

        /// <summary>
        /// If <code>true</code>, the parameter type of ReportParameterType is DateTime,
        /// should ignore the Time part of the value, e.g. the<br/>
        /// valueDate6/1/2007 9:00:000 is treated as the valueDate6/1/2007.
        /// </summary>
        bool DateOnly { get; }

        /// <summary>
        /// Current value of the parameter.
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// The list of available values from which the user can choose, according
        /// to the <see cref="Nullable" /> and <see cref="MultiValue" /> properties.
        /// </summary>
        IList<IReportParameterValue> AvailableValues { get; }

        /// <summary>
        /// Current values of the parameter.
        /// </summary>
        IList<IReportParameterValue> Values { get; }

        /// <summary>
        /// Indicated the overall state of this parameter, and thus whether the report
        /// can run now.
        /// </summary>
        ErrorState State { get; }

        /// <summary>
        /// The list of parameters that this parameter depends on.
        /// </summary>
        IList<IReportParameter> DependantParameters { get; }

        /// <summary>
        /// Additional text (information about valid parameter values, error conditions etc)
        /// that could be displayed to the user.
        /// </summary>
        string ExtendedInfo { get; }
    }

}
