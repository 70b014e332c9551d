/*
 * Load progress: NotStarted, InProgress, then Completed, Cancelling/Cancelled or Error.
 */
namespace GrapeCity.Viewer.Common
{
	public enum LoadState
	{
		NotStarted,
		InProgress,
		Completed,
		Cancelling,
		Cancelled,
		Error
	}
}
