using System;
using System.Runtime.Serialization;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>Represents exceptions that occur when the master report is not properly defined.</summary>
	[Serializable]
	public sealed class MasterReportNotFoundException : Exception
	{
		/// <summary>
		/// Initializes a new instance of <see cref="MasterReportNotFoundException"/> type
		/// </summary>
		public MasterReportNotFoundException()
			: base( Resources.UnableToLoadMasterReportException )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MasterReportNotFoundException"/> class.
		/// </summary>
		/// <param name="info">Serialization information.</param>
		/// <param name="context">Streaming context.</param>
		protected MasterReportNotFoundException( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
		}

		#region for internal use

		/// <summary>
		/// Wraps the load failure with the same message, so the cause stays available as the inner
		/// exception.
		/// </summary>
		internal MasterReportNotFoundException( Exception innerException )
			: base( Resources.UnableToLoadMasterReportException, innerException )
		{
		}

		#endregion
	}
}
