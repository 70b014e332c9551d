/*
 * Trace entry points whose calls compile only when the TRACE symbol is defined; each method checks
 * a BooleanSwitch that uses one fixed string as both name and description.
 */
using System.Diagnostics;

namespace DataDynamics.Diagnostics
{
	internal class InternalTracer
	{
		private const string traceSwitchString = "{E947F842-15B9-4113-A2FC-33B9B3474930}";
		private static BooleanSwitch tracingSwitch = new BooleanSwitch(traceSwitchString, traceSwitchString);

		[DebuggerHidden]
		[Conditional("TRACE")]
		internal static void Trace(string message)
		{
			if (tracingSwitch.Enabled)
			{
			}
		}

		[DebuggerHidden]
		[Conditional("TRACE")]
		internal static void Trace(string message, params object[] args)
		{
			if (tracingSwitch.Enabled)
			{
			}
		}
	}
}
