/*
 * Writes trace messages to debug output when a configuration switch is on. Callers compiled
 * without the TRACE symbol drop the calls entirely.
 */
namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics;
    using System;
    using global::GrapeCity.QuaveRen.Export.Excel.Section;

    internal class DiagnosticTrace
    {
        private const string traceSwitchString = "{E947F842-15B9-4113-A2FC-33B9B3474930}";

        /// <summary>
        /// BooleanSwitch reads its setting from application configuration under this name and is
        /// off unless it is enabled there.
        /// </summary>
        private static System.Diagnostics.BooleanSwitch tracingSwitch = new System.Diagnostics.BooleanSwitch(traceSwitchString, traceSwitchString);

        [DebuggerHidden, Conditional("TRACE")]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "(Alex) This function might be called for debugging purposes")]
        static internal void Trace(string message)
        {
            if (tracingSwitch.Enabled)
            {
                // Debug.WriteLine is itself conditional on DEBUG, so output also needs this
                // assembly built with DEBUG.
                Debug.WriteLine( message );
            }
        }

        [DebuggerHidden, Conditional("TRACE")]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "(Alex) This function might be called for debugging purposes")]
        static internal void Trace(string message, params Object[] args)
        {
            if (tracingSwitch.Enabled)
            {
                // The formatting runs only when the switch is on. A message whose placeholders
                // don't match args throws FormatException.
                Debug.WriteLine(string.Format(message, args));
            }
        }
    }
}
