/*
 * Names a report item by reference string and also holds the item itself; both properties are
 * writable.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public interface INavigationItem
	{
		string ReportItemReference
		{
			get;
			set;
		}

		IReportItem ReportItem
		{
			get;
			set;
		}
	}
}
