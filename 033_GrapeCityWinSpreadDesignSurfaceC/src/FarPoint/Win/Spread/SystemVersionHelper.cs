/*
 * Answers whether the running Windows version is at least Windows 8, 7 or Vista, reading
 * Environment.OSVersion once per property and caching the answer in a nullable field.
 */
using System;

namespace FarPoint.Win.Spread
{
    internal static class SystemVersionHelper
    {
        /// <summary>
        /// A null value means the check has not yet run for that property.
        /// </summary>
        private static bool? _upToWindow8;
        private static bool? _upToWindow7;
        private static bool? _upToVista;

        public static bool UpToWindows8
        {
            get
            {
                if (!_upToWindow8.HasValue)
                {
                    // Version 6.2 or later counts as Windows 8; e.g. 6.1 compares below 6.2, so
                    // Windows 7 yields false here.
                    if (Environment.OSVersion.Version >= new Version(6, 2))
                        _upToWindow8 = true;
                    else
                        _upToWindow8 = false;
                }

                return _upToWindow8.Value;
            }
        }

        public static bool UpToWindows7
        {
            get
            {
                if (!_upToWindow7.HasValue)
                {
                    if (Environment.OSVersion.Version >= new Version(6, 1))
                        _upToWindow7 = true;
                    else
                        _upToWindow7 = false;
                }

                return _upToWindow7.Value;
            }
        }

        public static bool UpToVista
        {
            get
            {
                if (!_upToVista.HasValue)
                {
                    // Only the major number is checked, so any 6.x or later version counts, e.g.
                    // 6.0 gives true.
                    if (Environment.OSVersion.Version.Major >= 6)
                        _upToVista = true;
                    else
                        _upToVista = false;
                }

                return _upToVista.Value;
            }
        }
    }
}
