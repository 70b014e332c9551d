using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.Viewer.Common.Model
{
	/// <summary>
	/// Defines error state of a report parameter.
	/// </summary>
	public enum ErrorState
	{
		/// <summary>
		/// Parameter value is valid.
		/// </summary>
		Ok,
		/// <summary>
		/// A value is required but not yet given.
		/// </summary>
		ExpectValue,
		/// <summary>
		/// Parameters this one depends on are not yet resolved.
		/// </summary>
		HasOutstandingDependencies,
		/// <summary>
		/// The given value failed validation.
		/// </summary>
		ValidationFailed,
		/// <summary>
		/// Values that come from a data query could not be obtained.
		/// </summary>
		DynamicValuesUnavailable,
		/// <summary>
		/// Values are being fetched.
		/// </summary>
		Communicating,
		/// <summary>
		/// Validation is in progress.
		/// </summary>
		IsValidation
	}

	/// <summary>
	/// Defines data type of a report parameter.
	/// </summary>
	public enum ReportParameterType
	{
		/// <summary>
		/// Text value.
		/// </summary>
		String,
		/// <summary>
		/// Date and time value.
		/// </summary>
		DateTime,
		/// <summary>
		/// Boolean value.
		/// </summary>
		Bool,
		/// <summary>
		/// Integer value.
		/// </summary>
		Int,
		/// <summary>
		/// Floating-point value.
		/// </summary>
		Float
	}

	/// <summary>
	/// Describes report parameter.
	/// </summary>
	public interface IReportParameter: INotifyPropertyChanged
	{
		/// <summary>
		/// Gets parameter name.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets parameter data type.
		/// </summary>
		ReportParameterType ParameterType { get; }

		/// <summary>
		/// Gets parameter prompt.
		/// </summary>
		string Prompt { get; }

		/// <summary>
		/// Gets a value indicating whether the parameter is nullable (can be set to null).
		/// </summary>
		bool Nullable { get; }

		/// <summary>
		/// Gets a value indicating whether multiple lines are allowed when editing a string parameter.
		/// </summary>
		bool MultiLine { get; }

		/// <summary>
		/// Gets a value indicating whether the parameter acceprts multiple values.
		/// </summary>
		bool MultiValue { get; }

		/// <summary>
		/// Gets whether the parameter restricts its value to a defined list, given in
		/// AvailableValues.
		/// </summary>
		bool DefinesValidValues { get; }

		/// <summary>
		/// Gets a value indicating whether the parameter is a string and can accept empty value (limited to string).
		/// </summary>
		bool AllowEmpty { get; }

		/// <summary>
		/// Gets a value indicating whether the parameter is a date and only date part is considered while time part is ignored (limited to DateTime)..
		/// </summary>
		bool DateOnly { get; }

		/// <summary>
		/// Gets a string specifing parameter display format..
		/// </summary>
		string DisplayFormat { get; }

		/// <summary>
		/// Gets or sets parameter value.
		/// </summary>
		object Value { get; set; }

		/// <summary>
		/// Gets collection of the available parameter values.
		/// </summary>
		IList<IReportParameterValue> AvailableValues { get; }

		/// <summary>
		/// Gets the collection of selected parameter values.
		/// </summary>
		IList<IReportParameterValue> Values { get; }

		/// <summary>
		/// Gets document error state.
		/// </summary>
		ErrorState State { get; }

		/// <summary>
		/// Gets list of parameters that depend on this parameter in some way.
		/// </summary>
		IList<IReportParameter> DependantParameters { get; }

		/// <summary>
		/// Gets extended parameter information.
		/// </summary>
		string ExtendedInfo { get; }

		/// <summary>
		/// Gets or sets value indicating that the parameter is set to all parameter values.
		/// </summary>
		bool SelectAll { get; set; }
	}

	/// <summary>
	/// Describes report parameter that can accept relative dates.
	/// </summary>
	public interface IReportParameterWithRelativeDate: IReportParameter, INotifyPropertyChanged
	{
		/// <summary>
		/// Gets or sets a value indicating whether the parameter value is a date (limited to DateTime).
		/// </summary>
		bool IsRelativeDate { get; set; }

		/// <summary>
		/// Gets or sets a part of date to use as a starting date.
		/// </summary>
		RelativeDatePart StartDatePart { get; set; }

		/// <summary>
		/// Gets or sets a part of date to use as a shift from the starting date.
		/// </summary>
		RelativeDatePart ShiftDatePart { get; set; }

		/// <summary>
		/// Gets or sets a part of date to use to define the date range.
		/// </summary>
		RelativeDatePart RangeDatePart { get; set; }
	}

	/// <summary>
	/// Represents a value of report parameter.
	/// </summary>
	public interface IReportParameterValue
	{
		/// <summary>
		/// Gets the index of value in parameter collection.
		/// </summary>
		int Index { get; }

		/// <summary>
		/// Gets the value label (display string).
		/// </summary>
		string Label { get; }

		/// <summary>
		/// Gets the value.
		/// </summary>
		object Value { get; }
	}

	/// <summary>
	/// Defines parameterized report.
	/// </summary>
	public interface IParameterizedReport
	{
		/// <summary>
		/// Gets report parameters.
		/// </summary>
		IList<IReportParameter> Parameters { get; }

		/// <summary>
		/// Re-executes report to get valid and available values.
		/// </summary>
		void Refresh();
	}
}
