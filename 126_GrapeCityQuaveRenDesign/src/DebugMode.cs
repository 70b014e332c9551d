/*
 * Debugger states: design time, stopped at a break, or running.
 */
namespace GrapeCity.QuaveRen.Design
{
	public enum DebugMode
	{
		Design,
		Break,
		Run
	}
}
