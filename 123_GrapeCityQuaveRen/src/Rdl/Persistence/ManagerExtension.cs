/*
 * Extension method that returns the namespace URI the given Manager holds for the RdlExtension
 * identifier.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Persistence
{
	internal static class ManagerExtension
	{
		public static string RdlExtensionNs(this Manager manager)
		{
			return manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension);
		}
	}
}
