/*
 * One parameter value, with its index and display label.
 */
namespace GrapeCity.Viewer.Common.Model
{
	public interface IReportParameterValue
	{
		int Index { get; }

		string Label { get; }

		object Value { get; }
	}
}
