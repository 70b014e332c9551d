/*
 * The base for data points: shape, item, color, size, style and tooltip text. selected is a
 * settable bool, while filtered is a settable double.
 */
using DataVisualization.options;

namespace DataVisualization.models
{
	public interface IPointModel : IDataModel, IModel
	{
		IShape Shape { get; }
		object item { get; }
		string color { get; }
		string shape { get; }
		double size { get; }
		IDataPointStyleOption style { get; }
		bool selected { get; set; }
		double filtered { get; set; }
		string getTooltipText();
	}


}
