/*
 * Host callbacks for debug mode changes and solution builds, plus a style sheet list.
 */
namespace GrapeCity.QuaveRen.Design
{
	public interface IVsPackageIntegration
	{
		void OnDebugModeChanged(DebugMode dbgmodeNew);

		void OnSolutionBuilding();

		string[] GetStyleSheets();
	}
}
