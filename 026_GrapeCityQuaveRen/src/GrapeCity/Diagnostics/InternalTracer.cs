/*
 * Writes trace messages through `System.Diagnostics.Trace` only when a boolean switch, named by a
 * constant, is enabled. Both overloads are conditional on TRACE, so their calls are dropped from
 * builds without that symbol, and each message is flushed as soon as it is written.
 */
using System;
using System.Diagnostics;

namespace GrapeCity.Diagnostics
{
	/// <summary>
	/// InternalTracer
	/// </summary>
	internal class InternalTracer
	{
		/// <summary>
		/// The same string serves as the switch's name and its description; the switch is off
		/// unless configuration enables it.
		/// </summary>
		private const string traceSwitchString = "{22A60653-D71D-489b-9671-09785F824162}";

		/// <summary>
		/// tracingSwitch
		/// </summary>
		private static readonly System.Diagnostics.BooleanSwitch tracingSwitch =
			new System.Diagnostics.BooleanSwitch(traceSwitchString, traceSwitchString);

		/// <summary>
		/// Trace
		/// </summary>
		/// <param name="message"></param>
		[Conditional("TRACE")]
		[DebuggerHidden]
		internal static void Trace(string message)
		{
			if (tracingSwitch.Enabled)
			{
				System.Diagnostics.Trace.WriteLine(message);
				System.Diagnostics.Trace.Flush();
			}
		}

		/// <summary>
		/// Trace
		/// </summary>
		/// <param name="message"></param>
		/// <param name="args"></param>
		[Conditional("TRACE")]
		[DebuggerHidden]
		internal static void Trace(string message, params object[] args)
		{
			// Formatting happens only when the switch is enabled; `String.Format` throws if the
			// message refers to more arguments than were passed.
			if (tracingSwitch.Enabled)
			{
				System.Diagnostics.Trace.WriteLine(String.Format(message, args));
				System.Diagnostics.Trace.Flush();
			}
		}
	}
}
