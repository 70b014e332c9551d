/*
 * Read-only label source: a data set name plus key and label strings.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public interface ILabelData
	{
		string DataSetName
		{
			get;
		}

		string Key
		{
			get;
		}

		string Label
		{
			get;
		}
	}
}
