/*
 * Declares a class with only a private constructor, blocking outside instantiation.
 */
namespace GrapeCity.QuaveRen.Core.Document.Support
{
	internal class GeometryHelper
	{
		private GeometryHelper()
		{
		}
	}
}
