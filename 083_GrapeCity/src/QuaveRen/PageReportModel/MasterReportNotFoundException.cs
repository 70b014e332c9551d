using System;
using System.Runtime.Serialization;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents an exception thrown when a master report cannot be found
	/// </summary>
	[Serializable]
	public class MasterReportNotFoundException : ReportException
	{
		/// <summary>
		/// Creates an instance of <b>MasterReportNotFoundException</b>
		/// </summary>
		public MasterReportNotFoundException()
				: base(DdrResources.GetString(DdrResources.ResourceKey.UnableToLoadMasterReportException))
		{
			// Every constructor sets the same NoMasterReport code, so callers can identify this
			// failure by its code whichever constructor was used.
			ErrorCode = ReportProcessingError.NoMasterReport;
		}
		/// <summary>
		/// Initializes a new instance of the MasterReportNotFoundException class with serialized data.
		/// </summary>
		/// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
		protected MasterReportNotFoundException(SerializationInfo info, StreamingContext context)
				: base(info, context)
		{
			// The code is set again after deserialization instead of being trusted from the
			// serialized data.
			ErrorCode = ReportProcessingError.NoMasterReport;
		}
		/// <summary>
		/// Keeps the underlying load failure as the inner exception while showing the standard
		/// "unable to load master report" message.
		/// </summary>
		internal MasterReportNotFoundException(Exception innerException)
				: base(DdrResources.GetString(DdrResources.ResourceKey.UnableToLoadMasterReportException), innerException)
		{
			ErrorCode = ReportProcessingError.NoMasterReport;
		}
	}
}
