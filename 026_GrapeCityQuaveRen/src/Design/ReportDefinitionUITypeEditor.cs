using System.Collections.Specialized;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
	/// The page designer's warning log. Written from its caller (Utils.Clone): the named values go to the trace
	/// listeners as one warning.
	/// </summary>
	internal static class ReportDefinitionUITypeEditor
	{
		internal static readonly TraceLog TraceLogWarningSwitch = new TraceLog();

		internal sealed class TraceLog
		{
			public void TraceWarning(NameValueCollection values)
			{
				foreach (string key in values)
					Trace.TraceWarning("{0}: {1}", key, values[key]);
			}
		}
	}
}
