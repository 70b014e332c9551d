/*
 * Tracing hooks whose calls are compiled only when the TRACE symbol is defined; each overload
 * reads one BooleanSwitch, which uses the same constant as its name and description, and returns
 * when it is off.
 */
namespace DataDynamics.Diagnostics
{
	using System.Diagnostics;

	internal class InternalTracer
	{
		private const string traceSwitchString = "{C25B7476-2E30-4630-A817-130D7F5E518E}";
		private static BooleanSwitch tracingSwitch = new BooleanSwitch(traceSwitchString, traceSwitchString);

		[DebuggerHidden]
		[Conditional("TRACE")]
		internal static void Trace(string message)
		{
			if (!tracingSwitch.Enabled)
				return;
		}

		[DebuggerHidden]
		[Conditional("TRACE")]
		internal static void Trace(string message, params object[] args)
		{
			if (!tracingSwitch.Enabled)
				return;
		}
	}
}
