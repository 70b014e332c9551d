/*
 * Combines this object with another item and returns the result.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal interface IMergeable
	{
		object Merge(object item);
	}
}
