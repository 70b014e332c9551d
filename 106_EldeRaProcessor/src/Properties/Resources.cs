// The program's resources (its tray icon MyIcon) are not in the first commit: the system's
// application icon stands in for it.
namespace EldeRaProcessor.Properties
{
    internal static class Resources
    {
        internal static System.Drawing.Icon MyIcon => System.Drawing.SystemIcons.Application;
    }
}
