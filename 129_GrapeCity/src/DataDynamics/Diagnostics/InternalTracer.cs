/*
 * Offers static Trace calls that first check a BooleanSwitch, which is created once per process
 * from one constant used as both its name and description.
 */
using System.Diagnostics;

namespace DataDynamics.Diagnostics
{
	internal class InternalTracer
	{
		private const string traceSwitchString = "{7B777E68-66D2-4337-8A3C-17FC71A45C74}";
		private static System.Diagnostics.BooleanSwitch tracingSwitch = new System.Diagnostics.BooleanSwitch(traceSwitchString, traceSwitchString);

		/// <summary>
		/// ConditionalAttribute drops each call from code compiled without the TRACE symbol, so the
		/// message and arguments are not even evaluated there.
		/// </summary>
		[Conditional("TRACE")]
		[System.Diagnostics.DebuggerHidden]
		internal static void Trace(string message)
		{
			if (tracingSwitch.Enabled)
			{
			}
		}

		[Conditional("TRACE")]
        [System.Diagnostics.DebuggerHidden]
		internal static void Trace(string message, params object[] args)
		{
            if (tracingSwitch.Enabled)
            {
            }
        }

	}
}
