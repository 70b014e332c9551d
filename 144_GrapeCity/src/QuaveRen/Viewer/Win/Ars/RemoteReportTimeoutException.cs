using System;
using GrapeCity.QuaveRen.Viewer.Wpf;

namespace GrapeCity.QuaveRen.Viewer.Win.Ars
{
	/// <summary>
	/// This exception will be thrown by AR Viewer when report rendering on Active Report Server performed from the ARS client module takes too long time.
	/// </summary>
	public class RemoteReportTimeoutException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the RemoteReportTiemoutException class.
		/// </summary>
		public RemoteReportTimeoutException() : base(CommonViewerResource.RemoteReportTimeoutException)
		{
		}
	}
}
