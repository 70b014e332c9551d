/*
 * Slicers is 8, the next bit above ReportExplorerEnabledNodes.All (7), so a cast value can sit
 * beside those flags.
 */
namespace GrapeCity.QuaveRen.Design
{
	public enum ReportExplorerEnabledNodesInternal
	{
		Slicers = 8
	}
}
