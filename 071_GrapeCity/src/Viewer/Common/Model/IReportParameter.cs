/*
 * Describes one report parameter for the viewer: its name, type, prompt and constraint flags, a
 * settable Value, its available and current value lists, its validation state and its dependent
 * parameters. INotifyPropertyChanged lets bindings follow changes.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.Viewer.Common.Model
{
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

		object Value { get; set; }

		IList<IReportParameterValue> AvailableValues { get; }

		IList<IReportParameterValue> Values { get; }

		ErrorState State { get; }

		IList<IReportParameter> DependantParameters { get; }

		string ExtendedInfo { get; }

		bool SelectAll { get; set; }

	}
}
