/*
 * Slicers is 0x10, the bit just above ReportExplorerNodes.All (0xF), so a cast value can sit
 * beside those flags.
 */
namespace GrapeCity.QuaveRen.Design
{
	public enum ReportExplorerNodesInternal
	{
		Slicers = 0x10
	}
}
