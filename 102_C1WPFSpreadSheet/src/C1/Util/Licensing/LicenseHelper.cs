/*
 * Validates licensing for a WPF element; calls to it compile away unless the WPF symbol is
 * defined, and any exception from validation is swallowed.
 */
using System;
using System.Windows;
using System.Diagnostics;

namespace C1.Util.Licensing
{
    internal static class LicenseHelper
    {
        [Conditional("WPF")]
        internal static void License(Type type, FrameworkElement instance)
        {
            try
            {
                ProviderInfoWPF.Validate(type, instance);
            }
            catch
            {
            }
        }
    }
}
