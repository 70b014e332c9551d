/*
 * Loads content into any ILoadableFromFileAndStream target and reports which DocumentFormat it
 * handles.
 */
namespace GrapeCity.Viewer.Common
{
	public interface IDocumentLoader
	{
		void Load(ILoadableFromFileAndStream obj);
		DocumentFormat DocumentFormat { get; }
	}
}
