/*
 * Report parameter that can express a date relatively through start, shift and range parts,
 * switched by IsRelativeDate.
 */
namespace GrapeCity.Viewer.Common.Model
{
    using System.ComponentModel;

    public interface IReportParameterWithRelativeDate : IReportParameter, INotifyPropertyChanged
    {
        bool IsRelativeDate { get; set; }
        RelativeDatePart StartDatePart { get; set; }
        RelativeDatePart ShiftDatePart { get; set; }
        RelativeDatePart RangeDatePart { get; set; }
    }
}
