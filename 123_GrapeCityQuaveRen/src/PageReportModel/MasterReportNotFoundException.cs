/*
 * Signals that a master report could not be found. The public and inner-exception constructors
 * both take their message from the assembly's resource string, and the private constructor
 * restores the exception during serialization.
 */
using System;
using System.Runtime.Serialization;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	[Serializable]
	public sealed class MasterReportNotFoundException : Exception
	{
		public MasterReportNotFoundException() : base(Resources.MasterReportNotFoundException)
		{
		}

		private MasterReportNotFoundException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		internal MasterReportNotFoundException(Exception innerException)
			: base(Resources.MasterReportNotFoundException, innerException)
		{
		}
	}
}
