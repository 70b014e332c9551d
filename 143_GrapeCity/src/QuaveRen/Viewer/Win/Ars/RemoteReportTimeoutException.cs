/*
 * Exception thrown for a remote report timeout, with its message taken from the viewer's
 * resources.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Ars
{
	using System;
	using GrapeCity.QuaveRen.Viewer.Wpf;

	public class RemoteReportTimeoutException : Exception
	{
		public RemoteReportTimeoutException()
			: base(CommonViewerResource.RemoteReportTimeoutException)
		{
		}
	}
}
