/*
 * Touch mode setting, where True is 0 and Auto is 2.
 */
namespace GrapeCity.Viewer.Common.Model
{
	public enum TouchMode
	{
		True,
		False,
		Auto
	}
}
