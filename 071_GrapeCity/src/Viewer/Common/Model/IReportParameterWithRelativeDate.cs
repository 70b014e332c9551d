/*
 * Adds relative-date support to a report parameter: an on/off switch plus settable start, shift
 * and range date parts.
 */
using System.ComponentModel;

namespace GrapeCity.Viewer.Common.Model
{
	public interface IReportParameterWithRelativeDate : IReportParameter, INotifyPropertyChanged
	{
		bool IsRelativeDate { get; set; }

		RelativeDatePart StartDatePart { get; set; }
		
		RelativeDatePart ShiftDatePart { get; set; }

		RelativeDatePart RangeDatePart { get; set; }
	}
}
