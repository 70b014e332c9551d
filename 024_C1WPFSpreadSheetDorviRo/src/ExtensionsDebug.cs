/*
 * Extension helpers that write an exception's type name and message, or a plain string, to the
 * debug output through Debug.WriteLine.
 */
using System;

using System.Diagnostics;
using System.Windows;

namespace C1.WPF.SpreadSheet.DorviRo
{
    internal static class ExtensionsDebug
    {
       

        internal static void DebugOutput(this Exception ex)
        {
            Debug.WriteLine(ex.GetType().ToString() + ": " + ex.Message + Environment.NewLine);
        }

     

        internal static void Trace(this string message)
        {
            Debug.WriteLine(message);
        }


    }
}
