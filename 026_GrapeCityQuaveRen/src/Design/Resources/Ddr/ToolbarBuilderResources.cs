/*
 * Looks up localized strings for the current UI culture through one ResourceManager, which is
 * created on first use and then shared by all threads.
 */
using System.Globalization;
using System.Resources;
using System.Threading;

namespace GrapeCity.QuaveRen.Design.Resources.Ddr
{
    internal static class ToolbarBuilderResources
    {
        private static readonly object SynchRoot = new object();

        private static volatile ResourceManager _stringsManager;

        private static ResourceManager StringsManager
        {
            get
            {
                // The unlocked check skips the lock once the manager exists, and the check inside
                // the lock stops two racing threads from each creating one.
                if (_stringsManager == null)
                {
                    lock (SynchRoot)
                    {
                        if (_stringsManager == null)
                        {
                            var temp = new ResourceManager(typeof (ToolbarBuilderResources));
                            // We need a memory barrier here so that changes to stringsManager are
                            // visible on all threads before stringsManager becomes visible.
                            Thread.MemoryBarrier();
                            _stringsManager = temp;
                        }
                    }
                }

                return _stringsManager;
            }
        }

        public static string GetString(string key)
        {
            // When the key is missing from the current culture and its fallbacks, this returns
            // null.
            return StringsManager.GetString(key, CultureInfo.CurrentUICulture);
        }
    }
}
