/*
 * Designer layout modes: standard, multi-section, or dashboard.
 */
namespace GrapeCity.QuaveRen.Design
{
	public enum DesignMode
	{
		Standard,
		MultiSection,
		Dashboard
	}
}
