/*
 * Declares an internal subclass of Resources that adds only an empty public constructor.
 */
namespace GrapeCity.QuaveRen.Internal
{
	internal class ReportResources : Resources {
		public ReportResources()
		{
		}
    }
}
