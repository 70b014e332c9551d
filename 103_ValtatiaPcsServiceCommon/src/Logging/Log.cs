using System;
using System.Diagnostics;

namespace Valtatia.Logging
{
	/// <summary>
	/// The plug-ins' static log: each line goes to the trace listeners with its time, level and
	/// optional tag, and an exception with its stack trace.
	/// </summary>
	public static class Log
	{
		private static void Write(string strLevel, string strTag, string strMessage, Exception exException = null)
		{
			Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {strLevel} {(strTag == null ? "" : "[" + strTag + "] ")}{strMessage}{(exException == null ? "" : ": " + exException)}");
		}

		public static void LogDebug(string strMessage) => Write("DEBUG", null, strMessage);

		public static void LogDebug(string strTag, string strMessage) => Write("DEBUG", strTag, strMessage);

		public static void LogInfo(string strMessage) => Write("INFO ", null, strMessage);

		public static void LogError(string strMessage) => Write("ERROR", null, strMessage);

		public static void LogError(string strMessage, Exception exException) => Write("ERROR", null, strMessage, exException);
	}
}
