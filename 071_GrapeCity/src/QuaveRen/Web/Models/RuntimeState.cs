/*
 * Report runtime progress, from NotStarted through the ready states, or ending in Cancelled or
 * Error.
 */
namespace GrapeCity.QuaveRen.Web.Models
{
	public enum RuntimeState
	{
		NotStarted, InProgress, Cancelled, FirstPageReady, ReportReady, Error
	}
}
