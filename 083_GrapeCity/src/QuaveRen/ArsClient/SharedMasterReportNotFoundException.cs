using System;

namespace GrapeCity.QuaveRen.ArsClient
{
	/// <summary>
	/// Master report not found exception. Generated when adding sub report with master report not accessible from the file system.
	/// </summary>
	public class SharedMasterReportNotFoundException : Exception
	{
	}

	/// <summary>
	/// Not connected exception. Thrown when the report is being tried to load when not connected to Report Manager.
	/// </summary>
	public class NotConnectedException : Exception
	{
	}
}
