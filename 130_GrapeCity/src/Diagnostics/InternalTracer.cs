/*
 * Writes diagnostic messages to the trace listeners only while a boolean switch is enabled,
 * flushing after each one; defining TRACE here keeps the Trace calls inside this file compiled.
 */
#define TRACE
using System.Diagnostics;

namespace GrapeCity.Diagnostics
{
  internal class InternalTracer
  {
    private const string traceSwitchString = "{22A60653-D71D-489b-9671-09785F824162}";
    private static readonly BooleanSwitch tracingSwitch = new BooleanSwitch(traceSwitchString, traceSwitchString);

    [Conditional("TRACE")]
    [DebuggerHidden]
    internal static void Trace(string message)
    {
      if (!tracingSwitch.Enabled)
        return;
      System.Diagnostics.Trace.WriteLine(message);
      System.Diagnostics.Trace.Flush();
    }

    [Conditional("TRACE")]
    [DebuggerHidden]
    internal static void Trace(string message, params object[] args)
    {
      if (!tracingSwitch.Enabled)
        return;
      // An unescaped brace in message, or an index beyond args, makes string.Format throw.
      System.Diagnostics.Trace.WriteLine(string.Format(message, args));
      System.Diagnostics.Trace.Flush();
    }
  }
}
