using System.Collections.Generic;

namespace GrapeCity.QuaveRen.ArsClient
{
	/// <summary>
	/// This class is data transfer class that used by ARS client to transfer the description of remote report to the viewer.
	/// </summary>
	public class RemoteReportDescriptor
	{
		/// <summary>
		/// Initializes a new instance of the RemoteReportDescriptor class .
		/// </summary>
		public RemoteReportDescriptor()
		{
			// The cache is on by default, so callers must set UseCache to false to fetch without
			// it.
			UseCache = true;
		}

		/// <summary>
		/// Description of parametrized report, prepared by ARS client
		/// </summary>
		public bool IsParametrized { get; set; }

		/// <summary>
		/// Values of the report parameters prepared by ARS client
		/// </summary>
		public IEnumerable<GrapeCity.Viewer.Common.IParameter> ParametersValues { get; set; }

		/// <summary>
		/// Server URL
		/// </summary>
		public string ReportServerUrl { get; set; }

		/// <summary>
		/// Authentication token required to access to the report on ARS
		/// </summary>
		public string AuthToken { get; set; }

		/// <summary>
		/// Timeout in milliseconds, if report was generating (I/O, etc.) that exceed timeout, the rendering action will be canceled.
		/// </summary>
		public long Timeout { get; set; }

		/// <summary>
		/// User name of ARS user
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// Path to report on server
		/// </summary>
		public string ReportName
		{
			// Set either ReportName or ReportId. RenderReport addresses the server by ReportId.
			get; set;

		}		/// <summary>
		/// Id of report on server
		/// </summary>
		public string ReportId
		{
			get; set;
		}

		/// <summary>
		/// that revision to be fetched. set it to null to get the latest revision
		/// </summary>
		public int? RevisionNumber
		{
			get; set;
		}

		/// <summary>
		/// Password of ARS user
		/// </summary>
		public string Password
		{
			get; set;
		}

		/// <summary>
		/// Indicates that local cache must be used during fetching
		/// </summary>
		public bool UseCache
		{
			get;
			set;
		}
	}
}
namespace GrapeCity.QuaveRen.Internal.ArsClient
{
	/// <summary>
	/// Represents report via QuaveRen Server 
	/// </summary>
	public sealed class RemoteReport : GrapeCity.QuaveRen.ArsClient.RemoteReportDescriptor
	{
		/// <summary>
		/// Initializes a new instance of the RemoteReport class .
		/// </summary>
		public RemoteReport()
		{
		}

		/// <summary>
		/// Initializes a new instance of the RemoteReport class .
		/// </summary>
		public RemoteReport(GrapeCity.QuaveRen.ArsClient.RemoteReportDescriptor descriptor)
		{
			// Copies every descriptor property. Data is not part of the descriptor and stays null.
			// ParametersValues is assigned by reference, so both objects share the same sequence.
			AuthToken = descriptor.AuthToken;
			ReportServerUrl = descriptor.ReportServerUrl;
			ReportName = descriptor.ReportName;
			ReportId = descriptor.ReportId;
			RevisionNumber = descriptor.RevisionNumber;
			UserName = descriptor.UserName;
			Password = descriptor.Password;
			UseCache = descriptor.UseCache;
			Timeout = descriptor.Timeout;
			ParametersValues = descriptor.ParametersValues;
			IsParametrized = descriptor.IsParametrized;
		}
		/// <summary>
		/// Gets or sets the byte stream representing the report itself.
		/// </summary>
		public byte[] Data { get; set; }
	}
}
